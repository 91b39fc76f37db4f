/*
 * Drives the shared WinForms lists, grids and trees by hosting each one in a shown form and
 * pumping messages. Show docks the control into a 600×400 Form, shows it and runs
 * Application.DoEvents once, so the control is displayed before the test acts on it; each test
 * disposes the form through using. The Collection attribute puts these tests into one xUnit
 * collection, so they run one after another instead of in parallel with each other. Tests that use
 * a worker thread keep calling DoEvents until the thread ends, so any work the worker posts to the
 * UI thread can run while the test waits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Generic.Actuator;
using lannevik.Generics;
using lannevik.Sys.Log;
using lannevik.Types;
using Xunit;

namespace Tests.Library
{
	// The shared lists and grids (SelectionList, LogList, TableGrid, TreeViewer, UniControls).
	[Collection("Windows Forms")]
	public class ListsTests
	{
		/// <summary>
		/// Row object for the list tests; the column Names "Name" and "Size" and the Find calls
		/// refer to these fields.
		/// </summary>
		public class LogFile
		{
			public string Name;
			public long Size;
		}

		/// <summary>
		/// Tree node type: Items holds the children, ToHook wraps the node as HookTag, and ToString
		/// supplies the shown Title.
		/// </summary>
		public class Chapter : lannevikTreeViewItemInterface<Chapter>
		{
			public string Title;
			public List<Chapter> Items { get; set; } = new List<Chapter>();
			public lannevikTreeViewHook<Chapter> ToHook() { return new lannevikTreeViewHook<Chapter> { HookTag = this }; }
			public override string ToString() { return Title; }
		}

		/// <summary>
		/// The Name and Active fields pair with the controls textBox_Name and checkBox_Active in
		/// the Push/Pop test.
		/// </summary>
		public class Contact
		{
			public string Name;
			public bool Active;
		}

		static Form Show(Control Control)
		{
			var form = new Form { Size = new Size(600, 400) };
			Control.Dock = DockStyle.Fill;
			form.Controls.Add(Control);
			form.Show();
			Application.DoEvents();
			return form;
		}

		static SelectionList FileList()
		{
			var list = new SelectionList { Name = "selectionList_Logfile" };
			list.ColumnItems.Add(new SelectionListColumnItem { Name = "Name", Text = "File", Width = "F4233B60.log" });
			list.ColumnItems.Add(new SelectionListColumnItem { Name = "Size", Text = "Size", Width = "99999" });
			// Size gets a long comparer, so sorting column 1 orders 9, 20, 100 by number instead
			// of by text.
			list.ColumnItems[1].SortComparer = (x, y) => BasicComparers.LongAscending(x, y);
			return list;
		}

		[Fact]
		public void SelectionListIsFilledSortedByAColumnAndAFoundRowIsSelected()
		{
			var list = FileList();
			using (Show(list))
			{
				list.Add(new List<LogFile> { new LogFile { Name = "a.log", Size = 100 }, new LogFile { Name = "b.log", Size = 9 }, new LogFile { Name = "c.log", Size = 20 } });
				// The assertions show that false sorts ascending (9, 20, 100) and true sorts
				// descending (c, b, a).
				list.SortByColumn(1, false);
				Assert.Equal(new long[] { 9, 20, 100 }, list.Tags<LogFile>().Select(f => f.Size));
				list.SortByColumn(0, true);
				Assert.Equal(new[] { "c.log", "b.log", "a.log" }, list.Tags<LogFile>().Select(f => f.Name));

				// After the descending sort, b.log is at row 1.
				int i = list.Find<LogFile>("Name", "b.log");
				list.Selected = i;
				Assert.Equal(1, i);
				Assert.Equal("b.log", list.SelectedItem<LogFile>().Name);

				// From a worker thread the search from the end finds the last of two rows.
				list.Add(new LogFile { Name = "b.log", Size = 1 });
				int last = -1;
				// The rows are now c, b, a and the new b (size 1), so searching from the end
				// returns 3.
				var worker = new Thread(() => last = list.FindReverse<LogFile>("Name", "b.log"));
				worker.Start();
				// DoEvents keeps the UI thread working while the worker runs.
				while (worker.IsAlive)
				{
					Application.DoEvents();
					Thread.Sleep(5);
				}
				Assert.Equal(3, last);
			}
		}

		/// <summary>
		/// Exposes the protected OnDrawSubItem, so the test can draw one cell into a bitmap.
		/// </summary>
		public class DrawnList : SelectionList
		{
			public void Draw(DrawListViewSubItemEventArgs e) { OnDrawSubItem(e); }
		}

		[Fact]
		public void SelectionListSortsAndDrawsTheShownColumnBesideAHiddenOne()
		{
			var list = new DrawnList { Name = "selectionList_Logfile" };
			// The Name column is hidden and marked to show items as images, which leaves Size as
			// the only shown column.
			list.ColumnItems.Add(new SelectionListColumnItem { Name = "Name", Text = "File", Visible = false, ShowItemsAsImage = true });
			list.ColumnItems.Add(new SelectionListColumnItem { Name = "Size", Text = "Size", Width = "99999" });
			list.ColumnItems[1].SortComparer = (x, y) => BasicComparers.LongAscending(x, y);
			using (Show(list))
			{
				list.Add(new List<LogFile> { new LogFile { Name = "a.log", Size = 9 }, new LogFile { Name = "b.log", Size = 100 }, new LogFile { Name = "c.log", Size = 20 } });
				// Column index 0 counts only shown columns, so this sorts by Size in descending
				// order (100, 20, 9); sorting by the hidden Name would have given 20, 100, 9.
				list.SortByColumn(0, true);
				Assert.Equal(new long[] { 100, 20, 9 }, list.Tags<LogFile>().Select(f => f.Size));

				// The shown Size cell is text, not the hidden column's image.
				var colours = new HashSet<Color>();
				using (var cell = new Bitmap(60, 20))
				using (var graphics = Graphics.FromImage(cell))
				{
					ListViewItem row = list.Items[0];
					// Draws sub-item 0 of the first row, using list.Columns[0], into the 60×20
					// bitmap.
					list.Draw(new DrawListViewSubItemEventArgs(graphics, new Rectangle(0, 0, 60, 20), row, row.SubItems[0], 0, 0, list.Columns[0], 0));
					for (int x = 0; x < cell.Width; x++)
						for (int y = 0; y < cell.Height; y++)
							colours.Add(cell.GetPixel(x, y));
				}
				// Finding only one colour would mean nothing was drawn in the cell.
				Assert.True(colours.Count > 1);
			}
		}

		[Fact]
		public void SelectionListTakesNewRowsAfterOneItsFormatCannotShow()
		{
			var list = FileList();
			list.ColumnItems[0].Format = "N2";   // a name is a string, which has no ToString(string)
			using (Show(list))
			{
				// Add returns -1 when the format cannot be applied; after Format is cleared the
				// next Add returns index 0, so the failed row left nothing behind.
				Assert.Equal(-1, list.Add(new LogFile { Name = "a.log" }));
				list.ColumnItems[0].Format = null;
				Assert.Equal(0, list.Add(new LogFile { Name = "b.log" }));
				Assert.Equal(new[] { "b.log" }, list.Tags<LogFile>().Select(f => f.Name));
			}
		}

		public class Found
		{
			/// <summary>
			/// Name carries SearchFieldAttrib(true), and the filter's FieldIdentifiers is built
			/// from this type.
			/// </summary>
			[lannevik.Universal.SearchFieldAttrib(true)] public string Name;
		}

		[Fact]
		public void SelectionListFilterMatchesAFieldByName()
		{
			var list = new SelectionList();
			list.ColumnItems.Add(new SelectionListColumnItem { Name = "Name", Text = "Name" });
			using (Show(list))
			{
				list.Add(new List<Found> { new Found { Name = "a.log" }, new Found { Name = "b.log" } });
				var fields = new FieldIdentifiers(typeof(Found));
				// The filter names the field in lowercase, and each FilterUpdate replaces the
				// previous one: "=" keeps only b.log, while "!=" then keeps only a.log.
				list.FilterUpdate(new List<Text> { "name=b.log" }, fields);
				Assert.Equal(new[] { "b.log" }, list.Items.Cast<ListViewItem>().Select(i => ((Found)i.Tag).Name));
				list.FilterUpdate(new List<Text> { "name!=b.log" }, fields);
				Assert.Equal(new[] { "a.log" }, list.Items.Cast<ListViewItem>().Select(i => ((Found)i.Tag).Name));
			}
		}

		[Fact]
		public void SelectionListHeadersFallBackToTheColumnTextWithoutTranslation()
		{
			var list = FileList();
			using (Show(list))
			{
				// Each shown header is the item's Text ("File"), not its Name ("Name").
				Assert.Equal(new[] { "File", "Size" }, list.Columns.Cast<ColumnHeader>().Select(c => c.Text));
			}
		}

		[Fact]
		public void SelectionListFindsARowByItsObjectAndRemovesIt()
		{
			var list = FileList();
			using (Show(list))
			{
				var files = Enumerable.Range(0, 4).Select(n => new LogFile { Name = n + ".log" }).ToList();
				list.Add(files);
				list.Selected = 3;
				// Find locates the row holding that exact object; a new LogFile instance gives -1.
				Assert.Equal(2, list.Find(files[2]));
				Assert.Equal(-1, list.Find(new LogFile()));

				// Row 3 (3.log) was selected; after row 1 is removed, the selection follows the
				// object to index 2.
				list.Remove(files[1]);
				Assert.Equal(new[] { "0.log", "2.log", "3.log" }, list.Tags<LogFile>().Select(f => f.Name));
				Assert.Equal("3.log", list.SelectedItem<LogFile>().Name);
			}
		}

		[Fact]
		public void GiantSelectionListFindsByObjectAndCountsRemovalsBeforeTheSelection()
		{
			var list = new GiantSelectionList();
			list.ColumnItems.Add(new SelectionListColumnItem { Name = "Name", Text = "File" });
			using (Show(list))
			{
				var files = Enumerable.Range(0, 6).Select(n => new LogFile { Name = n + ".log" }).ToList();
				list.Add(files);
				list.Selected = 4;
				Assert.Equal(5, list.Find(files[5]));
				// The arguments are row indexes; the result 2 counts the removed rows in front of
				// the selected index 4 (rows 1 and 2), while row 5 behind it is removed as well,
				// leaving 0, 3 and 4.
				Assert.Equal(2, list.Remove(1, 2, 5));
				Assert.Equal(3, list.Count);
				Assert.Equal(new[] { "0.log", "3.log", "4.log" }, list.Tags<LogFile>().Select(f => f.Name));
			}
		}

		[Fact]
		public void GiantSelectionListKeepsTheSelectedEntryWhenAnEarlierOneIsRemoved()
		{
			var list = new GiantSelectionList();
			list.ColumnItems.Add(new SelectionListColumnItem { Name = "Name", Text = "File" });
			using (Show(list))
			{
				var files = Enumerable.Range(0, 4).Select(n => new LogFile { Name = n + ".log" }).ToList();
				list.Add(files);
				list.Selected = 3;
				// Removing index 1 shifts 3.log from index 3 to index 2, and the selection must
				// follow it.
				list.Remove(new[] { 1 });
				Assert.Equal("3.log", list.SelectedItem<LogFile>().Name);
			}
		}

		[Fact]
		public void LogListTakesLinesFromAWorkerThread()
		{
			var log = new LogList { LanguagePrefix = "LogList" };
			using (Show(log))
			{
				int first = -1, second = -1;
				var worker = new Thread(() =>
				{
					// Add called from the worker returns the new row index: 0 for the first line
					// and 1 for the second.
					first = log.Add(new UserLogData(0, MsgLogLevel.Info, "Copying a.jpg", "Worker"));
					second = log.Add(new UserLogData(1, MsgLogLevel.Info, "Copying b.jpg", "Worker"));
					// Update rewrites row 0, and the Error level turns it red.
					log.Update(first, new UserLogData(0, MsgLogLevel.Error, "Incomplete file deleted: a.jpg", "Worker"));
				});
				worker.Start();
				while (worker.IsAlive)
				{
					Application.DoEvents();
					Thread.Sleep(5);
				}

				Assert.Equal(new[] { 0, 1 }, new[] { first, second });
				Assert.Equal(new[] { "Time", "Message" }, log.Columns.Cast<ColumnHeader>().Select(c => c.Text));
				// SubItems[1] is the Message column; SubItems[0] is Time.
				Assert.Equal("Incomplete file deleted: a.jpg", log.Items[0].SubItems[1].Text);
				Assert.Equal(Color.Red, log.Items[0].ForeColor);
				Assert.Equal("Copying b.jpg", log.Items[1].SubItems[1].Text);
			}
		}

		[Fact]
		public void LogListIgnoresAnUpdateOutsideTheList()
		{
			var log = new LogList();
			using (Show(log))
			{
				log.Add(new UserLogData(0, MsgLogLevel.Info, "Start", "System"));
				// Indexes -1 and 5 lie outside the one-row list; the assertion expects both
				// updates to be ignored, and they must not throw.
				log.Update(-1, new UserLogData(0, MsgLogLevel.Info, "lost", "System"));
				log.Update(5, new UserLogData(0, MsgLogLevel.Info, "lost", "System"));
				Assert.Equal("Start", log.Items[0].SubItems[1].Text);
			}
		}

		/// <summary>
		/// Grid columns name their cell control type by assembly-qualified name, so every cell here
		/// is a TextBox.
		/// </summary>
		static readonly string text_box = typeof(TextBox).AssemblyQualifiedName;

		static string[] Headers(TableGrid Table)
		{
			// Collects GetHeader(c).Text for every column in order.
			return Enumerable.Range(0, Table.ColumnCount).Select(c => Table.GetHeader(c).Text).ToArray();
		}

		[Fact]
		public void TableGridInsertsAColumnBetweenFilledCellsAndRemovesLines()
		{
			var table = new TableGrid();
			using (Show(table))
			{
				table.AddColumn(new ControlGridColumnItem(text_box, 120), "Name");
				table.AddColumn(new ControlGridColumnItem(text_box, 80), "City");
				table.AddRow();
				table.AddRow();
				table[0, 0].Text = "Ann";
				table[1, 1].Text = "Oslo";

				// Inserting at index 1 moves City to column 2 together with its width 80 and its
				// cell texts; the new Age cells start empty.
				table.InsertColumn(1, new ControlGridColumnItem(text_box), "Age");
				Assert.Equal(new[] { "Name", "Age", "City" }, Headers(table));
				Assert.Equal(new[] { "Ann", "", "" }, Enumerable.Range(0, 3).Select(c => table[0, c].Text));
				Assert.Equal(new[] { "", "", "Oslo" }, Enumerable.Range(0, 3).Select(c => table[1, c].Text));
				Assert.Equal(80, table.ColumnItems[2].Width);

				// Once row 0 is removed, the Oslo row becomes row 0, and indexing the row that no
				// longer exists returns null.
				table.RemoveRow(0);
				Assert.Equal(1, table.RowCount);
				Assert.Equal("Oslo", table[0, 2].Text);
				Assert.Null(table[1, 0]);
			}
		}

		[Fact]
		public void TableGridWithoutCurrentCellInsertsInFrontAndRemovesNothing()
		{
			var table = new TableGrid();
			using (Show(table))
			{
				table.AddColumn(new ControlGridColumnItem(text_box), "B");
				table.AddRow();
				// No cell is selected, so the Current values passed below point at no cell: the
				// removes change nothing, and the inserts land in front, giving A before B and two
				// rows.
				Assert.Empty(table.SelectedCells);

				table.RemoveColumn(table.CurrentColumn);
				table.RemoveRow(table.CurrentRow);
				table.InsertColumn(table.CurrentColumn, new ControlGridColumnItem(text_box), "A");
				table.InsertRow(table.CurrentRow);
				Assert.Equal(new[] { "A", "B" }, Headers(table));
				Assert.Equal(2, table.RowCount);
			}
		}

		[Fact]
		public void TableGridSwapsColumnsWithTheirHeaders()
		{
			// SwapColumnsEnabled turns on the Alt+Right swap used below.
			var table = new TableGrid { SwapColumnsEnabled = true };
			using (Show(table))
			{
				table.AddColumn(new ControlGridColumnItem(text_box), "Name");
				table.AddColumn(new ControlGridColumnItem(text_box), "City");
				table.AddRow();
				table[0, 0].Text = "Ann";
				Control cell = table[0, 0];
				// Focusing the cell and pumping messages makes column 0 current.
				cell.Focus();
				Application.DoEvents();
				Assert.Equal(0, table.CurrentColumn);

				// OnKeyDown is protected on Control, so reflection calls it on the focused cell;
				// Alt+Right swaps columns 0 and 1 together with their headers and cell text, and
				// the current column follows to 1.
				var keydown = typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				keydown.Invoke(cell, new object[] { new KeyEventArgs(Keys.Alt | Keys.Right) });
				Assert.Equal(new[] { "City", "Name" }, Headers(table));
				Assert.Equal("Ann", table[0, 1].Text);
				Assert.Equal(1, table.CurrentColumn);
			}
		}

		[Fact]
		public void ControlGridReportsEachSelectionOfARowAddedFromAnObjectOnce()
		{
			var grid = new ControlGrid("Grid");
			using (Show(grid))
			{
				grid.AddColumn(new ControlGridColumnItem(typeof(EditBox).AssemblyQualifiedName) { Name = "Name" });
				// One column and the values "Ann" and 25 are passed to AddRow.
				grid.AddRow("Ann", 25);
				int selections = 0;
				// The handler is attached after AddRow, so only the focus below is counted, and
				// exactly one event is expected.
				grid.SelectionChanged += (o, e) => selections++;
				((Control)grid[0, 0]).Focus();
				Application.DoEvents();
				Assert.Equal(1, selections);
			}
		}

		[Fact]
		public void ControlGridScrollsACellWiderThanTheViewToItsLeftEdge()
		{
			var grid = new ControlGrid("Grid");
			using (Show(grid))
			{
				grid.AddColumn(new ControlGridColumnItem(text_box, 100));
				grid.AddColumn(new ControlGridColumnItem(text_box, 2000));
				grid.AddRow();
				((Control)grid[0, 1]).Focus();
				Application.DoEvents();
				// Column 1 is 2000 pixels wide, wider than the 600-pixel form; focusing it scrolls
				// its left edge to the view's left, so the non-public HOffset, read by reflection,
				// equals minus the 100-pixel width of column 0.
				Assert.Equal(-100, typeof(ControlGrid).GetProperty("HOffset", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(grid));
			}
		}

		[Fact]
		public void TreeViewerGivesBackTheMovedTree()
		{
			var tree = new TreeViewer();
			using (Show(tree))
			{
				var one = new Chapter { Title = "One" };
				one.Items.Add(new Chapter { Title = "One.1" });
				one.Items.Add(new Chapter { Title = "One.2" });
				// Count includes every node: One, One.1, One.2 and Two make 4.
				tree.FromTree(new List<Chapter> { one, new Chapter { Title = "Two" } }, null);
				Assert.Equal(4, tree.Count);

				// Selects One.1, which MoveDown then moves below its sibling One.2.
				tree.Selected = tree.FirstNode.Nodes[0];
				tree.MoveDown();
				// The cast picks the AsTree overload that takes a MinimalProgressDelegate.
				var back = tree.AsTree<Chapter>((lannevik.Types.MinimalProgressDelegate)null);
				Assert.Equal(new[] { "One", "Two" }, back.Select(c => c.Title));
				Assert.Equal(new[] { "One.2", "One.1" }, back[0].Items.Select(c => c.Title));
			}
		}

		[Fact]
		public void UniControlsPushAndPopAnObjectThroughAPanelsControls()
		{
			var panel = new Panel();
			var name = new TextBox { Name = "textBox_Name" };
			var active = new CheckBox { Name = "checkBox_Active" };
			panel.Controls.Add(name);
			panel.Controls.Add(active);

			// Push fills the controls whose names end in the field names, and Pop reads them back,
			// including the edited text Bob.
			new Contact { Name = "Ann", Active = true }.Push(panel);
			Assert.Equal("Ann", name.Text);
			Assert.True(active.Checked);

			name.Text = "Bob";
			var contact = new Contact();
			contact.Pop(panel);
			Assert.Equal("Bob", contact.Name);
			Assert.True(contact.Active);
		}
	}
}
