/*
 * Runs each dialog made through Create on its own STA thread with its own message loop, while
 * other threads drive it through Show, Hide and Close. Create returns once the form exists. The
 * thread then waits on first_shown until Show releases it, and Show waits on shown until AsyncShow
 * has put the form on screen. Closing or disposing a form that was never shown releases the
 * thread, so it ends without showing. A static owner-to-dialog table lets owner activation and
 * z-order events reorder the dialog against its owner.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

using lannevik.Basic;
using static lannevik.Framework.Language;
using lannevik.Threads;
using lannevik.Types;

using static lannevik.Framework.Setting;

using xDictionary = lannevik.Types.xDictionary<System.Windows.Forms.Form, lannevik.Dialog.FrameworkDialogs.NonModalForm>;

#pragma warning disable 168

namespace lannevik.Dialog.FrameworkDialogs {
	public class NonModalForm : xForm {

		#region FormShowing

		#region NonModalState

		/// <summary>
		/// Created until AsyncShow runs, Working while shown, and Closing after FormClosing;
		/// Disposing is set when Dispose meets a Created form or Close meets one that is not
		/// Working.
		/// </summary>
		public enum NonModalDialogStates {

			Created,
			Working,
			Closing,
			Disposing
		};

		#endregion NonModalState

		#region Semaphores

		protected NonModalForm.NonModalDialogStates state = NonModalForm.NonModalDialogStates.Created;

		xSemaphore first_shown = null;
		xSemaphore shown = null;

		#endregion Semaphores

		#region Parent

		/// <summary>
		/// Handles as int, with 0 meaning none yet; while parent_handle is 0, no ordering against
		/// an owner is done.
		/// </summary>
		int non_modal_handle = 0;
		int parent_handle = 0;
		Form parent_form = default(Form);
		Point location = new Point(0, 0);

		#endregion Parent

		bool force_foreground = false;

		protected Thread CreatedFormThread;

		#region Create

		#region Dispose

		/// <summary>
		/// Maps an owner form to its dialog and is shared by all instances; the static owner
		/// handlers look the dialog up here.
		/// </summary>
		static xDictionary active_forms = new xDictionary();

		Ticker ticker = null;

		/// <summary>
		/// A Created form has a thread parked on first_shown, so it is released here. Setting
		/// Disposing before base.Dispose raises Disposed keeps CreatedForm_Disposed from releasing
		/// it a second time. If base.Dispose throws, one retry goes through Invoke and any failure
		/// of that retry is ignored.
		/// </summary>
		protected override void Dispose(bool disposing) {

			if (InvokeRequired) { Invoke(new Action<bool>(Dispose), disposing); return; }

			if (disposing && (components != null)) {
				components.Dispose();
			}

			if (state == NonModalDialogStates.Created) {

				state = NonModalDialogStates.Disposing;
				// Null for a form made with new instead of Create: it has no thread to release.
				first_shown?.Release();
			}

			try {

				base.Dispose(disposing);
			} catch (Exception ex) {

				try {
					Invoke(new Action<bool>(Dispose), disposing);
				} catch (Exception ex2) {

				}
			}
		}

		#endregion Dispose

		public NonModalForm() {

			InitializeComponent();
			if (DesignMode || Designtime) { return; }

			Disposed += new EventHandler(CreatedForm_Disposed);
		}

		/// <summary>
		/// Blocks until the new thread has built the T instance; the (dynamic) cast converts at run
		/// time, so T needs no generic constraint.
		/// </summary>
		public static T Create<T>(string FormName) {

			NonModalForm created_form = null;

			xSemaphore form_created = new xSemaphore(0, 1);

			Thread form_thread = new Thread((object unused) => {

				CreateAsyncDialog<T>(form_created, out created_form, FormName);
			});
			form_thread.SetApartmentState(ApartmentState.STA);
			form_thread.Start();

			form_created.WaitOne();
			form_created.Dispose();

			return (T)(dynamic)created_form;
		}

		/// <summary>
		/// Body of the form thread: build the form, hand it back through FormCreated, wait for Show
		/// or Dispose, then show it and pump messages until it closes. Disposing here means the
		/// form was disposed or closed first, so the thread ends without showing it.
		/// </summary>
		static void CreateAsyncDialog<T>(xSemaphore FormCreated, out NonModalForm CreatedForm, string FormName) {

			CreatedForm = (NonModalForm)Activator.CreateInstance(typeof(T));
			CreatedForm.CreatedFormThread = ThreadHandling.CurrentThread;
			CreatedForm.first_shown = new xSemaphore(0, 1);

			FormCreated.Release();
			CreatedForm.first_shown.WaitOne();

			if (CreatedForm.state == NonModalDialogStates.Disposing) { return; }

			CreatedForm.AsyncShow();

			try {
				// The message loop for this thread. It ends when the form, its main form, closes.
				Application.Run(new ApplicationContext(CreatedForm));
			} catch (Exception ex) {

			}
		}

		private void CreatedForm_Disposed(object sender, EventArgs e) {

			try {
				if (state == NonModalDialogStates.Created) {

					state = NonModalDialogStates.Disposing;
					first_shown.Release();
				}
			} catch (Exception ex) {

			}
		}
		#endregion Create

		#region Parent

		bool first_shown_event = true;

		static void NonModalForm_ZorderChanged(object sender, EventArgs e) {
			try {
				active_forms[(Form)sender].OrderForms();
			} catch (Exception ex) {

			}
		}

		static void Parent_Activated(object sender, EventArgs e) {
			try {
				active_forms[(Form)sender].OrderForms();
			} catch (Exception ex) {

			}
		}

		private void NonModalForm_Activated(object sender, EventArgs e) {
			OrderForms();
		}

		/// <summary>
		/// True while an ordering thread runs; it is shared by all instances, so at most one
		/// reordering is in flight and activations in the meantime are dropped.
		/// </summary>
		static bool do_events = false;

		private void OrderForms() {

			if (do_events == false && state == NonModalDialogStates.Working && Visible && parent_handle != 0) {

				do_events = true;

				new Thread(x => OrderFormsNow()).Start();
			}
		}

		/// <summary>
		/// Called from the helper thread, the Invoke reruns this method on the owner's thread, and
		/// only that inner run clears do_events, even after a swallowed failure. The owner's
		/// Activated handler is taken off during the reordering, so activation that the reordering
		/// causes does not reach Parent_Activated.
		/// </summary>
		private void OrderFormsNow() {

			try {
				if (parent_form.InvokeRequired) {

					parent_form.Invoke(new Action(OrderFormsNow));
					return;
				}

				if (parent_form != null) { parent_form.Activated -= new EventHandler(Parent_Activated); }

				Interaction.ForceForeground(non_modal_handle);

				if (parent_handle != 0) {
					Interaction.ShowBehindTo(parent_handle, non_modal_handle);
				}
				if (parent_form != null) { parent_form.Activated += new EventHandler(Parent_Activated); }
			} catch {

			}

			do_events = false;
		}

		#endregion Parent

		/// <summary>
		/// The first call, in Created state, releases the form thread and blocks until AsyncShow
		/// has shown the form; after that, Show(Owner) skips the owner setup. A Working form goes
		/// to Interaction.ShowDialog, and Closing or Disposing forms are left alone.
		/// </summary>
		public void Show() {

			if (InvokeRequired) { Invoke(new Action(Show)); return; }

			if (state == NonModalDialogStates.Created) {

				if (parent_form != null) Text = parent_form.Text;

				shown = new xSemaphore(0, 1);

				first_shown.Release();
				shown.WaitOne();
				first_shown_event = false;

				return;
			}

			if (state == NonModalDialogStates.Working) {
				Interaction.ShowDialog(this);
			}
		}

		new public void ShowDialog() { Show(); }

		/// <summary>
		/// Owner must be a Form. active_forms is updated on every call, but the owner hooks, icon
		/// and handle are set only until the first Show completes.
		/// </summary>
		public void Show(IWin32Window Owner) {

			parent_form = (Form)Owner;
			active_forms.Update(parent_form, this);

			if (first_shown_event) {
				parent_form.Activated += new EventHandler(Parent_Activated);
				if (parent_form is xFormInterface) {
					(parent_form as xFormInterface).ZorderChanged += new EventHandler(NonModalForm_ZorderChanged);
				}

				Icon = parent_form.Icon;
				parent_handle = Interaction.GetFormHandle(parent_form);
			}
			Show();
		}

		new public void ShowDialog(IWin32Window Owner) { Show(Owner); }

		public void Hide() {

			if (InvokeRequired) { Invoke(new Action(Hide)); return; }

			force_foreground = Interaction.IsForeground(non_modal_handle);
			if (force_foreground && parent_handle != 0) Interaction.ForceForeground(parent_handle);

			Interaction.HideDialog(this);
		}

		/// <summary>
		/// Runs on the form thread, so a handle first read here is created on that thread.
		/// Centering example: owner Left 100 and Width 800 with a dialog Width of 284 give X = 100
		/// + 400 - 142 = 358. Without a visible owner, the primary screen's working area is used
		/// the same way.
		/// </summary>
		private void AsyncShow() {

			if (DesignMode) { return; }

			state = NonModalDialogStates.Working;

			if (non_modal_handle == 0) non_modal_handle = Handle.ToInt32();

			if (location.X == 0 && location.Y == 0) {

				if (parent_form != null && parent_form.Visible) {

					location = new Point(parent_form.Left + parent_form.Width / 2 - Width / 2, parent_form.Top + parent_form.Height / 2 - Height / 2);
				} else {

					location = new Point(Screen.PrimaryScreen.WorkingArea.Width / 2 - Width / 2, Screen.PrimaryScreen.WorkingArea.Height / 2 - Height / 2);
				}
				base.Location = location;
			} else {

				location = base.Location;
			}

			// Raises RefreshCallback every 500 ms, which TicksPerSecond reports as 2.
			ticker = new Ticker(RefreshCallback, this, "NonModalFormRefresh");
			ticker.Interval = 500;
			ticker.Start();

			base.Show();

			// Unblocks the Show call that is waiting on the other thread. Released before the
			// parent is brought behind the dialog, which runs on the parent's thread.
			shown.Release();

			try {

				if (parent_handle != 0) {

					TopMost = false;
					Interaction.ForceForeground(non_modal_handle);
					Interaction.ShowBehindTo(parent_handle, non_modal_handle);
				} else {

					TopMost = false;
					Interaction.ForceForeground(non_modal_handle);
				}
			} catch (Exception ex) {
			}
		}

		/// <summary>
		/// The getter returns the cached field without crossing threads; the setter caches the
		/// value first and marshals the write when called off the form thread.
		/// </summary>
		public Point Location {

			get { return location; }
			set {
				location = value;
				if (InvokeRequired) { GenericInvoker.SetInvoke(this, nameof(this.Location), location); return; }

				base.Location = location;
			}
		}

		private void NonModalForm_FormClosing(object sender, FormClosingEventArgs e) {

			if (parent_form != null) { parent_form.Activated -= new EventHandler(Parent_Activated); }

			state = NonModalDialogStates.Closing;

			force_foreground = Interaction.IsForeground(non_modal_handle);
			if (force_foreground && parent_handle != 0) Interaction.ForceForeground(parent_handle);

			// The message loop that CreateAsyncDialog started ends with its main form, this one,
			// which lets the form thread finish. (Application.ExitThread would, under Mono, also
			// end the loop of the program's first thread.)
		}

		/// <summary>
		/// A form that is not Working is marked Disposing and first_shown is released, so a form
		/// thread still parked in CreateAsyncDialog ends without showing.
		/// </summary>
		private void CloseAsync() {

			if (InvokeRequired) { Invoke(new Action(CloseAsync)); return; }

			if (state != NonModalDialogStates.Working) {

				state = NonModalDialogStates.Disposing;
				first_shown.Release();
				return;
			}

			try {

				if (state != NonModalDialogStates.Closing && state != NonModalDialogStates.Disposing) {

					base.Close();

					// Mono ignores Close while a modal dialog, on this thread or another, disables
					// this form or is the active window: the form then closes as Close closes it.
					if (state == NonModalDialogStates.Working) {

						// Raising the closing events by hand and then disposing does what a
						// completed Close would do; a handler that sets Cancel keeps the form
						// open.
						FormClosingEventArgs closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
						OnFormClosing(closing);
						if (!closing.Cancel) {
							OnFormClosed(new FormClosedEventArgs(CloseReason.UserClosing));
							Dispose();
						}
					}
				}
			} catch (Exception ex) {
			}
		}

		new public void Close() { Close(false); }

		/// <summary>
		/// Queues CloseAsync through Runner.Action. With WaitClosed true, it then passes the form
		/// thread, which ends when Application.Run returns, to Locking.JoinThread.
		/// </summary>
		public void Close(bool WaitClosed) {

			Runner.Action(new Action(CloseAsync));

			if (WaitClosed) {
				Threads.Locking.JoinThread(CreatedFormThread);
			}
		}
		#endregion FormShowing

		#region CommonProperties

		public event EventHandler<TickerEventArgs> RefreshCallback;

		#region public Text

		public override string Text {
			get {
				// Read directly: Mono reads Text (through CreateParams) on other threads while it
				// handles window events, where an Invoke to the form's thread cannot be served.
				return base.Text;
			}
			set {

				if (InvokeRequired) { GenericInvoker.SetInvoke(this, nameof(this.Text), value); return; }

				base.Text = value;
			}
		}

		#endregion public Text

		public double TicksPerSecond { get { return 1000.0 / (ticker.Interval); } }

		#endregion CommonProperties

		private void InitializeComponent() {
			SuspendLayout();
			// 
			// NonModalForm
			// 
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(284, 262);
			Name = "NonModalForm";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "FrameworkDialog→NonModal";
			Activated += new EventHandler(this.NonModalForm_Activated);
			FormClosing += new FormClosingEventHandler(this.NonModalForm_FormClosing);
			ResumeLayout(false);
		}

		[System.ComponentModel.DefaultValue(false)]
		public bool HideOnControlTab { get; set; }

		public void DoEvents() {

			if (do_events) { Threads.Locking.Join(ref do_events, false); }
		}

		#region Components
		/// <summary> Erforderliche Designervariable.</summary>
		private System.ComponentModel.IContainer components = null;
		#endregion
	}
}
