/*
 * Paints a banner strip with a horizontal SteelBlue-to-AliceBlue gradient and the host form's icon
 * and title in white bold text. While the timer runs, it also draws a 200-pixel white light band
 * that sweeps from left to right. The timer moves the band 8 pixels every 50 ms and repaints the
 * control. Stop halts the timer, and from then on OnPaint leaves out the band because the timer is
 * no longer enabled.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace lannevik.Actuator {
  /// <summary>
  /// Banner strip above the compare log: a blue gradient with the form's icon and title, and a light
  /// band running across it until Stop is called.
  /// </summary>
  public class GraphicBanner : UserControl {
    private readonly Timer timer = new Timer();
    private int position;

    //--------------------------------------------------------------------------
    public GraphicBanner() {
      DoubleBuffered = true;
      timer.Interval = 50;
      // The position wraps at Width + 200, and the band is drawn ending at position. This lets the
      // band enter fully from the left and leave fully on the right. With Width 400, position runs
      // 0, 8, … 592 and then back to 0.
      timer.Tick += (s, e) => { position = (position + 8) % (Width + 200); Invalidate(); };
      timer.Start();
      }

    //--------------------------------------------------------------------------
    public void Stop() {
      timer.Stop();
      }

    //--------------------------------------------------------------------------
    protected override void OnPaint( PaintEventArgs e) {
      Rectangle r = ClientRectangle;
      if (r.Width <= 0 || r.Height <= 0) {
        return;
        }
      using (var back = new LinearGradientBrush( r, Color.SteelBlue, Color.AliceBlue, LinearGradientMode.Horizontal)) {
        e.Graphics.FillRectangle( back, r);
        }
      if (timer.Enabled) {
        var band = new Rectangle( position - 200, 0, 200, r.Height);
        using (var light = new LinearGradientBrush( band, Color.FromArgb( 0, Color.White), Color.FromArgb( 120, Color.White), LinearGradientMode.Horizontal)) {
          // The band spans position-200 to position. The triangular blend puts the full 120 alpha
          // in its middle and fades to clear at both edges.
          light.SetBlendTriangularShape( 0.5f);
          e.Graphics.FillRectangle( light, band);
          }
        }
      Form form = FindForm();
      int x = 6;
      if (form?.Icon != null) {
        // The icon is scaled to the strip height minus 8 and placed 4 pixels down. The title then
        // starts one strip height further to the right.
        e.Graphics.DrawIcon( new Icon( form.Icon, r.Height - 8, r.Height - 8), x, 4);
        x += r.Height;
        }
      TextRenderer.DrawText( e.Graphics, form?.Text ?? "", new Font( Font.FontFamily, 14f, FontStyle.Bold), new Point( x, (r.Height - 24) / 2), Color.White);
      }

    //--------------------------------------------------------------------------
    protected override void Dispose( bool disposing) {
      if (disposing) {
        timer.Dispose();
        }
      base.Dispose( disposing);
      }
    }
  }
