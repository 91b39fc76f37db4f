/*
 * A list of controls that forms one row of a control grid. It carries a row height that defaults
 * to 25 and an arbitrary Tag object, and the designer shows and serializes both.
 */
using lannevik.Types;
using System.ComponentModel;
using System.Windows.Forms;

namespace lannevik.Actuator
{
	public class ControlGridRowItem : xList<Control>
	{
		public const int DefaultHeight = 25;
		public ControlGridRowItem()
		{
			Height = DefaultHeight;
		}
		public ControlGridRowItem(int Height)
		{
			this.Height = Height;
		}

		[Category("Design")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(DefaultHeight)]
		public int Height { get; set; }

		[Category("Design")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(null)]
		public object Tag { get; set; }
	}
}
