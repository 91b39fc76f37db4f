/*
 * Edits one table node of the document tree through a title box, a topic id box and a grid whose
 * cells hold rich text. The Value setter loads a TableNodeData into the grid, first the headers
 * with their widths and then the rows of cell text, and keeps its frame style in a field. The
 * getter builds a new TableNodeData from whatever the grid holds at that moment. Between those two
 * calls, the menu handlers change the grid's layout, and the format handlers rewrite the RTF of
 * each selected cell through one shared hidden RichTextBox. Title and id edits skip that path and
 * are written directly into the selected tree node, guarded by the shared Vars.active_event flag.
 */
using System;
using System.Windows.Forms;
using Documenter.Structure;

namespace Documenter.Actuator
{
    public partial class TableEditActuator : BaseEditActuator
    {
        /// <summary>
        /// Set by Init; kept as the form this editor is used from.
        /// </summary>
        private Form owner;
        /// <summary>
        /// Scratch box shared by all format handlers: each cell's value is loaded into it,
        /// reformatted as a whole and read back as RTF. Its Font carries over from one call to the
        /// next.
        /// </summary>
        private RichTextBox rtf;
        /// <summary>
        /// Frame style of the table being edited. Value's setter loads it, Frame_Click cycles it,
        /// and Value's getter copies it out; nothing else stores it.
        /// </summary>
        private lannevik.Edit.FrameStyles frame_style;

        /// <summary>
        /// Builds the designer controls first; the scratch RichTextBox is created afterwards and is
        /// not shown.
        /// </summary>
        public TableEditActuator()
            : base()
        {
            InitializeComponent();
            rtf = new RichTextBox();
        }

        /// <summary>
        /// Identifies this editor as the one for table nodes.
        /// </summary>
        public override TextNodeTypes ItemType
        {
            get
            {
                return TextNodeTypes.Table;
            }
        }

        /// <summary>
        /// Must be called to supply the owning form; the constructor leaves it unset.
        /// </summary>
        public void Init(Form Owner)
        {
            owner = Owner;
        }

        /// <summary>
        /// The table shown in the grid. The setter loads it and the getter returns a new object
        /// rebuilt from the grid, so changes reach the caller only when the getter is read again.
        /// </summary>
        public TableNodeData Value
        {
            get
            {
                // In the designer no table is built and null is returned.
                if (lannevik.Framework.Setting.Designtime)
                    return null;

                // Each row becomes one list of cells, so table.Data is indexed [row][column] just
                // like Data[r, c]. Every cell's value is cast to string, and its character
                // attributes are reset to Regular; any formatting survives only inside the RTF
                // text.
                TableNodeData table = new TableNodeData();
                for (int r = 0; r < Data.RowCount; r++)
                {
                    System.Collections.Generic.List<CellData> col = new System.Collections.Generic.List<CellData>();
                    for (int c = 0; c < Data.ColumnCount; c++)
                    {
                        CellData cell = new CellData((string)(Data[r, c] as lannevik.Interface.ValueInterface).Value);
                        cell.CharacterAttributes = System.Drawing.FontStyle.Regular;
                        col.Add(cell);
                    }
                    table.Data.Add(col);
                }
                // Headers and widths come from the grid's columns, one entry each, so both lists
                // end up with exactly ColumnCount entries.
                for (int i = 0; i < Data.ColumnCount; i++)
                {
                    table.Headers.Add(new CellData((string)(Data.GetHeader(i) as lannevik.Interface.ValueInterface).Value));
                    table.ColumnWidth.Add(Data.ColumnItems[i].Width);
                }
                table.FrameStyle = frame_style;
                // This control and the finished table are handed to UniControls.Pop before the
                // table is returned.
                lannevik.Generic.Actuator.UniControls.Pop(this, table);
                return table;
            }
            set
            {
                // At design time the grid is left as it is.
                if (lannevik.Framework.Setting.Designtime)
                    return;

                // Clearing comes before the null check, so assigning null leaves an empty grid
                // rather than the old table.
                Data.ClearColumns();
                if (value == null)
                    return;

                lannevik.Generic.Actuator.UniControls.Push(this, value);
                // Columns are created from Headers, and i pairs each header with ColumnWidth at
                // the same position, so ColumnWidth needs at least as many entries as Headers. For
                // example, with 3 headers it uses widths 0, 1 and 2.
                int i = 0;
                foreach (CellData cell in value.Headers)
                    Data.AddColumn(new lannevik.Actuator.ControlGridColumnItem("lannevik.Actuator.EnhancedRichTextBox, lannevik", value.ColumnWidth[i++]), cell.Text);
                // Rows are filled by value.RowCount and value.ColumnCount. Each row list needs
                // ColumnCount cells, and the grid needs that many columns, which come from
                // Headers.
                for (int r = 0; r < value.RowCount; r++)
                {
                    Data.AddRow();
                    System.Collections.Generic.List<CellData> cells = value.Data[r];
                    for (int c = 0; c < value.ColumnCount; c++)
                    {
                        CellData cell = cells[c];
                        (Data[r, c] as lannevik.Interface.ValueInterface).Value = cell.Text;
                    }
                }
                // Stored last, after the cells are in, and the menu icon is updated to match.
                frame_style = value.FrameStyle;
                DisplayFrameStyle();
            }
        }

    #region Format

        /// <summary>
        /// The new column goes in at the current column. Its header number is computed before the
        /// insert, so a grid with 2 columns gets "Spalte 3".
        /// </summary>
        private void TableColumnInsert_Click(object sender, EventArgs e)
        {
            Data.SuspendLayout();
            Data.InsertColumn(Data.CurrentColumn, new lannevik.Actuator.ControlGridColumnItem("lannevik.Actuator.EnhancedRichTextBox, lannevik"), "Spalte " + (Data.ColumnCount + 1).ToString());
            // An empty grid gets one row so the new column has a cell.
            if (Data.RowCount < 1)
                Data.AddRow();
            Data.ResumeLayout();
        }

        private void TableColumnRemove_Click(object sender, EventArgs e)
        {
            Data.SuspendLayout();
            Data.RemoveColumn(Data.CurrentColumn);
            Data.ResumeLayout();
        }

        /// <summary>
        /// A grid with no columns gets one column with an empty header first, so the inserted row
        /// has a cell.
        /// </summary>
        private void TableRowInsert_Click(object sender, EventArgs e)
        {
            Data.SuspendLayout();
            if (Data.ColumnCount < 1)
                Data.AddColumn(new lannevik.Actuator.ControlGridColumnItem("lannevik.Actuator.EnhancedRichTextBox, lannevik"), "");
            // The new row goes in at the current row.
            Data.InsertRow(Data.CurrentRow);
            Data.ResumeLayout();
        }

        private void TableRowRemove_Click(object sender, EventArgs e)
        {
            Data.SuspendLayout();
            Data.RemoveRow(Data.CurrentRow);
            Data.ResumeLayout();
        }

        /// <summary>
        /// true moves the current column left and false moves it right; the row moves use the same
        /// pattern with true for up.
        /// </summary>
        private void TableMoveLeft_Click(object sender, EventArgs e)
        {
            Data.SuspendLayout();
            Data.MoveColumn(true);
            Data.ResumeLayout();
        }

        private void TableMoveRight_Click(object sender, EventArgs e)
        {
            Data.SuspendLayout();
            Data.MoveColumn(false);
            Data.ResumeLayout();
        }

        private void TableMoveUp_Click(object sender, EventArgs e)
        {
            Data.SuspendLayout();
            Data.MoveRow(true);
            Data.ResumeLayout();
        }

        private void TableMoveDown_Click(object sender, EventArgs e)
        {
            Data.SuspendLayout();
            Data.MoveRow(false);
            Data.ResumeLayout();
        }

        /// <summary>
        /// For each selected cell, the value is parsed as RTF. If parsing throws, it is loaded as
        /// plain text instead. The whole text is selected and aligned, and the result is written
        /// back as RTF, so plain-text cells become RTF after this. The center and right handlers
        /// follow the same steps.
        /// </summary>
        private void FormatLeft_Click(object sender, EventArgs e)
        {
            foreach (Control ctrl in Data.SelectedCells)
            {
                try
                {
                    rtf.Rtf = (ctrl as lannevik.Interface.ValueInterface).Value.ToString();
                }
                catch (Exception)
                {
                    rtf.Text = (ctrl as lannevik.Interface.ValueInterface).Value.ToString();
                }
                rtf.SelectAll();
                rtf.SelectionAlignment = HorizontalAlignment.Left;
                (ctrl as lannevik.Interface.ValueInterface).Value = rtf.Rtf;
            }
        }

        private void FormatCenter_Click(object sender, EventArgs e)
        {
            foreach (Control ctrl in Data.SelectedCells)
            {
                try
                {
                    rtf.Rtf = (ctrl as lannevik.Interface.ValueInterface).Value.ToString();
                }
                catch (Exception)
                {
                    rtf.Text = (ctrl as lannevik.Interface.ValueInterface).Value.ToString();
                }
                rtf.SelectAll();
                rtf.SelectionAlignment = HorizontalAlignment.Center;
                (ctrl as lannevik.Interface.ValueInterface).Value = rtf.Rtf;
            }
        }

        private void FormatRight_Click(object sender, EventArgs e)
        {
            foreach (Control ctrl in Data.SelectedCells)
            {
                try
                {
                    rtf.Rtf = (ctrl as lannevik.Interface.ValueInterface).Value.ToString();
                }
                catch (Exception)
                {
                    rtf.Text = (ctrl as lannevik.Interface.ValueInterface).Value.ToString();
                }
                rtf.SelectAll();
                rtf.SelectionAlignment = HorizontalAlignment.Right;
                (ctrl as lannevik.Interface.ValueInterface).Value = rtf.Rtf;
            }
        }

        /// <summary>
        /// The new style is computed once, from the scratch box's font at the first selected cell,
        /// and that same style is then set on every selected cell. If it is Regular at that point,
        /// fs becomes Bold and all selected cells end up bold, even cells that were bold already.
        /// The italic and underline handlers work the same way.
        /// </summary>
        private void FormatBold_Click(object sender, EventArgs e)
        {
            bool b = true;
            System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;
            foreach (Control ctrl in Data.SelectedCells)
            {
                try
                {
                    rtf.Rtf = (ctrl as lannevik.Interface.ValueInterface).Value.ToString();
                }
                catch (Exception)
                {
                    rtf.Text = (ctrl as lannevik.Interface.ValueInterface).Value.ToString();
                }
                rtf.SelectAll();
                if (b)
                    fs = rtf.Font.Style ^ System.Drawing.FontStyle.Bold;
                b = false;
                rtf.Font = new System.Drawing.Font (rtf.Font, fs);
                (ctrl as lannevik.Interface.ValueInterface).Value = rtf.Rtf;
            }
        }

        /// <summary>
        /// Toggles italic with the same first-cell rule as bold.
        /// </summary>
        private void FormatItalic_Click(object sender, EventArgs e)
        {
            bool b = true;
            System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;
            foreach (Control ctrl in Data.SelectedCells)
            {
                try
                {
                    rtf.Rtf = (ctrl as lannevik.Interface.ValueInterface).Value.ToString();
                }
                catch (Exception)
                {
                    rtf.Text = (ctrl as lannevik.Interface.ValueInterface).Value.ToString();
                }
                rtf.SelectAll();
                if (b)
                    fs = rtf.Font.Style ^ System.Drawing.FontStyle.Italic;
                b = false;
                rtf.Font = new System.Drawing.Font(rtf.Font, fs);
                (ctrl as lannevik.Interface.ValueInterface).Value = rtf.Rtf;
            }
        }

        /// <summary>
        /// Toggles underline with the same first-cell rule as bold.
        /// </summary>
        private void FormatUnderline_Click(object sender, EventArgs e)
        {
            bool b = true;
            System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;
            foreach (Control ctrl in Data.SelectedCells)
            {
                try
                {
                    rtf.Rtf = (ctrl as lannevik.Interface.ValueInterface).Value.ToString();
                }
                catch (Exception)
                {
                    rtf.Text = (ctrl as lannevik.Interface.ValueInterface).Value.ToString();
                }
                rtf.SelectAll();
                if (b)
                    fs = rtf.Font.Style ^ System.Drawing.FontStyle.Underline;
                b = false;
                rtf.Font = new System.Drawing.Font(rtf.Font, fs);
                (ctrl as lannevik.Interface.ValueInterface).Value = rtf.Rtf;
            }
        }

        /// <summary>
        /// The text goes into the current cell at its caret, as typing it would.
        /// </summary>
        public void PasteText(string Text)
        {
            // Every selected cell receives the text in place of its own selection. The cast
            // requires each cell to be a TextBoxBase.
            foreach (Control ctrl in Data.SelectedCells)
                (ctrl as TextBoxBase).SelectedText = Text;
        }

        /// <summary>
        /// Handles changes from both the title box and the id box. Both values are always copied
        /// together, whichever box raised the event.
        /// </summary>
        private void TextBoxTitel_ValueChanged(object sender, EventArgs e)
        {
            // The flag stops this handler from re-entering while it is already updating the tree
            // or while other code that sets the flag is running.
            if (Vars.active_event)
                return;

            // With no selected tree node there is nothing to update.
            lannevik.Actuator.lannevikTreeViewHook<TextTreeItem> node = Vars.main_form.Tree.SelectedTreeItem<TextTreeItem>();
            if (node == null)
                return;

            Vars.active_event = true;
            TextTreeItem text_node = node.HookTag;
            text_node.ItemData.Title = textBox_Title.Text;
            text_node.ItemData.TopicId = textBox_TopicId.Text;
            // The node's label is rebuilt from the updated item data, and then the tree is
            // refreshed for the selected item.
            node.Text = text_node.ToString();
            Vars.main_form.Tree.UpdateSelectedItem<TextTreeItem>(node);
            Vars.active_event = false;
        }

    #endregion

        /// <summary>
        /// Maps Ctrl+Shift shortcuts onto the format handlers: F bold, K italic, U underline, Z
        /// center, L left, R right. Any other key, or a missing modifier, does nothing.
        /// </summary>
        private void Data_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.Control && e.Shift)
            {
                switch (e.KeyCode)
                { 
                    case Keys.F:
                        FormatBold_Click(sender, e);
                        break;
                    case Keys.K:
                        FormatItalic_Click(sender, e);
                        break;
                    case Keys.U:
                        FormatUnderline_Click(sender, e);
                        break;
                    case Keys.Z:
                        FormatCenter_Click(sender, e);
                        break;
                    case Keys.L:
                        FormatLeft_Click(sender, e);
                        break;
                    case Keys.R:
                        FormatRight_Click(sender, e);
                        break;
                }
            }
        }

        /// <summary>
        /// Shows the current frame style on the FrameStyle menu item. None and any unlisted value
        /// show the plain table icon.
        /// </summary>
        private void DisplayFrameStyle()
        {
            switch (frame_style)
            {
                case lannevik.Edit.FrameStyles.None:
                default:
                    FrameStyle.Image = Properties.Resources.table;
                    break;

                case lannevik.Edit.FrameStyles.Full:
                    FrameStyle.Image = Properties.Resources.table_style_full;
                    break;

                case lannevik.Edit.FrameStyles.Horizontal:
                    FrameStyle.Image = Properties.Resources.table_style_horizontal;
                    break;

                case lannevik.Edit.FrameStyles.Inline:
                    FrameStyle.Image = Properties.Resources.table_style_inline;
                    break;

                case lannevik.Edit.FrameStyles.Outline:
                    FrameStyle.Image = Properties.Resources.table_style_outline;
                    break;

                case lannevik.Edit.FrameStyles.Vertical:
                    FrameStyle.Image = Properties.Resources.table_style_vertical;
                    break;
            }
        }

        /// <summary>
        /// Each click moves to the next FrameStyles value and updates the icon. The table receives
        /// the new style only when the Value getter is next read.
        /// </summary>
        private void Frame_Click(object sender, EventArgs e)
        {
            frame_style = lannevik.Transform.Enumeration<lannevik.Edit.FrameStyles>.Next(frame_style);
            DisplayFrameStyle();
        }
    }
}
