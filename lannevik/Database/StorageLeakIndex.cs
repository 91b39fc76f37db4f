/*
 * Keeps the freed regions of a collection stream, grouped by page size, so Storage can reuse them.
 * FindLeak takes a region out of the index as it returns it, so no region is handed out twice.
 */
namespace lannevik.Database
{
    using lannevik.Database.PersistentIndex;
    using lannevik.Transform;
    using System.Collections.Generic;
    using System.IO;

    public partial class SeOS
    {
        public class StorageLeakIndex : KeyValuesListIndex<int, LeakIndexItem>
        {
            public StorageLeakIndex(string DebugInfo, Stream LeakStream = null, IEqualityComparer<int> TKeyComparer = null,
                Serializer.ISerializer<int> TKeySerializer = null, Serializer.ISerializer<LeakIndexItem> TValueSerializer = null) :
                base(DebugInfo, LeakStream, TKeyComparer, TKeySerializer, TValueSerializer)
            {
            }

            public LeakIndexItem FindLeak(int PagingSize)
            {
                List<LeakIndexItem> list;
                LeakIndexItem item;

                if (ContainsKey(PagingSize))
                {
                    list = this[PagingSize];
                    if (list.Count > 0)
                    {
                        item = list[0];
                        Remove(PagingSize, item);
                        return item;
                    }
                }
                // No exact size is free, so the first key at least as large is taken, in the
                // index's key order, not necessarily the smallest fit. For a request of 256 with
                // free sizes 512 and 384, whichever the index lists first is used.
                foreach (int key in this.Keys)
                {
                    if (key >= PagingSize)
                    {
                        list = this[key] as List<LeakIndexItem>;
                        if (list.Count > 0)
                        {
                            item = list[0];
                            Remove(key, item);
                            return item;
                        }
                    }
                }
                // Null tells Storage to append a new region at the end of the stream.
                return null;
            }
        }
    }
}
