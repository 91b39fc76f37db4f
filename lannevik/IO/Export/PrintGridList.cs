/*
 * Prints a table of string rows as paginated sheets, with a bold column header row, optional grid
 * lines and a three-part page header and footer. Init with the column styles has to come before
 * Print, because the layout reads their count and widths. Print lets the user pick a printer, and
 * Initialize then builds a fresh PrintLayout with the page size, row positions and counters. Each
 * PrintPage event runs PrintCallback, which draws the next slice of rows and advances the counters
 * kept in that layout.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using lannevik.Basic;
using lannevik.Generics;
using lannevik.Structure.Geometric;
using lannevik.Types;

using Padding = lannevik.Structure.Geometric.Padding;

namespace lannevik.IO.Export {
  public class PrintGridList {
    /// <summary>
    /// These values are bit flags: Both equals Vertical | Horizontal, and PrintCallback tests each
    /// bit with &amp;.
    /// </summary>
    public enum GridStyles {
      None = 0,
      Vertical = 1,
      Horizontal = 2,
      Both = 3
    }

    /// <summary>
    /// Width is in millimetres, the page unit that PrintCallback sets. Position chooses the
    /// alignment: Center and Right are handled, and any other value prints left aligned.
    /// </summary>
    public class ColumnStyle {
      public string header;
      public float width;
      public Position position;

      public ColumnStyle(string Header, float Width, Position Position) {
        header = Header;
        width = Width;
        position = Position;
      }
    }

    public class SingleSheets {
      /// <summary>
      /// Holds one job's layout in millimetres and the row and page counters that PrintCallback
      /// advances between pages. dict maps header and footer placeholders to their text.
      /// </summary>
      public class PrintLayout {
        public float
          scale,
          page_with,
          page_height;

        public int
          pages_total,
          columns_total,
          lines_total;

        public float line_height;
        public Padding
          header_margin,
          lines_margin;

        public float[] columns_left;

        public int
          lines_per_page,
          page_counter,
          lines_counter;

        public Dictionary<string, string> dict;

        /// <summary>
        /// PaperSize is in hundredths of an inch and scale is inches per centimetre, so dividing by
        /// scale * 10 gives millimetres: 827 / 3.937 ≈ 210. Date and time are fixed when the layout
        /// is created, so every page of a job shows the same values.
        /// </summary>
        public PrintLayout(PrintDocument PageInfos) {
          lines_margin = new Padding();
          header_margin = new Padding();

          scale = 0.39370078f;
          page_with = PageInfos.DefaultPageSettings.PaperSize.Width / (scale * 10);
          page_height = PageInfos.DefaultPageSettings.PaperSize.Height / (scale * 10);

          dict = new Dictionary<string, string>();
          dict.Add("%date%", System.DateTime.Now.ToString("yyyy-MM-dd"));
          dict.Add("%time%", System.DateTime.Now.ToString("HH:mm.ss"));
        }
      }

      private bool portrait;
      private GridStyles grid_style;
      private List<string[]> data;
      private string top_left, top_center, top_right,
                    bottom_left, bottom_center, bottom_right;
      private Padding page_padding;
      private Font data_font, header_font;
      private ColumnStyle[] columns_styles;

      private PrintLayout od;

      /// <summary>
      /// The defaults are 20 mm padding on every side and Courier New at 11 points.
      /// </summary>
      public SingleSheets() {
        page_padding = new Padding(20, 20, 20, 20);
        data_font = new Font("Courier New", 11);
        header_font = new Font("Courier New", 11, FontStyle.Bold);
      }

      public void Init(ColumnStyle[] ColumnStyle) {
        columns_styles = ColumnStyle;
      }

      public void Init(string TopLeft, string TopCenter, string TopRight,
                       string BottomLeft, string BottomCenter, string BottomRight) {
        top_left = TopLeft;
        top_center = TopCenter;
        top_right = TopRight;

        bottom_left = BottomLeft;
        bottom_center = BottomCenter;
        bottom_right = BottomRight;
      }

      public void Init(float Top, float Left, float Right, float Bottom) {
        page_padding = new Padding(Top, Left, Right, Bottom);
      }

      public void Init(bool Portrait, GridStyles GridStyle) {
        portrait = Portrait;
        grid_style = GridStyle;
      }

      /// <summary>
      /// Derives everything that PrintCallback reads, from the page size down to each column's left
      /// edge, so it must run before the first PrintPage event.
      /// </summary>
      private void Initialize(PrintDocument PageInfos, List<string[]> Data) {
        this.od = new PrintLayout(PageInfos);

        od.lines_total = Data.Count;
        od.columns_total = columns_styles.Length;

        // PaperSize gives the sheet's own width and height, so a landscape job swaps them to make
        // the long side the page width.
        if (!portrait)
          Numeric.Swap<float>(ref od.page_with, ref od.page_height);

        // With the default 11 point font, a row is 11 * 0.3937 * 1.2 ≈ 5.2 mm high.
        od.line_height = data_font.SizeInPoints * od.scale * 1.2f;

        od.header_margin.top = page_padding.top + od.line_height;
        od.lines_margin.top = od.header_margin.top + header_font.Height * od.scale * 1.2f;
        // The footer line is kept free. Zero lines per page makes the next division throw.
        od.lines_per_page = (int)((od.page_height - od.lines_margin.top - page_padding.bottom - od.line_height) / od.line_height);
        // This is ceiling division: 45 rows at 40 per page give (45 + 39) / 40 = 2 pages, and no
        // rows give 0 pages.
        od.pages_total = (od.lines_total + od.lines_per_page - 1) / od.lines_per_page;
        od.columns_left = new float[od.columns_total];

        // Columns sit side by side from the left padding: widths 30 and 50 with the default
        // padding give left edges 20 and 50.
        float x = page_padding.left;
        for (int c = 0; c < od.columns_total; c++) {
          od.columns_left[c] = x;
          x += columns_styles[c].width;
        }

        // Add throws if the key already exists, which is why PrintLayout is new for each job.
        od.dict.Add("%pages%", od.pages_total.ToString());
        od.page_counter = 0;
      }
      /// <summary>
      /// If the dialog returns anything but OK, the method returns before building a layout.
      /// Landscape is set before Initialize, so the orientation and the chosen printer's paper size
      /// are both in place. data is stored before doc.Print because PrintCallback reads it.
      /// </summary>
      public void Print(Form Parent, List<string[]> Data) {
        PrintDocument doc = new PrintDocument();
        PrintDialog dlg;

        doc.DocumentName = "";
        doc.PrintPage += new PrintPageEventHandler(PrintCallback);

        dlg = new PrintDialog();
        dlg.Document = doc;
        if (dlg.ShowDialog(Parent) != DialogResult.OK)
          return;

        doc.DefaultPageSettings.Landscape = !portrait;
        Initialize(doc, Data);
        this.data = Data;
        doc.Print();
        return;
      }

      /// <summary>
      /// Runs once per page and draws rows lines_counter to lines_counter + lines - 1, so each call
      /// starts where the previous page stopped.
      /// </summary>
      public void PrintCallback(object sender, PrintPageEventArgs e) {
        // Set the unit of measurement to millimeters
        e.Graphics.PageUnit = GraphicsUnit.Millimeter;

        // Create a pen for printing
        Pen pen = new Pen(Color.Black, .2f);

        // Create a brush for the text
        SolidBrush brush = new SolidBrush(Color.Black);
        StringFormat stringFormat;
        RectangleF rect;
        float x, width;
        float y;

        // header
        for (int c = 0; c < od.columns_total; c++)
          e.Graphics.DrawString(columns_styles[c].header, header_font, brush, od.columns_left[c], od.header_margin.top);

        // lines 
        y = od.lines_margin.top - 2;
        x = od.page_with - page_padding.right;

        e.Graphics.DrawLine(pen, page_padding.left, y, x, y);
        // Counts the rows not yet printed, capped at one page. On the last page this is the
        // remainder: 45 rows at 40 per page leave 5.
        int lines = od.lines_total - od.lines_counter;

        if (lines > od.lines_per_page)
          lines = od.lines_per_page;

        for (int c = 0; c < od.columns_total; c++) {
          // prepare format
          stringFormat = new StringFormat();
          stringFormat.Alignment = StringAlignment.Near;

          x = od.columns_left[c];
          width = columns_styles[c].width;

          if (columns_styles[c].position == Position.Center)
            stringFormat.Alignment = StringAlignment.Center;
          else if (columns_styles[c].position == Position.Right) {
            // Right-aligned text then ends 1 mm short of the column's right edge, at the x where
            // the next column's vertical grid line is drawn.
            width -= 1;
            stringFormat.Alignment = StringAlignment.Far;
          }

          for (int l = 0; l < lines; l++) {
            y = od.line_height * l + od.lines_margin.top;
            rect = new RectangleF(x, y, width, od.line_height);
            e.Graphics.DrawString(data[od.lines_counter + l][c], data_font, brush, rect, stringFormat);
          }
        }

        x = od.page_with - page_padding.right;

        // draw grid
        if ((grid_style & GridStyles.Horizontal) > 0)
          for (int l = 1; l < lines; l++) {
            y = od.line_height * l + od.lines_margin.top - .5f;

            e.Graphics.DrawLine(pen, page_padding.left, y, x, y);
          }

        if ((grid_style & GridStyles.Vertical) > 0) {
          y = od.line_height * lines + od.lines_margin.top;

          // Vertical lines run from the header text down to the last printed row. Column 0 is
          // skipped, so no line is drawn before the first column or after the last.
          for (int c = 1; c < od.columns_total; c++) {
            x = od.columns_left[c] - 1;
            e.Graphics.DrawLine(pen, x, od.header_margin.top, x, y);
          }
        }

        // page header and footer
        Dictionary.Update<string, string>(od.dict, "%page%", (od.page_counter + 1).ToString());

        // %page% is set to the 1-based page number just above, so the replacements below see it.
        // The three header strings share one rectangle across the printable width and differ only
        // in alignment.
        stringFormat = new StringFormat();
        y = page_padding.top;
        width = od.page_with - page_padding.left - page_padding.right;
        rect = new RectangleF(page_padding.left, y, width, od.line_height);
        stringFormat.Alignment = StringAlignment.Near;
        e.Graphics.DrawString(top_left.ReplaceAllString(od.dict, true), data_font, brush, rect, stringFormat);
        stringFormat.Alignment = StringAlignment.Far;
        e.Graphics.DrawString(top_right.ReplaceAllString(od.dict, true), data_font, brush, rect, stringFormat);
        stringFormat.Alignment = StringAlignment.Center;
        e.Graphics.DrawString(top_center.ReplaceAllString(od.dict, true), data_font, brush, rect, stringFormat);

        // The footer goes on the line that lines_per_page keeps free above the bottom padding.
        y = od.page_height - page_padding.bottom - od.line_height;
        rect = new RectangleF(page_padding.left, y, width, y + od.line_height);
        stringFormat.Alignment = StringAlignment.Near;
        e.Graphics.DrawString(bottom_left.ReplaceAllString(od.dict, true), data_font, brush, rect, stringFormat);
        stringFormat.Alignment = StringAlignment.Far;
        e.Graphics.DrawString(bottom_right.ReplaceAllString(od.dict, true), data_font, brush, rect, stringFormat);
        stringFormat.Alignment = StringAlignment.Center;
        e.Graphics.DrawString(bottom_center.ReplaceAllString(od.dict, true), data_font, brush, rect, stringFormat);

        // Advancing the counters here moves the next PrintPage call on to the following rows.
        // Printing stops once page_counter reaches pages_total.
        od.lines_counter += lines;
        od.page_counter++;
        e.HasMorePages = od.page_counter < od.pages_total;
      }
    }
  }
}
