using System.IO;
using System.Text;

namespace lannevik.IO
{
    /// <summary>
    /// A StreamReader whose ReadLine keeps line breaks that stand between two EncloseChar (as in
    /// a quoted CSV field) inside the line; '\0' encloses nothing. A line ends at CR, LF or CR LF,
    /// which are not returned.
    /// </summary>
    public class LineReader : StreamReader
    {
        readonly char enclose_char;

        public LineReader(Stream Stream, char EncloseChar, bool DetectEncodingFromByteOrderMarks)
            : this(Stream, Encoding.UTF8, EncloseChar, DetectEncodingFromByteOrderMarks)
        {
        }

        public LineReader(Stream Stream, Encoding Encoding, char EncloseChar, bool DetectEncodingFromByteOrderMarks)
            : base(Stream, Encoding, DetectEncodingFromByteOrderMarks)
        {
            enclose_char = EncloseChar;
        }

        public override string ReadLine()
        {
            if (Peek() < 0)
                return null;
            StringBuilder line = new StringBuilder();
            bool enclosed = false;
            int c;
            while ((c = Read()) >= 0)
            {
                if (c == enclose_char && enclose_char != '\0')
                    enclosed = !enclosed;
                if (!enclosed && (c == '\r' || c == '\n'))
                {
                    if (c == '\r' && Peek() == '\n')
                        Read();
                    break;
                }
                line.Append((char)c);
            }
            return line.ToString();
        }
    }
}
