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
	// C2-C6, C9-C21: the table editor's main form, driven through its own handlers behind the
	// licence check (the form is created and loaded, never shown, so OnShownEvent does not run).
	// Modal dialogs are answered from a timer, as a user would answer them.
	public partial class CSVEditorTests
	{
		public const string Csv = "#;Name[90];City[80];Note[100]\r\n"
			+ "Anna;Oslo;\"says \"\"hi\"\", then\"\r\n"
			+ "#Bert;Bergen;comment row\r\n"
			+ "Carl;\"Tromsø, north\";\r\n";

		sealed class Editor : IDisposable
		{
			public readonly CSVEditor.Main Form;
			public readonly string Dir;
			public readonly Queue<Action<Form>> Answers = new Queue<Action<Form>>();
			public readonly List<string> Seen = new List<string>();
			readonly Timer timer = new Timer { Interval = 150 };
			Form current;
			DateTime since;

			public Editor()
			{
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

			void Answer(object sender, EventArgs e)
			{
				foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
				{
					if (form == Form || !form.Visible || !form.Modal) continue;
					if (form != current) { current = form; since = DateTime.Now; }
					else if ((DateTime.Now - since).TotalSeconds > 8) { form.DialogResult = DialogResult.Abort; continue; }
					else continue;
					Seen.Add(form.GetType().Name + ":" + form.Text);
					try
					{
						if (Answers.Count > 0) Answers.Dequeue()(form);
						else Ok(form);
					}
					catch (ObjectDisposedException) { }
					catch (Exception ex)
					{
						// A failed answer closes its dialog, so no dialog outlives the test.
						error = error ?? ex;
						if (!form.IsDisposed) form.DialogResult = DialogResult.Abort;
					}
				}
			}
			Exception error;

			public object Field(string Name, object Target = null)
			{
				Target = Target ?? Form;
				return Target.GetType().GetField(Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Target);
			}

			public object Globals(string Name) => Field(Name, Field("globals"));

			public GridView Lines => (GridView)Globals("Lines");

			public object Call(string Name, params object[] Args)
			{
				var method = typeof(CSVEditor.Main).GetMethod(Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (Args.Length == 0 && method.GetParameters().Length == 2) Args = new object[] { null, EventArgs.Empty };
				try { return method.Invoke(Form, Args); }
				catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); throw; }
			}

			public void Menu(string Handler, params Action<Form>[] Answers)
			{
				foreach (var answer in Answers) this.Answers.Enqueue(answer);
				try { Call(Handler); }
				finally { this.Answers.Clear(); }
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

			public string[] Column(int Index) => Table().Select(r => r[Index]).ToArray();

			// Selects a block of cells in the lines grid (a user's mouse drag).
			public void Select(int Row, int Col, int Rows = 1, int Cols = 1)
			{
				Form.Activate();
				Lines.DGV.Focus();
				Application.DoEvents();
				Lines.SetCurrentCell(Row, Col);
				Lines.SetSelectedArea(Row, Col, Rows, Cols);
				Focus(Lines.DGV);
				Application.DoEvents();
			}

			// Without a window manager under Xvfb no window is activated, so Focus() is ignored; the
			// focus is given to the grid as a user's click gives it.
			public static void Focus(Control Control)
			{
				typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI")
					.GetMethod("SetFocus", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, new object[] { Control.Handle });
			}

			public bool Marked(int Row) => ((RowTag)Lines.GetRow(Row).Tag).is_marked;

			public void Dispose()
			{
				timer.Stop();
				timer.Dispose();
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
			All(f).OfType<RadioButton>().ElementAt(Index).Checked = true;
			Ok(f);
		};

		// A file dialog of Mono: types the name and presses Save/Open.
		static Action<Form> FileName(string PathFilename) => f =>
		{
			f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList && c.GetType() == typeof(ComboBox)).Text = PathFilename;
			f.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
		};

		static Editor OpenCsv(string Text = Csv)
		{
			var ed = new Editor();
			var file = ed.Write("people.csv", Text);
			ed.Menu("MenuFileOpen_Click", FileName(file), Ok);
			return ed;
		}

		[Fact]
		public void C3_OpenCsv_QuotesCommasAndCommentRows()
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
				int record = 1 + Widths.Sum();
				w.Write((byte)3); w.Write((byte)126); w.Write((byte)12); w.Write((byte)14);
				w.Write(Rows.Length); w.Write((short)(32 + 32 * Names.Length + 1)); w.Write((short)record);
				w.Write(new byte[20]);
				for (int i = 0; i < Names.Length; i++)
				{
					var name = new byte[11];
					System.Text.Encoding.ASCII.GetBytes(Names[i]).CopyTo(name, 0);
					w.Write(name); w.Write((byte)'C'); w.Write(new byte[4]); w.Write((byte)Widths[i]); w.Write((byte)0); w.Write(new byte[14]);
				}
				w.Write((byte)0x0D);
				foreach (var row in Rows)
				{
					w.Write((byte)' ');
					for (int i = 0; i < Names.Length; i++) w.Write(System.Text.Encoding.ASCII.GetBytes(row[i].PadRight(Widths[i])));
				}
				w.Write((byte)0x1A);
			}
		}

		static void WriteSqlite(string PathFilename)
		{
			using (var cn = new System.Data.SQLite.SQLiteConnection("Data Source=" + PathFilename))
			{
				cn.Open();
				using (var cmd = cn.CreateCommand())
				{
					cmd.CommandText = "CREATE TABLE people (Name TEXT, City TEXT); INSERT INTO people VALUES ('Anna', 'Oslo'), ('Carl', 'Tromsø, north');";
					cmd.ExecuteNonQuery();
				}
			}
		}

		[Fact]
		public void C2_NewDocumentIsOneEmptyCell()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					ed.Menu("MenuFileNew_Click");
					Assert.Equal(1, ed.Lines.RowCount);
					Assert.Equal(1, ed.Lines.ColumnCount);
					Assert.Equal("", ed.Lines.GetCell(0, 0) ?? "");
					Assert.Equal("", ((PersistenceLastUsed)ed.Globals("current_using_data")).PathFilename);
				}
			});
		}

		[Fact]
		public void C3_OpenSqliteTableAndDbaseFile()
		{
			Sta(() =>
			{
				using (var ed = new Editor())
				{
					var db = ed.Dir + "people.sqlite";
					WriteSqlite(db);
					ed.Menu("MenuFileOpen_Click", FileName(db), Ok);
					Assert.Equal(new[] { "Name", "City" }, ed.Headers());
					Assert.Equal(new[] { "Carl", "Tromsø, north" }, ed.Table()[1]);
					Assert.Equal(lannevik.IO.File.FileTypes.SQLite3, ((PersistenceLastUsed)ed.Globals("current_using_data")).FileType);

					var dbf = ed.Dir + "people.dbf";
					WriteDbf(dbf, new[] { "NAME", "CITY" }, new[] { 10, 20 }, new[] { new[] { "Anna", "Oslo" }, new[] { "Bert", "Bergen" } });
					ed.Menu("MenuFileOpen_Click", FileName(dbf), Ok);
					Assert.Equal(new[] { "NAME", "CITY" }, ed.Headers());
					Assert.Equal(new[] { "Bert", "Bergen" }, ed.Table()[1].Select(c => c.Trim()).ToArray());
					Assert.Equal(lannevik.IO.File.FileTypes.DBase3, ((PersistenceLastUsed)ed.Globals("current_using_data")).FileType);
					Assert.DoesNotContain(ed.Seen, d => d.StartsWith("InfoDialog"));
				}
			});
		}

		[Fact]
		public void C4_OpenAsDbase()
		{
			Sta(() =>
			{
				using (var ed = new Editor())
				{
					var dbf = ed.Dir + "town.dbf";
					WriteDbf(dbf, new[] { "TOWN" }, new[] { 12 }, new[] { new[] { "Oslo" }, new[] { "Bergen" }, new[] { "Tromsø".Replace("ø", "o") } });
					ed.Menu("MenuFileOpenAs_Click", Pick(2), FileName(dbf), Ok);
					Assert.Equal(new[] { "TOWN" }, ed.Headers());
					Assert.Equal(new[] { "Oslo", "Bergen", "Tromso" }, ed.Column(0).Select(c => c.Trim()).ToArray());
				}
			});
		}

		[Fact]
		public void C5_ReopenAndHistory()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					var file = ed.Dir + "people.csv";
					ed.Menu("MenuFileNew_Click");
					ed.Menu("MenuFileReopen_Click", Ok);
					Assert.Equal("Anna", ed.Lines.GetCell(0, 0));
					Assert.Equal(file, Persistence.Data.LastUsedList[0].PathFilename);

					ed.Menu("MenuFileNew_Click");
					var item = new ToolStripMenuItem { Tag = Persistence.Data.LastUsedList[0] };
					ed.Answers.Enqueue(Ok);
					ed.Call("MenuFileUsedSelected_Click", item, EventArgs.Empty);
					Assert.Equal(3, ed.Lines.RowCount);
					Assert.Equal("Carl", ed.Lines.GetCell(2, 0));
				}
			});
		}

		[Fact]
		public void C6_SaveCsvReadsBackTheSame()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					var file = ed.Dir + "people.csv";
					ed.Lines.SetCell(0, 1, "Oslo; centre", false);
					ed.Menu("MenuFileSave_Click", Ok);
					Assert.Contains("Oslo; centre", File.ReadAllText(file));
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
		public void C9_ExportVcardOneFilePerRow()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv("Vorname;Nachname\r\nAnna;Berg\r\nCarl;Dahl\r\n"))
				{
					ed.Menu("MenuFileExportVCard_Click", Pick(0), Ok, Ok);
					var cards = Directory.GetFiles(ed.Dir, "*.vcf");
					Assert.Equal(2, cards.Length);
					Assert.Contains(cards, c => File.ReadAllText(c).Contains("Dahl"));
				}
			});
		}

		[Fact]
		public void C15_CommentRowSavedWithCommentChar()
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
		public void C16_DeleteKeyClearsSelectedCells()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					ed.Select(0, 0, 2, 2);
					ed.Menu("MenuEditCellDelete_Click");
					Assert.Equal(new[] { "", "", "says \"hi\", then" }, ed.Table()[0]);
					Assert.Equal("", ed.Lines.GetCell(1, 1) ?? "");
					Assert.Equal("Carl", ed.Lines.GetCell(2, 0));
				}
			});
		}

		[Fact]
		public void C17_SearchFirstAndNext()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv("A;B\r\nx;Oslo\r\nOslo;y\r\nz;z\r\n"))
				{
					((ToolStripComboBox)ed.Field("toolStripSearch")).Text = "Oslo";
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
		public void C18_SortDescending()
		{
			Sta(() =>
			{
				using (var ed = OpenCsv())
				{
					ed.Select(0, 0);
					ed.Menu("MenueActionSort_Click", Pick(0), Pick(1));
					Assert.Equal(new[] { "Carl", "Bert", "Anna" }, ed.Column(0));
				}
			});
		}

		[Fact]
		public void C21_HelpMenuAbout()
		{
			Sta(() =>
			{
				using (var ed = new Editor())
				{
					var help = ((MenuStrip)ed.Field("MenuStrip")).Items.Cast<ToolStripItem>().OfType<ToolStripMenuItem>().Last();
					Assert.NotEmpty(help.DropDownItems);
					var about = help.DropDownItems.Cast<ToolStripItem>().Last(i => i is ToolStripMenuItem);
					ed.Answers.Enqueue(Ok);
					about.PerformClick();
					Assert.NotEmpty(ed.Seen);
				}
			});
		}
	}
}
