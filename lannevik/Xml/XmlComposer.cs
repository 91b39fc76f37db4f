/*
 * Writes an XmlNode tree as text onto one TextWriter. It can write a whole tree at once through
 * ComposeNode, ComposeString or ComposeStream, or piece by piece through ComposeOpening and
 * ComposeClosing. Compose recurses over sub-nodes and indents four spaces per tabbing level, while
 * XmlComposerMode decides indentation, line breaks and value wrapping. Each entry point that takes
 * a destination replaces tw.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Windows.Forms;

using lannevik.Types;
using lannevik.Transform;

namespace lannevik.Xml {
	using Text = lannevik.Types.Text;
	public class XmlComposer {
		private int tabbing;

		public XmlComposerMode XmlComposerMode { get; set; } = XmlComposerMode.Tabbing;

		private static Text tabbing_spaces = new Text(1024, ' ');

		private TextWriter tw;
		/// <summary>
		/// When true, ComposeNode flushes after a full tree; a writer handed in by the caller is
		/// left for the caller to flush.
		/// </summary>
		private bool auto_flush;

		public XmlComposer() {
		}

		public XmlComposer(TextWriter Writer) {
			tw = Writer;
			auto_flush = false;
		}

		public XmlComposer(Stream Stream) {
			// leaveOpen is true, so closing this composer leaves the caller's stream open.
			tw = new StreamWriter(Stream, Encoding.UTF8, 8192, true);
			auto_flush = true;
		}

		public XmlComposer(string PathFilename) {
			File.Delete(PathFilename);
			Stream stream = File.OpenWrite(PathFilename);
			// The writer owns this file stream, so Close also closes the file.
			tw = new StreamWriter(stream, Encoding.UTF8, 8192, false);
			auto_flush = true;
		}

		public void Close() {
			tw.Close();
		}

		public string ComposeString(XmlNode Node, MinimalProgressDelegate Progress = null) {
			Stream ms = new MemoryStream();
			tw = new StreamWriter(ms, Encoding.UTF8, 8192, true);
			auto_flush = true;
			Compose(Node, false);
			tw.Flush();
			// The writer was flushed and the memory stream rewound, so the reader sees all written
			// text from the start.
			ms.Position = 0;
			StreamReader sr = new StreamReader(ms);
			return sr.ReadToEnd();
		}

		/// <summary>
		/// Writes Node into Stream (UTF-8); the stream stays open.
		/// </summary>
		public void ComposeStream(XmlNode Node, Stream Stream, MinimalProgressDelegate Progress = null) {
			tw = new StreamWriter(Stream, Encoding.UTF8, 8192, true);
			auto_flush = true;
			ComposeNode(Node, Progress);
		}

		private MinimalProgressDelegate progress_callback;
		private int total_nodes;
		private int done_nodes;

		public void ComposeNode(XmlNode Node = null, MinimalProgressDelegate Progress = null) {
			progress_callback = Progress;
			if(progress_callback != null) {
				// Counting happens before the null check, so Node must not be null when Progress
				// is given.
				total_nodes = Node.CountNodes();
			}
			done_nodes = 0;
			if(Node != null) {
				Compose(Node, false);
				if(auto_flush) {
					tw.Flush();
				}
			}
		}

		private void Compose(XmlNode Node, bool SkipClosing = false) {
			Text t = new Text();

			// Indentation is written only when the mode is exactly Tabbing, while the chunking
			// test below checks bits. A mode combining Tabbing and ChunckingAllowed therefore
			// wraps values without indenting.
			if(XmlComposerMode == XmlComposerMode.Tabbing) {
				tw.Write(tabbing_spaces.CharArray, tabbing_spaces.Offset, tabbing << 2);
			}

			t.AppendChar('<');
			t.AppendString(Node.Name);

			// Attribute names and values are written as stored; no escaping is done here.
			foreach(KeyValuePair<string, string> kvp in Node.Attributes) {
				t.AppendChar(' ');
				t.AppendString(kvp.Key, "=\"", kvp.Value);
				t.AppendChar('"');
			}
			t.AppendChar('>');

			if(Node.EncodedValue.IsNotEmpty()) {
				if((XmlComposerMode & XmlComposerMode.ChunckingAllowed) != 0 && (XmlComposerMode & XmlComposerMode.Tabbing) != 0) {
					string chunk = Node.GetAttribute("chunked");
					if(chunk != null) {
						int chunk_size = TransformString.StringToInt32(chunk);

						t.AppendText(ChunkedValue(Node.EncodedValue, chunk_size));
					} else {
						t.AppendString(Node.EncodedValue);
					}
				} else {
					t.AppendString(Node.EncodedValue);
				}
			}

			if(Node.HasSubNodes && XmlComposerMode != XmlComposerMode.Streamed) {
				t.AppendString("\r\n");
			}

			tw.Write(t.CharArray, t.Offset, t.Length);
			t.Clear();

			if(Node.HasSubNodes) {
				++tabbing;
				foreach(XmlNode child in Node.SubNodes) {
					Compose(child);
				}
				--tabbing;

				if(XmlComposerMode == XmlComposerMode.Tabbing) {
					tw.Write(tabbing_spaces.CharArray, tabbing_spaces.Offset, tabbing << 2);
				}
			}

			// SkipClosing is set only by ComposeOpening; the line break is still written, so the
			// next output starts on a new line.
			if(!SkipClosing) {
				t.AppendString("</", Node.Name, ">");
			}
			if(XmlComposerMode != XmlComposerMode.Streamed) {
				t.AppendString("\r\n");
			}

			tw.Write(t.CharArray, t.Offset, t.Length);

			done_nodes++;
			// A node is counted after its children, so the root is reported last, with done equal
			// to total.
			progress_callback?.Invoke(done_nodes, total_nodes);
		}

		/// <summary>
		/// Inserts CRLF after every ChunkSize characters but never inside an entity. With ChunkSize
		/// 4, ab&amp;amp;cd becomes ab&amp;amp; followed by CRLF and then cd, because the break
		/// waits for the semicolon. A ChunkSize of 0 or less adds no breaks.
		/// </summary>
		private Text ChunkedValue(string Value, int ChunkSize) {
			Text t = new Text(Value.Length);
			int i = 0;
			int next_chunk = 0;
			bool in_entity = false;
			while(i < Value.Length) {
				char c = Value[i];
				t.AppendChar(c);
				if(c == '&') {
					in_entity = true;
				} else if(c == ';') {
					in_entity = false;
				}
				++i;
				++next_chunk;
				if(ChunkSize > 0 && next_chunk >= ChunkSize && !in_entity) {
					t.AppendChars('\r', '\n');
					next_chunk = 0;
				}
			}
			return t;
		}

		public void ComposeOpening(XmlNode Node) {
			Compose(Node, true);
			++tabbing;
		}

		/// <summary>
		/// Must follow a matching ComposeOpening, which raised tabbing. Nothing here flushes, so
		/// output stays buffered until the caller flushes TextWriter or calls Close.
		/// </summary>
		public void ComposeClosing(XmlNode Node) {
			--tabbing;
			if(XmlComposerMode == XmlComposerMode.Tabbing) {
				tw.Write(tabbing_spaces.CharArray, tabbing_spaces.Offset, tabbing << 2);
			}
			Text t = new Text("</", Node.Name, ">");
			if(XmlComposerMode != XmlComposerMode.Streamed) {
				t.AppendString("\r\n");
			}
			tw.Write(t.CharArray, t.Offset, t.Length);
		}

		public TextWriter TextWriter {
			get {
				return tw;
			}
		}
	}
}
