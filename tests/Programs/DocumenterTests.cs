using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Documenter.Structure;
using lannevik.Actuator;
using lannevik.Framework;
using lannevik.Structure.SerachAndReplace;
using lannevik.Transform;
using Xunit;

namespace Tests.Programs
{
	// Documenter's main form, created and driven through its own handlers behind the start checks
	// (update, integrity and licence run in DocumenterForm_Shown, which is never called here).
	// The article and code editors host the WPF box, which Mono lacks: their rich text stays in the editor's field.
	public class DocumenterTests : IDisposable
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
		const string Rtf = "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Arial;}}\\f0 Hallo Welt\\par}";
		readonly string dir = Path.Combine(Path.GetTempPath(), "D-" + Guid.NewGuid().ToString("N")) + "/";

		public DocumenterTests()
		{
			Directory.CreateDirectory(dir);
		}

		// Save and open show a progress dialog on a thread of its own: it is closed and its thread joined.
		public void Dispose()
		{
			foreach (var dialog in Application.OpenForms.OfType<lannevik.Dialog.ProgressDialog>().ToList())
				dialog.Close(true);
			// The main window makes itself the program's main form; later tests own other forms.
			Setting.MainForm = null;
		}

		static object Field(object Target, string Name)
		{
			return Target.GetType().GetField(Name, Any).GetValue(Target);
		}

		static object Invoke(object Target, string Name, params object[] Args)
		{
			return Target.GetType().GetMethod(Name, Any, null, Args.Select(a => a.GetType()).ToArray(), null).Invoke(Target, Args);
		}

		static void Click(object Target, string Name, object Sender = null)
		{
			Target.GetType().GetMethod(Name, Any).Invoke(Target, new[] { Sender, EventArgs.Empty });
		}

		static Documenter.Main Start()
		{
			var form = new Documenter.Main();
			Assert.NotEqual(IntPtr.Zero, form.Handle);
			Click(form, "DocumenterForm_Load");
			return form;
		}

		// Shows the form without its Load and Shown handlers (the start checks run in Shown), so that its controls can take the focus.
		static void Show(Form Form)
		{
			foreach (var name in new[] { "DocumenterForm_Load", "DocumenterForm_Shown" })
			{
				var handler = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), Form, name);
				Form.Load -= handler;
				Form.Shown -= handler;
			}
			Form.Show();
			Application.DoEvents();
		}

		static TreeViewer Tree(Form Form)
		{
			return (TreeViewer)Field(Form, "Tree");
		}

		static TreeNodeCollection Roots(Form Form)
		{
			return ((TreeView)Field(Tree(Form), "treeView")).Nodes;
		}

		static TextTreeItem Selected(Form Form)
		{
			return Tree(Form).SelectedItem<TextTreeItem>();
		}

		static EditBox Title(Form Form, string Editor)
		{
			return (EditBox)Field(Field(Form, Editor), "textBox_Title");
		}

		static string AsXml(Form Form)
		{
			return string.Join("\n", Tree(Form).AsTree<TextTreeItem>().Select(item => NetToXml_5_2.Get((object)item).AsString("\t")));
		}

		// Chapter "Intro" with an article, a table (one cell), a figure and a code item inside.
		static void MakeProject(Form Form)
		{
			Click(Form, "MenueNodeAddChapter_Click");
			Title(Form, "ChapterEdit").Text = "Intro";
			Invoke(Form, "PopControl");
			Click(Form, "MenueNodeAddArticle_Click");
			Title(Form, "ArticleEditPanel").Text = "Artikel";
			((lannevik.Edit.Actuator.RichTextEditor)Field(Field(Form, "ArticleEditPanel"), "Editor")).Rtf = Rtf;
			Invoke(Form, "PopControl");
			Click(Form, "MenueNodeAddTable_Click");
			Title(Form, "TableEdit").Text = "Tabelle";
			Click(Field(Form, "TableEdit"), "TableColumnInsert_Click");
			Invoke(Form, "PopControl");
			Click(Form, "MenueNodeAddFigure_Click");
			Title(Form, "FigureEdit").Text = "Bild";
			Field(Form, "FigureEdit").GetType().GetField("imageResize", Any).FieldType.GetProperty("Image").SetValue(Field(Field(Form, "FigureEdit"), "imageResize"), new Bitmap(4, 3));
			Invoke(Form, "PopControl");
			Click(Form, "MenuNodeAddCode_Click");
			Title(Form, "CodeEditPanel").Text = "Code";
			Invoke(Form, "PopControl");
		}

		[Fact]
		public void EditorZoomIsKeptAcrossStarts()
		{
			using (var form = Start())
			{
				((lannevik.Edit.Actuator.RichTextEditor)Field(Field(form, "ArticleEditPanel"), "Editor")).Zoom = 150;
				form.GetType().GetMethod("DocumenterForm_FormClosing", Any).Invoke(form, new object[] { null, new FormClosingEventArgs(CloseReason.UserClosing, false) });
			}
			using (var form = Start())
			{
				Assert.Equal(150, ((lannevik.Edit.Actuator.RichTextEditor)Field(Field(form, "CodeEditPanel"), "Editor")).Zoom);
			}
		}

		[Fact]
		public void OpensPlainAndCompressedProjectsAndListsThemAsRecent()
		{
			string xml;
			using (var form = Start())
			{
				MakeProject(form);
				xml = AsXml(form);
				Assert.Contains("Intro", xml);
				Assert.Contains("Artikel", xml);
				Assert.True((bool)Invoke(form, "SaveFile", new PersistenceLastUsed(dir + "p.xml")));
				Assert.True((bool)Invoke(form, "SaveFile", new PersistenceLastUsed(dir + "p.dcm")));
			}
			Assert.Equal('<', File.ReadAllText(dir + "p.xml").TrimStart()[0]);
			Assert.Equal(new byte[] { 0x1f, 0x8b }, File.ReadAllBytes(dir + "p.dcm").Take(2));
			using (var form = Start())
			{
				var lud = new PersistenceLastUsed(dir + "p.dcm");
				Assert.True((bool)Invoke(form, "OpenFile", lud));
				Assert.Equal(xml, AsXml(form));
				Invoke(form, "UpdateLastUsed", lud);
				Tree(form).Clear();
				var recent = ((ToolStripMenuItem)Field(form, "MenuFileLastUsed")).DropDownItems.Cast<ToolStripItem>().First(i => i.Tag == lud);
				Click(form, "MenuFileUsedSelected_Click", recent);
				Assert.Equal(xml, AsXml(form));
				Assert.True((bool)Invoke(form, "OpenFile", new PersistenceLastUsed(dir + "p.xml")));
				Assert.Equal(xml, AsXml(form));

				// Opened as after the file dialog of Datei ▸ Öffnen: the end of the progress dialog's loop
				// then raises ApplicationExit under Mono, yet the shown main form stays, with its menu.
				Show(form);
				ProgramLoopAttribute.AfterModalDialog(() =>
				{
					Assert.True((bool)Invoke(form, "OpenFile", new PersistenceLastUsed(dir + "p.xml")));
					ProgressDialogs.WaitClosed(10);
					for (int i = 0; i < 20; i++)
					{
						Application.DoEvents();
						System.Threading.Thread.Sleep(50);
					}
				});
				Assert.False(form.IsDisposed);
				Assert.NotEmpty(((MenuStrip)Field(form, "Menue")).Items);
			}
		}

		[Fact]
		public void SaveKeepsTheOldFileAsNumberedBackup()
		{
			using (var form = Start())
			{
				MakeProject(form);
				Assert.True((bool)Invoke(form, "SaveFile", new PersistenceLastUsed(dir + "p.dcm")));
				Click(form, "MenueNodeAddChapter_Click");
				Assert.True((bool)Invoke(form, "SaveFile", new PersistenceLastUsed(dir + "p.dcm")));
			}
			Assert.True(File.Exists(dir + "p.[001].bak"));
			using (var form = Start())
			{
				Assert.True((bool)Invoke(form, "OpenFile", new PersistenceLastUsed(dir + "p.dcm")));
				Assert.Equal(2, Roots(form).Count);
				Assert.Equal(6, Tree(form).Count);
			}
		}

		[Fact]
		public void TreePlacesMovesAndDeletesItems()
		{
			using (var form = Start())
			{
				MakeProject(form);
				var tree = Tree(form);
				// Items go into the selected chapter; a new chapter goes next to the chapter holding the selection.
				Assert.Equal(1, Roots(form).Count);
				Assert.Equal(4, tree.Selected.Parent.Nodes.Count);
				Click(form, "MenueNodeAddChapter_Click");
				Assert.Equal(2, Roots(form).Count);
				Assert.Equal(TextNodeTypes.Chapter, Selected(form).ItemData.TextNodeType);
				Click(form, "MenueNodeMoveUp_Click");
				Assert.Equal(0, tree.Selected.Index);
				Click(form, "MenueNodeMoveDown_Click");
				Assert.Equal(1, tree.Selected.Index);
				tree.Focus(0);
				Click(form, "MenueNodeExpand_Click");
				Assert.True(tree.Selected.IsExpanded);
				Click(form, "MenueNodeCollapse_Click");
				Assert.False(tree.Selected.IsExpanded);
				tree.Focus(Roots(form)[0].Nodes, 3);
				Click(form, "MenueNodeMoveLeft_Click");
				Assert.Equal(3, Roots(form).Count);
				Assert.Equal(TextNodeTypes.Code, Selected(form).ItemData.TextNodeType);
				Click(form, "MenueNodeMoveRight_Click");
				Assert.Equal(2, Roots(form).Count);
				tree.Focus(1);
				Click(form, "MenueNodeDelete_Click");
				Assert.Equal(1, Roots(form).Count);
				Assert.Equal(5, tree.Count);
			}
		}

		[Fact]
		public void TreeItemCopiesAndPastesWithItsChildren()
		{
			using (var form = Start())
			{
				MakeProject(form);
				Show(form);
				var tree = Tree(form);
				tree.Focus(0);
				tree.Focus();
				Application.DoEvents();
				Assert.True(tree.Focused);
				Click(form, "MenuEditCopy_Click");
				Click(form, "MenuEditPaste_Click");
				Assert.Equal(10, tree.CountNodes());
			}
		}

		[Fact]
		public void SearchFindsTextInTheEditorAndSkipsTables()
		{
			var vars = typeof(Settings).Assembly.GetType("Documenter.Structure.Vars");
			using (var form = Start())
			{
				MakeProject(form);
				Show(form);
				Tree(form).Focus(0);
				var title = Title(form, "ChapterEdit");
				title.Text = "Intro und Ende und";
				// The toolbar's search button opens the dialog; the search starts at the cursor in the
				// focused title (without a window manager Mono makes no form active).
				title.Focus();
				title.Select(7, 0);
				((ToolStripButton)Field(form, "ToolEditSearch")).PerformClick();
				var search = new Infos { search_for = "und", start_at = StartPoints.CursorPosition, case_sensitive = true };
				var find = form.GetType().GetMethod("Search", Any, null, new[] { typeof(Infos), typeof(bool) }, null);
				find.Invoke(form, new object[] { search, true });
				Assert.Equal(15, title.SelectionStart);
				((Form)vars.GetField("search_replace", Any).GetValue(null)).Dispose();

				// A closed window had the focus and, without a window manager, nothing gets it back: the
				// search starts at the chapter title (the editor's first control).
				using (var other = new Form())
				{
					other.Show();
					other.Focus();
				}
				((ToolStripButton)Field(form, "ToolEditSearch")).PerformClick();
				var dialog = (Form)vars.GetField("search_replace", Any).GetValue(null);
				Assert.NotNull(dialog);
				search.start_at = StartPoints.StartOfText;
				find.Invoke(form, new object[] { search, true });
				Assert.Equal(6, title.SelectionStart);
				// With a window manager Mono passes WM_WINDOWPOSCHANGED on with the LParam of the message
				// before (here a mouse position, x 12, y 0), not a WINDOWPOS.
				form.GetType().GetMethod("WndProc", Any).Invoke(form, new object[] { Message.Create(form.Handle, 0x47, IntPtr.Zero, (IntPtr)12) });
				((ToolStripButton)Field(form, "ToolEditSearchContinue")).PerformClick();
				Assert.Equal(15, title.SelectionStart);
				dialog.Dispose();

				// Tables and figures have no editor to search: the search does not start.
				vars.GetField("search_replace", Any).SetValue(null, null);
				Tree(form).Focus(Roots(form)[0].Nodes, 1);
				Assert.Equal(TextNodeTypes.Table, Selected(form).ItemData.TextNodeType);
				Click(form, "MenuEditSearch_Click");
				Assert.Null(vars.GetField("search_replace", Any).GetValue(null));
			}
		}

		[Fact]
		public void EditorsWriteTitleTableAndFigureBack()
		{
			using (var form = Start())
			{
				MakeProject(form);
				var tree = Tree(form);
				Assert.Equal("Intro", ((lannevikTreeViewHook<TextTreeItem>)Roots(form)[0].Tag).HookTag.ItemData.Title);
				Assert.Equal("Code", Selected(form).ItemData.Title);
				tree.Focus(tree.Selected.Parent.Nodes, 1);
				var table = (TableNodeData)Selected(form).ItemData;
				tree.Focus(tree.Selected.Parent.Nodes, 2);
				var figure = (FigureNodeData)Selected(form).ItemData;
				// The figure editor edits the title box it shows.
				Assert.Contains(Title(form, "FigureEdit"), ((Control)Field(form, "FigureEdit")).Controls.Cast<Control>());
				Assert.Equal("Bild", figure.Title);
				Assert.NotNull(figure.ScaledImage.Image);
				Assert.Equal(1, table.ColumnCount);

				// Pasted text goes into the current cell; the move buttons move the current row and column with their cells.
				Show(form);
				tree.Focus(tree.Selected.Parent.Nodes, 1);
				var edit = (Control)Field(form, "TableEdit");
				var grid = (TableGrid)Field(edit, "Data");
				Click(edit, "TableColumnInsert_Click");
				Click(edit, "TableRowInsert_Click");
				grid[0, 0].Focus();
				Application.DoEvents();
				Invoke(edit, "PasteText", "z0");
				for (int i = 1; i < 4; i++)
					grid[i / 2, i % 2].Text = "z" + i;
				Click(edit, "TableMoveDown_Click");
				Click(edit, "TableMoveRight_Click");
				Assert.Equal("z3 z2 z1 z0", Texts((TableNodeData)Invoke(form, "PopControl")));
				Click(edit, "TableMoveUp_Click");
				Click(edit, "TableMoveLeft_Click");
				Assert.Equal("z0 z1 z2 z3", Texts((TableNodeData)Invoke(form, "PopControl")));
			}
		}

		static string Texts(TableNodeData Table)
		{
			return string.Join(" ", Table.Data.SelectMany(row => row).Select(cell => new RichTextBox { Rtf = cell.Text }.Text.Trim()));
		}

		[Fact]
		public void PdfViewerOpensTheTexOutput()
		{
			File.WriteAllText(dir + "viewer", "#!/bin/sh\necho \"$PWD $1\" > " + dir + "shown\n");
			System.Diagnostics.Process.Start("chmod", "+x " + dir + "viewer").WaitForExit();
			var vars = typeof(Settings).Assembly.GetType("Documenter.Structure.Vars");
			var settings = (Settings)vars.GetField("settings", Any).GetValue(null);
			var options = (Options)vars.GetField("options", Any).GetValue(null);
			using (var form = Start())
			{
				settings.AuthorDocument.DocumentTitle = "Hand buch";
				settings.TexSettings.OutputPath = dir;
				options.ExePathes.PdfViewer = dir + "viewer";
				Click(form, "MenueExtraPdfViewer_Click");
				for (int i = 0; i < 100 && !File.Exists(dir + "shown"); i++)
					System.Threading.Thread.Sleep(50);
				Assert.Equal(dir.TrimEnd('/') + " " + dir + "Handbuch.pdf", File.ReadAllText(dir + "shown").Trim());
			}
		}

		[Fact]
		public void ProjectSettingsPanelsKeepTheirValues()
		{
			var settings = new Settings();
			settings.Output.OutputTypes = (long)(OutputTypes.HTML | OutputTypes.TEX2PDF | OutputTypes.EPUB);
			settings.AuthorDocument.AuthorName = "Ada";
			settings.AuthorDocument.DocumentTitle = "Handbuch";
			settings.HtmlSettings.HtmlVariation = HtmlVariation.SinglePage;
			settings.HtmlSettings.OutputPath = dir + "html";
			settings.DynamicSettings.LinkPrefix = "/doc/";
			settings.ChmSettings.CompilePath = dir + "chm";
			settings.TexSettings.TexTwice = false;
			settings.EpubSettings.OutputPath = dir + "epub";
			settings.Logo.Angle = 15;
			settings.Watermark.Angle = 45;
			using (var dialog = new Documenter.Dialog.SettingsDialog())
			{
				dialog.Value = settings;
				var value = dialog.Value;
				Assert.Equal(settings.Output.OutputTypes, value.Output.OutputTypes);
				Assert.Equal("Ada", value.AuthorDocument.AuthorName);
				Assert.Equal("Handbuch", value.AuthorDocument.DocumentTitle);
				Assert.Equal(HtmlVariation.SinglePage, value.HtmlSettings.HtmlVariation);
				Assert.Equal(dir + "html", value.HtmlSettings.OutputPath);
				Assert.Equal("/doc/", value.DynamicSettings.LinkPrefix);
				Assert.Equal(dir + "chm", value.ChmSettings.CompilePath);
				Assert.False(value.TexSettings.TexTwice);
				Assert.Equal(dir + "epub", value.EpubSettings.OutputPath);
				Assert.Equal(15, value.Logo.Angle);
				Assert.Equal(45, value.Watermark.Angle);
			}

			// Optionen ▸ Projekt on a new project (no release date set) opens; a date set there is kept
			// after OK and after opening the dialog again. An exception in a window's handlers is
			// kept here (without a handler Mono ends the program).
			var vars = typeof(Settings).Assembly.GetType("Documenter.Structure.Vars");
			Exception raised = null;
			System.Threading.ThreadExceptionEventHandler keep = (s, e) => raised = raised ?? e.Exception;
			Application.ThreadException += keep;
			using (var form = Start())
			{
				vars.GetField("settings", Any).SetValue(null, new Settings());
				using (AnswerSettings(dialog => ((DatePicker)Field(Field(dialog, "AuthorDokument"), "datePicker_ReleaseDate")).Value = new lannevik.Types.Date(2025, 3, 5)))
					Click(form, "MenuOptionsProject_Click");
				Assert.Null(raised?.ToString());
				Assert.Equal("05.03.2025", ((Settings)vars.GetField("settings", Any).GetValue(null)).AuthorDocument.ReleaseDate.ToString());
				using (AnswerSettings(dialog => { }))
					Click(form, "MenuOptionsProject_Click");
				Assert.Equal("05.03.2025", ((Settings)vars.GetField("settings", Any).GetValue(null)).AuthorDocument.ReleaseDate.ToString());
			}
			Application.ThreadException -= keep;
		}

		// Once the project settings dialog shows, Set changes it and OK is clicked.
		static Timer AnswerSettings(Action<Form> Set)
		{
			var timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				var dialog = Application.OpenForms.OfType<Documenter.Dialog.SettingsDialog>().FirstOrDefault(d => d.Visible);
				if (dialog == null)
					return;
				timer.Stop();
				Set(dialog);
				Click(Field(dialog, "okCancel"), "MenuOk_Click");
			};
			timer.Start();
			return timer;
		}

		[Fact]
		public void CommonSettingsKeepPathesAndOptions()
		{
			var options = new Options();
			options.ExePathes.TEX = "/usr/bin/xelatex";
			options.ExePathes.HHW = dir + "hhc";
			options.ExePathes.PdfViewer = "/usr/bin/xdg-open";
			options.ExePathes.RTF = dir + "soffice";
			options.CommonOptions.CloseCompileLogOnSuccess = TickStates.True;
			using (var dialog = new Documenter.Dialog.OptionsDialog())
			{
				dialog.Value = options;
				// The RTF tool's box shows its path, and what is entered there is kept.
				var rtf = ((Control)Field(dialog, "ExePathes")).Controls.OfType<lannevik.Actuator.Dialog.FileFolderSelection>().Single(box => box.Value == dir + "soffice");
				rtf.Value = dir + "libreoffice";
				var value = dialog.Value;
				Assert.Equal("/usr/bin/xelatex", value.ExePathes.TEX);
				Assert.Equal(dir + "hhc", value.ExePathes.HHW);
				Assert.Equal("/usr/bin/xdg-open", value.ExePathes.PdfViewer);
				Assert.Equal(dir + "libreoffice", value.ExePathes.RTF);
				Assert.Equal(TickStates.True, value.CommonOptions.CloseCompileLogOnSuccess);
			}
		}

		[Fact]
		public void HelpAndLanguageMenusAreBuilt()
		{
			using (var form = Start())
			{
				var menu = (MenuStrip)Field(form, "Menue");
				Assert.Contains(menu.Items.Cast<ToolStripItem>(), item => item is ToolStripMenuItem help && help.DropDownItems.Count > 0 && item.Name == "MenuHelp");
				var languages = (ToolStripMenuItem)Field(form, "MenuOptLanguage");
				Assert.NotEmpty(languages.DropDownItems);
			}
		}
	}
}
