/*
 * Reads an object from XML in a file or a stream, undoing optional encodings first. The stream
 * overloads wrap the input in decoding streams chosen by the Coding flags, parse one root node
 * with XmlParser, and convert it to the requested type. The generic overloads report failure as
 * (Failed_Equal, null), while the overloads taking a System.Type let exceptions propagate. Each
 * overload closes the stream it ends with, including a stream passed in by the caller.
 */
using lannevik.Types;
using lannevik.Universal;
using lannevik.Xml;
using System.IO;

namespace lannevik.IO.Xml
{
    using Text = lannevik.Types.Text;
    public partial class XmlReader
    {
        public static (CommonStatus Status, T Data) Read<T>(Text PathFilename, Coding Coding = Coding.None, XmlParserMode ParserMode = XmlParserMode.OnlyCostumConverters, string Pwd = null, ContinueProgressDelegate Progress = null) where T : class
        {
            Stream l_input_stream = null;
            try
            {
                l_input_stream = File.OpenRead(PathFilename);
                // Always adds SkipByteOrderMask, so a byte order mark at the start of the file is
                // skipped. The inner call closes the stream too.
                return Read<T>(l_input_stream, Coding | Coding.SkipByteOrderMask, ParserMode, Pwd, Progress);
            }
            catch (System.Exception)
            {
                return (CommonStatus.Failed_Equal, null);
            }
            finally
            {
                if (l_input_stream != null)
                    l_input_stream.Close();
            }
        }

        /// <summary>
        /// reads the input stream into an object
        /// </summary>
        /// <typeparam name="T">Target Type</typeparam>
        /// <param name="Stream">Input stream to read from</param>
        /// <param name="Coding">the coding of source stream</param>
        /// <param name="ParserMode">parser mode</param>
        /// <param name="Pwd">optional password to decode source</param>
        /// <param name="Progress">optional progress callback provider</param>
        /// <returns>status and the object</returns>
        public static (CommonStatus Status, T Data) Read<T>(Stream Stream, Coding Coding = Coding.None, XmlParserMode ParserMode = XmlParserMode.OnlyCostumConverters, string Pwd = null, ContinueProgressDelegate Progress = null) where T : class
        {
            Stream l_input_stream = Stream;
            try
            {
                // The mark is skipped on the raw stream before any wrapper is added. The wrappers
                // are then layered as Base64 decoding, decryption and decompression, so the data
                // must have been compressed, then encrypted, then Base64-encoded. Pwd goes to both
                // decoding and decryption.
                if ((Coding & Coding.SkipByteOrderMask) != 0)
                    DefaultsStream.SkipByteOrderMark(l_input_stream);
                if ((Coding & Coding.Base64) != 0)
                    l_input_stream = new DecodeStream(l_input_stream, Pwd);
                if ((Coding & Coding.Encrypted) != 0)
                    l_input_stream = new DecryptStream(l_input_stream, Pwd);
                if ((Coding & Coding.Compressed) != 0)
                    l_input_stream = new DecompressStream(l_input_stream);

                var parser = new XmlParser(l_input_stream, ParserMode);
                var node = parser.ParseNode();
                // Only the first node parsed from the stream is converted to T.
                return (CommonStatus.FinishedRight, node.ToInstance<T>());
            }
            catch (System.Exception)
            {
                // Any failure in decoding, parsing or conversion gives Failed_Equal and null.
                return (CommonStatus.Failed_Equal, null);
            }
            finally
            {
                // Closes the outermost stream. When no wrapper was added, this is the caller's
                // stream itself.
                if (l_input_stream != null)
                    l_input_stream.Close();
            }
        }

        public static object Read(Text PathFilename, System.Type DataType, Coding Coding = Coding.None, string Pwd = null, ContinueProgressDelegate Progress = null)
        {
            Stream l_input_stream = null;
            try
            {
                l_input_stream = File.OpenRead(PathFilename);
                // Unlike the generic file overload, this one adds no SkipByteOrderMask, so only
                // the caller's Coding flags apply.
                return Read(l_input_stream, DataType, Coding, Pwd, Progress);
            }
            finally
            {
                if (l_input_stream != null)
                    l_input_stream.Close();
            }
        }

        public static object Read(Stream Stream, System.Type DataType, Coding Coding = Coding.None, string Pwd = null, ContinueProgressDelegate Progress = null)
        {
            Stream l_input_stream = Stream;
            try
            {
                if ((Coding & Coding.SkipByteOrderMask) != 0)
                    DefaultsStream.SkipByteOrderMark(l_input_stream);
                if ((Coding & Coding.Base64) != 0)
                    l_input_stream = new DecodeStream(l_input_stream, Pwd);
                if ((Coding & Coding.Encrypted) != 0)
                    l_input_stream = new DecryptStream(l_input_stream, Pwd);
                if ((Coding & Coding.Compressed) != 0)
                    l_input_stream = new DecompressStream(l_input_stream);
                // The parser mode is fixed here, because this overload has no ParserMode
                // parameter.
                var parser = new XmlParser(l_input_stream, XmlParserMode.OnlyCostumConverters);
                var node = parser.ParseNode();
                return node.ToInstance(DataType);
            }
            finally
            {
                if (l_input_stream != null)
                    l_input_stream.Close();
            }
        }

    }
}
