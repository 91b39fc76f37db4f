using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AuditManager.Dialog;
using AuditManager.Structure;
using lannevik.Actuator;
using lannevik.Actuator.Panels;
using DirectoryItem = lannevik.IO.DirectoryItem;
using SpecialPathes = lannevik.IO.SpecialPathes;
using Xunit;

namespace Tests.Programs
{
	// AuditManager lists the apps' log files and uploads one to the web hosts' stand-in
	// (stubs/WebHosts/start must run; it stores uploads under $WEBHOSTS_DIR/uploads).
	public class AuditManagerTests : IDisposable
	{
		readonly string app = "MAudit" + Guid.NewGuid().ToString("N").Substring(0, 8);
		readonly string logs;
		readonly Form form = new Test.AuditManager();
		AuditManagerPanel panel;

		public AuditManagerTests()
		{
			logs = Path.Combine(SpecialPathes.DocumentsLannevikPath.Replace('\\', '/'), app, "Logs");
			Directory.CreateDirectory(logs);
			File.WriteAllText(Path.Combine(logs, "crash.log"), "07:01\tError\tCrash in Main\r\n");
			File.WriteAllText(Path.Combine(logs, "old.zip"), "old");
			Directory.CreateDirectory(Path.Combine(SpecialPathes.DocumentsLannevikPath.Replace('\\', '/'), app + "NoLogs"));
		}

		public void Dispose()
		{
			foreach (var dialog in Application.OpenForms.OfType<lannevik.Dialog.ProgressDialog>().ToList())
				dialog.Close(true);
			form.Dispose();
			Directory.Delete(Path.GetDirectoryName(logs), true);
			Directory.Delete(Path.Combine(SpecialPathes.DocumentsLannevikPath.Replace('\\', '/'), app + "NoLogs"), true);
		}

		SelectionList List(string Name)
		{
			return (SelectionList)panel.Controls.Find(Name, true).First();
		}

		// The window shown as its start shows it; its Shown handler, which reads this process's
		// command line (the test host's), is left out: CommandLineSelectsAndUploadsTheHandedFile starts the program with its own.
		void Start()
		{
			form.Shown -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), form, "Main_Shown");
			form.Show();
			Application.DoEvents();
			panel = form.Controls.OfType<AuditManagerPanel>().First();
		}

		// Mono's WindowsFormsSynchronizationContext posts to the thread that first made it, which in
		// a test host may be an earlier test's thread: the upload's completion is left to the pool
		// (the contact dialog's controls would install that context again).
		static void Upload(AuditManagerPanel Panel)
		{
			WindowsFormsSynchronizationContext.AutoInstall = false;
			SynchronizationContext.SetSynchronizationContext(null);
			try { Panel.GetType().GetMethod("button_Upload_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Panel, new object[] { null, EventArgs.Empty }); }
			finally { WindowsFormsSynchronizationContext.AutoInstall = true; }
		}

		static string Uploads
		{
			get { return Path.Combine(Environment.GetEnvironmentVariable("WEBHOSTS_DIR") ?? "/tmp/webhosts", "uploads"); }
		}

		// Answers the contact dialog as a user does, once it is open.
		static void AnswerContactDialog(string Contact, string Note)
		{
			var timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				var dialog = Application.OpenForms.OfType<ContactInfoDialog>().FirstOrDefault(d => d.Visible);
				if (dialog == null)
					return;
				timer.Stop();
				dialog.ContactInfo = Contact;
				dialog.AdditionalInfo = Note;
				((Button)dialog.Controls.Find("button_Ok", false).First()).PerformClick();
			};
			timer.Start();
		}

		// The row of a listed log file, found by its name (Name is a Text, so it is read as a string).
		int RowOf(string Name)
		{
			var files = List("selectionList_Logfile");
			for (int i = 0; i < 50; i++)
			{
				var rows = files.Items.Cast<ListViewItem>().ToList();
				int row = rows.FindIndex(r => (string)((DirectoryItem)r.Tag).Name == Name);
				if (row >= 0)
					return row;
				Application.DoEvents();
				Thread.Sleep(100);
			}
			return -1;
		}

		string LogOf(string Name)
		{
			int row = RowOf(Name);
			return row < 0 ? null : ((DirectoryItem)List("selectionList_Logfile").Items[row].Tag).PathFilename;
		}

		// The uploads the stand-in stored since this test began.
		readonly string[] earlier = Directory.Exists(Uploads) ? Directory.GetFiles(Uploads) : new string[0];
		string[] Uploaded(string Prefix)
		{
			return Directory.Exists(Uploads) ? Directory.GetFiles(Uploads, Prefix + "*").Except(earlier).ToArray() : new string[0];
		}

		// The upload ends with the progress dialog (on a thread of its own) waiting for OK, which
		// enables the window again and closes the dialog.
		void ConfirmProgress()
		{
			var progress = Application.OpenForms.OfType<lannevik.Dialog.ProgressDialog>().Single();
			progress.GetType().GetMethod("okCancel_Choosen", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(progress, new object[] { OkCancelResults.Ok });
			ProgressDialogs.WaitClosed(5);
			Assert.Empty(Application.OpenForms.OfType<lannevik.Dialog.ProgressDialog>());
			Assert.True(form.Enabled);
		}

		[Fact]
		public void StartListsAppsWithLogFolders()
		{
			Start();
			var apps = List("selectionList_Application");
			Assert.True(apps.Find<AuditManagerPanel.AppItem>("app_name", app + "NoLogs") >= 0);
			apps.Selected = apps.Find<AuditManagerPanel.AppItem>("app_name", app);
			Assert.NotNull(LogOf("crash.log"));
			Assert.False(File.Exists(Path.Combine(logs, "old.zip")));
		}

		[Fact]
		public void RefreshListsNewLogFiles()
		{
			Start();
			File.WriteAllText(Path.Combine(logs, "later.log"), "x");
			panel.GetType().GetMethod("iconButton_Refresh_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { null, EventArgs.Empty });
			var apps = List("selectionList_Application");
			for (int i = 0; i < 50 && apps.Find<AuditManagerPanel.AppItem>("app_name", app) < 0; i++)
			{
				Application.DoEvents();
				Thread.Sleep(100);
			}
			apps.Selected = apps.Find<AuditManagerPanel.AppItem>("app_name", app);
			Assert.NotNull(LogOf("later.log"));
		}

		[Fact]
		public void UploadCarriesTheContactInfoAndZipsLargeFiles()
		{
			File.WriteAllText(Path.Combine(logs, "big.log"), new string('x', 20000));
			Start();
			var apps = List("selectionList_Application");
			apps.Selected = apps.Find<AuditManagerPanel.AppItem>("app_name", app);
			var files = List("selectionList_Logfile");

			files.Selected = RowOf("crash.log");
			AnswerContactDialog("Ann Example, ann@example.org", "after the update");
			Upload(panel);
			var sent = Uploaded("crash@").Single();
			string text = File.ReadAllText(sent);
			Assert.Contains("Crash in Main", text);
			Assert.Contains("ContactInfo\tAnn Example, ann@example.org", text);
			Assert.Contains("AdditionalInfo\tafter the update", text);
			Assert.Equal("Ann Example, ann@example.org", Vars.appOptions.ContactInfo);
			ConfirmProgress();

			files.Selected = RowOf("big.log");
			AnswerContactDialog("Ann Example, ann@example.org", "");
			Upload(panel);
			var zip = Uploaded("big@").Single();
			Assert.EndsWith(".zip", zip);
			using (var archive = ZipFile.OpenRead(zip))
			using (var reader = new StreamReader(archive.Entries.Single().Open()))
				Assert.StartsWith(new string('x', 20000), reader.ReadToEnd());
			ConfirmProgress();
			File.Delete(sent);
			File.Delete(zip);
		}

		[Fact]
		public void CommandLineSelectsAndUploadsTheHandedFile()
		{
			// As the crash handler hands a log over: the path as the program's logger writes it.
			string handed = SpecialPathes.DocumentsLannevikPath + app + "\\Logs\\crash.log";
			File.WriteAllText(Path.Combine(logs, "a.log"), "another log");
			Start();
			panel.Select(app, handed);
			Assert.Equal(RowOf("crash.log"), List("selectionList_Logfile").Selected);

			// The whole start with that command line, in a process of its own, started as the crash
			// report and the help menu start it: from the program's folder (this test's), the path
			// written with '\' as SpecialPathes.ExePath writes it (a log database, which is sent
			// without asking for contact info).
			File.WriteAllText(Path.Combine(logs, "events.sqlite"), "SQLite format 3");
			Assert.True(lannevik.Sys.Processes.RunProcess(Path.GetDirectoryName(typeof(AuditManagerTests).Assembly.Location) + "\\AuditManager.exe", new[] { app, "\"" + SpecialPathes.DocumentsLannevikPath + app + "\\Logs\\events.sqlite\"" }));
			try
			{
				for (int i = 0; i < 300 && Uploaded("events@").Length == 0; i++)
					Thread.Sleep(100);
				var sent = Uploaded("events@").Single();
				Assert.Equal("SQLite format 3", File.ReadAllText(sent));
				File.Delete(sent);
			}
			finally
			{
				// Under Mono its process is named mono-sgen: it is found by this test's app name.
				Process.Start("pkill", "-f " + app).WaitForExit();
			}
		}
	}
}
