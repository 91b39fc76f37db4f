/*
 * Runs the editor's grid operations against a GridView that wraps a real DataGridView on a shown
 * Form, then reads the cells back with GetCell and checks the undo list. Grid builds each fixture
 * and fills every cell with "row,column" text, so any move, swap, paste or cut shows up as a
 * changed string. It then clears the undo list, so UndoCounter counts only the steps a test makes.
 * Undoable edits are preceded by StoreSelectedAreaData or are recorded by the call itself, and
 * Undo restores values, headers, tags, colours and selection. Sharing the "Windows Forms"
 * collection keeps xUnit from running these tests in parallel with each other.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Basic;
using lannevik.Framework;
using lannevik.Structure.CSV;
using lannevik.Structure.SerachAndReplace;
using Xunit;

namespace Tests.Library
{
	// The CSVEditor grid (GridView wrapping the editor's DataGridView): edits, undo, clipboard, search.
	[Collection("Windows Forms")]
	public class GridViewTests
	{
		/// <summary>
		/// A shown form with a wrapped grid of Rows x Columns cells "r,c", each row tagged.
		/// </summary>
		static GridView Grid(Form Form, int Rows, int Columns)
		{
			// With AllowUserToAddRows off the grid has no trailing new-row placeholder, so
			// RowCount equals Rows and Column's joined strings have no extra empty entry.
			var dgv = new DataGridView { AllowUserToAddRows = false, Dock = DockStyle.Fill };
			Form.Controls.Add(dgv);
			// Showing the form creates the grid's window handle, which the focus, current-cell and
			// edit-mode checks below depend on.
			Form.Show();
			var grid = new GridView(Form, dgv);
			// Columns are added before rows because a DataGridView cannot hold rows without
			// columns.
			grid.AddColumns(Columns, false);
			grid.AddRows(Rows, false);
			for (int r = 0; r < Rows; r++)
			{
				// Every row gets a RowTag, so the tests' (RowTag) casts and is_comment or
				// is_marked reads never meet a null tag.
				dgv.Rows[r].Tag = new RowTag();
				// Each cell holds its origin, for example row 3, column 0 holds "3,0", so later
				// checks can tell where a value came from.
				for (int c = 0; c < Columns; c++) grid.SetCell(r, c, r + "," + c, false);
			}
			// Filling the cells is not counted, so every test starts with UndoCounter at 0.
			grid.ClearUndoList();
			return grid;
		}

		static string Column(GridView Grid, int Column)
		{
			// Joins one column top to bottom with "|": three rows of column 0 give "0,0|1,0|2,0",
			// and an emptied cell shows as nothing between bars, as in "1,0||".
			return string.Join("|", Enumerable.Range(0, Grid.RowCount).Select(r => Grid.GetCell(r, Column)));
		}

		[Fact]
		public void DeleteLinesIsOneUndoStepThatBringsRowsTagsAndSelectionBack()
		{
			using (var form = new Form())
			{
				var grid = Grid(form, 5, 2);
				((RowTag)grid.DGV.Rows[2].Tag).is_comment = true;
				grid.SetSelectedArea(1, 0, 2, 2);
				// MenuEditDeleteLine_Click
				grid.StoreSelectedAreaData(false);
				// Removing two rows from index 1 drops "1,0" and "2,0", leaving rows 0, 3 and 4.
				grid.RemoveRows(1, 2, true);
				Assert.Equal("0,0|3,0|4,0", Column(grid, 0));
				Assert.Equal(1, grid.UndoCounter);

				grid.Undo();
				Assert.Equal("0,0|1,0|2,0|3,0|4,0", Column(grid, 0));
				Assert.True(((RowTag)grid.DGV.Rows[2].Tag).is_comment);
				int row, col, rows, cols;
				// The selection returns as row 1, column 0, two rows by two columns, and the
				// returned 4 equals those 2 by 2 cells.
				Assert.Equal(4, grid.GetSelectedArea(out row, out col, out rows, out cols));
				Assert.Equal(new[] { 1, 0, 2, 2 }, new[] { row, col, rows, cols });
				Assert.Equal(0, grid.UndoCounter);
				// Undo removes the entry from UndoList instead of only lowering the counter.
				Assert.Empty(grid.UndoList);
			}
		}

		[Fact]
		public void InsertAndRemoveColumnsKeepHeadersTagsAndValuesThroughUndo()
		{
			using (var form = new Form())
			{
				var grid = Grid(form, 2, 3);
				grid.SetColumnHeader(1, "Name");
				grid.SetColumnTag(1, "info");
				// Two blank columns go in before column 1. Unnamed columns show their one-based
				// position, so the original columns 0 and 2 still read "1" and "3" after the
				// shift, while the inserted ones have empty headers.
				grid.InsertColumns(1, 2, false);
				Assert.Equal(5, grid.ColumnCount);
				Assert.Equal(new[] { "1", "", "", "Name", "3" }, grid.GetColumnHeaders());
				Assert.Equal("", grid.GetCell(0, 1));

				// Removes the two inserted columns with no undo step, which leaves the original
				// three columns.
				grid.RemoveColumns(1, 2, false);
				grid.SetSelectedArea(0, 1, 1, 1);
				grid.StoreSelectedAreaData(false);
				// The area stored just before makes this removal undoable, so Undo brings back the
				// header "Name", the tag "info" and the values.
				grid.RemoveColumns(1, 1, true);
				Assert.Equal(new[] { "1", "3" }, grid.GetColumnHeaders());
				grid.Undo();
				Assert.Equal(new[] { "1", "Name", "3" }, grid.GetColumnHeaders());
				Assert.Equal("info", grid.GetColumnTag<string>(1));
				Assert.Equal("0,1|1,1", Column(grid, 1));
			}
		}

		[Fact]
		public void MovingLinesAndColumnsSwapsThemAndUndoTakesTheMoveBack()
		{
			using (var form = new Form())
			{
				var grid = Grid(form, 4, 3);
				((RowTag)grid.DGV.Rows[3].Tag).is_marked = true;
				// MenuEditMoveUp_Click on rows 2..3: the row above moves through the block.
				grid.SetSelectedArea(2, 0, 2, 3);
				grid.StoreSelectedAreaData(false);
				// Swapping rows 1 with 2 and then 2 with 3 turns 0,1,2,3 into 0,2,1,3 and then
				// into 0,2,3,1. The marked row 3 ends at index 2 with its tag.
				for (int i = 0; i < 2; i++) grid.SwapRows(1 + i, 2 + i, false, true);
				Assert.Equal("0,0|2,0|3,0|1,0", Column(grid, 0));
				Assert.True(((RowTag)grid.DGV.Rows[2].Tag).is_marked);

				// MenuEditMoveRight_Click on column 0.
				grid.SetColumnHeader(0, "A");
				grid.SetSelectedArea(0, 0, 4, 1);
				grid.StoreSelectedAreaData(false);
				// The unnamed column 1 keeps its header "2" as it moves left, and column 1 now
				// holds the old column 0 values.
				grid.SwapColumns(0, 1, true);
				Assert.Equal(new[] { "2", "A", "3" }, grid.GetColumnHeaders());
				Assert.Equal("0,0|2,0|3,0|1,0", Column(grid, 1));

				grid.Undo();
				Assert.Equal(new[] { "A", "2", "3" }, grid.GetColumnHeaders());
				// The second Undo takes back both row swaps at once and leaves UndoCounter at 0,
				// so the two swaps formed one step.
				grid.Undo();
				Assert.Equal("0,0|1,0|2,0|3,0", Column(grid, 0));
				Assert.True(((RowTag)grid.DGV.Rows[3].Tag).is_marked);
				Assert.Equal(0, grid.UndoCounter);
			}
		}

		[Fact]
		public void MirroringTheSelectionSwapsRowPartsAsOneUndoStep()
		{
			using (var form = new Form())
			{
				var grid = Grid(form, 5, 3);
				// MenuEditSwapRows_Click on rows 0..4, columns 1..2; column 0 stays.
				for (int i = 0; i < 2; i++) grid.SwapRowsPart(i, 1, 4 - i, 2, i != 0);
				Assert.Equal("4,1|3,1|2,1|1,1|0,1", Column(grid, 1));
				Assert.Equal("0,0|1,0|2,0|3,0|4,0", Column(grid, 0));
				// MenuEditSwapColumns_Click on columns 0..2, rows 0..1.
				grid.SwapColumnsPart(0, 0, 1, 2, false);
				// Cell (0,0) now holds row 0's column 2 value, which the mirroring had set to
				// "4,2".
				Assert.Equal("4,2", grid.GetCell(0, 0));
				Assert.Equal(2, grid.UndoCounter);
				grid.Undo();
				grid.Undo();
				Assert.Equal("0,1|1,1|2,1|3,1|4,1", Column(grid, 1));
				Assert.Equal("0,0", grid.GetCell(0, 0));
			}
		}

		[Fact]
		public void EditingACellIsStoredAndUndone()
		{
			using (var form = new Form())
			{
				var grid = Grid(form, 2, 2);
				// The editor hooks these two events (Main.Window.cs dataGridLines_CellBeginEdit, Main.Grids.cs).
				grid.DGV.CellBeginEdit += (s, e) => grid.CellBeginEdit(s, e);
				// The edit-mode guard records only changes a user types, so SetCell and Undo
				// writing cells do not add undo entries.
				grid.DGV.CellValueChanged += (s, e) => { if (grid.DGV.IsCurrentCellInEditMode) grid.CellChanged(s, e); };
				grid.DGV.Focus();
				grid.SetCurrentCell(1, 1);
				// BeginEdit returns true only when the grid enters edit mode on the current cell
				// (1,1).
				Assert.True(grid.DGV.BeginEdit(true));
				grid.DGV.EditingControl.Text = "new";
				// EndEdit commits the text, which raises CellValueChanged while the cell is still
				// in edit mode, so CellChanged stores the old value "1,1".
				grid.DGV.EndEdit();
				Assert.Equal("new", grid.GetCell(1, 1));
				Assert.Equal(1, grid.UndoCounter);
				Assert.Equal(GridViewUndoTypes.CellValues, grid.UndoList[0].UndoType);
				Assert.Equal(1, grid.UndoList[0].CursorRow);

				grid.Undo();
				Assert.Equal("1,1", grid.GetCell(1, 1));
				Assert.Equal(0, grid.UndoCounter);
			}
		}

		[Fact]
		public void CopyAndPasteGoThroughTheClipboardAndCutEmptiesTheCells()
		{
			using (var form = new Form())
			{
				var grid = Grid(form, 4, 3);
				grid.SetCurrentCell(0, 0);
				grid.SetSelectedArea(0, 0, 2, 2);
				grid.CopyCells();
				// Columns are separated by tabs and every row, including the last, ends with CRLF.
				Assert.Equal("0,0\t0,1\r\n1,0\t1,1\r\n", Clipboard.GetText());
				int rows, cols;
				// GetInsertRange reads the block size from the clipboard text, 2 rows by 2
				// columns, and these feed the InsertRows call below.
				Assert.True(grid.GetInsertRange(Clipboard.GetText(), out rows, out cols));
				Assert.Equal(new[] { 2, 2 }, new[] { rows, cols });

				// MenuEditCellPasteOverwrite at row 3, column 2: the block is cut at the grid's edge.
				grid.SetCurrentCell(3, 2);
				grid.PasteCells(Clipboard.GetText(), false);
				// In a 4 by 3 grid only cell (3,2) of the 2 by 2 block fits, so it gets "0,0" and
				// no rows are added.
				Assert.Equal("0,0", grid.GetCell(3, 2));
				Assert.Equal(4, grid.RowCount);

				// MenuEditCellPasteInsertLines: rows inserted first, then the block pasted into them.
				grid.InsertRows(1, rows, false);
				grid.SetCurrentCell(1, 0);
				grid.PasteCells(Clipboard.GetText(), true);
				// Row 0 stays "0,0", the two inserted rows get "0,0" and "1,0", and the old rows 1
				// to 3 follow.
				Assert.Equal("0,0|0,0|1,0|1,0|2,0|3,0", Column(grid, 0));

				grid.SetSelectedArea(4, 0, 2, 1);
				grid.CutCells(true);
				Assert.Equal("2,0\r\n3,0\r\n", Clipboard.GetText());
				// The cut empties rows 4 and 5 of column 0 but keeps the rows, which leaves the
				// two trailing empty entries.
				Assert.Equal("0,0|0,0|1,0|1,0||", Column(grid, 0));
				grid.Undo();
				Assert.Equal("0,0|0,0|1,0|1,0|2,0|3,0", Column(grid, 0));
			}
		}

		[Fact]
		public void FindNextTextGoesOnInTheNextRowAndReportsTheEnd()
		{
			using (var form = new Form())
			{
				var grid = Grid(form, 3, 2);
				grid.SetCell(0, 1, "Apple", false);
				grid.SetCell(2, 0, "pineapple", false);
				// The search ignores case: "APPLE" matches "Apple" at (0,1), and the hit becomes
				// the current cell.
				Assert.True(grid.FindNextText("APPLE", 0, 0));
				Assert.Equal(new[] { 0, 1 }, new[] { grid.GetCurrentRowIndex(), grid.GetCurrentColumnIndex() });
				// Find next starts one column after the hit (Main.Menus.cs Find).
				Assert.True(grid.FindNextText("apple", 0, 2));
				// Column 2 is past the last column, so the search continues at row 1 and then
				// finds "apple" inside "pineapple" at (2,0).
				Assert.Equal(new[] { 2, 0 }, new[] { grid.GetCurrentRowIndex(), grid.GetCurrentColumnIndex() });
				// Nothing matches after (2,1), and the search returns false instead of wrapping to
				// the top.
				Assert.False(grid.FindNextText("apple", 2, 1));
			}
		}

		[Fact]
		public void SearchAndReplaceCallbacksFindReplaceAndReplaceAllAsOneUndoStep()
		{
			using (var form = new Form())
			{
				var grid = Grid(form, 3, 2);
				grid.SetCell(0, 1, "a-b", false);
				grid.SetCell(2, 1, "A-A", false);
				grid.ClearUndoList();
				var sr = grid.SearchAndReplace;
				// With first_call set, Search starts at the top of the grid.
				var info = new Infos { search_for = "a", replace_with = "x", start_at = StartPoints.Top, first_call = true };

				sr.Search(info);
				Assert.True(info.successfull);
				Assert.Equal(new[] { 0, 1 }, new[] { grid.GetCurrentRowIndex(), grid.GetCurrentColumnIndex() });
				sr.Replace(info);
				Assert.Equal("x-b", grid.GetCell(0, 1));
				info.first_call = false;
				// With first_call false the search continues after the current cell and matches
				// "A-A" at (2,1) regardless of case.
				sr.Search(info);
				Assert.Equal(new[] { 2, 1 }, new[] { grid.GetCurrentRowIndex(), grid.GetCurrentColumnIndex() });
				sr.Search(info);
				Assert.False(info.successfull);

				info.case_sensitive = true;
				info.regular_expression = true;
				info.search_for = "^(\\d),";
				info.replace_with = "$1;";
				// The anchored pattern rewrites every cell starting with a digit and a comma, for
				// example "0,0" becomes "0;0".
				sr.ReplaceAll(info);
				Assert.Equal("0;0|1;0|2;0", Column(grid, 0));
				// The earlier Replace is one step and the whole ReplaceAll is the second.
				Assert.Equal(2, grid.UndoCounter);
				// One Undo reverts every ReplaceAll change but keeps the earlier "x-b".
				grid.Undo();
				Assert.Equal("0,0|1,0|2,0", Column(grid, 0));
				Assert.Equal("x-b", grid.GetCell(0, 1));
			}
		}

		[Fact]
		public void ReplaceOpensTheDialogWhoseButtonsSearchAndReplaceInTheGrid()
		{
			using (var form = new Form())
			{
				var grid = Grid(form, 3, 2);
				grid.SetCell(1, 1, "find me", false);
				grid.ClearUndoList();
				// MenuSearchReplace_Click
				grid.SearchAndReplace.Display(Persistence.Data, new SmartTextCollection(), new SmartTextCollection());
				var dialog = Application.OpenForms.OfType<lannevik.Dialog.SearchAndReplace>().Single();
				try
				{
					Func<string, Control> find = name => dialog.Controls.Find(name, true).First();
					((RadioButton)find("radioButton_Top")).Checked = true;
					foreach (var box in new[] { "comboBoxSearch|FIND", "comboBoxReplace|found" })
					{
						// The text is typed into the combo box's first child control, a TextBox.
						var text = (TextBox)find(box.Split('|')[0]).Controls[0];
						text.SelectAll();
						text.SelectedText = box.Split('|')[1];
					}
					((Button)find("buttonSearch")).PerformClick();
					Assert.Equal(new[] { 1, 1 }, new[] { grid.GetCurrentRowIndex(), grid.GetCurrentColumnIndex() });
					((Button)find("buttonReplace")).PerformClick();
					// Only the matched part is replaced, "find" regardless of case, and it counts
					// as one undo step.
					Assert.Equal("found me", grid.GetCell(1, 1));
					Assert.Equal(1, grid.UndoCounter);
				}
				finally
				{
					// Closing in finally keeps a leftover dialog from breaking the Single lookup
					// in later tests.
					dialog.Close();
				}
			}
		}

		[Fact]
		public void SortAndRemoveMarkedRebuildTheRowsFromClones()
		{
			using (var form = new Form())
			{
				var grid = Grid(form, 3, 2);
				((RowTag)grid.DGV.Rows[0].Tag).is_marked = true;
				Assert.True(grid.HasMarkedRows);
				Assert.Equal(new[] { "0,0" }, grid.ToList(GridView.RowsToHandle.Marked).Select(r => r[0]));
				grid.SetSelectedArea(1, 1, 2, 1);
				// Selected yields whole rows even though the selection starts at column 1, so r[0]
				// is the first column value.
				Assert.Equal(new[] { "1,0", "2,0" }, grid.ToList(GridView.RowsToHandle.Selected).Select(r => r[0]));
				Assert.Empty(grid.ToList(GridView.RowsToHandle.Nothing));

				// ActionSort: rows taken out, cleared, added back as clones in the new order.
				var rows = Enumerable.Range(0, 3).Select(grid.GetRow).Reverse().ToList();
				grid.ClearRows(GridViewHandling.Native);
				// The rows come back as clones in reversed order, and marked row 0, now at index
				// 2, keeps its tag.
				grid.AddRows(rows, GridViewHandling.Clone);
				Assert.Equal("2,0|1,0|0,0", Column(grid, 0));
				Assert.True(((RowTag)grid.DGV.Rows[2].Tag).is_marked);
			}
		}

		[Fact]
		public void CommentAndMarkColoursStayReadableAndFollowMovedRows()
		{
			using (var form = new Form())
			{
				var grid = Grid(form, 2, 2);
				// ColorCommentLine and ColorMarkedLine (Main.DatabasesAndColours.cs) with the editor's colours.
				grid.ColorLine(0, lannevik.Basic.Colors.Const.GridViewDefaultCommentBackColor, lannevik.Basic.Colors.Const.GridViewDefaultCommentSelectionBackColor);
				grid.ColorLineHeader(grid.GetRow(0), lannevik.Basic.Colors.Const.GridViewMarkedHeaderBackground, lannevik.Basic.Colors.Const.GridViewMarkedHeaderBackground);
				var back = grid.DGV.Rows[0].Cells[1].Style.BackColor;
				// Brightness above 0.5 keeps the text readable, and the colour is passed as the
				// failure message.
				Assert.True(back.GetBrightness() > 0.5f, back.ToString());
				Assert.True(grid.DGV.Rows[0].HeaderCell.Style.BackColor.GetBrightness() > 0.5f);
				grid.SwapRows(0, 1, false, false);
				// The row colours move with the row, so row 1 takes the comment colour and row 0
				// loses it.
				Assert.Equal(back, grid.DGV.Rows[1].Cells[1].Style.BackColor);
				Assert.NotEqual(back, grid.DGV.Rows[0].Cells[1].Style.BackColor);
			}
		}

		[Fact]
		public void ImportFillsTheGridFromATableAndRowDataConvertsBack()
		{
			using (var form = new Form())
			{
				var grid = Grid(form, 1, 1);
				var table = new DataTable();
				table.Columns.Add("Name", typeof(string));
				table.Columns.Add("Count", typeof(int));
				table.Rows.Add("a", 3);
				table.Rows.Add("b", DBNull.Value);
				// The import replaces the 1 by 1 fixture and takes its headers from the table's
				// column names.
				grid.Import(table);
				Assert.Equal(new[] { "Name", "Count" }, grid.GetColumnHeaders());
				Assert.Equal(100, grid.PercentDone());
				Assert.All(grid.DGV.Rows.Cast<DataGridViewRow>(), r => Assert.IsType<RowTag>(r.Tag));
				// GetRowData turns the cell text back into the given types, so "3" becomes the int
				// 3.
				Assert.Equal(new object[] { "a", 3 }, grid.GetRowData(0, new[] { typeof(string), typeof(int) }));
				// A DBNull value in the int column comes back as DBNull.
				Assert.Equal(DBNull.Value, grid.GetRowData(1, new[] { typeof(string), typeof(int) })[1]);
			}
		}
	}
}
