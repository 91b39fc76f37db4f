/*
 * Holds the state for one report run: data sets added through AddReportData, the output target
 * (PrintDocument or PDF), page size in millimetres, and named fonts, pens, brushes, bitmaps and
 * string formats. Init needs output_type and the matching PrintDoc or pdf_document set beforehand.
 * It resets the page and data counters and builds the named lookups from the report definition.
 * common_data and meta_data are static, so every Init replaces them for all instances.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections.Generic;
using System.Windows.Forms;

using PdfSharp.Pdf;
using PdfSharp.Drawing;

using lannevik.PCFW.MathParser;
using lannevik.Types;
using lannevik.Actuator;
using lannevik.StringExtensions;
using lannevik.Transform;
using lannevik.Universal;

namespace lannevik.Reports.ReportAndList.ReportGenerator
{
  /// <summary>
  /// Methods for parsing and printing reports  
  /// </summary>

  public class OperatingData
  {
    // Fields

    internal List<ReportData> report_data = new List<ReportData>();

    internal PrintPageEventArgs e;
    internal object g;
    internal Graphics wg;
    internal static Dictionary<string, Meta> meta_data;

    internal Report report;
    internal string language_id;

    internal bool landscape;

    internal PrintingOutputType output_type;
    internal PrintDocument PrintDoc;
    internal PdfDocument pdf_document;

    internal Dictionary<string, Font> fonts;
    internal Dictionary<string, Pen> pens;
    internal Dictionary<string, Brush> brushes;
    internal Dictionary<string, Bitmap> bitmaps;

    internal bool all_done = true;

    // Geometry

    internal RectangleF area;
    internal Stack<RectangleF> area_stack;

    internal List<Page> pages;

    public float scale;
    public float page_with;
    public float page_height;

    public int pages_total;

    // Runtime 

    internal static CommonData common_data;

    internal RichTextBox rtf;

    public int page_index;
    internal int report_data_index;
    internal int data_item_index;

    internal object current_data_obj;

    internal Function function_parser;

    internal bool handle_rest;
    internal List<RestItem> rest_to_handle;
    internal Dictionary<string, Formated> Formats;

    internal int data_objects_counted;
    internal int data_objects_done;

    // Properties

    public bool PageEven
    {
      // Works on the raw index, so index 0 counts as even. The -1 set by Init gives -1 % 2 == -1
      // in C#, so PageOdd is true before the first page.
      get { return this.page_index % 2 == 0; }
    }

    public bool PageOdd
    {
      get { return this.page_index % 2 != 0; }
    }

    private static XUnit xu = XUnit.FromMillimeter(11);
    /// <summary>
    /// The 11 mm length cancels out, so this is millimetres per point, about 0.353.
    /// </summary>
    private static float unit_scale = (float)(xu.Millimeter / xu.Point);

    // Methods

    public void AddReportData(ReportData ReportData)
    {
      this.report_data.Add(ReportData);
      // Counts rows across all added data sets, so SetRowData must run before the set is added
      // here. A null list adds nothing.
      if (ReportData.row_objects != null) { data_objects_counted += ReportData.row_objects.Count; }
      // Each call replaces the dictionary, so the last data set's bitmaps are used.
      this.bitmaps = ReportData.bitmaps;
      // Add throws if "placeholder" already exists, for example when a data set's own image uses
      // that name. The empty catch keeps the existing entry.
      try { this.bitmaps.Add("placeholder", lannevik.Reports.ReportAndList.Properties.Resources.placeholder); }
      catch (Exception) { }
    }

    public void Init(Report ReportDef, Form Owner)
    {
      this.page_index = -1;
      this.pages_total = 0;
      this.report_data_index = 0;
      this.data_item_index = 0;
      common_data = new CommonData();
      this.rest_to_handle = new List<RestItem>();

      this.pages = new List<Page>();
      page_index = -1;

      this.rtf = new RichTextBox();

      this.report = ReportDef;
      this.language_id = ReportDef.language_id;

      // 3.937 (scale * 10) is hundredths of an inch per millimetre. The else branch divides
      // PaperSize, given in hundredths of an inch, by it, so 827 becomes about 210 mm.
      this.scale = 0.39370078f;

      if (this.output_type == PrintingOutputType.Pdf)
      {
        // Adds a page only to read the default size, then removes the last page. The size comes
        // from Pages[0], which is the added page only when the document had no pages.
        this.pdf_document.AddPage();
        this.page_with = (float)this.pdf_document.Pages[0].Width.Millimeter;
        this.page_height = (float)this.pdf_document.Pages[0].Height.Millimeter;
        this.pdf_document.Pages.RemoveAt(pdf_document.Pages.Count - 1);
      }
      else
      {
        this.page_with = this.PrintDoc.DefaultPageSettings.PaperSize.Width / (this.scale * 10);
        this.page_height = this.PrintDoc.DefaultPageSettings.PaperSize.Height / (this.scale * 10);
      }

      this.fonts = new Dictionary<string, Font>();
      foreach (FontSpec FontSpec in this.report.FontSpecs.Items)
      {
        FontStyle FS = FontStyle.Regular;
        // Bold replaces Regular, which is zero. Italic and Underline are OR-ed in.
        if (FontSpec.Bold) { FS = FontStyle.Bold; }
        if (FontSpec.Italic) { FS |= FontStyle.Italic; }
        if (FontSpec.Underline) { FS |= FontStyle.Underline; }
        // Writes back into the report definition, so a size of 4.5 becomes 6 there too.
        if (FontSpec.Size < 6m) { FontSpec.Size = 6m; }
        Font Font = new Font(FontSpec.Value, (float)FontSpec.Size, FS);
        // A duplicate font name makes Add throw and stops Init.
        this.fonts.Add(FontSpec.Name, Font);
      }
      if (!this.fonts.ContainsKey("Regular")) { this.fonts.Add("Regular", new Font("Arial", 12, FontStyle.Regular)); }

      this.pens = new Dictionary<string, Pen>();
      this.pens.Add("Regular", new Pen(Color.Black, 0.2f));
      this.brushes = new Dictionary<string, Brush>();
      this.brushes.Add("Regular", new SolidBrush(Color.Black));

      this.Formats = new Dictionary<string, Formated>();
      float[] TabStops = new float[27];
      int i = 0;
      for (; i < 27; i++)
      {
        // SetTabStops treats each entry after the first as relative to the previous one, so this
        // gives stops at 0, 7, 14, up to 182.
        TabStops[i] = (i == 0) ? 0 : 7;
      }
      foreach (Format Format in this.report.Format.Items)
      {
        StringFormat F = new StringFormat(StringFormat.GenericTypographic);
        F.Alignment = Format.TextAlignment;
        F.LineAlignment = Format.LineAlignment;
        if (Format.Tabs.IsNotEmpty())
        {
          // Empty entries are dropped, so "10,,20" gives two stops, 10 and 20.
          string[] T = Format.Tabs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
          float[] Tabs = new float[T.Count()];
          for (i = 0; i < T.Count(); i++)
          {
            Tabs[i] = TransformString.StringToFloat(T[i]);
          }
          F.SetTabStops(0, Tabs);
        }
        else
        {
          F.SetTabStops(0, TabStops);
        }
        Formated FormatItem = new Formated(F, Format.Angle);
        this.Formats.Add(Format.Name, FormatItem);
      } // End of foreach loop
      // The fallback is added only when the report defines no "Default" format itself.
      if (!this.Formats.ContainsKey("Default"))
      {
        StringFormat F = new StringFormat(StringFormat.GenericTypographic);
        F.SetTabStops(0, TabStops);
        F.Alignment = StringAlignment.Near;
        F.LineAlignment = StringAlignment.Near;
        Formated FormatItem = new Formated(F, 0f);
        this.Formats.Add("Default", FormatItem);
      }

      meta_data = new Dictionary<string, Meta>();
      foreach (Meta MetaItem in this.report.Meta.Items)
      {
        // Duplicate meta names make Add throw.
        meta_data.Add(MetaItem.Name, MetaItem);
      }
    } // End of method Init

  } // End of class OperatingData
} // End of namespace lannevik.Reports.ReportAndList.ReportGenerator
