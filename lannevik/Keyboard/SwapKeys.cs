using System.Windows.Forms;

namespace lannevik.Keyboard
{
	/// <summary>
	/// Modifier that moves the focus or swaps cells in ControlGrid; the values are those of Keys,
	/// so a cast compares them with KeyEventArgs.Modifiers. CtrlKeys and AltKeys are aliases.
	/// </summary>
	public enum SwapKeys
	{
		None = Keys.None,
		Shift = Keys.Shift,
		Control = Keys.Control,
		Alt = Keys.Alt,
		CtrlKeys = Control,
		AltKeys = Alt
	}
}
