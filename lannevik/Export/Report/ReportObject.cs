using System;
using System.Collections.Generic;
using System.Linq;

namespace lannevik.Export.Report {
    public enum ItemTypes {
        Text,       /// String (with position, height, width, ...)
        PageBreak,  /// Start a new page
        FloatingArea, /// overflowing areas
        Block,
        Table,      /// A table
        Loop,       /// Repeat template
        Header,     /// Header of a table
        Footer,     /// Footer of a table
        Image,      /// Insert an image
        Line        /// Draw a line on the report
    }

    /// <summary>
    /// Types of data sources
    /// </summary>
    public enum SourceTypes {
        Static,
        Dynamic,
        Aggregate,
        Counter,
    }


    public enum GeoIds {
        Top,
        Left,
        Width,
        Height
    }
    #region Object decription

    #region Element definition of a report
    /// <summary>
    /// An item of a report with all it's attributes
    /// </summary>
    public class ReportItem {
        /// <summary>
        /// Every item defaults to "Neu" until CreateItem or a caller assigns a name, so names are
        /// not unique by default.
        /// </summary>
        public string Name = "Neu";       /// Unique ID
        public ItemTypes ItemType;  /// Type of this item
        public bool Clipping;           /// clip this item if it overflows the bounding area
        public bool Adhesion;           /// Glue items together
        public decimal PagebreakMinimum;   /// Start a new page if this item is nearer to floor in mm than this value
        public decimal OverflowMinimum;    /// Leave this area for inserting an adhesion box
        public string Value = "";       /// Text or other content
        public string Value2 = "";      /// like Value, in some cases needed for second value
        public string Value3 = "";      /// like Value, in some cases needed for second value
        public string FontId;           /// Content of Item as a font-Id or bool                
        public string BrushId;          /// Content of Item as a brush-Id or bool                
        public string PenId;            /// Content of Item as a pen-Id or bool                
        public string Format;           /// Content of Item as a format-Id or bool string
        public float Angle;             /// Rotation in deg
        /// <summary>
        /// Held as a string rather than a bool, defaulting to "true".
        /// </summary>
        public string Visible = "true";            /// No, when print
        /// <summary>
        /// Default box of 0,0,60,8 in the order top, left, width, height.
        /// </summary>
        public Geometry Position = new Geometry(0, 0, 60, 8); // Default set top,left,width,height
        public List<ReportItem> Items = new List<ReportItem>();       /// Sub items of this item
        public SourceTypes source_type; /// Where does the value come from
        /// <summary>
        /// Set once the item is fully printed, so a later pass skips it.
        /// </summary>
        internal bool all_done = false; /// This item is definetly printed
        internal lannevik.Export.Report.ReportGenerator.PrintingItem predefined_printing_item = null;  /// Initialize a printing item to definetly get a height or width -- e.g. use for graphics

        public bool HasItems {
            get {
                if(this.Items.Count > 0) { return true; } else { return false; }
            }
        }

        public ReportItem() {
        }

        /// <summary>
        /// Builds an item with a default tree of children for its type; the calls nest, so a Table
        /// yields Header, Loop and Footer, each holding a Block, which holds a Text and an Image.
        /// </summary>
        public static ReportItem CreateItem(ItemTypes ItemType) {
            ReportItem item = new ReportItem();
            item.ItemType = ItemType;

            switch(ItemType) {
                case ItemTypes.Text:
                    item.Name = "Text";
                    item.Value = "ReplaceThisText";
                    break;
                case ItemTypes.FloatingArea:
                    item.Name = "Float";
                    item.Value = "";
                    // The area gets a Text, a Table and another Text, so a single FloatingArea
                    // expands into a full table template.
                    item.Items.Add(ReportItem.CreateItem(ItemTypes.Text));
                    item.Items.Add(ReportItem.CreateItem(ItemTypes.Table));
                    item.Items.Add(ReportItem.CreateItem(ItemTypes.Text));
                    break;
                case ItemTypes.Header:
                    item.Name = "Header";
                    item.Value = "";
                    ReportItem br = ReportItem.CreateItem(ItemTypes.Block);
                    item.Items.Add(br);
                    break;
                case ItemTypes.Loop:
                    item.Name = "DataLoop";
                    item.Value = "";
                    item.Items.Add(ReportItem.CreateItem(ItemTypes.Block));
                    break;
                case ItemTypes.Footer:
                    item.Name = "Footer";
                    item.Value = "";
                    item.Items.Add(ReportItem.CreateItem(ItemTypes.Block));
                    break;
                case ItemTypes.Table:
                    item.Name = "Table";
                    item.Value = "";
                    item.Items.Add(ReportItem.CreateItem(ItemTypes.Header));
                    item.Items.Add(ReportItem.CreateItem(ItemTypes.Loop));
                    item.Items.Add(ReportItem.CreateItem(ItemTypes.Footer));
                    break;
                case ItemTypes.Image:
                    // Redundant with the assignment above; the type is already set before the
                    // switch.
                    item.ItemType = ItemTypes.Image;
                    item.Name = "Image";
                    item.Value = "";
                    break;
                case ItemTypes.Line:
                    item.ItemType = ItemTypes.Line;
                    item.Name = "Line";
                    item.Value = "";
                    break;
                case ItemTypes.Block:
                    item.ItemType = ItemTypes.Block;
                    item.Name = "Block";
                    item.Value = "";
                    item.Items.Add(ReportItem.CreateItem(ItemTypes.Text));
                    item.Items.Add(ReportItem.CreateItem(ItemTypes.Image));
                    break;
                case ItemTypes.PageBreak:
                    item.ItemType = ItemTypes.PageBreak;
                    item.Name = "PageBreak";
                    item.Value = "";
                    break;
            }
            return item;
        }

        /// <summary>
        /// Example: a default text item gives "Text:Text 'ReplaceThisText'".
        /// </summary>
        public override string ToString() {
            return ItemType + ":" + Name + " '" + Value + "'";
        }
    }   // End of record

    public enum PagesVisible {
        Every,
        Odd,
        Even,
        First,
        Last
    }

    #endregion

    #region Font definitions
    /// <summary>
    /// Font definitions 
    /// </summary>
    public class FontSpec {
        public string Name;       /// FontID
        public decimal Size;        /// Fontsize in pt
        public bool Bold;           /// Is it strong or not
        public bool Italic;         /// Is it italic or not
        public bool Underline;      /// Is it underlined or not
        public string Value;        /// Fontname e.g. "Arial"
        public List<FontSpec> Items;         /// Maybe there are some more font specs

        /// <summary>
        /// Default constructor
        /// </summary>
        public FontSpec() {
            this.Name = "";
            this.Value = "";
            this.Items = new List<FontSpec>();
        }

        /// <summary>
        /// Constructor: Create a new font
        /// </summary>
        /// <param name="FontSpecName">FontId or something for accessing purposes</param>
        /// <param name="FontSpecs">A string with font specifications</param>
        public FontSpec(string FontSpecName, string FontSpecs) {
            this.Name = FontSpecName;
            this.Value = FontSpecs;
            this.Items = new List<FontSpec>();
        }
    }   // End of record


    #endregion

    #endregion

    /// <summary>
    /// Assigns each new variable name the next index in insertion order, starting at 0.
    /// </summary>
    public class Mapping {
        public Dictionary<string, int> mapping;

        public Mapping() {
            mapping = new Dictionary<string, int>();
        }

        public bool Add(string VarName) {
            try {
                // The index is the count before insertion, so indexes stay dense: a, b, c map to
                // 0, 1, 2.
                mapping.Add(VarName, mapping.Count);
            } catch(Exception) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns -1 for an unknown name, so callers must test for it before indexing.
        /// </summary>
        public int GetIndex(string VarName) {
            int rt = -1;

            if(mapping.Keys.Contains(VarName)) {
                rt = mapping[VarName];
            }

            return rt;
        }
    }


}
