/*
 * Runs a form on its own thread so the caller keeps going while it stays on screen, and hands
 * control between threads with semaphores. ShowDialog starts a thread that runs the modal loop and
 * blocks the caller only until the Shown handler releases wait_for_completion. Shown sets
 * DialogState to Working, the refresh ticker runs while it stays Working, and closing sets it to
 * Closing. Close works on a new thread that waits for the ticker to end before closing the form on
 * its own thread through Invoke.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace lannevik.Dialog.FrameworkDialogs {
    public partial class NonModalDialog : Form {
        private Thread continuing_refresh_thread;
        /// <summary>
        /// Exists only while ShowDialog or CloseDialog is running; the Shown handler releases it.
        /// </summary>
        private Semaphore wait_for_completion;
        private Delegates.VoidVoidDelegate refresh_callback = null;
        private System.Windows.Forms.Form owner = null;
        /// <summary>
        /// Shared by Create and CreateDialog: the new thread stores the instance here and the
        /// semaphore signals that it is ready.
        /// </summary>
        private static Form created_form;
        private static Type create_type;
        private static Semaphore wait_for_create;
        private bool Designtime = (LicenseManager.UsageMode == LicenseUsageMode.Designtime); 
        private bool Runtime	= (LicenseManager.UsageMode != LicenseUsageMode.Designtime);

        public NonModalDialog() {
            InitializeComponent();
        }

        public static object Create<T>() {
            wait_for_create = new Semaphore(0, 1);
            create_type = typeof (T);
            created_form = null;
            Thread new_thread = new Thread(CreateDialog);
            new_thread.Start();
            // Blocks until the worker thread has constructed the form, so created_form is set when
            // it is returned.
            wait_for_create.WaitOne();
            wait_for_create.Dispose();
            return created_form;
        }

        private static void CreateDialog() {
            created_form = (Form)Activator.CreateInstance(create_type);
            wait_for_create.Release(1);
        }

        new public void Show(Form Owner) {
            owner = Owner;
            this.Show();
        }

        new public void Show() {
            base.Show();
            // Restores the saved position after the form is visible.
            Framework.Persistence.FormPosRestore(this, false);
        }

        new public void ShowDialog(Form Owner) {
            owner = Owner;
            ShowDialog();
        }

        new public void ShowDialog() {
            wait_for_completion = new Semaphore(0, 1);
            Thread newthread = new Thread(BringUpDialog);
            newthread.Start();
            // Returns once the form has been shown, not when it closes.
            wait_for_completion.WaitOne();
            wait_for_completion.Dispose();
            wait_for_completion = null;
        }

        public new void Hide() {
            Framework.Persistence.FormPosSave(this, true);
            Delegates.VoidVoidDelegate callback = new Delegates.VoidVoidDelegate(base.Hide);
            // Saves the position, then runs base.Hide through Invoke on the dialog's thread,
            // because the caller may be on another thread.
            this.Invoke(callback);
        }
        
        private void BringUpDialog() {
            // The modal loop runs on this worker thread, which becomes the thread that owns the
            // form.
            base.ShowDialog();
        }

        private void NonModalDialog_Shown(object sender, EventArgs e) {
            if (Designtime) return;
            Interaction.ForceForeground(this);
            DialogState = NonModalDialogStates.Working;
            if (owner != null) {
                // Centres on the owner: owner Left 100 and Width 800 with dialog Width 284 gives
                // 100 + 400 - 142 = 358.
                Left = owner.Left + owner.Width / 2 - Width / 2;
                Top = owner.Top + owner.Height / 2 - Height / 2;
            }
            // Unblocks ShowDialog when it is waiting; a plain Show has no semaphore to release.
            if (wait_for_completion != null) wait_for_completion.Release(1);
        }

        new public void Close() {
            // Runs on a new thread so that the caller does not block while the refresh thread is
            // joined.
            Thread t = new Thread(CloseDialog);
            t.Start();
        }

        private void CloseDialog() {
            if (Designtime) return;
            DialogState = NonModalDialogStates.Closing;
            // Closing is set first so the ticker loop sees it and ends; the join then ensures no
            // refresh is running when the form closes.
            if (continuing_refresh_thread != null) Threads.Locking.JoinThread(continuing_refresh_thread);
            wait_for_completion = new Semaphore(0, 1);
            if (this.InvokeRequired) {
                Delegates.VoidVoidDelegate callback = base.Close;
                this.Invoke(callback);
            }
            else base.Close();
            wait_for_completion.Dispose();
        }

        public void Refresh(Delegates.VoidVoidDelegate RefreshCallback) {
            // Invoke runs the callback on the dialog's thread and returns when it finishes.
            Delegates.VoidVoidDelegate callback = RefreshCallback.Invoke;
            this.Invoke(callback);
        }

        public void ContinuingRefresh(Delegates.VoidVoidDelegate RefreshCallback) {
            refresh_callback = RefreshCallback;
            // Only one ticker thread is started; later calls just swap the callback it runs.
            if (continuing_refresh_thread == null) {
                continuing_refresh_thread = new Thread(TickerRefresh);
                continuing_refresh_thread.Start();
            }
        }

        private void TickerRefresh() {
            while (DialogState == NonModalDialogStates.Working) {
                try {
                    Delegates.VoidVoidDelegate callback = refresh_callback.Invoke;
                    // Runs the callback on the dialog's thread about every 500 ms, swallowing any
                    // exception it throws.
                    this.Invoke(callback);
                }
                catch (Exception) {}
                Thread.Sleep(500);
            }
        }
    }
}
