namespace lannevik.Database
{
    using lannevik.Generics;
    using System.Collections.Generic;

    /// <summary>
    /// Look-ups in the index lists of a collection by the value of an IndexInfo field.
    /// </summary>
    public static class IndexInfoList
    {
        /// <summary>
        /// True when an index on Fieldname exists.
        /// </summary>
        public static bool Contains(this List<SeOS.IndexInfo> List, string Fieldname)
        {
            return ListAccess.Find(List, "Fieldname", Fieldname) >= 0;
        }

        /// <summary>
        /// True when an entry's field FieldName holds Value.
        /// </summary>
        public static bool Contains(this List<SeOS.IndexInfo> List, string FieldName, object Value)
        {
            return ListAccess.Find(List, FieldName, Value) >= 0;
        }

        /// <summary>
        /// The first entry whose field FieldName holds Value, or null.
        /// </summary>
        public static SeOS.IndexInfo Get(this List<SeOS.IndexInfo> List, string FieldName, object Value)
        {
            return ListAccess.Get(List, FieldName, Value);
        }
    }
}
