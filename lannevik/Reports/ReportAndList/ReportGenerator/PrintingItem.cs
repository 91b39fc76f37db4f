/*
 * Describes one element drawn on a page and the Page that collects such elements in order. Each
 * constructor fills only the fields for its kind: the first takes font, pen and brush, the second
 * a bitmap with an angle, the third text formatting with angle and clipping mode. All other fields
 * stay null or zero, and no constructor sets the X-prefixed PdfSharp fields, text or value.
 */
using System.Collections.Generic;
using System.Drawing;

using PdfSharp.Drawing;

using lannevik.Universal;

namespace lannevik.Reports.ReportAndList.ReportGenerator
{
  /// <summary>
  /// Methods for parsing and printing reports  
  /// </summary>

  internal class PrintingItem
  {
    // Fields

    internal ItemTypes item_type;

    internal RectangleF position;

    internal string text;
    internal Font font;
    internal XFont xfont;
    internal Pen pen;
    internal XPen xpen;
    internal Brush brush;
    internal XBrush xbrush;
    internal StringFormat str_format;
    internal XStringFormat xstr_format;
    internal float angle;
    internal ClippingMode ClippingMode;
    internal string value;
    internal Bitmap bitmap;

    // Constructors

    internal PrintingItem(ItemTypes ItemType, RectangleF Position, Font Font, Pen Pen, Brush Brush)
    {
      this.item_type = ItemType;
      this.position = Position;
      this.font = Font;
      this.pen = Pen;
      this.brush = Brush;
    }

    internal PrintingItem(ItemTypes ItemType, Bitmap Image, RectangleF Position, float Angle)
    {
      this.item_type = ItemType;
      this.position = Position;
      this.bitmap = Image;
      this.angle = Angle;
    }

    internal PrintingItem(ItemTypes ItemType, RectangleF Position, Font Font,
      Brush Brush, StringFormat Format, float Angle, ClippingMode ClippingMode)
    {
      this.item_type = ItemType;
      this.position = Position;
      this.font = Font;
      this.brush = Brush;
      this.str_format = Format;
      this.angle = Angle;
      this.ClippingMode = ClippingMode;
    }

  } // End of class PrintingItem

  internal class Page
  {
    /// <summary>
    /// Static and only changed in the constructor, so numbers start at 1 and keep rising across
    /// every Page created in the process.
    /// </summary>
    private static int next_page_no = 0;

    internal int no;
    internal List<PrintingItem> Items;

    internal Page()
    {
      Page.next_page_no++;
      this.no = Page.next_page_no;
      this.Items = new List<PrintingItem>();
    }

  } // End of class Page

} // End of namespace lannevik.Reports.ReportAndList.ReportGenerator
