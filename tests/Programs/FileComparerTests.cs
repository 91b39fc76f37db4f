/*
 * Tests drive the file-compare dialog and its engine through reflection: private handlers are
 * invoked directly, and private fields are read to reach the actuator, its engine and its log
 * list. Trees builds two temporary folders that differ in known ways. Open shows a dialog on them.
 * Run starts a comparison and pumps the message loop until the engine reports CloseForm, then
 * returns the second column of the log. Log lines are matched by message key and file name, and
 * the credential keys, stored language and main form are put back so later tests see the defaults.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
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
	// FileComparer.exe's window (lannevik.Dialog.FileCompareDialog) and its compare engine.
	public class FileComparerTests : IDisposable
	{
		/// <summary>
		/// Runs once, before the first test of this class, so the persistence store and the
		/// German/English language table are ready for every dialog.
		/// </summary>
		static FileComparerTests()
		{
			Persistence.Initialize();
			Language.Init("de,en", "de", default(Language.LanguageUsage), (lannevik.Types.Text)null);
		}

		// The programs set the shared credential keys; the other tests expect the library's own.
		readonly (string, string, int) keys = (lannevik.Framework.CreditsBase.MasterKey, lannevik.Framework.CreditsBase.Scramble, lannevik.Framework.CreditsBase.Weli);

		/// <summary>
		/// The keys field is read when each test instance is built, so assigning it back undoes
		/// whatever a started program changed during the test.
		/// </summary>
		public void Dispose()
		{
			(lannevik.Framework.CreditsBase.MasterKey, lannevik.Framework.CreditsBase.Scramble, lannevik.Framework.CreditsBase.Weli) = keys;
			foreach (var dialog in Application.OpenForms.OfType<FileCompareDialog>().ToList())
				dialog.Dispose();
			// The dialog makes itself the program's main form; later tests own other forms.
			Setting.MainForm = null;
		}

		/// <summary>
		/// Binds the C library's mknod so a test can create a filesystem node that is not a regular
		/// file.
		/// </summary>
		[DllImport("libc", SetLastError = true)]
		static extern int mknod(string Path, uint Mode, ulong Dev);

		static object Field(object Obj, string Name)
		{
			return Obj.GetType().GetField(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(Obj);
		}

		static void Click(Form Dialog, string Handler)
		{
			Dialog.GetType().GetMethod(Handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Dialog, new object[] { null, EventArgs.Empty });
		}

		/// <summary>
		/// Pumps Windows messages every 5 ms until Until holds or Ms milliseconds pass, and returns
		/// a final check of Until; Pump(() =&gt; false, 1000) therefore just runs the message loop
		/// for one second.
		/// </summary>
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
		/// <summary>
		/// A run counts as finished when the engine's status has reached CloseForm.
		/// </summary>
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

		// A file that is listed but cannot be opened, even by root: a socket node.
		static void Unreadable(string Root, string Name)
		{
			// The mode is the POSIX socket type bit 0xC000 combined with 0x1A4 (octal 644); mknod
			// returns 0 on success.
			Assert.Equal(0, mknod(Path.Combine(Root, Name), 0xC000u | 0x1A4u, 0));
		}

		// Source and compare tree: a missing file, a size and a same-size content difference, a
		// case difference, two unreadable pairs, equal files, and a sub-folder on both sides.
		static (string, string) Trees(int Extra = 0)
		{
			string s = Folder(), c = Folder();
			Put(s, "missing.txt", "only here");
			Put(s, "size.txt", "12345"); Put(c, "size.txt", "123456");
			Put(s, "md5.txt", "abcdef"); Put(c, "md5.txt", "abcdeF");
			Put(s, "Case.txt", "same"); Put(c, "case.txt", "same");
			Put(s, "sub/equal.txt", "equal"); Put(c, "sub/equal.txt", "equal");
			// Each extra pair is 100000 bytes of equal content under many/, making a run long
			// enough to pause, cancel or close while it is still going.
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
			// The paths set on the dialog reach the actuator only once the shown dialog has
			// handled its messages, so the test waits for that first.
			Assert.True(Pump(() => Actuator(dialog).ComparePath == Compare));
			return dialog;
		}

		static string[] Run(FileCompareDialog Dialog)
		{
			Click(Dialog, "MenuFileStart_Click");
			Assert.True(Pump(() => Idle(Dialog)));
			return Lines(Dialog);
		}

		/// <summary>
		/// Key is a prefix: Key "MsgMissingCompare" also matches a
		/// "FileComparing.MsgMissingCompareFile ... missing.txt" line, and Name "equal.txt Ok"
		/// matches a line ending in that text.
		/// </summary>
		static int Count(string[] Lines, string Key, string Name) => Lines.Count(l => l.StartsWith("FileComparing." + Key) && l.EndsWith(Name));

		[Fact]
		public void StartShowsTheLastPairAndExitStoresIt()
		{
			var (s, c) = Trees();
			// Stores this pair as the last one used, so the program should show it when it starts.
			Persistence.ApplicationOptions.Save(new CompareProject { SourcePath = s, ComparePath = c });
			string shown = null;
			// Ticks once the window has settled (it scales itself half a second after it is shown).
			var timer = new System.Windows.Forms.Timer { Interval = 1500 };
			var end = DateTime.Now.AddSeconds(20);
			timer.Tick += (o, e) =>
			{
				var dialog = Application.OpenForms.OfType<FileCompareDialog>().FirstOrDefault();
				// Waits until the dialog shows c, but after 20 seconds goes on anyway, so a wrong
				// start ends in a failed assertion instead of a test that never returns.
				if (dialog == null || (Actuator(dialog).ComparePath != c && DateTime.Now < end))
					return;
				timer.Stop();
				shown = Actuator(dialog).SourcePath + "|" + Actuator(dialog).ComparePath;
				// The user picks another compare folder and ends the program.
				Actuator(dialog).ComparePath = s;
				Click(dialog, "MenuFileExit_Click");
			};
			timer.Start();
			// Main runs the program's own message loop and returns only after the exit click, so
			// the timer's tick is what drives the window.
			Assembly.Load("FileComparer").GetType("FileComparer.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			timer.Dispose();

			Assert.Equal(s + "|" + c, shown);
			var stored = Persistence.ApplicationOptions.Load<CompareProject>();
			Assert.Equal(s, stored.SourcePath);
			// Both stored paths are s because the compare path was changed to s just before exit.
			Assert.Equal(s, stored.ComparePath);
		}

		[Fact]
		public void ListsEachDifferenceOnce()
		{
			var (s, c) = Trees();
			Unreadable(s, "locked1"); Unreadable(c, "locked1");
			Unreadable(s, "locked2"); Unreadable(c, "locked2");
			var dialog = Open(s, c);
			var lines = Run(dialog);
			Assert.Equal(1, Count(lines, "MsgMissingCompareFile", "missing.txt"));
			Assert.Equal(1, Count(lines, "MsgErrSizeMismatch", "size.txt"));
			Assert.Equal(1, Count(lines, "MsgErrCompareFailed", "md5.txt"));
			Assert.Equal(1, Count(lines, "MsgCassensitiveMismatch", "Case.txt"));
			Assert.Equal(1, Count(lines, "MsgErrAccessDenied", "locked1"));
			Assert.Equal(1, Count(lines, "MsgErrAccessDenied", "locked2"));
			Assert.Equal(1, Count(lines, "MsgCompare", "equal.txt Ok"));
			Assert.Equal(0, lines.Count(l => l.Contains("MsgMissingSource")));
			dialog.Close();
		}

		[Fact]
		public void AFullPathFilePatternLeavesOutTheFilesBelowAFolder()
		{
			var (s, _) = Trees();
			// A Path-type exclude pattern with backslash separators, matched against each file's
			// full path.
			var pattern = new lannevik.IO.IncludeExcludeItem(new lannevik.IO.IncludeExcludeSetting(lannevik.IO.IncludeExcludeMode.Exclude, lannevik.IO.IncludeExcludeType.Path, false, @"*\sub\*"));
			var tree = new lannevik.FileComparing.EnhancedDirectoryItem();
			var status = CommonStatus.Running;
			tree.FlatListDirectoryItems(s, ref status, false, false, null, new System.Collections.Generic.List<lannevik.IO.IncludeExcludeItem> { pattern });
			// File names are gathered from the second level of the built tree.
			var names = tree.SubItems.SelectMany(f => f.SubItems).Select(f => (string)f.Name).ToList();
			Assert.Contains("size.txt", names);
			Assert.DoesNotContain("equal.txt", names);
		}

		[Fact]
		public void PauseHoldsTheTreeReadAndResumeFinishesTheRun()
		{
			var (s, c) = Trees(40);
			var dialog = Open(s, c);
			Click(dialog, "MenuFileStart_Click");
			// Pause is clicked right after Start, before any file pair has been compared.
			Click(dialog, "MenuFilePause_Click");
			Assert.Equal(CommonStatus.Paused, Comparer(dialog).CommonStatus);
			Pump(() => false, 1000);
			// A second of message pumping while paused must not produce any Ok line.
			Assert.Equal(0, Lines(dialog).Count(l => l.EndsWith(" Ok")));

			// The same handler toggles, so a second click resumes the run.
			Click(dialog, "MenuFilePause_Click");
			Assert.True(Pump(() => Idle(dialog)));
			var lines = Lines(dialog);
			Assert.Equal(42, lines.Count(l => l.EndsWith(" Ok")));
			Assert.Equal(0, lines.Count(l => l.Contains("MsgMissingSource")));
			Assert.Equal(1, lines.Count(l => l.Contains("MsgMissingCompare")));
			dialog.Close();
		}

		[Fact]
		public void CancelEndsTheRunEarly()
		{
			var (s, c) = Trees(40);
			var dialog = Open(s, c);
			Click(dialog, "MenuFileStart_Click");
			Click(dialog, "MenuFileCancel_Click");
			Assert.True(Pump(() => Idle(dialog)));
			// The 40 extra pairs and equal.txt alone give 41 Ok lines, so fewer than 41 shows the
			// run stopped early; Start must be enabled again.
			Assert.True(Lines(dialog).Count(l => l.EndsWith(" Ok")) < 41);
			Assert.True(((ToolStripMenuItem)Field(dialog, "MenuFileStart")).Enabled);
			dialog.Close();
		}

		[Fact]
		public void ClosingDuringARunClosesTheWindowOnceTheRunStops()
		{
			var (s, c) = Trees(40);
			var dialog = Open(s, c);
			Click(dialog, "MenuFileStart_Click");
			// Closing while the engine is busy leaves the window open at first; it must dispose
			// itself once the run has stopped.
			dialog.Close();
			Assert.False(dialog.IsDisposed);
			bool ok = Pump(() => dialog.IsDisposed);
			// On a timeout the message lists the status, whether the dialog is enabled, and the
			// first and last three log lines.
			if (!ok) throw new Exception("status " + Comparer(dialog).CommonStatus + " enabled " + dialog.Enabled + " lines: " + string.Join(" | ", Lines(dialog).Take(3)) + " ... " + string.Join(" | ", Enumerable.Reverse(Lines(dialog)).Take(3)));
			// The compare path can still be read after the dialog has been disposed.
			Assert.Equal(c, dialog.ComparePath);
		}

		[Fact]
		public void ClosingAfterCancelClosesTheWindowOnceTheRunStops()
		{
			var (s, c) = Trees(40);
			var dialog = Open(s, c);
			Click(dialog, "MenuFileStart_Click");
			Click(dialog, "MenuFileCancel_Click");
			dialog.Close();
			Assert.False(dialog.IsDisposed);
			Assert.True(Pump(() => dialog.IsDisposed));
		}

		[Fact]
		public void LanguageMenuSetsAndStoresTheLanguage()
		{
			var (s, c) = Trees();
			var dialog = Open(s, c);
			var menu = (MenuStrip)dialog.Controls.Find("menuStrip", true).First();
			var options = (ToolStripMenuItem)menu.Items["MenuOptions"];
			var language = (ToolStripMenuItem)options.DropDownItems["MenuOptionsLanguage"];
			// Each language entry carries its id in Tag; clicking "en" switches the language and
			// stores it as the main id.
			language.DropDownItems.Cast<ToolStripItem>().First(i => (string)i.Tag == "en").PerformClick();
			Assert.Equal("en", Language.LanguageId);
			Assert.Equal("en", Persistence.ApplicationOptions.Load<Persistence.LanguageInfoRecord>().MainId);
			Assert.NotNull(menu.Items["MenuHelp"]);
			dialog.Close();
			// The other tests expect the program's own language.
			Persistence.ApplicationOptions.Save(new Persistence.LanguageInfoRecord("de", ""));
			Language.SetLanguage("de");
		}
	}
}
