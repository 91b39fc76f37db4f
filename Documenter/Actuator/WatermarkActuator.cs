/*
 * Edits a watermark: an image plus a rotation angle between -180 and 180. The image can be loaded
 * from a file, pasted from the clipboard or removed, each through an icon button. Value assembles
 * a Watermark from the angle spinner and the resizable picture, and its setter pushes one back or
 * resets both.
 */
namespace Documenter.Actuator {
    using Documenter.Structure;
    using lannevik.Dialog;
    using lannevik.Media;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using lannevik.Universal;

    public partial class WatermarkActuator : UserControl {
        public WatermarkActuator() {
            InitializeComponent();
            // In the designer the constructor stops here, so shortcuts and tooltips are only set
            // up at runtime.
            if (lannevik.Framework.Setting.Designtime) { return;}
            
            // The shortcuts are Ctrl+O to open, Ctrl+V to paste and Ctrl+Shift+Delete to remove.
            iconButton_Open.Shortcut = lannevik.Keyboard.xKeys.Control | (lannevik.Keyboard.xKeys)Keys.O;
            iconButton_Paste.Shortcut = lannevik.Keyboard.xKeys.Control | (lannevik.Keyboard.xKeys)Keys.V;
            iconButton_Remove.Shortcut = lannevik.Keyboard.xKeys.Shift | lannevik.Keyboard.xKeys.Control | (lannevik.Keyboard.xKeys)Keys.Delete;

            new ToolTipData(null, null, null, iconButton_Open.Shortcut).Compound(iconButton_Open);
            new ToolTipData(null, null, null, iconButton_Paste.Shortcut).Compound(iconButton_Paste);
            new ToolTipData(null, null, null, iconButton_Remove.Shortcut).Compound(iconButton_Remove);
        }

        public Watermark Value { 
            get { 
                return new Watermark() { 
                    Angle = numericUpDown_Angle.Value, 
                    Image = imageResize.Value
                };
            }
            set { 
                // A missing watermark, or one without an image, clears the picture and sets the
                // angle to 0. Zero lies inside the spinner's range, so this assignment cannot fall
                // outside it.
                if (value == null || value.Image == null) {
                    imageResize.Value = null;
                    numericUpDown_Angle.Value = 0;
                    return;
                }
                
                imageResize.Value = value.Image; 
                numericUpDown_Angle.Value = value.Angle; 
            }
        }
        
        private void iconButton_Click(object sender, EventArgs e) {
            // If the clipboard holds no image, the click does nothing.
            if (!Clipboard.ContainsImage()) { return;} 

            imageResize.Fit();
            imageResize.Image = Clipboard.GetImage();
        }
        
        private void iconButton_Remove_Click(object sender, EventArgs e) { imageResize.Image = null;}

        private void iconButton_Open_Click(object sender, EventArgs e) {
            FileSelectionDialog fsd = new FileSelectionDialog();
            lannevik.Framework.PersistenceLastUsed lastUsed = lannevik.Framework.Persistence.GetLastUsed(true);

            // The dialog starts at the last used drive path only when a last used file name is
            // recorded.
            if (lastUsed.PathFilename.Length > 0) { fsd.Value = lastUsed.DrivePath;}
            if (DialogResult.OK != fsd.ShowDialog(this)) { return;}

            imageResize.Fit();
            // Any exception while loading is swallowed, so the picture keeps its previous image.
            try { imageResize.Value = Picture.GetFromFile(fsd.Value);} catch (Exception) {}
        }
    }
}
