/*
 * Draws a progress bar whose filled part spans Minimum to Maximum in a gradient from white to
 * ProgressColor, shaded toward AlertColor when alerts are on. Setting Value stores the target in
 * current_value, waits for any still-running ticker thread and starts a new one. Ticker clamps the
 * target into range and invalidates the control when it differs from the drawn soft_value. MePaint
 * then draws soft_value directly, or steps it toward current_value and redraws after each step.
 * current_value and soft_value are the state shared by the setter, the thread and painting.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using lannevik.Basic;
using lannevik.Basic.Colors;

namespace lannevik.Actuator
    {
    [Serializable()]
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public class ProgressBar : System.Windows.Forms.Control, lannevik.Interface.ValueInterface
        {
        private bool Designtime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        private bool Runtime = LicenseManager.UsageMode != LicenseUsageMode.Designtime;

        public event EventHandler ValueChanged;

        /// <summary>
        /// Gray one-pixel pen for the frame drawn around the whole control on every paint.
        /// </summary>
        private Pen pen;
        /// <summary>
        /// Fills the unfilled right part of the bar; it takes BackColor once in the constructor and
        /// is assigned nowhere else.
        /// </summary>
        private Brush right_side_brush;
        /// <summary>
        /// Rebuilt on each AnimateBar call, because its gradient spans the current filled
        /// rectangle.
        /// </summary>
        private LinearGradientBrush grad_brush;
        private Color start_color;
        private Color progress_color;

        private Thread ticker;
        /// <summary>
        /// Target set through Value; Ticker clamps it into Minimum..Maximum.
        /// </summary>
        private int current_value = 0;
        /// <summary>
        /// Value the bar last drew; MePaint moves it to current_value, so the two differ only while
        /// a change is pending.
        /// </summary>
        private int soft_value = 0;


        ///////////////////////////////////////////////////////////////////////////////////////
        //
        //        FRAMEWORK FUNCTIONS
        //
        ///////////////////////////////////////////////////////////////////////////////////////
        #region FRAMEWORK FUNCTIONS
        /// <summary>
        /// Required designer variable.
        private System.ComponentModel.IContainer components = null;

        public ProgressBar()
            {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            ProgressColor = Color.Lime;
            AlertColor = Color.Red;
            AlertEnabled = false;

            Maximum = 100;
            Minimum = 0;

            pen = new Pen(SystemColors.ControlDark, 1);
            right_side_brush = new SolidBrush(this.BackColor);

            // Opaque skips background erasing, so the frame in MePaint and the two fills in
            // AnimateBar must cover every pixel; ResizeRedraw repaints the whole control after a
            // resize.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw, true);
            }

        public bool CanFocus()
            {
            return false;
            }

        protected override void Dispose(bool disposing)
            {
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }

        #region design
        [Category("Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(typeof(Color), "Color.LightGreen")
        ]
        public Color ProgressColor
            {
            get; set;
            }

        [Category("Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(typeof(bool), "false")
        ]
        public bool SoftPainting
            {
            get; set;
            }

        [Category("Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(typeof(bool), "false")
        ]
        public bool AlertEnabled
            {
            get; set;
            }

        [Category("Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(typeof(Color), "Color.Red")
        ]
        public Color AlertColor
            {
            get; set;
            }

        [Category("Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(typeof(int), "100")
        ]
        public int Maximum
            {
            get; set;
            }

        [Category("Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(typeof(int), "0")
        ]
        public int Minimum
            {
            get; set;
            }
        #endregion design

        #region Component Designer generated code
        /// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
        private void InitializeComponent()
            {
            this.SuspendLayout();
            // 
            // ProgressBar
            // 
            
            this.Size = new System.Drawing.Size(226, 33);
            this.SizeChanged += new System.EventHandler(this.ProgressBar_SizeChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MePaint);
            
            this.ResumeLayout(false);
            
            }
        #endregion Component Designer generated code
        #endregion FRAMEWORK FUNCTIONS


        ///////////////////////////////////////////////////////////////////////////////////////
        //
        //        CUSTOM FUNCTIONS
        //
        ///////////////////////////////////////////////////////////////////////////////////////      
        #region CUSTOM FUNCTIONS

        private void ProgressBar_SizeChanged(object sender, EventArgs e)
            {
            }

        /// <summary>
        /// Draws the bar for soft_value, with the filled width equal to the value's share of the
        /// range times the inner width: Minimum 0, Maximum 100, soft_value 25 and Width 202 give x
        /// = 25 / 100 * 200 = 50.
        /// </summary>
        private void AnimateBar(Graphics g)
            {
            float x;
            float max = Maximum - Minimum;
            float val = soft_value - Minimum;

            x = val / max * (float)(Width - 2);

            // At or below Minimum nothing is filled and only the remainder is painted.
            if (x > 0)
                {
                RectangleF rect_right = new RectangleF(1, 1, x, Height - 2);

                start_color = Color.White;

                // With alerts on, the filled share val / max goes to ColorAction.Fading together
                // with ProgressColor and AlertColor, so the end color depends on how full the bar
                // is.
                if (AlertEnabled == true)
                    progress_color = ColorAction.Fading(ProgressColor, this.AlertColor, val / max);
                else
                    progress_color = ProgressColor;

                // The gradient runs from white to that end color at a 30 degree angle across the
                // filled rectangle.
                grad_brush = new LinearGradientBrush(rect_right, start_color, progress_color, 30);

                g.FillRectangle(grad_brush, rect_right);
                }

            // A full bar skips the remainder; otherwise the remainder is painted from x + 1 to the
            // inner right edge, Width - x - 2 wide.
            if (val < max)
                {
                g.FillRectangle(right_side_brush, x + 1, 1, Width - x - 2, Height - 2);
                }
            }


        /// <summary>
        /// Paint handler that draws the frame, then the bar; when soft_value lags current_value it
        /// animates inside this single paint call, so the sleeps hold up the UI thread.
        /// </summary>
        private void MePaint(object sender, PaintEventArgs e)
            {
            float max, rest;
            int time_cc, faktor;

            Graphics g = e.Graphics;

            g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);

            if (soft_value == current_value)
                { // no animation is wanted or needed
                AnimateBar(g);
                }
            else
                { // animation is activated (now let us get the animation dirty)
                max = (float)Maximum - Minimum;
                rest = ((float)this.soft_value) - current_value - Minimum;

                // faktor is the gap between soft_value and current_value as a whole percentage of
                // the range, taken through Numeric.Abs, plus one; it is at least 1, so the Sleep
                // below never divides by zero.
                faktor = ((int)Numeric.Abs<float>((float)(soft_value - current_value) * 100 / max)) + 1;
                // Step size is the gap plus one divided by faktor, raised to 1 if smaller. With
                // range 0..100, soft_value 20 and current_value 60, faktor is 41 and the step is
                // (60 + 1 - 20) / 41 = 1, giving 40 passes of 50 / 41 = 1 ms each.
                time_cc = (current_value + 1 - this.soft_value) / faktor;

                if (time_cc < 1) time_cc = 1;

                while (soft_value != current_value)
                    { // slowly generating end value to this ProgressBar
                    // Rising values climb by the step; a step that passes current_value, or any
                    // falling value, is set straight to current_value on the next pass.
                    if (soft_value < current_value)
                        {
                        soft_value += time_cc;
                        }
                    else
                        {
                        soft_value = current_value;
                        }

                    AnimateBar(g);

                    // Larger jumps pause less: 50 / faktor ms, which is 0 once faktor passes 50.
                    Thread.Sleep(50 / faktor);
                    }
                }
            }

        /// <summary>
        /// Thread body started by the Value setter; it clamps current_value into the range and
        /// requests a repaint only when the drawn value is stale, leaving the drawing to MePaint.
        /// </summary>
        private void Ticker()
            {
            if (current_value > Maximum) current_value = Maximum;
            if (current_value < Minimum) current_value = Minimum;

            if (current_value != soft_value)
                {

                Invalidate();

                }
            }

        /// <summary>
        /// Waits for a still-running ticker thread before the handle goes; any exception from the
        /// state check or Join is ignored.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
            {
            try
                {
                if (ticker != null)
                    if (ticker.ThreadState == System.Threading.ThreadState.Running)
                        ticker.Join();
                }
            catch (Exception)
                {
                }
            }

        /// <summary>
        /// Turns NewValue, measured against its own Maximum (this parameter shadows the property),
        /// into a percentage, rounded by the added half and then truncated: 3 of 8 gives 3.5 * 100
        /// / 8 = 43.75, so Value becomes 43. The result fits the default 0..100 range.
        /// </summary>
        public void SetValue(int NewValue, int Maximum)
            {
            this.Value = (int) ((NewValue + 0.5f) * 100f / (float) Maximum);
            }

        public object Value
            {
            get
                {
                return (object) current_value;
                }
            set
                {
                // The dynamic conversion accepts a boxed value that the runtime binder can turn
                // into int implicitly, such as int or short; other types throw here, before
                // anything else changes.
                current_value = (dynamic)value;

                // Only one ticker runs at a time: a previous thread that is still running is
                // joined first, and errors from that are ignored.
                try
                    {
                    if (ticker != null)
                        if (ticker.ThreadState == System.Threading.ThreadState.Running)
                            ticker.Join();
                    }
                catch (Exception)
                    {
                    }

                // Each assignment starts a new thread to do the clamping and invalidation, so
                // Value may read unclamped until that thread has run.
                ticker = new Thread(Ticker);
                ticker.Start();
                }
            }

        /// <summary>
        /// Value is always an int boxed as object.
        /// </summary>
        public Type ValueType { get { return typeof(int); } }

        #endregion CUSTOM FUNCTIONS
        }
    }
