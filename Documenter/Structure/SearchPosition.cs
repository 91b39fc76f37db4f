/*
 * Pairs an integer index with the Windows Forms control it belongs to, for search positions.
 */
using System.Windows.Forms;

namespace Documenter.Structure
{
	/// <summary>
	/// Us-Positionen
	/// </summary>
	public class SearchPosition
	{
		public int index;
		public Control ctrl;

		public SearchPosition(int Index, Control Element)
		{
			index = Index;
			ctrl = Element;
		}
	}
}
