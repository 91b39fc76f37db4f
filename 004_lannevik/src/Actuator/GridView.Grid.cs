using System.Windows.Forms;

namespace lannevik.Actuator
    {
    /// <summary>
    /// Table grid of the CSV dialogs and the editor. The edits' trailing StoreUndo and
    /// IsUndoAction are for the editor's undo list, which comes with the editor's members; the
    /// dialogs store no undo.
    /// </summary>
    public class GridView : DataGridView
        {
        public bool IsUndoAction { get; set; }

        /// <summary>
        /// Removes all rows and columns.
        /// </summary>
        public void Clear(bool StoreUndo)
            {
            Rows.Clear();
            Columns.Clear();
            }

        /// <summary>
        /// Appends Count text columns, headed with their numbers from 1.
        /// </summary>
        public void AddColumns(int Count, bool StoreUndo)
            {
            for (int i = 0; i < Count; i++)
                {
                int number = Columns.Count + 1;
                Columns.Add("Column" + number, number.ToString());
                Columns[Columns.Count - 1].SortMode = DataGridViewColumnSortMode.NotSortable;
                }
            }

        public void AddRows(int Count, bool StoreUndo)
            {
            if (Count > 0 && Columns.Count > 0)
                Rows.Add(Count);
            }

        public string GetColumnHeader(int Column)
            {
            return Columns[Column].HeaderText;
            }

        public void SetColumnHeader(int Column, string Text)
            {
            Columns[Column].HeaderText = Text;
            }

        public void SetCell(int Row, int Column, string Value, bool StoreUndo)
            {
            Rows[Row].Cells[Column].Value = Value;
            }
        }
    }
