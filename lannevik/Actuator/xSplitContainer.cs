using System.Windows.Forms;

namespace lannevik.Actuator
{
	/// <summary>
	/// SplitContainer whose splitter is skipped by the Tab key.
	/// </summary>
	public class xSplitContainer : SplitContainer
	{
		public xSplitContainer()
		{
			TabStop = false;
		}
	}
}
