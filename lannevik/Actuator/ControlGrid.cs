/*
 * Hosts one child control per cell in a grid of rows and columns, and keeps only cells near the
 * visible area in Controls. It places cells by adding up column widths and row heights, then
 * shifting them by the scroll offsets HOffset and VOffset. Each cell's key, focus, mouse and value
 * events are sent back to handlers here. These handlers track the current row and column, move
 * focus with a modifier plus an arrow key, swap rows or columns, and show one shared context menu.
 * Layout changes are wrapped in SuspendLayout and this class's ResumeLayout, whose refresh
 * re-places every cell, repaints the lines and notifies a TableGrid parent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;

using lannevik.Generics;
using lannevik.Basic.Colors;
using lannevik.Basic;

using lannevik.Interface;
using lannevik.Types;
using lannevik.Keyboard;

namespace lannevik.Actuator
{
	/// <summary>
	/// ParentControlDesigner lets the forms designer treat the grid as a container that child
	/// controls can be dropped into.
	/// </summary>
	[Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
	[Serializable()]
	public class ControlGrid : xControl
	{
		/// <summary>
		/// Raised again with the cell as sender whenever any cell that implements ValueInterface
		/// reports a change, through ControlGrid_ValueChanged.
		/// </summary>
		public event EventHandler ValueChanged;
		/// <summary>
		/// Raised from ControlGrid_GotFocus with the focused cell as sender, but not after Tab
		/// navigation through Focus(int) and not while layout is suspended.
		/// </summary>
		[Browsable(true), Bindable(true), Category("_lannevik"), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(null)]	public event EventHandler SelectionChanged;

		/// <summary>
		/// Totals written as a side effect by GridWidth, GridHeight, HidedWidth and HidedHeight.
		/// </summary>
		private int grid_total_width;
		private int grid_total_height;
		/// <summary>
		/// Scroll offsets, zero or negative, added to every cell's position and to the grid lines;
		/// ShowControl sets them, and a VOffset of -50 moves everything 50 px up.
		/// </summary>
		internal int VOffset { get; set; }
		internal int HOffset { get; set; }
		/// <summary>
		/// Column definitions supply widths, item types and per-column settings; each row holds one
		/// control per column at the same index.
		/// </summary>
		xList<ControlGridColumnItem> columns = new xList<ControlGridColumnItem>();
		xList<ControlGridRowItem> rows = new xList<ControlGridRowItem>();

		/// <summary>
		/// -1 in current_column or current_row means no cell is current.
		/// </summary>
		private int current_column = -1;
		private int current_row = -1;
		/// <summary>
		/// Set by Focus(int) just before it focuses a cell, so the GotFocus handler that follows
		/// skips its search once and clears the flag.
		/// </summary>
		private bool focused = false;
		/// <summary>
		/// When true, the next KeyDown is marked handled, and KeyPress copies it into e.Handled and
		/// then resets it.
		/// </summary>
		private bool key_event_handled = false;
		private ContextMenuStrip empty_context_menu = new ContextMenuStrip(); // used for removing the context menu

		// lines
		LineControl left_line,top_line,right_line,bottom_line;

		/// <summary>
		/// Thickness in pixels of the four LineControl borders.
		/// </summary>
		private const int border_width = 1;

		public int ColumnCount { get { return columns.Count; } }
		public int RowCount { get { return rows.Count; } }

		[DefaultValue(3)]
		public int PaddingWidth { get; set; }
		[DefaultValue(3)]
		public int PaddingHeight { get; set; }
		[DefaultValue(3)]
		public int HeadersPaddingHeight { get; set; }
		[DefaultValue(ControlGridLineStyles.VerticalGridLines)]
		public ControlGridLineStyles GridLineStyle { get; set;}
		[DefaultValue(ControlGridBorderStyles.FullBorder)]
		public ControlGridBorderStyles GridBorderStyle { get; set;}

		/// <summary>
		/// Out-of-range values are ignored; a valid value goes through SetFocus, which also gives
		/// the cell keyboard focus.
		/// </summary>
		public int CurrentColumn {
			get { return current_column; }
			set { if ((value < 0) || (value >= ColumnCount)) return; SetFocus(current_row,value); }
		}
		public int CurrentRow {
			get { return current_row; }
			set { if ((value < 0) || (value >= RowCount)) return; SetFocus(value,current_column); }
		}

		public xList<ControlGridRowItem> Rows
		{
			get { return rows; }
		}
		internal xList<ControlGridColumnItem> Columns
		{
			get { return columns; }
		}

		/// <summary>
		/// Both modifier settings are cast to Keys and compared with e.Modifiers for equality, so
		/// extra modifier keys stop a match.
		/// </summary>
		[DefaultValue(false)]	public bool TabKeyEnabled { get; set; }
		[DefaultValue(Keys.Control)]  public SwapKeys MoveFocusKeysModifier { get; set; }
		[DefaultValue(Keys.Alt)]  public SwapKeys SwapKeysModifier { get; set; }
		[DefaultValue(false)]	public bool SwapColumnsEnabled { get; set; }
		[DefaultValue(true)]	public bool SwapRowsEnabled { get; set; }

		/// <summary>
		/// Returns null in this class; it is virtual.
		/// </summary>
		public virtual Control.ControlCollection SelectedCells { get { return null; } }
		/// <summary>
		/// When true, InsertColumn and so AddColumn do nothing; RemoveColumn does not check it.
		/// </summary>
		public bool FixColumns { get; set; }
		protected override Size DefaultSize { get { return new Size(400, 400); } }
		/// <summary>
		/// Reading scans every cell for the one with keyboard focus and gives null if none has it;
		/// writing focuses the control only if it is one of the cells.
		/// </summary>
		public Control Selected { get { return GetFocusedControl(); } set { SetFocusedControl(value); } }

		/// <summary>
		/// One menu shared by all cells, opened by the Apps key and by a right click; while it is
		/// null neither path shows a menu.
		/// </summary>
		public  ContextMenuStrip ItemsContextMenu;
		public ControlGrid(string Name)
			: this()
		{
			this.Name = Name;
		}
		/// <summary>
		/// DefaultValue attributes do not set values by themselves, so the same defaults are
		/// assigned below; each border is a LineControl docked to one edge.
		/// </summary>
		public ControlGrid()
		{
            // Dock takes precedence over the bounds and Anchor, so each line stays on its edge
            // when the grid is resized.
            left_line = new LineControl(0, 0, border_width, this.Height);
            left_line.Name = "LEFT_LINE";
            left_line.Anchor = AnchorStyles.Left | AnchorStyles.Top| AnchorStyles.Bottom;
            left_line.Dock = DockStyle.Left;
            Controls.Add(left_line);

            right_line = new LineControl(this.Width - border_width, 0, border_width, this.Height);
            right_line.Name = "RIGHT_LINE";
            right_line.Anchor = AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            right_line.Dock = DockStyle.Right;
            Controls.Add(right_line);

            top_line = new LineControl(0, 0, this.Width, border_width);
            top_line.Name = "TOP_LINE";
            top_line.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            top_line.Dock = DockStyle.Top;
            Controls.Add(top_line);

            bottom_line = new LineControl(0, this.Height - border_width, this.Width, border_width);
            bottom_line.Name = "BOTTOM_LINE";
            bottom_line.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            bottom_line.Dock = DockStyle.Bottom;
            Controls.Add(bottom_line);

			this.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;

			this.PaddingWidth = 3;
			this.PaddingHeight = 3;
			this.HeadersPaddingHeight = 3;
			this.GridLineStyle = ControlGridLineStyles.VerticalGridLines;
			this.GridBorderStyle = ControlGridBorderStyles.FullBorder;

			// Paint redraws the grid lines; SizeChanged runs a full refresh that re-places the
			// cells.
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ControlGrid_Paint);
			this.SizeChanged += new EventHandler(this.ControlGrid_SizeChanged);
			this.MoveFocusKeysModifier = SwapKeys.Control;
			this.SwapKeysModifier = SwapKeys.Alt;
			this.SwapColumnsEnabled = false;
			this.SwapRowsEnabled = true;
			this.TabKeyEnabled = false;
        }

		private void ControlGrid_Paint(object sender, PaintEventArgs e)
		{
			PaintGridLines();
            left_line.Invalidate(true);
        }

		/// <summary>
		/// Finds the sender's row and column by scanning every cell in row-major order; a sender in
		/// row 2, column 1 gives row_index 2 and column_index 1.
		/// </summary>
		private void ControlGrid_GotFocus(object sender, EventArgs e)
		{
			if (focused)
			{
				focused = false;
				return;
			}

			int row_index = 0;
			int column_index = 0;
			bool found = false;

			foreach (ControlGridRowItem row in rows)
			{
				column_index = 0;
				foreach (Control item in row)
				{
					if (sender == item) { found = true; break; }
					column_index++;
				}
				if (found) break;
				row_index++;
			}
			// A sender that is not a cell fails the range check below, so the current position is
			// reset to -1 and no event is raised.
			if (!found) row_index = -1;

			if (row_index < 0 || row_index >= this.rows.Count || column_index < 0 || column_index >= this.columns.Count)
			{
				current_row = -1;
				current_column = -1;
				return;
			}

			current_row = row_index;
			current_column = column_index;

			// While suspended, the new position is recorded but the view does not scroll and
			// SelectionChanged is not raised.
			if (IsSuspended) return;
			ShowControl(current_row, current_column);
			SelectionChanged?.Invoke(sender, e);
		}
		private void ControlGrid_KeyPress(object sender, KeyPressEventArgs e)
		{
			// The flag applies to a single key press, so it is cleared as soon as it has been
			// copied.
			e.Handled = key_event_handled;
			key_event_handled = false;
		}
		/// <summary>
		/// Setting IsInputKey makes the key reach the cell's KeyDown rather than being taken by the
		/// form for dialog navigation: Tab only when TabKeyEnabled, arrows only together with one
		/// of the two modifiers.
		/// </summary>
		private void ControlGrid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (TabKeyEnabled && e.KeyCode == Keys.Tab)
			{
				e.IsInputKey = true;
				return;
			}

			// A modifier of Keys.None never matches, so plain arrow keys keep their usual meaning
			// inside the cell.
			if (e.Modifiers != Keys.None && (e.Modifiers == (Keys)this.MoveFocusKeysModifier || e.Modifiers == (Keys)this.SwapKeysModifier))
			{
				Keys key_code = e.KeyCode;

				switch (key_code)
				{
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					e.IsInputKey = true;
					break;
				}
			}
		}

		private void ControlGrid_KeyDown(object sender, KeyEventArgs e)
		{
			// Checks run in a fixed order: handled flag, Tab, Apps, move-focus arrows, swap
			// arrows.
			if (key_event_handled || e.Handled) { e.Handled = true; return; }

			if (this.TabKeyEnabled && e.KeyCode == Keys.Tab)
			{
				// Tab steps one cell forward and Shift+Tab one back, wrapping through Focus(int);
				// Tab with any other modifier is still consumed.
				if (e.Modifiers == Keys.None) Focus(1);
				if (e.Modifiers == Keys.Shift) Focus(-1);
				e.Handled = true;
				return;
			}
			//context menu
			if (e.Modifiers == Keys.None && e.KeyCode == Keys.Apps)
			{
				// The current cell is looked up through current_row and current_column, and its
				// own menu is swapped for the empty one so only ItemsContextMenu opens.
				if (this.ItemsContextMenu != null)
				{
					var selected = this[current_row, current_column] as Control;
					if (selected.ContextMenuStrip != this.empty_context_menu) selected.ContextMenuStrip = this.empty_context_menu;

					// Cells are children of the grid, so their bounds are already in grid
					// coordinates; a cell at (120, 50) with height 25 opens the menu at (130, 75).
					var point = new Point(selected.Left + 10, selected.Top + selected.Height);
					ItemsContextMenu.Show(this, point);
				}
				e.Handled = true;
				return;
			}


			// SetFocus ignores targets outside the grid, so at an edge focus stays put; the return
			// means swap keys are never reached when both modifiers are the same.
			if (e.Modifiers == (Keys)MoveFocusKeysModifier)
			{
				switch (e.KeyCode)
				{
				case Keys.Up:	
					SetFocus(current_row - 1, current_column); e.Handled = true;
					break;
				case Keys.Down:
					SetFocus(current_row + 1, current_column); e.Handled = true;
					break;
				case Keys.Left:
					SetFocus(current_row, current_column - 1); e.Handled = true;
					break;
				case Keys.Right:
					SetFocus(current_row, current_column + 1); e.Handled = true;
					break;
				}
				return;
			}
			if (e.Modifiers == (Keys)SwapKeysModifier)
				switch ((int)e.KeyCode & 0xff)
			{
				case 38: MoveRow(current_row, true); e.Handled = true; break;
				case 40: MoveRow(current_row, false); e.Handled = true; break;
				case 37: MoveColumn(current_column, true); e.Handled = true; break;
				case 39: MoveColumn(current_column, false); e.Handled = true; break;
			}
		}
		private void ControlGrid_MouseDown(object sender, MouseEventArgs e)
		{
			// Focuses the clicked cell first, then turns the click point from cell into grid
			// coordinates; a click at (5, 8) in a cell at (100, 50) opens the menu at (105, 58).
			if (e.Button == MouseButtons.Right && ItemsContextMenu != null)
			{
				var ctl = sender as Control;
				if (ctl.ContextMenuStrip != empty_context_menu) ctl.ContextMenuStrip = empty_context_menu;
				ctl.Focus();
				var point = e.Location;
				point += new Size(ctl.Left, ctl.Top);
				ItemsContextMenu.Show(this, point);
			}
		}
		private void ControlGrid_MouseUp(object sender, MouseEventArgs e)
		{
		}
		private void ControlGrid_SizeChanged(object sender, EventArgs e)
		{
			// ResumeLayout here is this class's public method, which calls Refresh again unless
			// IsSuspended.
			SuspendLayout();
			this.Refresh();
			ResumeLayout();
		}
		/// <summary>
		/// Sum of column widths, for example 100 + 150 = 250.
		/// </summary>
		internal int GridWidth()
		{
			this.grid_total_width = 0;
			for (int index = 0; index < columns.Count; index++)
				grid_total_width += columns[index].Width;
			return grid_total_width;
		}

		internal int GridHeight()
		{
			// No rows gives 0 without touching grid_total_height.
			if (this.RowCount == 0) return 0;
			int index;
			int total = 0;
			for (index = 0; index < rows.Count; index++)
				total += rows[index].Height;
			grid_total_height = total;
			return (total);
		}

		/// <summary>
		/// Total column width minus VisibleWidth; with 250 px of columns, Width 200 and
		/// PaddingWidth 3 this is 53, and it is negative when everything fits.
		/// </summary>
		internal int HidedWidth()
		{
			this.grid_total_width = 0;
			for (int index = 0; index < columns.Count; index++)
				grid_total_width += columns[index].Width;
			return grid_total_width - VisibleWidth();
		}
		internal int VisibleWidth()
		{
			return (Width - PaddingWidth);
		}

		/// <summary>
		/// Same as HidedWidth but for row heights against VisibleHeight.
		/// </summary>
		internal int HidedHeight()
		{
			int index;
			this.grid_total_height = 0;
			for (index = 0; index < rows.Count; index++)
				grid_total_height += rows[index].Height;
			return grid_total_height - VisibleHeight();
		}

		internal int VisibleHeight()
		{
			return (Height - PaddingHeight);
		}

		private Control GetFocusedControl()
		{
			foreach (ControlGridRowItem row in this.rows)
			{
				foreach (Control item in row)
				{
					if (item.Focused) return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Does nothing when Ctrl is not one of the cells.
		/// </summary>
		private void SetFocusedControl(Control Ctrl)
		{
			foreach (ControlGridRowItem row in this.rows)
			{
				foreach (Control item in row)
				{
					if (item == Ctrl) { item.Focus(); return; }
				}
			}

		}

		/// <summary>
		/// Scrolls so the given cell lies inside the view: x is the column's left edge and test the
		/// current scroll distance. With columns 100, 150, 200, Width 300 and padding 3 the view is
		/// 297; for column 2, x is 250 and overflow is 250 + 200 - 297 = 153, so HOffset 0 becomes
		/// -153.
		/// </summary>
		private void ShowControl(int Row, int Column)
		{
			bool hv_shifted = false;
			int index;

			int visible_width = Width - PaddingWidth;
			int visible_height = Height - PaddingHeight;

			int x = 0;

			for (index = 0; index < Column; index++)
				x += columns[index].Width;

			// A cell at least as wide as the view is aligned to its left edge and refreshed at
			// once; vertical scrolling is skipped in that case.
			if (this[Row, Column].Width >= visible_width)
			{
				HOffset = -x;
				if (!IsSuspended) Refresh();
				return;
			}

			int test = -HOffset;
			if (test > x)
			{
				HOffset = -x;
				hv_shifted = true;
			}

			int overflow = x + columns[Column].Width - visible_width;
			// The cell is narrower than the view here, so overflow is below x and at most one of
			// the two horizontal checks changes HOffset.
			if (test < overflow)
			{
				HOffset = -overflow;
				hv_shifted = true;
			}


			int y = 0;

			for (index = 0; index < Row; index++)
				y += rows[index].Height;

			test = -VOffset;
			if (test > y)
			{
				VOffset = -y;
				hv_shifted = true;
			}

			// Rows have no height check, so for a row taller than the view both tests can fire and
			// bottom alignment wins.
			overflow = y + rows[Row].Height - visible_height;
			if (test < overflow)
			{
				VOffset = -overflow;
				hv_shifted = true;
			}


			// Repaints only when an offset changed and IsActive is true.
			if ((hv_shifted)&& IsActive)
			{
				Refresh(); // does not slows down the UI, faster then placing and repainting individually

				if (this.Parent.GetType() == typeof(TableGrid))
				{
					(this.Parent as TableGrid).RowChange();
					(this.Parent as TableGrid).ColumnChange();
				}
			}
		}

		/// <summary>
		/// Steps through cells in row-major order by Relative, wrapping at row ends and at the grid
		/// ends and skipping null cells; with 3 columns, (0, 2) plus 1 gives (1, 0), and the last
		/// cell wraps to (0, 0).
		/// </summary>
		private void Focus(int Relative)
		{
			Control item = null;

			do
			{
				current_column += Relative;
				if (current_column < 0) { current_column = this.ColumnCount - 1; current_row += Relative; if (current_row < 0) current_row = this.RowCount - 1; }
				if (current_column >= this.ColumnCount) { current_column = 0; current_row += Relative; if (current_row >= this.RowCount) current_row = 0; }
				item = this[current_row, current_column];
			} while (item == null); // find next not null item

			if (current_row < 0 || current_row >= this.RowCount || current_column < 0 || current_column >= this.ColumnCount)
				return;

			if (item != null)
			{
				focused = true;
				item.Focus();
			}
		}
		/// <summary>
		/// The indices are stored before focusing, so the GotFocus handler that follows finds the
		/// same position.
		/// </summary>
		protected void SetFocus(int Row, int Column)
		{
			if (Row < 0 || Row >= this.RowCount || Column < 0 || Column >= this.ColumnCount)
				return;
			current_row = Row;
			current_column = Column;

			var target = this[current_row, current_column];
			if (target != null) target.Focus();
		}
		/// <summary>
		/// Swaps the row with its neighbour below, or with the one above when Up is true; Row 3
		/// with Up swaps rows 2 and 3 and makes current_row 2, and the first or last row cannot
		/// move out of the grid.
		/// </summary>
		internal void MoveRow(int Row, bool Up)
		{
			if (!SwapRowsEnabled) return;
			if (Up) Row--;
			if (Row < 0 || (Row + 1 >= this.RowCount)) return; //can not move
			SuspendLayout();
			ControlGridRowItem row = rows[Row + 1];
			rows[Row + 1] = rows[Row];
			rows[Row] = row;
			ResumeLayout();
			if (Up) current_row--; else current_row++;
		}
		/// <summary>
		/// Swaps each row's pair of cells through the indexer setter, which rewires their events,
		/// and renumbers TabIndex in row-major order; a TableGrid parent gets the left index of the
		/// pair.
		/// </summary>
		internal void MoveColumn(int Column, bool Left)
		{
			if (!SwapColumnsEnabled) return;
			int index;
			int column = Column;
			if (Left) column--;
			if (column < 0 || (column + 1 >= columns.Count)) return;
			SuspendLayout();
			for (index = 0; index < this.RowCount; index++)
			{
				Control item1 = this[index, column + 1];
				Control item = this[index, column];
				this[index, column + 1] = item;
				this[index, column] = item1;
 				item.TabIndex = index * columns.Count + column;
				item1.TabIndex = index * columns.Count + column + 1;
			}
			ResumeLayout();
			if (Parent is TableGrid) (Parent as TableGrid).ColumnMoved(this, column);
			if (Left) current_column--; else current_column++;
		}

		public xList<Control> this[int Row]
		{
			get
			{
				return rows[Row];
			}
		}

		/// <summary>
		/// Returns dynamic, so member access on a cell is bound at run time.
		/// </summary>
		public dynamic this[int Row, int Column]
		{
			get
			{
				return rows[Row][Column];
			}
			set
			{
				// Event handlers are removed before they are added, so assigning the same control
				// twice leaves each handler attached once; TabIndex is row-major, so row 2, column
				// 1 of 4 columns gets 9.
				if (value != null)
				{
					Control item = (Control)value;
					// A cell made by CreateControl is wired already; it is unhooked first so that
					// each handler runs once.
					item.KeyPress -= new KeyPressEventHandler(this.ControlGrid_KeyPress);
					item.KeyPress += new KeyPressEventHandler(this.ControlGrid_KeyPress);
					item.KeyDown -= new KeyEventHandler(this.ControlGrid_KeyDown);
					item.KeyDown += new KeyEventHandler(this.ControlGrid_KeyDown);
					item.PreviewKeyDown -= new PreviewKeyDownEventHandler(this.ControlGrid_PreviewKeyDown);
					item.PreviewKeyDown += new PreviewKeyDownEventHandler(this.ControlGrid_PreviewKeyDown);
					item.GotFocus -= new EventHandler(this.ControlGrid_GotFocus);
					item.GotFocus += new EventHandler(this.ControlGrid_GotFocus);
					if (item is ValueInterface)
					{
						(item as ValueInterface).ValueChanged -= this.ControlGrid_ValueChanged;
						(item as ValueInterface).ValueChanged += this.ControlGrid_ValueChanged;
					}
					item.Margin = new Padding(0);
					item.Padding = item.Margin;
					item.TabIndex = Row * columns.Count + Column;
					ControlGridRowItem row = rows[Row];
					row[Column] = value;
					if (IsActive) PlaceGridControl(Row, Column, item);
				}
				else
				{
					Control item = this[Row,Column];
					if (Controls.Contains(item)) Controls.Remove(item);
				}
			}
		}
		
		/// <summary>
		/// The Point carries the row in X and the column in Y, and (-1, -1) when the control is not
		/// a cell.
		/// </summary>
		public Point GetRowAndColumn(Control Control)
		{
			for (int row_index = 0; row_index < RowCount; row_index++)
			{
				var row_item = rows[row_index];
				for (int column_index = 0; column_index < ColumnCount; column_index++)
				{
					if (row_item[column_index] == Control) return new Point(row_index, column_index);
				}
			}
			return new Point(-1, -1);
		}

		/// <summary>
		/// Both methods need the cell to implement ValueInterface.
		/// </summary>
		public object GetValue(int Row, int Column) { return (this[Row, Column] as ValueInterface).Value; }
		public void SetValue(int Row, int Column, object Value) { (this[Row,Column] as ValueInterface).Value = Value; }
		public System.Type ValueType { get { return typeof(Control); } }

		private void ControlGrid_ValueChanged(object sender, EventArgs e) { if (this.ValueChanged != null) this.ValueChanged(sender, e); }

		/// <summary>
		/// Calls base.ResumeLayout(true), then does a full refresh unless IsSuspended is true.
		/// </summary>
		public void ResumeLayout()
		{
			base.ResumeLayout(true);
			if (IsSuspended) return;
			Refresh();
		}

		/// <summary>
		/// Hides Control.Refresh inside this class: repaints, re-places every cell, redraws the
		/// lines and tells a TableGrid parent that rows and columns changed.
		/// </summary>
		private void Refresh()
		{
			base.Refresh();
			PlaceAllGridControls();
			PaintGridLines();
			if (Parent != null && Parent.GetType() == typeof(TableGrid)) 
			{
				(Parent as TableGrid).RowChange();
				(Parent as TableGrid).ColumnChange();
			}
		}

		/// <summary>
		/// Cells get the column width minus PaddingWidth on both sides, so a 120 px column gives
		/// 114 px controls.
		/// </summary>
		public void ResizeColumn(int Index, int Width)
		{
			columns[Index].Width = Width;
			int index, width = columns[Index].Width - PaddingWidth - PaddingWidth;

			SuspendLayout();
			for (index = 0; index < this.RowCount; index++)
			{
				Control item =this[index, Index];
				if (ObjectTypes.IsNotNull(item)) item.Width = width;
			}
			if (IsActive) PlaceAllGridControls();
			ControlGrid_SizeChanged(null, null);

			ResumeLayout();
		}

		/// <summary>
		/// Takes a cell out of Controls when its rectangle lies well above or below the client
		/// area, allowing one rectangle height of margin; with Height 400 and rows of 25, a Top
		/// above 425 removes it. Otherwise it moves and sizes the cell, less twice the padding, and
		/// adds it back.
		/// </summary>
		private void DecideVisibility(Rectangle Rect, Control Item)
		{
			if (Item == null) return;

			int height = Rect.Height;
			if (Rect.Top + Item.Height + height < 0 || Rect.Top - height > this.Height)
			{
				if (Controls.Contains(Item)) Controls.Remove(Item);
			}
			else
			{
				Item.Location = Rect.Location;
				Item.Size = new Size(Rect.Size.Width - 2 * PaddingWidth, Rect.Size.Height - 2 * PaddingHeight);
				if (!Controls.Contains(Item)) Controls.Add(Item);
			}

		}

		/// <summary>
		/// Places one cell by adding up the widths of the columns and the heights of the rows
		/// before it, then applying the scroll offsets.
		/// </summary>
		private void PlaceGridControl(int Row, int Column, Control Item)
		{
			int row, index;
			Rectangle rect;

			int x = 0;

			for (index = 0; index < Column; index++)
				x += columns[index].Width;

			row = 0;
			for (index = 0; index < Row; index++)
				row += rows[index].Height;

			rect = new Rectangle(x + HOffset, row + VOffset, columns[Column].Width, rows[Row].Height);
			DecideVisibility(rect, Item);
		}

		/// <summary>
		/// Places every cell of one row; AddRow(int) uses this so the other rows are not re-placed.
		/// </summary>
		private void PlaceRowGridControls(int Row)
		{
			int index;
			int row = 0;

			for (index = 0; index < Row; index++)
				row += rows[index].Height;

			int x = 0;

			for (index = 0; index < columns.Count; index++)
			{
				Control item = this[Row, index];
				Rectangle rect = new Rectangle(x + HOffset, row + VOffset, columns[index].Width, rows[Row].Height);
				DecideVisibility(rect, item);
				x += columns[index].Width;
			}
		}

		/// <summary>
		/// Walks rows then columns, with y starting at PaddingHeight and x at PaddingWidth; with
		/// padding 3 and columns 100 and 150 the cells start at x 3 and 103 plus HOffset. TabIndex
		/// is renumbered on the way.
		/// </summary>
		private void PlaceAllGridControls()
		{
			int row, column;
			int y = PaddingHeight;
			Control item;
			int h;
			Rectangle rect;
			rect = new Rectangle();
			for (row = 0; row < rows.Count; row++)
			{
				rect.Y = y + VOffset;
				rect.Height = rows[row].Height;
				h = PaddingWidth;
				for (column = 0; column < columns.Count; column++)
				{
					item = this[row, column];
					item.TabIndex = row * columns.Count + column;
					rect.X = h + HOffset;
					rect.Width = columns[column].Width;

					DecideVisibility(rect, item);
					h += columns[column].Width;
				}
				y += rows[row].Height;
			}
		}

		/// <summary>
		/// Draws straight onto the control through CreateGraphics, first filling the background.
		/// Vertical lines go at each column's right edge shifted by HOffset, and horizontal ones at
		/// each row's top edge shifted by VOffset, only when strictly inside the client area; with
		/// HOffset -50 and columns 100 and 150 the lines are at 50 and 200. The border flags switch
		/// the four LineControls on or off.
		/// </summary>
		private void PaintGridLines()
		{
			int col, pos, x1, x2, y1, y2;
			Graphics graphics = this.CreateGraphics();
			System.Drawing.Brush b = new System.Drawing.SolidBrush(this.BackColor);
			graphics.FillRectangle(b, 0, 0, Width, Height);
			b.Dispose();
			b = new System.Drawing.SolidBrush(ColorsConst.GridLineColor);
			Pen pen = new Pen(b, 1.0f);
			
			if ((GridLineStyle & ControlGridLineStyles.VerticalGridLines) != 0)
			{
				pos = HOffset;
				y1 = 0;
				y2 = Height;

				for (col = 0; col < ColumnCount; col++)
				{
					pos += columns[col].Width;
					x1 = pos;

					if (pos > 0 && pos < Width)
						graphics.DrawLine(pen, x1, y1, x1, y2);
				}
			}

			if ((GridLineStyle & ControlGridLineStyles.HorizontalGridLines) != 0)
			{
				pos = 0;
				x2 = Width;

				y1 = VOffset;
				for (col = 0; col < RowCount; col++)
				{
					y2 = y1;
					if (y1 > 0 && y1 < Height)
						graphics.DrawLine(pen, pos, y1, x2, y2);

					y1 += rows[col].Height;
				}
			}
            //border lines
            pen.Dispose();
            pen = new Pen(ColorsConst.GridLineColor, 1.0f);
            top_line.Visible = (GridBorderStyle & ControlGridBorderStyles.TopBorder) != 0;
            bottom_line.Visible = (GridBorderStyle & ControlGridBorderStyles.BottomBorder) != 0;
            left_line.Visible = (GridBorderStyle & ControlGridBorderStyles.LeftBorder) != 0;
            right_line.Visible = (GridBorderStyle & ControlGridBorderStyles.RightBorder) != 0;
            pen.Dispose();
            b.Dispose();
            graphics.Dispose();
        }

        /// <summary>
        /// Builds a cell of the column's ItemType and wires its key, mouse, focus and value events
        /// to this grid. A 25 px row limits the control's height to 21, and a column's own
        /// ValueChanged handler needs the control to implement ValueInterface.
        /// </summary>
        internal Control CreateControl(int ColumnIndex, ControlGridRowItem Row)
        {
			Control item;
			item = (Control)Creator.Create(columns[ColumnIndex].ItemType);
			item.KeyPress += new KeyPressEventHandler(this.ControlGrid_KeyPress);
			item.KeyDown += new KeyEventHandler(this.ControlGrid_KeyDown);
			item.PreviewKeyDown += new PreviewKeyDownEventHandler(this.ControlGrid_PreviewKeyDown);
			item.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ControlGrid_MouseDown);
			item.GotFocus += new EventHandler(this.ControlGrid_GotFocus);
			if (item is ValueInterface) (item as ValueInterface).ValueChanged += this.ControlGrid_ValueChanged;
			if (item is LanguageInterface) (item as LanguageInterface).LanguagePaint(null);
			item.Width = columns[ColumnIndex].Width;
			if (item.Height > Row.Height - 4) item.Height = Row.Height - 4;
			item.Enabled = columns[ColumnIndex].Enabled;
			if (item is StyleInterface) (item as StyleInterface).ReadOnly = columns[ColumnIndex].ReadOnly; //property not method
			if (columns[ColumnIndex].EventHandlerValueChanged != null)
				(item as ValueInterface).ValueChanged += columns[ColumnIndex].EventHandlerValueChanged;
			if (item is StyleInterface) (item as StyleInterface).BorderStyle = BorderStyle.None;
			if (item is StyleInterface) (item as StyleInterface).BorderStyle = BorderStyle.FixedSingle;

			return item;
		}
		/// <summary>
		/// Creates one control per column; the row keeps the given height.
		/// </summary>
		private ControlGridRowItem CreateRow(int Height)
		{
			int index;
			ControlGridRowItem row = new ControlGridRowItem(Height);
			for (index = 0; index < columns.Count; index++) row[index] = CreateControl(index, row);
			return row;
		}

		/// <summary>
		/// The index is clamped to 0..RowCount, so -5 becomes 0 and 99 with 4 rows becomes 4; cells
		/// are not placed here.
		/// </summary>
		public xList<Control> InsertRow(int Index)
		{
			Index = Numeric.MinMax<int>(Index, 0, RowCount);
			ControlGridRowItem row = CreateRow(25);
			rows.Insert(Index, row);
			return row;
		}
		/// <summary>
		/// RowIndex is not clamped; each cell goes through the indexer to be wired and placed, and
		/// is then given the field of Value named after its column.
		/// </summary>
		public void InsertRow<T>(int RowIndex, T Value)
		{
			SuspendLayout();
			int index;
			ControlGridRowItem row = CreateRow(25);
			rows.Insert(RowIndex, row);
			for (index = 0; index < columns.Count; index++)
			{
				this[RowIndex, index] = row[index];
				object obj = Fields.GetFieldValue(Value, columns[index].Name);
				this.SetValue(RowIndex, index, obj);
			}
			ResumeLayout();
		}
		public int AddRow() { return AddRow(25); }// could be overloaded to set the height when more complex cell content is required then basic controls height
		/// <summary>
		/// Returns the new row's index and places only that row when IsActive is true.
		/// </summary>
		public int AddRow(int Height)
		{
			SuspendLayout();
			int index;
			ControlGridRowItem row = CreateRow(Height);
			index = RowCount;
			rows.Add(row);
			ResumeLayout();
			if (IsActive) PlaceRowGridControls(index);
			return RowCount - 1;
		}
		/// <summary>
		/// Keeps Value in the row's Tag and returns RowCount, which is one more than the new row's
		/// index, unlike AddRow(int).
		/// </summary>
		public int AddRow<T>(T Value, int Height)
		{
			SuspendLayout();
			int index, c_index;
			ControlGridRowItem r_items = CreateRow(Height) as ControlGridRowItem;
			c_index = RowCount;
			rows.Add(r_items);
			for (index = 0; index < columns.Count; index++)
			{
				this[c_index, index] = r_items[index];
				if (this[c_index, index] is ValueInterface)
				{
					// try to set vakue by ValueInterface - this allows to eliminate dirty Fields.GetFieldValue hack
					(this[c_index, index] as ValueInterface).Value = Value;
				}
				else
				{
					// use dirty hack if control doesn't implement ValueInterface
					object obj = Fields.GetFieldValue(Value, columns[index].Name);
					this.SetValue(c_index, index, obj);
				}
			}
			rows[c_index].Tag = Value;
			ResumeLayout();
			if (IsActive) this.Refresh();
			return RowCount;
		}
		/// <summary>
		/// Returns the row count after every value has been added.
		/// </summary>
		public int AddRows<T>(List<T> Values, int Height)
		{
			SuspendLayout();
			foreach (T item in Values) AddRow(item, Height);
			ResumeLayout();
			Refresh();
			return this.RowCount;
		}
		/// <summary>
		/// Takes the row's controls out of Controls, then the row itself. If the removed row was
		/// the last one and was current, focus moves to the new last row; for example, with 5 rows
		/// and current row 4, removing row 4 focuses row 3. Otherwise the same index, now the next
		/// row, is focused again.
		/// </summary>
		public void RemoveRow(int Row)
		{
			if (this.RowCount == 0) return;
			SuspendLayout();

			foreach (Control item in this[Row])
			{
				if (item != null) this.Controls.Remove(item);
			}
			rows.RemoveAt(Row);
			if (this.RowCount > 0 && this.CurrentRow == this.RowCount)
			{
				SetFocus(this.RowCount - 1, this.CurrentColumn);
			}
			else
			{
				SetFocus(this.CurrentRow, this.CurrentColumn);
			}
			ResumeLayout();
		}

		/// <summary>
		/// Removes row 0 until none are left, so each removal goes through RemoveRow's focus
		/// handling.
		/// </summary>
		public void ClearRows()
		{
			SuspendLayout();
			while (RowCount > 0)
			{
				RemoveRow(0);
			}
			ResumeLayout();
		}

		public void Clear() { ClearRows(); }

		public void InsertColumn(int Index, ControlGridColumnItem ColumnItem)
		{
			if (this.FixColumns) return;
			SuspendLayout();
			columns.Insert(Index, ColumnItem);
			int index;
			foreach (ControlGridRowItem row_items in rows)
			{
				// The cells from Index on move one place right; columns already holds the new item,
				// so the old last cell is at Count - 2.
				for (index = columns.Count - 2; index >= Index; index--)
				{
					// With three old cells and Index 1, the loop copies cell 2 to 3, then 1 to 2,
					// leaving slot 1 for the new control.
					row_items[index + 1] = row_items[index];
				}
				row_items[Index] = CreateControl(Index, row_items);
			}
			ResumeLayout();
		}
		public void AddColumn(ControlGridColumnItem ColumnItem)
		{
			InsertColumn(columns.Count, ColumnItem);
		}
		/// <summary>
		/// Each row's cell at Index leaves Controls and its row, then the column definition is
		/// removed. A current column at or right of Index shifts one left, and removing the last
		/// column clears all rows.
		/// </summary>
		public void RemoveColumn(int Index)
		{
			Control ctrl;
			foreach (ControlGridRowItem item in rows)
			{
				ctrl = item[Index];
				if (ctrl != null && this.Controls.Contains(ctrl)) this.Controls.Remove(ctrl);
				item.RemoveAt(Index);
			}
			columns.RemoveAt(Index);
			if (current_column >= Index)
			{
				current_column--; SetFocus(current_row, current_column);
			}
			if (ColumnCount == 0) ClearRows();
		}
		/// <summary>
		/// Removes column 0 until none are left, which also clears the rows once the last column
		/// goes.
		/// </summary>
		public void ClearColumns()
		{
			SuspendLayout();
			while (ColumnCount > 0)
			{
				RemoveColumn(0);
			}
			ResumeLayout();
		}

	}
}
