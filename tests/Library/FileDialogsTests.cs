/*
 * Drives the lannevik Windows Forms dialogs end to end. Each test opens a form, changes its
 * controls in code, fires clicks and keys through the helpers, and checks the value or
 * DialogResult the dialog gives back. The helpers call the protected OnKeyDown and OnMouseClick by
 * reflection and run Application.DoEvents after each action, so handlers finish before the next
 * assertion. TempFolder rebuilds the files and folders the dialogs list, and the Collection
 * attribute puts these tests in one xUnit collection so they do not run in parallel with each
 * other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Actuator.Dialog;
using lannevik.Database;
using lannevik.Dialog;
using lannevik.IO.Block;
using lannevik.Structure;
using lannevik.Types;
using lannevik.Universal;
using Xunit;

namespace Tests.Library
{
	// The file dialogs: OpenTextFile, SQLiteOpen, FileFolderSelectionDialog with its pickers,
	// PrinterSelectionDialog. Each form is opened under Xvfb and worked through its own controls.
	[Collection("Windows Forms")]
	public class FileDialogsTests
	{
		/// <summary>
		/// Deletes any folder left over from an earlier run with the same name and creates it
		/// empty, so each test starts from known contents.
		/// </summary>
		static string TempFolder(string Name)
		{
			string path = Path.Combine(Path.GetTempPath(), "U2-" + Name);
			if (Directory.Exists(path))
				Directory.Delete(path, true);
			Directory.CreateDirectory(path);
			return path;
		}

		static T Find<T>(Control Root, string Name) where T : Control
		{
			// Searches all nested controls and takes the first match; a name that is not found
			// makes the [0] index throw IndexOutOfRangeException.
			return (T)Root.Controls.Find(Name, true)[0];
		}

		// Clicks an item of the form's OkCancel bar (MenuOk, MenuCancel) as the user does.
		static void Click(Control Root, string Item)
		{
			((ToolStrip)Root.Controls.Find("MenuStrap", true)[0]).Items[Item].PerformClick();
			// DoEvents lets the click handlers, and any closing of the form, run before the caller
			// checks the result.
			Application.DoEvents();
		}

		// A key as the focused control gets it.
		static void Press(Control Target, Keys Key)
		{
			// OnKeyDown is looked up on the control's own runtime type, so that control's override
			// is the one invoked.
			Target.GetType().GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Target, new object[] { new KeyEventArgs(Key) });
			Application.DoEvents();
		}

		// A mouse click on the control.
		static void ClickOn(Control Target)
		{
			// Looked up on Control, but virtual dispatch still reaches the target's override; the
			// click is a left-button click at point (2, 2).
			typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Target, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) });
			Application.DoEvents();
		}

		static void Show(Form Dialog, Form Owner = null)
		{
			// Shows the form modeless with its owner, so the test keeps running and can work the
			// form.
			Dialog.Show(Owner);
			Application.DoEvents();
		}

		// The first raw lines of a CSV file, read as CSVEditor reads them before the coding dialog.
		static List<byte[]> RawLines(string PathFilename)
		{
			// The coding flags make a buffered reader that splits lines; AsCSV and GetRawData make
			// ReadRawLine return each line's undecoded bytes.
			var transfer = new Transfer(lannevik.IO.Coding.Reader | lannevik.IO.Coding.LineSplit | lannevik.IO.Coding.Buffering, null);
			transfer.AsCSV = true;
			transfer.GetRawData = true;
			transfer.OpenReader(new BlockReader(PathFilename));
			var lines = new List<byte[]>();
			// Reads up to 20 lines; null results past the end of the file are skipped.
			for (int i = 0; i < 20; i++)
			{
				byte[] line = transfer.ReadRawLine();
				if (line != null)
					lines.Add(line);
			}
			transfer.CloseReader();
			return lines;
		}

		static OpenTextFile OpenCsv(Form Owner, string Content, Encoding Encoding)
		{
			string file = Path.Combine(TempFolder("csv"), "people.csv");
			// The content is written as bytes in the given encoding, so the dialog sees exactly
			// those bytes.
			File.WriteAllBytes(file, Encoding.GetBytes(Content));
			var dialog = new OpenTextFile();
			dialog.InitOpen(new TextFileCoding(), RawLines(file));
			Show(dialog, Owner);
			return dialog;
		}

		[Fact]
		public void OpenTextFileReadsACsvInTheChosenCoding()
		{
			using (var owner = new Form())
			using (var dialog = OpenCsv(owner, "Name;Ort\nMüller;Köln\nSchmidt;Berlin\n", Encoding.GetEncoding(28591)))
			{
				var grid = Find<GridView>(dialog, "dataGridViewLines");
				// Before a coding is chosen, the first row does not show the name as Müller.
				Assert.NotEqual("Müller", grid.Rows[0].Cells[0].Value);

				// Checking the ASCII button reads the lines again: the first line becomes the
				// header, so row 0 holds Müller and column 1 is headed Ort.
				Find<RadioButton>(dialog, "radioButton_Coding_ASCII").Checked = true;
				Application.DoEvents();
				Assert.Equal("Müller", grid.Rows[0].Cells[0].Value);
				Assert.Equal("Köln", grid.Rows[0].Cells[1].Value);
				Assert.Equal("Ort", grid.Columns[1].HeaderText);

				// OK sets DialogResult, and Result then describes the chosen coding: ASCII,
				// semicolon split and a headline row.
				Click(dialog, "MenuOk");
				Assert.Equal(DialogResult.OK, dialog.DialogResult);
				TextFileCoding result = dialog.Result();
				Assert.Equal(EncodingTypes.ASCII, result.EncodingType);
				Assert.Equal(SplitChars.Semicolon, result.CharSplit);
				Assert.True(result.CaseHeadline);
			}
		}

		[Fact]
		public void OpenTextFileWarnsOfRowsWithOtherColumnCounts()
		{
			// The third row has two fields where the others have three, so the status label begins
			// with the word Warnung.
			using (var owner = new Form())
			using (var dialog = OpenCsv(owner, "a;b;c\n1;2;3\n4;5\n", Encoding.UTF8))
				Assert.StartsWith("Warnung", Find<Label>(dialog, "labelStatus").Text);
		}

		[Fact]
		public void OpenCsvFileDialogOffersTheCommentCharOnlyWithCommentLines()
		{
			byte[] data = Encoding.UTF8.GetBytes("a;b\n1;2\n");
			using (var owner = new Form())
			using (var dialog = new OpenCsvFileDialog())
			{
				// This dialog takes the raw bytes and their length instead of split lines; the
				// data contains no comment lines.
				dialog.InitOpen(new TextFileCoding(), data, data.Length);
				Show(dialog, owner);
				var comments = Find<TickBox>(dialog, "tickBox_CaseComment");
				var comment_char = Find<Control>(dialog, "smartComboBox_CharComment");
				// The tick box may start either way, so one click when it is unticked makes sure
				// it is ticked before the toggle is tested.
				if (!comments.Checked)
					ClickOn(comments);
				Assert.True(comment_char.Enabled);
				ClickOn(comments);
				Assert.False(comments.Checked);
				Assert.False(comment_char.Enabled);
			}
		}

		[Fact]
		public void OpenTextFileCancelGivesNoCoding()
		{
			using (var owner = new Form())
			using (var dialog = OpenCsv(owner, "a;b\n1;2\n", Encoding.UTF8))
			{
				// Cancel gives DialogResult.Cancel, and Result then returns null.
				Click(dialog, "MenuCancel");
				Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
				Assert.Null(dialog.Result());
			}
		}

		static string SQLiteFile(params string[] Tables)
		{
			string file = Path.Combine(TempFolder("sqlite"), "data.sqlite");
			// Each named table is created with the arguments Name and Value in a new file.
			var sql = new SQLiteConnector(file);
			sql.Open();
			foreach (string table in Tables)
				sql.CreateTable(table, "Name", "Value");
			sql.Close();
			return file;
		}

		[Fact]
		public void SQLiteOpenListsTheTablesAndReturnsTheChosenOne()
		{
			using (var dialog = new SQLiteOpen())
			{
				// With true the dialog chooses among existing tables; with false, as in the next
				// test, it asks for a new name.
				Assert.Equal(CommonStatus.DataLoaded, dialog.Init(SQLiteFile("ZEBRA", "APPLE"), true));
				Show(dialog);
				var list = Find<SelectionList>(dialog, "selectionList");
				Assert.Equal(2, list.Items.Count);

				bool exists = false;
				// Before any choice, Result gives APPLE although ZEBRA was created first, so the
				// list is sorted; exists comes back true.
				Assert.Equal("APPLE", dialog.Result(ref exists));
				Assert.True(exists);

				list.Selected = 1;
				Click(dialog, "MenuOk");
				Assert.Equal(DialogResult.OK, dialog.DialogResult);
				Assert.Equal("ZEBRA", dialog.Result(ref exists));
			}
		}

		[Fact]
		public void SQLiteOpenTakesOnlyANewValidTableName()
		{
			using (var dialog = new SQLiteOpen())
			{
				dialog.Init(SQLiteFile("USERS"), false);
				Show(dialog);
				var name = Find<TextBox>(dialog, "textBoxCreate");
				var ok = Find<OkCancel>(dialog, "okCancel");

				// Neither my_table nor users, which differs from USERS only in case, enables OK.
				foreach (string invalid in new[] { "my_table", "users" })
				{
					name.Text = invalid;
					Assert.Equal(OkClickStyles.Cancel, ok.DetailsEnabled);
				}

				name.Text = "Orders2";
				// Orders2 is new and accepted, which enables OK; Result returns it with exists set
				// to false.
				Assert.Equal(OkClickStyles.OkCancel, ok.DetailsEnabled);
				bool exists = true;
				Assert.Equal("Orders2", dialog.Result(ref exists));
				Assert.False(exists);
			}
		}

		[Fact]
		public void SQLiteOpenReportsAFileItCannotRead()
		{
			string file = Path.Combine(TempFolder("sqlite-bad"), "broken.sqlite");
			// Plain text that is not a SQLite database makes Init return ErrorOpenFile.
			File.WriteAllText(file, "this is no database");
			using (var dialog = new SQLiteOpen())
				Assert.Equal(CommonStatus.ErrorOpenFile, dialog.Init(file, true));
		}

		static string Folders()
		{
			// root holds the folders beta and alpha, alpha holds inner, and root also holds the
			// file notes.txt.
			string root = TempFolder("folders");
			Directory.CreateDirectory(Path.Combine(root, "beta"));
			Directory.CreateDirectory(Path.Combine(root, "alpha", "inner"));
			File.WriteAllText(Path.Combine(root, "notes.txt"), "x");
			return root;
		}

		static List<string> Names(FileFolderSelectionList List)
		{
			var names = new List<string>();
			for (int i = 0; i < List.Count; i++)
			{
				// Each item is read by selecting it, so the last item stays selected afterwards.
				List.Selected = i;
				names.Add((string)List.SelectedItem<FileFolderSelectionList.SelectionItem>().Name);
			}
			return names;
		}

		[Fact]
		public void FolderSelectionDialogListsAFolderAndReturnsTheChosenPath()
		{
			string root = Folders();
			using (var dialog = new FolderSelectionDialog())
			{
				dialog.Value = root + "\\";
				Show(dialog);
				var list = Find<FileFolderSelectionList>(dialog, "fileFolderSelectionList_Local");
				// The list starts with the "<=" item for going up, then folders and files by name,
				// although beta was created before alpha.
				Assert.Equal(new[] { "<=", "alpha", "beta", "notes.txt" }, Names(list));

				list.Selected = 1;
				// Selecting alpha sets the dialog's Value to alpha's path with a trailing
				// backslash.
				Assert.Equal(root + "\\alpha\\", (string)dialog.Value);

				// Enter on alpha opens it; Enter on "<=" goes back up with alpha selected.
				list.Selected = 1;
				Press(list, Keys.Return);
				Assert.Equal(new[] { "<=", "inner" }, Names(list));
				list.Selected = 0;
				Press(list, Keys.Return);
				Assert.Equal("alpha", (string)list.SelectedItem<FileFolderSelectionList.SelectionItem>().Name);
				Assert.Equal(root + "\\alpha\\", (string)dialog.Value);
			}
		}

		[Fact]
		public void FileSelectionDialogFiltersFilesByExtension()
		{
			string root = Folders();
			File.WriteAllText(Path.Combine(root, "table.csv"), "a;b");
			using (var dialog = new FileSelectionDialog())
			{
				dialog.Extensions = new lannevik.IO.Filesystem.ExtensionSets(new lannevik.IO.Filesystem.ExtensionSet("CSV", "csv"));
				dialog.Value = root + "\\";
				Show(dialog);
				var list = Find<FileFolderSelectionList>(dialog, "fileFolderSelectionList_Local");
				// With only the CSV set, notes.txt is left out while the folders still show.
				Assert.Equal(new[] { "<=", "alpha", "beta", "table.csv" }, Names(list));
				list.Selected = 3;
				// Selecting a file gives its path with no trailing backslash.
				Assert.Equal(root + "\\table.csv", (string)dialog.Value);
			}
		}

		[Fact]
		public void ExtensionSetsJoinTheirPatternsAsAFileDialogFilter()
		{
			var sets = new lannevik.IO.Filesystem.ExtensionSets(new lannevik.IO.Filesystem.ExtensionSet("Programs", new[] { "exe", "bat" }));
			// Each set becomes "name|*.ext;*.ext", and both parsing constructors turn that filter
			// back into the bare extensions.
			Assert.Equal("Programs|*.exe;*.bat", sets.AsFilter);
			Assert.Equal(new[] { "exe", "bat" }, new lannevik.IO.Filesystem.ExtensionSets(sets.AsFilter)[0].ExtensionNoJoker);
			Assert.Equal(new[] { "exe", "bat" }, new lannevik.IO.Filesystem.ExtensionsSet(sets.AsFilter)[0].ExtensionNoJoker);
		}

		[Fact]
		public void FolderSelectionPickerTakesThePathChosenInTheDialog()
		{
			string root = Folders();
			using (var owner = new xForm())
			using (var picker = new FolderSelection { Value = root + "\\" })
			{
				owner.Controls.Add(picker);
				Show(owner);
				// Browse shows the dialog modally and blocks, so a timer on the UI thread checks
				// every 200 ms and works the dialog once its Local list is visible.
				var timer = new Timer { Interval = 200 };
				timer.Tick += (s, e) =>
				{
					foreach (Form form in Application.OpenForms)
					{
						// Once shown, the dialog's Local tab is open.
						if (!(form is FileFolderSelectionDialog dialog) || !Find<Control>(dialog, "fileFolderSelectionList_Local").Visible)
							continue;
						timer.Stop();
						try
						{
							// Index 2 is beta, after "<=" and alpha.
							Find<FileFolderSelectionList>(dialog, "fileFolderSelectionList_Local").Selected = 2;
							Click(dialog, "MenuOk");
						}
						finally
						{
							// Closes the dialog if the OK click left it open, so Browse does not
							// keep waiting.
							if (dialog.Visible)
								dialog.Close();
						}
						return;
					}
				};
				timer.Start();
				Assert.Equal(DialogResult.OK, picker.Browse());
				timer.Dispose();
				// After OK, the picker holds the chosen path in both Value and Text.
				Assert.Equal(root + "\\beta\\", picker.Value);
				Assert.Equal(picker.Value, picker.Text);
			}
		}

		[Fact]
		public void PrinterSelectionDialogKeepsTheChosenOutput()
		{
			// A fresh folder for the PDF output, which the second dialog must show again.
			string folder = TempFolder("pdf");
			using (var owner = new Form())
			{
				using (var dialog = new PrinterSelectionDialog())
				{
					Show(dialog, owner);
					ClickOn(Find<SelectorButton>(dialog, "selectorButton_Pdf"));
					Find<FolderSelection>(dialog, "folderSelection_PdfOutputPath").Value = folder;
					Find<PrinterSelector>(dialog, "printerSelector_PreselectedPrinter").Value = new PrinterSetting { PrinterName = "PDF" };
					Click(dialog, "MenuOk");
					Assert.Equal(PrintingOutputType.Pdf, dialog.Value.OutputType);
					Assert.Equal("PDF", dialog.Value.PreselectedPrinter.PrinterName);
				}
				// A new dialog opens with the choices made in the first one, so those choices
				// outlive the dialog instance.
				using (var again = new PrinterSelectionDialog())
				{
					Show(again, owner);
					Assert.True(Find<SelectorButton>(again, "selectorButton_Pdf").Selected);
					Assert.Equal(folder, Find<FolderSelection>(again, "folderSelection_PdfOutputPath").Value);
					Assert.Equal("PDF", Find<PrinterSelector>(again, "printerSelector_PreselectedPrinter").Value.PrinterName);
					again.Close();
				}
			}
		}
	}
}
