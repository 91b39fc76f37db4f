/*
 * Shows a list of objects in a grid, one row per object and one column per visible column item.
 * Each row's Tag holds its object, and each cell's tag holds the raw field value. Prepare builds
 * the grid columns once, on the first paint, from ColumnItems, with headers taken from
 * Language.Translate or from the item's Text or Name. The Add and Update methods read each column
 * item's Name as a field of the object through GetFieldValue and write the visible values left to
 * right. Find, Remove, MoveUp, MoveDown and Selected work on the row order of the same grid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel.Design;

using lannevik.Framework;
using lannevik.Dialog;
using lannevik.Generics;
using lannevik.Sys;
using lannevik.Types;

namespace lannevik.Actuator
{
    /// <summary>
    /// User control around a GridView. ColumnItems must be filled before the first paint, because
    /// Prepare turns them into grid columns only then.
    /// </summary>
    [Serializable]
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public class EditList : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Index into the grid's columns of the column that takes up leftover width. Any negative
        /// or out-of-range value is reset to the last column on the next resize.
        /// </summary>
        private int autosize_column = -1;
        /// <summary>
        /// Fallback key prefix for header text and for translated cell values when a column has no
        /// LanguagePrefix of its own.
        /// </summary>
        private string language_prefix = "";
        /// <summary>
        /// Set by the first Paint so that Prepare runs only once from that path. It is set even
        /// when Prepare returned early.
        /// </summary>
        bool loaded;

        /// <summary>
        /// Refers to the same object as grid, but only at runtime. In the designer it stays null.
        /// </summary>
        GridView gv;
        
        private EditListColumnItemCollection column_items;

        private System.ComponentModel.IContainer components;
        private GridView grid;

        /// <summary>
        /// The column collection is created before the design-time check, so ColumnItems works in
        /// the designer while gv stays unassigned.
        /// </summary>
        public EditList()
        {
            InitializeComponent();

            column_items = new EditListColumnItemCollection(this);

            if (Setting.Designtime)
                return;

            gv = grid;
            
            Language.Paint(this.ParentForm, this);
        }

        private void grid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {

        }
        
        /// <summary>
        /// Resizes the autosize column so the columns fill the grid width less two margins. For
        /// example, widths 100, 80 and 120, autosize column 2, grid width 479 and space_width 10
        /// give 479 - (300 - 120) - 20 = 279.
        /// </summary>
        private void grid_SizeChanged(object sender, System.EventArgs e)
        {
            int columns = this.grid.Columns.Count;
            // Before Prepare has added columns, there is nothing to size.
            if (columns == 0)
                return;

            int column;
            int width;

            const int SPACE = 10;
            int space_width=ScreenSacling.ScaleByScreenX(SPACE);

            width = 0;
            // The corrected value is written back to the field, so a bad AutosizeColumn setting
            // stays fixed to the last column.
            if (autosize_column<0 || autosize_column>=columns)
                autosize_column = columns - 1;

            for (column = 0; column < columns; column++)
            {
                width += (this.grid.Columns[column].Width);
            }
            // Takes away the autosize column's own width, leaving the total width of the other
            // columns.
            width -= this.grid.Columns[autosize_column].Width;
            this.grid.Columns[autosize_column].Width = this.grid.Width - width - 2*space_width;
        }

        public event EventHandler DoubleClick;

        private void grid_DoubleClick(object sender, EventArgs e)
        {
            if (DoubleClick != null)
                DoubleClick(sender, e);
        }

        /// <summary>
        /// Columns are built on the first paint rather than in the constructor, since Prepare needs
        /// ParentForm, which is null until the control is on a form.
        /// </summary>
        private void EditList_Paint(object sender, PaintEventArgs e)
        {
            if (!this.loaded)
            {
                Prepare();
                this.loaded = true;
            }
        }
        
        /// <summary>
        /// Adds one grid column per visible column item, then sizes the autosize column. Each call
        /// adds another set of columns, and only the Paint path is guarded by loaded.
        /// </summary>
        public void Prepare()
        {
            if (Setting.Designtime)
                return;

            if (this.ParentForm == null)
                return;
      
            int c;
            int total_width = 0;
            int index;
            int width;
            int width2;
            string text;

            const int SPACE = 10;
            int space_width = ScreenSacling.ScaleByScreenX(SPACE);

            string form_name = this.ParentForm.Name;
            Font font = this.grid.Font;

            for (c = 0; c < this.column_items.Count; c++)
            {
                if (!this.column_items[c].Visible)
                    continue;

                // A leading '~' is treated as "no translation found". This starting value drives
                // the fallback to Text or Name when no translation is tried, at design time or
                // when Setting.Runtime is false.
                text = "~";

                try
                {
                    if (Setting.Runtime)
                    {
                        // First tries the key built from the form name and column name, then the
                        // key built from the control's prefix. For example, form "Orders" and
                        // column "Qty" gives the key "Orders.Qty".
                        text = Language.Translate[form_name + "." + this.column_items[c].Name];
                        if (text[0] == '~')
                        {
                            text = Language.Translate[this.language_prefix + "." + this.column_items[c].Name];
                        }
                    }

                    // When neither translation was found, the header falls back to the item's
                    // Text, or else to its Name. An exception here, such as an empty string making
                    // text[0] throw, leaves whatever text held at that point.
                    if (text[0] == '~')
                    {
                        if (this.column_items[c].Text.IsNotEmpty())
                            text = this.column_items[c].Text;
                        else
                            text = this.column_items[c].Name;
                    }
                }
                catch (Exception)
                {

                }
                // Columns are named after the item's Name. Invisible items get no column, so grid
                // column indexes can differ from ColumnItems indexes.
                index = this.grid.Columns.Add(this.column_items[c].Name, text);
                this.grid.Columns[index].HeaderCell.Style.Alignment = this.column_items[c].TextAlignment;

                width = TextRenderer.MeasureText(text, font).Width;

                // The column item's Width is a sample string, not a number; its rendered width is
                // one of the two candidate widths.
                width2 = TextRenderer.MeasureText(this.column_items[c].Width, font).Width;

                // Both the header width and the sample width get space_width added before
                // GenericMajorMinor.Major chooses the column width.
                width = GenericMajorMinor.Major<int>(width + space_width, width2 + space_width);
                this.grid.Columns[index].Width = width;
                
                if (c!=autosize_column)
                    total_width += this.grid.Columns[index].Width;
            }
            
            // Called with null sender and args just to apply the autosize rule to the new columns.
            grid_SizeChanged(null, null);
        }
        
        /// <summary>
        /// Adds one row and fills it. Values and ColumnTagItems are indexed like ColumnItems, and
        /// only visible items use up a grid column. For example, with items A, B (hidden) and C,
        /// Values[2] goes to grid column 1. Returns the new row's index.
        /// </summary>
        public int Add(string[] Values, object[] ColumnTagItems, object TagItem, Color BackColor)
        {
            this.gv.AddRows(1, false);
            
            int c;
            int column = 0;
            // The row just added is the last row.
            int total=this.gv.RowCount - 1;
            this.gv.GetRow(total).Tag = TagItem;
            for (c = 0; c < Values.Length; c++)
            {
                if (column_items[c].Visible)
                {
                    this.gv.SetCell(total, column, Values[c], false);
                    this.gv.SetTag(total, column, ColumnTagItems[c]);

                    column++;
                }
            }

            this.gv.ColorRow(total, BackColor, BackColor);

            return total;
        }

        /// <summary>
        /// Same as the coloured overload with no colour, then makes the new row's first cell
        /// current.
        /// </summary>
        public int Add<T>(T Item)
        {
            int r = this.Add<T>(Item, Color.Empty);
            gv.SetCurrentCell(r, 0);
            return r;
        }

        /// <summary>
        /// Builds the cell strings from the item's fields. A null field gives an empty cell and a
        /// null cell tag. With UseLanguage at runtime, the shown text is the translation of prefix
        /// + "." + value, using the column's prefix or else the control's.
        /// </summary>
        public int Add<T>(T Item, Color BackColor)
        {
            int c;
            string[] Values = new string[this.column_items.Count];

            object[] ColumnTagItems = new object[this.column_items.Count];

            for (c = 0; c < Values.Length; c++)
            {
                Values[c] = "";
                // The column item's Name is the field name read from the item.
                object value = Item.GetFieldValue(this.column_items[c].Name);
                if (value!=null)
                {
                    ColumnTagItems[c] = value;
                    if (Setting.Runtime && this.column_items[c].UseLanguage)
                    {
                        if (this.column_items[c].LanguagePrefix.IsNotEmpty())
                            Values[c] = Language.Translate[this.column_items[c].LanguagePrefix + "." + value.ToString()];
                        else
                            Values[c] = Language.Translate[this.language_prefix + "." + value.ToString()];
                    }
                    else
                        Values[c] = value.ToString();
                }
            }
            return this.Add(Values, ColumnTagItems, Item, BackColor);
        }

        /// <summary>
        /// A null list adds nothing. The rows get no back colour, and the current cell is not
        /// moved.
        /// </summary>
        public void Add<T>(List<T> ValueList)
        {
            if (ValueList == null)
                return;

            foreach (T item in ValueList)
            {
                this.Add<T>(item, Color.Empty);
            }
        }

        /// <summary>
        /// Unlike the overload without a colour, this one has no null check on ValueList.
        /// </summary>
        public void Add<T>(List<T> ValueList, Color BackColor)
        {
            foreach (T item in ValueList)
            {
                this.Add<T>(item, BackColor);
            }
        }

        public void Remove()
        {
            this.Remove(this.Selected);
        }

        /// <summary>
        /// When the item is not found, Find returns -1, which Remove(int) ignores.
        /// </summary>
        public void Remove(object Item)
        {
            this.Remove(this.Find(Item));
        }

        /// <summary>
        /// Out-of-range indexes, including -1 from Selected or Find, are ignored.
        /// </summary>
        public void Remove(int Index)
        {
            // Calls from another thread are passed to the UI thread and run there.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<int>(this.Remove), Index);
                return;
            }
            if (Index < 0)
                return;

            if (Index >= this.gv.RowCount)
                return;

            this.gv.RemoveRows(Index, 1, false, true);
        }

        public void Clear()
        {
            this.gv.ClearRows(GridViewHandling.Direct);
        }

        /// <summary>
        /// Rewrites an existing row the same way Add fills a new one, mapping ColumnItems indexes
        /// to visible grid columns.
        /// </summary>
        private void Update(int Index, string[] Values, object[] ColumnTagItems, object TagItem)
        {
            this.gv.GetRow(Index).Tag = TagItem;
            int c;
            int row = 0;

            for (c = 0; c < Values.Length; c++)
            {
                if (column_items[c].Visible)
                {
                    this.gv.SetCell(Index, row, Values[c], false);
                    this.gv.SetTag(Index, row, ColumnTagItems[c]);
                    row++;
                }
            }
        }            

        /// <summary>
        /// Refreshes a row from the object already stored in its Tag, for example after that
        /// object's fields have changed.
        /// </summary>
        public void Update<T>(int Index)
        {
            T item = this.gv.GetRowTag<T>(Index);
            this.Update<T>(Index, item);
        }

        public void Update<T>(int Index, T Item)
        {
            int c;
            string[] Values = new string[this.column_items.Count];
            object[] ColumnTagItems = new object[this.column_items.Count];

            for (c = 0; c < Values.Length; c++)
            {
                Values[c] = "";
                object value = Item.GetFieldValue(this.column_items[c].Name);
                if (value != null)
                {
                    ColumnTagItems[c] = value;
                    // Unlike Add<T>, a UseLanguage column outside runtime is left empty here,
                    // rather than showing the raw value.
                    if (this.column_items[c].UseLanguage)
                    {
                        if (Setting.Runtime)
                        {
                            if (this.column_items[c].LanguagePrefix.IsNotEmpty())
                                Values[c] = Language.Translate[this.column_items[c].LanguagePrefix + "." + value.ToString()];
                            else
                                Values[c] = Language.Translate[this.language_prefix + "." + value.ToString()];

                        }
                    }
                    else
                        Values[c] = value.ToString();
                }
            }            

            this.Update(Index, Values, ColumnTagItems, Item);
        }
        
        /// <summary>
        /// Compares Item with each row Tag in row order and returns the first match's index, or -1.
        /// Item must not be null, since Equals is called on it.
        /// </summary>
        public int Find(object Item)
        {
            int index = 0;

            foreach (DataGridViewRow row in this.grid.Rows)
            {
                if (Item.Equals(row.Tag))
                    return index;
                index++;
            }

            return -1;
        }
        
        /// <summary>
        /// Swaps the current row with the one above it. Nothing happens with fewer than two rows or
        /// when the first row is current.
        /// </summary>
        public void MoveUp()
        {
            if (this.gv.RowCount<2)
                return;

            int index, current;
            
            current = this.gv.GetCurrentRowIndex();
            index = current - 1;

            if (index < 0)
                return;

            this.gv.SwapRows(index, current, true, false);
        }

        /// <summary>
        /// Swaps the current row with the one below it. Nothing happens with fewer than two rows or
        /// when the last row is current.
        /// </summary>
        public void MoveDown()
        {
            if (this.gv.RowCount<2)
                return;
            
            int current = this.gv.GetCurrentRowIndex();
            int index = current + 1;

            if (index >= this.gv.RowCount)
                return;

            this.gv.SwapRows(current, index, true, false);
        }

        #region Properties
        
        public bool Focused
        {
            get
            {
                return this.grid.Focused;
            }
        }

        /// <summary>
        /// The getter maps a negative index or any exception to -1. The setter ignores -1 and
        /// swallows errors from SetCurrentRow.
        /// </summary>
        public int Selected
        {
            get
            {
                int index;
                try
                {
                    index = gv.GetCurrentRowIndex();
                    if (index < 0)
                        return -1;

                    return index;
                }
                catch (Exception)
                {
                    return -1;
                }
            }
            set
            {
                try
                {
                    if (value == -1)
                        return;
                    gv.SetCurrentRow(value);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Returns the Tag of the current row cast to T, or default(T) at design time or when no
        /// row is current.
        /// </summary>
        public T SelectedItem<T>()
        {
            if (Setting.Designtime)
                return default(T);

            int index = gv.GetCurrentRowIndex();
            if (index == -1)
                return default(T);

            return gv.GetRowTag<T>(index);
            
        }

        /// <summary>
        /// Returns every row's Tag in row order, cast to T. At design time it returns null rather
        /// than an empty list.
        /// </summary>
        public List<T> Tags<T>() where T : new()
        {
            List<T> lst = new List<T>();
            if (Setting.Designtime)
                return null;

            foreach (DataGridViewRow row in grid.Rows)
            {
                lst.Add((T)row.Tag);
            }
            return lst;
        }

        /// <summary>
        /// Returns the Tag of the row at Index. Any exception, such as an index out of range, gives
        /// null.
        /// </summary>
        public object this[int Index]
        {
            get
            {
                if (Setting.Designtime)
                    return null;

                try
                {
                    return this.grid.Rows[Index].Tag;
                }
                catch (Exception)
                {

                }

                return null;
            }
        }

        [Category("Design")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string LanguagePrefix
        {
            get
            {
                return language_prefix;
            }

            set
            {
                language_prefix = value;
            }
        }

        [Category("Design")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(-1)]
        public int AutosizeColumn
        {
            get
            {
                return autosize_column;
            }

            set
            {
                autosize_column = value;
                // Re-sizes right away, so a new value takes effect without a resize event.
                grid_SizeChanged(null, null);
            }
        }
        #endregion

        #region Columnas Propiedad
        /// <summary>
        /// Read-only for callers: column items are added to this collection, and the collection
        /// itself is never replaced.
        /// </summary>
        [Category("Data")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public EditListColumnItemCollection ColumnItems
        {
            get
            {
                return this.column_items;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        private void InitializeComponent()
        {
            this.grid = new GridView();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.RowHeadersVisible = false;
            this.grid.Size = new System.Drawing.Size(479, 171);
            this.grid.TabIndex = 0;
            this.grid.SizeChanged += new System.EventHandler(this.grid_SizeChanged);
            this.grid.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.grid_PreviewKeyDown);
            this.grid.DoubleClick += new System.EventHandler(this.grid_DoubleClick);
            // 
            // EditList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.grid);
            this.Name = "EditList";
            this.Size = new System.Drawing.Size(479, 171);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EditList_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// Describes one column. Name is both the grid column name and the field read from each row
    /// object, and Visible decides whether it gets a grid column.
    /// </summary>
    public class EditListColumnItem
    {
        private string item_name;
        private string item_text;
        /// <summary>
        /// Kept as text because Prepare measures it with the grid font, rather than using it as a
        /// pixel count.
        /// </summary>
        private string width;
        private Bitmap image;
        private bool use_language;
        private string language_prefix;

        /// <summary>
        /// Holds the comparison set through SortComparer.
        /// </summary>
        internal Comparison<object> sort_callback = null;
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        protected bool SortOrderAscending = true;

        [Category("Design")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(bool), "true")]
        public bool Visible { get; set; } = true;
        
        public EditListColumnItem()
        {
            Visible = true;
        }

        #region Propiedades
        [Category("Design")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String Name
        {
            get
            {
                return item_name;
            }
            set
            {
                item_name = value;
            }
        }

        [Category("Design")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        /// <summary>
        /// When true, cell values are shown through Language.Translate rather than as plain
        /// ToString output.
        /// </summary>
        [Category("Design")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(bool), "false")]
        public bool UseLanguage
        {
            get
            {
                return this.use_language;
            }
            set
            {
                this.use_language = value;
            }
        }

        /// <summary>
        /// Overrides the control's LanguagePrefix when looking up translated cell values for this
        /// column.
        /// </summary>
        [Category("Design")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(string), "")]
        public string LanguagePrefix
        {
            get
            {
                return this.language_prefix;
            }
            set
            {
                this.language_prefix = value;
            }
        }

        [Category("Design")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public DataGridViewContentAlignment TextAlignment { get; set; }

        public Comparison<object> SortComparer
        {
            get
            {
                return sort_callback;
            }
            set
            {
                sort_callback = value;
            }
        }
        #endregion

        #region Runtime
        /// <summary>
        /// Header text used when no translation is found. When it is empty, Name is used.
        /// </summary>
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Text
        {
            get
            {
                return item_text;
            }
            set
            {
                item_text = value;
            }
        }

        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Bitmap Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
            }
        }
        #endregion
    }
        
    /// <summary>
    /// Typed list of column items for the designer. Only items added before the first paint become
    /// grid columns.
    /// </summary>
    public class EditListColumnItemCollection : CollectionBase
    {
        private EditList owner;

        /// <summary>
        /// Owner must be an EditList, or the cast throws InvalidCastException.
        /// </summary>
        internal EditListColumnItemCollection(Control Owner)
        {
            this.owner = (EditList)Owner;
        }

        public EditListColumnItem this[int Index]
        {
            get
            {
                return (EditListColumnItem)this.List[Index];
            }
        }

        public bool Contains(EditListColumnItem item)
        {
            return List.Contains(item);
        }

        public int Add(EditListColumnItem item)
        {
            return List.Add(item);
        }

        public void Remove(EditListColumnItem item)
        {
            List.Remove(item);
        }

        public void Insert(int index, EditListColumnItem item)
        {
            List.Insert(index, item);
        }

        public int IndexOf(EditListColumnItem item)
        {
            return List.IndexOf(item);
        }
    }
}
