/*
 * Keeps two grids in step: the Lines grid holds the table, and the Data grid shows one Lines row
 * turned on its side, with one Data row for each Lines column. Data row i therefore maps to Lines
 * column i. Handlers copy edits both ways and update the status strip, the zoom editor and the
 * highlight for whichever grid is active. The shared counter globals.in_event stops a change made
 * by one handler from setting off the others.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using lannevik.Actuator;

namespace CSVEditor
{
	public partial class Main : Form
	{
		private void dataGridData_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			// The counter is raised only after this check, so a re-entered call leaves it
			// unchanged.
			if (globals.in_event > 0) return;
			globals.in_event++;

			int iRow, iCol;
			int iDataGridRow = globals.Data.GetCurrentRowIndex();
			int iDataGridCol = globals.Data.GetCurrentColumnIndex();

			try
			{
				// The current Data row is the Lines column, so Lines moves to that column and
				// scrolls right if it is off screen.
				globals.Lines.SetCurrentColumn(iDataGridRow);
				if (iDataGridRow >= (globals.Lines.DGV.DisplayedColumnCount(false) + globals.Lines.DGV.FirstDisplayedScrollingColumnIndex))
					globals.Lines.DGV.FirstDisplayedScrollingColumnIndex = iDataGridRow;

				// Shows a 1-based position; for example, Data row 2 of 7 columns shows "3 / 7".
				string cell_spec = ((iDataGridRow + 1).ToString() + " / " + globals.Lines.ColumnCount.ToString());
				StatusStrip.Items["StatusStrip_ColumnValue"].Text = cell_spec;

				// setting the text of the zoomed cell here
				if (globals.Options.ZoomEditor == true)
				{
					iRow = globals.Lines.GetCurrentRowIndex();
					iCol = globals.Lines.GetCurrentColumnIndex();
					globals.zoom_edit.SetText(globals.Lines.GetCell(iRow, iCol));
				}
			}
			catch (Exception)
			{
			}
			globals.in_event--;
		}

		private void dataGrid_Enter(object sender, EventArgs e)
		{
			if (globals.in_event > 0) return;

			// The entered grid gets the darker grid colour, the visible line control and the
			// active selection colour. Only entering Lines triggers the auto-size.
			if ((DataGridView)sender == dataGridLines)
			{
				globals.Lines.DGV.GridColor = System.Drawing.SystemColors.ControlDark;
				globals.Data.DGV.GridColor = System.Drawing.SystemColors.ControlLight;

				lineControlLines.Visible = true;
				lineControlData.Visible = false;
				globals.Lines.DGV.DefaultCellStyle.SelectionBackColor = globals.active_cell;
				globals.Data.DGV.DefaultCellStyle.SelectionBackColor = globals.inactive_cell;
				AutoSizeDoit(false);
			}
			else
			{
				globals.Lines.DGV.GridColor = System.Drawing.SystemColors.ControlLight;
				globals.Data.DGV.GridColor = System.Drawing.SystemColors.ControlDark;

				lineControlLines.Visible = false;
				lineControlData.Visible = true;
				globals.Lines.DGV.DefaultCellStyle.SelectionBackColor = globals.inactive_cell;
				globals.Data.DGV.DefaultCellStyle.SelectionBackColor = globals.active_cell;
			}
		}

		private void dataGridLines_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (globals.in_event != 0) return;
			int iRow = e.RowIndex;
			int iCol = e.ColumnIndex;
			if (iRow < 0 || iCol < 0) return;

			globals.in_event++;
			string cell = globals.Lines.GetCell(iRow, iCol);
			// Only user edits are copied; value changes raised by a change in column count are
			// ignored here.
			if (dataGridLines.IsCurrentCellInEditMode && iCol >= 0 && iRow >= 0)
			{
				// when the column count changes the CellValueChange event is raised, so we have to ignore those events here
				globals.Lines.CellChanged(sender, e);
				// Lines column iCol is written into Data row iCol, in its only column.
				globals.Data.SetCell(iCol, 0, cell, false);
			}

			if (globals.Options.ZoomEditor == true)
				globals.zoom_edit.SetText(globals.Lines.GetCell(iRow, iCol));
			globals.in_event--;
		}

		private void dataGridData_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (globals.in_event > 0) return;
			// Reacting only while Data has focus limits write-back to the user's own edits.
			if (!dataGridData.ContainsFocus) return;

			globals.Lines.SetCell(globals.Lines.GetCurrentRowIndex(), e.RowIndex, globals.Data.GetCell(e.RowIndex, 0), false);
		}

		private void BuildDataGrid(int row)
		{
			BuildDataGrid(row, false);
		}

		private void BuildDataGrid(int row, bool ProtectLines)
		{
			int i;
			int cols = dataGridLines.ColumnCount;

			if (cols < 1)
			{
				dataGridData.Rows.Clear();
				return;
			}
			globals.in_event++;

			dataGridData.RowHeadersWidth = 65;
			// The Data grid is rebuilt only when its shape differs from cols rows by one column.
			// With ProtectLines, the Lines selection is stored first and Lines.Undo runs after the
			// rebuild.
			if ((dataGridData.Rows.Count != cols) || (dataGridData.ColumnCount != 1))
			{
				if (ProtectLines) globals.Lines.StoreSelectedAreaData(false);

				globals.Data.Clear(false);
				globals.Data.AddColumns(1, false);
				globals.Data.SetColumnHeader(0, lannevik.Framework.Language.Translate["HeaderTextValues"]);
				globals.Data.AddRows(cols, false);
				globals.Data.ClearUndoList();

				if (ProtectLines) globals.Lines.Undo();
			}

			// With 5 Lines columns and row 2, Data row i gets Lines header i and cell (2, i). A
			// failing column is skipped.
			for (i = 0; i < cols; i++)
			{
				try
				{
					globals.Data.SetRowHeader(i, globals.Lines.GetColumnHeader(i));
					globals.Data.SetCell(i, 0, globals.Lines.GetCell(row, i), false);
				}
				catch (Exception)
				{
				}
			}
			dataGridData.AutoResizeColumn(0);
			dataGridData.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			dataGridData.Columns[0].Frozen = true;
			dataGridData.Columns[0].SortMode = DataGridViewColumnSortMode.NotSortable;

			globals.in_event--;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
