using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Sys
{
	/// <summary>
	/// Mouse position tests for the hook handlers (screen coordinates).
	/// </summary>
	public static class Mouse
	{
		/// <summary>
		/// True when Form is the active window, visible, and ScreenPoint lies inside its bounds.
		/// </summary>
		public static bool IsActiveWindowUnderMouse(Form Form, Point ScreenPoint)
		{
			if (Form == null || Form.IsDisposed || !Form.Visible)
				return false;
			if (Form.ActiveForm != Form)
				return false;
			return Form.Bounds.Contains(ScreenPoint);
		}
	}
}
