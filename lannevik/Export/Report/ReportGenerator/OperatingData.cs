/*
 * Holds the shared state of one print run: report definition, named fonts, pens, brushes and
 * bitmaps, page size, data sources and cursors. Init must run before printing. It resets the
 * counters, creates the static CommonData used by formula evaluation, converts paper size to page
 * dimensions, and builds fonts, formats and the meta lookup from the report. meta_data and
 * common_data are static, so each Init replaces them for every instance.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing;
using lannevik.IO;
using lannevik.IO.Xml;
using lannevik.Generic.Adapter;
using lannevik.Transform;
using lannevik.Xml;
using lannevik.Text;


namespace lannevik.Export.Report.ReportGenerator
{
public class OperatingData
{
    internal PrintPageEventArgs e;
    internal Graphics g;

    internal static Dictionary<String, Meta>   meta_data; 
    internal Report                            report;
    internal String                            language_id; 
    internal Dictionary<String, Font>          fonts;
    internal Dictionary<String, Pen>           pens;
    internal Dictionary<String, Brush>         brushes;
    internal Dictionary<String, Bitmap>        bitmaps;
    
    internal RectangleF                        area;
    internal Stack<RectangleF>                 area_stack;
    internal List<Page>                        pages; 
    public float                               scale;
    public float                               page_with;
    public float                               page_height;
    public int                                 pages_total;
    internal static CommonData                 common_data;

    internal RichTextBox                       rtf;
    public int                                 page_index;
    internal int                               report_data_index;
    internal int                               data_item_index;
    internal Object                            current_data_obj;

    internal Function                          function_parser;
    internal List<ReportData>                  report_data = new List<ReportData>();

    internal bool                              handle_rest;
    internal List<RestItem>                    rest_to_handle;
    
    internal Dictionary<String, Formated>          Formats;
    

    /// <summary>
    /// This is the sum of the row counts of all sources passed to AddReportData; a source with null
    /// rows adds nothing.
    /// </summary>
    internal int                               data_objects_counted;
    internal int                               data_objects_done;


    public void AddReportData(ReportData ReportData)
    {
        report_data.Add(ReportData);
        if (ReportData.row_objects!=null)
            data_objects_counted += ReportData.row_objects.Count;


        // bitmaps is replaced by the latest source's dictionary rather than merged, and the
        // built-in images are added into that same object. Adding a source whose dictionary
        // already holds these names, such as the same source twice, makes Dictionary.Add throw.
        bitmaps = ReportData.bitmaps;

        bitmaps.Add("lannevik", Properties.Resources.lannevik);
        bitmaps.Add("empty", Properties.Resources.empty);
        bitmaps.Add("placeholder", Properties.Resources.placeholder);
        
    }
    
    public void Init(PrintDocument PrintDoc, Report ReportDef, Form Owner)
    {
        page_index  = -1;
        pages_total = 0;

        report_data_index = 0;
        data_item_index = 0;

        // A new CommonData restarts page numbers at 1 and captures the current date and time;
        // Calculator and Function read this static instance.
        common_data     =  new CommonData();
        rest_to_handle = new List<RestItem>();

        pages = new List<Page>();
        page_index = -1;

        rtf = new RichTextBox();
        report = ReportDef;
        language_id = ReportDef.language_id;

        // 0.393700787 is 1/2.54 (inches per centimetre). PaperSize is in hundredths of an inch, so
        // dividing by scale*10 gives centimetres, e.g. an A4 width of 827 gives 827 / 3.937 ≈ 210.
        scale = 0.393700787F;
        page_with = PrintDoc.DefaultPageSettings.PaperSize.Width / (scale * 10);
        page_height = PrintDoc.DefaultPageSettings.PaperSize.Height / (scale * 10);

        fonts = new Dictionary<String, Font>();

        foreach (FontSpec fs in report.FontSpecs.Items)
        {
            FontStyle tmp_style = FontStyle.Regular;
            if (fs.Bold)
                tmp_style = FontStyle.Bold;
            if (fs.Italic)
                tmp_style |= FontStyle.Italic;
            if (fs.Underline)
                tmp_style |= FontStyle.Underline;
            // Sizes below 6 are raised to 6, and this writes back into the report definition's
            // FontSpec.
            if (fs.Size<6)
                fs.Size = 6;
            // fs.Value serves as the font family name. A repeated fs.Name makes Add throw.
            Font tmp_font = new Font(fs.Value, (float) fs.Size, tmp_style);
            fonts.Add(fs.Name, tmp_font);
        }
        // A "Regular" font exists even when the report defines none.
        if (fonts.ContainsKey("Regular") == false)
            fonts.Add("Regular", new Font("Arial", 12, FontStyle.Regular));

        pens = new Dictionary<string, Pen>();
        pens.Add("Regular", new Pen(Color.Black, 0.2F));

        brushes = new Dictionary<string, Brush>();
        brushes.Add("Regular", new SolidBrush(Color.Black));

        Formats = new Dictionary<string, Formated>();
        // Default tab stops for SetTabStops: each entry is the distance from the previous stop, so they fall at 0, 7, 14 … 182.
        float[] tabs_default = new float[27]       ;
        for (int i = 0; i < 27; i++)
        {
            tabs_default[i] = (i == 0) ? 0 : 7;
        }

        foreach (Format f in report.Format.Items)
        {
            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
            sf.Alignment = f.TextAlignment;
            sf.LineAlignment = f.LineAlignment;

            float[] tabs;
            if (f.Tabs.IsNotEmpty())
            {
                // Empty entries are dropped, so "10,,20" gives two stops. Parts that are not
                // numbers are still passed to StringToFloat.
                String[] tabl = f.Tabs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                tabs = new float[tabl.Count()];
                for (int i = 0; i < tabl.Count(); i++)
                {
                    tabs[i] = (tabl[i]).StringToFloat();
                }

                // With first offset 0, each value is the distance from the previous stop, so Tabs
                // "10,20" puts stops at 10 and 30.
                sf.SetTabStops(0, tabs);
            }
            else
            {
                sf.SetTabStops(0, tabs_default);
            }
            Formated nf = new Formated(sf, f.Angle);
            // Format names must be unique or Add throws. A report-defined "Default" is kept in
            // place of the built-in one below.
            Formats.Add(f.Name, nf);
        }
        if (!Formats.ContainsKey("Default"))
        {
            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
            sf.SetTabStops(0, tabs_default);
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Near;
            Formated nf = new Formated(sf, 0);
            Formats.Add("Default", nf);
        }


        meta_data = new Dictionary<string, Meta>();
        foreach (Meta en in report.Meta.Items)
        {
            // Meta names must be unique, and this lookup is static, so all instances share it.
            meta_data.Add(en.Name, en);
        }
    }

}
}
