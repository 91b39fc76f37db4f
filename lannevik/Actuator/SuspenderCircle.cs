/*
 * Draws a spinning busy indicator: a ring of ten dots in ten blended shades, whose starting shade
 * moves one dot around the ring on each tick. CalcGeometry lays out the dot rectangles whenever
 * the size changes, and BuildColors keeps one pen and brush per shade. The Ticker calls
 * StepNextPoint, which advances offset and invalidates the control so that OnPaint redraws.
 * Showing the control starts the ticker and hiding it stops the ticker.
 */
using lannevik.Basic.Colors;
using lannevik.Generics;
using lannevik.Threads;
using lannevik.Transform;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Actuator
{
	public class SuspenderCircle : lannevikActuator
	{
		[DefaultValue(typeof(Color), "Color.LightGray")]
		public Color EndColor { get { return end_color; } set { end_color = value; BuildColors(); Invalidate(); } }
		[DefaultValue(typeof(Color), "Color.DarkGray")]
		public Color StartColor { get { return start_color; } set { start_color = value; BuildColors(); Invalidate(); } }

		Color end_color = Color.LightGray;
		Color start_color = Color.DarkGray;

		const int
			color_steps = 10,
			point_steps = 10;

		Pen[] pens;
		Brush[] brushes;
		Point[] points;
		Rectangle[] rectanges;

		Point zero = new Point(0, 0);
		int radius;
		Point end, mid;
		int offset;

		Ticker ticker;
		bool ticker_started = false;

		public SuspenderCircle() : base()
		{
			end = mid;

			pens = new Pen[color_steps];
			brushes = new Brush[color_steps];
			points = new Point[point_steps];
			rectanges = new Rectangle[point_steps];

			// Faded colors
			BuildColors();

			BorderStyle = BorderStyle.None;
			ticker = new Ticker(StepNextPoint, this, false, "SuspenderActuator");
			ticker.Interval = 100;

			CalcGeometry();                        // calculate positions for dots

			SizeChanged += Suspender_SizeChanged;
			VisibleChanged += SuspenderCircle_VisibleChanged;
		}

		private void BuildColors()
		{
			for(int i = 0; i < color_steps; i++)
			{
				// The fraction runs 0, 0.1 … 0.9, so no entry is blended at a full 1.0. The old
				// pen and brush are disposed before being replaced, and on the first call they are
				// null.
				Color nc_clr = ColorAction.Fading(EndColor, StartColor, i * (1f / color_steps));
				pens[i]?.Dispose();
				brushes[i]?.Dispose();
				pens[i] = new Pen(nc_clr);
				brushes[i] = new SolidBrush(nc_clr);
			}
		}

		private void SuspenderCircle_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible)
				Start();
			else
				Stopp();
		}

		/// <summary>
		/// Stops and hides first; base.Dispose then reaches Dispose(true), whose second Stopp does
		/// nothing because the flag is already cleared.
		/// </summary>
		public void Dispose()
		{
			Stopp();
			Hide();
			base.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Stopp();
			base.Dispose(disposing);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
		}

		public void Hide()
		{
			// Marshals the call onto the control's own thread when it comes from another thread.
			if (InvokeRequired)
			{
				Invoke(new Action(Hide));
				return;
			}
			base.Hide();
		}

		void Start()
		{
			// The flag keeps repeated Start calls from starting the ticker twice. Each fresh start
			// resets offset, so the rotation begins at dot 0.
			lock (this)
			{
				if (!ticker_started)
				{
					offset = 0;

					ticker_started = true;
					ticker.Start();
				}
			}
		}

		void Stopp()
		{
			lock (this)
			{
				if (ticker_started)
				{
					ticker_started = false;
					ticker.Stop();
				}
			}
		}

		// resize event
		private void Suspender_SizeChanged(object sender, EventArgs e)
		{
			CalcGeometry();
		}

		// paint override
		protected override void OnPaint(PaintEventArgs e)
		{
            base.OnPaint(e);
            if (DesignMode)
				return;

			int p, f, b;

			Graphics g = e.Graphics;

			// Paint all dots
			p = 0;
			// f walks the dots from offset and wraps at point_steps, while b counts shades up from
			// 0. With offset 3, dots 3 to 9 and then 0 to 2 get shades 0 to 9.
			f = offset;
			b = 0;
			do
			{
				g.FillEllipse(brushes[b], rectanges[f]);

				if (b < color_steps - 1)
					b++;

				if (++f >= point_steps)         // Counter for next dot
					f = 0;

				p++;                            // loop counter
			} while (p < point_steps);
		}

		void StepNextPoint(object sender, TickerEventArgs e)
		{
			Invalidate();

			if (++offset >= point_steps)
				offset = 0;
		}

		// Calculate absolute positions for dots
		private void CalcGeometry()
		{
			// For a 100x60 control, radius is 28 and dot_size is 11, which leaves radius 23 around
			// the centre (50,30). Below 10 the earlier rectangles are kept.
			radius = GenericMajorMinor.Minor(Width / 2, Height / 2) - 2;

			if (radius < 10)
				return;

			int dot_size = (int)(radius * 40 / 100),
				p;

			radius -= dot_size / 2;
			mid.X = Width / 2;
			mid.Y = Height / 2;

			int degree_step = 360 / point_steps,
				degree;
			double rad;
			Size size_of_dot = new Size(dot_size, dot_size);

			for (p = 0; p < point_steps; p++)                 // Dot Koordinaten
			{
				// calculate the degrees
				degree = (p * degree_step) + 270;
				if (degree >= 360)
					degree -= 360;

				rad = TransformDegree.DegreeToRadians(degree);

				// Subtracting half the dot size centres each rectangle on its point of the circle.
				points[p].X = (int)(radius * Math.Cos(rad)) + mid.X - dot_size / 2;
				points[p].Y = (int)(radius * Math.Sin(rad)) + mid.Y - dot_size / 2;

				rectanges[p] = new Rectangle(points[p], size_of_dot);
			}
		}
	}
}
