/*
 * Draws a horizontal progress bar whose filled part moves toward each new value in animated steps.
 * Callers set Value, or call SetValue to turn a count into a percentage. The setter stores the
 * target and wakes a ThreadLoop, which starts on the first Paint and runs PaintMe through
 * CreateGraphics. Paint events call the same method with the event's Graphics and force a redraw.
 * current_value holds the target and async_value the value last drawn; PaintMe steps between them,
 * and a painting flag keeps two callers from drawing at once. Dispose moves to the UI thread,
 * stops the loop and then disposes the control.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using lannevik.Basic;
using lannevik.Basic.Colors;
using lannevik.Interface;
using lannevik.Threads;

namespace lannevik.Actuator
{
    [Serializable]
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public class ProgressBeam : Control, ValueInterface, IDisposable

    {
        #region Variables

        /// <summary>
        /// Target value set through Value; PaintMe animates the bar toward it.
        /// </summary>
        private long current_value = 0;
        /// <summary>
        /// Value the bar was last animated to. PaintMe copies the target here only after its
        /// drawing loop ends, so a change that arrives mid-animation still differs and is drawn on
        /// the next pass.
        /// </summary>
        private long async_value = 0;
        private int last_painted_pixels;
        private Pen pen;
        private Brush right_side_brush;
        private LinearGradientBrush grad_brush;
        private Color start_color;
        private Color progress_color;
        /// <summary>
        /// Id of the background paint loop. It stays 0 until the first Paint event starts the loop,
        /// and is then passed to Wakeup, Stop and WaitEnd.
        /// </summary>
        private int loop_id = 0;
        /// <summary>
        /// Counts wakeups that are requested but not yet served. The Value setter raises it up to 2
        /// and each PaintMe call lowers it, so a burst of value changes queues at most two extra
        /// passes.
        /// </summary>
        private int loop_count = 0;

        /// <summary>
        /// Set while a PaintMe call is drawing, so the loop thread and a Paint event do not draw at
        /// the same time; the second caller returns without drawing.
        /// </summary>
        private bool painting = false;
        /// <summary>
        /// Makes Dispose run its shutdown once, even when it is reached from both HandleDestroyed
        /// and a direct call.
        /// </summary>
        private bool disposing = false;
        #endregion

        [Category("Design")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(int), "100")]

        public long Maximum { get; set; } = 100;


        #region Constrcutor
        public ProgressBeam()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            InitializeComponent();
            ProgressColor = Color.Lime;
            AlertColor = Color.Red;
            AlertEnabled = false;

            Maximum = 100;
            Minimum = 0;

            pen = new Pen(SystemColors.ControlDark, 1);
            right_side_brush = new SolidBrush(ColorsConst.RegularBackColor);


            // UserPaint plus Opaque skips background erasing, so PaintBar must cover every pixel;
            // ResizeRedraw repaints after each size change.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw, true);

            this.HandleDestroyed += new EventHandler(this.ProgressBar_HandleDestroyed);
            this.Paint += new PaintEventHandler(ProgressBeam_Paint);
        }
        #endregion
        private void ProgressBeam_Paint(object sender, PaintEventArgs e)
        {
            // The loop starts lazily on the first paint and is reused after that.
            if(loop_id == 0)
            {
                loop_id = ThreadLoop.Loop(new Action(PaintMe), null, "ProgressBeam:" + this.Name);
            }

            // Force makes a Paint event redraw even when the bar already sits at its target, since
            // the event's area must be drawn anyway.
            PaintMe(e.Graphics, true);
        }
        #region Control Events
        private void ProgressBar_HandleDestroyed(object sender, EventArgs e)
        {
            Dispose();
        }


        public void Dispose()
        {
            // Shutdown runs on the UI thread; a call from another thread is marshalled there and
            // then returns.
            if (this.InvokeRequired)
            {
                Invoke(new Action(Dispose));
                return;
            }

            if (this.disposing)
            {
                return;
            }

            this.disposing = true;

            // The loop is stopped and waited on before base disposal, so the background PaintMe,
            // which draws through CreateGraphics, is not left drawing on a disposed control.
            ThreadLoop.Stop(loop_id);

            ThreadLoop.WaitEnd(loop_id);
            base.Dispose(true);
        }
        private void Parent_form_Disposed(object sender, EventArgs e)
        {
            Dispose();
        }

        public bool CanFocus()
        {
            return false;
        }
        #endregion

        #region Painthing
        private void PaintMe()
        {
            // Entry point of the background loop. It draws through a new Graphics without Force,
            // so it returns early when nothing has changed.
            PaintMe(CreateGraphics(), false);
        }
        private void PaintMe(Graphics g, bool Force)
        {
            lock (this)
            {
                if (painting)
                {
                    return;
                }
                painting = true;
            }
            if (loop_count > 0)
            {
                loop_count--;
            }

            float Range = Maximum - Minimum;
            float current_value_percentage;
            float async_value_percentage;
            int step = 0;
            int divider = 0;
            int current_pixels;
            int async_pixels;

            long temp = this.current_value;
            // Both values become fractions of the Minimum..Maximum range; with Minimum 0 and
            // Maximum 100, a value of 40 gives 0.4.
            current_value_percentage = (this.current_value - Minimum) / Range;
            async_value_percentage = (this.async_value - Minimum) / Range;

            // Values that agree to a tenth of a percent count as unchanged. For example, 0.4004
            // and 0.4009 both give 400, so nothing is drawn.
            if (Force == false && (int)(current_value_percentage * 1000) == (int)(async_value_percentage * 1000))
            {
                painting = false;
                return;
            }

            // Width - 2 is the inner width inside the 1-pixel border.
            current_pixels = (int)(current_value_percentage * (Width - 2));
            async_pixels = (int)(async_value_percentage * (Width - 2));
            while (Force || async_pixels != current_pixels)
            {
                Force = false;
                // The divider sets the step count and the pause length. A gap under 100 pixels
                // gives divider 1, so the bar jumps in one step. A gap of 250 moves 83, 83 and 84
                // pixels with divider 3, 2 and 1, and sleeps 16, 25 and 50 ms.
                divider = (Math.Abs(async_pixels - current_pixels) / 100) + 1;
                step = (current_pixels - async_pixels) / divider;

                if (async_pixels < current_pixels)
                {
                    async_pixels += step;
                }

                // A decrease is not animated: the bar snaps straight to the lower position.
                if (async_pixels > current_pixels)
                {
                    async_pixels = current_pixels;
                }

                PaintBar(g, async_pixels);

                System.Threading.Thread.Sleep(50 / divider);
            }

            // Uses the snapshot taken before drawing, so a Value set during the animation still
            // differs from async_value and causes another pass.
            async_value = temp;
            painting = false;

        }

        /// <summary>
        /// Draws the border, then the unfilled right part, then the gradient-filled left part up to
        /// PaintPixels. The lock on g keeps drawing on one Graphics to one caller at a time.
        /// </summary>
        private void PaintBar(Graphics g, int PaintPixels)
        {
            lock (g)
            {
                g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                // Clamping keeps at least 1 filled pixel and never draws past the inner edge, so a
                // value outside Minimum..Maximum still draws inside the frame.
                PaintPixels = Numeric.MinMax(PaintPixels, 1, Width - 2);
                g.FillRectangle(right_side_brush, PaintPixels + 1, 1, Width - PaintPixels - 2, Height - 2);
                RectangleF grad_rect = new RectangleF(1, 1, PaintPixels, Height - 2);
                start_color = Color.White;

                if (AlertEnabled == true)
                {
                    // With alerts on, the fill colour moves from ProgressColor toward AlertColor
                    // as the bar grows; at half the width the blend factor is about 0.5.
                    progress_color = ColorAction.Fading(ProgressColor, AlertColor, (float)PaintPixels / Width);
                }
                else
                {
                    progress_color = ProgressColor;
                }
                grad_brush = new LinearGradientBrush(grad_rect, start_color, progress_color, 30);
                g.FillRectangle(grad_brush, grad_rect);
                last_painted_pixels = PaintPixels;
            }
        }
        #endregion
        #region IProgressDisplay Members

        /// <summary>
        /// Converts a count out of the Maximum parameter, which hides the property of that name,
        /// into a rounded-down percentage. For example, 49 of 200 gives (49.5 * 100) / 200 = 24.75,
        /// stored as 24. Value then reads it against the Minimum and Maximum properties. Off the UI
        /// thread the call goes through Invoke, and any exception while setting is swallowed,
        /// leaving the old value.
        /// </summary>
        public void SetValue(int NewValue, int Maximum)
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action<int, int>(SetValue), NewValue, Maximum);
                return;
            }
            try
            {
                Value = (int)(((NewValue + 0.5f) * 100) / Maximum);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Same conversion for long counts.
        /// </summary>
        public void SetValue(long NewValue, long Maximum)
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action<long, long>(SetValue), NewValue, Maximum);
                return;
            }

            try
            {
                Value = (int)(((NewValue + 0.5f) * 100) / Maximum);
            }
            catch (Exception) { }
        }
        #endregion

        #region Value Interface
        public object Value
        {
            get { return current_value; }
            set
            {
                // dynamic lets any numeric type be compared with and stored in the long field; an
                // equal value returns without waking the loop.
                if (current_value == (dynamic)value)
                {
                    return;
                }

                current_value = (dynamic)value;
                // Wakeups are capped at two pending, since each pass draws the latest
                // current_value anyway.
                if (loop_count < 2)
                {
                    ThreadLoop.Wakeup(loop_id);
                    loop_count++;
                }
            }
        }

        public Type ValueType => typeof(int);

        [DefaultValue(null)]
        public event EventHandler ValueChanged;
        private void Dummy()
        {
            ValueChanged?.Invoke(null, null);
        }
        #endregion

        #region Design Properties
        [Category("Design")]
        [DefaultValue(typeof(Color), "Color.LightGreen")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color ProgressColor { get; set; }

        [Category("Design")]
        [DefaultValue(typeof(bool), "false")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool SoftPainting { get; set; }

        [Category("Design")]
        [DefaultValue(typeof(bool), "false")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AlertEnabled { get; set; }

        [Category("Design")]
        [DefaultValue(typeof(Color), "Color.Red")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color AlertColor { get; set; }
        /// <summary>
        /// Set the minimum that indicates the progress bar. Zero is default.
        /// </summary>
        [Category("Design")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(int), "0")]
        public long Minimum { get; set; }

        #endregion

        #region Component Designer generated code

        /// Required designer variable.
        private System.ComponentModel.IContainer components = null;

        /// Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ProgressBeam
            // 
            this.Size = new System.Drawing.Size(226, 33);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

    }
}
