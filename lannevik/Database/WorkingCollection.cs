/*
 * Holds the open state of one collection: its three container streams, the Storage built on them,
 * and the value and typed indexes, keyed by the LUID of each index definition.
 */
namespace lannevik.Database
{
    using lannevik.Database.PersistentIndex;
    using System.Collections.Generic;
    using System.IO;

    public partial class SeOS
    {
        internal class WorkingCollection
        {
            public string CollectionName;

            public Stream collection_stream, index_stream, leaks_stream;

            public Storage<long> storage;
            public Dictionary<long, ObjectValuesListIndex<long>> indexe = new Dictionary<long, ObjectValuesListIndex<long>>();
            public Dictionary<long, ITypedKeyValueIndex> typed_indexe = new Dictionary<long, ITypedKeyValueIndex>();
        }
    }
}
