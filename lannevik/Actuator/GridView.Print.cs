using System.Collections.Generic;
using System.Windows.Forms;

using lannevik.IO.Export;

namespace lannevik.Actuator
    {
    public partial class GridView : DataGridView
        {
        /// <summary>
        /// Prints all rows of the grid as a table (PrintGridList, after its print dialog). Each
        /// visible column keeps its screen width, at 96 dpi, in millimetres; the page is portrait
        /// while the columns fit 170 mm. The title and the file name head every page, the
        /// copyright, date and page count are its foot.
        /// </summary>
        public void Print(Form Parent, GridViewPrintInfos PrintInfos)
            {
            DataGridView grid = DGV;
            List<PrintGridList.ColumnStyle> styles = new List<PrintGridList.ColumnStyle>();
            List<int> columns = new List<int>();
            float total_width = 0;

            foreach (DataGridViewColumn column in grid.Columns)
                {
                if (!column.Visible)
                    continue;
                float width = column.Width * 25.4f / 96;
                styles.Add(new PrintGridList.ColumnStyle(column.HeaderText, width, Position.Left));
                columns.Add(column.Index);
                total_width += width;
                }

            List<string[]> data = new List<string[]>();
            foreach (DataGridViewRow row in grid.Rows)
                {
                if (row.IsNewRow)
                    continue;
                string[] cells = new string[columns.Count];
                for (int c = 0; c < columns.Count; c++)
                    cells[c] = row.Cells[columns[c]].Value == null ? "" : row.Cells[columns[c]].Value.ToString();
                data.Add(cells);
                }

            PrintGridList.SingleSheets sheets = new PrintGridList.SingleSheets();
            sheets.Init(styles.ToArray());
            sheets.Init(PrintInfos.Titel, "", PrintInfos.Filename, PrintInfos.Copyright, "%date%", "%page% / %pages%");
            sheets.Init(total_width <= 170, PrintGridList.GridStyles.Both);
            sheets.Print(Parent, data);
            }
        }
    }
