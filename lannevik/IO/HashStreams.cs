/*
 * Hashes the bytes that flow through a stream: every Read or Write hands the same byte range to
 * both the hash algorithm and the base stream, and Close finishes the hash. SHAStream and
 * MD5Stream only choose the algorithm and expose its result.
 */
using System.IO;
using System.Security.Cryptography;

namespace lannevik.IO
{
    /// <summary>
    /// Passes reads (Reading = true) or writes through to the base stream and hashes the bytes
    /// that pass. Closing finishes the hash, which is read after that.
    /// </summary>
    public abstract class HashStream : DefaultsStream
    {
        /// <summary>
        /// Set to null by the first Close, so a later Close neither finishes the hash again nor
        /// touches the base stream.
        /// </summary>
        Stream stream;
        readonly bool reading;
        protected readonly HashAlgorithm hash;

        protected HashStream(Stream Stream, bool Reading, HashAlgorithm Hash)
        {
            stream = Stream;
            reading = Reading;
            hash = Hash;
        }

        public override bool CanRead => reading;
        public override bool CanWrite => !reading;

        public override int Read(byte[] ba, int Offset, int Length)
        {
            // Only the bytes actually read are hashed, so a short read adds just those bytes and a
            // 0 at end of stream adds none.
            int count = stream.Read(ba, Offset, Length);
            hash.TransformBlock(ba, Offset, count, null, 0);
            return count;
        }

        public override void Write(byte[] ba, int Offset, int Length)
        {
            hash.TransformBlock(ba, Offset, Length, null, 0);
            stream.Write(ba, Offset, Length);
        }

        /// <summary>
        /// Finishes the hash; CloseBaseStream also closes the base stream.
        /// </summary>
        public void Close(bool CloseBaseStream)
        {
            if (stream != null)
            {
                // The empty final block completes the hash; HashAlgorithm.Hash can be read only
                // after this call.
                hash.TransformFinalBlock(new byte[0], 0, 0);
                if (CloseBaseStream)
                    stream.Close();
                stream = null;
            }
            base.Close();
        }

        public override void Close() => Close(true);
    }

    public class SHAStream : HashStream
    {
        public enum SHAxType
        {
            SHA1,
            SHA256,
            SHA512
        }

        /// <summary>
        /// SHA512 and SHA256 are chosen by value; every other value, SHA1 included, gives SHA1.
        /// </summary>
        public SHAStream(Stream Stream, SHAxType SHAxType, bool Reading)
            : base(Stream, Reading, SHAxType == SHAxType.SHA512 ? SHA512.Create() : SHAxType == SHAxType.SHA256 ? (HashAlgorithm)SHA256.Create() : SHA1.Create())
        {
        }

        public byte[] Hash => hash.Hash;
    }

    public class MD5Stream : HashStream
    {
        public MD5Stream(Stream Stream, bool Reading) : base(Stream, Reading, MD5.Create())
        {
        }

        public byte[] MD5Hash => hash.Hash;
    }
}
