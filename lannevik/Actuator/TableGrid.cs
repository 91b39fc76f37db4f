using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using lannevik.Basic;
using lannevik.Interface;
using lannevik.Keyboard;
using lannevik.Types;

namespace lannevik.Actuator
{
	/// <summary>
	/// A table: a ControlGrid of cells under a one-row ControlGrid of column headers, with scroll
	/// bars. Both grids hold the same column items, so a header is as wide as its column and
	/// scrolls with it.
	/// </summary>
	[Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
	public class TableGrid : UserControl
	{
		private ControlGrid header = new ControlGrid("Header");
		private ControlGrid grid = new ControlGrid("Grid");
		private HScrollBar hscroll = new HScrollBar();
		private VScrollBar vscroll = new VScrollBar();

		public TableGrid()
		{
			header.Dock = DockStyle.Top;
			header.Height = ControlGridRowItem.DefaultHeight + header.PaddingHeight;
			header.SwapRowsEnabled = false;
			grid.Dock = DockStyle.Fill;
			vscroll.Dock = DockStyle.Right;
			hscroll.Dock = DockStyle.Bottom;
			hscroll.SmallChange = vscroll.SmallChange = 10;

			// Docked in reverse order of adding: the scroll bars take the edges first.
			Controls.Add(grid);
			Controls.Add(header);
			Controls.Add(hscroll);
			Controls.Add(vscroll);

			hscroll.Scroll += (sender, e) => { grid.HOffset = -hscroll.Value; grid.ResumeLayout(); };
			vscroll.Scroll += (sender, e) => { grid.VOffset = -vscroll.Value; grid.ResumeLayout(); };
			grid.ValueChanged += (sender, e) =>
			{
				ValueChanged?.Invoke(sender, e);
				EventHandlerInstance?.Invoke(sender, e);
			};
		}

		/// <summary>
		/// Raised with the cell as sender when a cell's value changes.
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// A handler called, like ValueChanged, for every changed cell.
		/// </summary>
		[DefaultValue(null)]
		public EventHandler EventHandlerInstance { get; set; }

		[DefaultValue(null)]
		public string LanguagePrefix { get; set; }

		[DefaultValue(null)]
		public ContextMenuStrip ItemsContextMenu
		{
			get { return grid.ItemsContextMenu; }
			set { grid.ItemsContextMenu = value; }
		}

		public SwapKeys MoveFocusKeysModifier
		{
			get { return grid.MoveFocusKeysModifier; }
			set { grid.MoveFocusKeysModifier = header.MoveFocusKeysModifier = value; }
		}

		public SwapKeys SwapKeysModifier
		{
			get { return grid.SwapKeysModifier; }
			set { grid.SwapKeysModifier = header.SwapKeysModifier = value; }
		}

		[DefaultValue(false)]
		public bool SwapColumnsEnabled
		{
			get { return grid.SwapColumnsEnabled; }
			set { grid.SwapColumnsEnabled = value; }
		}

		[DefaultValue(true)]
		public bool SwapRowsEnabled
		{
			get { return grid.SwapRowsEnabled; }
			set { grid.SwapRowsEnabled = value; }
		}

		[DefaultValue(false)]
		public bool TabKeyEnabled
		{
			get { return grid.TabKeyEnabled; }
			set { grid.TabKeyEnabled = header.TabKeyEnabled = value; }
		}

		public int RowCount { get { return grid.RowCount; } }
		public int ColumnCount { get { return grid.ColumnCount; } }

		public int CurrentRow
		{
			get { return grid.CurrentRow; }
			set { grid.CurrentRow = value; }
		}

		public int CurrentColumn
		{
			get { return grid.CurrentColumn; }
			set { grid.CurrentColumn = value; }
		}

		[Browsable(false)]
		public xList<ControlGridColumnItem> ColumnItems { get { return grid.Columns; } }

		/// <summary>
		/// The cell control; null outside the table.
		/// </summary>
		public Control this[int Row, int Column]
		{
			get
			{
				if (Row < 0 || Row >= RowCount || Column < 0 || Column >= ColumnCount)
				{
					return null;
				}
				return grid[Row, Column];
			}
		}

		/// <summary>
		/// The header cell control of a column; null outside the table.
		/// </summary>
		public Control GetHeader(int Column)
		{
			if (header.RowCount == 0 || Column < 0 || Column >= header.ColumnCount)
			{
				return null;
			}
			return header[0, Column];
		}

		/// <summary>
		/// The current cell, or none.
		/// </summary>
		[Browsable(false)]
		public List<Control> SelectedCells
		{
			get
			{
				var cells = new List<Control>();
				var cell = this[CurrentRow, CurrentColumn];
				if (cell != null)
				{
					cells.Add(cell);
				}
				return cells;
			}
		}

		public void AddColumn(ControlGridColumnItem ColumnItem, string Header)
		{
			InsertColumn(ColumnCount, ColumnItem, Header);
		}

		/// <summary>
		/// Index is clamped to 0..ColumnCount, so the -1 of "no current column" inserts in front.
		/// </summary>
		public void InsertColumn(int Index, ControlGridColumnItem ColumnItem, string Header)
		{
			Index = Numeric.MinMax<int>(Index, 0, ColumnCount);
			grid.InsertColumn(Index, ColumnItem);
			header.InsertColumn(Index, ColumnItem);
			if (header.RowCount == 0)
			{
				header.AddRow();
			}
			var cell = header[0, Index] as Control;
			if (cell is ValueInterface)
			{
				(cell as ValueInterface).Value = Header;
			}
			else if (cell != null)
			{
				cell.Text = Header;
			}
			header.ResumeLayout();
		}

		/// <summary>
		/// An index outside the table is ignored. The last column takes the rows with it.
		/// </summary>
		public void RemoveColumn(int Index)
		{
			if (Index < 0 || Index >= ColumnCount)
			{
				return;
			}
			grid.RemoveColumn(Index);
			header.RemoveColumn(Index);
			grid.ResumeLayout();
			header.ResumeLayout();
		}

		public void ClearColumns()
		{
			grid.ClearColumns();
			header.ClearColumns();
		}

		public int AddRow()
		{
			return grid.AddRow();
		}

		/// <summary>
		/// Index is clamped to 0..RowCount.
		/// </summary>
		public void InsertRow(int Index)
		{
			grid.InsertRow(Index);
			grid.ResumeLayout();
		}

		/// <summary>
		/// An index outside the table is ignored.
		/// </summary>
		public void RemoveRow(int Index)
		{
			if (Index < 0 || Index >= RowCount)
			{
				return;
			}
			grid.RemoveRow(Index);
		}

		public void ClearRows()
		{
			grid.ClearRows();
		}

		/// <summary>
		/// Moves the current row one up or down, as Alt+Up and Alt+Down in a cell do.
		/// </summary>
		public void MoveRow(bool Up)
		{
			grid.MoveRow(grid.CurrentRow, Up);
		}

		/// <summary>
		/// Moves the current column one left or right with its header, as Alt+Left and Alt+Right in
		/// a cell do.
		/// </summary>
		public void MoveColumn(bool Left)
		{
			grid.MoveColumn(grid.CurrentColumn, Left);
		}

		/// <summary>
		/// Called by the cell grid after it scrolled or changed its rows: the vertical bar follows.
		/// </summary>
		public void RowChange()
		{
			vscroll.LargeChange = Math.Max(1, grid.VisibleHeight());
			int hidden = Math.Max(0, grid.HidedHeight());
			vscroll.Maximum = hidden + vscroll.LargeChange - 1;
			vscroll.Value = Numeric.MinMax<int>(-grid.VOffset, 0, hidden);
		}

		/// <summary>
		/// Called by the grids after they scrolled or changed their columns: the horizontal bar and
		/// the headers follow the cells.
		/// </summary>
		public void ColumnChange()
		{
			hscroll.LargeChange = Math.Max(1, grid.VisibleWidth());
			int hidden = Math.Max(0, grid.HidedWidth());
			hscroll.Maximum = hidden + hscroll.LargeChange - 1;
			hscroll.Value = Numeric.MinMax<int>(-grid.HOffset, 0, hidden);
			if (header.HOffset != grid.HOffset)
			{
				header.HOffset = grid.HOffset;
				header.ResumeLayout();
			}
		}

		/// <summary>
		/// The cells of Column and Column + 1 were swapped in the cell grid: the headers swap too.
		/// </summary>
		internal void ColumnMoved(ControlGrid Source, int Column)
		{
			if (Source != grid || header.RowCount == 0)
			{
				return;
			}
			Control left = header[0, Column];
			header[0, Column] = header[0, Column + 1];
			header[0, Column + 1] = left;
			header.ResumeLayout();
		}
	}
}
