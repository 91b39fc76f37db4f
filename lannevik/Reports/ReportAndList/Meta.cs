/*
 * Named text value with nested child entries; both constructors create an empty Items list, and
 * the parameterless one sets Name and Value to empty strings.
 */
using System.Collections.Generic;

namespace lannevik.Reports.ReportAndList
{
    public class Meta
    {
        public string Name;

        public string Value;

        public List<Meta> Items;

        public Meta()
        {
            Name = "";
            Value = "";
            Items = new List<Meta>();
        }

        public Meta(string MetaName, string MetaValue)
        {
            Name = MetaName;
            Value = MetaValue;
            Items = new List<Meta>();
        }
    }
}
