/*
 * Subscriptions to KeyDown and KeyUp are kept in two static delegate fields, and each add or
 * remove calls Update, which puts one Filter into the application's message loop or takes it out.
 * The Filter picks the delegate by message kind, builds xKeyEventArgs from the key in WParam plus
 * the current modifier state, and returns Handled to Application.
 */
using System;
using System.Windows.Forms;

namespace lannevik.Keyboard
{
	/// <summary>
	/// Keyboard hook over every window of this application: a message filter is installed while
	/// at least one handler is subscribed. A handler that sets Handled swallows the key.
	/// </summary>
	public static class KeyHook
	{
		const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;

		static EventHandler<xKeyEventArgs> key_down;
		static EventHandler<xKeyEventArgs> key_up;
		static Filter filter;

		public static event EventHandler<xKeyEventArgs> KeyDown
		{
			add { key_down += value; Update(); }
			remove { key_down -= value; Update(); }
		}

		public static event EventHandler<xKeyEventArgs> KeyUp
		{
			add { key_up += value; Update(); }
			remove { key_up -= value; Update(); }
		}

		/// <summary>
		/// The filter field doubles as the installed flag, so repeated subscriptions add only one
		/// filter, and the last unsubscribe removes it.
		/// </summary>
		static void Update()
		{
			if ((key_down != null || key_up != null) && filter == null)
			{
				filter = new Filter();
				Application.AddMessageFilter(filter);
			}
			else if (key_down == null && key_up == null && filter != null)
			{
				Application.RemoveMessageFilter(filter);
				filter = null;
			}
		}

		class Filter : IMessageFilter
		{
			public bool PreFilterMessage(ref Message m)
			{
				EventHandler<xKeyEventArgs> handler;
				switch (m.Msg)
				{
					// The SYS variants arrive while Alt is held (or for F10), so both kinds go to
					// the same handler.
					case WM_KEYDOWN:
					case WM_SYSKEYDOWN:
						handler = key_down;
						break;
					case WM_KEYUP:
					case WM_SYSKEYUP:
						handler = key_up;
						break;
					default:
						return false;
				}
				if (handler == null)
					return false;

				// WParam carries only the virtual key, so the modifiers are read from
				// Control.ModifierKeys at filtering time; masking with KeyCode keeps stray high
				// bits out.
				var e = new xKeyEventArgs(((Keys)(int)m.WParam.ToInt64() & Keys.KeyCode) | Control.ModifierKeys);
				handler(null, e);
				return e.Handled;
			}
		}
	}
}
