/*
 * Draws an animated busy indicator: a ring of point_steps filled circles whose brushes fade across
 * color_steps shades set by StartColor and EndColor. CalcGeometry places the circles from the
 * control size and runs again on each SizeChanged, while BuildColors rebuilds the brushes whenever
 * either color property changes. The ticker calls Ticker, which advances offset and invalidates,
 * so each OnPaint starts the shade sequence one position further round the ring. VisibleChanged
 * starts the ticker when the control becomes visible and stops it when hidden or in the designer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Basic;
using lannevik.Generic;
using lannevik.StringExtensions;
using lannevik.Threads;
using System.Drawing.Text;
using System.ComponentModel;
using lannevik.Transform;

namespace lannevik.Actuator
{
    //+++++++++++++++++++++
    //+ SuspenderActuator +
    //+++++++++++++++++++++
    public class SuspenderActuator : lannevikActuator 
    {
        private Pen[] pens;
        private Brush[] brushes;

        private Point[] points;
        private Rectangle[] rectanges;
        private int radius;

        private Point zero = new Point(0, 0);
        private Point end;

        private Point mid;
        private Ticker ticker;
        private int color_steps = 10;
        private int point_steps = 10;
        private int offset = -10;

        private Color end_color = Color.LightGray;
        private Color start_color = Color.DarkGray;

        [DefaultValue(typeof(Color), "Color.LightGray")]
        public Color EndColor { get { return end_color; } set { end_color = value; BuildColors(); Invalidate(); } }
        [DefaultValue(typeof(Color), "Color.DarkGray")]

        public Color StartColor { get { return start_color; } set { start_color = value; BuildColors(); Invalidate(); } }

        public SuspenderActuator()
        {
            end = mid;
            // The arrays must exist before BuildColors and CalcGeometry run, since both write into
            // them by index.
            pens = new Pen[color_steps];
            brushes = new Brush[color_steps];
            points = new Point[point_steps];
            rectanges = new Rectangle[point_steps];
            // The fade factors run 0, 0.1 … 0.9 and never reach 1.
            BuildColors();

            this.BorderStyle = BorderStyle.None;
            ticker = new Ticker(Ticker, this,false,"SuspenderActuator");
            ticker.Interval = 100;
            // Runs the geometry once directly because SizeChanged is only subscribed afterwards,
            // so the rectangles are set before the first paint.
            Suspender_SizeChanged(null, null);
            this.SizeChanged += Suspender_SizeChanged;
            this.VisibleChanged += Suspender_VisibleChanged;
        }
        /// <summary>
        /// Each old pen and brush is disposed before it is replaced; on the first call the slots
        /// are still null and the null-conditional skips them.
        /// </summary>
        private void BuildColors()
        {
            for (int i = 0; i< color_steps; i++)
            {
                Color right = Basic.Colors.ColorAction.Fading(EndColor, StartColor, i * (1 / (float)color_steps));
                pens[i]?.Dispose();
                brushes[i]?.Dispose();
                pens[i] = new Pen(right);
                brushes[i] = new SolidBrush(right);
            };
        }
        public void Stop()
        {
            ticker.Stop(500);
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }
        /// <summary>
        /// Declared with new rather than override, so only calls through a SuspenderActuator
        /// reference bring the control to the front; a call through a Control reference runs the
        /// base Show alone.
        /// </summary>
        public new void Show()
        {
            this.BringToFront();
            base.Show();
        }
        public new void Hide()
        {
            base.Hide();
        }
        private void Suspender_VisibleChanged(object sender, EventArgs e)
        {
            if (DesignMode)
            {
                ticker.Stop();
                return;
            }
            if (Visible)
            {
                // Resetting offset makes each showing start the rotation from the same position.
                offset = 0;
                ticker.Start();
                return;
            }
            ticker.Stop();
        }
        private void Suspender_SizeChanged(object sender,EventArgs e)
        {
            CalcGeometry();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (DesignMode)
                return;
            Graphics g = e.Graphics;
            int i = 0;
            int color = 0;
            // Draws point_steps circles starting at rectangle offset and wrapping round, while the
            // shade index climbs from 0 and then stays on the last shade; with offset 7,
            // rectangles 7, 8, 9, 0 … 6 receive brushes 0 to 9.
            int point = offset;
            do
            {
                g.FillEllipse(brushes[color], rectanges[point]);
                if (color < color_steps - 1)
                    color++;
                point++;
                if (point >= point_steps)
                    point = 0;
                i++;
            } while (i < point_steps);
        }
        private  void Ticker(object sender, TickerEventArgs e)
        {
            Invalidate();
            // Wraps from point_steps - 1 back to 0, so offset keeps indexing a valid rectangle.
            offset++;
            if(offset>=point_steps)
                offset = 0;
        }
        private void CalcGeometry()
        {
            // Example for a 100 × 80 control: radius = min(50, 40) - 2 = 38, ball_size = 38 * 40 /
            // 100 = 15, and radius then becomes 38 - 7 = 31, so each circle stays inside the
            // control.
            radius = lannevik.Generics.GenericMajorMinor.Minor(Width / 2, Height / 2) - 2;
            var ball_size = (int)(radius * 40 / 100);
            radius -= ball_size / 2;
            var ball = new Size(ball_size, ball_size);
            mid.X = Width / 2;
            mid.Y = Height / 2;
            // Integer division: with 10 steps each step is 36 degrees; a point_steps that does not
            // divide 360 leaves a larger gap before the first circle.
            var degree_step = 360 / point_steps;
            for (int j = 0; j < point_steps; j++)
            {
                // Starting at 270 degrees puts circle 0 at the top, because screen Y grows
                // downward, and later circles follow clockwise; in the 100 × 80 example circle 0
                // lands at Y = -31 + 40 - 7 = 2.
                int degree = j * degree_step + 270 ;
                if (degree >= 360)
                    degree -= 360;
                var radian = TransformDegree.DegreeToRadians(degree);
                // Subtracting half the ball size turns the point on the ring into the top-left
                // corner that Rectangle expects.
                points[j].X = (int)(radius * Math.Cos(radian)) + mid.X - ball_size /2;
                points[j].Y = (int)(radius * Math.Sin(radian)) + mid.Y - ball_size / 2;
                rectanges[j] = new Rectangle(points[j], ball);
            }
        }
    }
}
