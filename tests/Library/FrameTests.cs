/*
 * Drives the application frame's modal dialogs. WhileModal opens a dialog, and a timer callback on
 * the same UI thread finds it with Open, reads or sets its controls with Find and Descendants, and
 * presses bar buttons with Click. The callback fires every 200 ms, so each one checks that its
 * dialog is present and in the expected state before acting. Exceptions raised in dialog handlers
 * are caught by the static ThreadException hook and rethrown once the dialog returns. The licence
 * and update tests first require the web hosts folder and a machine GUID through NeedsStandIn.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Basic;
using lannevik.Dialog;
using lannevik.Framework;
using lannevik.Universal;
using Xunit;

namespace Tests.Library
{
	// The application frame's dialogs (Choice, InfoDialog, About, first run, the help and
	// options menus, licence and update check against the web hosts' stand-in, stubs/WebHosts/start).
	public class FrameTests
	{
		/// <summary>
		/// thrown is set by the ThreadException handler and cleared by WhileModal when it rethrows.
		/// It is static, so an exception left over from one test would surface in the next
		/// WhileModal.
		/// </summary>
		static Exception thrown;

		static FrameTests()
		{
			// An exception in a dialog's handler fails the test (without a handler Mono ends the
			// message loops).
			Application.ThreadException += (s, e) => thrown = e.Exception;
			// The first-run pages go where an installed program finds them; the test host's own
			// folder is the SDK's.
			foreach (string name in new[] { "firstrun.html", "firstrun.rtf" })
				File.Copy(Path.Combine(Path.GetDirectoryName(typeof(FrameTests).Assembly.Location), name), Path.Combine(lannevik.IO.SpecialPathes.CommonAppDataLannevikAppNamePath, name), true);
		}

		/// <summary>
		/// Runs Show (which opens a modal dialog) while a timer on the same thread calls Tick, as a
		/// user would act on the open window; a dialog still open after a minute fails the test.
		/// </summary>
		static void WhileModal(Action Show, Action Tick)
		{
			bool timed_out = false;
			using (var timer = new Timer { Interval = 200 })
			{
				// The deadline is fixed before Show, so the minute also covers any nested dialogs
				// opened from the callback.
				DateTime end = DateTime.Now.AddMinutes(1);
				timer.Tick += (s, e) =>
				{
					if (DateTime.Now > end)
					{
						timed_out = true;
						timer.Stop();
						// Forms that need Invoke belong to another thread and are left alone.
						// ToList copies the set first, because closing a form changes OpenForms.
						foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).ToList())
							f.Close();
						return;
					}
					Tick();
				};
				timer.Start();
				// Show blocks in the modal loop while the timer ticks inside it. Disposing the
				// timer after Show returns stops any further ticks.
				Show();
			}
			if (thrown != null)
			{
				Exception e = thrown;
				thrown = null;
				throw new Exception("thrown in a dialog", e);
			}
			// A dialog that had to be closed at the deadline fails the test even though Show
			// returned.
			Assert.False(timed_out, "the dialog did not close");
		}

		static T Open<T>() where T : Form
		{
			// Open takes the last visible form of the type, so a newer nested dialog of the same
			// type wins and hidden forms are skipped.
			return Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);
		}

		static T Find<T>(Control Parent, string Name) where T : Control
		{
			return (T)Parent.Controls.Find(Name, true)[0];
		}

		/// <summary>
		/// Clicks a button (MenuOk, MenuCancel ...) of the form's OkCancel bar.
		/// </summary>
		static void Click(Form Form, string Item = "MenuOk")
		{
			// The bar is the control named okCancel. First throws if the form has none.
			var bar = Form.Controls.Find("okCancel", true).OfType<OkCancel>().First();
			((MenuStrip)bar.Controls.Find("MenuStrap", true)[0]).Items[Item].PerformClick();
		}

		/// <summary>
		/// Descendants walks depth-first, yielding each parent before its children. Casting through
		/// object lets T be any type, not only a Control.
		/// </summary>
		static System.Collections.Generic.IEnumerable<T> Descendants<T>(Control Parent)
		{
			foreach (Control c in Parent.Controls)
			{
				if (c is T)
					yield return (T)(object)c;
				foreach (T d in Descendants<T>(c))
					yield return d;
			}
		}

		/// <summary>
		/// WEBHOSTS_DIR overrides the folder, and the update tests write the offered version into
		/// it.
		/// </summary>
		static string WebHosts => Environment.GetEnvironmentVariable("WEBHOSTS_DIR") ?? "/tmp/webhosts";

		static void NeedsStandIn()
		{
			Assert.True(Directory.Exists(WebHosts), "start stubs/WebHosts/start first");
			// An empty MachineGuid fails the test here, before any dialog opens.
			Assert.NotEqual("", lannevik.Sys.Registry.GetValue(lannevik.Sys.RegistryBranches.HKLM, @"SOFTWARE\Microsoft\Cryptography", "MachineGuid"));
		}

		[Fact]
		public void ChoiceReturnsTheSelectedCaption()
		{
			int selection = -1;
			DialogResult result = DialogResult.None;

			WhileModal(() => result = Choice.ShowDialog(null, "Choice", "Title", "Text", "", "Mode", new[] { "Fast", "Slow", "Safe" }, out selection), () =>
			{
				var choice = Open<Choice>();
				if (choice == null)
					return;
				// The radio buttons are captioned with the caption key, a dot and the option, as
				// in "Mode.Safe". Safe is the third option, so selection must be 2.
				Descendants<RadioButton>(choice).First(r => r.Text == "Mode.Safe").Checked = true;
				Click(choice);
			});

			Assert.Equal(DialogResult.OK, result);
			Assert.Equal(2, selection);
		}

		// CSVEditor's Bearbeiten > Einfuegen: the OK strip lies below the options, at the window's bottom.
		[Fact]
		public void ChoiceShowsItsOkStripBelowTheOptions()
		{
			var choice = new Choice();
			choice.Init("Choice.Insert", "", new[] { "Choice.InsertOverwrite", "Choice.InsertLines", "Choice.InsertColumns" }, 1, 0);
			choice.Show();
			Application.DoEvents();
			Control strip = Find<OkCancel>(choice, "okCancel"), options = Find<RadioButtonBox>(choice, "radioButtonBox");
			// On failure the message gives both positions. The strip's bottom must equal the
			// client height, so the strip sits at the window's bottom edge.
			Assert.True(strip.Top >= options.Bottom, "strip at " + strip.Top + ", options end at " + options.Bottom);
			Assert.Equal(choice.ClientSize.Height, strip.Bottom);
			choice.Dispose();
		}

		[Fact]
		public void InfoDialogShowsTranslatedTextWithTheUntranslatedAddition()
		{
			DialogResult result = DialogResult.None;
			string title = null, text = null, caption = null;

			WhileModal(() => result = InfoDialog.ShowDialog(null, "InfoDialog", "Error", "FileMissing", "C:\\data.csv"), () =>
			{
				var info = Open<InfoDialog>();
				if (info == null || info.Text == "Info")
					return;
				title = Find<Label>(info, "label_Event").Text;
				text = Find<Label>(info, "label_Text").Text;
				caption = info.Text;
				Click(info);
			});

			Assert.Equal(DialogResult.OK, result);
			Assert.Equal("InfoDialog.Error", title);
			// The event and text come back as keys prefixed with "InfoDialog.". The addition
			// "C:\data.csv" follows untranslated after a CRLF.
			Assert.Equal("InfoDialog.FileMissing\r\nC:\\data.csv", text);
			// The caption ends with the hardware hash in square brackets.
			Assert.EndsWith("[" + LicenseCode.CreateHardwareHashInet() + "]", caption);
		}

		[Fact]
		public void AboutShowsTheProgramsCredits()
		{
			string text = null, caption = null;

			WhileModal(() => About.Display(null), () =>
			{
				var about = Open<About>();
				if (about == null)
					return;
				text = Find<RichTextBox>(about, "richTextBox").Text;
				caption = about.Text;
				Click(about);
			});

			Assert.Equal(Credits.Name, caption);
			Assert.Contains("Version " + Credits.Version, text);
		}

		[Fact]
		public void FirstRunStoresShowAgainAndIsNotShownAgainForThisVersion()
		{
			DialogResult result = DialogResult.None;
			bool shown_again = false;

			WhileModal(() => result = FirstRunDialog.DisplayDialog(null), () =>
			{
				var dialog = Open<FirstRunDialog>();
				if (dialog == null)
					return;
				Find<CheckBox>(dialog, "checkBox_ShowAgain").Checked = false;
				Click(dialog);
			});
			// The record is read from the stored application options after the dialog closes.
			// Unchecking Show again yields No, ShowAlways false and the current version.
			var record = Persistence.ApplicationOptions.Load<Persistence.FirstRunRecord>();

			Assert.Equal(DialogResult.No, result);
			Assert.False(record.ShowAlways);
			Assert.Equal(CreditsBase.Version, record.FirstRunVersion);

			// ShowFirstRun reads that record, so no dialog should open. If one does, the callback
			// closes it and sets shown_again.
			WhileModal(() => App.ShowFirstRun(null), () =>
			{
				var dialog = Open<FirstRunDialog>();
				if (dialog != null)
				{
					shown_again = true;
					Click(dialog);
				}
			});
			Assert.False(shown_again);
		}

		[Fact]
		public void FirstRunRtfIsShownAndShowAgainIsReturned()
		{
			DialogResult result = DialogResult.None;
			string text = null;

			WhileModal(() => result = ApplicationFirstRun.DiaplayDialog(null), () =>
			{
				var dialog = Open<ApplicationFirstRun>();
				if (dialog == null)
					return;
				text = Find<RichTextBox>(dialog, "richTextBoxInfos").Text;
				Find<CheckBox>(dialog, "checkBox_ShowAgain").Checked = false;
				Click(dialog);
			});

			Assert.Equal(DialogResult.No, result);
			Assert.Contains("Welcome", text);
		}

		[Fact]
		public void HelpMenuOpensAboutAndOptionsMenuCallsTheSettings()
		{
			var form = new Form();
			var strip = new MenuStrip();
			form.Controls.Add(strip);
			bool settings = false, about = false;
			// As the programs do in their main form's constructor.
			Credits.Icon = form.Icon;

			Strip.BuildOptionsMenu(form, strip, (s, e) => settings = true);
			Strip.BuildHelpMenu(form, strip, true);

			var options = (ToolStripMenuItem)strip.Items["MenuOptions"];
			var help = (ToolStripMenuItem)strip.Items["MenuHelp"];
			// The builders fix both the item names and their order.
			Assert.Equal(new[] { "MenuOptionsLanguage", "MenuOptionsSettings" }, options.DropDownItems.Cast<ToolStripItem>().Select(i => i.Name));
			Assert.Equal(new[] { "MenuHelpFirstRun", "MenuHelpLicense", "MenuHelpWebsite", "MenuHelpUpdate", "MenuHelpAbout" },
				help.DropDownItems.Cast<ToolStripItem>().Select(i => i.Name));

			// Settings runs the supplied delegate and opens no modal dialog, so it is clicked
			// outside WhileModal.
			options.DropDownItems["MenuOptionsSettings"].PerformClick();
			WhileModal(() => help.DropDownItems["MenuHelpAbout"].PerformClick(), () =>
			{
				var dialog = Open<About>();
				if (dialog == null)
					return;
				about = true;
				Click(dialog);
			});

			Assert.True(settings);
			Assert.True(about);
			form.Dispose();
		}

		[Fact]
		public void LicenceRequestIsRefusedByTheServer()
		{
			NeedsStandIn();
			var code = new LicenseCode();
			bool submitted = false;
			CommonStatus status = CommonStatus.UNDEFINED;
			string message = null;
			DialogResult result = DialogResult.None;

			WhileModal(() => result = LicenseDialog2.Display(null, code, App.DisplayButtons.Shareware), () =>
			{
				var dialog = Open<LicenseDialog2>();
				// While LicenseCheckDialog is open the outer callback does nothing, because the
				// nested WhileModal handles that dialog.
				if (dialog == null || Open<LicenseCheckDialog>() != null)
					return;
				if (!submitted)
				{
					submitted = true;
					// Tab 4 holds the box where the code is entered.
					Find<TabStrap>(dialog, "tabStrap").Selected = 4;
					Find<TextBox>(dialog, "textBoxCode").Text = "A1B2-C3D4-E5F6-G7H8";
					// OK opens LicenseCheckDialog, which asks the server.
					WhileModal(() => Click(dialog), () =>
					{
						var check = Open<LicenseCheckDialog>();
						// Status stays UNDEFINED until the server has answered.
						if (check == null || check.Status == CommonStatus.UNDEFINED)
							return;
						status = check.Status;
						message = Find<Label>(check, "label_StatusText").Text;
						Click(check);
					});
				}
				else if (status != CommonStatus.UNDEFINED)
					Click(dialog, "MenuCancel");
			});

			// The server refuses the code with FAIL and the unknown-code message, and the outer
			// dialog is then cancelled. The entered code is still kept on the LicenseCode object
			// and does not compare equal to CreditsBase.Weli.
			Assert.Equal(CommonStatus.FAIL, status);
			Assert.Equal("LicenseDialog.MsgFailUnknown", message);
			Assert.Equal(DialogResult.Cancel, result);
			Assert.Equal("A1B2-C3D4-E5F6-G7H8", code.Code);
			Assert.False(LicenseCode.Compare(code, CreditsBase.Weli));
		}

		/// <summary>
		/// Status and offered version the update dialog shows once the server answered.
		/// </summary>
		static (string Status, string Version, bool Update) CheckUpdate<T>(string Offered, Action Show) where T : Form
		{
			// The version file in the web hosts folder is the version the update check is offered,
			// written with a trailing newline.
			File.WriteAllText(Path.Combine(WebHosts, "version"), Offered + "\n");
			(string, string, bool) seen = (null, null, false);

			WhileModal(Show, () =>
			{
				var dialog = Open<T>();
				// The callback waits until OK is enabled on the bar and takes that as the server
				// having answered.
				if (dialog == null || !Find<OkCancel>(dialog, "okCancel").DetailsEnabled.HasFlag(OkClickStyles.Ok))
					return;
				seen = (Find<Label>(dialog, "labelStatusText").Text, Find<Label>(dialog, "labelVersionActualText").Text,
					Find<Button>(dialog, "buttonUpdate").Enabled);
				Click(dialog);
			});
			return seen;
		}

		[Fact]
		public void UpdateCheckDialogReportsOnlyANewerVersion()
		{
			NeedsStandIn();
			// Appending ".1" adds a level to the version, and that must count as newer than
			// Credits.Version.
			string newer = Credits.Version + ".1";

			var same = CheckUpdate<UpdateCheckDialog>(Credits.Version, () => UpdateCheckDialog.Display(null, true));
			var update = CheckUpdate<UpdateCheckDialog>(newer, () => UpdateCheckDialog.Display(null, true));

			Assert.Equal(("UpdateCheckDialog.MsgSameVersion", Credits.Version, false), same);
			Assert.Equal(("UpdateCheckDialog.MsgPleaseUpdate", newer, true), update);
		}

		[Fact]
		public void UpdateCheckReportsANewerVersion()
		{
			NeedsStandIn();
			string newer = Credits.Version + ".1";

			var update = CheckUpdate<UpdateCheck>(newer, () => UpdateCheck.Display(null));

			Assert.Equal(("UpdateCheck.MsgPleaseUpdate", newer, true), update);
		}
	}
}
