/*
 * Records where one stored value sits in the collection stream: its key, its byte position, its
 * reserved page size and its used size. ComparePosition orders items by stream position, which
 * SortIds uses to return ids in file order.
 */
namespace lannevik.Database
{
    using System;

    public partial class SeOS
    {
        public partial class StorageItem<TKey> : IComparable where TKey : IComparable
        {
            public TKey Key;
            public long Position;
            public int PagingSize;
            public int UsedSize;

            internal static int ComparePosition(StorageItem<TKey> Left, StorageItem<TKey> Right)
            {
                return Left.Position.CompareTo(Right.Position);
            }

            /// <summary>
            /// Items order by their key.
            /// </summary>
            public int CompareTo(object obj)
            {
                return Key.CompareTo((obj as StorageItem<TKey>).Key);
            }
        }
    }
}
