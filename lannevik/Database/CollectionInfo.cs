/*
 * Describes one collection: its name, its LUID, and two lists of index definitions, one for value
 * indexes and one for typed indexes. SeOS keeps these records in its collection list, keyed by
 * name.
 */
namespace lannevik.Database
{
    using System;
    using System.Collections.Generic;

    public partial class SeOS
    {
        public class CollectionInfo : LUIDRecord, IComparable
        {
            public string CollectionName;

            public int CompareTo(object obj)
            {
                if (obj == null)
                {
                    return 1;
                }
                // Compares the other record's name against this one, so a sort ordered by this
                // method puts larger names first. A null argument counts as smaller.
                return (obj as CollectionInfo).CollectionName.CompareTo(CollectionName);
            }

            public List<IndexInfo> IndexInfos = new List<IndexInfo>();

            public List<IndexInfo> TypedIndexInfos = new List<IndexInfo>();
        }
    }
}
