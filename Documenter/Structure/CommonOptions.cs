/*
 * Holds general program options: compile log handling, search and replace pattern collections,
 * dialog font size and editor zoom.
 */
using lannevik.Actuator;
using lannevik.Basic;

namespace Documenter.Structure
{
	public class CommonOptions
	{
		public TickStates CloseCompileLogOnSuccess;
		public SmartTextCollection SearchPattern = new SmartTextCollection();
		public SmartTextCollection ReplacePattern = new SmartTextCollection();
		public float DialogFontSize = 8.25f;
		public int EditorZoom = 100;

	}
}
