using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using lannevik.Structure.CSV;

namespace lannevik.Actuator
    {
    /// <summary>
    /// How rows are handed over: Native takes the rows themselves, Clone copies them (values and
    /// tags), Selected and Direct work on the given rows as they are.
    /// </summary>
    public enum GridViewHandling
        {
        Native,
        Clone,
        Selected,
        Direct
        }

    public partial class GridView : DataGridView
        {
        /// <summary>
        /// Which rows an export, print or save takes. Shown as a list of choices (one button each).
        /// </summary>
        public enum RowsToHandle
            {
            All,
            Marked,
            Selected,
            Nothing
            }

        DataGridView dgv;
        Form owner;
        double percent_done;
        GridViewSearchAndReplace search_and_replace;

        public GridView()
            {
            }

        /// <summary>
        /// Wraps a grid that lives on Owner; every member then works on that grid.
        /// </summary>
        public GridView(Form Owner, DataGridView Grid)
            {
            owner = Owner;
            dgv = Grid;
            }

        /// <summary>
        /// The grid the members work on: the wrapped one, or this control.
        /// </summary>
        public DataGridView DGV
            {
            get { return dgv ?? this; }
            }

        public new int RowCount
            {
            get { return DGV.Rows.Count; }
            }

        public new int ColumnCount
            {
            get { return DGV.Columns.Count; }
            }

        /// <summary>
        /// Search and replace on this grid through the SearchAndReplace dialog.
        /// </summary>
        public GridViewSearchAndReplace SearchAndReplace
            {
            get
                {
                if (search_and_replace == null) search_and_replace = new GridViewSearchAndReplace(this, owner);
                return search_and_replace;
                }
            }

        /// <summary>
        /// Removes all rows and columns for a new document.
        /// </summary>
        public void Drop()
            {
            DGV.Rows.Clear();
            DGV.Columns.Clear();
            }

        public void AddRows(List<DataGridViewRow> Rows, GridViewHandling Handling)
            {
            foreach (DataGridViewRow row in Rows)
                {
                DGV.Rows.Add(Handling == GridViewHandling.Clone ? CloneRow(row) : row);
                }
            }

        public void ClearRows(GridViewHandling Handling)
            {
            DGV.Rows.Clear();
            }

        /// <summary>
        /// Inserts Count empty columns before column At (At = ColumnCount appends).
        /// </summary>
        public void InsertColumns(int At, int Count, bool Chained)
            {
            for (int i = 0; i < Count; i++)
                {
                DataGridViewColumn column = new DataGridViewTextBoxColumn();
                column.HeaderText = "";
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                DGV.Columns.Insert(At + i, column);
                }
            if (Count > 0) Record(new GridViewUndoItem(GridViewUndoTypes.NewColumn, At, Count), Chained);
            }

        /// <summary>
        /// Inserts Count empty rows before row At (At = RowCount appends).
        /// </summary>
        public void InsertRows(int At, int Count, bool Chained)
            {
            if (Count < 1 || DGV.Columns.Count == 0)
                return;
            if (At >= DGV.Rows.Count)
                DGV.Rows.Add(Count);
            else
                DGV.Rows.Insert(At, Count);
            Record(new GridViewUndoItem(GridViewUndoTypes.NewRow, At, Count), Chained);
            }

        public void RemoveColumns(int At, int Count, bool Chained)
            {
            if (Count < 1)
                return;
            GridViewUndoItem item = new GridViewUndoItem(GridViewUndoTypes.RemoveColumns, At, Count);
            if (!IsUndoAction)
                {
                item.Values = new object[DGV.Rows.Count, Count];
                item.ColumnList = new List<DataGridViewColumn>();
                for (int c = 0; c < Count; c++)
                    {
                    item.ColumnList.Add(DGV.Columns[At + c]);
                    for (int r = 0; r < DGV.Rows.Count; r++) item.Values[r, c] = DGV.Rows[r].Cells[At + c].Value;
                    }
                }
            for (int c = 0; c < Count; c++) DGV.Columns.RemoveAt(At);
            Record(item, Chained);
            }

        public void RemoveRows(int At, int Count, bool Chained)
            {
            if (Count < 1)
                return;
            GridViewUndoItem item = new GridViewUndoItem(GridViewUndoTypes.RemoveRows, At, Count);
            if (!IsUndoAction)
                {
                item.RowList = new List<DataGridViewRow>();
                for (int r = 0; r < Count; r++) item.RowList.Add(CloneRow(DGV.Rows[At + r]));
                }
            for (int r = 0; r < Count; r++) DGV.Rows.RemoveAt(At);
            Record(item, Chained);
            }

        /// <summary>
        /// As RemoveRows; with KeepCursor the cursor goes to the row that took the place of the
        /// first removed one (or the last row).
        /// </summary>
        public void RemoveRows(int At, int Count, bool Chained, bool KeepCursor)
            {
            RemoveRows(At, Count, Chained);
            if (KeepCursor && DGV.Rows.Count > 0)
                SetCurrentRow(System.Math.Min(At, DGV.Rows.Count - 1));
            }

        /// <summary>
        /// Swaps the contents (values, tags, styles) of two rows. With MoveCursor a cursor on one of
        /// them follows its row.
        /// </summary>
        public void SwapRows(int RowA, int RowB, bool MoveCursor, bool Chained)
            {
            SwapRowsDoit(RowA, RowB, 0, DGV.Columns.Count - 1, true);
            if (MoveCursor)
                {
                int current = GetCurrentRowIndex();
                if (current == RowA) SetCurrentRow(RowB);
                else if (current == RowB) SetCurrentRow(RowA);
                }
            Record(new GridViewUndoItem(GridViewUndoTypes.SwapRows, RowA, RowB, 0, DGV.Columns.Count - 1), Chained);
            }

        /// <summary>
        /// Swaps two columns with their headers, widths, tags and cell values.
        /// </summary>
        public void SwapColumns(int ColumnA, int ColumnB, bool Chained)
            {
            DataGridViewColumn a = DGV.Columns[ColumnA];
            DataGridViewColumn b = DGV.Columns[ColumnB];
            string text = a.HeaderText; a.HeaderText = b.HeaderText; b.HeaderText = text;
            text = a.Name; a.Name = b.Name; b.Name = text;
            object tag = a.Tag; a.Tag = b.Tag; b.Tag = tag;
            int width = a.Width; a.Width = b.Width; b.Width = width;
            SwapColumnsDoit(0, DGV.Rows.Count - 1, ColumnA, ColumnB);
            Record(new GridViewUndoItem(GridViewUndoTypes.SwapColumns, 0, DGV.Rows.Count - 1, ColumnA, ColumnB), Chained);
            }

        /// <summary>
        /// Swaps the values of rows RowA and RowB in the columns FirstColumn to LastColumn. The first
        /// call of a series (NotFirst false) begins an undo step, the others join it.
        /// </summary>
        public void SwapRowsPart(int RowA, int FirstColumn, int RowB, int LastColumn, bool NotFirst)
            {
            SwapRowsDoit(RowA, RowB, FirstColumn, LastColumn, false);
            Record(new GridViewUndoItem(GridViewUndoTypes.SwapRowsPart, RowA, RowB, FirstColumn, LastColumn), NotFirst);
            }

        /// <summary>
        /// Swaps the values of columns ColumnA and ColumnB in the rows FirstRow to LastRow.
        /// </summary>
        public void SwapColumnsPart(int FirstRow, int ColumnA, int LastRow, int ColumnB, bool NotFirst)
            {
            SwapColumnsDoit(FirstRow, LastRow, ColumnA, ColumnB);
            Record(new GridViewUndoItem(GridViewUndoTypes.SwapColumnsPart, FirstRow, LastRow, ColumnA, ColumnB), NotFirst);
            }

        void SwapRowsDoit(int RowA, int RowB, int FirstColumn, int LastColumn, bool Whole)
            {
            DataGridViewRow a = DGV.Rows[RowA];
            DataGridViewRow b = DGV.Rows[RowB];
            for (int c = FirstColumn; c <= LastColumn; c++)
                {
                object value = a.Cells[c].Value; a.Cells[c].Value = b.Cells[c].Value; b.Cells[c].Value = value;
                if (!Whole) continue;
                object tag = a.Cells[c].Tag; a.Cells[c].Tag = b.Cells[c].Tag; b.Cells[c].Tag = tag;
                DataGridViewCellStyle style = a.Cells[c].Style; a.Cells[c].Style = b.Cells[c].Style; b.Cells[c].Style = style;
                }
            if (!Whole)
                return;
            object row_tag = a.Tag; a.Tag = b.Tag; b.Tag = row_tag;
            DataGridViewCellStyle header = a.HeaderCell.Style; a.HeaderCell.Style = b.HeaderCell.Style; b.HeaderCell.Style = header;
            }

        void SwapColumnsDoit(int FirstRow, int LastRow, int ColumnA, int ColumnB)
            {
            for (int r = FirstRow; r <= LastRow; r++)
                {
                DataGridViewCellCollection cells = DGV.Rows[r].Cells;
                object value = cells[ColumnA].Value; cells[ColumnA].Value = cells[ColumnB].Value; cells[ColumnB].Value = value;
                }
            }

        /// <summary>
        /// A detached copy of Row with its values, tags and header.
        /// </summary>
        DataGridViewRow CloneRow(DataGridViewRow Row)
            {
            DataGridViewRow copy = (DataGridViewRow)Row.Clone();
            for (int c = 0; c < Row.Cells.Count; c++)
                {
                copy.Cells[c].Value = Row.Cells[c].Value;
                copy.Cells[c].Tag = Row.Cells[c].Tag;
                }
            copy.Tag = Row.Tag;
            copy.HeaderCell.Value = Row.HeaderCell.Value;
            return copy;
            }

        /// <summary>
        /// Replaces the grid's content with the table: one column per table column (its name as
        /// header), the values as text and a fresh row tag per row. PercentDone follows the rows.
        /// </summary>
        public void Import(DataTable Table)
            {
            percent_done = 0;
            Drop();
            foreach (DataColumn column in Table.Columns)
                {
                int index = DGV.Columns.Add(column.ColumnName, column.ColumnName);
                DGV.Columns[index].SortMode = DataGridViewColumnSortMode.NotSortable;
                }
            int count = Table.Rows.Count;
            for (int r = 0; r < count; r++)
                {
                object[] values = Table.Rows[r].ItemArray;
                string[] texts = new string[values.Length];
                for (int c = 0; c < values.Length; c++) texts[c] = values[c] == null ? "" : values[c].ToString();
                int index = DGV.Rows.Add(texts);
                DGV.Rows[index].Tag = new RowTag();
                percent_done = (r + 1) * 100.0 / count;
                }
            percent_done = 100;
            }

        public double PercentDone()
            {
            return percent_done;
            }
        }
    }
