using System.Windows.Forms;

namespace lannevik.Actuator
    {
    /// <summary>
    /// Table grid of the CSV dialogs and the editor. Every member works on DGV: the grid it wraps
    /// (editor), or the control itself (dialogs, EditList). Every edit is put on the undo list; its
    /// trailing Chained joins it to the step stored just before (false begins a step of its own).
    /// IsUndoAction stops any recording (set while Undo replays, and by the dialogs, which store no
    /// undo).
    /// </summary>
    public partial class GridView : DataGridView
        {
        public bool IsUndoAction { get; set; }

        /// <summary>
        /// Removes all rows and columns.
        /// </summary>
        public void Clear(bool StoreUndo)
            {
            if (StoreUndo && !IsUndoAction)
                {
                RemoveRows(0, DGV.Rows.Count, false);
                RemoveColumns(0, DGV.Columns.Count, true);
                return;
                }
            DGV.Rows.Clear();
            DGV.Columns.Clear();
            }

        /// <summary>
        /// Appends Count text columns, headed with their numbers from 1.
        /// </summary>
        public void AddColumns(int Count, bool Chained)
            {
            int first = DGV.Columns.Count;
            for (int i = 0; i < Count; i++)
                {
                int number = DGV.Columns.Count + 1;
                DGV.Columns.Add("Column" + number, number.ToString());
                DGV.Columns[DGV.Columns.Count - 1].SortMode = DataGridViewColumnSortMode.NotSortable;
                }
            if (Count > 0) Record(new GridViewUndoItem(GridViewUndoTypes.NewColumn, first, Count), Chained);
            }

        public void AddRows(int Count, bool Chained)
            {
            if (Count > 0 && DGV.Columns.Count > 0)
                {
                int first = DGV.Rows.Count;
                DGV.Rows.Add(Count);
                Record(new GridViewUndoItem(GridViewUndoTypes.NewRow, first, Count), Chained);
                }
            }

        public string GetColumnHeader(int Column)
            {
            return DGV.Columns[Column].HeaderText;
            }

        public void SetColumnHeader(int Column, string Text)
            {
            DGV.Columns[Column].HeaderText = Text;
            }

        public void SetCell(int Row, int Column, string Value, bool Chained)
            {
            StoreAreaData(Row, Column, 1, 1, Chained);
            DGV.Rows[Row].Cells[Column].Value = Value;
            }
        }
    }
