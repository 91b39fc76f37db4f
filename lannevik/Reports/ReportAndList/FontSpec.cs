/*
 * Holds a named font specification as raw text plus size and style flags, with child
 * specifications in Items; both constructors start Items as an empty list so callers can add
 * without a null check.
 */
using System;
using System.Collections.Generic;

using lannevik.StringExtensions;

namespace lannevik.Reports.ReportAndList
{
    public class FontSpec
    {
        public string Name;
        public decimal Size;
        public Boolean Bold;
        public Boolean Italic;
        public Boolean Underline;
        public string Value;

        public List<FontSpec> Items;

        public FontSpec()
        {
            Name = "";
            Value = "";
            Items = new List<FontSpec>();
        }
        public FontSpec(string FontSpecName, string FontSpecs)
        {
            Name = FontSpecName;
            Value = FontSpecs;
            Items = new List<FontSpec>();
        }
    }
}
