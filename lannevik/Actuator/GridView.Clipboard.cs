using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace lannevik.Actuator
    {
    public partial class GridView : DataGridView
        {
        /// <summary>
        /// Copies the selected area to the clipboard: cells separated by tabs, rows by line breaks.
        /// </summary>
        public void CopyCells()
            {
            int row, column, rows, columns;
            if (GetSelectedArea(out row, out column, out rows, out columns) == 0)
                return;
            StringBuilder text = new StringBuilder();
            for (int r = row; r < row + rows; r++)
                {
                for (int c = column; c < column + columns; c++)
                    {
                    if (c > column) text.Append('\t');
                    text.Append(GetCell(r, c));
                    }
                text.Append("\r\n");
                }
            Clipboard.SetText(text.ToString());
            }

        /// <summary>
        /// Empties the selected cells (one undo step); Cut copies them to the clipboard first.
        /// </summary>
        public void CutCells(bool Cut)
            {
            int row, column, rows, columns;
            if (GetSelectedArea(out row, out column, out rows, out columns) == 0)
                return;
            if (Cut) CopyCells();
            StoreAreaData(row, column, rows, columns, false);
            foreach (DataGridViewCell cell in DGV.SelectedCells) cell.Value = "";
            }

        /// <summary>
        /// Size of a clipboard block: its lines and the most cells in a line. False for no text.
        /// </summary>
        public bool GetInsertRange(string ClipText, out int Rows, out int Columns)
            {
            List<string[]> block = SplitBlock(ClipText);
            Rows = block.Count;
            Columns = 0;
            foreach (string[] line in block) Columns = System.Math.Max(Columns, line.Length);
            return Rows > 0;
            }

        /// <summary>
        /// Writes the clipboard block into the grid from the current cell on, as far as the grid
        /// reaches. Inserted: the callers made the room for it just before, and the paste joins
        /// that insertion's undo step (one Undo takes back both).
        /// </summary>
        public void PasteCells(string ClipText, bool Inserted)
            {
            int rows, columns;
            if (!GetInsertRange(ClipText, out rows, out columns))
                return;
            int row = System.Math.Max(GetCurrentRowIndex(), 0);
            int column = System.Math.Max(GetCurrentColumnIndex(), 0);
            rows = System.Math.Min(rows, DGV.Rows.Count - row);
            columns = System.Math.Min(columns, DGV.Columns.Count - column);
            if (rows < 1 || columns < 1)
                return;
            StoreAreaData(row, column, rows, columns, Inserted);
            List<string[]> block = SplitBlock(ClipText);
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < columns && c < block[r].Length; c++)
                    DGV.Rows[row + r].Cells[column + c].Value = block[r][c];
            SetSelectedArea(row, column, rows, columns);
            }

        static List<string[]> SplitBlock(string ClipText)
            {
            List<string[]> block = new List<string[]>();
            if (string.IsNullOrEmpty(ClipText))
                return block;
            string[] lines = ClipText.Replace("\r\n", "\n").Split('\n');
            int count = lines.Length;
            // The line break after the last line ends it, it opens no empty line.
            if (count > 1 && lines[count - 1] == "") count--;
            for (int i = 0; i < count; i++) block.Add(lines[i].Split('\t'));
            return block;
            }

        /// <summary>
        /// Searches Text (ignoring case) in the cells from Row/Column on, row by row; a column past
        /// the last goes on in the next row. Makes the first hit the current cell.
        /// </summary>
        public bool FindNextText(string Text, int Row, int Column)
            {
            if (string.IsNullOrEmpty(Text))
                return false;
            int column = System.Math.Max(Column, 0);
            for (int r = System.Math.Max(Row, 0); r < DGV.Rows.Count; r++, column = 0)
                {
                for (int c = column; c < DGV.Columns.Count; c++)
                    {
                    if (GetCell(r, c).IndexOf(Text, System.StringComparison.CurrentCultureIgnoreCase) < 0)
                        continue;
                    SetCurrentCell(r, c);
                    return true;
                    }
                }
            return false;
            }
        }
    }
