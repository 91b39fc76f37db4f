namespace lannevik.Database.PersistentIndex
{
    using lannevik.Transform;
    using lannevik.Universal;
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Base of the persistent indexes: the stream an index mirrors its entries to, the byte sizes
    /// of its serialized keys and values, and the freed records of that stream. A size of 0 means
    /// the item is variable and written with a 4-byte length in front.
    /// </summary>
    public abstract class KeyValueIndex
    {
        protected const CommonStatus Success = CommonStatus.Success;
        protected const CommonStatus FileDeleteFailed = CommonStatus.DeleteFailed;
        protected const CommonStatus FileCopyFailed = CommonStatus.File_Creation_Error;

        /// <summary>
        /// The serializers and fixed sizes of the key and value types, shared with the Serializer.
        /// </summary>
        protected static Dictionary<Type, Serializer.ISerializer> Serializers => Serializer.Serializers;
        protected static Dictionary<Type, int> SizeOfItem => Serializer.SizeOfItem;

        protected string debug_info;
        protected Stream persistence_stream;
        protected int sizeof_key;
        protected int sizeof_value;
        protected long values_count;
        protected long leaks_count;
        protected List<LeakIndexItem> Leaks = new List<LeakIndexItem>();

        protected KeyValueIndex(string DebugInfo)
        {
            debug_info = DebugInfo;
        }

        /// <summary>
        /// Registers a type the indexes can use as key or value. A type already known throws.
        /// </summary>
        public static void AddSupportedType<T>(Serializer.ISerializer<T> TypeSerializer, int Size)
        {
            lock (Serializers)
            {
                Serializers.Add(typeof(T), TypeSerializer);
                SizeOfItem.Add(typeof(T), Size);
            }
        }

        /// <summary>
        /// Writes the value, then the key. A fixed-size item is cut or zero-padded to its size.
        /// </summary>
        public static void WriteStream(string debug_info, Stream stream, int size_value, byte[] value_serialized, int size_key, byte[] key_serialized)
        {
            WriteItem(stream, size_value, value_serialized);
            WriteItem(stream, size_key, key_serialized);
        }

        public static (byte[] value, byte[] key) ReadStream(string debug_info, Stream stream, int size_value, int size_key)
        {
            var value = ReadItem(debug_info, stream, size_value);
            var key = ReadItem(debug_info, stream, size_key);
            return (value, key);
        }

        private static void WriteItem(Stream Stream, int Size, byte[] Data)
        {
            if (Size == 0)
            {
                Stream.Write(BitConverter.GetBytes(Data.Length), 0, 4);
                Stream.Write(Data, 0, Data.Length);
                return;
            }
            var fixed_data = new byte[Size];
            Array.Copy(Data, fixed_data, Math.Min(Size, Data.Length));
            Stream.Write(fixed_data, 0, Size);
        }

        private static byte[] ReadItem(string DebugInfo, Stream Stream, int Size)
        {
            if (Size == 0)
            {
                Size = BitConverter.ToInt32(ReadBytes(DebugInfo, Stream, 4), 0);
            }
            return ReadBytes(DebugInfo, Stream, Size);
        }

        /// <summary>
        /// Reads exactly Count bytes; a stream ending before throws.
        /// </summary>
        protected static byte[] ReadBytes(string DebugInfo, Stream Stream, int Count)
        {
            if (Count < 0)
            {
                throw new InvalidDataException(DebugInfo + ": invalid item length " + Count.ToString());
            }
            var data = new byte[Count];
            int done = 0, read;
            while (done < Count)
            {
                read = Stream.Read(data, done, Count - done);
                if (read <= 0)
                {
                    throw new EndOfStreamException(DebugInfo + ": index stream ends inside an entry");
                }
                done += read;
            }
            return data;
        }

        public virtual void Flush()
        {
            persistence_stream?.Flush();
        }

        /// <summary>
        /// Writes and closes the stream; the index keeps its entries in memory until cleared.
        /// </summary>
        public virtual void Close()
        {
            if (persistence_stream == null)
            {
                return;
            }
            persistence_stream.Flush();
            persistence_stream.Close();
            persistence_stream = null;
        }

        public virtual void Dispose()
        {
            Close();
        }
    }
}
