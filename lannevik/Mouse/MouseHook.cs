/*
 * Turns this application's mouse messages into static MouseDown, MouseMove and MouseUp events by
 * adding a message filter to the application's message loop. SetHook and RemoveHook add and remove
 * one shared Filter. Every event carries the cursor position in screen coordinates, read when the
 * message is filtered, and not the coordinates stored in the message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Mouse
{
	/// <summary>
	/// Mouse hook over every window of this application (a message filter): reports button and
	/// move events in screen coordinates.
	/// </summary>
	public static class MouseHook
	{
		/// <summary>
		/// Only these seven messages raise events; any other message, such as a double-click or
		/// wheel message, passes through unreported.
		/// </summary>
		const int WM_MOUSEMOVE = 0x200, WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202,
			WM_RBUTTONDOWN = 0x204, WM_RBUTTONUP = 0x205, WM_MBUTTONDOWN = 0x207, WM_MBUTTONUP = 0x208;

		public static event MouseEventHandler MouseDown;
		public static event MouseEventHandler MouseMove;
		public static event MouseEventHandler MouseUp;

		static Filter filter;

		/// <summary>
		/// Installs the hook once; later calls do nothing.
		/// </summary>
		public static void SetHook()
		{
			if (filter != null)
				return;
			filter = new Filter();
			Application.AddMessageFilter(filter);
		}

		public static void RemoveHook()
		{
			if (filter == null)
				return;
			Application.RemoveMessageFilter(filter);
			filter = null;
		}

		class Filter : IMessageFilter
		{
			public bool PreFilterMessage(ref Message m)
			{
				Point pt = Control.MousePosition;
				switch (m.Msg)
				{
					case WM_MOUSEMOVE:
						// A move reports whichever buttons are held at that moment, with a click
						// count of 0.
						MouseMove?.Invoke(null, new MouseEventArgs(Control.MouseButtons, 0, pt.X, pt.Y, 0));
						break;
					case WM_LBUTTONDOWN:
						MouseDown?.Invoke(null, new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
						break;
					case WM_RBUTTONDOWN:
						MouseDown?.Invoke(null, new MouseEventArgs(MouseButtons.Right, 1, pt.X, pt.Y, 0));
						break;
					case WM_MBUTTONDOWN:
						MouseDown?.Invoke(null, new MouseEventArgs(MouseButtons.Middle, 1, pt.X, pt.Y, 0));
						break;
					case WM_LBUTTONUP:
						MouseUp?.Invoke(null, new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
						break;
					case WM_RBUTTONUP:
						MouseUp?.Invoke(null, new MouseEventArgs(MouseButtons.Right, 1, pt.X, pt.Y, 0));
						break;
					case WM_MBUTTONUP:
						MouseUp?.Invoke(null, new MouseEventArgs(MouseButtons.Middle, 1, pt.X, pt.Y, 0));
						break;
				}
				// Returning false lets every message go on to its window, so the filter only
				// observes and never swallows input.
				return false;
			}
		}
	}
}
