/*
 * Tests the formula parser through Calc, then builds a list layout in code from Text, Block and
 * ListLayout, saves and reloads it, and drives the report preview and the grid printer through
 * real Windows Forms dialogs. WhileModal runs a blocking Print call while a 500 ms timer inspects
 * the open windows. LaidOutTexts reads the generator's laid-out pages by reflection. PrintedPages
 * waits for the PDF the print queue writes and counts its pages. The static field thrown carries
 * an exception from the timer callback back to the test thread, so only one WhileModal call may be
 * active at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Export.Report;
using lannevik.Export.Report.ReportGenerator;
using lannevik.Framework;
using lannevik.PCFW.MathParser;
using Xunit;

namespace Tests.Library
{
	// The formula parser, report layouts (save, load, preview, print) and the table printer.
	// Printing needs the CUPS PDF queue "PDF" (see .ci/run); cups-pdf writes to ~/PDF.
	[Collection("Windows Forms")]
	public class ReportTests
	{
		/// <summary>
		/// A fresh FormulaParser is used on each call, so no state carries from one formula to the
		/// next. X is the value the formula's variable x takes: x*2 with 21 gives 42.
		/// </summary>
		static double Calc(string Formula, double X = 0)
		{
			return new FormulaParser().Parse(Formula, X);
		}

		[Fact]
		public void FormulaOperatorsFollowTheirPriorities()
		{
			Assert.Equal(7, Calc("1+2*3"));
			Assert.Equal(9, Calc("(1 + 2) * 3"));
			// 10-4-3 gives 3 and 12/3/2 gives 2, so operators of one level group from the left.
			Assert.Equal(3, Calc("10-4-3"));
			Assert.Equal(2, Calc("12/3/2"));
			// -2^2 gives -4, so the power binds before the unary minus: -(2^2).
			Assert.Equal(-4, Calc("-2^2"));
			// A unary minus is accepted straight after another operator: 2*(-3).
			Assert.Equal(-6, Calc("2*-3"));
			// 2*3^2+6 = 2*9+6 = 24, so power binds before the product and the product before the
			// sum.
			Assert.Equal(24, Calc("2*3^2+6"));
			Assert.Equal(1, Calc("7%3"), 6);
			// -7%3 gives 2, not -1 as C#'s % would, so the remainder takes the divisor's sign.
			Assert.Equal(2, Calc("-7%3"), 6);
			Assert.Equal(2, Calc("8#3"), 6);
			Assert.Equal(3.14, Calc("3.14159:2"), 6);
			// Comparisons bind tighter than && and ||, which share the level of + and -.
			Assert.Equal(0, Calc("2<=2 && 3>4"));
			Assert.Equal(1, Calc("1==1 || 0"));
			Assert.Equal(1, Calc("2!=3"));
			Assert.Equal(1, Calc("5>=5"));
			Assert.Equal(0, Calc("5<5"));
		}

		[Fact]
		public void FormulaFunctionsConstantsAndTheVariable()
		{
			// sqrt(16)+abs(-2) = 4+2. Function arguments are separated by commas, and spaces after
			// them are allowed.
			Assert.Equal(6, Calc("sqrt(16)+abs(-2)"));
			Assert.Equal(5, Calc("max(2, 5)"));
			Assert.Equal(10, Calc("sum(1,2,3,4)"));
			// sum with no arguments is accepted and gives 0, the empty total.
			Assert.Equal(0, Calc("sum()"));
			Assert.Equal(2.6, Calc("round(2.567,1)"), 6);
			// Constants are case-sensitive: PI and E resolve, while "pi" must throw in the next
			// test.
			Assert.Equal(Math.PI, Calc("PI"));
			Assert.Equal(Math.E * 2, Calc("2*E"));
			// true and false evaluate to 1 and 0, which is how comparison results take part in
			// arithmetic.
			Assert.Equal(1, Calc("true+false"));
			Assert.Equal(42, Calc("x*2", 21));
		}

		[Fact]
		public void FormulaErrorsThrowFctException()
		{
			// Each string breaks one rule: empty input, an unknown function, a missing operand, an
			// unclosed bracket, two numbers with no operator, a wrong argument count, an unknown
			// name, a malformed number and a lowercase constant. Every one must throw FctException
			// rather than return a value.
			foreach (string bad in new[] { "", "foo(1)", "1+", "(1+2", "1 2", "sqrt(1,2)", "bar", "1..2", "pi" })
				Assert.Throws<FctException>(() => Calc(bad));
		}

		/// <summary>
		/// The Geometry's top and left stay 0, and the position comes from the formula strings in
		/// TopFunction and LeftFunction; only width and height are fixed numbers.
		/// </summary>
		static ReportItem Text(string Value, string Top, string Left, float Width, float Height)
		{
			ReportItem item = ReportItem.CreateItem(ItemTypes.Text);
			item.Value = Value;
			item.Position = new Geometry(0, 0, Width, Height);
			item.Position.TopFunction = Top;
			item.Position.LeftFunction = Left;
			return item;
		}

		static ReportItem Block(params ReportItem[] Items)
		{
			ReportItem block = ReportItem.CreateItem(ItemTypes.Block);
			// Whatever CreateItem put into the block is cleared first, so the block holds only the
			// given items.
			block.Items.Clear();
			block.Items.AddRange(Items);
			block.Position = new Geometry(0, 0, 180, 6);
			return block;
		}

		/// <summary>
		/// A list layout: a page line on every page and a floating table of names and cities
		/// (the text boxes are wide, as libgdiplus measures point fonts too large in millimetres).
		/// </summary>
		static Report ListLayout()
		{
			Report report = new Report();
			report.Meta.Items.Add(new Meta("Title", "Adressen"));
			report.Items.Items.Add(Text("Seite %PageNo% / %PageLast%", "10", "15", 180, 8));
			// The table from CreateItem already has three sections: a header block, a row template
			// filled once per data row, and a closing block. The preview test checks that the
			// header appears on every page and the closing text comes last.
			ReportItem table = ReportItem.CreateItem(ItemTypes.Table);
			table.Position = new Geometry(0, 0, 180, 240);
			// "45*2" is a formula for the left edge, giving 90, which puts the city column right
			// of the 88 mm name column. The saved layout keeps it as text.
			table.Items[0].Items[0] = Block(Text("Name", "0", "0", 88, 6), Text("Ort", "0", "45*2", 88, 6));
			table.Items[0].Position = new Geometry(0, 0, 180, 6);
			table.Items[1].Items[0] = Block(Text("%Name%", "0", "0", 88, 6), Text("%City%", "0", "45*2", 88, 6));
			table.Items[2].Items[0] = Block(Text("Ende", "0", "0", 88, 6));
			ReportItem area = ReportItem.CreateItem(ItemTypes.FloatingArea);
			area.Items.Clear();
			area.Items.Add(table);
			area.Position = new Geometry(15, 25, 180, 240);
			report.Items.Items.Add(area);
			return report;
		}

		/// <summary>
		/// All the layouts share one folder under the system temp path; a rerun overwrites them.
		/// </summary>
		static string TempFile(string Name)
		{
			string dir = Path.Combine(Path.GetTempPath(), "ReportTests");
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, Name);
		}

		[Fact]
		public void LayoutSavedWithReportSaveLoadsAgain()
		{
			string path = TempFile("list.bul");
			ListLayout().Save(new PersistenceLastUsed(path, lannevik.IO.File.FileTypes.Unknown, ""));
			// ZIP|BASE64: the file is the Base64 text of gzip data.
			Assert.StartsWith("H4sI", File.ReadAllText(path));

			Report loaded = Report.Load(path, "", "Liste");
			Assert.Equal("Title", loaded.Meta.Items.Single().Name);
			Assert.Equal("Adressen", loaded.Meta.Items.Single().Value);
			Assert.Equal(2, loaded.Items.Items.Count);
			Assert.Equal("Seite %PageNo% / %PageLast%", loaded.Items.Items[0].Value);
			// Items[1] is the floating area; below it come the table, the table's row section and
			// that section's block.
			ReportItem row = loaded.Items.Items[1].Items[0].Items[1].Items[0];
			Assert.Equal(ItemTypes.Block, row.ItemType);
			Assert.Equal("%City%", row.Items[1].Value);
			// The left formula survives the round trip as unevaluated text, and the width as the
			// number 88.
			Assert.Equal("45*2", row.Items[1].Position.LeftFunction);
			Assert.Equal(88, row.Items[1].Position.Width);

			// A file that is no layout gives an empty report, no error.
			File.WriteAllText(path, "no layout");
			Assert.Empty(Report.Load(path, "", "").Items.Items);
		}

		/// <summary>
		/// The timer callback in WhileModal sets this when Tick throws; after Show returns it is
		/// rethrown and cleared on the test thread.
		/// </summary>
		static Exception thrown;

		/// <summary>
		/// Runs Show (which opens modal windows) while a timer calls Tick; what is still open after
		/// a minute is closed and fails the test.
		/// </summary>
		static void WhileModal(Action Show, Action Tick)
		{
			bool timed_out = false;
			// A Windows Forms timer ticks on the UI thread through the message loop the modal
			// dialogs run, so Tick can reach their controls while Show is still blocked.
			using (var timer = new Timer { Interval = 500 })
			{
				DateTime end = DateTime.Now.AddMinutes(1);
				timer.Tick += (s, e) =>
				{
					if (DateTime.Now > end)
					{
						timed_out = true;
						timer.Stop();
						// Closing only modal forms that belong to this thread ends their
						// ShowDialog loops and lets Show return.
						foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired && f.Modal).ToList())
							f.Close();
						return;
					}
					// An exception from Tick is stored instead of escaping the timer event. The
					// timer stops and the modal forms close, so Show returns and the exception is
					// rethrown below.
					try { Tick(); } catch (Exception ex) { thrown = ex; timer.Stop(); foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired && f.Modal).ToList()) f.Close(); }
				};
				timer.Start();
				Show();
			}
			// A stored exception is checked before the timeout and wrapped, so the original stays
			// available as InnerException.
			if (thrown != null)
			{
				Exception e = thrown;
				thrown = null;
				throw new Exception("thrown in a dialog", e);
			}
			Assert.False(timed_out, "a dialog did not close");
		}

		static string PdfFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");

		/// <summary>
		/// The page count of the PDF that cups-pdf writes after Before, waiting up to 30 s.
		/// </summary>
		static int PrintedPages(DateTime Before)
		{
			// 60 tries at 500 ms make the 30 s limit. A file counts only once it has gone
			// unwritten for a second, so a PDF still being written is not read.
			for (int i = 0; i < 60; i++)
			{
				FileInfo pdf = Directory.Exists(PdfFolder) ? new DirectoryInfo(PdfFolder).GetFiles("*.pdf").Where(f => f.LastWriteTime >= Before).OrderBy(f => f.LastWriteTime).LastOrDefault() : null;
				if (pdf != null && DateTime.Now - pdf.LastWriteTime > TimeSpan.FromSeconds(1))
				{
					// The page count comes from the /Count entry of the page tree object. Both key
					// orders are matched, and the group that succeeded holds the number.
					var count = System.Text.RegularExpressions.Regex.Match(File.ReadAllText(pdf.FullName), @"/Type\s*/Pages[^>]*?/Count (\d+)|/Count (\d+)[^>]*?/Type\s*/Pages");
					return int.Parse(count.Groups[1].Success ? count.Groups[1].Value : count.Groups[2].Value);
				}
				System.Threading.Thread.Sleep(500);
			}
			throw new TimeoutException("no PDF in " + PdfFolder);
		}

		static ToolStripItem Button(Form Form, string Name)
		{
			// strip.Items[Name] is null on a strip without that item, so the first strip holding
			// it wins; First throws if no strip does.
			return Form.Controls.OfType<ToolStrip>().Select(strip => strip.Items[Name]).First(item => item != null);
		}

		/// <summary>
		/// The texts the engine laid out, page by page.
		/// </summary>
		static List<List<string>> LaidOutTexts()
		{
			// If any of these private fields were renamed, GetField would return null and the next
			// GetValue would throw a NullReferenceException. Only Text items are collected from
			// each page.
			object od = typeof(Generator).GetField("od", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			var pages = (IList)od.GetType().GetField("pages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(od);
			Func<object, string, object> field = (o, name) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
			return pages.Cast<object>().Select(page => ((IList)field(page, "Items")).Cast<object>()
				.Where(item => (ItemTypes)field(item, "item_type") == ItemTypes.Text).Select(item => (string)field(item, "value")).ToList()).ToList();
		}

		[Fact]
		public void ReportPreviewPagesThroughTheRowsAndPrintsToPdf()
		{
			string path = TempFile("rows.bul");
			ListLayout().Save(new PersistenceLastUsed(path, lannevik.IO.File.FileTypes.Unknown, ""));
			Report report = Report.Load(path, "", "");

			// The mapping names the fields in the order of each row's array, so %Name% takes
			// element 0 and %City% element 1.
			var mapping = new Mapping();
			mapping.Add("Name");
			mapping.Add("City");
			var data = new ReportData();
			data.SetMapping(mapping);
			// 40 rows of 6 mm plus a 6 mm header come to 246 mm, more than the 240 mm area, so the
			// rows must break onto another page.
			data.SetRowData(Enumerable.Range(0, 40).Select(i => (object)new[] { "Person " + i, "Stadt " + i }).ToList());
			var generator = new Generator();
			generator.AddReportData(data);

			List<List<string>> pages = null;
			int start_page = -1;
			DateTime before = DateTime.Now;
			using (var owner = new Form())
			{
				owner.Show();
				WhileModal(() => generator.Print(owner, report, true, "PDF"), () =>
				{
					var preview = Application.OpenForms.OfType<lannevik.Dialog.Preview>().FirstOrDefault(f => f.Visible);
					if (preview == null)
						return;
					var control = (System.Windows.Forms.PrintPreviewControl)preview.Controls.Find("printPreviewControl", true)[0];
					// pages stays null until the first tick that finds a layout, so the steps
					// below run once: record the texts, move to the next page, note StartPage,
					// then print.
					if (pages == null)
					{
						// The layout is made while the preview paints its first page.
						List<List<string>> laid_out = LaidOutTexts();
						if (laid_out.Count == 0)
							return;
						pages = laid_out;
						Button(preview, "ToolEditNextPage").PerformClick();
						// StartPage is zero-based, so one click on the next-page button makes it
						// 1.
						start_page = control.StartPage;
						preview.Focus();
						Button(preview, "ToolFilePrint").PerformClick();
					}
				});
				// The progress window runs on its own thread and waits for the owner's thread
				// (BringToFront) until it has closed: the owner's messages go on as in the program.
				ProgressDialogs.WaitClosed(10);
				Assert.Empty(Application.OpenForms.OfType<lannevik.Dialog.ProgressDialog>());
			}

			Assert.Equal(1, start_page);
			Assert.True(pages.Count > 1);
			List<string> all = pages.SelectMany(p => p).ToList();
			for (int i = 0; i < 40; i++)
			{
				Assert.Single(all, "Person " + i);
				Assert.Single(all, "Stadt " + i);
			}
			for (int p = 0; p < pages.Count; p++)
			{
				// %PageNo% and %PageLast% resolve to the 1-based page number and the page total,
				// so the second of three pages reads "Seite 2 / 3".
				Assert.Contains("Seite " + (p + 1) + " / " + pages.Count, pages[p]);
				Assert.Contains("Name", pages[p]);
			}
			// The closing block's text is laid out after every row.
			Assert.Equal("Ende", all.Last());
			// The PDF has as many pages as the preview laid out.
			Assert.Equal(pages.Count, PrintedPages(before));
		}

		[Fact]
		public void TextCarriedToTheNextPageLeavesTheRowLayoutAlone()
		{
			// Each city has four lines in a 6 mm box, so every row carries text over to the next page.
			Report report = ListLayout();
			// The same path as in the save test: floating area, table, row section, block, then
			// the second text of the block, the city.
			ReportItem city = report.Items.Items[1].Items[0].Items[1].Items[0].Items[1];
			city.PagebreakMinimum = 0.1m;

			var mapping = new Mapping();
			mapping.Add("Name");
			mapping.Add("City");
			var data = new ReportData();
			data.SetMapping(mapping);
			data.SetRowData(Enumerable.Range(0, 8).Select(i => (object)new[] { "Person " + i, "Stadt " + i + "\nZeile 2\nZeile 3\nZeile 4" }).ToList());
			var generator = new Generator();
			generator.AddReportData(data);

			List<List<string>> pages = null;
			using (var owner = new Form())
			{
				owner.Show();
				WhileModal(() => generator.Print(owner, report, true, "PDF"), () =>
				{
					var preview = Application.OpenForms.OfType<lannevik.Dialog.Preview>().FirstOrDefault(f => f.Visible);
					// Until a layout exists the tick does nothing. After that the texts are taken
					// and the preview is closed without printing.
					if (preview == null || LaidOutTexts().Count == 0)
						return;
					pages = LaidOutTexts();
					preview.Close();
				});
				ProgressDialogs.WaitClosed(10);
			}

			List<string> all = pages.SelectMany(p => p).ToList();
			for (int i = 0; i < 8; i++)
				Assert.Contains(all, text => text.StartsWith("Stadt " + i + "\n"));
			// The template item keeps its placeholder: carrying text over must not write a row's
			// value back into the layout.
			Assert.Equal("%City%", city.Value);
		}

		[Fact]
		public void GridPrintsItsRowsAsTablePagesToPdf()
		{
			using (var owner = new Form())
			{
				var grid = new DataGridView();
				owner.Controls.Add(grid);
				owner.Show();
				grid.Columns.Add("Name", "Name");
				grid.Columns.Add("City", "Ort");
				// 120 rows give the printer enough lines to need more than one page.
				for (int i = 0; i < 120; i++)
					grid.Rows.Add("Person " + i, "Stadt " + i);
				var view = new GridView(owner, grid);
				var infos = new GridViewPrintInfos { Filename = "list.csv", Titel = "Adressen", Copyright = "(C)" };

				DateTime before = DateTime.Now;
				WhileModal(() => view.Print(owner, infos), () =>
				{
					// Mono's print dialog: the queue "PDF" is chosen, OK prints.
					foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Text == "Print").ToList())
						dialog.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
				});
				// 120 rows of 11 pt (about 5.2 mm) fill three A4 portrait pages.
				Assert.Equal(3, PrintedPages(before));
			}
		}
	}
}
