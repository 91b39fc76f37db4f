using System;
using lannevik.Keyboard;

namespace lannevik.Actuator
{
	/// <summary>
	/// Key and modifiers of a hotkey, Return, Up or Down key that xUserControl passes to its
	/// handlers.
	/// </summary>
	public class OnKeyPressedEventArgs : EventArgs
	{
		public OnKeyPressedEventArgs(xKeys KeyData)
		{
			this.KeyData = KeyData;
		}

		public xKeys KeyData { get; }
		public xKeys KeyCode => KeyData & xKeys.KeyCode;
		public xKeys Modifiers => KeyData & xKeys.Modifiers;
	}
}
