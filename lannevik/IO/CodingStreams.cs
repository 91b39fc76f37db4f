using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

namespace lannevik.IO
{
    /// <summary>
    /// A stream that passes reads or writes through a coding stream over a base stream. Closing it
    /// finishes the coding and closes the base stream.
    /// </summary>
    public abstract class WrappingStream : DefaultsStream
    {
        protected Stream inner;

        public override bool CanRead => inner.CanRead;
        public override bool CanWrite => inner.CanWrite;
        public override int Read(byte[] ba, int Offset, int Length) => inner.Read(ba, Offset, Length);
        public override void Write(byte[] ba, int Offset, int Length) => inner.Write(ba, Offset, Length);
        public override void Flush() => inner.Flush();

        protected override void Dispose(bool disposing)
        {
            if (disposing && inner != null)
            {
                inner.Dispose();
                inner = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The AES cipher that Transfer's crypt stages use too: key and IV come from Key through
        /// Rfc2898DeriveBytes with the salt <see cref="Const.RfcArr"/>.
        /// </summary>
        internal static SymmetricAlgorithm Cipher(string Key)
        {
            var algorithm = Rijndael.Create();
            var derive = new Rfc2898DeriveBytes(Key ?? "", Const.RfcArr);
            algorithm.Key = derive.GetBytes(32);
            algorithm.IV = derive.GetBytes(16);
            return algorithm;
        }
    }

    /// <summary>
    /// Encrypts what is written to it into the base stream.
    /// </summary>
    public class EncryptStream : WrappingStream
    {
        public EncryptStream(Stream Stream, string Key)
        {
            inner = new CryptoStream(Stream, Cipher(Key).CreateEncryptor(), CryptoStreamMode.Write);
        }
    }

    /// <summary>
    /// Decrypts what is read from the base stream (written by <see cref="EncryptStream"/>).
    /// </summary>
    public class DecryptStream : WrappingStream
    {
        public DecryptStream(Stream Stream, string Key)
        {
            inner = new CryptoStream(Stream, Cipher(Key).CreateDecryptor(), CryptoStreamMode.Read);
        }
    }

    /// <summary>
    /// Compresses (gzip) what is written to it into the base stream.
    /// </summary>
    public class CompressStream : WrappingStream
    {
        public CompressStream(Stream Stream)
        {
            inner = new GZipStream(Stream, CompressionMode.Compress);
        }
    }

    /// <summary>
    /// Reads through to a file stream and reports the bytes read so far against the file's length.
    /// </summary>
    public class FileReadProgressStream : WrappingStream
    {
        private readonly lannevik.Types.MinimalProgressDelegate progress;
        private readonly long total;
        private long done;

        public FileReadProgressStream(Stream Stream, lannevik.Types.MinimalProgressDelegate Progress)
        {
            inner = Stream;
            progress = Progress;
            total = Stream.CanSeek ? Stream.Length : 0;
        }

        public override int Read(byte[] ba, int Offset, int Length)
        {
            int read = inner.Read(ba, Offset, Length);
            done += read;
            progress?.Invoke(done, total);
            return read;
        }
    }

    /// <summary>
    /// Decompresses what is read from the base stream (written by <see cref="CompressStream"/>).
    /// </summary>
    public class DecompressStream : WrappingStream
    {
        public DecompressStream(Stream Stream)
        {
            inner = new GZipStream(Stream, CompressionMode.Decompress);
        }
    }

    /// <summary>
    /// Decodes Base64 text read from the base stream into bytes; white space is skipped. Base64
    /// carries no key, so Key is not used.
    /// </summary>
    public class DecodeStream : WrappingStream
    {
        public DecodeStream(Stream Stream, string Key)
        {
            inner = new CryptoStream(Stream, new FromBase64Transform(FromBase64TransformMode.IgnoreWhiteSpaces), CryptoStreamMode.Read);
        }
    }
}
