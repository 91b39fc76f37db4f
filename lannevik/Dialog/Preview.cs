/*
 * Shows a PrintDocument in a modal preview window and reports the user's choice through
 * DialogResult: OK from print (menu, toolbar or F8), Cancel from exit (menu, toolbar or Escape).
 * Keys, menu items and toolbar buttons all lead into shared zoom, scroll and page helpers that act
 * on printPreviewControl. The zoom factor is kept in a field and rescaled by the ratio of new to
 * old control height on each resize. Arrow-key scrolling builds Win32 scroll messages and passes
 * them to the control's non-public WmHScroll/WmVScroll methods, which are looked up by reflection.
 * Window position is restored on Load and saved on closing.
 */
using System;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using lannevik.Framework;

namespace lannevik.Dialog {
    public partial class Preview : xForm {
        /// <summary>
        /// Current zoom factor, kept in step with the control's Zoom and multiplied on resize.
        /// </summary>
        private double zoom;
        private int width;
        /// <summary>
        /// Last seen control height, used as the denominator of the resize ratio.
        /// </summary>
        private int height;
        /// <summary>
        /// Win32 scroll message ids and scroll codes; the line and page aliases share values
        /// because Windows uses the same code for both directions.
        /// </summary>
        private const int WM_VSCROLL = 0x0115;
        private const int WM_HSCROLL = 0x0114;
        private const int SB_LINEUP = 0x0000;
        private const int SB_LINELEFT = 0x0000;
        private const int SB_LINEDOWN = 0x0001;
        private const int SB_LINERIGHT = 0x0001;
        private const int SB_PAGELEFT = 0x0002;
        private const int SB_PAGEUP = 0x0002;
        private const int SB_PAGEDOWN = 0x0003;
        private const int SB_PAGERIGHT = 0x0003;
        /// <summary>
        /// Reflection results are cached once in the constructor; msg and parameter are reused by
        /// every scroll call.
        /// </summary>
        private Type type;
        private MethodInfo method_horizontal;
        private MethodInfo method_vertical;
        private Message msg;
        private Object[] parameter;

        /// <summary>
        /// Starts at zoom 0.3 and records a height so resizes before Shown have a ratio to work
        /// from.
        /// </summary>
        public Preview() {
            InitializeComponent();
            zoom = 0.3;
            height = printPreviewControl.Height;
            type = printPreviewControl.GetType();
            method_horizontal = type.GetMethod("WmHScroll",
                                                 BindingFlags.NonPublic | BindingFlags.Instance);
            method_vertical = type.GetMethod("WmVScroll",
                                                 BindingFlags.NonPublic | BindingFlags.Instance);
        }

        private void Preview_Load(object sender, EventArgs e) {
            Language.Paint(this);
            Scale(Setting.FontSize);
            Persistence.FormPosRestore(this);
        }

        private void Preview_FormClosing(object sender, FormClosingEventArgs e) {
            Persistence.FormPosSave(this, false);
        }

        /// <summary>
        /// Call before showing the form; the control renders its pages from this document.
        /// </summary>
        public void Init(PrintDocument Document) {
            printPreviewControl.Document = Document;
            printPreviewControl.Document.DocumentName = Document.DocumentName;
        }

        private void MenuEditExit_Click(object sender, EventArgs e) {
            DialogResult           = DialogResult.Cancel;
            Close();
        }

        private void MenuFilePrint_Click(object sender, EventArgs e) {
            DialogResult           = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Hooked to the control's PreviewKeyDown; plus and minus work on both the main keyboard
        /// and the numpad.
        /// </summary>
        private void Preview_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            if(e.KeyCode           == Keys.Escape) {
                DialogResult       = DialogResult.Cancel;
                Close();
                return;
            }
            if(e.KeyCode           == Keys.F8) {
                DialogResult       = DialogResult.OK;
                Close();
                return;
            }
            if(e.KeyCode == Keys.Oemplus || e.KeyCode == Keys.Add) {
                this.ZoomIn();
                return;
            }
            if(e.KeyCode == Keys.OemMinus || e.KeyCode == Keys.Subtract) {
                this.ZoomOut();
                return;
            }
            // PageDown and PageUp do nothing here; page stepping comes from the menu and toolbar
            // commands.
            if(e.KeyCode == Keys.Next) {
                return;
            }
            if(e.KeyCode == Keys.Prior) {
                return;
            }
            if(e.KeyCode == Keys.Down) {
                this.ScrollDown();
            }
            if(e.KeyCode == Keys.Up) {
                this.ScrollUp();
            }
            if(e.KeyCode == Keys.Left) {
                this.ScrollLeft();
            }
            if(e.KeyCode == Keys.Right) {
                this.ScrollRight();
            }
        }

        private void Preview_Shown(object sender, EventArgs e) {
            this.Icon = Credits.Icon;
            // Both heights are ints, so the division truncates: a 460-pixel form over a 348-pixel
            // control gives 1 - 0.3 = 0.7.
            this.printPreviewControl.Zoom = (this.Height / this.printPreviewControl.Height) - 0.3;
            zoom = this.printPreviewControl.Zoom;
            // Sizes captured after layout so the first resize ratio starts from the shown size.
            width = this.printPreviewControl.Width;
            height = this.printPreviewControl.Height;
        }

        /// <summary>
        /// Steps 0.2 from the control's actual zoom, capped at 10.
        /// </summary>
        private void ZoomIn() {
            zoom = this.printPreviewControl.Zoom + 0.2;
            if(zoom > 10) { zoom = 10; }
            this.printPreviewControl.Zoom = zoom;
        }

        /// <summary>
        /// Floors at 0.1: 0.25 - 0.2 = 0.05 becomes 0.1.
        /// </summary>
        private void ZoomOut() {
            zoom = this.printPreviewControl.Zoom - 0.2;
            if(zoom <= 0.1) { zoom = 0.1; }
            this.printPreviewControl.Zoom = zoom;
        }

        private void MenuEditZoomIn_Click(object sender, EventArgs e) {
            ZoomIn();
        }

        private void MenuEditZoomOut_Click(object sender, EventArgs e) {
            ZoomOut();
        }

        /// <summary>
        /// Builds a WM_VSCROLL message with SB_LINEDOWN in wParam and hands it to the control's
        /// handler as if the window had received it.
        /// </summary>
        private void ScrollDown() {
            msg = Message.Create(printPreviewControl.Handle, WM_VSCROLL, (IntPtr)SB_LINEDOWN, (IntPtr)0);
            parameter = new Object[] { msg };
            method_vertical.Invoke(printPreviewControl, parameter);
        }

        private void ScrollUp() {
            msg = Message.Create(printPreviewControl.Handle, WM_VSCROLL, (IntPtr)SB_LINEUP, (IntPtr)0);
            parameter = new Object[] {msg};
            method_vertical.Invoke(printPreviewControl, parameter);
        }

        private void ScrollLeft() {
            msg = Message.Create(printPreviewControl.Handle, WM_HSCROLL, (IntPtr)SB_LINELEFT, (IntPtr)0);
            parameter = new Object[] {msg};
            method_horizontal.Invoke(printPreviewControl, parameter);
        }

        private void ScrollRight() {
            msg = Message.Create(printPreviewControl.Handle, WM_HSCROLL, (IntPtr)SB_LINERIGHT, (IntPtr)0);
            parameter = new Object[] {msg};
            method_horizontal.Invoke(printPreviewControl, parameter);
        }

        /// <summary>
        /// Guards division by a zero old height. Zoom is clamped to 0.3..10 and the ratio floored
        /// at 0.5 before multiplying, but the product is not clamped: 348 to 522 gives 1.5, so 0.7
        /// becomes 1.05.
        /// </summary>
        private void printPreviewControl_Resize(object sender, EventArgs e) {
            if(height <= 0.01) { return; }
            Double multi = (Double)printPreviewControl.Height / height;
            height = printPreviewControl.Height;
            if(zoom <= 0.3) { zoom = 0.3; }
            if(zoom > 10) { zoom = 10; }
            if(multi < 0.5) { multi = 0.5; }
            zoom *= multi;
            printPreviewControl.Zoom = zoom;
        }

        private void MenuEditNextPage_Click(object sender, EventArgs e) {
            this.NextPage();
        }

        /// <summary>
        /// An exception from the StartPage setter is swallowed, so a step the control rejects does
        /// nothing.
        /// </summary>
        private void NextPage() {
            try {
                printPreviewControl.StartPage = printPreviewControl.StartPage + 1;
            } catch(Exception) {
            }
        }

        private void MenuEditPreviousPage_Click(object sender, EventArgs e) {
            this.PreviousPage();
        }

        private void PreviousPage() {
            try {
                printPreviewControl.StartPage = printPreviewControl.StartPage - 1;
            } catch(Exception) {
            }
        }
    }
}
