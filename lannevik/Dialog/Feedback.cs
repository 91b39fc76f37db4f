using System.Windows.Forms;

namespace lannevik.Dialog
{
	/// <summary>
	/// Shows the wait cursor while work runs: on one control, or on the whole application when no
	/// control is given.
	/// </summary>
	public static class Feedback
	{
		/// <summary>
		/// On shows the wait cursor, off the default one again. Returns On, so a caller can write
		/// Enabled = !WaitCursor(true).
		/// </summary>
		public static bool WaitCursor(bool On = true, Control Control = null)
		{
			if (Control != null)
			{
				if (Control.InvokeRequired)
				{
					Control.Invoke(new System.Action(() => WaitCursor(On, Control)));
					return On;
				}

				Control.UseWaitCursor = On;
			}

			Cursor.Current = On ? Cursors.WaitCursor : Cursors.Default;

			return On;
		}
	}
}
