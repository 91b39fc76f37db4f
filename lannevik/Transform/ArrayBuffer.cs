using lannevik.Types;
using System;
using System.Collections.Generic;

namespace lannevik.Transform
{
    /// <summary>
    /// An arraybuffer collects byte[]'s and writes them to a stream
    /// as one block, prefixed with the total length.
    /// </summary>
    public class ArrayBuffer
    {
        List<byte[]> bytes = new List<byte[]>();

        private int size = 0;
        /// <summary>
        /// Counts the four-byte length prefix as well; three arrays of 10 bytes give 34.
        /// </summary>
        public int Size
        {
            get
            {
                return size + sizeof(int);
            }
        }

        public void Add(byte[] Bytes)
        {
            bytes.Add(Bytes);
            size += Bytes.Length;
        }

        public void WriteToStream(System.IO.Stream Stream)
        {
            // The prefix holds only the payload length, without its own four bytes, which is what
            // ReadFromStream expects.
            byte[] Bytes = BitConverter.GetBytes(size);
            Stream.Write(Bytes, 0, sizeof(int));

            foreach (byte[] B in bytes)
            {
                Stream.Write(B, 0, B.Length);
            }
        }

        public static byte[] ReadFromStream(System.IO.Stream Stream)
        {
            byte[] ho = new byte[4];
            ReadUpTo(Stream, ho, ho.Length);
            int Length = System.BitConverter.ToInt32(ho, 0);
            // Rejects a negative length, and on seekable streams one longer than the bytes left,
            // before allocating the buffer.
            if (Length < 0 || (Stream.CanSeek && Length > Stream.Length - Stream.Position))
            {
                throw new System.IO.InvalidDataException("Block length prefix is out of range.");
            }
            ho = new byte[Length];
            if (ReadUpTo(Stream, ho, Length) < Length)
            {
                throw new System.IO.EndOfStreamException("Stream ended before the whole block was read.");
            }
            return ho;
        }

        /// <summary>
        /// Reads until Count bytes are in Buffer or the stream ends, and returns how many were read.
        /// </summary>
        private static int ReadUpTo(System.IO.Stream Stream, byte[] Buffer, int Count)
        {
            int got = 0, n;
            while (got < Count && (n = Stream.Read(Buffer, got, Count - got)) > 0)
            {
                got += n;
            }
            return got;
        }
    }
}
