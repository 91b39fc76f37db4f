using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

using lannevik.IO;

namespace lannevik.Xml {
	/// <summary>
	/// Writes XML nodes to a file, coded as Coding says: compressed (ZIP, Compressed,
	/// VariableCompressed), encrypted with Keycode (CRYPT) and Base64 coded (BASE64), applied in
	/// the reverse order of the reader. XML, EOF, Utf8 and Text describe a plain UTF-8 XML file
	/// written to its end and add no stage. OpenNode and CloseNode frame the nodes written between
	/// them.
	/// </summary>
	public class XmlWriter {
		private string path_filename;
		private Coding coding;
		private Stream stream;
		private XmlComposer composer;
		private Stack<XmlNode> open_nodes = new Stack<XmlNode>();
		private long nodes_done;
		private long nodes_total;

		public string Keycode { get; set; } = "";
		public bool ChunkLines { get; set; } = true;

		public XmlWriter(string PathFilename, Coding Coding = Coding.Utf8) {
			path_filename = PathFilename;
			coding = Coding;
		}

		public void Open() {
			System.IO.File.Delete(path_filename);
			stream = System.IO.File.Create(path_filename);
			if((coding & Coding.Base64) != 0) {
				stream = new CryptoStream(stream, new ToBase64Transform(), CryptoStreamMode.Write);
			}
			if((coding & Coding.Crypt) != 0) {
				stream = new EncryptStream(stream, Keycode);
			}
			if((coding & (Coding.Compressed | Coding.VariableCompressed)) != 0) {
				stream = new CompressStream(stream);
			}
			composer = new XmlComposer(stream);
			composer.XmlComposerMode = ChunkLines ? XmlComposerMode.Tabbing | XmlComposerMode.ChunckingAllowed : XmlComposerMode.Tabbing;
		}

		/// <summary>
		/// The comment is kept as the node's attribute "comment".
		/// </summary>
		public void OpenNode(string Name, string Comment = "") {
			XmlNode node = new XmlNode(Name);
			if(!string.IsNullOrEmpty(Comment)) {
				node.AddAttribute("comment", Comment.Replace('"', '\''));
			}
			composer.ComposeOpening(node);
			open_nodes.Push(node);
		}

		public void WriteNode(XmlNode Node) {
			composer.ComposeNode(Node, (done, total) => { nodes_done = done; nodes_total = total; });
		}

		public void CloseNode() {
			composer.ComposeClosing(open_nodes.Pop());
		}

		/// <summary>
		/// Share of the nodes of the current WriteNode written, in percent.
		/// </summary>
		public double PercentDone() {
			return nodes_total == 0 ? 0 : nodes_done * 100.0 / nodes_total;
		}

		public void Close() {
			if(composer != null) {
				composer.TextWriter.Flush();
				composer = null;
			}
			if(stream != null) {
				stream.Close();
				stream = null;
			}
		}
	}
}
