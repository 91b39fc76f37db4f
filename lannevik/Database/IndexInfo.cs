/*
 * Describes one index: the field it covers and, for typed indexes, the key type.
 */
namespace lannevik.Database
{
    using System;

    public partial class SeOS
    {
        public class IndexInfo : LUIDRecordBase
        {
            public string Fieldname;
            public Type Fieldtype;
        }
    }
}
