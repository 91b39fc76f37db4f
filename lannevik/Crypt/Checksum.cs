/*
 * Computes SHA-1, SHA-256, SHA-512 and MD5 digests of files, streams, byte arrays and strings. The
 * file overloads open the file and optionally wrap it in decoding streams: decryption for SHA, and
 * decryption then decompression for MD5. They then pass the result to the stream overloads, which
 * read it in fixed-size chunks through hashing stream wrappers and return the digest once the
 * stream is closed. The in-memory overloads turn strings or Text into bytes and hash them in a
 * single block with the .NET algorithms. MD5FromFile gives a string form of the file digest and
 * returns "777" if anything throws.
 */
using lannevik.IO;
using lannevik.Transform;
using lannevik.Types;
using lannevik.Universal;
using static lannevik.IO.SHAStream;

using System;
using System.IO;
using System.Security.Cryptography;

namespace lannevik.Crypt
{
    using Text = lannevik.Types.Text;
    public static class Checksum
    {
        /// <summary>
        /// Chunk size of 8192 bytes, used by both stream read loops.
        /// </summary>
        const int BUFFER_SIZE = (1024 * 8);

        #region SHAx

        /// <summary>
        /// Starts with a Success status and hashes the file as stored, with no decoding, key or
        /// progress reporting.
        /// </summary>
        public static byte[] SHAxArrayFromFile(SHAxType SHAxType, string PathFilename, Action<long, long> ProgressCallback)
        {
            CommonStatus commonStatus = CommonStatus.Success;
            return SHAxArrayFromFile(SHAxType, PathFilename, ref commonStatus, null, Coding.None, null);
        }

        /// <summary>
        /// When the Encrypted flag is set, the file stream is wrapped in a DecryptStream, so the
        /// digest covers the decrypted content rather than the bytes on disk; this overload has no
        /// decompression step.
        /// </summary>
        public static byte[] SHAxArrayFromFile(SHAxType SHAxType, string PathFilename, ref CommonStatus CommonStatus, ContinueProgressDelegate ProgressCallback, IO.Coding Coding, string KeyCode = null)
        {
            // Open stream
            Stream stream = lannevik.IO.File.OpenRead(PathFilename);

            // Decrypt if required
            if (Coding.HasFlag(lannevik.IO.Coding.Encrypted))
                stream = new DecryptStream(stream, KeyCode);

            // Estimate SHA from the stream
            return SHAxArrayFromFile(SHAxType, stream, ref CommonStatus, ProgressCallback);
        }

        public static byte[] SHAxArrayFromFile(SHAxType SHAxType, Stream Stream, ref CommonStatus CommonStatus, ContinueProgressDelegate ProgressCallback)
        {
            // The buffer is scratch space that is never inspected. Hashing happens inside the
            // SHAStream as data passes through Read, so the loop only drains the stream to its
            // end, and the hash is read after Close.
            byte[] buffer = new byte[BUFFER_SIZE];
            lannevik.IO.SHAStream sha = new lannevik.IO.SHAStream(Stream, SHAxType, true);

            // Process the data in the stream
            while (sha.Read(buffer, 0, BUFFER_SIZE) > 0) { /* do nothing */ }

            // Close after reading.
            sha.Close();

            // Return bytes
            return sha.Hash;
        }

        /// <summary>
        /// The algorithm comes from SHAxType, and any value the switch does not match keeps the
        /// SHA-1 instance created first. The whole array is hashed as one block, and the empty
        /// final block completes the digest so Hash can be read.
        /// </summary>
        public static byte[] SHAxArrayFromBytes(SHAxType SHAxType, byte[] Bytes, string KeyCode)
        {
            HashAlgorithm hash = SHA1.Create();
            switch (SHAxType)
            {
                case SHAxType.SHA1:
                    hash = SHA1.Create();
                    break;
                case SHAxType.SHA256:
                    hash = SHA256.Create();
                    break;
                case SHAxType.SHA512:
                    hash = SHA512.Create();
                    break;
            }
            hash.TransformBlock(Bytes, 0, Bytes.Length, null, 0);
            hash.TransformFinalBlock(new byte[0], 0, 0);
            return hash.Hash;
        }

        public static byte[] SHAxArrayFromString(SHAxType SHAxType, string Text, string KeyCode)
        {
            // The digest depends on the byte encoding chosen by TransformString.StringToArray.
            return SHAxArrayFromBytes(SHAxType, TransformString.StringToArray(Text), KeyCode);
        }

        public static byte[] SHAxArrayFromText(SHAxType SHAxType, Text Text, string KeyCode)
        {
            return SHAxArrayFromBytes(SHAxType, TransformText.TextToArray(Text), KeyCode);
        }

        #endregion


        #region MD

        /// <summary>
        /// Starts with a Success status and hashes the file as stored, with no decoding, key or
        /// progress reporting.
        /// </summary>
        public static byte[] MD5ArrayFromFile(string PathFilename, Action<long, long> ProgressCallback)
        {
            CommonStatus commonStatus = CommonStatus.Success;
            return MD5ArrayFromFile(PathFilename, ref commonStatus, null, Coding.None, null);
        }

        /// <summary>
        /// Decryption wraps the file before decompression does, so stored data is read as
        /// compressed-then-encrypted and the digest covers the fully decoded content.
        /// </summary>
        public static byte[] MD5ArrayFromFile(string PathFilename, ref CommonStatus CommonStatus, ContinueProgressDelegate ProgressCallback, IO.Coding Coding, string KeyCode = null)
        {
            // Open stream
            Stream stream = lannevik.IO.File.OpenRead(PathFilename);

            // Decrypt if required
            if (Coding.HasFlag(lannevik.IO.Coding.Encrypted))
                stream = new DecryptStream(stream, KeyCode);

            // Decompress if required
            if (Coding.HasFlag(lannevik.IO.Coding.Compressed))
                stream = new DecompressStream(stream);

            // Estimate MD5 from the stream
            return MD5ArrayFromFile(stream, ref CommonStatus, ProgressCallback);
        }

        public static byte[] MD5ArrayFromFile(Stream Stream, ref CommonStatus CommonStatus, ContinueProgressDelegate ProgressCallback)
        {
            int numRead;
            long pos = 0;
            long maxpos;

            // Length is read once, before hashing starts. A decrypting or decompressing stream
            // has no length, so then no progress is reported.
            maxpos = Stream.CanSeek ? Stream.Length : 0;
            byte[] buffer = new byte[BUFFER_SIZE];
            MD5Stream md5 = new MD5Stream(Stream, true);

            while ((numRead = md5.Read(buffer, 0, BUFFER_SIZE)) > 0)
            {
                pos += numRead;
                // The maxpos check skips division by zero for unknown lengths. The percentage uses
                // integer division before the cast, e.g. pos 8192 of maxpos 20000 gives
                // 819200/20000 = 40, reported as 40.0.
                if (ProgressCallback != null && maxpos > 0)
                    ProgressCallback((double)((pos * 100) / maxpos), pos, maxpos);
            }
            // The digest is read only after the stream has been closed.
            md5.Close(true);
            return md5.MD5Hash;
        }

        public static string MD5FromFile(string PathFilename)
        {
            string hash;

            // Calculate the MD5Hash for the open file as a binary array then convert to a string
            try
            {
                // The binary digest is first turned into a string by ArrayToString, then passed
                // through Hashing.GetHashString to get the returned form.
                hash = TransformByteArray.ArrayToString(MD5ArrayFromFile(PathFilename, null));
                hash = Hashing.GetHashString(hash);
            }
            catch (Exception)
            {
                // Any exception, such as a missing file, yields this fixed value instead of
                // propagating.
                hash = "777";
            }

            return hash;
        }

        public static byte[] MD5ArrayFromBytes(byte[] Bytes, string KeyCode)
        {
            // Same single-block pattern as SHAxArrayFromBytes, fixed to MD5.
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            md5.TransformBlock(Bytes, 0, Bytes.Length, null, 0);
            md5.TransformFinalBlock(new byte[0], 0, 0);
            return md5.Hash;
        }

        public static byte[] MD5ArrayFromString(string Text, string KeyCode)
        {
            return MD5ArrayFromBytes(TransformString.StringToArray(Text), KeyCode);
        }

        public static byte[] MD5ArrayFromText(Text Text, string KeyCode)
        {
            // The digest depends on the bytes produced by TransformText.TextToArray.
            return MD5ArrayFromBytes(TransformText.TextToArray(Text), KeyCode);
        }

        #endregion
    }
}
