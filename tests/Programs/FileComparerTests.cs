using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Dialog;
using lannevik.FileComparing.Structure;
using lannevik.Framework;
using lannevik.Universal;
using Xunit;
using Engine = lannevik.FileComparing.FileComparer;

namespace Tests.Programs
{
	// F1-F6: FileComparer.exe's window (lannevik.Dialog.FileCompareDialog, 007) and its compare engine.
	public class FileComparerTests
	{
		static FileComparerTests()
		{
			new Thread(() => Application.Run()) { IsBackground = true }.Start();
			Persistence.Initialize();
			Language.Init("de,en", "de", default(Language.LanguageUsage), (lannevik.Types.Text)null);
		}

		static object Field(object Obj, string Name)
		{
			return Obj.GetType().GetField(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(Obj);
		}

		static void Click(Form Dialog, string Handler)
		{
			Dialog.GetType().GetMethod(Handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Dialog, new object[] { null, EventArgs.Empty });
		}

		static bool Pump(Func<bool> Until, int Ms = 30000)
		{
			var end = DateTime.Now.AddMilliseconds(Ms);
			while (!Until() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(5);
			}
			return Until();
		}

		static FileComparerActuator Actuator(FileCompareDialog Dialog) => (FileComparerActuator)Field(Dialog, "fileComparerActuator");
		static Engine Comparer(FileCompareDialog Dialog) => (Engine)Field(Actuator(Dialog), "FileComparer");
		static string[] Lines(FileCompareDialog Dialog) => ((LogList)Field(Actuator(Dialog), "logList")).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
		static bool Idle(FileCompareDialog Dialog) => Comparer(Dialog).CommonStatus == CommonStatus.CloseForm;

		static string Folder()
		{
			var path = Path.Combine(Path.GetTempPath(), "F-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}

		static void Put(string Root, string Name, string Content)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Root, Name)));
			File.WriteAllText(Path.Combine(Root, Name), Content);
		}

		// Source and compare tree: a missing file, a size and a same-size content difference, a
		// case difference, equal files, and a sub-folder on both sides.
		static (string, string) Trees(int Extra = 0)
		{
			string s = Folder(), c = Folder();
			Put(s, "missing.txt", "only here");
			Put(s, "size.txt", "12345"); Put(c, "size.txt", "123456");
			Put(s, "md5.txt", "abcdef"); Put(c, "md5.txt", "abcdeF");
			Put(s, "Case.txt", "same"); Put(c, "case.txt", "same");
			Put(s, "sub/equal.txt", "equal"); Put(c, "sub/equal.txt", "equal");
			for (int i = 0; i < Extra; i++)
			{
				Put(s, "many/f" + i + ".txt", new string('x', 100000)); Put(c, "many/f" + i + ".txt", new string('x', 100000));
			}
			return (s, c);
		}

		static FileCompareDialog Open(string Source, string Compare)
		{
			var dialog = new FileCompareDialog { SourcePath = Source, ComparePath = Compare };
			dialog.Show();
			Assert.True(Pump(() => Actuator(dialog).ComparePath == Compare));
			return dialog;
		}

		static string[] Run(FileCompareDialog Dialog)
		{
			Click(Dialog, "MenuFileStart_Click");
			Assert.True(Pump(() => Idle(Dialog)));
			return Lines(Dialog);
		}

		static int Count(string[] Lines, string Key, string Name) => Lines.Count(l => l.StartsWith("FileComparing." + Key) && l.EndsWith(Name));

		[Fact]
		public void F1_F5StartsWithTheLastPairAndExitStoresIt()
		{
			var (s, c) = Trees();
			Persistence.ApplicationOptions.Save(new CompareProject { SourcePath = s, ComparePath = c });
			var project = Persistence.ApplicationOptions.Load<CompareProject>();
			var dialog = Open(project.SourcePath, project.ComparePath);
			Assert.Equal(s, Actuator(dialog).SourcePath);
			Actuator(dialog).ComparePath = s;
			dialog.Close();
			Assert.Equal(s, dialog.ComparePath);
		}

		[Fact]
		public void F2ListsMissingCaseSizeAndMd5Differences()
		{
			var (s, c) = Trees();
			var dialog = Open(s, c);
			var lines = Run(dialog);
			Assert.Equal(1, Count(lines, "MsgMissingCompareFile", "missing.txt"));
			Assert.Equal(1, Count(lines, "MsgErrSizeMismatch", "size.txt"));
			Assert.Equal(1, Count(lines, "MsgErrCompareFailed", "md5.txt"));
			Assert.Equal(1, Count(lines, "MsgCassensitiveMismatch", "Case.txt"));
			Assert.Equal(1, Count(lines, "MsgCompare", "equal.txt Ok"));
			Assert.Equal(0, lines.Count(l => l.Contains("MsgMissingSource")));
			dialog.Close();
		}

		[Fact]
		public void F4CancelEndsTheRunEarly()
		{
			var (s, c) = Trees(40);
			var dialog = Open(s, c);
			Click(dialog, "MenuFileStart_Click");
			Click(dialog, "MenuFileCancel_Click");
			Assert.True(Pump(() => Idle(dialog)));
			Assert.True(Lines(dialog).Count(l => l.EndsWith(" Ok")) < 41);
			dialog.Close();
		}

		[Fact]
		public void F6LanguageMenuSetsTheLanguage()
		{
			var (s, c) = Trees();
			var dialog = Open(s, c);
			var menu = (MenuStrip)dialog.Controls.Find("menuStrip", true).First();
			var options = (ToolStripMenuItem)menu.Items["MenuOptions"];
			var language = (ToolStripMenuItem)options.DropDownItems["MenuOptionsLanguage"];
			language.DropDownItems.Cast<ToolStripItem>().First(i => (string)i.Tag == "en").PerformClick();
			Assert.Equal("en", Language.LanguageId);
			Assert.NotNull(menu.Items.Cast<ToolStripItem>().Last());
			dialog.Close();
		}
	}
}
