using System.IO;
using System.Text;

namespace lannevik.IO
{
    using Text = lannevik.Types.Text;

    /// <summary>
    /// System.IO.BinaryReader that can also seek its stream.
    /// </summary>
    public class BinaryReader : System.IO.BinaryReader
    {
        public BinaryReader(Stream Stream) : base(Stream)
        {
        }

        public BinaryReader(Stream Stream, Encoding Encoding, bool LeaveOpen) : base(Stream, Encoding, LeaveOpen)
        {
        }

        public long Seek(long Offset, SeekOrigin Origin)
        {
            return BaseStream.Seek(Offset, Origin);
        }
    }

    /// <summary>
    /// System.IO.BinaryWriter that can also write a Text: its characters as UTF-8 bytes, with no
    /// length in front and no terminator.
    /// </summary>
    public class BinaryWriter : System.IO.BinaryWriter
    {
        public BinaryWriter(Stream Stream) : base(Stream)
        {
        }

        public BinaryWriter(Stream Stream, Encoding Encoding, bool LeaveOpen) : base(Stream, Encoding, LeaveOpen)
        {
        }

        /// <summary>
        /// A string keeps the length-prefixed form of System.IO.BinaryWriter (without this it
        /// would bind to Write(Text), which BinaryReader.ReadString cannot read back).
        /// </summary>
        public new void Write(string Value)
        {
            base.Write(Value);
        }

        public void Write(Text Text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes((string)Text);
            Write(bytes, 0, bytes.Length);
        }
    }
}
