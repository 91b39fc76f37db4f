/*
 * Configures a flat Button with no border and no text, sized 18 by 18 pixels when it is
 * constructed.
 */
using System.Windows.Forms;


namespace lannevik.Actuator.Dialog
    {
    public class IconButton : Button
        {
        public IconButton()
            {
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 0;
            this.Text = null;
            this.Width = 18;
            this.Height = 18;
            }
        }
    }
