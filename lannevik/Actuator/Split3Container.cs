/*
 * Lays out up to three child controls around two Splitter bars: a vertical bar at x = hsplitsize
 * separates a full-height left panel from a right-hand region, which a horizontal bar at y =
 * vsplitsize divides into top and bottom panels. A child gets a panel slot only when it moves
 * after being added: Split3Container_ControlAdded hooks Control_LocationChanged, which picks the
 * slot from the child's position. CalculateGeometry then places both bars and each assigned panel
 * from hsplitsize, vsplitsize and thickness, and it runs on every resize and every paint. The
 * Thickness, HSplitSize, VSplitSize and BorderStyle setters keep the bars and panels in step with
 * those fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using lannevik.Interface;

namespace lannevik.Actuator
{
    public class Split3Container : SolidActuator
    {
        /// <summary>
        /// Created with Orientation.Vertical: the bar standing at x = hsplitsize from top to
        /// bottom, between the left panel and the rest.
        /// </summary>
        Splitter hsplitter;
        /// <summary>
        /// Created with Orientation.Horizontal: the bar at y = vsplitsize that runs from just right
        /// of hsplitter to the right edge, between the top and bottom panels.
        /// </summary>
        Splitter vsplitter;
        int thickness = 3;
        int hsplitsize = 100;
        /// <summary>
        /// Start value only; the constructor replaces it with 50, which is also the default the
        /// VSplitSize attribute names.
        /// </summary>
        int vsplitsize = 25;

        #region Member Variables

        /// <summary>
        /// Passed by the HSplitSize setter to Numeric.Interval as the lower bound, and subtracted
        /// from Width to form the upper bound.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(int), "25")]
        public int HSplitSizeMinimum { get; set; } = 25;

        /// <summary>
        /// Same role for VSplitSize, with Height in place of Width.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(int), "25")]
        public int VSplitSizeMinimum { get; set; } = 25;



        public static Boolean Designtime = (LicenseManager.UsageMode == LicenseUsageMode.Designtime);
        public static Boolean Runtime = (LicenseManager.UsageMode != LicenseUsageMode.Designtime);
        #endregion Member Variables

        public Split3Container() : base()
        {
            MinimumSize = new Size(200, 100);
            Size = MinimumSize;
            thickness = 3;
            hsplitsize = 100;
            vsplitsize = 50;
            // Vertical bar at x = 100, y = 0, as tall as the container; thickness 3 is already
            // odd, so Splitter.Thickness keeps it.
            hsplitter = new Splitter(Orientation.Vertical, hsplitsize, 0, Height)
            {
                Thickness = thickness
            };
            Controls.Add(hsplitter);
            hsplitter.BringToFront();
            // Starts at x = 100, y = 50 with length 200 - 3 - 100 = 97; the first
            // CalculateGeometry moves it to x = 106 with length 200 - 106 = 94.
            vsplitter = new Splitter(Orientation.Horizontal, hsplitsize, vsplitsize, Width - thickness - hsplitsize)
            {
                Thickness = thickness
            };
            Controls.Add(vsplitter);
            hsplitter.BringToFront();
            // Hooked after both splitters are in Controls, so the splitters never reach
            // Split3Container_ControlAdded and are never taken as panels.
            SizeChanged += Split3Container_SizeChanged;
            ControlAdded += Split3Container_ControlAdded;
        }

        /// <summary>
        /// Layout is redone before every paint, so a field change that did not trigger it, such as
        /// a new Thickness, takes effect on the next repaint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            CalculateGeometry();
            base.OnPaint(e);
        }

        private void Split3Container_SizeChanged(object sender, EventArgs e)
        {
            CalculateGeometry();
        }

        /// <summary>
        /// With the defaults 200 x 100, thickness 3, hsplitsize 100 and vsplitsize 50: dxl = 106,
        /// dyt = 56, width = 200 - 106 - 6 = 88 and height = 100 - 56 - 6 = 38. The left panel gets
        /// (3,3) at 97 x 94, the top panel (109,3) at 88 x 47 and the bottom panel (109,59) at 88 x
        /// 38.
        /// </summary>
        private void CalculateGeometry()
        {
            // dxl is the x where the right-hand region begins, the bar position plus two
            // thicknesses; dyt is the matching y below the horizontal bar.
            Int32 dxl = hsplitsize + thickness + thickness;
            Int32 dyt = vsplitsize + thickness + thickness;
            // Room left for the top and bottom panels after a further two-thickness margin at the
            // right and bottom edges.
            Int32 width = Width - dxl - thickness - thickness;
            Int32 height = Height - dyt - thickness - thickness;


            hsplitter.Left = hsplitsize;
            hsplitter.Top = 0;
            hsplitter.Length = Height;
            vsplitter.Left = dxl;
            vsplitter.Top = vsplitsize;
            // Starting at dxl keeps the horizontal bar clear of the vertical bar, which covers
            // hsplitsize to hsplitsize + thickness.
            vsplitter.Length = Width - vsplitter.Left;

            // A slot stays null until Control_LocationChanged fills it; null slots are skipped, so
            // with no panels only the bars are placed.
            if (LeftPanelControl != null)
            {
                LeftPanelControl.Location = new Point(thickness, thickness);
                LeftPanelControl.Size = new Size(hsplitsize - thickness, Height - thickness - thickness);
                LeftPanelControl.Invalidate();
            }

            if (TopPanelControl != null)
            {
                TopPanelControl.Location = new Point(dxl + thickness, thickness);
                TopPanelControl.Size = new Size(width, vsplitsize - thickness);
                TopPanelControl.Invalidate();
            }

            if (BottomPanelControl != null)
            {
                BottomPanelControl.Location = new Point(dxl + thickness, dyt + thickness);
                BottomPanelControl.Size = new Size(width, height);
                BottomPanelControl.Invalidate();
            }
        }

        /// <summary>
        /// Brings each new child above the splitters and waits for its first move to decide which
        /// slot it takes.
        /// </summary>
        private void Split3Container_ControlAdded(object sender, ControlEventArgs e)
        {
            e.Control.BringToFront();
            e.Control.LocationChanged += Control_LocationChanged;
        }

        /// <summary>
        /// Each of the three slots is written only by Control_LocationChanged.
        /// </summary>
        [DefaultValue(typeof(Control), "null")]
        public Control LeftPanelControl { get; private set; }

        public Control TopPanelControl { get; private set; }

        [DefaultValue(typeof(Control), "null")]
        public Control BottomPanelControl { get; private set; }

        /// <summary>
        /// Runs once per ControlAdded, because it unhooks itself first. A child whose Top lies
        /// outside 0 to Height leaves any slot it holds. Otherwise it takes a slot by position and
        /// replaces any earlier occupant, which stays in Controls but is no longer laid out.
        /// </summary>
        void Control_LocationChanged(object sender, EventArgs e)
        {
            Control control = sender as Control;

            control.LocationChanged -= Control_LocationChanged;

            // Compares the child's Top, which is in this control's coordinates, against this
            // control's own vertical extent, 0 to Height.
            if ((control.Top > this.Height) || (control.Top < 0))
            {
                if (control == BottomPanelControl) BottomPanelControl = null;
                if (control == TopPanelControl) TopPanelControl = null;
                if (control == LeftPanelControl) LeftPanelControl = null;
                return;
            }

            // Being left of the vertical bar decides first; with the defaults, a child at (120,
            // 10) becomes the top panel and one at (120, 60) the bottom panel.
            if (control.Left < hsplitsize) LeftPanelControl = control;
            else if (control.Top < vsplitsize) TopPanelControl = control;
            else BottomPanelControl = control;

            control.BringToFront();
        }

        /// <summary>
        /// Passes the value through Numeric.Interval with bounds 1 and 9 and hands the result to
        /// both bars. Each Splitter raises an even value to the next odd one, so an even result
        /// such as 4 leaves this field at 4 while both bars become 5.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Int32), "3")]
        public Int32 Thickness
        {
            get { return thickness; }
            set
            {
                thickness = lannevik.Basic.Numeric.Interval(value,1,9);
                hsplitter.Thickness = thickness;
                vsplitter.Thickness = thickness;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Int32), "100")]
        public Int32 HSplitSize
        {
            get { return hsplitsize; }
            set
            {
                // With the default minimum of 25 and a width of 200, the bounds are 25 and 175;
                // CalculateGeometry moves the bar and panels at once.
                hsplitsize = lannevik.Basic.Numeric.Interval(value,HSplitSizeMinimum,Width- HSplitSizeMinimum);

                CalculateGeometry();

                if (LeftPanelControl != null) LeftPanelControl.Invalidate();
                if (TopPanelControl != null) TopPanelControl.Invalidate();
                if (BottomPanelControl != null) BottomPanelControl.Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Int32), "50")]
        public Int32 VSplitSize
        {
            get { return vsplitsize; }
            set
            {
                // With the default minimum of 25 and a height of 100, the bounds are 25 and 75.
                vsplitsize = lannevik.Basic.Numeric.Interval(value, VSplitSizeMinimum, Height - VSplitSizeMinimum);

                CalculateGeometry();

                // The left panel's position and size do not depend on vsplitsize, so only the
                // right-hand panels are repainted.
                if (TopPanelControl != null) TopPanelControl.Invalidate();
                if (BottomPanelControl != null) BottomPanelControl.Invalidate();
            }
        }

        void HSplitSizeChanged(object sender, EventArgs e)
        {
            foreach (Object c in Controls)
            {
                Control control = (Control)c;
            }

        }

        /// <summary>
        /// Sets the container's own border and copies the same style to each assigned panel that
        /// implements StyleInterface; panels assigned later keep their own style.
        /// </summary>
        [DefaultValue(true)]
        public new BorderStyle BorderStyle
        {
            get
            {
                return base.BorderStyle;
            }
            set
            {
                base.BorderStyle = value;

                if (LeftPanelControl is StyleInterface)
                    (LeftPanelControl as StyleInterface).BorderStyle = value;

                if (TopPanelControl is StyleInterface)
                    (TopPanelControl as StyleInterface).BorderStyle = value;

                if (BottomPanelControl is StyleInterface)
                    (BottomPanelControl as StyleInterface).BorderStyle = value;
            }
        }
    }
}
