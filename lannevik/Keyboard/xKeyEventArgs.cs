using System;
using System.Windows.Forms;

namespace lannevik.Keyboard
{
	/// <summary>
	/// A key event as xKeys values: the whole key data, its key code and its modifiers.
	/// </summary>
	public class xKeyEventArgs : EventArgs
	{
		public xKeyEventArgs(Keys KeyData)
		{
			Keys = (xKeys)KeyData;
		}

		public xKeys Keys { get; }
		public xKeys KeyCode => Keys & xKeys.KeyCode;
		public xKeys Modifiers => Keys & xKeys.Modifiers;
		public bool Handled { get; set; }
	}
}
