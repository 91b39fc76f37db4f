/*
 * Draws a borderless panel docked at the bottom with a horizontal gradient behind its children,
 * which get transparent backgrounds so the gradient shows through.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using lannevik.Interface;
using lannevik.Basic.Colors;
using System.Drawing.Drawing2D;

namespace lannevik.Actuator
{
    public class StatusBar : Panel
    {
        /// <summary>
        /// The design-time state is read once per instance, when the fields are initialized.
        /// </summary>
        bool Designtime = (LicenseManager.UsageMode == LicenseUsageMode.Designtime);
        bool Runtime = (!LicenseManager.UsageMode.HasFlag(LicenseUsageMode.Designtime));

        public StatusBar()
        {
            BorderStyle = BorderStyle.None;
            Dock = DockStyle.Bottom;
            Paint += new PaintEventHandler(StatusBar_Paint);
            ControlAdded += new ControlEventHandler(StatusBar_ControlAdded);

            if (Designtime) return;
        }

        private void StatusBar_ControlAdded(object sender, ControlEventArgs e)
        {
            e.Control.BackColor = Color.Transparent;
        }

        private void StatusBar_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rec =
                new Rectangle(
                    new Point(0, 0),
                    (sender as Panel).Size);

            // An angle of 0 runs the gradient left to right, from ColorAction.Lighting of the
            // default back color with factor 0.9 to the default back color itself.
            LinearGradientBrush gb = new LinearGradientBrush(rec, ColorAction.Lighting(Control.DefaultBackColor, 0.9F), DefaultBackColor, 0F);
            e.Graphics.FillRectangle(gb, rec);
        }
    }
}
