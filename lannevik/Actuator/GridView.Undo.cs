using System.Collections.Generic;
using System.Windows.Forms;
using lannevik.Structure.CSV;

namespace lannevik.Actuator
    {
    /// <summary>
    /// What an undo entry takes back.
    /// </summary>
    public enum GridViewUndoTypes
        {
        NewRow,
        NewColumn,
        RemoveRows,
        RemoveColumns,
        SwapRows,
        SwapColumns,
        SwapRowsPart,
        SwapColumnsPart,
        CellValues,
        RowTags
        }

    /// <summary>
    /// One entry of the grid's undo list. Entries with Chained set belong to the step of the entry
    /// stored before them; Undo takes back a whole step.
    /// </summary>
    public class GridViewUndoItem
        {
        public GridViewUndoTypes UndoType;
        /// <summary>Cursor when the entry was stored.</summary>
        public int CursorRow;
        public int CursorColumn;
        /// <summary>First row and column (or the two swapped ones) and the area's extent.</summary>
        public int Row, Row2, Column, Column2;
        public bool Chained;
        /// <summary>Undo selects the stored area again.</summary>
        public bool Select;
        internal object[,] Values;
        internal object[] Tags;
        internal List<DataGridViewRow> RowList;
        internal List<DataGridViewColumn> ColumnList;

        /// <summary>
        /// An entry for Count rows (NewRow, RemoveRows) or columns (NewColumn, RemoveColumns) from First.
        /// </summary>
        public GridViewUndoItem(GridViewUndoTypes UndoType, int First, int Count)
            {
            this.UndoType = UndoType;
            Row = Column = First;
            Row2 = Column2 = First + Count - 1;
            }

        public GridViewUndoItem(GridViewUndoTypes UndoType, int Row, int Row2, int Column, int Column2)
            {
            this.UndoType = UndoType;
            this.Row = Row;
            this.Row2 = Row2;
            this.Column = Column;
            this.Column2 = Column2;
            }
        }

    public partial class GridView : DataGridView
        {
        GridViewUndSet undo_set = new GridViewUndSet();
        GridViewUndoItem pending_edit;

        /// <summary>
        /// Undo steps stored since the last ClearUndoList, less those taken back.
        /// </summary>
        public int UndoCounter { get; private set; }

        /// <summary>
        /// The undo entries, newest first.
        /// </summary>
        public List<GridViewUndoItem> UndoList
            {
            get { return undo_set.UndoItems; }
            }

        void Record(GridViewUndoItem Item, bool Chained)
            {
            if (IsUndoAction)
                return;
            Item.Chained = Chained && UndoList.Count > 0;
            if (!Item.Chained)
                {
                UndoCounter++;
                }
            Item.CursorRow = GetCurrentRowIndex();
            Item.CursorColumn = GetCurrentColumnIndex();
            UndoList.Insert(0, Item);
            }

        /// <summary>
        /// Stores the values of the area for undo.
        /// </summary>
        GridViewUndoItem StoreAreaData(int Row, int Column, int Rows, int Columns, bool Chained)
            {
            GridViewUndoItem item = new GridViewUndoItem(GridViewUndoTypes.CellValues, Row, Row + Rows - 1, Column, Column + Columns - 1);
            item.Values = new object[System.Math.Max(Rows, 0), System.Math.Max(Columns, 0)];
            for (int r = 0; r < Rows; r++)
                for (int c = 0; c < Columns; c++)
                    item.Values[r, c] = DGV.Rows[Row + r].Cells[Column + c].Value;
            Record(item, Chained);
            return item;
            }

        /// <summary>
        /// Stores the selected area (values and extent) as an undo step that the following edits
        /// with Chained join. NotFirst joins the step stored before.
        /// </summary>
        public void StoreSelectedAreaData(bool NotFirst)
            {
            int row, column, rows, columns;
            GetSelectedArea(out row, out column, out rows, out columns);
            GridViewUndoItem item = StoreAreaData(row, column, rows, columns, NotFirst);
            item.Select = true;
            }

        /// <summary>
        /// Stores copies of the row tags of Count rows from First, as one undo step.
        /// </summary>
        public void StoreRowTags(int First, int Count, GridViewHandling Handling)
            {
            GridViewUndoItem item = new GridViewUndoItem(GridViewUndoTypes.RowTags, First, First + Count - 1, 0, 0);
            item.Tags = new object[System.Math.Max(Count, 0)];
            for (int i = 0; i < Count; i++)
                {
                object tag = DGV.Rows[First + i].Tag;
                item.Tags[i] = tag is RowTag ? new RowTag((RowTag)tag) : tag;
                }
            Record(item, false);
            }

        /// <summary>
        /// Notes the value of the cell an edit begins in; CellChanged stores it as an undo step.
        /// </summary>
        public void CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
            {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            pending_edit = new GridViewUndoItem(GridViewUndoTypes.CellValues, e.RowIndex, e.RowIndex, e.ColumnIndex, e.ColumnIndex);
            pending_edit.Values = new object[,] { { DGV.Rows[e.RowIndex].Cells[e.ColumnIndex].Value } };
            }

        public void CellChanged(object sender, DataGridViewCellEventArgs e)
            {
            GridViewUndoItem item = pending_edit;
            pending_edit = null;
            if (item == null || item.Row != e.RowIndex || item.Column != e.ColumnIndex)
                return;
            if (object.Equals(item.Values[0, 0], DGV.Rows[e.RowIndex].Cells[e.ColumnIndex].Value))
                return;
            Record(item, false);
            }

        /// <summary>
        /// Takes back the newest undo step.
        /// </summary>
        public void Undo()
            {
            GridViewUndoItem item = null;
            bool undo_action = IsUndoAction;
            IsUndoAction = true;
            try
                {
                while (UndoList.Count > 0)
                    {
                    item = UndoList[0];
                    UndoList.RemoveAt(0);
                    Revert(item);
                    if (!item.Chained)
                        {
                        UndoCounter--;
                        break;
                        }
                    }
                }
            finally
                {
                IsUndoAction = undo_action;
                }
            if (item == null)
                return;
            if (item.CursorRow >= 0 && item.CursorRow < RowCount && item.CursorColumn >= 0 && item.CursorColumn < ColumnCount)
                SetCurrentCell(item.CursorRow, item.CursorColumn);
            if (item.Select)
                SetSelectedArea(item.Row, item.Column, item.Row2 - item.Row + 1, item.Column2 - item.Column + 1);
            }

        void Revert(GridViewUndoItem Item)
            {
            int r, c;
            switch (Item.UndoType)
                {
                case GridViewUndoTypes.NewRow:
                    RemoveRows(Item.Row, Item.Row2 - Item.Row + 1, false);
                    break;
                case GridViewUndoTypes.NewColumn:
                    RemoveColumns(Item.Column, Item.Column2 - Item.Column + 1, false);
                    break;
                case GridViewUndoTypes.RemoveRows:
                    for (r = 0; r < Item.RowList.Count; r++) DGV.Rows.Insert(Item.Row + r, Item.RowList[r]);
                    break;
                case GridViewUndoTypes.RemoveColumns:
                    for (c = 0; c < Item.ColumnList.Count; c++)
                        {
                        DGV.Columns.Insert(Item.Column + c, Item.ColumnList[c]);
                        for (r = 0; r < Item.Values.GetLength(0) && r < DGV.Rows.Count; r++)
                            DGV.Rows[r].Cells[Item.Column + c].Value = Item.Values[r, c];
                        }
                    break;
                case GridViewUndoTypes.SwapRows:
                    SwapRows(Item.Row, Item.Row2, false, false);
                    break;
                case GridViewUndoTypes.SwapColumns:
                    SwapColumns(Item.Column, Item.Column2, false);
                    break;
                case GridViewUndoTypes.SwapRowsPart:
                    SwapRowsDoit(Item.Row, Item.Row2, Item.Column, Item.Column2, false);
                    break;
                case GridViewUndoTypes.SwapColumnsPart:
                    SwapColumnsDoit(Item.Row, Item.Row2, Item.Column, Item.Column2);
                    break;
                case GridViewUndoTypes.CellValues:
                    for (r = 0; r < Item.Values.GetLength(0) && Item.Row + r < DGV.Rows.Count; r++)
                        for (c = 0; c < Item.Values.GetLength(1) && Item.Column + c < DGV.Columns.Count; c++)
                            DGV.Rows[Item.Row + r].Cells[Item.Column + c].Value = Item.Values[r, c];
                    break;
                case GridViewUndoTypes.RowTags:
                    for (r = 0; r < Item.Tags.Length && Item.Row + r < DGV.Rows.Count; r++)
                        DGV.Rows[Item.Row + r].Tag = Item.Tags[r];
                    break;
                }
            }

        /// <summary>
        /// Sets the cell and stores its old value, as a new undo step or Chained to the last one.
        /// </summary>
        internal void SetCellStored(int Row, int Column, string Value, bool Chained)
            {
            StoreAreaData(Row, Column, 1, 1, Chained);
            DGV.Rows[Row].Cells[Column].Value = Value;
            }

        public void ClearUndoList()
            {
            UndoList.Clear();
            UndoCounter = 0;
            pending_edit = null;
            }
        }
    }
