using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Actuator.Dialog
{
	/// <summary>
	/// Flat button that lights up (hover colour) while the mouse is over it.
	/// </summary>
	public class LightButton : Button
	{
		public LightButton()
		{
			FlatStyle = FlatStyle.Flat;
			FlatAppearance.BorderColor = SystemColors.ControlDark;
			FlatAppearance.MouseOverBackColor = SystemColors.GradientInactiveCaption;
			FlatAppearance.MouseDownBackColor = SystemColors.GradientActiveCaption;
		}
	}
}
