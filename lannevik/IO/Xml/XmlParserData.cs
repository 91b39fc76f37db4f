/*
 * Holds the pieces of one parsed XML element: opening and closing tag, text value and attributes,
 * each paired with a has_ flag telling whether it was found. The constructor clears every flag and
 * sets the strings to "" and the attributes to an empty dictionary, so no field starts out null.
 */
using static lannevik.IO.File;
using System.Collections.Generic;
using lannevik.IO;
using lannevik.Types;

namespace lannevik.IO.Xml
{
    //++++++++++++++++++
    //+ XmlParserData +
    //++++++++++++++++++
    public class XmlParserData
    {
        public bool has_open_tag;
        public bool has_close_tag;
        public bool has_value;
        public bool has_attributes;
        public string open_tag;
        public string close_tag;
        public string value;
        public Dictionary<string ,string > attributes;
        public XmlParserData ()
        {
            this.has_open_tag = false;
            this.has_close_tag = false;
            this.has_value = false;
            this.has_attributes = false;

            this.open_tag = "";
            this.close_tag = "";
            this.value = "";
            this.attributes = new Dictionary<string, string>();
        }
    }
}
