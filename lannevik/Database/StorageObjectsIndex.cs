/*
 * A key-to-object index over the storage key type, which Storage uses to map each key to the
 * StorageItem with its position and page size.
 */
namespace lannevik.Database
{
    using lannevik.Database.PersistentIndex;
    using System;
    using System.IO;

    public partial class SeOS
    {
        public class StorageObjectsIndex<TKey> : KeyObjectIndex<TKey> where TKey : IComparable
        {
            public StorageObjectsIndex(string DebugInfo, Stream IndexStream) : base(DebugInfo, IndexStream)
            {
            }
        }
    }
}
