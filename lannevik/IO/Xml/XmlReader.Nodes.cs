using lannevik.Xml;
using System.IO;

namespace lannevik.IO.Xml
{
    /// <summary>
    /// The instance reader, the counterpart of lannevik.Xml.XmlWriter: Open decodes the file as
    /// Coding says (VariableCompressed reads a compressed or a plain file), OpenNode and CloseNode
    /// step into and out of a framing node, ReadNode reads the next whole node.
    /// </summary>
    public partial class XmlReader
    {
        private string path_filename;
        private Coding coding;
        private FileStream file;
        private Stream stream;
        private XmlParser parser;

        public string Keycode { get; set; } = "";
        public bool ChunkLines { get; set; } = true;
        public bool TrimmLines { get; set; } = true;

        public XmlReader(string PathFilename, Coding Coding = Coding.Utf8)
        {
            path_filename = PathFilename;
            coding = Coding;
        }

        public void Open()
        {
            file = System.IO.File.OpenRead(path_filename);
            stream = file;
            if ((coding & Coding.Base64) != 0)
                stream = new DecodeStream(stream, Keycode);
            if ((coding & Coding.Encrypted) != 0)
                stream = new DecryptStream(stream, Keycode);
            bool compressed = (coding & Coding.Compressed) != 0;
            if ((coding & Coding.VariableCompressed) != 0)
            {
                // gzip data starts with 1F 8B.
                compressed = file.ReadByte() == 0x1F && file.ReadByte() == 0x8B;
                file.Position = 0;
            }
            if (compressed)
                stream = new DecompressStream(stream);
            // A leading <?xml ...?> declaration (RDL files have one) is skipped, not read as a node.
            XmlParserMode mode = XmlParserMode.Tabbing | XmlParserMode.IgnoreDocty;
            if (ChunkLines)
                mode |= XmlParserMode.ChunckingAllowed;
            if (TrimmLines)
                mode |= XmlParserMode.TrimmLines;
            parser = new XmlParser(stream, mode);
        }

        /// <summary>
        /// Reads the opening of the node Name, without its sub nodes; throws when another node
        /// comes.
        /// </summary>
        public XmlNode OpenNode(string Name)
        {
            XmlNode node = parser.ParseOpening();
            if (node.Name != Name)
                throw new System.Exception("XML reader: node '" + Name + "' expected, '" + node.Name + "' found");
            return node;
        }

        /// <summary>
        /// The next node with all its sub nodes; a Name that is not empty must match.
        /// </summary>
        public XmlNode ReadNode(string Name = "")
        {
            XmlNode node = parser.ParseNode();
            if (!string.IsNullOrEmpty(Name) && node.Name != Name)
                throw new System.Exception("XML reader: node '" + Name + "' expected, '" + node.Name + "' found");
            return node;
        }

        public void CloseNode(XmlNode Node = null)
        {
            parser.ParseClosing();
        }

        /// <summary>
        /// Share of the file read, in percent.
        /// </summary>
        public double PercentDone()
        {
            return file == null || file.Length == 0 ? 0 : file.Position * 100.0 / file.Length;
        }

        /// <summary>
        /// Also after a failed Open.
        /// </summary>
        public void Close()
        {
            if (parser != null)
                parser.Close();
            if (stream != null)
                stream.Close();
            parser = null;
            stream = null;
            file = null;
        }
    }
}
