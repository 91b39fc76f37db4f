using System;
using System.IO;


namespace lannevik.IO
{
    public abstract class DefaultsStream : Stream
    {
        /// <summary>
        /// No constructor sets these get-only properties, so all four always read false.
        /// </summary>
        public override bool CanSeek { get; }
        public override bool CanRead { get; }
        public override bool CanWrite { get; }
        public override bool CanTimeout { get; }
        /// <summary>
        /// As auto-properties, setting a timeout stores the value instead of throwing.
        /// </summary>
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
        /// Left empty so callers that flush never fail.
        /// </summary>
        public override void Flush() { }
    }
}
