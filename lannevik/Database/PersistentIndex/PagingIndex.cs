namespace lannevik.Database.PersistentIndex
{
    using lannevik.Transform;
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Keeps one value per key in memory and mirrors each entry to an optional stream as a slot: a
    /// marker byte (9 live, 6 freed), the slot size as Int32 and the serialized value and key. A
    /// changed entry is rewritten in its slot while it fits; freed slots are reused for new entries.
    /// </summary>
    public class PagingIndex<TKey, TValue> : KeyValueIndex
    {
        private const int SLOT_ROUNDING = 16;

        protected Dictionary<TKey, Selfie<TValue>> entries;

        private readonly Serializer.ISerializer<TKey> key_serializer;
        private readonly Serializer.ISerializer<TValue> value_serializer;

        public PagingIndex(string DebugInfo, Stream Stream = null, IEqualityComparer<TKey> TKeyComparer = null)
            : base(DebugInfo)
        {
            if (TKeyComparer != null)
                entries = new Dictionary<TKey, Selfie<TValue>>(TKeyComparer);
            else
                entries = new Dictionary<TKey, Selfie<TValue>>();

            if (!Serializers.ContainsKey(typeof(TKey)))
                throw new Exception($"DoMOS: Serializer missed: {typeof(TKey).ToString()}");
            if (!Serializers.ContainsKey(typeof(TValue)))
                throw new Exception($"DoMOS: Serializer missed: {typeof(TValue).ToString()}");

            key_serializer = Serializers[typeof(TKey)] as Serializer.ISerializer<TKey>;
            sizeof_key = SizeOfItem[typeof(TKey)];
            value_serializer = Serializers[typeof(TValue)] as Serializer.ISerializer<TValue>;
            sizeof_value = SizeOfItem[typeof(TValue)];

            PersistenceStream = Stream;
        }

        public int Count
        {
            get { return entries.Count; }
        }

        public virtual List<TKey> Keys
        {
            get
            {
                lock (this)
                {
                    return new List<TKey>(entries.Keys);
                }
            }
        }

        public bool ContainsKey(TKey Key)
        {
            return entries.ContainsKey(Key);
        }

        /// <summary>
        /// Reading an unknown key throws KeyNotFoundException; writing one adds it.
        /// </summary>
        public TValue this[TKey Key]
        {
            get
            {
                return entries[Key].Value;
            }
            set
            {
                Store(Key, value);
            }
        }

        /// <summary>
        /// Throws ArgumentException for a key that already exists, as Dictionary.Add does.
        /// </summary>
        public void Add(TKey Key, TValue Value)
        {
            lock (this)
            {
                if (entries.ContainsKey(Key))
                    throw new ArgumentException(debug_info + ": key exists already");

                Store(Key, Value);
            }
        }

        private void Store(TKey Key, TValue Value)
        {
            lock (this)
            {
                byte[] payload = null;

                if (persistence_stream != null)
                    payload = Payload(Key, Value);

                if (entries.TryGetValue(Key, out var item))
                {
                    item.Value = Value;

                    if (persistence_stream == null)
                        return;

                    int slot_size = SlotSize(item.SelfPosition);

                    if (payload.Length <= slot_size)
                    {
                        WriteSlot(item.SelfPosition, slot_size, payload);
                        return;
                    }

                    FreeSlot(item.SelfPosition, slot_size);
                    values_count--;
                }
                else
                {
                    item = new Selfie<TValue>(Value);
                    entries.Add(Key, item);

                    if (persistence_stream == null)
                        return;
                }

                item.SelfPosition = NewSlot(payload);
                values_count++;
            }
        }

        /// <summary>
        /// Returns false for an unknown key.
        /// </summary>
        public virtual bool Remove(TKey Key)
        {
            lock (this)
            {
                if (!entries.TryGetValue(Key, out var item))
                    return false;

                if (persistence_stream != null)
                {
                    FreeSlot(item.SelfPosition, SlotSize(item.SelfPosition));
                    values_count--;
                }

                return entries.Remove(Key);
            }
        }

        /// <summary>
        /// Drops every entry and truncates the stream.
        /// </summary>
        public virtual void Clear()
        {
            lock (this)
            {
                entries.Clear();

                if (persistence_stream != null)
                    persistence_stream.SetLength(0);

                values_count = 0;
                leaks_count = 0;
                Leaks.Clear();
            }
        }

        /// <summary>
        /// Assigning a stream replaces the entries in memory with those read from it.
        /// </summary>
        public virtual Stream PersistenceStream
        {
            get
            {
                return persistence_stream;
            }
            set
            {
                lock (this)
                {
                    persistence_stream = value;

                    ImportIndex();
                }
            }
        }

        /// <summary>
        /// Rewrites the stream without freed slots when they make up more than LeakPercent percent of
        /// all slots. Returns true when it did so.
        /// </summary>
        public bool Purge(int LeakPercent)
        {
            lock (this)
            {
                if (persistence_stream == null || leaks_count == 0)
                    return false;

                if (leaks_count * 100 <= (leaks_count + values_count) * LeakPercent)
                    return false;

                Export();
                return true;
            }
        }

        /// <summary>
        /// Writes all live entries anew from the start of the stream.
        /// </summary>
        public void Export()
        {
            lock (this)
            {
                if (persistence_stream == null)
                    return;

                persistence_stream.SetLength(0);
                values_count = 0;
                leaks_count = 0;
                Leaks.Clear();

                foreach (var entry in entries)
                {
                    entry.Value.SelfPosition = NewSlot(Payload(entry.Key, entry.Value.Value));
                    values_count++;
                }
            }
        }

        private void ImportIndex()
        {
            entries.Clear();
            values_count = 0;
            leaks_count = 0;
            Leaks.Clear();

            if (persistence_stream == null)
                return;

            persistence_stream.Position = 0;

            // A slot cut off at the end (a write broken off) is ignored.
            while (persistence_stream.Length - persistence_stream.Position > 5)
            {
                long position = persistence_stream.Position;
                int marker = persistence_stream.ReadByte();
                int slot_size = BitConverter.ToInt32(ReadBytes(debug_info, persistence_stream, 4), 0);

                if (slot_size < 0 || position + 5 + slot_size > persistence_stream.Length)
                    break;

                var slot = ReadBytes(debug_info, persistence_stream, slot_size);

                if (marker != 9)
                {
                    Leaks.Add(new LeakIndexItem() { LeakPosition = position, Size = slot_size });
                    leaks_count++;
                    continue;
                }

                var (value, key) = ReadStream(debug_info, new MemoryStream(slot), sizeof_value, sizeof_key);
                var tkey = key_serializer.Deserialize(key);

                // A key found twice keeps its later slot; the earlier one counts as freed.
                if (entries.TryGetValue(tkey, out var older))
                {
                    Leaks.Add(new LeakIndexItem() { LeakPosition = older.SelfPosition, Size = SlotSize(older.SelfPosition) });
                    leaks_count++;
                    values_count--;
                    persistence_stream.Position = position + 5 + slot_size;
                }

                entries[tkey] = new Selfie<TValue>(value_serializer.Deserialize(value), position);
                values_count++;
            }
        }

        private byte[] Payload(TKey Key, TValue Value)
        {
            using (var ms = new MemoryStream())
            {
                WriteStream(debug_info, ms, sizeof_value, value_serializer.Serialize(Value), sizeof_key, key_serializer.Serialize(Key));
                return ms.ToArray();
            }
        }

        private int SlotSize(long Position)
        {
            persistence_stream.Position = Position + 1;
            return BitConverter.ToInt32(ReadBytes(debug_info, persistence_stream, 4), 0);
        }

        private void WriteSlot(long Position, int SlotSize, byte[] Payload)
        {
            persistence_stream.Position = Position;
            persistence_stream.WriteByte(9);
            persistence_stream.Write(BitConverter.GetBytes(SlotSize), 0, 4);
            persistence_stream.Write(Payload, 0, Payload.Length);
        }

        private void FreeSlot(long Position, int SlotSize)
        {
            persistence_stream.Position = Position;
            persistence_stream.WriteByte(6);
            Leaks.Add(new LeakIndexItem() { LeakPosition = Position, Size = SlotSize });
            leaks_count++;
        }

        /// <summary>
        /// The first freed slot that is large enough, else a new slot at the end of the stream.
        /// </summary>
        private long NewSlot(byte[] Payload)
        {
            for (int i = 0; i < Leaks.Count; i++)
            {
                if (Leaks[i].Size >= Payload.Length)
                {
                    var leak = Leaks[i];
                    Leaks.RemoveAt(i);
                    leaks_count--;
                    WriteSlot(leak.LeakPosition, leak.Size, Payload);
                    return leak.LeakPosition;
                }
            }

            long position = persistence_stream.Length;
            int slot_size = (Payload.Length + SLOT_ROUNDING - 1) / SLOT_ROUNDING * SLOT_ROUNDING;
            persistence_stream.SetLength(position + 5 + slot_size);
            WriteSlot(position, slot_size, Payload);
            return position;
        }
    }
}
