using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using lannevik.Basic.Colors;

namespace lannevik.Actuator
{
	/// <summary>
	/// A separator line. A control wider than high draws a horizontal line through its middle,
	/// otherwise a vertical one; a control one pixel thick is the line itself.
	/// </summary>
	public class LineControl : UserControl
	{
		public LineControl()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
			LineColor = ColorsConst.GridLineColor;
			Margin = new Padding(0);
		}

		public LineControl(int X, int Y, int Width, int Height)
			: this()
		{
			Bounds = new Rectangle(X, Y, Width, Height);
		}

		[Category("_lannevik")]
		public Color LineColor { get; set; }

		[Category("_lannevik")]
		[DefaultValue(1)]
		public int LineWidth { get; set; } = 1;

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (var pen = new Pen(LineColor, LineWidth))
			{
				if (Width >= Height)
				{
					int y = (Height - 1) / 2;
					e.Graphics.DrawLine(pen, 0, y, Width, y);
				}
				else
				{
					int x = (Width - 1) / 2;
					e.Graphics.DrawLine(pen, x, 0, x, Height);
				}
			}
		}
	}
}
