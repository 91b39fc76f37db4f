using System.Windows.Forms;

namespace lannevik.Actuator
{
	/// <summary>
	/// A ListView drawn through a back buffer, so owner-drawn rows do not flicker while they are
	/// added, sorted or filtered.
	/// </summary>
	public class PatchedListView : ListView
	{
		public PatchedListView()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
		}
	}
}
