using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace lannevik.IO
{
    /// <summary>
    /// Writes to the base stream on a thread of its own, so a slow layer does not hold up the one
    /// feeding it. Up to MaxQueued writes wait in between. Flush waits until all are written
    /// (FlushBaseStream also flushes the base stream); closing writes the rest and closes the
    /// base stream. A failure of the base stream is thrown by the next call.
    /// </summary>
    public class AsyncWriteStream : DefaultsStream
    {
        readonly Stream stream;
        readonly bool flush_base;
        readonly BlockingCollection<byte[]> queue;
        readonly Thread worker;
        readonly object sync = new object();
        int pending;
        Exception failure;

        public AsyncWriteStream(Stream Stream, int MaxQueued = 128, bool FlushBaseStream = false)
        {
            stream = Stream;
            flush_base = FlushBaseStream;
            queue = new BlockingCollection<byte[]>(Math.Max(MaxQueued, 1));
            worker = new Thread(Work) { IsBackground = true, Name = "AsyncWriteStream" };
            worker.Start();
        }

        void Work()
        {
            foreach (byte[] block in queue.GetConsumingEnumerable())
            {
                try
                {
                    if (failure == null)
                        stream.Write(block, 0, block.Length);
                }
                catch (Exception e)
                {
                    failure = e;
                }
                lock (sync)
                {
                    if (--pending == 0)
                        Monitor.PulseAll(sync);
                }
            }
        }

        void Check()
        {
            if (failure != null)
                throw new IOException("Writing failed", failure);
        }

        public override bool CanWrite => true;

        public override void Write(byte[] ba, int Offset, int Length)
        {
            Check();
            byte[] block = new byte[Length];
            Buffer.BlockCopy(ba, Offset, block, 0, Length);
            lock (sync)
                pending++;
            queue.Add(block);
        }

        public override void Flush()
        {
            lock (sync)
            {
                while (pending > 0)
                    Monitor.Wait(sync);
            }
            Check();
            if (flush_base)
                stream.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !queue.IsAddingCompleted)
            {
                queue.CompleteAdding();
                worker.Join();
                stream.Close();
                Check();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Reads the base stream ahead on a thread of its own, in blocks of BufferSize, with up to
    /// MaxQueued blocks waiting. A failure of the base stream is thrown by Read.
    /// </summary>
    public class AsyncReadStream : DefaultsStream
    {
        readonly Stream stream;
        readonly BlockingCollection<byte[]> queue;
        readonly Thread worker;
        readonly int buffer_size;
        byte[] current = new byte[0];
        int current_pos;
        bool eof;
        Exception failure;

        public AsyncReadStream(Stream Stream, int MaxQueued = 128, int BufferSize = 8192)
        {
            stream = Stream;
            buffer_size = Math.Max(BufferSize, 1);
            queue = new BlockingCollection<byte[]>(Math.Max(MaxQueued, 1));
            worker = new Thread(Work) { IsBackground = true, Name = "AsyncReadStream" };
            worker.Start();
        }

        void Work()
        {
            try
            {
                int count;
                do
                {
                    byte[] block = new byte[buffer_size];
                    count = stream.Read(block, 0, block.Length);
                    if (count < block.Length)
                        Array.Resize(ref block, count);
                    // An empty block marks the end.
                    queue.Add(block);
                } while (count > 0);
            }
            catch (InvalidOperationException)
            {
                // closed before the end was reached
            }
            catch (Exception e)
            {
                failure = e;
                try
                {
                    queue.Add(new byte[0]);
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        public override bool CanRead => true;

        public override int Read(byte[] ba, int Offset, int Length)
        {
            while (current_pos >= current.Length)
            {
                if (eof)
                    return 0;
                current = queue.Take();
                current_pos = 0;
                if (current.Length == 0)
                {
                    eof = true;
                    if (failure != null)
                        throw new IOException("Reading failed", failure);
                }
            }
            int count = Math.Min(Length, current.Length - current_pos);
            Buffer.BlockCopy(current, current_pos, ba, Offset, count);
            current_pos += count;
            return count;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !queue.IsAddingCompleted)
            {
                queue.CompleteAdding();
                // Frees a reader thread that waits for room in the queue.
                while (queue.TryTake(out _)) { }
                worker.Join();
                stream.Close();
            }
            base.Dispose(disposing);
        }
    }
}
