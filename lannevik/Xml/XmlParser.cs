/*
 * Character-level state-machine parser that reads from a TextReader into its own buffer and builds
 * XmlNode trees, calling Parse recursively for each child element. In Tabbing mode an element's
 * text goes to EncodedValue; otherwise each text run becomes a #text sub-node. The buffer and
 * reader persist between calls, so ParseNode continues where the previous parse stopped.
 * ParseOpening, then repeated ParseNode calls, then ParseClosing let a caller walk a large element
 * one child at a time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using lannevik.Types;
using System.IO;
using System.Xml;

namespace lannevik.Xml {
	using Text = lannevik.Types.Text;
	public class XmlParser {
		private Stream stream;

		private TextReader text_reader;

		private const int buffer_length = 65536;
		private const int reserve_size_offset = 16;
		/// <summary>
		/// Refills start at index reserve_size_offset, which leaves slack in front so UnreadChar
		/// can step back even right after a refill.
		/// </summary>
		private readonly char[] buffer = new char[buffer_length + reserve_size_offset];
		private int ptr;
		private int left;

		private enum ParseState {
			NodeNotOpened,
			NodeClosed,
			ReadNodeName,
			LookForNodeAttributesOrClosingNode,
			ReadAttributeName,
			ReadAttributeValue,
			ReadNodeContent,
			CloseNode,
			Dummy
		}

		public XmlParserMode XmlMode { get; set; } = XmlParserMode.Tabbing;

		public XmlParser(XmlParserMode Mode = XmlParserMode.Tabbing) {
			XmlMode = Mode;
		}

		public XmlParser(TextReader Reader, XmlParserMode Mode = XmlParserMode.Tabbing) {
			XmlMode = Mode;
			text_reader = Reader;
		}

		public XmlParser(Stream Stream, XmlParserMode Mode = XmlParserMode.Tabbing) {
			XmlMode = Mode;
			text_reader = new StreamReader(Stream, Encoding.UTF8, true, 8192, true);
		}

		public void Close() {
			text_reader.Close();
		}

		public static XmlNode ParseIt(string XmlSource) {
			return new XmlParser(XmlParserMode.Tabbing).ParseString(XmlSource);
		}

		public XmlNode ParseString(string XmlSource) {
			stream = new MemoryStream();
			StreamWriter sw = new StreamWriter(stream);
			sw.Write(XmlSource);
			sw.Flush();
			stream.Seek(0, SeekOrigin.Begin);

			text_reader = new StreamReader(stream);

			XmlNode node = Parse(ParseState.NodeNotOpened);

			text_reader.Close();

			return node;
		}

		/// <summary>
		/// Parses the first node read from Stream; the stream stays open.
		/// </summary>
		public XmlNode ParseStream(Stream Stream) {
			text_reader = new StreamReader(Stream, Encoding.UTF8, true, 8192, true);
			return Parse(ParseState.NodeNotOpened);
		}

		public XmlNode ParseNode() {
			return Parse(ParseState.NodeNotOpened);
		}

		/// <summary>
		/// Pushback is last in, first out: the char is written at the current slot and ptr steps
		/// back. Unreading c and then '&lt;' makes the next reads return '&lt;' and then c.
		/// </summary>
		private void UnreadChar(char Ch) {
			buffer[ptr] = Ch;
			ptr--;
			left++;
		}

		private char ReadChar() {
			if(left == 0) {
				// At end of input Read returns 0, left drops to -1 and '\0' is returned; left then
				// stays negative, so every later call also returns '\0' without reading again.
				left = text_reader.Read(buffer, reserve_size_offset, buffer_length);
				ptr = reserve_size_offset;
				ptr--;
			}
			left--;
			ptr++;
			return left >= 0 ? buffer[ptr] : '\0';
		}

		private XmlNode Parse(ParseState Mode = ParseState.NodeNotOpened, bool AcceptInclompleteNode = false) {
			XmlNode node = null;
			char c;
			Text temp = new Text();
			string attribute_name = null;

			ParseState state = Mode;

			do {
				c = ReadChar();
				// A literal NUL character in the input is treated the same as end of input.
				if(c == 0) {
					throw new Exception("XML parser: Unexpected end of file!");
				}

				switch(state) {
					case ParseState.NodeNotOpened:
						if(c == '<') {
							state = ParseState.ReadNodeName;
							temp = new Text();
						}
						break;
					case ParseState.ReadNodeName:
						// IgnoreDocty skips a leading <?xml ...?> or <!DOCTYPE ...>.
						if(temp.Length == 0 && node == null && (c == '?' || c == '!') && (XmlMode & XmlParserMode.IgnoreDocty) != 0) {
							while(c != '>' && c != 0) c = ReadChar();
							// If input ends before '>', ReadChar keeps returning '\0' and the
							// check at the loop top throws the end-of-file exception.
							state = ParseState.NodeNotOpened;
							break;
						}
						if(Char.IsWhiteSpace(c) || c == '>' || c == '/') {
							node = new XmlNode(temp.ToString());
							if(c == '>') {
								temp = new Text(32 * 1024 * 1024);
								state = ParseState.ReadNodeContent;
							} else {
								// The slash is pushed back so the attribute state sees it and
								// handles a self-closing tag such as <a/>.
								if(c == '/') {
									UnreadChar(c);
								}
								temp.Clear();
								state = ParseState.LookForNodeAttributesOrClosingNode;
							}
						} else {
							temp.AppendChar(c);
						}
						break;
					case ParseState.LookForNodeAttributesOrClosingNode:
						if(Char.IsWhiteSpace(c)) {
							break;
						}
						if(c == '>') {
							state = ParseState.ReadNodeContent;
							break;
						}
						if(c == '/') {
							c = ReadChar();
							if(c != '>') {
								throw new Exception("XML parser: Unexpected character '" + c + "' (" + state + ")");
							}
							state = ParseState.NodeClosed;
							break;
						} else {
							UnreadChar(c);
							state = ParseState.ReadAttributeName;
							temp = new Text();
						}
						break;
					// Every character before '=' is kept, so whitespace around the name becomes
					// part of it, and '=' must be followed directly by a double quote.
					case ParseState.ReadAttributeName:
						if(c == '=') {
							c = ReadChar();
							if(c != '"') {
								throw new Exception("XML parser: Unexpected character '" + c + "', quotes expected (" + state + ")");
							}
							attribute_name = temp.ToString();
							temp.Clear();
							state = ParseState.ReadAttributeValue;
						} else {
							temp.AppendChar(c);
						}
						break;
					// The value runs to the next double quote and is stored without unescaping.
					case ParseState.ReadAttributeValue:
						if(c == '"') {
							node.AddAttribute(attribute_name, temp.ToString());
							temp.Clear();
							state = ParseState.LookForNodeAttributesOrClosingNode;
						} else {
							temp.AppendChar(c);
						}
						break;
					case ParseState.ReadNodeContent:
						if(c == '<' || c == '\0') {
							if((XmlMode & XmlParserMode.Tabbing) != 0) {
								if(node.EncodedValue.IsEmpty()) {
									// Text wrapped by the composer's ChunkedValue is split on line
									// feeds and rejoined, which removes the inserted line feeds.
									if((XmlMode & XmlParserMode.PresetModes) != 0 || ((XmlMode & XmlParserMode.ChunckingAllowed) != 0 && node.GetAttribute("chunked") != null)) {
										List<Text> chunks = temp.Split("\n");
										Text plain = new Text(temp.Length);
										foreach(Text chunk in chunks) {
											plain.Append(chunk);
										}
										node.EncodedValue = plain.ToString();
									} else {
										node.EncodedValue = temp.ToString();
									}
								} else {
									// A text run after a child element replaces the earlier
									// EncodedValue instead of appending to it.
									node.EncodedValue = temp.ToString();
								}
							} else {
								XmlNode sub_node = new XmlNode("#text", temp.ToString());
								node.AddSubNode(sub_node);
							}
							// ParseOpening uses this path: the node is returned at its first child
							// or closing tag with '<' pushed back, so the next ParseNode or
							// ParseClosing starts there.
							if(AcceptInclompleteNode) {
								UnreadChar(c);
								return node;
							}
							temp.Clear();
							c = ReadChar();
							if(c == '/') {
								temp.Clear();
								state = ParseState.CloseNode;
							} else {
								if((XmlMode & XmlParserMode.Tabbing) != 0) {
									if(node.EncodedValue.IsNotEmpty()) {
										// Before a child is parsed, trailing spaces and line
										// breaks of the text read so far are trimmed.
										node.EncodedValue = node.EncodedValue.TrimEnd(' ', '\n', '\r');
									}
								}
								UnreadChar(c);
								UnreadChar('<');
								node.AddSubNode(Parse());
								state = ParseState.ReadNodeContent;
							}
						} else {
							temp.AppendChar(c);
						}
						break;
					case ParseState.CloseNode:
						// The closing tag's name is collected but never compared with the opening
						// name.
						if(c == '>') {
							temp.Clear();
							state = ParseState.NodeClosed;
						} else {
							temp.AppendChar(c);
						}
						break;
					default:
						throw new Exception("XML parser: Undefined status!");
				}
			} while(state != ParseState.NodeClosed);

			return node;
		}


		public XmlNode ParseOpening() {
			return Parse(ParseState.NodeNotOpened, true);
		}

		public void ParseClosing() {
			// Starting in CloseNode consumes everything through the next '>', which ends the
			// element ParseOpening left open; the returned null node is discarded.
			Parse(ParseState.CloseNode);
		}
	}
}
