/*
 * Tests the table editor's main form by calling its menu handlers through reflection, with the
 * nested Editor owning the form, a temporary folder and a timer that answers modal dialogs. A test
 * queues one answer per expected dialog and passes it to Menu. Menu runs the handler
 * synchronously, and the timer, ticking inside each dialog's message loop, takes the next answer
 * for every newly seen dialog. Menu then waits for progress dialogs to close and rethrows any
 * failure from an answer. Static helpers build the answers and write CSV, dBase and SQLite input,
 * and assertions read the grid back through GridView.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Framework;
using lannevik.Structure.CSV;
using Xunit;

namespace Tests.Programs
{
	// The table editor's main form, driven through its own handlers behind the
	// licence check (the form is created and loaded, never shown, so OnShownEvent does not run).
	// Modal dialogs are answered from a timer, as a user would answer them.
	public class CSVEditorTests
	{
		/// <summary>
		/// The first header field is '#' and the others carry bracketed suffixes; the open test
		/// expects only Name, City and Note as headers. The third line starts with '#' and is read
		/// as a comment row. Quoted fields hold doubled quotes and a comma.
		/// </summary>
		public const string Csv = "#;Name[90];City[80];Note[100]\r\n"
			+ "Anna;Oslo;\"says \"\"hi\"\", then\"\r\n"
			+ "#Bert;Bergen;comment row\r\n"
			+ "Carl;\"Tromsø, north\";\r\n";

		/// <summary>
		/// Dispose stops the timer before disposing the form, so no tick touches a disposed window.
		/// </summary>
		sealed class Editor : IDisposable
		{
			public readonly CSVEditor.Main Form;
			public readonly string Dir;
			/// <summary>
			/// Answers are consumed in the order the dialogs appear, one per dialog. Menu clears
			/// the queue afterwards, so leftover answers never reach the next call.
			/// </summary>
			public readonly Queue<Action<Form>> Answers = new Queue<Action<Form>>();
			/// <summary>
			/// Holds 'TypeName:Caption' of each dialog on its first sighting; tests look for
			/// InfoDialog entries to spot error messages.
			/// </summary>
			public readonly List<string> Seen = new List<string>();
			/// <summary>
			/// A Forms timer ticks on the UI thread, and it keeps ticking while a modal dialog
			/// pumps messages, so it can answer dialogs opened by a handler still running.
			/// </summary>
			readonly Timer timer = new Timer { Interval = 150 };
			/// <summary>
			/// The dialog handled last and the time it was first seen; together they let Answer
			/// tell a new dialog from one it already answered.
			/// </summary>
			Form current;
			DateTime since;

			public Editor()
			{
				// The trailing '/' lets Write and the tests append file names directly.
				Dir = Path.Combine(Path.GetTempPath(), "csveditor-" + Guid.NewGuid().ToString("N")) + "/";
				Directory.CreateDirectory(Dir);
				Form = new CSVEditor.Main();
				// The form is shown without its Shown handler (the licence check): the test starts behind it.
				Form.Shown -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), Form, "OnShownEvent");
				timer.Tick += Answer;
				timer.Start();
				Form.Show();
				Form.Activate();
				Lines.DGV.Focus();
				Application.DoEvents();
			}

			/// <summary>
			/// A dialog is answered only on the tick that first sees it. If it is still open more
			/// than 8 seconds later it is aborted, so an answer that did not close it cannot block
			/// the test.
			/// </summary>
			void Answer(object sender, EventArgs e)
			{
				foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
				{
					// Skips the main form, hidden forms and non-modal windows such as the zoom
					// editor.
					if (form == Form || !form.Visible || !form.Modal) continue;
					if (form != current) { current = form; since = DateTime.Now; }
					else if ((DateTime.Now - since).TotalSeconds > 8) { form.DialogResult = DialogResult.Abort; continue; }
					else continue;
					Seen.Add(form.GetType().Name + ":" + form.Text);
					try
					{
						// With the queue empty a dialog is closed with OK, so unplanned dialogs
						// never stop a test.
						if (Answers.Count > 0) Answers.Dequeue()(form);
						else Ok(form);
					}
					catch (ObjectDisposedException) { }
					catch (Exception ex)
					{
						// A failed answer closes its dialog, so no dialog outlives the test.
						error = error ?? ex;
						// Error keeps only the first failure; Menu rethrows it once the handler
						// has returned.
						if (!form.IsDisposed) form.DialogResult = DialogResult.Abort;
					}
				}
			}
			Exception error;

			/// <summary>
			/// Reads a public or private instance field of the target, the main form by default.
			/// </summary>
			public object Field(string Name, object Target = null)
			{
				Target = Target ?? Form;
				return Target.GetType().GetField(Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Target);
			}

			/// <summary>
			/// Reads a field of the form's 'globals' object, where the grids and options are kept.
			/// </summary>
			public object Globals(string Name) => Field(Name, Field("globals"));

			public GridView Lines => (GridView)Globals("Lines");

			public object Call(string Name, params object[] Args)
			{
				var method = typeof(CSVEditor.Main).GetMethod(Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				// Menu handlers take (sender, EventArgs), so a call with no arguments gets null
				// and EventArgs.Empty.
				if (Args.Length == 0 && method.GetParameters().Length == 2) Args = new object[] { null, EventArgs.Empty };
				// Rethrows the handler's own exception with its stack instead of the reflection
				// wrapper.
				try { return method.Invoke(Form, Args); }
				catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); throw; }
			}

			// Calls a menu handler with the program's task scheduler: inside a test the current one is
			// xunit's, which starts the task that closes a progress dialog only after the test.
			public void Menu(string Handler, params Action<Form>[] Answers)
			{
				// Queued before the call, because the dialogs open while the handler runs.
				foreach (var answer in Answers) this.Answers.Enqueue(answer);
				var call = new System.Threading.Tasks.Task(() => Call(Handler));
				// RunSynchronously runs the handler on this thread with the default scheduler as
				// the current one; GetResult rethrows its exception unwrapped.
				try { call.RunSynchronously(System.Threading.Tasks.TaskScheduler.Default); call.GetAwaiter().GetResult(); }
				finally { this.Answers.Clear(); }
				// The test goes on once the handler's progress dialogs have closed.
				ProgressDialogs.WaitClosed(5);
				// Rethrown last, so progress dialogs are closed before the test fails.
				if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
			}

			public string Write(string Name, string Text)
			{
				File.WriteAllText(Dir + Name, Text);
				return Dir + Name;
			}

			public List<string[]> Table()
			{
				var rows = new List<string[]>();
				for (int r = 0; r < Lines.RowCount; r++)
					rows.Add(Enumerable.Range(0, Lines.ColumnCount).Select(c => Lines.GetCell(r, c) ?? "").ToArray());
				return rows;
			}

			public string[] Headers() => Lines.GetColumnHeaders();

			/// <summary>
			/// Builds the whole table and takes one column from it.
			/// </summary>
			public string[] Column(int Index) => Table().Select(r => r[Index]).ToArray();

			// Selects a block of cells in the lines grid (a user's mouse drag).
			public void Select(int Row, int Col, int Rows = 1, int Cols = 1)
			{
				Form.Activate();
				Lines.DGV.Focus();
				Application.DoEvents();
				// The current cell is set before the block, so handlers that read the current cell
				// and those that read the selection agree.
				Lines.SetCurrentCell(Row, Col);
				Lines.SetSelectedArea(Row, Col, Rows, Cols);
				Focus(Lines.DGV);
				Application.DoEvents();
			}

			// Without a window manager under Xvfb no window is activated, so Focus() is ignored; the
			// focus is given to the grid as a user's click gives it.
			public static void Focus(Control Control)
			{
				// Calls the internal SetFocus of WinForms' XplatUI with the control's handle,
				// which bypasses window activation.
				typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI")
					.GetMethod("SetFocus", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, new object[] { Control.Handle });
			}

			public bool Marked(int Row) => ((RowTag)Lines.GetRow(Row).Tag).is_marked;

			public void Dispose()
			{
				timer.Stop();
				timer.Dispose();
				// The folder is deleted last and its errors are swallowed, so cleanup cannot fail
				// a test.
				Form.Dispose();
				try { Directory.Delete(Dir, true); } catch (Exception) { }
			}
		}

		// Runs a test on the test's own thread, as the other program tests do (under Mono a second
		// thread with windows takes the X events of the first).
		static void Sta(Action Body)
		{
			Body();
		}

		// Answers of the dialogs
		// Clicks the dialog's own OK (an OkCancel control's item or a button), else closes it with OK.
		static Action<Form> Ok => f => Click(f, "Ok", DialogResult.OK);
		/// <summary>
		/// Prefers a visible OkCancel menu item named 'Menu' plus Name, else a visible button whose
		/// text without '&amp;' equals Name ignoring case ('&amp;OK' matches 'Ok'). If the dialog
		/// still shows, its DialogResult is set to Else.
		/// </summary>
		static void Click(Form f, string Name, DialogResult Else)
		{
			var item = All(f).OfType<OkCancel>().SelectMany(o => All(o).OfType<MenuStrip>()).SelectMany(m => m.Items.Cast<ToolStripItem>())
				.FirstOrDefault(i => i.Name == "Menu" + Name && i.Visible);
			var button = All(f).OfType<Button>().FirstOrDefault(b => b.Visible && string.Equals(b.Text.Replace("&", ""), Name, StringComparison.OrdinalIgnoreCase));
			if (item != null) item.PerformClick();
			else if (button != null) button.PerformClick();
			if (!f.IsDisposed && f.Visible) f.DialogResult = Else;
		}
		static Action<Form> Cancel => f => Click(f, "Cancel", DialogResult.Cancel);

		/// <summary>
		/// Depth-first with each parent before its children; Pick's index counts radio buttons in
		/// this order.
		/// </summary>
		static IEnumerable<Control> All(Control Parent)
		{
			foreach (Control c in Parent.Controls)
			{
				yield return c;
				foreach (var k in All(c)) yield return k;
			}
		}

		// A Choice: picks the button with that index, then OK.
		static Action<Form> Pick(int Index) => f =>
		{
			// ElementAt throws when the dialog has fewer radio buttons than Index + 1, and the
			// answer then fails as a caught error.
			All(f).OfType<RadioButton>().ElementAt(Index).Checked = true;
			Ok(f);
		};

		// A file dialog of Mono: types the name and presses Save/Open.
		static Action<Form> FileName(string PathFilename) => f =>
		{
			// Takes the editable ComboBox of exactly that type, the file name box, then clicks
			// Save or Open.
			f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList && c.GetType() == typeof(ComboBox)).Text = PathFilename;
			f.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
		};

		static Editor OpenCsv(string Text = Csv)
		{
			var ed = new Editor();
			var file = ed.Write("people.csv", Text);
			// The file dialog is answered first, then the next dialog with OK.
			ed.Menu("MenuFileOpen_Click", FileName(file), Ok);
			return ed;
		}

		[Fact]
		public void OpenCsv_QuotesCommasAndCommentRows()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					Assert.Equal(new[] { "Name", "City", "Note" }, ed.Headers());
					var t = ed.Table();
					Assert.Equal(new[] { "Anna", "Oslo", "says \"hi\", then" }, t[0]);
					Assert.Equal(new[] { "Bert", "Bergen", "comment row" }, t[1]);
					Assert.Equal("Tromsø, north", t[2][1]);
					Assert.True(((RowTag)ed.Lines.GetRow(1).Tag).is_comment);
					Assert.False(((RowTag)ed.Lines.GetRow(0).Tag).is_comment);
					Assert.DoesNotContain(ed.Seen, s => s.StartsWith("InfoDialog"));
				}
			});
		}
		// A dBase III file with character fields.
		static void WriteDbf(string PathFilename, string[] Names, int[] Widths, string[][] Rows)
		{
			using (var w = new BinaryWriter(File.Create(PathFilename)))
			{
				// One flag byte per record plus the field widths: widths 10 and 20 make 31 bytes.
				int record = 1 + Widths.Sum();
				w.Write((byte)3); w.Write((byte)126); w.Write((byte)12); w.Write((byte)14);
				// Record count, then header length of 32 bytes plus 32 per field plus the
				// terminator (two fields: 32 + 64 + 1 = 97), then record length.
				w.Write(Rows.Length); w.Write((short)(32 + 32 * Names.Length + 1)); w.Write((short)record);
				// Twenty reserved bytes complete the 32-byte file header: 1 + 3 + 4 + 2 + 2 + 20.
				w.Write(new byte[20]);
				for (int i = 0; i < Names.Length; i++)
				{
					var name = new byte[11];
					System.Text.Encoding.ASCII.GetBytes(Names[i]).CopyTo(name, 0);
					// Each 32-byte descriptor holds an 11-byte zero-padded name, type 'C', 4
					// reserved bytes, the width, zero decimals and 14 reserved bytes.
					w.Write(name); w.Write((byte)'C'); w.Write(new byte[4]); w.Write((byte)Widths[i]); w.Write((byte)0); w.Write(new byte[14]);
				}
				w.Write((byte)0x0D);
				foreach (var row in Rows)
				{
					// A leading space marks the record as not deleted.
					w.Write((byte)' ');
					// Values are padded with spaces to the field width and written as ASCII, so
					// non-ASCII letters would not survive.
					for (int i = 0; i < Names.Length; i++) w.Write(System.Text.Encoding.ASCII.GetBytes(row[i].PadRight(Widths[i])));
				}
				w.Write((byte)0x1A);
			}
		}

		// Runs SQL on a SQLite file, by default making a table of two rows; gives the first value.
		static object Sqlite(string PathFilename, string Sql = "CREATE TABLE people (Name TEXT, City TEXT); INSERT INTO people VALUES ('Anna', 'Oslo'), ('Carl', 'Tromsø, north');")
		{
			using (var cn = new System.Data.SQLite.SQLiteConnection("Data Source=" + PathFilename))
			{
				cn.Open();
				using (var cmd = cn.CreateCommand())
				{
					cmd.CommandText = Sql;
					// ExecuteScalar gives the first column of the first row, and null for the
					// default CREATE and INSERT script.
					return cmd.ExecuteScalar();
				}
			}
		}

		[Fact]
		public void NewDocumentIsOneEmptyCell()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					ed.Menu("MenuFileNew_Click");
					Assert.Equal(1, ed.Lines.RowCount);
					Assert.Equal(1, ed.Lines.ColumnCount);
					Assert.Equal("", ed.Lines.GetCell(0, 0) ?? "");
					// A new document has no file behind it, so its path is empty.
					Assert.Equal("", ((PersistenceLastUsed)ed.Globals("current_using_data")).PathFilename);
				}
			});
		}

		[Fact]
		public void OpenSqliteTableAndDbaseFile()
		{
			Sta(() =>
			{
				using (var ed = new Editor())
				{
					var db = ed.Dir + "people.sqlite";
					Sqlite(db);
					ed.Menu("MenuFileOpen_Click", FileName(db), Ok);
					Assert.Equal(new[] { "Name", "City" }, ed.Headers());
					// Rows come back in insertion order, so row 1 holds the second insert.
					Assert.Equal(new[] { "Carl", "Tromsø, north" }, ed.Table()[1]);
					Assert.Equal(lannevik.IO.File.FileTypes.SQLite3, ((PersistenceLastUsed)ed.Globals("current_using_data")).FileType);

					var dbf = ed.Dir + "people.dbf";
					WriteDbf(dbf, new[] { "NAME", "CITY" }, new[] { 10, 20 }, new[] { new[] { "Anna", "Oslo" }, new[] { "Bert", "Bergen" } });
					ed.Menu("MenuFileOpen_Click", FileName(dbf), Ok);
					Assert.Equal(new[] { "NAME", "CITY" }, ed.Headers());
					// dBase values come back padded to the field width, so they are trimmed before
					// comparing.
					Assert.Equal(new[] { "Bert", "Bergen" }, ed.Table()[1].Select(c => c.Trim()).ToArray());
					Assert.Equal(lannevik.IO.File.FileTypes.DBase3, ((PersistenceLastUsed)ed.Globals("current_using_data")).FileType);
					Assert.DoesNotContain(ed.Seen, d => d.StartsWith("InfoDialog"));
				}
			});
		}

		[Fact]
		public void OpenAsDbase()
		{
			Sta(() =>
			{
				using (var ed = new Editor())
				{
					var dbf = ed.Dir + "town.dbf";
					// Only ASCII is written, so the non-ASCII letter is replaced beforehand.
					WriteDbf(dbf, new[] { "TOWN" }, new[] { 12 }, new[] { new[] { "Oslo" }, new[] { "Bergen" }, new[] { "Tromsø".Replace("ø", "o") } });
					// Open As first asks for a file type (the third choice), then the file, then
					// confirms.
					ed.Menu("MenuFileOpenAs_Click", Pick(2), FileName(dbf), Ok);
					Assert.Equal(new[] { "TOWN" }, ed.Headers());
					Assert.Equal(new[] { "Oslo", "Bergen", "Tromso" }, ed.Column(0).Select(c => c.Trim()).ToArray());

					// A file that is no dBase table: the error is shown and the grids work again.
					var broken = ed.Write("broken.dbf", "no table");
					// The second OK answers the error message about the broken file.
					ed.Menu("MenuFileOpen_Click", FileName(broken), Ok, Ok);
					Assert.Contains(ed.Seen, d => d.StartsWith("InfoDialog"));
					Assert.True(ed.Lines.DGV.Enabled);
					// in_event is back to 0 after the failed open.
					Assert.Equal(0, ed.Globals("in_event"));
				}
			});
		}

		[Fact]
		public void ReopenAndHistory()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					var file = ed.Dir + "people.csv";
					ed.Menu("MenuFileNew_Click");
					ed.Menu("MenuFileReopen_Click", Ok);
					Assert.Equal("Anna", ed.Lines.GetCell(0, 0));
					// Reopening puts the file at the head of the history.
					Assert.Equal(file, Persistence.Data.LastUsedList[0].PathFilename);

					ed.Menu("MenuFileNew_Click");
					// A menu item tagged with the history entry, as the history submenu's items
					// carry them.
					var item = new ToolStripMenuItem { Tag = Persistence.Data.LastUsedList[0] };
					ed.Answers.Enqueue(Ok);
					ed.Call("MenuFileUsedSelected_Click", item, EventArgs.Empty);
					Assert.Equal(3, ed.Lines.RowCount);
					Assert.Equal("Carl", ed.Lines.GetCell(2, 0));
				}
			});
		}

		[Fact]
		public void SaveCsvReadsBackTheSame()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					var file = ed.Dir + "people.csv";
					// A value holding the separator must be quoted on save for the table to read
					// back unchanged.
					ed.Lines.SetCell(0, 1, "Oslo; centre", false);
					ed.Menu("MenuFileSave_Click", Ok);
					Assert.Contains("Oslo; centre", File.ReadAllText(file));
					// The comment row is saved as '#' followed by its first field in quotes.
					Assert.Contains("#\"Bert\";", File.ReadAllText(file));
					var saved = ed.Table();
					ed.Menu("MenuFileNew_Click");
					ed.Menu("MenuFileReopen_Click", Ok);
					Assert.Equal(saved, ed.Table());
					Assert.True(((RowTag)ed.Lines.GetRow(1).Tag).is_comment);
				}
			});
		}

		[Fact]
		public void ExportVcardOneFilePerRow()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv("Vorname;Nachname\r\nAnna;Berg\r\nCarl;Dahl\r\n"))
				{
					// Exported in the afternoon: a time zone where it is 14 o'clock now (Etc/GMT-N is UTC+N).
					var zone = Environment.GetEnvironmentVariable("TZ");
					// Etc/GMT signs are reversed, so UTC hour minus 14 gives a zone at local
					// 14:00: at 09 UTC, 9 - 14 = -5 gives Etc/GMT-5, which is UTC+5. Hours 0 to 23
					// give -14 to +9, and each of these zones exists.
					Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (DateTime.UtcNow.Hour - 14).ToString("+0;-0"));
					// Cleared so that TimeZoneInfo.Local reads TZ again.
					TimeZoneInfo.ClearCachedData();
					try { ed.Menu("MenuFileExportVCard_Click", Pick(0), Ok, Ok); }
					finally { Environment.SetEnvironmentVariable("TZ", zone); TimeZoneInfo.ClearCachedData(); }
					var cards = Directory.GetFiles(ed.Dir, "*.vcf");
					Assert.Equal(2, cards.Length);
					Assert.Contains(cards, c => File.ReadAllText(c).Contains("Dahl"));
					// Accepts 14 or 15, so a run that crosses the full hour still passes.
					Assert.All(cards, c => Assert.Matches("REV:[0-9]{8}T1[45][0-9]{4}Z", File.ReadAllText(c)));
				}
			});
		}

		[Fact]
		public void CommentRowSavedWithCommentChar()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					ed.Select(0, 0);
					ed.Menu("MenuEditCommentOnOff_Click");
					Assert.True(((RowTag)ed.Lines.GetRow(0).Tag).is_comment);
					ed.Menu("MenuFileSave_Click", Ok);
					Assert.StartsWith("#", File.ReadLines(ed.Dir + "people.csv").ElementAt(1));
				}
			});
		}

		[Fact]
		public void DeleteKeyClearsSelectedCells()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					// The 2 by 2 block from (0,0) clears the first two columns of the first two
					// rows; the third column stays.
					ed.Select(0, 0, 2, 2);
					ed.Menu("MenuEditCellDelete_Click");
					Assert.Equal(new[] { "", "", "says \"hi\", then" }, ed.Table()[0]);
					Assert.Equal("", ed.Lines.GetCell(1, 1) ?? "");
					Assert.Equal("Carl", ed.Lines.GetCell(2, 0));
				}
			});
		}

		[Fact]
		public void SearchFirstAndNext()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv("A;B\r\nx;Oslo\r\nOslo;y\r\nz;z\r\n"))
				{
					((ToolStripComboBox)ed.Field("toolStripSearch")).Text = "Oslo";
					// The search starts at the table's top, not at the current cell (2,1): the
					// first match is (0,1), the next is (1,0), row by row.
					ed.Select(2, 1);
					ed.Menu("MenuSearchFirst_Click");
					Assert.Equal(0, ed.Lines.GetCurrentRowIndex());
					Assert.Equal(1, ed.Lines.GetCurrentColumnIndex());
					ed.Menu("MenuSearchNext_Click");
					Assert.Equal(1, ed.Lines.GetCurrentRowIndex());
					Assert.Equal(0, ed.Lines.GetCurrentColumnIndex());
				}
			});
		}

		[Fact]
		public void SortDescending()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					ed.Select(0, 0);
					// Two dialogs are answered with their first and second choice; the first
					// column must end up in descending order.
					ed.Menu("MenueActionSort_Click", Pick(0), Pick(1));
					Assert.Equal(new[] { "Carl", "Bert", "Anna" }, ed.Column(0));
				}
			});
		}

		[Fact]
		public void HelpMenuAboutAndLicence()
		{
			Sta(() =>
			{
				using (var ed = new Editor())
				{
					// Help is taken as the last top menu, and About as the last menu item in it.
					var help = ((MenuStrip)ed.Field("MenuStrip")).Items.Cast<ToolStripItem>().OfType<ToolStripMenuItem>().Last();
					Assert.NotEmpty(help.DropDownItems);
					var about = help.DropDownItems.Cast<ToolStripItem>().Last(i => i is ToolStripMenuItem);
					ed.Answers.Enqueue(Ok);
					about.PerformClick();
					Assert.NotEmpty(ed.Seen);

					// The licence dialog has the editor as its parent; cancelled without a valid code,
					// the check ends the program.
					ed.Answers.Enqueue(Cancel);
					// Only the dialog's appearance is checked, through Seen.
					help.DropDownItems["MenuHelpLicense"].PerformClick();
					Assert.Contains(ed.Seen, s => s.StartsWith("LicenseDialog2:"));
				}
			});
		}

		// Save as SQLite and dBase, export XML, export CSV and dBase through FieldMapping.

		const string Towns = "Name;City;Zip\r\nAnna;Oslo;0150\r\nCarl;\"Tromsø, north\";9008\r\n";

		// Types a text into the dialog's first text box (a new SQLite table's name, XML's root name), then OK.
		static Action<Form> Type(string Text) => f =>
		{
			// Fills the first visible, enabled, editable text box.
			All(f).OfType<TextBox>().First(t => t.Visible && t.Enabled && !t.ReadOnly).Text = Text;
			Ok(f);
		};

		[Fact]
		public void SaveAsSqliteAndDbaseReadBack()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv(Towns))
				{
					// Saved as, then reopened through the history: first SQLite, then dBase.
					var saved = ed.Table();
					// Save as, clear, reopen from history, then compare with the original rows
					// trimmed, since dBase pads values.
					Action<lannevik.IO.File.FileTypes, Action<Form>[]> roundTrip = (type, saveAs) =>
					{
						ed.Menu("MenuFileSaveAs_Click", saveAs);
						ed.Menu("MenuFileNew_Click");
						ed.Menu("MenuFileReopen_Click", Ok);
						Assert.Equal(type, ((lannevik.Framework.PersistenceLastUsed)ed.Globals("current_using_data")).FileType);
						Assert.Equal(new[] { "Name", "City", "Zip" }, ed.Headers());
						Assert.Equal(saved, ed.Table().Select(r => r.Select(c => c.Trim()).ToArray()).ToList());
					};
					roundTrip(lannevik.IO.File.FileTypes.SQLite3, new[] { Pick(1), FileName(ed.Dir + "towns.sqlite"), Type("TOWNS") });
					roundTrip(lannevik.IO.File.FileTypes.DBase3, new[] { Pick(2), Ok, FileName(ed.Dir + "towns.dbf") });

					// A plain save of an opened table keeps the types it was read with: it asks nothing (a
					// question of a changed schema is cancelled) and writes the table anew.
					var typed = ed.Dir + "typed.sqlite";
					// Declared types INTEGER and REAL test whether a plain save keeps each
					// column's type.
					Sqlite(typed, "CREATE TABLE towns (Name TEXT, Zip INTEGER, Area REAL); INSERT INTO towns VALUES ('Oslo', 150, 454.03);");
					ed.Menu("MenuFileOpen_Click", FileName(typed), Ok);
					ed.Menu("MenuFileSave_Click", Cancel);
					// group_concat gives one comma-joined string, returned as the first value.
					Assert.Equal("VARCHAR,INTEGER,DOUBLE", Sqlite(typed, "SELECT group_concat(type) FROM pragma_table_info('towns')"));
					Assert.Equal("Oslo text 150 integer 454.03 real", Sqlite(typed, "SELECT Name || ' ' || typeof(Name) || ' ' || Zip || ' ' || typeof(Zip) || ' ' || Area || ' ' || typeof(Area) FROM towns"));
					Assert.DoesNotContain(ed.Seen, d => d.StartsWith("InfoDialog"));
				}
			});
		}

		[Fact]
		public void ExportXml()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv(Towns))
				{
					var xml = ed.Dir + "towns.xml";
					// Answers the grouping choice, then the root element's name, then the file.
					ed.Menu("MenueFileExportXML", Pick(0), Type("Towns"), FileName(xml));
					// Grouped by the first column (the dialog's level 1): one Name element per row, its
					// other columns inside.
					var root = System.Xml.Linq.XDocument.Load(xml).Root;
					Assert.Equal("Towns", root.Name.LocalName);
					var names = root.Elements().ToList();
					Assert.Equal(new[] { "Name", "Name" }, names.Select(n => n.Name.LocalName));
					// The first text node of each Name element holds that row's first column.
					Assert.Equal(new[] { "Anna", "Carl" }, names.Select(n => n.Nodes().OfType<System.Xml.Linq.XText>().First().Value.Trim()));
					Assert.Equal(new[] { "Oslo", "Tromsø, north" }, names.Select(n => n.Element("City").Value));
					Assert.Equal("0150", names[0].Element("Zip").Value);
				}
			});
		}

		[Fact]
		public void ExportCsvAndDbaseThroughFieldMapping()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv(Towns))
				{
					var saved = ed.Table();
					// The mapping exports Name and City as Town to CSV, then only Town to dBase.
					Action<Form> town = f => { var g = All(f).OfType<DataGridView>().First(); g.Rows[1].Cells[0].Value = "Town"; g.Rows[2].Cells[1].Value = ""; Ok(f); };
					// Clears row 0's second cell, which leaves Town as the only exported column.
					Action<Form> townOnly = f => { All(f).OfType<DataGridView>().First().Rows[0].Cells[1].Value = ""; Ok(f); };
					var csv = ed.Dir + "export.csv";
					ed.Menu("MenuFileExportCSV_Click", Pick(0), town, FileName(csv), Ok);
					Assert.Contains("Tromsø, north", File.ReadAllText(csv));
					ed.Menu("MenuFileOpen_Click", FileName(csv), Ok);
					Assert.Equal(new[] { "Name", "Town" }, ed.Headers());
					// The export must equal the first two columns of the original rows.
					Assert.Equal(saved.Select(r => r.Take(2)), ed.Table());

					var dbf = ed.Dir + "export.dbf";
					// The dBase export asks for its file name last, after an extra confirmation.
					ed.Menu("MenueFileExportDBase_Click", Pick(0), townOnly, Ok, FileName(dbf));
					ed.Menu("MenuFileOpen_Click", FileName(dbf), Ok);
					Assert.Equal(new[] { "Town" }, ed.Headers());
					Assert.Equal(saved.Select(r => r[1]), ed.Column(0).Select(c => c.Trim()));
					Assert.DoesNotContain(ed.Seen, d => d.StartsWith("InfoDialog"));
				}
			});
		}

		// The column dialog: types the name and presses OK.
		static Action<Form> ColumnName(string Name) => f =>
		{
			All(f).OfType<TextBox>().First(t => t.Name == "textBox_ColumnName").Text = Name;
			Ok(f);
		};

		// Gives the focus back to the grid when the dialog closes, as a window manager does (Xvfb
		// runs none), then answers the dialog.
		static Action<Form> Back(Control Grid, Action<Form> Answer) => f =>
		{
			// Hooked before answering, so the focus is back on the grid when the dialog hides and
			// the next handler acts on its current cell.
			f.VisibleChanged += (s, e) => { if (!f.Visible) Editor.Focus(Grid); };
			Answer(f);
		};

		[Fact]
		public void UndoCellEditAndNewLine()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					ed.Select(0, 0);
					// Editing through the editing control goes through the grid's edit events, so
					// the undo handler can restore the old value.
					ed.Lines.DGV.BeginEdit(true);
					ed.Lines.DGV.EditingControl.Text = "Xena";
					ed.Lines.DGV.EndEdit();
					Assert.Equal("Xena", ed.Lines.GetCell(0, 0));
					ed.Menu("MenuEditUndo_Click");
					Assert.Equal("Anna", ed.Lines.GetCell(0, 0));

					ed.Select(2, 0);
					ed.Menu("MenuEditNewLine_Click");
					// A new line is added below the current row 2, giving 4 rows; undo brings back
					// 3.
					Assert.Equal(4, ed.Lines.RowCount);
					ed.Menu("MenuEditUndo_Click");
					Assert.Equal(3, ed.Lines.RowCount);
					Assert.Equal("Carl", ed.Lines.GetCell(2, 0));
				}
			});
		}

		[Fact]
		public void CutCopyPaste()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					ed.Select(0, 0, 2, 2);
					ed.Menu("MenuEditCopy_Click");
					ed.Select(1, 0);
					// The copied 2 by 2 block is inserted as new rows at row 1, so the first
					// column reads first, first, second, second, third, and inserted row 2 has an
					// empty third column.
					ed.Menu("MenuEditInsert_Click", Pick(1));
					Assert.Equal(new[] { "Anna", "Anna", "Bert", "Bert", "Carl" }, ed.Column(0));
					Assert.Equal(new[] { "Bert", "Bergen", "" }, ed.Table()[2]);
					ed.Menu("MenuEditUndo_Click");
					Assert.Equal(new[] { "Anna", "Bert", "Carl" }, ed.Column(0));

					ed.Select(2, 1);
					ed.Menu("MenuEditInsert_Click", Pick(0));
					// This choice overwrites cells from (2,1) without adding rows, so the count
					// stays 3.
					Assert.Equal(new[] { "Carl", "Anna", "Oslo" }, ed.Table()[2]);
					Assert.Equal(3, ed.Lines.RowCount);

					ed.Select(0, 1);
					// This choice inserts the block as columns at (0,1), shifting the old columns
					// right.
					ed.Menu("MenuEditInsert_Click", Pick(2));
					Assert.Equal(new[] { "Anna", "Anna", "Oslo", "Oslo", "says \"hi\", then" }, ed.Table()[0]);

					ed.Select(0, 0, 1, 2);
					ed.Menu("MenuEditCut_Click");
					Assert.Equal(new[] { "", "", "Oslo" }, ed.Table()[0].Take(3));
					// The cut cells reach the clipboard tab-separated, each row ending in CRLF.
					Assert.Equal("Anna\tAnna\r\n", Clipboard.GetText());
				}
			});
		}

		[Fact]
		public void RowsAndColumns()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					ed.Select(1, 0);
					ed.Menu("MenuEditInsertLine_Click");
					Assert.Equal(new[] { "Anna", "", "Bert", "Carl" }, ed.Column(0));
					ed.Select(1, 0);
					ed.Menu("MenuEditDeleteLine_Click");
					ed.Menu("MenuEditNewLine_Click");
					Assert.Equal(new[] { "Anna", "Bert", "Carl", "" }, ed.Column(0));

					ed.Select(0, 1);
					ed.Menu("MenuEditInsertColumn_Click", ColumnName("Zip"));
					Assert.Equal(new[] { "Name", "Zip", "City", "Note" }, ed.Headers());
					ed.Select(0, 1);
					ed.Menu("MenuEditEditColumn_Click", Back(ed.Lines.DGV, ColumnName("Post")));
					Assert.Equal("Post", ed.Headers()[1]);
					ed.Menu("MenuEditDeleteColumn_Click");
					ed.Menu("MenuEditNewColumn_Click", ColumnName("Mail"));
					Assert.Equal(new[] { "Name", "City", "Note", "Mail" }, ed.Headers());

					ed.Select(0, 0);
					ed.Menu("MenuEditMoveDown_Click");
					// Moving down swaps row 0 with row 1.
					Assert.Equal(new[] { "Bert", "Anna", "Carl", "" }, ed.Column(0));
					ed.Menu("MenuEditMoveUp_Click");
					ed.Select(0, 0);
					ed.Menu("MenuEditMoveRight_Click");
					Assert.Equal(new[] { "City", "Name", "Note", "Mail" }, ed.Headers());
					Assert.Equal(new[] { "Oslo", "Anna" }, ed.Table()[0].Take(2));
					ed.Menu("MenuEditMoveLeft_Click");
					Assert.Equal(new[] { "Name", "City" }, ed.Headers().Take(2));

					ed.Select(0, 0, 3, 2);
					ed.Menu("MenuEditSwapRows_Click");
					// Swapping rows over the selected rows 0 to 2 reverses their order.
					Assert.Equal(new[] { "Carl", "Bert", "Anna", "" }, ed.Column(0));
					ed.Menu("MenuEditSwapColumns_Click");
					Assert.Equal(new[] { "Tromsø, north", "Carl" }, ed.Table()[0].Take(2));

					ed.Menu("MenuEditGotoTableEnd_Click");
					// After the earlier new line the table has 4 rows, so its end is row 3.
					Assert.Equal(3, ed.Lines.GetCurrentRowIndex());
					ed.Menu("MenuEditGotoTableStart_Click");
					Assert.Equal(0, ed.Lines.GetCurrentRowIndex());
					// With the data grid focused, up and down step through the lines.
					Editor.Focus((Control)ed.Field("dataGridData"));
					ed.Menu("MenuEditGotoNextLine_Click");
					ed.Menu("MenuEditGotoNextLine_Click");
					ed.Menu("MenuEditGotoPrevLine_Click");
					Assert.Equal(1, ed.Lines.GetCurrentRowIndex());
				}
			});
		}

		[Fact]
		public void InsertColumnKeepsTheCurrentLineInTheDataView()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					ed.Select(2, 1);
					ed.Menu("MenuEditInsertColumn_Click");
					// The data view shows the current line as its row 0, so after the insert it
					// must still show row 2.
					Assert.Equal("Carl", ((GridView)ed.Globals("Data")).GetCell(0, 0));
				}
			});
		}

		// Replace, marks, options.

		// Text typed into a box as a user types it (a set of Text counts as the program's own).
		static void Type(Control Box, string Text) => (Box as TextBox ?? All(Box).OfType<TextBox>().First()).SelectedText = Text;
		/// <summary>
		/// Finds the first descendant of that name and throws if there is none.
		/// </summary>
		static Control Named(Control Parent, string Name) => All(Parent).First(c => c.Name == Name);

		[Fact]
		public void ReplaceOnceThenAll()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv("A;B\r\nx;Oslo\r\nOslo;y\r\nz;Oslo Oslo\r\n"))
				{
					ed.Menu("MenuSearchReplace_Click");
					var dialog = Application.OpenForms.OfType<lannevik.Dialog.SearchAndReplace>().Single();
					try
					{
						// 'oslo' matches 'Oslo', so the search ignores case.
						Type(Named(dialog, "comboBoxSearch"), "oslo");
						Type(Named(dialog, "comboBoxReplace"), "Bergen");
						((Button)Named(dialog, "buttonSearch")).PerformClick();
						Assert.Equal(new[] { 0, 1 }, new[] { ed.Lines.GetCurrentRowIndex(), ed.Lines.GetCurrentColumnIndex() });
						((Button)Named(dialog, "buttonReplace")).PerformClick();
						Assert.Equal("Bergen", ed.Lines.GetCell(0, 1));
						// Replace changes the found cell and moves on to the next match at (1,0).
						Assert.Equal(new[] { 1, 0 }, new[] { ed.Lines.GetCurrentRowIndex(), ed.Lines.GetCurrentColumnIndex() });
						((Button)Named(dialog, "buttonReplaceAll")).PerformClick();
						// Replace all also changes both matches inside one cell.
						Assert.Equal(new[] { "Bergen", "Bergen", "Bergen Bergen" }, new[] { ed.Lines.GetCell(0, 1), ed.Lines.GetCell(1, 0), ed.Lines.GetCell(2, 1) });
					}
					finally
					{
						// Closed in finally, so the dialog never outlives a failing assertion.
						dialog.Close();
						dialog.Dispose();
					}
					// The replacement text is kept in the dialog's history list.
					Assert.True(((lannevik.Basic.SmartTextCollection)ed.Globals("ReplaceValues")).Contains("Bergen"));
				}
			});
		}

		[Fact]
		public void MarksTwinsContentLinesAndRemove()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv("A;B\r\nx;1\r\ny;2\r\nx;3\r\nz;4\r\nx;5\r\n"))
				{
					// Reads the marked flag of each row's RowTag.
					Func<bool[]> marks = () => Enumerable.Range(0, ed.Lines.RowCount).Select(ed.Marked).ToArray();
					ed.Select(0, 0);
					// With the first choice, rows whose first column equals the current cell's 'x'
					// are marked: rows 0, 2 and 4.
					ed.Menu("MenuActionMarkTwins_Click", Pick(1));
					Assert.Equal(new[] { true, false, true, false, true }, marks());
					ed.Select(0, 0, 5, 1);
					// Inverting over the selected 5 rows flips every mark.
					ed.Menu("MenueActionInvert_Click");
					Assert.Equal(new[] { false, true, false, true, false }, marks());
					ed.Menu("MenueActionRelease_Click");
					Assert.DoesNotContain(true, marks());

					ed.Select(0, 0);
					ed.Menu("MenuActionMarkContent_Click", Pick(0));
					Assert.Equal(new[] { false, false, true, false, true }, marks());
					ed.Select(1, 0);
					ed.Menu("MenueActionMarkToggleCurrentLine_Click");
					ed.Select(2, 0, 2, 1);
					ed.Menu("MenueActionMarkAdapt_Click");
					// Toggling marks row 1, and adapting over rows 2 and 3 leaves row 2 unmarked,
					// giving rows 1 and 4.
					Assert.Equal(new[] { false, true, false, false, true }, marks());
					ed.Menu("MenueActionRemove_Click");
					// Removing the marked rows 1 and 4 leaves the values 1, 3 and 4.
					Assert.Equal(new[] { "1", "3", "4" }, ed.Column(1));
				}
			});
		}

		[Fact]
		public void OptionsSplittingZoomFontRegisterLanguage()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					var options = (CSVEditor.OptionVars)ed.Globals("Options");
					// Both settings are kept so the toggles below can be reverted before the
					// options are saved.
					bool show = options.SplittingShowData, auto = options.SplittingAutomaticSize;
					ed.Menu("MenuOptSplittingShowData_Click");
					ed.Menu("MenuOptSplittingAutomaticSize_Click");
					Assert.Equal(!show, ((DataGridView)ed.Field("dataGridData")).Visible);
					Assert.Equal(!auto, ((ToolStripMenuItem)ed.Field("MenuOptSplittingAutomaticSize")).Checked);

					// The zoom editor: an edit is stored when Alt+Down steps on, Ctrl+S saves the file.
					ed.Select(0, 1);
					ed.Menu("MenueOpt_ZoomEditor_Click");
					var zoom = (CSVEditor.Dialog.ZoomEdit)ed.Globals("zoom_edit");
					try
					{
						var text = (TextBox)ed.Field("textBox", zoom);
						Assert.Equal("Oslo", text.Text);
						text.Text = "Oslo centre";
						((ToolStripMenuItem)ed.Field("MenuGoOneDown", zoom)).PerformClick();
						Assert.Equal("Oslo centre", ed.Lines.GetCell(0, 1));
						Assert.Equal("Bergen", text.Text);
						ed.Answers.Enqueue(Ok);
						((ToolStripMenuItem)ed.Field("MenuSave", zoom)).PerformClick();
						Assert.Contains("Oslo centre", File.ReadAllText(ed.Dir + "people.csv"));
					}
					finally
					{
						zoom.Close();
					}
					// Closing the zoom editor turns the option off.
					Assert.False(options.ZoomEditor);
					// The save above stored the options with the zoom editor open: stored again as before.
					ed.Menu("MenuOptSplittingShowData_Click");
					ed.Menu("MenuOptSplittingAutomaticSize_Click");
					ed.Menu("MenuFileSave_Click", Ok);

					// A font picked in the font dialog reaches both grids.
					ed.Menu("MenuOptFont_Click", f => { All(f).OfType<ListBox>().First(l => l.Items.Contains("16")).SelectedItem = "16"; Ok(f); });
					Assert.Equal(16, (int)ed.Lines.DGV.DefaultCellStyle.Font.Size);
					Assert.Equal(16, (int)((DataGridView)ed.Field("dataGridData")).DefaultCellStyle.Font.Size);

					// Register *.csv writes the file type to the registry (Mono's under Linux).
					var root = Microsoft.Win32.Registry.ClassesRoot;
					// Keys are removed afterwards only when they did not exist before the test.
					bool had = root.OpenSubKey(".csv") != null;
					try
					{
						ed.Menu("MenuOpRegisterCSV_Click");
						using (var key = root.OpenSubKey(".csv"))
							Assert.Equal("lannevik.CSVeditor2x", key.GetValue(""));
						using (var key = root.OpenSubKey(@"lannevik.CSVeditor2x\shell\open\command"))
							Assert.EndsWith(" \"%1\"", (string)key.GetValue(""));
					}
					finally
					{
						if (!had) { root.DeleteSubKeyTree(".csv", false); root.DeleteSubKeyTree("lannevik.CSVeditor2x", false); }
					}

					// The language menu's entries set the language through MenuOptLanguage_Click.
					var menu = (ToolStripMenuItem)((ToolStripMenuItem)((MenuStrip)ed.Field("MenuStrip")).Items["MenuOptions"]).DropDownItems["MenuOptionsLanguage"];
					var item = menu.DropDownItems.Cast<ToolStripItem>().Last();
					item.PerformClick();
					// The chosen entry's Tag becomes the stored language.
					Assert.Equal(item.Tag, lannevik.Framework.Persistence.Data.Language);
				}
			});
		}
	}
}
