/*
 * Keeps an in-memory multimap from keys to lists of values, plus a reverse map from each value
 * back to its key, and can mirror every entry to a stream as append-only records. Each record
 * starts with a marker byte: 9 for a live entry, overwritten with 6 when the entry is removed,
 * which turns it into a leak tracked in Leaks. Assigning the stream rebuilds both maps by scanning
 * these records. Add appends new records at the end and remembers their offsets, and Remove seeks
 * back to those offsets. Export rewrites the stream with only live entries. Add, Remove, Clear and
 * the indexer lock on the instance.
 */
namespace lannevik.Database.PersistentIndex
{
    using lannevik.Transform;
    using static lannevik.Transform.Serializer;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;

    /// <summary>
    /// TValue must be IComparable because Remove(Key, Value) matches entries with CompareTo rather
    /// than Equals.
    /// </summary>
    public class KeyValuesListIndex<TKey, TValue> : KeyValueIndex
        where TValue : IComparable
    {
        /// <summary>
        /// Each key's list holds Selfie wrappers, so every value carries the stream offset of its
        /// own record, which Remove needs to mark it dead; a key is dropped once Remove(Key, Value)
        /// empties its list.
        /// </summary>
        protected Dictionary<TKey, List<Selfie>> entries;

        // this is only for fast lookup from Value -> Key
        protected Dictionary<TValue, TKey> reverse_index;

        /// <summary>
        /// Resolved from the shared Serializers table in the constructor; the matching sizes go to
        /// sizeof_key and sizeof_value and are passed to WriteStream and ReadStream.
        /// </summary>
        private readonly ISerializer<TKey> key_serializer;
        private readonly ISerializer<TValue> value_serializer;

        /// <summary>
        /// Set on the first Dispose so later calls return at once.
        /// </summary>
        private bool disposing = false;

        public KeyValuesListIndex(
            string DebugInfo,
            Stream Stream = null,
            IEqualityComparer<TKey> TKeyComparer = null,
            ISerializer<TKey> TKeySerializer = null, 
            ISerializer<TValue> TValueSerializer = null
            )
            : base(DebugInfo)
        {
            this.reverse_index = new Dictionary<TValue, TKey>();

            if (TKeyComparer != null)
                this.entries = new Dictionary<TKey, List<Selfie>>(TKeyComparer);
            else
                this.entries = new Dictionary<TKey, List<Selfie>>();

            try
            {
                // A supplied serializer is registered in the shared table only when the type has
                // none yet, so the first registration for a type wins and later ones are ignored;
                // types added this way get size 0.
                if (TKeySerializer != null && !Serializers.ContainsKey(typeof(TKey)))
                {
                    Serializers.Add(typeof(TKey), TKeySerializer);
                    SizeOfItem.Add(typeof(TKey), 0);
                }

                // If the type has no entry, the lookup throws and is rethrown below as a general
                // Exception naming the type; a registered serializer of another type gives null
                // through as instead of throwing.
                key_serializer = Serializers[typeof(TKey)] as ISerializer<TKey>;
                sizeof_key = SizeOfItem[typeof(TKey)];
            }
            catch (Exception)
            {
                throw new Exception($"DoMOS: Serializer missed: {typeof(TKey).ToString()}");
            }

            try
            {
                if (TValueSerializer != null && !Serializers.ContainsKey(typeof(TValue)))
                {
                    Serializers.Add(typeof(TValue), TValueSerializer);
                    SizeOfItem.Add(typeof(TValue), 0);
                }

                value_serializer = Serializers[typeof(TValue)] as ISerializer<TValue>;
                sizeof_value = SizeOfItem[typeof(TValue)];
            }
            catch (Exception)
            {
                throw new Exception($"DoMOS: Serializer missed: {typeof(TValue).ToString()}");
            }

            // Assigned last because the setter runs ImportIndex, which needs the dictionaries and
            // both serializers already in place.
            this.PersistenceStream = Stream;
        }

        public void Dispose()
        {
            lock (this)
            {
                if (disposing)
                    return;

                disposing = true;

                base.Dispose();

                // After this entries is null, so further use of the index throws.
                entries.Clear();
                entries = null;
            }
        }

        /// <summary>
        /// Binds the generic Selfie to this index's TValue so the lists and query methods share one
        /// concrete type.
        /// </summary>
        public class Selfie : Selfie<TValue> 
        {
            public Selfie(
                TValue Value,
                long SelfPosition = default
                )
                : base(
                        Value: Value,
                        SelfPosition: SelfPosition
                        )
                        {}
        }

        public bool ContainsKey(TKey Key)
        {
            return entries.ContainsKey(Key);
        }

        /// <summary>
        /// The getter returns a new list of the values under Key and throws KeyNotFoundException
        /// when Key is absent; the setter also needs Key to exist.
        /// </summary>
        public List<TValue> this[TKey Key]
        {
            get
            {
                lock (this)
                {
                    var res = new List<TValue>();

                    foreach (var v in entries[Key])
                        res.Add(v.Value);

                    return res;
                }
            }
            // Works as a diff: values missing from the new list are removed, then values not yet
            // present are added, so untouched entries keep their records. For current [a, b] and
            // value [b, c], a is removed and c is added.
            set
            {
                lock (this)
                {
                    var current = new List<TValue>();

                    foreach (var v in entries[Key])
                        current.Add(v.Value);

                    foreach (var v in current)
                    {
                        if (!value.Contains(v))
                            Remove(Key, v);
                    }

                    // The list is read again because the removals may have changed it, or dropped
                    // the key, which leaves it empty.
                    current.Clear();

                    if (entries.TryGetValue(Key, out var remaining))
                        foreach (var v in remaining)
                            current.Add(v.Value);

                    foreach (var v in value)
                    {
                        if (!current.Contains(v))
                            Add(Key, v);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps Value in a Selfie, files it under Key and maps it back to Key; Dictionary.Add on
        /// reverse_index throws ArgumentException if Value is already mapped, to this or any other
        /// key.
        /// </summary>
        public virtual Selfie Add(
            TKey Key,
            TValue Value
            )
        {
            lock (this)
            {
                var value = new Selfie(
                    Value: Value,
                    SelfPosition: default
                );

                List<Selfie> list;

                if (entries.ContainsKey(Key))
                    list = entries[Key];
                else
                {
                    list = new List<Selfie>();

                    entries.Add(Key, list);
                }

                list.Add(value);

                reverse_index.Add(Value, Key);

                if (persistence_stream != null)
                {
                    // Records are only appended: seeking to the end and keeping that offset in
                    // SelfPosition lets Remove return later and overwrite just the marker byte.
                    persistence_stream.Seek(persistence_stream.Length, SeekOrigin.Begin);

                    value.SelfPosition = persistence_stream.Position;

                    // Marker 9 flags a live record; ImportIndex reads any other first byte as a
                    // leak.
                    persistence_stream.WriteByte(9);

                    var value_serialized = value_serializer.Serialize(Value);
                    var key_serialized = key_serializer.Serialize(Key);

                    WriteStream(
                        debug_info: debug_info,
                        stream: persistence_stream,
                        size_value: sizeof_value,
                        value_serialized: value_serialized,
                        size_key: sizeof_key,
                        key_serialized: key_serialized
                        );

                    // values_count counts live records in the stream only, so it stays unchanged
                    // when no stream is attached.
                    values_count++;
                }

                return value;
            }
        }

        /// <summary>
        /// Applies the same per-value steps as the single Add to each item of Value in order; the
        /// key is serialized again for every item.
        /// </summary>
        public void Add(TKey Key, List<TValue> Value)
        {
            lock (this)
            {
                List<Selfie> list;

                if (entries.ContainsKey(Key))
                    list = entries[Key];
                else
                {
                    list = new List<Selfie>();

                    entries.Add(Key, list);
                }

                foreach (var v in Value)
                {
                    var value = new Selfie(v);

                    list.Add(value);

                    reverse_index.Add(value.Value, Key);

                    if (persistence_stream != null)
                    {
                        persistence_stream.Seek(persistence_stream.Length, SeekOrigin.Begin);

                        value.SelfPosition = persistence_stream.Position;

                        persistence_stream.WriteByte(9);

                        var value_serialized = value_serializer.Serialize(v);
                        var key_serialized = key_serializer.Serialize(Key);

                        WriteStream(
                            debug_info: debug_info,
                            stream: persistence_stream,
                            size_value: sizeof_value,
                            value_serialized: value_serialized,
                            size_key: sizeof_key,
                            key_serialized: key_serialized
                            );

                        values_count++;
                    }
                }
            }
        }

        /// <summary>
        /// With a stream attached, each value's record is marked dead with byte 6 and logged in
        /// Leaks, and entries[Key] throws KeyNotFoundException for an absent key; without a stream
        /// an absent key is passed over.
        /// </summary>
        public void Remove(TKey Key)
        {
            lock (this)
            {
                if (persistence_stream != null)
                {
                    foreach (var v in entries[Key])
                    {
                        persistence_stream.Seek(v.SelfPosition, SeekOrigin.Begin);

                        persistence_stream.WriteByte(6);

                        // Only the offset is recorded; Size stays 0.
                        Leaks.Add(new LeakIndexItem() { LeakPosition = v.SelfPosition });

                        leaks_count++;
                        values_count--;

                        reverse_index.Remove(v.Value);
                    }
                }
                else if (entries.TryGetValue(Key, out var removed))
                {
                    foreach (var v in removed)
                        reverse_index.Remove(v.Value);
                }

                entries.Remove(Key);
            }
        }

        /// <summary>
        /// Removes the first value under Key that CompareTo reports equal to Value; if none
        /// matches, only the empty-list check runs. Key must exist or the indexer throws.
        /// </summary>
        public void Remove(TKey Key, TValue Value)
        {
            lock (this)
            {
                var list = entries[Key];

                foreach (var v in list)
                {
                    if (v.Value.CompareTo(Value) == 0)
                    {
                        if (persistence_stream != null)
                        {
                            persistence_stream.Seek(v.SelfPosition, SeekOrigin.Begin);

                            persistence_stream.WriteByte(6);

                            Leaks.Add(new LeakIndexItem() { LeakPosition = v.SelfPosition });

                            leaks_count++;
                            values_count--;
                        }

                        reverse_index.Remove(Value);

                        list.Remove(v);

                        // Leaving the loop right after list.Remove is required, since continuing a
                        // foreach over a list it just changed throws InvalidOperationException.
                        break;
                    }
                }

                // Dropping an emptied key keeps ContainsKey and Keys from reporting keys with no
                // values.
                if (list.Count == 0)
                    entries.Remove(Key);
            }
        }

        /// <summary>
        /// Empties both maps in every case; the stream is truncated to zero length and the leak
        /// state reset only when one is attached.
        /// </summary>
        public void Clear()
        {
            lock (this)
            {
                entries.Clear();
                reverse_index.Clear();

                if (persistence_stream != null)
                {
                    persistence_stream.SetLength(0);

                    leaks_count = 0;
                    values_count = 0;

                    Leaks.Clear();
                }
            }
        }

        public virtual List<TKey> Keys
        {
            get
            {
                return TransformCollection.CollectionToList<TKey>(entries.Keys);
            }
        }

        /// <summary>
        /// One inner list per key, built fresh from the Selfie values in dictionary enumeration
        /// order.
        /// </summary>
        public virtual List<List<TValue>> Values
        {
            get
            {
                var res = new List<List<TValue>>();

                foreach (var key in entries.Values)
                {
                    var values = new List<TValue>();

                    foreach (var value in key)
                        values.Add(value.Value);

                    res.Add(values);
                }

                return res;
            }
        }

        /// <summary>
        /// Rebuilds the maps from the stream. Each record's offset is taken first, then the marker
        /// byte decides whether its decoded key and value join entries and reverse_index or only
        /// its offset goes to Leaks. Leak records are still read through ReadStream so the position
        /// moves past them.
        /// </summary>
        private void ImportIndex()
        {
            if (persistence_stream == null)
                return;

            leaks_count = 0;
            values_count = 0;

            Leaks.Clear();
            entries.Clear();

            lock (this)
            {
                persistence_stream.Position = 0;

                // Reading continues while at least two bytes remain past Position.
                while (persistence_stream.Position < persistence_stream.Length - 1)
                {
                    var position = persistence_stream.Position;

                    var is_key = persistence_stream.ReadByte() == 9;

                    var (serialized_value, serialized_key) = ReadStream(
                        debug_info: debug_info,
                        stream: persistence_stream,
                        size_value: sizeof_value,
                        size_key: sizeof_key
                        );

                    if (is_key)
                    {
                        var value = value_serializer.Deserialize(serialized_value);
                        var key = key_serializer.Deserialize(serialized_key);

                        var value_with_pos = new Selfie(
                            Value: value,
                            SelfPosition: position
                            );

                        // Dictionary.Add here throws if the stream holds the same value in two
                        // live records.
                        reverse_index.Add(value, key);

                        List<Selfie> list;

                        if (entries.ContainsKey(key))
                        {
                            list = entries[key];
                        }
                        else
                        {
                            list = new List<Selfie>();

                            entries.Add(key, list);
                        }

                        list.Add(value_with_pos);

                        values_count++;
                    }
                    else
                    {
                        Leaks.Add(new LeakIndexItem() { LeakPosition = position });

                        leaks_count++;
                    }
                }
            }
        }

        /// <summary>
        /// Compacts the stream: truncates it and writes every live value again from the start,
        /// updating each SelfPosition, so dead records vanish and Leaks, leaks_count and
        /// values_count start over. Each key is serialized once and reused for all its values.
        /// </summary>
        public void Export()
        {
            if (persistence_stream == null)
                return;

            persistence_stream.Seek(0, SeekOrigin.Begin);
            persistence_stream.SetLength(0);

            this.leaks_count = 0;
            this.values_count = 0;

            this.Leaks.Clear();

            long position;

            byte[] serialized_value;
            byte[] serialized_key;

            TKey key;

            foreach (var key_value in entries)
            {
                key = key_value.Key;

                serialized_key = key_serializer.Serialize(key);

                foreach (var value in key_value.Value)
                {
                    position = persistence_stream.Position;

                    value.SelfPosition = position;

                    persistence_stream.WriteByte(9);

                    serialized_value = value_serializer.Serialize(value.Value);

                    WriteStream(
                        debug_info: debug_info,
                        stream: persistence_stream,
                        size_value: sizeof_value,
                        value_serialized: serialized_value,
                        size_key: sizeof_key,
                        key_serialized: serialized_key
                        );

                    values_count++;
                }
            }
        }

        /// <summary>
        /// Any assignment re-imports: a non-null stream replaces the in-memory maps with its
        /// contents, while null leaves the maps as they are.
        /// </summary>
        protected virtual Stream PersistenceStream
        {
            get
            {
                return persistence_stream;
            }
            set
            {
                persistence_stream = value;

                ImportIndex();
            }
        }

        /// <summary>
        /// Hides the base GetKey and answers from reverse_index; an unknown value throws
        /// KeyNotFoundException.
        /// </summary>
        public new TKey GetKey(TValue Value)
        {
            return reverse_index[Value];
        }

        /// <summary>
        /// Each call wraps the dictionary in a new LINQ queryable; Expression, ElementType and
        /// Provider below each build their own.
        /// </summary>
        public IQueryable<KeyValuePair<TKey, List<Selfie>>> AsQueryable()
        {
            return entries.AsQueryable();
        }

        public Expression Expression
        {
            get
            {
               return entries.AsQueryable().Expression;
            }
        }

        public Type ElementType
        {
            get
            {
                return entries.AsQueryable().ElementType;
            }
        }

        public IQueryProvider Provider
        {
            get
            {
                return entries.AsQueryable().Provider;
            }
        }

        /// <summary>
        /// Deferred LINQ to Objects filter: the predicate runs over entries only when the result is
        /// enumerated.
        /// </summary>
        public IEnumerable<KeyValuePair<TKey, List<Selfie>>> Where(Func<KeyValuePair<TKey, List<Selfie>>, bool> Predicate)
        {
            return entries.Where(Predicate);
        }
    }
}
