/*
 * Tests the camera copier's main form by calling its private event handlers through reflection,
 * without a user clicking anything. Each test gets its own temporary folder holding one fake
 * device, "Cam", and points PORTABLE_DEVICES at it. The helpers must run in a fixed order: Start
 * resets the shared options and loads the form, Select fills both folder pickers, and then Copy,
 * or a Start click plus Pump, waits for the background run to finish. The program's static Vars
 * class is read by name, because the tests need its options and the current copy run.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CameraCopier.Structure;
using lannevik.Actuator.Dialog;
using lannevik.Universal;
using Xunit;

namespace Tests.Programs
{
	// The camera copier's form, driven through its own handlers, with a folder-backed device.
	public class CameraCopierTests : IDisposable
	{
		// The programs set the shared credential keys; the other tests expect the library's own.
		readonly (string, string, int) keys = (lannevik.Framework.CreditsBase.MasterKey, lannevik.Framework.CreditsBase.Scramble, lannevik.Framework.CreditsBase.Weli);

		/// <summary>
		/// xUnit creates a new instance for every test and disposes it afterwards, so the
		/// credential keys saved when this instance was built are restored after each test.
		/// </summary>
		public void Dispose()
		{
			(lannevik.Framework.CreditsBase.MasterKey, lannevik.Framework.CreditsBase.Scramble, lannevik.Framework.CreditsBase.Weli) = keys;
		}

		/// <summary>
		/// These flags reach private handlers and fields as well as public ones, whether static or
		/// instance.
		/// </summary>
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
		/// <summary>
		/// The program's static Vars class, found by name. The tests read application_options and
		/// copy_run from it.
		/// </summary>
		static readonly Type vars = typeof(Options).Assembly.GetType("CameraCopier.Structure.Vars");
		readonly string devices, target;

		public CameraCopierTests()
		{
			// A unique root for each instance, so files copied by one test are never seen by
			// another.
			string root = Path.Combine(Path.GetTempPath(), "K-" + Guid.NewGuid().ToString("N"));
			devices = Path.Combine(root, "devices");
			// The target path keeps its trailing "/". BothFoldersKeptAcrossRuns compares it back
			// exactly as it was given.
			target = Path.Combine(root, "target") + "/";
			Environment.SetEnvironmentVariable("PORTABLE_DEVICES", devices);
			// One file sits at the device's top level and one is two folders deep, so a copy that
			// does not recurse fails the first test.
			Directory.CreateDirectory(Path.Combine(devices, "Cam", "DCIM", "100"));
			File.WriteAllText(Path.Combine(devices, "Cam", "top.txt"), "top");
			File.WriteAllText(Path.Combine(devices, "Cam", "DCIM", "100", "a.jpg"), "aaa");
		}

		static object Field(object Target, string Name)
		{
			// GetField returns null for an unknown name, so a misspelt field fails here with a
			// NullReferenceException.
			return Target.GetType().GetField(Name, Any).GetValue(Target);
		}

		static void Call(object Target, string Name, EventArgs Args = null)
		{
			// Handlers take (sender, args). The sender is always null here, and args is null
			// unless a test passes some.
			Target.GetType().GetMethod(Name, Any).Invoke(Target, new object[] { null, Args });
		}

		static CameraCopier.Main Start()
		{
			// Fresh options for every form. BothFoldersKeptAcrossRuns relies on Main_Load still
			// finding the folders saved by the earlier form.
			vars.GetField("application_options", Any).SetValue(null, new Options());
			var form = new CameraCopier.Main();
			// Reading Handle creates each control's window, so the handlers can work on controls
			// of a form that is never shown.
			foreach (Control control in form.Controls)
				Assert.NotEqual(IntPtr.Zero, control.Handle);
			Call(form, "Main_Load");
			return form;
		}

		static void Select(Form Form, string Source, string Target)
		{
			((FolderSelection)Field(Form, "folderSelection_SourcePath")).Value = Source;
			((FolderSelection)Field(Form, "folderSelection_TargetPath")).Value = Target;
		}

		static void Pump(Func<bool> Until)
		{
			// Polls at most 3000 times with 5 ms sleeps, which is at least 15 s. DoEvents lets
			// queued UI-thread work, such as re-enabling Start, run in the meantime.
			for (int i = 0; i < 3000 && !Until(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(5);
			}
			// Checked once more after the loop, so a timeout fails the test instead of returning
			// quietly.
			Assert.True(Until());
		}

		static void Copy(Form Form)
		{
			Call(Form, "button_Start_Click");
			var run = (lannevik.Threads.Run)vars.GetField("copy_run", Any).GetValue(null);
			// Waits for both the run to stop and Start to be enabled again, so a second Copy never
			// begins while the form still counts a run as active.
			Pump(() => !run.IsRunning && ((Button)Field(Form, "button_Start")).Enabled);
		}

		[Fact]
		public void CopiesOnlyNewFilesOfNestedFolders()
		{
			using (var form = Start())
			{
				Select(form, "\\Cam\\", target);
				Copy(form);
				Assert.Equal("aaa", File.ReadAllText(Path.Combine(target, "Cam", "DCIM", "100", "a.jpg")));
				Assert.Equal("top", File.ReadAllText(Path.Combine(target, "Cam", "top.txt")));

				// The target's top.txt is changed and a new device file is added. The second copy
				// must leave existing files alone and bring over only the new one.
				File.WriteAllText(Path.Combine(target, "Cam", "top.txt"), "kept");
				File.WriteAllText(Path.Combine(devices, "Cam", "DCIM", "new.jpg"), "new");
				Copy(form);
				Assert.Equal("kept", File.ReadAllText(Path.Combine(target, "Cam", "top.txt")));
				Assert.Equal("new", File.ReadAllText(Path.Combine(target, "Cam", "DCIM", "new.jpg")));
			}
		}

		[Fact]
		public void UnknownDeviceCopiesNothing()
		{
			using (var form = Start())
			{
				Select(form, "\\Phone\\", target);
				// No Pump is needed here: for an unknown device, Start is enabled again right
				// after the click and no target folder is ever created.
				Call(form, "button_Start_Click");
				Assert.True(((Button)Field(form, "button_Start")).Enabled);
				Assert.False(Directory.Exists(target));
			}
		}

		[Fact]
		public void StopEndsCopyWithoutPartialFile()
		{
			string big = Path.Combine(devices, "Cam", "DCIM", "big.mov");
			// 8 MiB of zeros, so the copy is still running while the test watches it.
			File.WriteAllBytes(big, new byte[8 * 1024 * 1024]);
			string copy = Path.Combine(target, "Cam", "DCIM", "big.mov");
			using (var form = Start())
			{
				Select(form, "\\Cam\\", target);
				Call(form, "button_Start_Click");
				var run = (lannevik.Threads.Run)vars.GetField("copy_run", Any).GetValue(null);
				// Stop is pressed only once the copy exists and holds bytes, that is, in the
				// middle of writing it.
				Pump(() => File.Exists(copy) && new FileInfo(copy).Length > 0);
				Call(form, "button_Stop_Click");
				Pump(() => !run.IsRunning && ((Button)Field(form, "button_Start")).Enabled);
				Assert.False(File.Exists(copy));
				// top.txt is never copied either: Stop ends the whole run, not just the current
				// file.
				Assert.False(File.Exists(Path.Combine(target, "Cam", "top.txt")));
			}
		}

		[Fact]
		public void ReadFailureLeavesNoPartialFile()
		{
			// A device file whose read throws: reading /proc/self/mem at offset 0 fails with EIO.
			System.Diagnostics.Process.Start("ln", "-s /proc/self/mem " + Path.Combine(devices, "Cam", "DCIM", "bad.jpg")).WaitForExit();
			using (var form = Start())
			{
				Select(form, "\\Cam\\", target);
				Call(form, "button_Start_Click");
				var run = (lannevik.Threads.Run)vars.GetField("copy_run", Any).GetValue(null);
				// The test waits only for the run to end. The file that fails to read must not
				// stop the other files being copied.
				Pump(() => !run.IsRunning);
				Assert.True(File.Exists(Path.Combine(target, "Cam", "DCIM", "100", "a.jpg")));
				Assert.False(File.Exists(Path.Combine(target, "Cam", "DCIM", "bad.jpg")));
			}
		}

		[Fact]
		public void BothFoldersKeptAcrossRuns()
		{
			using (var form = Start())
			{
				Select(form, "\\Cam\\DCIM\\", target);
				// UserClosing runs the form's save-on-close path, which the next Start must read
				// back.
				Call(form, "Main_FormClosing", new FormClosingEventArgs(CloseReason.UserClosing, false));
			}
			using (var form = Start())
			{
				var options = (Options)vars.GetField("application_options", Any).GetValue(null);
				Assert.Equal("\\Cam\\DCIM\\", options.SourcePath);
				Assert.Equal(target, options.TargetPath);
			}
		}

		[Fact]
		public void HelpMenuAndChecksEndTheProgram()
		{
			// Start is not used here: the form is shown later, so Main_Load runs through Show
			// instead.
			vars.GetField("application_options", Any).SetValue(null, new Options());
			var form = new CameraCopier.Main();
			// The Help menu is the last top-level entry of the menu strip.
			var help = ((MenuStrip)Field(form, "MenuStrip")).Items.OfType<ToolStripMenuItem>().Last();
			var names = help.DropDownItems.Cast<ToolStripItem>().Select(i => i.Name).ToList();
			Assert.Contains("MenuHelpLicense", names);
			Assert.Contains("MenuHelpUpdate", names);
			Assert.Contains("MenuHelpAbout", names);

			// The licence entry shows the licence dialog with this window as its parent (cancelled
			// without a valid code, the check ends the program).
			bool licence = false;
			// The timer must be running before the click, because the click returns only after the
			// dialog has closed. Its ticks, every 200 ms, run inside the dialog's message loop and
			// press Cancel.
			using (var answer = new System.Windows.Forms.Timer { Interval = 200 })
			{
				answer.Tick += (s, e) =>
				{
					var dialog = Application.OpenForms.OfType<lannevik.Dialog.LicenseDialog2>().FirstOrDefault(f => f.Visible);
					if (dialog == null) return;
					licence = true;
					var bar = dialog.Controls.Find("okCancel", true).OfType<lannevik.Actuator.OkCancel>().First();
					((MenuStrip)bar.Controls.Find("MenuStrap", true)[0]).Items["MenuCancel"].PerformClick();
				};
				answer.Start();
				help.DropDownItems["MenuHelpLicense"].PerformClick();
			}
			Assert.True(licence);

			// As a user who switched the weekly update check off: the integrity check ends the program.
			form.Load += (s, e) => lannevik.Framework.Persistence.Data.PeriodicalVersionCheck = false;
			form.Show();
			// Succeeds once the program has closed or hidden the form.
			Pump(() => form.IsDisposed || !form.Visible);
			Assert.True(App.VerifyIntegrity());
		}
	}
}
