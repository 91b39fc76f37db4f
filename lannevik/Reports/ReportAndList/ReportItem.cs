/*
 * Describes one element of a report tree: its type, name, up to three values, visibility,
 * clipping, paging limits, position, style ids, angle and child elements. CreateItem builds a new
 * element with a default name and value and, for container types, a default set of children made
 * by recursive calls, so a single call yields a ready subtree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using lannevik.ClassExtensions;
using lannevik.IO.Diagnostics;
using lannevik.StringExtensions;
using lannevik.Types;

namespace lannevik.Reports.ReportAndList
{
    public class ReportItem
    {
        /// <summary>
        /// Items base.
        /// </summary>
        public ItemTypes ItemType;

        /// <summary>
        ///Items.
        /// </summary>
        public string Name = "Neu";


        public string Value = "";

        public string Value2 = "";
        public string Value3 = "";

        /// <summary>
        /// Visibility is stored as text, default "true", not as a bool.
        /// </summary>
        public string Visible = "true";
        public ClippingMode ClippingMode;

        public bool Adhesion = false;

        public decimal PagebreakMinimum = 0;

        public decimal OverflowMinimum = 0;

        /// <summary>
        /// -Block,-Table,-
        /// </summary>
        public Geometry Position = new Geometry(0, 0, 60, 8);


        public string FontId;

        public string BrushId;

        public string PenId;

        public string Format;

        public float Angle;

        /// <summary>
        /// -Items,-Table
        /// </summary>
        public List<ReportItem> Items = new List<ReportItem>();

        public bool HasItems { get { return Items.Count > 0; } }
        public SourceTypes source_type;
        internal bool all_done = false;
        
        public ReportItem()
        {

        }

        /// <summary>
        /// Leaf types Text, Image, Line and PageBreak add no children, and no case creates its own
        /// type, so the recursion ends; a type with no case keeps the name "Neu" and an empty
        /// Value.
        /// </summary>
        public static ReportItem CreateItem(ItemTypes ItemType)
        {
            ReportItem item = new ReportItem();

            // The type is set before the switch, so types without a case still carry it.
            item.ItemType = ItemType;

            switch (ItemType)
            {
                case ItemTypes.Text:
                    {
                        item.Name = "Text";
                        item.Value = "ReplaceThisText";
                        break;
                    }
                
                // A floating area gets Text, Table, Text, so its middle child expands into the
                // full table subtree built below.
                case ItemTypes.FloatingArea:
                    {
                        item.Name = "Float";
                        item.Value = "";
                        // Each nested CreateItem call returns a fresh subtree, so siblings never
                        // share item instances.
                        item.Items.Add(ReportItem.CreateItem(ItemTypes.Text));
                        item.Items.Add(ReportItem.CreateItem(ItemTypes.Table));
                        item.Items.Add(ReportItem.CreateItem(ItemTypes.Text));
                        break;
                    }
                case ItemTypes.Header:
                    {
                        item.Name = "Header";
                        item.Value = "";
                        ReportItem block = ReportItem.CreateItem(ItemTypes.Block);
                        item.Items.Add(block);
                        break;
                    }
                case ItemTypes.Loop:
                    {
                        item.Name = "DataLoop";
                        item.Value = "";
                        item.Items.Add(ReportItem.CreateItem(ItemTypes.Block));
                        break;
                    }
                case ItemTypes.Footer:
                    {
                        item.Name = "Footer";
                        item.Value = "";
                        item.Items.Add(ReportItem.CreateItem(ItemTypes.Block));
                        break;
                    }
            // Example: a Table gets Header, Loop and Footer, each holding a Block with a Text and
            // an Image, so one call creates thirteen items.
            case ItemTypes.Table:
                    {
                        item.Name = "Table";
                        item.Value = "";
                        item.Items.Add(ReportItem.CreateItem(ItemTypes.Header));
                        item.Items.Add(ReportItem.CreateItem(ItemTypes.Loop));
                        item.Items.Add(ReportItem.CreateItem(ItemTypes.Footer));
                        break;
                    }
                case ItemTypes.Image:
                    {
                        item.ItemType = ItemTypes.Image;
                        item.Name = "Image";
                        item.Value = "";
                        break;
                    }
                case ItemTypes.Line:
                    {
                        item.ItemType = ItemTypes.Line;
                        item.Name = "Line";
                        item.Value = "";
                        break;
                    }
                case ItemTypes.Block:
                    {
                        item.ItemType = ItemTypes.Block;
                        item.Name = "Block";
                        item.Value = "";
                        item.Items.Add(ReportItem.CreateItem(ItemTypes.Text));
                        item.Items.Add(ReportItem.CreateItem(ItemTypes.Image));
                        break;
                    }

                case ItemTypes.PageBreak:
                    {
                        item.ItemType = ItemTypes.PageBreak;
                        item.Name = "PageBreak";
                        item.Value = "";
                        break;
                    }
            }

            return item;
        }
        /// <summary>
        /// Passes the item type, a colon, the name and the value in single quotes to a Types.Text
        /// and returns its string; declared with new rather than override, so it runs only when
        /// called through a ReportItem-typed reference, while calls through object use the base
        /// ToString.
        /// </summary>
        public new string ToString()
        {
            Text txt;

            txt = new Types.Text();
            txt.Append(new Object[] { this.ItemType, ":", this.Name, " '", this.Value, "'" });
            return txt.ToString();
        }

        internal lannevik.Reports.ReportAndList.ReportGenerator.PrintingItem predefined_printing_item;
    }

}
