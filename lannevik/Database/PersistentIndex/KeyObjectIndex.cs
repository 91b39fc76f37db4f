namespace lannevik.Database.PersistentIndex
{
    using lannevik.Transform;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Key to object index: each object is kept serialized by the Serializer in the paging index.
    /// An object read once is handed out again as the same instance, so changes made to it stay
    /// visible; they reach the stream when the object is assigned again.
    /// </summary>
    public class KeyObjectIndex<TKey> : PagingIndex<TKey, byte[]>
    {
        private readonly Serializer serializer = new Serializer();
        private readonly Dictionary<TKey, object> objects = new Dictionary<TKey, object>();

        public KeyObjectIndex(string DebugInfo, Stream Stream)
            : base(DebugInfo, Stream)
        {
        }

        /// <summary>
        /// Null for an unknown key. Assigning null removes the key.
        /// </summary>
        public new object this[TKey Key]
        {
            get
            {
                lock (this)
                {
                    if (objects.TryGetValue(Key, out var obj))
                        return obj;

                    if (!ContainsKey(Key))
                        return null;

                    obj = serializer.Deserialize<object>(base[Key]);
                    objects[Key] = obj;
                    return obj;
                }
            }
            set
            {
                lock (this)
                {
                    if (value == null)
                    {
                        Remove(Key);
                        return;
                    }

                    base[Key] = serializer.Serialize(null, value);
                    objects[Key] = value;
                }
            }
        }

        public void Add(TKey Key, object Value)
        {
            lock (this)
            {
                base.Add(Key, serializer.Serialize(null, Value));
                objects[Key] = Value;
            }
        }

        public override bool Remove(TKey Key)
        {
            lock (this)
            {
                objects.Remove(Key);
                return base.Remove(Key);
            }
        }

        public override void Clear()
        {
            lock (this)
            {
                objects.Clear();
                base.Clear();
            }
        }

        public override Stream PersistenceStream
        {
            get
            {
                return base.PersistenceStream;
            }
            set
            {
                lock (this)
                {
                    objects.Clear();
                    base.PersistenceStream = value;
                }
            }
        }
    }
}
