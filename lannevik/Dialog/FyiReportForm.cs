/*
 * Hosts a FyiReportViewer in a window with a menu, a toolbar and a status bar, and turns menu
 * clicks, toolbar clicks and plain keys into calls on that viewer. Each toolbar button is wired to
 * the matching menu item's click handler, so both paths share one handler per action. Page changes
 * flow back the other way: the viewer raises PageChanged, and report_viewer_PageChanged writes the
 * new number into the status bar. The window position is saved while the form closes and restored
 * once it is shown. Callers reach the viewer through the ReportViewer property to load and rebuild
 * a report.
 */
namespace lannevik.Dialog
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using lannevik;
    using lannevik.Actuator;
    using lannevik.Keyboard;

    /// <summary>
    /// Berichtsseite als Elemente
    /// </summary>
    public class FyiReportForm : xForm
    {
        private IContainer components;
        /// <summary>
        /// The one viewer that every menu item, toolbar button and handled key in this form acts
        /// on.
        /// </summary>
        private FyiReportViewer report_viewer;
        private System.ServiceProcess.ServiceController serviceController1;
        private MenuStrip MainMenu;
        private ToolStrip Tool;
        private StatusStrip Status;
        private ToolStripMenuItem MenuFile;
        private ToolStripMenuItem MenuFilePrint;
        private ToolStripMenuItem MenuFileExit;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton ToolZoomIn;
        private ToolStripButton ToolZoomOut;
        private ToolStripButton ToolPrint;
        private ToolStripMenuItem MenuEdit;
        private ToolStripMenuItem MenuEditZoomIn;
        private ToolStripMenuItem MenuEditZoomOut;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem MenuEditPreviousPage;
        private ToolStripMenuItem MenuEditNextPage;
        private ToolStripButton ToolPreviousPage;
        private ToolStripButton ToolNextPage;
        private ToolStripButton ToolExit;
        private ToolStripStatusLabel StatusLabelPageText;
        private ToolStripStatusLabel StatusLabelPage;

        /// <summary>
        /// Read once at construction; at design time the constructor and the Shown, FormClosing and
        /// KeyDown handlers return early, so the designer shows the layout without touching
        /// persistence or the viewer.
        /// </summary>
        private bool Designtime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        private bool Runtime = LicenseManager.UsageMode != LicenseUsageMode.Designtime;

        public FyiReportForm()
        {
            // Runs first because it creates report_viewer and StatusLabelPage, which the lines
            // below and every handler use.
            this.InitializeComponent();

            // Design-Modus?
            if (this.Designtime)
                return;

            // The viewer opens on page 1; the designer text "--" only shows at design time.
            StatusLabelPage.Text = "1";
        }

        #region Eigenschaften

        /// <summary $transf_mode="A" $transf_map_tags="yes" id="P:lannevik.Dialog.FyiReportForm.ReportViewer">
        /// Seitenansicht als Element
        /// </summary>
        /// <value $transf_mode="A" $transf_map_tags="yes">
        /// Seitenansicht als Element
        /// </value>
        public FyiReportViewer ReportViewer
        {
            // Returns the hosted viewer itself, so callers can set its file paths and call Rebuild
            // on it directly.
            get { return this.report_viewer; }
        }

        #endregion Eigenschaften

        #region Hilfsmethoden Methoden

        /// <summary>
        /// Shows the page number the viewer reports through PageChanged.
        /// </summary>
        private void report_viewer_PageChanged(int Value)
        {
            // Example: paging from 3 to 4 raises PageChanged with 4, and the label then reads "4".
            StatusLabelPage.Text = Value.ToString();
        }

        #endregion

        #region Ereignismethoden

        #region Events

        /// <summary>
        /// Restores the position saved by FormPosSave in FormClosing.
        /// </summary>
        private void FyiReportForm_Shown(object sender, EventArgs e)
        {
            // Design-Modus?
            if (this.Designtime)
                return;

            // Fensterposition setzen
            Framework.Persistence.FormPosRestore(this, Framework.Persistence.FormResizeMode.MoveOnly);
        }

        private void FyiReportForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Design-Modus?
            if (this.Designtime)
                return;

            // Escape, the Beenden menu item, its Alt+F4 shortcut and the toolbar exit button all
            // end in Close, so this one save covers each of them.
            Framework.Persistence.FormPosSave(this);
        }

        /// <summary>
        /// The form sees these keys before the focused viewer because InitializeComponent sets
        /// KeyPreview; SuppressKeyPress then keeps a handled key from also reaching that control.
        /// </summary>
        private void FyiReportForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Design-Modus?
            if (this.Designtime)
                return;

            // Key combinations pass through, which leaves Alt+F4 and other shortcuts to the menu.
            if (e.Alt || e.Control || e.Shift)
                return;

            // Keys not listed here fall through untouched to the focused control.
            switch (e.KeyCode)
            {
                case Keys.Escape: this.Close(); e.SuppressKeyPress = true; break;
                // Both the main keyboard key and the number pad key are handled.
                case Keys.OemMinus:
                case Keys.Subtract: this.report_viewer.ZoomOut(); e.SuppressKeyPress = true; break;
                case Keys.Oemplus:
                case Keys.Add: this.report_viewer.ZoomIn(); e.SuppressKeyPress = true; break;
                case Keys.PageUp: this.report_viewer.PreviousPage(); e.SuppressKeyPress = true; break;
                case Keys.PageDown: this.report_viewer.NextPage(); e.SuppressKeyPress = true; break;
                // Page clamps 0 up to page 1.
                case Keys.Home: this.report_viewer.Page(0); e.SuppressKeyPress = true; break;
                // Count is also the last page number, since pages start at 1.
                case Keys.End: this.report_viewer.Page(this.report_viewer.Count); e.SuppressKeyPress = true; break;
            }
        }

        /// <summary>
        /// Bound both to the menu item with its F8 shortcut and to the toolbar print button.
        /// </summary>
        private void MenuFilePrint_Click(object sender, EventArgs e)
        {
            // With no printer name, Print asks the user through the print dialog.
            this.report_viewer.Print(this, null);
        }

        private void MenuFileExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void MenuEditZoomIn_Click(object sender, EventArgs e)
        {
            this.report_viewer.ZoomIn();
        }

        private void MenuEditZoomOut_Click(object sender, EventArgs e)
        {
            this.report_viewer.ZoomOut();
        }

        private void MenuEditPreviousPage_Click(object sender, EventArgs e)
        {
            this.report_viewer.PreviousPage();
        }

        private void MenuEditNextPage_Click(object sender, EventArgs e)
        {
            this.report_viewer.NextPage();
        }

        #endregion Events

        #endregion Ereignismethoden

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout that creates every control, wires menu and toolbar items to
        /// shared handlers and sets KeyPreview, which the key handling depends on; the viewer is
        /// anchored on all four sides so it resizes with the form.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FyiReportForm));
            this.serviceController1 = new System.ServiceProcess.ServiceController();
            this.MainMenu = new MenuStrip();
            this.MenuFile = new ToolStripMenuItem();
            this.MenuFilePrint = new ToolStripMenuItem();
            this.MenuFileExit = new ToolStripMenuItem();
            this.MenuEdit = new ToolStripMenuItem();
            this.MenuEditZoomIn = new ToolStripMenuItem();
            this.MenuEditZoomOut = new ToolStripMenuItem();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.MenuEditPreviousPage = new ToolStripMenuItem();
            this.MenuEditNextPage = new ToolStripMenuItem();
            this.Tool = new ToolStrip();
            this.ToolExit = new ToolStripButton();
            this.ToolPrint = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.ToolZoomIn = new ToolStripButton();
            this.ToolZoomOut = new ToolStripButton();
            this.ToolPreviousPage = new ToolStripButton();
            this.ToolNextPage = new ToolStripButton();
            this.Status = new StatusStrip();
            this.StatusLabelPageText = new ToolStripStatusLabel();
            this.StatusLabelPage = new ToolStripStatusLabel();
            this.report_viewer = new FyiReportViewer();
            this.MainMenu.SuspendLayout();
            this.Tool.SuspendLayout();
            this.Status.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainMenu
            // 
            this.MainMenu.Items.AddRange(new ToolStripItem[] { this.MenuFile, this.MenuEdit });
            this.MainMenu.Location = new System.Drawing.Point(0, 0);
            this.MainMenu.Name = "MainMenu";
            this.MainMenu.Size = new System.Drawing.Size(650, 24);
            this.MainMenu.TabIndex = 1;
            // 
            // MenuFile
            // 
            this.MenuFile.DropDownItems.AddRange(new ToolStripItem[] { this.MenuFilePrint, this.MenuFileExit });
            this.MenuFile.Name = "MenuFile";
            this.MenuFile.Size = new System.Drawing.Size(46, 20);
            this.MenuFile.Text = "&Datei";
            // 
            // MenuFilePrint
            // 
            this.MenuFilePrint.Image = (System.Drawing.Image)resources.GetObject("MenuFilePrint.Image");
            this.MenuFilePrint.Name = "MenuFilePrint";
            this.MenuFilePrint.ShortcutKeys = Keys.F8;
            this.MenuFilePrint.Size = new System.Drawing.Size(162, 22);
            this.MenuFilePrint.Text = "&Drucken";
            this.MenuFilePrint.Click += new EventHandler(this.MenuFilePrint_Click);
            // 
            // MenuFileExit
            // 
            this.MenuFileExit.Image = (System.Drawing.Image)resources.GetObject("MenuFileExit.Image");
            this.MenuFileExit.Name = "MenuFileExit";
            this.MenuFileExit.ShortcutKeys = Keys.Alt | Keys.F4;
            this.MenuFileExit.Size = new System.Drawing.Size(162, 22);
            this.MenuFileExit.Text = "&Beenden";
            this.MenuFileExit.Click += new EventHandler(this.MenuFileExit_Click);
            // 
            // MenuEdit
            // 
            this.MenuEdit.DropDownItems.AddRange(new ToolStripItem[] { this.MenuEditZoomIn, this.MenuEditZoomOut, this.toolStripSeparator5, this.MenuEditPreviousPage, this.MenuEditNextPage });
            this.MenuEdit.Name = "MenuEdit";
            this.MenuEdit.Size = new System.Drawing.Size(59, 20);
            this.MenuEdit.Text = "&Ansicht";
            // 
            // MenuEditZoomIn
            // 
            this.MenuEditZoomIn.Image = (System.Drawing.Image)resources.GetObject("MenuEditZoomIn.Image");
            this.MenuEditZoomIn.Name = "MenuEditZoomIn";
            this.MenuEditZoomIn.ShortcutKeyDisplayString = "+";
            this.MenuEditZoomIn.Size = new System.Drawing.Size(209, 22);
            this.MenuEditZoomIn.Text = "&Größer";
            this.MenuEditZoomIn.Click += new EventHandler(this.MenuEditZoomIn_Click);
            // 
            // MenuEditZoomOut
            // 
            this.MenuEditZoomOut.Image = (System.Drawing.Image)resources.GetObject("MenuEditZoomOut.Image");
            this.MenuEditZoomOut.Name = "MenuEditZoomOut";
            this.MenuEditZoomOut.ShortcutKeyDisplayString = "-";
            this.MenuEditZoomOut.Size = new System.Drawing.Size(209, 22);
            this.MenuEditZoomOut.Text = "&Kleiner";
            this.MenuEditZoomOut.Click += new EventHandler(this.MenuEditZoomOut_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(206, 6);
            // 
            // MenuEditPreviousPage
            // 
            this.MenuEditPreviousPage.Image = (System.Drawing.Image)resources.GetObject("MenuEditPreviousPage.Image");
            this.MenuEditPreviousPage.Name = "MenuEditPreviousPage";
            this.MenuEditPreviousPage.ShortcutKeyDisplayString = "Bild hoch";
            this.MenuEditPreviousPage.Size = new System.Drawing.Size(209, 22);
            this.MenuEditPreviousPage.Text = "Seite &zurück";
            this.MenuEditPreviousPage.Click += new EventHandler(this.MenuEditPreviousPage_Click);
            // 
            // MenuEditNextPage
            // 
            this.MenuEditNextPage.Image = (System.Drawing.Image)resources.GetObject("MenuEditNextPage.Image");
            this.MenuEditNextPage.Name = "MenuEditNextPage";
            this.MenuEditNextPage.ShortcutKeyDisplayString = "Bild runter";
            this.MenuEditNextPage.Size = new System.Drawing.Size(209, 22);
            this.MenuEditNextPage.Text = "Seite &vorwärts";
            this.MenuEditNextPage.Click += new EventHandler(this.MenuEditNextPage_Click);
            // 
            // Tool
            // 
            this.Tool.Items.AddRange(new ToolStripItem[] { this.ToolExit, this.ToolPrint, this.toolStripSeparator1, this.ToolZoomIn, this.ToolZoomOut, this.ToolPreviousPage, this.ToolNextPage });
            this.Tool.Location = new System.Drawing.Point(0, 24);
            this.Tool.Name = "Tool";
            this.Tool.Size = new System.Drawing.Size(650, 25);
            this.Tool.TabIndex = 2;
            this.Tool.Text = "toolStrip1";
            // 
            // ToolExit
            // 
            this.ToolExit.Image = (System.Drawing.Image)resources.GetObject("ToolExit.Image");
            this.ToolExit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolExit.Name = "ToolExit";
            this.ToolExit.Size = new System.Drawing.Size(100, 22);
            this.ToolExit.Text = "Esc-Schließen";
            this.ToolExit.Click += new EventHandler(this.MenuFileExit_Click);
            // 
            // ToolPrint
            // 
            this.ToolPrint.Image = (System.Drawing.Image)resources.GetObject("ToolPrint.Image");
            this.ToolPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolPrint.Name = "ToolPrint";
            this.ToolPrint.Size = new System.Drawing.Size(88, 22);
            this.ToolPrint.Text = "F8-Drucken";
            this.ToolPrint.Click += new EventHandler(this.MenuFilePrint_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // ToolZoomIn
            // 
            this.ToolZoomIn.Image = (System.Drawing.Image)resources.GetObject("ToolZoomIn.Image");
            this.ToolZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolZoomIn.Name = "ToolZoomIn";
            this.ToolZoomIn.Size = new System.Drawing.Size(79, 22);
            this.ToolZoomIn.Text = "+ -Größer";
            this.ToolZoomIn.Click += new EventHandler(this.MenuEditZoomIn_Click);
            // 
            // ToolZoomOut
            // 
            this.ToolZoomOut.Image = (System.Drawing.Image)resources.GetObject("ToolZoomOut.Image");
            this.ToolZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolZoomOut.Name = "ToolZoomOut";
            this.ToolZoomOut.Size = new System.Drawing.Size(76, 22);
            this.ToolZoomOut.Text = "- -Kleiner";
            this.ToolZoomOut.Click += new EventHandler(this.MenuEditZoomOut_Click);
            // 
            // ToolPreviousPage
            // 
            this.ToolPreviousPage.Image = (System.Drawing.Image)resources.GetObject("ToolPreviousPage.Image");
            this.ToolPreviousPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolPreviousPage.Name = "ToolPreviousPage";
            this.ToolPreviousPage.Size = new System.Drawing.Size(145, 22);
            this.ToolPreviousPage.Text = "Bild hoch-Seite zurück";
            this.ToolPreviousPage.Click += new EventHandler(this.MenuEditPreviousPage_Click);
            // 
            // ToolNextPage
            // 
            this.ToolNextPage.Image = (System.Drawing.Image)resources.GetObject("ToolNextPage.Image");
            this.ToolNextPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolNextPage.Name = "ToolNextPage";
            this.ToolNextPage.Size = new System.Drawing.Size(160, 20);
            this.ToolNextPage.Text = "Bild runter-Seite vorwärts";
            this.ToolNextPage.Click += new EventHandler(this.MenuEditNextPage_Click);
            // 
            // Status
            // 
            this.Status.Items.AddRange(new ToolStripItem[] { this.StatusLabelPageText, this.StatusLabelPage });
            this.Status.Location = new System.Drawing.Point(0, 381);
            this.Status.Name = "Status";
            this.Status.Size = new System.Drawing.Size(650, 22);
            this.Status.TabIndex = 3;
            this.Status.Text = "statusStrip1";
            // 
            // StatusLabelPageText
            // 
            this.StatusLabelPageText.Name = "StatusLabelPageText";
            this.StatusLabelPageText.Size = new System.Drawing.Size(35, 17);
            this.StatusLabelPageText.Text = "Seite:";
            // 
            // StatusLabelPage
            // 
            this.StatusLabelPage.Name = "StatusLabelPage";
            this.StatusLabelPage.Size = new System.Drawing.Size(17, 17);
            this.StatusLabelPage.Text = "--";
            // 
            // report_viewer
            // 
            this.report_viewer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.report_viewer.Location = new System.Drawing.Point(0, 12);
            this.report_viewer.Name = "report_viewer";
            this.report_viewer.ReportPathFilename = null;
            this.report_viewer.Size = new System.Drawing.Size(650, 366);
            this.report_viewer.SQLitePathFilename = null;
            this.report_viewer.TabIndex = 0;
            this.report_viewer.PageChanged += new Action<int>(this.report_viewer_PageChanged);
            // 
            // FyiReportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(650, 403);
            this.Controls.Add(this.Status);
            this.Controls.Add(this.Tool);
            this.Controls.Add(this.MainMenu);
            this.Controls.Add(this.report_viewer);
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(666, 442);
            this.Name = "FyiReportForm";
            this.FormClosing += new FormClosingEventHandler(this.FyiReportForm_FormClosing);
            this.Shown += new EventHandler(this.FyiReportForm_Shown);
            ((Control)this).KeyDown += new KeyEventHandler(this.FyiReportForm_KeyDown);
            this.MainMenu.ResumeLayout(false);
            this.MainMenu.PerformLayout();
            this.Tool.ResumeLayout(false);
            this.Tool.PerformLayout();
            this.Status.ResumeLayout(false);
            this.Status.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
