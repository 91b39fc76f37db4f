using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace lannevik.Dialog
{
	/// <summary>
	/// Window handling the dialogs share: bringing a form to the front, hiding and showing it,
	/// finding the form a control sits on and the focused control. Handles are the window handles
	/// of this program's own forms; each form is moved on its own thread. ForceForeground and
	/// ShowBehindTo do not wait for that thread (SetForegroundWindow does not either): a dialog's
	/// thread may be waiting on the parent's thread (closing, or its Ok handler touching the parent)
	/// while the parent's thread orders the dialog.
	/// </summary>
	public static class Interaction
	{
		public static void ForceForeground(Form Form)
		{
			// The active form stays as it is (SetForegroundWindow changes nothing then either): with a
			// window manager a raise moves the other forms, and their z-order events order the
			// dialogs again.
			if (Form == null || Form.IsDisposed || Form == Form.ActiveForm)
				return;

			On(Form, () =>
			{
				if (Form.WindowState == FormWindowState.Minimized)
					Form.WindowState = FormWindowState.Normal;

				Form.BringToFront();
				Form.Activate();
			}, false);
		}

		public static void ForceForeground(int Handle)
		{
			ForceForeground(FormOf(Handle));
		}

		/// <summary>
		/// True when the window of Handle is the active one.
		/// </summary>
		public static bool IsForeground(int Handle)
		{
			Form active = Form.ActiveForm;

			return Handle != 0 && active != null && active.IsHandleCreated && active.Handle.ToInt32() == Handle;
		}

		/// <summary>
		/// Puts the parent window right behind the dialog, both above the other windows, without
		/// activating the parent and without waiting for its thread. Mono has no such call: its
		/// BringToFront activates the window, and raising the parent there covered the dialog or,
		/// with a window manager, left it behind the parent; there the dialog's ForceForeground
		/// alone orders them.
		/// </summary>
		public static void ShowBehindTo(int Parent, int Dialog)
		{
			if (Parent != 0 && Dialog != 0 && Environment.OSVersion.Platform == PlatformID.Win32NT)
				SetWindowPos(new IntPtr(Parent), new IntPtr(Dialog), 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE | SWP_ASYNCWINDOWPOS);
		}

		const uint SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002, SWP_NOACTIVATE = 0x0010, SWP_ASYNCWINDOWPOS = 0x4000;

		[DllImport("user32.dll")]
		static extern bool SetWindowPos(IntPtr Window, IntPtr InsertAfter, int X, int Y, int Width, int Height, uint Flags);

		/// <summary>
		/// Shows a hidden form again and brings it to the front.
		/// </summary>
		public static void ShowDialog(Form Form)
		{
			On(Form, () => ((Control)Form).Show());
			ForceForeground(Form);
		}

		public static void HideDialog(Form Form)
		{
			On(Form, () => ((Control)Form).Hide());
		}

		public static int GetFormHandle(Form Form)
		{
			int handle = 0;

			On(Form, () => handle = Form.Handle.ToInt32());

			return handle;
		}

		public static Form GetParentForm(Control Control)
		{
			return Control?.FindForm();
		}

		/// <summary>
		/// The form a menu item belongs to, through the items it drops down from.
		/// </summary>
		public static Form GetParentForm(ToolStripItem Item)
		{
			while (Item != null && Item.Owner is ToolStripDropDown)
				Item = Item.OwnerItem;

			return Item?.Owner?.FindForm();
		}

		public static xForm GetParentXForm(Control Control)
		{
			for (Control c = Control; c != null; c = c.Parent)
			{
				if (c is xForm)
					return (xForm)c;
			}

			return null;
		}

		/// <summary>
		/// The active form; without a window manager Mono makes none active, then the form that holds
		/// the focus.
		/// </summary>
		public static Form GetFocusedForm()
		{
			return Form.ActiveForm ?? Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.ContainsFocus);
		}

		/// <summary>
		/// The innermost focused control of the active form, or null.
		/// </summary>
		public static Control GetFocusedControl()
		{
			Control control = GetFocusedForm();

			while (control is ContainerControl && ((ContainerControl)control).ActiveControl != null)
				control = ((ContainerControl)control).ActiveControl;

			return control;
		}

		/// <summary>
		/// Copy, cut and paste act on the focused text control (TextBoxBase); other controls are left alone.
		/// </summary>
		public static void Copy()
		{
			(GetFocusedControl() as TextBoxBase)?.Copy();
		}

		public static void Cut()
		{
			(GetFocusedControl() as TextBoxBase)?.Cut();
		}

		public static void Paste()
		{
			(GetFocusedControl() as TextBoxBase)?.Paste();
		}

		/// <summary>
		/// The numeric help context id of a topic id (for the help map): the same topic always gets
		/// the same number (FNV-1a of its characters, kept positive).
		/// </summary>
		public static string HelpTopicId(string TopicId)
		{
			uint hash = 2166136261;

			foreach (char c in TopicId ?? "")
				hash = (hash ^ c) * 16777619;

			return (hash & 0x7FFFFFFF).ToString();
		}

		public static void SetFocusedControl(Control Control)
		{
			On(Control, () => Control.Focus());
		}

		/// <summary>
		/// Holds back layout and painting of the control until ResumeDrawing.
		/// </summary>
		public static void SuspendDrawing(Control Control)
		{
			Control.SuspendLayout();
		}

		public static void ResumeDrawing(Control Control)
		{
			Control.ResumeLayout(true);
			Control.Refresh();
		}

		static Form FormOf(int Handle)
		{
			return Handle == 0 ? null : Control.FromHandle(new IntPtr(Handle)) as Form;
		}

		static void On(Control Control, Action Work, bool Wait = true)
		{
			if (!Control.InvokeRequired)
				Work();
			else if (Wait)
				Control.Invoke(Work);
			else
				Control.BeginInvoke(Work);
		}
	}
}
