/*
 * Adapts the generic key-to-values index to the object-based ITypedKeyValueIndex, and exposes the
 * base class's map from value back to key as ReversIndex. SeOS stores record LUIDs as the values,
 * so ReversIndex tells which key a record is filed under; AskTypedIndex uses it to filter ids and
 * GetKey to find old keys before removal.
 */
namespace lannevik.Database
{
    using lannevik.Database.PersistentIndex;
    using lannevik.Generics;
    using lannevik.Transform;
    using System;
    using System.Collections.Generic;
    using System.IO;

    public partial class SeOS
    {
        internal class TypedKeyValueListIndex<TKey, TValue> : KeyValuesListIndex<TKey, TValue>, ITypedKeyValueIndex, IDisposable where TValue : IComparable
        {
            /// <summary>
            /// Assigned from the base's reverse_index in both constructors that take DebugInfo.
            /// </summary>
            internal Dictionary<TValue, TKey> ReversIndex;

            /// <summary>
            /// Used by Creator.Create, which makes the index from its key type at runtime; the
            /// stream is assigned afterwards through PersistentStream.
            /// </summary>
            public TypedKeyValueListIndex() : this(typeof(TKey).Name + "TypedIndex")
            {
            }

            public TypedKeyValueListIndex(string DebugInfo) :
                base(DebugInfo, null, default, default, default)
            {
                ReversIndex = reverse_index;
            }

            public TypedKeyValueListIndex(string DebugInfo, Stream Stream = null, IEqualityComparer<TKey> TKeyComparer = null,
                Serializer.ISerializer<TKey> TKeySerializer = null, Serializer.ISerializer<TValue> TValueSerializer = null) :
                base(DebugInfo, Stream, TKeyComparer, TKeySerializer, TValueSerializer)
            {
                ReversIndex = reverse_index;
            }

            public Stream PersistentStream
            {
                set
                {
                    this.PersistenceStream = value;
                }
            }

            /// <summary>
            /// A null key is replaced by a default key before the cast, so a record with a null
            /// field is still filed instead of throwing. A key or value of another type makes the
            /// cast throw, which AddTypedIndexReference catches.
            /// </summary>
            public SelfieBase Add(object Key, object Value)
            {
                if (Key == null)
                {
                    Key = Creator.Default<TKey>();
                }
                var tkey = (TKey)Key;
                return base.Add(tkey, (TValue)Value);
            }

            public object GetKey(object Value)
            {
                // Throws KeyNotFoundException when the LUID has no entry. The SeOS callers run
                // inside try blocks that turn this into Failure.
                return reverse_index[(TValue)Value];
            }

            public void Remove(object Key, object LUID)
            {
                base.Remove((TKey)Key, (TValue)LUID);
            }

            #region IDisposable

            void IDisposable.Dispose()
            {
                base.Dispose();
            }

            #endregion IDisposable
        }
    }
}
