using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using lannevik.Actuator;
using static lannevik.Framework.Persistence;
using static lannevik.Framework.Persistence.FormAndControls;
using FormResizeMode = lannevik.Framework.Persistence.FormAndControls.FormResizeMode;
using lannevik.Framework;
using lannevik.Generics;
using lannevik.IO;
using lannevik.Keyboard;
using lannevik.Sys.Log;
using lannevik.Threads;
using lannevik.Types;
using lannevik.Universal;
using lannevik.x86;
using System.Collections.Generic;

namespace lannevik.Dialog
{
	/// <summary>
	/// Base form for the application's windows. Every instance installs itself as a message filter
	/// and joins a shared list of handlers that run once when the application exits.
	/// </summary>
	public class xForm : System.Windows.Forms.Form, xFormInterface, IDisposable, IMessageFilter
	{
#pragma warning disable SA1306
        /// <summary>
        /// Moves from none to initialize once the first instance hooks Application.ApplicationExit,
        /// and to finalized when that exit callback runs. This keeps the exit hook to a single
        /// subscription per process.
        /// </summary>
        private static CommonStatus application_exit_status = CommonStatus.none;
#pragma warning restore SA1306

        /// <summary>
        /// Lists of event handlers called for ALL Application exits
        /// </summary>
        private static List<System.EventHandler> application_exit_event_handlers = new List<EventHandler>();

        /// <summary>Current Modifierkeys</summary>
		public xKeys Modifiers;
		private xKeys key_code;

		private bool closed;
		private bool disposing;
        private static float systemfontscalefactor = 1.0f;
        private DialogEnable dialog_enable;
		private DialogScaling dialog_scaling;
		private Point prefixed_location;

		/// <summary>
		/// Allow local form to FIRST receive a modifier + key hotkey per WindowMessage AND assigned with a hotkey method
		/// </summary>
		/// <param name="msg">MessageInputType</param>
		/// <param name="keyData">KeyCode</param>
		/// <returns>True = Handled to end message processing</returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Modifiers is overwritten on every command key, and PreFilterMessage clears bits
			// again as keys are released.
			Modifiers = (xKeys)keyData & xKeys.Modifiers;									// Modifiers from windows input message
			key_code = (xKeys)keyData & xKeys.KeyCode;										// Keycode from windows input message

			// Lookup order is registered hotkeys, then CmdKeyPressed, then KeyDown, then the base
			// class. The first handler that claims the key ends processing.
			HotkeyMethodAssignment hotkey = Keyboard.HotkeysActive.Find(Modifiers | key_code);	// Find a registered hotkey
			if (ObjectTypes.IsNotNull(hotkey))
			{
				Keyboard.HotkeyMethodHandler.ExecuteHandler(Modifiers, hotkey.MethodName);		// Execute the key - method - mapping
				return true;																	// Return handled
			}

			if (CmdKeyPressed != null)														// At least one event handler defined															
			{
			    var cmdKeyEventArgs = new CmdKeyEventArgs	                                    // Build a command key event object
				{
					KeyData = (xKeys)keyData,
					CmdKeyMessages = (CmdKeyMessage)msg.Msg
				};

				CmdKeyPressed(this, cmdKeyEventArgs);										    // Check, whether the event listener is interested into proccessing
				if (cmdKeyEventArgs.Handled)												    // Handled by event listener
				{
					return true;                                                                // Stop windows messsage processing
                }
            }

            if (KeyDown != null)							                                    // Ather default KeyEvents not found
            {
                var e = new xKeyEventArgs(keyData);			                                    // Build KeyDown eveng object

                KeyDown(this, e);							                                    // Check, whether the event listener is interested into proccessing 
                if (e.Handled)								                                    // Handled by event listener
                {
                    return true;							                                    // Stop windows messsage processing
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>Keydown event handler</summary>
		public event xKeyEventHandler KeyDown;

        /// <summary>
        /// EventHandler for the event KeyPressed including the window message info
        /// </summary>
        public event EventHandler<CmdKeyEventArgs> CmdKeyPressed;

        /// <summary>
        /// CmdKeyEventArgs
        /// </summary>
        public class CmdKeyEventArgs
        {
			/// <summary>True = Event is handled</summary>
			public bool Handled;

			/// <summary>
			/// KeyData = Modifier and KeyCode, both received per message
			/// </summary>
			public xKeys KeyData;

			/// <summary>
			/// Resulting WindowMessages
			/// </summary>
			public CmdKeyMessage CmdKeyMessages;

			/// <summary>
			/// Currently active Modifiers
			/// </summary>
			public xKeys Modifier => KeyData & xKeys.Modifiers;

            /// <summary>
            /// Keycode
            /// </summary>
            public xKeys KeyCode => KeyData & xKeys.KeyCode;
        }

        /// <summary>
        /// Mesages with are contained within ProcessCmdKey's MSG structure
        /// </summary>
        public enum CmdKeyMessage
        {
            WM_KEYDOWN = 0x100,
            WM_KEYUP = 0x101,
            WM_CHAR = 0x102,
            WM_DEADCHAR = 0x103,
            WM_SYSKEYDOWN = 0x104,
            WM_SYSKEYUP = 0x105,
            WM_SYSCHAR = 0x106
        }

        /// <summary>
        /// Removes released modifier keys from the current modifiers
        /// </summary>
        public bool PreFilterMessage(ref System.Windows.Forms.Message m)
        {
            // Runs for every key-up in the application, not only this form's. It returns false so
            // the message is still dispatched normally.
            if (m.Msg == 0x0101)                                    // WM_KEYUP
            {
                var modifiers = (xKeys)((int)m.WParam);             // Get key
                switch (modifiers)
                {
                    case xKeys.ShiftKey:                            // Modifier objects do not contain a keycode therefore we remove only the modifier
                        // Clears only this modifier bit. The mask also drops any key-code bits, so
                        // Modifiers holds modifier flags only.
                        Modifiers &= ~xKeys.Shift & xKeys.Modifiers;    // Delete just this modifier
                        break;

                    case xKeys.ControlKey:                          // Modifier objects do not contain a keycode therefore we remove only the modifier
                        Modifiers &= ~xKeys.Control & xKeys.Modifiers;  // Delete just this modifier
                        break;

                    case xKeys.Menu:                                // Modifier objects do not contain a keycode therefore we remove only the modifier
                        Modifiers &= ~xKeys.Alt & xKeys.Modifiers;      // Delete just this modifier
                        break;

                    // Left and right Windows keys both clear the single Win flag.
                    case xKeys.LWin:                                // Modifier objects do not contain a keycode therefore we remove only the modifier
                    case xKeys.RWin:                                // Modifier objects do not contain a keycode therefore we remove only the modifier
                        Modifiers &= ~xKeys.Win & xKeys.Modifiers;      // Delete just this modifier
                        break;
                }
            }

            return false;
        }


        protected bool AppPrepare(Universal.App.DisplayButtons DisplayButtons, string OptionalName = null)
        {
			Universal.App.VerifyIntegrity();

			return false;
		}

		/// <summary>
		/// Implementiert die Initialisierung der Form-Instanz
		/// </summary>
		public xForm()
		{
			try   // Invalidation of the object might be in work at the same time
			{   // So need to keep it safe
				// Form.ToString yields the type name followed by ", Text: ...". The part before
				// the comma identifies the form type. Failures are swallowed so construction never
				// stops here.
				string name = ToString();
				name = Types.StringExtensions.Lefttext(name, name.IndexOf(','));	// Create a string
				CrashLog.AccessibleObjectStack.Add(name);					// Add for possible crash flag accessible object
			}
			catch (System.Exception)
			{ }

			InitializeComponent();
        }

        #region Message Receival - seperates Modifiers

        /// <summary>
        /// Maps ids returned by RegisterWindowMessage to their names.
        /// </summary>
        protected Dictionary<uint, string> RegisteredMessages = new Dictionary<uint, string>();

        #endregion Message Receival - seperates Modifiers

        /// <summary>
        /// Entwirft und bild die Komponenten für das Fenster
        /// </summary>
        private void InitializeComponent()
		{
			SuspendLayout();
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new System.Drawing.Size(284, 261);
			Name = "xForm";
			ResumeLayout(false);

			if (Setting.Designtime)
			{
				return;
			}

			if (application_exit_status == CommonStatus.none)
			{
				application_exit_status = CommonStatus.initialize;
				System.Windows.Forms.Application.ApplicationExit += ApplicationExit_PrimaryCallback;
			}

			lock (application_exit_event_handlers)
			{
				application_exit_event_handlers.Add(Application_ApplicationExit);
			}

			System.Windows.Forms.Application.AddMessageFilter(this);                 // Hotkey intercepter

			FormClosed += (s, e) =>								// Form close => Dipose ... IMessageFilter
			{
				System.Windows.Forms.Application.RemoveMessageFilter(this);		    // Remove Hotkey intercepter
			};
		}

		/// <summary>Gets or sets the DialogResult at form closing</summary>
		public DialogResult DialogResult { get; set; }

		#region ShowDialog

		/// <summary>Shows the form in modal mode</summary>
		/// <returns>DialogResult::member</returns>
		public new DialogResult ShowDialog()
		{
			// The result comes from this class's own DialogResult property, not from
			// Form.DialogResult. Setting the hidden property does not close the form, so callers
			// must call Close themselves.
			base.ShowDialog();
			return DialogResult;
		}

		/// <summary>Shows the form in modal mode on parent window thread</summary>
		/// <returns>DialogResult::member</returns>
		public new DialogResult ShowDialog(Form owner)
		{
			if (owner != null && owner.InvokeRequired)					// Owner control specified and invocation required?
			{
				// Re-enters through the IWin32Window overload on the owner's thread, because a
				// Form binds to Func<IWin32Window, DialogResult>.
				return (DialogResult) owner.Invoke(new Func<IWin32Window, DialogResult>(ShowDialog), owner);
			}

			base.ShowDialog((IWin32Window) owner);							// Show normal
			return DialogResult;										// And return internal property
		}

		/// <summary>
		/// Shows the form in modal mode on parent window thread
		/// </summary>
		/// <param name="owner">Windows owner</param>
		/// <returns>DialogResult::member</returns>
		public new DialogResult ShowDialog(IWin32Window owner)
		{
			base.ShowDialog(owner);
			return DialogResult;
		}
		#endregion

		/// <summary>
		/// Called at forced close in cases of write access
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// From here on IsDisposed reports true, even before the handle is destroyed.
			closed = true;

			try                                                 // Invalidation of the object might be in work at the same time. So need to keep it safe
			{
				string name = ToString();
				name = Types.StringExtensions.Lefttext(name, name.IndexOf(','));      // Create a string
				if (CrashLog.AccessibleObjectStack.Contains(name))              // Exists
				{
					CrashLog.AccessibleObjectStack.Remove(name);			    // Remove object accessible due to crash flag
				}
			}
			catch (System.Exception)
			{ }

			base.OnFormClosed(e);
        }

		/// <summary>Standard or scaled AutoScaleMode. Identical to the designer parameter. Never change.</summary>
		[DefaultValue(AutoScaleMode.None)]
		public new AutoScaleMode AutoScaleMode
		{
			get
			{
				return base.AutoScaleMode;
			}

			set
			{
				// The assigned value is ignored. The application scales through DialogScaling, so
				// framework auto-scaling would scale a second time.
				base.AutoScaleMode = AutoScaleMode.None;				// Always zero, because application decides how to scale
			}
		}

		/// <summary>
		/// Form is disposed or closed
		/// </summary>
		public new bool IsDisposed
		{
			get
			{
				return (base.IsDisposed || closed);
			}
		}

		/// <summary>Dispose the form</summary>
		public virtual new void Dispose()
		{
			// Guards against re-entry. Dispose can be reached both directly and from the exit
			// handler.
			if (disposing)										// Catch circlings
			{
				return;
			}

			disposing = true;

			// Control.Disposing is true while the base dispose is already running. Calling it
			// again from inside would recurse.
			if (!Disposing && !base.IsDisposed)						// .Net not disposing and object not yet disposed
			{
				base.Dispose();
			}

			lock (application_exit_event_handlers)
			{
				// Once exit has started, the list is emptied by the exit callback itself, so
				// removal is skipped.
				if (application_exit_status != CommonStatus.finalized)
				{
					try
					{
						application_exit_event_handlers.Remove(Application_ApplicationExit);
					}
					catch (System.Exception)
					{}
				}
			}
		}

		/// <summary>Local ApplicationExit event handler with lock support</summary>
		private static void Closer(System.EventHandler eventHandler)
		{
			try
			{
				// An exception escaping a thread terminates the process. Each handler's failure is
				// therefore kept to itself.
				eventHandler(null, null);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// ApplicationExit callback handler. Executed on main thread application exit
		/// </summary>
		private static void ApplicationExit_PrimaryCallback(object sender, System.EventArgs e)
		{
			EventHandler eh;

			lock (application_exit_event_handlers)
			{
				// Status becomes finalized before any handler starts. A repeated ApplicationExit
				// then returns here, and Dispose calls coming from the handler threads skip list
				// removal.
				if (application_exit_status == CommonStatus.finalized)
				{
					return;
				}

				// Mono counts the main thread's loop as ended once a modal dialog on it has closed,
				// and then raises ApplicationExit when a dialog's own loop ends: while the main
				// form is still shown, the application has not exited. A program whose main form is
				// a plain Form names it in Handles.MainForm.
				Form main_form = (Form)Setting.MainForm ?? Handles.MainForm;
				if (main_form != null && !main_form.IsDisposed && main_form.Visible)
				{
					return;
				}

				application_exit_status = CommonStatus.finalized;

				while (application_exit_event_handlers.Count > 0)
				{
					eh = null;

					try
					{
						eh = (System.EventHandler) application_exit_event_handlers[0];
						// A fresh local per iteration, so each thread captures its own handler and
						// not the reused eh.
						System.EventHandler handler = eh;

						// One thread per handler, so all forms close in parallel. The lock is
						// still held here, so a handler calling Dispose waits until the loop ends.
						new System.Threading.Thread(delegate(object unused)
						{
							Closer(handler);								// Concurrent application exit for fast termination
						}).Start();
					}
					catch (System.Exception)
					{}

					try
					{
						if (eh != null)
						{
							application_exit_event_handlers.Remove(eh);
						}
					}
					catch (System.Exception)
					{ }
				}
			}
		}

		/// <summary>ApplicationExit handler for this class</summary>
		private void Application_ApplicationExit(object sender, System.EventArgs e)
		{
			try
			{
				Dispose();
			}
			catch (System.Exception)
			{ }
		}

		/// <summary>
		/// ZOrderChanged eventhandler
		/// </summary>
		public event EventHandler ZorderChanged;

		/// <summary>
		/// Window message interception for management purposes
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// The base class runs first, so the new position and z-order are already applied when
			// ZorderChanged fires.
			base.WndProc(ref m);

			if (m.Msg == 0x47)                                            // WM_WINDOWPOSCAHNGED=0x47 - Zorder
			{
				// The WINDOWPOS in LParam is not read: Mono passes none (LParam 0, or with a window
				// manager whatever LParam the message before had).
				if (ZorderChanged != null)
				{
					ZorderChanged(this, new EventArgs());
				}
			}

            if (RegisteredMessages.ContainsKey((uint)m.Msg))
            {
                if (RegisterdMessageReceived != null)
                {
                    RegisterdMessageReceived(this, RegisteredMessages[(uint)m.Msg]);
                }
            }
		}

		protected event EventHandler<string> RegisterdMessageReceived;
		protected void RegisterMessage(string MessageName)
        {
			// The same name returns the same id within a session. Registering one name twice makes
			// Dictionary.Add throw.
			uint message = Native.RegisterWindowMessage(MessageName);
			RegisteredMessages.Add(message, MessageName);
        }
		#region Custom functionality

		/// <summary>Dialog - Enabled - Extension</summary>
		[DefaultValue(true)]
		public new bool Enabled
		{
			get
			{
				if (InvokeRequired)
				{
					// Called off the UI thread, the read and write are marshalled to the form's
					// thread.
					return GenericInvoker.GetInvoke<bool>(this, nameof(Enabled));
				}
				else
				{
					if (!UseXFormEnable || dialog_enable == null || DesignMode)
					{
						return base.Enabled;
					}
					else
					{
						return dialog_enable.Enabled;
					}
				}
			}

			set
			{
				try
				{
					if (InvokeRequired)
					{
						GenericInvoker.SetInvoke<bool>(this, nameof(Enabled), value);
					}
					else
					{
						if (!UseXFormEnable)
						{
							base.Enabled = value;
							return;
						}

						if (value == false)
						{
							// The overlay is created on the first disable and reused afterwards.
							// Enabling before any disable changes nothing.
							if (dialog_enable == null)
							{
								dialog_enable = new DialogEnable(this);	// Dialog erzeugen
							}

							dialog_enable.Enabled = false;
						}
						else
						{
							if (dialog_enable != null)
							{
								dialog_enable.Enabled = true;
							}
						}
					}
				}
				catch (System.Exception)
				{}
			}
		}

		/// <summary>
		/// Use XForm enable (default = false)
		/// </summary>
		[DefaultValue(false)]
		public bool UseXFormEnable { get; set; }

		/// <summary>
		/// Changes the applications scaling factor and returns with that information the new font size
		/// </summary>
		/// <param name="FontSize">Font size (8.75pt / 12pt / ...)</param>
		/// <param name="PrefixedLocation">True: Move the form back to the assigned location</param>
		public void Scale(float FontSize, bool PrefixedLocation = true)
        {
			if (Setting.Designtime)
			{
				return;
			}

			// Computed only while still 1.0, so the first form with usable dimensions fixes it for
			// all forms. For example, a height of 16 over a base of 13 gives about 1.23.
			if (systemfontscalefactor == 1.0f)
			{
				// A zero height would store 0. The factor would then never be 1.0 again and never
				// be recomputed.
				if (this.AutoScaleDimensions.Height != 0f)

				{
					systemfontscalefactor = this.AutoScaleDimensions.Height;
					systemfontscalefactor /= this.AutoScaleBaseSize.Height;
				}
			}

			if (dialog_scaling == null)
			{
				dialog_scaling = new DialogScaling(this);
			}


			IsScaling = true;
			dialog_scaling.Scale(FontSize);
			IsScaling = false;

			// Scaling changes the size, so the form is re-centred. For example, a parent at 100
			// with width 800 and a form of width 400 gives Left = 100 + 400 - 200 = 300.
			if (this.Parent != null && StartPosition == FormStartPosition.CenterParent)
			{
				Left = this.Parent.Left + this.Parent.Width / 2 - Width / 2;
				Top = this.Parent.Top + this.Parent.Height / 2 - Height / 2;
			}

            // (0,0) means no saved location. A form saved exactly at (0,0) is therefore not moved
            // back.
            if (prefixed_location != default(Point))
			{
				if (PrefixedLocation)
				{
					Location = prefixed_location;
				}

				// Cleared so later Scale calls do not jump back to the old location.
				prefixed_location = default(Point);
			}
        }

		/// <summary>
		/// Move the form - during scaling to a not visible location - before form loading
		/// </summary>
		protected void ScalePrefix()
        {
			StartPosition = FormStartPosition.Manual;
			// Saved before moving, so Scale can restore it.
			prefixed_location = Location;

			int x1 = Screen.GetWorkingArea(this).Width;

			// Parks the form a full working-area width plus 1000 px left of the origin, so scaling
			// is not visible. For example, a width of 1920 gives Left = -2920.
			Left = -x1 - 1000;
        }

		/// <summary>
		/// Scale, load ans show the form synchronously
		/// </summary>
		/// <param name="FormResizeMode">Form resize mode</param>
		protected void SyncScaleRestorePosition(FormResizeMode FormResizeMode = FormResizeMode.Enabled)
        {
			Scale(Setting.FontSize);
			FormAndControls.FormPosRestore(this, FormResizeMode);
        }

        /// <summary>
        /// Scale, load ans show the form asynchronously
        /// </summary>
        /// <param name="FormResizeMode">Form resize mode</param>
        protected void AsyncScaleRestorePosition(FormResizeMode FormResizeMode = FormResizeMode.Enabled, System.EventHandler Callback = null, string OptionalName = null)
        {
			new RunAction<FormResizeMode, System.EventHandler, string>(ScalePostFixWorker, FormResizeMode, Callback, OptionalName);
        }

		/// <summary>
		/// Async worker
		/// </summary>
		void ScalePostFixWorker(FormResizeMode FormResizeMode, System.EventHandler Callback, string OptionalName)
        {
			// Invoke blocks until scaling and restoring finish on the UI thread. Only after that
			// are the settings released.
			ThreadHandling.Sleep(500);
			Invoke(new Action<FormResizeMode, System.EventHandler, string>(ScalePostFixInvoked), new object[] { FormResizeMode, Callback, OptionalName });
			lannevik.Framework.Persistence.ReleaseSettings();
		}

		void ScalePostFixInvoked(FormResizeMode FormResizeMode, System.EventHandler Callback, string OptionalName)
		{
			Scale(Setting.FontSize);
			FormAndControls.FormPosRestore(this, FormResizeMode);
			if (Callback != null)
            {
				Callback(this, new System.EventArgs());
            }
		}
		bool is_scaling;
		/// <summary>
		/// Status of the scaling process
		/// </summary>
		public bool IsScaling
		{
			get
			{
				return is_scaling;
			}
			private set
			{
				is_scaling = value;
			}
		}


		/// <summary>Manually save the form size and posision</summary>
		public void SavePosition()
		{
			FormAndControls.FormPosSave(this);
		}

        /// <summary>
        /// Returns the system font scaling factor
        /// </summary>
	public static float SystemFontScaleFactor
        {
            get
            {
                return systemfontscalefactor;
            }
        }
        #endregion
    }
}
