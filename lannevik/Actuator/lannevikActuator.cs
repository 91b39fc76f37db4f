/*
 * Control that paints its background at a chosen Opacity over its parent, with an optional padded
 * inner fill and a border, and can host child controls in the designer. The constructor turns off
 * framework background painting and allows a transparent BackColor, so PaintIt does all the
 * drawing. Changes to Opacity or BackColor invalidate the parent's area under the control, and a
 * change to the parent's colour invalidates the control, so the blend is redrawn. The can_focus
 * flag decides whether clicks take focus, whether arrow keys count as input and whether focus
 * changes repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Actuator
{
    /// <summary>
    /// ParentControlDesigner lets the control take child controls when it is edited in the
    /// designer.
    /// </summary>
    [System.ComponentModel.Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
    public class lannevikActuator : Control, Interface.StyleInterface
    {
        [System.ComponentModel.DefaultValue(true)]
        public bool DesigntimeBorder { get; set; } = true;

        public lannevikActuator()
        {
            InitializeComponent();

            // With Opaque set the framework does not paint the background, so PaintIt alone
            // decides what gets filled.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.Opaque, true);

            this.BackColor = Color.Transparent;
        }

        public void Dispose()
        {
            base.Dispose();
        }

        #region Variable declarations...
        bool paint_padded_background = false;
        /// <summary>
        /// Padding stored as a rectangle: X and Y hold the left and top padding and Width and
        /// Height hold the right and bottom padding, so its Right and Bottom are left+right and
        /// top+bottom.
        /// </summary>
        Rectangle padding;
        Rectangle padded_rectangle;
        /// <summary>
        /// When set, PaintIt blends BackColor with the parent's colour itself and paints the result
        /// fully opaque, instead of painting BackColor with an alpha channel.
        /// </summary>
        public bool drag = false;
        public bool enab = false;
        int alpha;
        Rectangle bounds;
        Pen border_pen = new Pen(SystemColors.ControlDarkDark);
        Brush background_brush = new SolidBrush(SystemColors.Info);
        Brush opaque_brush = null;
        bool paint_border = true;
        Color transparency_color;
        int opacity = 100;

        #endregion
        #region Paint background
        protected override void OnPaintBackground(PaintEventArgs e) => base.OnPaintBackground(e);
        #endregion
        #region Override Paint
        protected override void OnPaint(PaintEventArgs e)
        {
            PaintIt(e);
            base.OnPaint(e);
        }
        private void PaintIt(PaintEventArgs e)
        {
            var graph = e.Graphics;
            // One pixel smaller than the control, so DrawRectangle, which covers Width+1 by
            // Height+1 pixels, keeps the right and bottom border lines visible.
            bounds.Size = new Size(Width - 1, Height - 1);
            if (DesignMode)
                transparency_color = Color.AliceBlue;
            else
                transparency_color = this.Parent.BackColor;

            // Maps the range 0–100 onto 0–255; for example, Opacity 50 gives 50*255/100 = 127.
            alpha = Opacity * 255 / 100;

            if (drag)
            {
                var color_transparency = new Color();
                if (BackColor != Color.Transparent)
                {
                    // Per-channel blend using integer division: a BackColor R of 200 over a parent
                    // R of 0 at alpha 127 gives 200*127/255 + 0 = 99.
                    var red = BackColor.R * alpha / 255 + transparency_color.R * (255 - alpha) / 255;
                    var green = BackColor.G * alpha / 255 + transparency_color.G * (255 - alpha) / 255;
                    var blue = BackColor.B * alpha / 255 + transparency_color.B * (255 - alpha) / 255;

                    color_transparency = Color.FromArgb(red, green, blue);
                }
                else
                {
                    color_transparency = transparency_color;
                }
                alpha = 255;
                opaque_brush = new SolidBrush(Color.FromArgb(alpha, color_transparency));
            }
            else
            {
                opaque_brush = new SolidBrush(Color.FromArgb(alpha, this.BackColor));
            }
            // A transparent BackColor is left unpainted unless drag mode supplies the blended
            // parent colour.
            if (BackColor != Color.Transparent || drag)
                graph.FillRectangle(opaque_brush, bounds);

            try
            {
                if ((paint_padded_background == true))
                {
                    // Inset by the stored padding: with 5 on every side, a 100×60 control gets a
                    // 90×50 fill at (5,5).
                    padded_rectangle.Location = padding.Location;
                    padded_rectangle.Size = new Size(this.Width - padding.Right,
                      this.Height - padding.Bottom);

                    graph.FillRectangle(background_brush, padded_rectangle);
                }

                if ((paint_border || (this.DesignMode && DesigntimeBorder)))
                    graph.DrawRectangle(border_pen, bounds);
            }
            catch (Exception) { }

            // A new brush is created on every paint, so it is released here each time.
            opaque_brush.Dispose();
        }
        #endregion


        /// <summary>
        /// Backs can_focus, which OnMouseDown, IsInputKey, OnEnter and OnLeave all read; it starts
        /// as true.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Visible), System.ComponentModel.Browsable(true), System.ComponentModel.DefaultValue(true)]
        public bool CanFocus
        {
            get
            {
                return can_focus;
            }
            set
            {
                can_focus = value;
            }
        }


        #region Opacity
        public int Opacity
        {
            get
            {
                // Reading clamps the stored value: above 100 becomes 100 and below 0 becomes 1, so
                // 150 reads as 100 and -5 reads as 1.
                if (opacity > 100)
                    opacity = 100;
                else if (opacity < 0)
                    opacity = 1;
                return (opacity);
            }
            set
            {
                opacity = value;
                // Invalidating the parent over Bounds, children included, makes the parent repaint
                // what lies under this control before the control blends again.
                if (this.Parent != null)
                    this.Parent.Invalidate(Bounds, true);
            }
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x20;
                return cp;
            }
        }
        #endregion
        #region BackColor stuff
        protected override void OnBackColorChanged(EventArgs e)
        {
            if (this.Parent != null)
                this.Parent.Invalidate(Bounds, true);

            base.OnBackColorChanged(e);
        }
        protected override void OnParentBackColorChanged(EventArgs e)
        {
            // The blend colour comes from Parent.BackColor, so a change to the parent's colour
            // needs a repaint here.
            Invalidate();
            base.OnParentBackColorChanged(e);
        }
        #endregion
        bool can_focus = true;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (can_focus)
                Focus();

            base.OnMouseDown(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            if (can_focus)
            {
                // Reporting the arrow keys as input keys makes them reach this control's key
                // events instead of moving focus.
                if (keyData == Keys.Up || keyData == Keys.Down)
                    return true;
                if (keyData == Keys.Left || keyData == Keys.Right)
                    return true;
            }

            return base.IsInputKey(keyData);
        }


        #region Focus changes

        #region GotFocus
        protected override void OnEnter(EventArgs e)
        {
            if (can_focus) Invalidate();

            base.OnEnter(e);
        }
        #endregion
        #region LostFocus
        protected override void OnLeave(EventArgs e)
        {
            if (!can_focus) return;

            Invalidate();
            base.OnLeave(e);
        }
        #endregion

        #endregion
        #region Transparency
        public Color TransparencyColor { get { return (transparency_color); } }
        #endregion
        #region Hook to AppereancesSettings
        [System.ComponentModel.DefaultValue(true)]
        public BorderStyle BorderStyle
        {
            get
            {
                return paint_border ? BorderStyle.FixedSingle : BorderStyle.None;
            }
            set
            {
                // Any style other than None turns the border on, so Fixed3D reads back as
                // FixedSingle.
                paint_border = value != BorderStyle.None;
                Invalidate();
            }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool PaintPaddedBackground
        {
            get
            {
                return paint_padded_background;
            }
            set
            {
                paint_padded_background = value;
                Invalidate();
            }
        }


        public Padding BackgroundPadding
        {
            get
            {
                return Padding;
            }
            set
            {
                // Keeps a rectangle copy of the padding for PaintIt; the padding field describes
                // how its members map.
                padding = new Rectangle(value.Left, value.Top, value.Right, value.Bottom);
                Padding = value;
                // Runs background painting at once on a new Graphics for the control, with bounds
                // as the clip rectangle.
                this.OnPaintBackground(new PaintEventArgs(this.CreateGraphics(), bounds));
            }
        }
        public virtual bool ReadOnly
        {
            get;
            set;
        }

        #endregion
        #region Buendant IDispose

        protected override void Dispose(bool disposing)
        {
            // A Dispose called from another thread is passed to the control's UI thread with
            // Invoke and runs there.
            if (InvokeRequired) { Invoke(new Action<bool>(Dispose), disposing); return; }

            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
