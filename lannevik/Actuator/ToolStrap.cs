using System.Windows.Forms;

namespace lannevik.Actuator
{
	/// <summary>
	/// The tool strip of the program's main window; TabStrap keeps it when it switches pages.
	/// </summary>
	public class ToolStrap : ToolStrip
	{
	}

	/// <summary>
	/// The menu strip of the program's main window.
	/// </summary>
	public class MenuStrap : MenuStrip
	{
	}
}
