/*
 * A base for streams where length, position, seeking, reading and writing all throw a plain
 * Exception unless a derived class overrides them, while Flush does nothing. A static helper moves
 * a seekable stream past a byte order mark.
 */
using System;
using System.IO;


namespace lannevik.IO
{
    public abstract class DefaultsStream : Stream
    {
        /// <summary>
        /// These getter-only auto-properties have no initializer, so each capability reports false
        /// unless a subclass overrides it.
        /// </summary>
        public override bool CanSeek { get; }
        public override bool CanRead { get; }
        public override bool CanWrite { get; }
        public override bool CanTimeout { get; }
        public override int ReadTimeout { get; set; }
        public override int WriteTimeout { get; set; }

        public override long Length => throw new Exception(Exc);
        public override long Position { get => throw new Exception(Exc); set => throw new Exception(Exc); }

        private static readonly string Exc = "Unallowed action on this stream type!";


        public override void SetLength(long value) => throw new Exception(Exc);
        public override long Seek(long offset, SeekOrigin origin) => throw new Exception(Exc);
        public override int Read(byte[] ba, int Offset, int Length) => throw new Exception(Exc);
        public override void Write(byte[] ba, int Offset, int Length) => throw new Exception(Exc);
        /// <summary>
        /// Flush is an empty no-op, so callers that flush do not hit the exception.
        /// </summary>
        public override void Flush() { }

        /// <summary>
        /// Steps a seekable stream over a UTF-8 (EF BB BF) or UTF-16 (FF FE, FE FF) byte order mark
        /// at its current position; without one the position stays.
        /// </summary>
        public static void SkipByteOrderMark(Stream Stream)
        {
            if (!Stream.CanSeek)
                return;
            long start = Stream.Position;
            byte[] head = new byte[3];
            // At the end of the stream, count can be below 3, and the count checks decide which
            // marks are possible.
            int count = Stream.Read(head, 0, 3);
            int skip = 0;
            if (count == 3 && head[0] == 0xEF && head[1] == 0xBB && head[2] == 0xBF)
                skip = 3;
            else if (count >= 2 && ((head[0] == 0xFF && head[1] == 0xFE) || (head[0] == 0xFE && head[1] == 0xFF)))
                skip = 2;
            // Position is reset from the saved start, which undoes the probe read, so bytes that
            // are not a mark stay unread. For example, FF FE 41 gives skip 2 and leaves 41 next.
            Stream.Position = start + skip;
        }
    }
}
