using System;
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
	// A1-A4: AuditManager lists the apps' log files and uploads one to the web hosts' stand-in
	// (stubs/WebHosts/start must run; it stores uploads under $WEBHOSTS_DIR/uploads).
	public class AuditManagerTests : IDisposable
	{
		static AuditManagerTests()
		{
			new Thread(() => Application.Run()) { IsBackground = true }.Start();
		}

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
			form.Dispose();
			Directory.Delete(Path.GetDirectoryName(logs), true);
			Directory.Delete(Path.Combine(SpecialPathes.DocumentsLannevikPath.Replace('\\', '/'), app + "NoLogs"), true);
		}

		SelectionList List(string Name)
		{
			return (SelectionList)panel.Controls.Find(Name, true).First();
		}

		// The form's Load, as its start runs it (Shown is left out: it reads the test host's command line).
		void Start()
		{
			form.GetType().GetMethod("Main_Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
			panel = (AuditManagerPanel)form.Controls.OfType<AuditManagerPanel>().First();
			IntPtr handle = List("selectionList_Application").Handle;
			handle = List("selectionList_Logfile").Handle;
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
				var dialog = Application.OpenForms.OfType<ContactInfoDialog>().FirstOrDefault();
				if (dialog == null || !dialog.Visible)
					return;
				timer.Stop();
				dialog.ContactInfo = Contact;
				dialog.AdditionalInfo = Note;
				((Button)dialog.Controls.Find("button_Ok", false).First()).PerformClick();
			};
			timer.Start();
		}

		string LogOf(string Name)
		{
			var files = List("selectionList_Logfile");
			for (int i = 0; ; i++)
			{
				var item = files.Find<DirectoryItem>("Name", Name);
				if (item >= 0 || i > 50)
					return item < 0 ? null : ((DirectoryItem)files.Items[item].Tag).PathFilename;
				Application.DoEvents();
				Thread.Sleep(100);
			}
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

	}
}
