using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using lannevik.Structure.CSV;

namespace lannevik.Actuator
    {
    public partial class GridView : DataGridView
        {
        /// <summary>
        /// True when any row's tag is marked.
        /// </summary>
        public bool HasMarkedRows
            {
            get
                {
                foreach (DataGridViewRow row in DGV.Rows)
                    {
                    RowTag tag = row.Tag as RowTag;
                    if (tag != null && tag.is_marked) return true;
                    }
                return false;
                }
            }

        /// <summary>
        /// The cell's value as text ("" for none).
        /// </summary>
        public string GetCell(int Row, int Column)
            {
            object value = DGV.Rows[Row].Cells[Column].Value;
            return value == null ? "" : value.ToString();
            }

        public string[] GetColumnHeaders()
            {
            string[] headers = new string[DGV.Columns.Count];
            for (int c = 0; c < headers.Length; c++) headers[c] = GetColumnHeader(c);
            return headers;
            }

        public void SetRowHeader(int Row, string Text)
            {
            DGV.Rows[Row].HeaderCell.Value = Text;
            }

        /// <summary>
        /// The column's tag as T, or T's default when it holds none.
        /// </summary>
        public T GetColumnTag<T>(int Column)
            {
            object tag = DGV.Columns[Column].Tag;
            return tag is T ? (T)tag : default(T);
            }

        public void SetColumnTag(int Column, object Tag)
            {
            DGV.Columns[Column].Tag = Tag;
            }

        public T GetRowTag<T>(int Row)
            {
            object tag = DGV.Rows[Row].Tag;
            return tag is T ? (T)tag : default(T);
            }

        public void SetTag(int Row, int Column, object Tag)
            {
            DGV.Rows[Row].Cells[Column].Tag = Tag;
            }

        public DataGridViewRow GetRow(int Row)
            {
            return DGV.Rows[Row];
            }

        /// <summary>
        /// The row's values converted to the column types (current culture); an empty or
        /// unreadable cell of a non-text column gives DBNull.
        /// </summary>
        public object[] GetRowData(int Row, Type[] Types)
            {
            object[] values = new object[DGV.Columns.Count];
            for (int c = 0; c < values.Length; c++)
                {
                string text = GetCell(Row, c);
                Type type = c < Types.Length && Types[c] != null ? Types[c] : typeof(string);
                if (type == typeof(string))
                    {
                    values[c] = text;
                    continue;
                    }
                try
                    {
                    values[c] = text.Trim() == "" ? (object)DBNull.Value : Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
                    }
                catch (Exception)
                    {
                    values[c] = DBNull.Value;
                    }
                }
            return values;
            }

        public List<string[]> ToList(RowsToHandle Rows)
            {
            return ToList(int.MaxValue, Rows);
            }

        /// <summary>
        /// The values of the rows to handle (at most MaxRows), one array per row.
        /// </summary>
        public List<string[]> ToList(int MaxRows, RowsToHandle Rows)
            {
            List<string[]> list = new List<string[]>();
            foreach (DataGridViewRow row in DGV.Rows)
                {
                if (list.Count >= MaxRows) break;
                RowTag tag = row.Tag as RowTag;
                bool take = Rows == RowsToHandle.All
                    || (Rows == RowsToHandle.Marked && tag != null && tag.is_marked)
                    || (Rows == RowsToHandle.Selected && RowHasSelectedCells(row));
                if (!take) continue;
                string[] values = new string[DGV.Columns.Count];
                for (int c = 0; c < values.Length; c++) values[c] = GetCell(row.Index, c);
                list.Add(values);
                }
            return list;
            }

        public bool RowHasSelectedCells(DataGridViewRow Row)
            {
            if (Row.Selected) return true;
            foreach (DataGridViewCell cell in Row.Cells)
                if (cell.Selected) return true;
            return false;
            }

        #region Cursor and selection

        public int GetCurrentRowIndex()
            {
            return DGV.CurrentCell == null ? -1 : DGV.CurrentCell.RowIndex;
            }

        public int GetCurrentColumnIndex()
            {
            return DGV.CurrentCell == null ? -1 : DGV.CurrentCell.ColumnIndex;
            }

        /// <summary>
        /// Moves the cursor to the cell; a cell outside the grid is ignored.
        /// </summary>
        public void SetCurrentCell(int Row, int Column)
            {
            if (Row < 0 || Row >= DGV.Rows.Count || Column < 0 || Column >= DGV.Columns.Count)
                return;
            DGV.CurrentCell = DGV.Rows[Row].Cells[Column];
            }

        /// <summary>
        /// Moves the cursor to the row, staying in the current column.
        /// </summary>
        public void SetCurrentRow(int Row)
            {
            SetCurrentCell(Row, System.Math.Max(GetCurrentColumnIndex(), 0));
            }

        /// <summary>
        /// Moves the cursor to the column, staying in the current row.
        /// </summary>
        public void SetCurrentColumn(int Column)
            {
            SetCurrentCell(System.Math.Max(GetCurrentRowIndex(), 0), Column);
            }

        /// <summary>
        /// The rectangle around the selected cells. Returns the number of selected cells, 0 when
        /// none is selected (then all values are 0).
        /// </summary>
        public int GetSelectedArea(out int FirstRow, out int FirstColumn, out int Rows, out int Columns)
            {
            FirstRow = FirstColumn = Rows = Columns = 0;
            DataGridViewSelectedCellCollection cells = DGV.SelectedCells;
            if (cells.Count == 0)
                return 0;
            int top = int.MaxValue, left = int.MaxValue, bottom = -1, right = -1;
            foreach (DataGridViewCell cell in cells)
                {
                top = System.Math.Min(top, cell.RowIndex);
                bottom = System.Math.Max(bottom, cell.RowIndex);
                left = System.Math.Min(left, cell.ColumnIndex);
                right = System.Math.Max(right, cell.ColumnIndex);
                }
            FirstRow = top;
            FirstColumn = left;
            Rows = bottom - top + 1;
            Columns = right - left + 1;
            return cells.Count;
            }

        /// <summary>
        /// Selects the area (the part inside the grid) and nothing else; the cursor stays.
        /// </summary>
        public void SetSelectedArea(int FirstRow, int FirstColumn, int Rows, int Columns)
            {
            DGV.ClearSelection();
            for (int r = System.Math.Max(FirstRow, 0); r < FirstRow + Rows && r < DGV.Rows.Count; r++)
                for (int c = System.Math.Max(FirstColumn, 0); c < FirstColumn + Columns && c < DGV.Columns.Count; c++)
                    DGV.Rows[r].Cells[c].Selected = true;
            }

        #endregion

        #region Look

        /// <summary>
        /// Numbers the row headers from 1.
        /// </summary>
        public void LineNumbers()
            {
            for (int r = 0; r < DGV.Rows.Count; r++) DGV.Rows[r].HeaderCell.Value = (r + 1).ToString();
            }

        public void DisableSortByClick()
            {
            foreach (DataGridViewColumn column in DGV.Columns) column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

        public void SetFont(Font Font)
            {
            if (Font == null)
                return;
            DGV.Font = Font;
            DGV.DefaultCellStyle.Font = Font;
            }

        /// <summary>
        /// Colours every cell of the row (cell styles, so StyleLine carries the colour on).
        /// </summary>
        public void ColorLine(int Row, Color BackColor, Color SelectionBackColor)
            {
            for (int c = 0; c < DGV.Columns.Count; c++) ColorCell(Row, c, BackColor, SelectionBackColor);
            }

        public void ColorRow(int Row, Color BackColor, Color SelectionBackColor)
            {
            ColorLine(Row, BackColor, SelectionBackColor);
            }

        public void ColorCell(int Row, int Column, Color BackColor, Color SelectionBackColor)
            {
            DataGridViewCellStyle style = DGV.Rows[Row].Cells[Column].Style;
            style.BackColor = BackColor;
            style.SelectionBackColor = SelectionBackColor;
            }

        public void ColorLineHeader(DataGridViewRow Row, Color BackColor, Color SelectionBackColor)
            {
            // Header colours show only without the visual styles.
            DGV.EnableHeadersVisualStyles = false;
            Row.HeaderCell.Style.BackColor = BackColor;
            Row.HeaderCell.Style.SelectionBackColor = SelectionBackColor;
            }

        /// <summary>
        /// Gives every cell of the row a copy of the style.
        /// </summary>
        public void StyleLine(int Row, DataGridViewCellStyle Style)
            {
            foreach (DataGridViewCell cell in DGV.Rows[Row].Cells) cell.Style = new DataGridViewCellStyle(Style);
            }

        #endregion
        }
    }
