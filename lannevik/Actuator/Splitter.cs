/*
 * Draws a splitter bar whose cross dimension is pinned to an odd thickness from 1 to 9, while its
 * length along the chosen orientation is free. CalculateGeometry derives a centered line and a
 * centered oval grip from thickness and size, and OnPaint redraws them with a short cap line at
 * each end. The Thickness, Width and Height setters and the SizeChanged handler all send the cross
 * dimension back to thickness, and Length sets whichever side runs along the bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace lannevik.Actuator
{
    /// <summary>
    /// ParentControlDesigner lets the Windows Forms designer host child controls on this control at
    /// design time.
    /// </summary>
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design",typeof(System.ComponentModel.Design.IDesigner))]
    public class Splitter : Control
    {
        /// <summary>
        /// Drawing rectangles in the control's own coordinates, rebuilt by CalculateGeometry before
        /// each paint.
        /// </summary>
        Rectangle line;
        Rectangle oval;
        Orientation orientation = Orientation.Vertical;
        Int32 thickness = 5;
        Brush redb = new SolidBrush(Color.Red);
        Brush brush = new SolidBrush(SystemColors.ControlDarkDark);
        Pen red = new Pen(Color.Red);
        Pen pen = new Pen(SystemColors.ControlDarkDark);

        public static Boolean Designtime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        public static Boolean Runtime = LicenseManager.UsageMode != LicenseUsageMode.Designtime;

        /// <summary>
        /// Default shape: vertical, 5 wide and 300 tall.
        /// </summary>
        public Splitter() : base()
        {
            DoubleBuffered = true;
            Size = new Size(thickness, 300);
            Thickness = thickness;
            CalculateGeometry();
            SizeChanged += Splitter_SizeChanged;
            Move += Splitter_Move;
        }

        public Splitter(Orientation Orientation,Int32 Left,Int32 Top,Int32 Length) : this()
        {
            // Orientation is set before sizing, so Size puts Length on the right axis, and the
            // size handler then pins the cross side to thickness.
            orientation = Orientation;
            Location = new Point(Left, Top);

            if (orientation == Orientation.Vertical)
                Size = new Size(thickness, Length);
            else
                Size = new Size(Length, thickness);

            // Runs the setter again, so the cross side is forced to thickness through the
            // overrides that now see the final orientation.
            Thickness = Thickness;
        }

        private void Splitter_Move(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Catches size changes made through Control's own members, which bypass the new Width and
        /// Height, and pins the cross side back to thickness.
        /// </summary>
        private void Splitter_SizeChanged(object sender, EventArgs e)
        {
            if (orientation == Orientation.Vertical)
            {
                if (Width != thickness) { Width = thickness; }
            }
            else
            {
                if (Height != thickness) { Height = thickness; }
            }
            CalculateGeometry();
        }

        /// <summary>
        /// For a vertical bar with thickness 5 and height 300: xy = 1 and i = 2, so line = (2, 0,
        /// 1, 300); with h = 150 and e = 75, oval = (0, 113, 5, 75), a grip a quarter of the
        /// length, centered on the middle.
        /// </summary>
        private void CalculateGeometry()
        {
            Int32 i;
            Int32 xy = thickness / 2 - 1;
            i = thickness / 2;


            if (orientation == Orientation.Vertical)
            {
                Int32 h = Height / 2;
                Int32 e = Height / 4;
                line = new Rectangle(i - (xy / 2), 0, xy, Height);
                oval = new Rectangle(0, h - (e / 2), thickness, e);
            }
            else
            {
                Int32 r = Width / 2;
                Int32 e = Width / 4;
                line = new Rectangle(0, i - (xy / 2), Width, xy);
                oval = new Rectangle(r - (e / 2), 0, e, thickness);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            CalculateGeometry();

            Graphics g = e.Graphics;
            g.FillRectangle(brush,line);
            g.FillEllipse(brush, oval);

            if (orientation == Orientation.Vertical)
            {
                // Short caps across the bar on its first and last row mark both ends.
                g.DrawLine(pen,0,0,thickness, 0);
                g.DrawLine(pen,0, Height-1, thickness, Height-1);
            }
            else
            {
                g.DrawLine(pen, 0, 0, 0, thickness);
                g.DrawLine(pen, Width-1, 0, Width-1, thickness);
            }
            base.OnPaint(e);
        }

        public Orientation Orientation
        {
            get { return orientation; }
            set
            {
                // Only the drawing rectangles are recomputed; the current Width and Height are
                // kept.
                orientation = value;
                CalculateGeometry();
            }
        }

        public Int32 Thickness
        {
            get { return thickness; }
            set 
            { 
                // Clamped to 1..9, then an even value is raised by one: 0 gives 1, 4 gives 5, 8
                // gives 9 and 10 gives 9.
                if (value <= 0) value = 1;
                if (value > 9) value = 9;
                if (value % 2 == 0) value++;

                thickness = value;
                if (orientation == Orientation.Vertical)
                    Width = thickness;
                else
                    Height = thickness;
            }
        }

        /// <summary>
        /// The dimension along the bar: Width when horizontal, Height when vertical. The setter
        /// goes through the overrides below, so it never changes the cross side.
        /// </summary>
        public Int32 Length
        {
            get
            {
                if (orientation == Orientation.Horizontal) return Width;
                else return Height;
            }
            set
            {
                if (orientation == Orientation.Horizontal) Width = value;
                else Height = value;
            }
        }

        /// <summary>
        /// Hides Control.Width: when vertical, any assigned value is replaced by thickness. Only
        /// calls through a Splitter-typed reference reach this; others are corrected by
        /// Splitter_SizeChanged.
        /// </summary>
        new public Int32 Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                if (orientation == Orientation.Vertical) base.Width = thickness;
                else base.Width = value;
            }
        }

        new public Int32 Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                if (orientation == Orientation.Horizontal) base.Height = thickness;
                else base.Height = value;
            }
        }

    }
}
