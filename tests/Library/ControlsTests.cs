/*
 * xUnit tests that drive the library's dialogs and controls as a user would: each test builds a
 * form, shows it, clicks its menu items or buttons and checks the events, results and texts that
 * follow. The three helpers find controls by name below a parent, so the tests depend on the
 * designer names of the controls. Whenever a test reads a control that may live on another thread,
 * it reads it through Invoke. Sleeps and DoEvents loops give the dialogs time to update and close
 * before the test checks them.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Basic;
using lannevik.Dialog;
using lannevik.Framework;
using lannevik.Structure.SearchAndReplace;
using Xunit;

namespace Tests.Library
{
	// Progress and log dialogs, search and replace, OkCancel, TickBox.
	[Collection("Windows Forms")]
	public class ControlsTests
	{
		/// <summary>
		/// Searches all descendants, not just direct children; First throws
		/// InvalidOperationException when no control has that name.
		/// </summary>
		static T Find<T>(Control Parent, string Name) where T : Control
		{
			return (T)Parent.Controls.Find(Name, true).First();
		}

		/// <summary>
		/// Looks only in MenuStrips named "MenuStrap" and returns the first one holding an item of
		/// that name, or null when none does.
		/// </summary>
		static ToolStripItem Button(Control Parent, string Name)
		{
			foreach (MenuStrip strip in Parent.Controls.Find("MenuStrap", true).OfType<MenuStrip>())
				if (strip.Items[Name] != null)
					return strip.Items[Name];
			return null;
		}

		/// <summary>
		/// Types into an EnhancedTextBox as a user does (a change that raises ValueChanged).
		/// </summary>
		static void Type(Control Parent, string Name, string Text)
		{
			// The text box is taken to be the first child of the EnhancedTextBox; the cast throws
			// if it is anything else.
			var box = (TextBox)Find<EnhancedTextBox>(Parent, Name).Controls[0];
			box.SelectAll();
			// Selecting everything first means Text replaces the whole content in a single edit.
			box.SelectedText = Text;
		}

		[Fact]
		public void ProgressCircleDialogReportsItsCancel()
		{
			var dialog = ProgressCircleDialog.Create("U4c");
			dialog.DetailsEnabled = OkClickStyles.Cancel;
			int cancels = 0;
			dialog.ClickedCancel += (s, d) => cancels++;
			dialog.Show();
			// Lets the shown dialog handle its pending messages before the click.
			Application.DoEvents();
			Button(dialog, "MenuCancel").PerformClick();
			Assert.Equal(1, cancels);
			dialog.Close(true);
		}

		[Fact]
		public void ProgressDialogShowsWorkerProgressAndStopsItOnCancel()
		{
			var dialog = ProgressDialog.Create("U4");
			dialog.Title = "Copy";
			dialog.DetailsEnabled = OkClickStyles.Cancel;
			int cancels = 0;
			var cancelled = new ManualResetEventSlim();
			dialog.ClickedCancel += (s, d) => { cancels++; cancelled.Set(); };
			dialog.Show();

			int done = 0;
			// At 10 ms a step, the 400 steps take about 4 s, so the dialog is still working when
			// the title is read after 1.2 s; the loop also stops as soon as the cancel event is
			// set.
			var worker = new Thread(() => { for (done = 0; done < 400 && !cancelled.IsSet; done++) { dialog.SetProgress(done, 400); Thread.Sleep(10); } });
			worker.Start();
			Thread.Sleep(1200);
			string title = (string)dialog.Invoke(new Func<string>(() => Find<Label>(dialog, "label_Title").Text));
			// The percentage must carry one decimal place. After about 120 of 400 steps it reads,
			// for example, "Copy - 30.0%".
			Assert.Matches(@"^Copy - \d+\.\d%$", title);
			Assert.NotEqual("Copy - 0.0%", title);

			var cancel = Button(dialog, "MenuCancel");
			dialog.Invoke(new Action(cancel.PerformClick));
			// Waits up to 3 s for the worker to see the cancel. A done below 400 proves it stopped
			// early.
			Assert.True(worker.Join(3000));
			Assert.True(done < 400);
			// Cancel can be pressed only once.
			dialog.Invoke(new Action(cancel.PerformClick));
			Assert.Equal(1, cancels);
			dialog.Close(true);
		}

		[Fact]
		public void ProgressDialogOldApiPollsPercentAndCallsCancelCallback()
		{
			var dialog = new ProgressDialog();
			double percent = 42;
			int cancels = 0;
			// The dialog polls the given function; 1.2 s later, 42 is expected to show as "42.0%".
			dialog.Init(null, "CSVeditor", () => percent);
			dialog.SetCancelCallback(() => cancels++);
			dialog.ShowDialog();
			Thread.Sleep(1200);
			// The visible form is looked up in Application.OpenForms, because the test reads its
			// label and clicks its menu through that form rather than through dialog.
			var shown = (ProgressDialog)Application.OpenForms.Cast<Form>().Last(f => f is ProgressDialog && f.Visible);
			Assert.Equal("CSVeditor - 42.0%", (string)shown.Invoke(new Func<string>(() => Find<Label>(shown, "label_Title").Text)));
			shown.Invoke(new Action(Button(shown, "MenuCancel").PerformClick));
			Assert.Equal(1, cancels);
			dialog.Close();
			// Polls for up to 50 × 50 ms = 2.5 s until the window is disposed.
			for (int i = 0; i < 50 && !shown.IsDisposed; i++) Thread.Sleep(50);
			Assert.True(shown.IsDisposed);
			Thread.Sleep(300);
		}

		// CSVEditor closes its progress window and at once shows an error: under Mono the message,
		// modal on the owner's thread, disables the progress window as well.
		[Fact]
		public void ProgressDialogClosesWhileItsOwnerShowsAModalMessage()
		{
			var dialog = new ProgressDialog();
			dialog.Init(null, "CSVeditor", null);
			dialog.ShowDialog();
			var shown = (ProgressDialog)Application.OpenForms.Cast<Form>().Last(f => f is ProgressDialog && f.Visible);
			using (var message = new Form())
			{
				// Runs while the modal message is showing, so the progress window is closed under
				// it; closing the message afterwards lets ShowDialog return.
				message.Shown += (s, e) =>
				{
					dialog.Close();
					ProgressDialogs.WaitClosed(2);
					message.Close();
				};
				message.ShowDialog();
			}
			Assert.True(shown.IsDisposed);
		}

		// A dialog's Ok handler that waits on its parent's thread (AuditManager's upload result,
		// Documenter's export log) while that thread orders the dialog over the parent (on an
		// activation or z-order change): the ordering must not wait on the dialog's thread.
		[Fact]
		public void ProgressDialogOkHandlerReachesTheParentWhileTheParentOrdersTheForms()
		{
			var parent = new xForm();
			parent.Show();
			var dialog = ProgressDialog.Create("U4");
			dialog.Show(parent);
			dialog.OkClickStyle = OkClickStyles.Ok;
			dialog.DetailsEnabled = OkClickStyles.OkCancel;
			var waiting = new ManualResetEventSlim();
			var reached = new ManualResetEventSlim();
			var done = new ManualResetEventSlim();
			bool answered = false;
			// The handler blocks the dialog's thread for up to 5 s, waiting for the parent's
			// thread to run reached.Set.
			dialog.ClickedOk += (s, d) =>
			{
				waiting.Set();
				parent.BeginInvoke(new Action(reached.Set));
				answered = reached.Wait(5000);
				done.Set();
			};
			// BeginInvoke runs the click on the dialog's thread and does not block the test
			// thread, which owns the parent.
			dialog.BeginInvoke(new Action(Button(dialog, "MenuOk").PerformClick));
			Assert.True(waiting.Wait(5000));

			// Orders the forms from the parent's thread while the Ok handler is waiting.
			typeof(lannevik.Dialog.FrameworkDialogs.NonModalForm).GetMethod("OrderFormsNow", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(dialog, null);
			// Pumps the parent's messages for up to 400 × 20 ms = 8 s, so the queued reached.Set
			// can run.
			for (int i = 0; i < 400 && !done.IsSet; i++) { Application.DoEvents(); Thread.Sleep(20); }
			Assert.True(done.IsSet);
			Assert.True(answered, "the parent's thread waited on the dialog's while the dialog waited on it");
			dialog.Close(true);
			parent.Dispose();
		}

		[Fact]
		public void LoggingDialogListsTranslatedAndPlainLines()
		{
			Persistence.Initialize();
			var log = Logging.Create("U4");
			log.TranslationPrefix = "Backup";
			log.Show();
			log.Log("Start");
			log.Log(null, "3 files");
			// 3 of 8 is 37.5 percent; the progress bar is expected at 38.
			log.Progress(3, 8);
			Thread.Sleep(1200);
			// The second column, SubItems[1], holds each line's text.
			string[] lines = (string[])log.Invoke(new Func<string[]>(() =>
				Find<LogList>(log, "listViewLog").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray()));
			// No language table: Translate falls back to the key.
			Assert.Equal(new[] { "Backup.Start", "3 files" }, lines);
			Assert.Equal(38, (int)log.Invoke(new Func<int>(() => Convert.ToInt32(Find<ProgressBeam>(log, "progressBarLog").Value))));
			log.Close(true);
		}

		[Fact]
		public void SearchAndReplaceDialogFindsAndReplacesThroughItsCallbacks()
		{
			string text = "one two one two";
			int at = 0;
			SearchDelegate search = (info, visible) =>
			{
				// The first search starts at 0 and each later one just after the last hit. Min
				// keeps the start index at most the text length, as IndexOf requires.
				int from = info.IsFirstCall ? 0 : at + 1;
				int i = text.IndexOf(info.Find, Math.Min(from, text.Length), StringComparison.Ordinal);
				info.WasSuccessfull = i >= 0;
				if (i >= 0) at = i;
			};
			// Replaces at the last hit. "one two one two" with a hit at 4 becomes "one 2 one two",
			// and the next search then finds "two" at 10.
			ReplaceDelegate replace = info => text = text.Remove(at, info.Find.Length).Insert(at, info.Replacement);
			SearchDelegate replace_all = (info, visible) => text = text.Replace(info.Find, info.Replacement);
			var history = new SmartTextCollection();

			Persistence.Initialize();
			var dialog = new SearchAndReplaceDialog();
			dialog.Init(history, new SmartTextCollection());
			dialog.Init(false, false, StartPointTypes.Top, false);
			dialog.Init(search, replace, replace_all, null);
			dialog.Show();
			var buttonReplace = Find<Button>(dialog, "buttonReplace");
			// With the search box empty, Search is disabled.
			Assert.False(Find<Button>(dialog, "buttonSearch").Enabled);

			Type(dialog, "comboBoxSearch", "two");
			Type(dialog, "comboBoxReplace", "2");
			// Replace stays disabled until a search has hit.
			Assert.False(buttonReplace.Enabled);
			Find<Button>(dialog, "buttonSearch").PerformClick();
			Assert.Equal(4, at);
			Assert.True(buttonReplace.Enabled);
			buttonReplace.PerformClick();
			Assert.Equal("one 2 one two", text);
			// Replace searches on to the next hit.
			Assert.Equal(10, at);
			Find<Button>(dialog, "buttonReplaceAll").PerformClick();
			Assert.Equal("one 2 one 2", text);
			Assert.Equal("two", history[0].Value);
			dialog.Close();
		}

		[Fact]
		public void OkCancelChoosesOnlyEnabledButtonsAndClosesOnCloseFormOn()
		{
			var form = new xForm();
			// Only Yes is enabled, and choosing Yes closes the form.
			var bar = new OkCancel { Style = OkClickStyles.YesNo, DetailsEnabled = OkClickStyles.Yes, CloseFormOn = OkClickStyles.Yes };
			form.Controls.Add(bar);
			var chosen = new System.Collections.Generic.List<OkCancelResults>();
			bar.Choosen += r => chosen.Add(r);
			form.Show();

			// Clicking the disabled No must report nothing.
			Button(form, "MenuNo").PerformClick();
			Assert.Empty(chosen);
			Button(form, "MenuYes").PerformClick();
			Assert.Equal(OkCancelResults.Yes, Assert.Single(chosen));
			Assert.Equal(DialogResult.Yes, form.DialogResult);
			// Gives the form up to 1 s to hide.
			for (int i = 0; i < 50 && form.Visible; i++) { Application.DoEvents(); Thread.Sleep(20); }
			Assert.False(form.Visible);
		}

		[Fact]
		public void OkCancelReturnKeyLeavesADisabledOkAlone()
		{
			var form = new xForm();
			var bar = new OkCancel { DetailsEnabled = OkClickStyles.Cancel };
			form.Controls.Add(bar);
			var chosen = new System.Collections.Generic.List<OkCancelResults>();
			bar.Choosen += r => chosen.Add(r);
			form.Show();

			// Calls the private key handler with Return; only Cancel is enabled, so nothing may be
			// chosen.
			typeof(OkCancel).GetMethod("Menu_KeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(bar, new object[] { form, new KeyPressEventArgs('\r') });
			Assert.Empty(chosen);
			Assert.Equal(DialogResult.None, form.DialogResult);
			form.Close();
		}

		[Fact]
		public void OkCancelDialogReturnsTheChosenButtonAndShowAgain()
		{
			var show_again = new ShowAgainProperty("Show again", true);
			// The timer ticks on the message loop of the modal dialog below. Once the dialog is
			// visible, it clears the show-again box and clicks No.
			var timer = new System.Windows.Forms.Timer { Interval = 300 };
			timer.Tick += (s, e) =>
			{
				var dialog = Application.OpenForms.OfType<OkCancelDialog>().FirstOrDefault();
				if (dialog == null || !dialog.Visible) return;
				timer.Stop();
				Find<CheckBox>(dialog, "checkBox_ShowAgain").Checked = false;
				Button(dialog, "MenuNo").PerformClick();
			};
			timer.Start();
			var result = OkCancelDialog.ShowDialog(null, "Title", "Delete the file?", show_again, OkClickStyles.YesNo);
			Assert.Equal(DialogResult.No, result);
			Assert.False(show_again.ShowAgainChecked);
		}

		class ClickableTickBox : TickBox
		{
			/// <summary>
			/// Exposes the protected OnMouseClick with a left click at (5, 5).
			/// </summary>
			public void Click() { OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)); }
		}

		[Fact]
		public void TickBoxCyclesItsStates()
		{
			var box = new ClickableTickBox();
			int changes = 0;
			box.ValueChanged += (s, e) => changes++;
			// Without TriState, each click flips the value between true and false and raises
			// ValueChanged once.
			box.Click();
			Assert.True(box.Checked);
			Assert.Equal(true, (bool)box.Value);
			box.Click();
			Assert.Equal(false, (bool)box.Value);
			Assert.Equal(2, changes);

			box.TriState = true;
			box.Checked = true;
			// With TriState, starting from checked, clicks go to Undecided and then Uncheked.
			box.Click();
			Assert.Equal(TickStates.Undecided, (TickStates)box.Value);
			box.Click();
			Assert.Equal(TickStates.Uncheked, (TickStates)box.Value);
			// Value accepts a TickStates or a bool; false is read back as Uncheked.
			box.Value = TickStates.True;
			Assert.True(box.Checked);
			box.Value = false;
			Assert.Equal(TickStates.Uncheked, (TickStates)box.Value);
		}
	}
}
