using System.Windows.Forms;

namespace lannevik.Actuator
{
	/// <summary>
	/// A TreeView drawn through a back buffer, so filling or moving nodes does not flicker.
	/// </summary>
	public class PatchedTreeView : TreeView
	{
		public PatchedTreeView()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
		}
	}
}
