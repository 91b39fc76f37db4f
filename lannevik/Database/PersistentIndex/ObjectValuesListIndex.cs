namespace lannevik.Database.PersistentIndex
{
    using lannevik.Transform;
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Index from values of any type to lists of TValue (record ids). Keys are kept as their bytes
    /// from the Serializer, so equal values of the same type meet under one key.
    /// </summary>
    public class ObjectValuesListIndex<TValue> : KeyValuesListIndex<byte[], TValue>
        where TValue : IComparable
    {
        private readonly Serializer serializer = new Serializer();

        public ObjectValuesListIndex(string DebugInfo, Stream Stream = null)
            : base(DebugInfo, Stream, new Serializer.CompareableBytes())
        {
        }

        public Selfie Add(object Key, TValue Value)
        {
            return base.Add(ToKey(Key), Value);
        }

        public void Remove(object Key, TValue Value)
        {
            base.Remove(ToKey(Key), Value);
        }

        public List<TValue> this[object Key]
        {
            get
            {
                return base[ToKey(Key)];
            }
        }

        /// <summary>
        /// The keys as the values they were made from.
        /// </summary>
        public new List<object> Keys
        {
            get
            {
                var res = new List<object>();

                lock (serializer)
                {
                    foreach (var key in base.Keys)
                        res.Add(serializer.Deserialize<object>(key));
                }

                return res;
            }
        }

        private byte[] ToKey(object Key)
        {
            lock (serializer)
            {
                return serializer.Serialize(null, Key);
            }
        }
    }
}
