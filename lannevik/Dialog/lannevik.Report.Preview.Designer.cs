namespace lannevik.Dialog
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    partial class Preview
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.selectionList1       = new lannevik.Actuator.SelectionList();
            this.MenuStrip            = new System.Windows.Forms.MenuStrip();
            this.MenuFile             = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuFilePrint        = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1  = new System.Windows.Forms.ToolStripSeparator();
            this.MenuFileExit         = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuEdit             = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuEditZoomIn       = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuEditZoomOut      = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5  = new System.Windows.Forms.ToolStripSeparator();
            this.MenuEditPreviousPage = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuEditNextPage     = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1         = new System.Windows.Forms.StatusStrip();
            this.Tool                 = new System.Windows.Forms.ToolStrip();
            this.ToolFileExit         = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2  = new System.Windows.Forms.ToolStripSeparator();
            this.ToolFilePrint        = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3  = new System.Windows.Forms.ToolStripSeparator();
            this.ToolEditZoomIn       = new System.Windows.Forms.ToolStripButton();
            this.ToolEditZoomOut      = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4  = new System.Windows.Forms.ToolStripSeparator();
            this.ToolEditPreviousPage = new System.Windows.Forms.ToolStripButton();
            this.ToolEditNextPage     = new System.Windows.Forms.ToolStripButton();
            this.printPreviewControl  = new lannevik.Actuator.PrintPreviewControl();
            this.MenuStrip.SuspendLayout();
            this.Tool.SuspendLayout();
            this.SuspendLayout();
            // 
            // selectionList1
            // 
            this.selectionList1.FullRowSelect = true;
            this.selectionList1.LanguagePrefix = "";
            this.selectionList1.Location = new System.Drawing.Point(22, 63);
            this.selectionList1.Name = "selectionList1";
            this.selectionList1.Selected = -1;
            this.selectionList1.Size = new System.Drawing.Size(496, 65);
            this.selectionList1.TabIndex = 0;
            this.selectionList1.View = System.Windows.Forms.View.Details;
            // 
            // MenuStrip
            // 
            this.MenuStrip.Items.AddRange(new ToolStripItem[] {
            this.MenuFile,
            this.MenuEdit});
            this.MenuStrip.Location = new System.Drawing.Point(0, 0);
            this.MenuStrip.Name = "MenuStrip";
            this.MenuStrip.Size = new System.Drawing.Size(740, 24);
            this.MenuStrip.TabIndex = 1;
            this.MenuStrip.Text = "menuStrip1";
            // 
            // MenuFile
            // 
            this.MenuFile.DropDownItems.AddRange(new ToolStripItem[] {
            this.MenuFilePrint,
            this.toolStripSeparator1,
            this.MenuFileExit});
            this.MenuFile.Name = "MenuFile";
            this.MenuFile.Size = new System.Drawing.Size(46, 20);
            this.MenuFile.Text = "&Datei";
            // 
            // MenuFilePrint
            // 
            this.MenuFilePrint.Image = global::lannevik.Export.Report.Properties.Resources.printer;
            this.MenuFilePrint.Name = "MenuFilePrint";
            this.MenuFilePrint.ShortcutKeys = ((Keys)((Keys.Control | Keys.P)));
            this.MenuFilePrint.Size = new System.Drawing.Size(167, 22);
            this.MenuFilePrint.Text = "&Drucken";
            this.MenuFilePrint.Click += new System.EventHandler(this.MenuFilePrint_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(164, 6);
            // 
            // MenuFileExit
            // 
            this.MenuFileExit.Image = global::lannevik.Export.Report.Properties.Resources.onoff;
            this.MenuFileExit.Name = "MenuFileExit";
            this.MenuFileExit.ShortcutKeyDisplayString = "Alt+F4";
            this.MenuFileExit.Size = new System.Drawing.Size(167, 22);
            this.MenuFileExit.Text = "&Schließen";
            this.MenuFileExit.Click += new System.EventHandler(this.MenuEditExit_Click);
            // 
            // MenuEdit
            // 
            this.MenuEdit.DropDownItems.AddRange(new ToolStripItem[] {
            this.MenuEditZoomIn,
            this.MenuEditZoomOut,
            this.toolStripSeparator5,
            this.MenuEditPreviousPage,
            this.MenuEditNextPage});
            this.MenuEdit.Name = "MenuEdit";
            this.MenuEdit.Size = new System.Drawing.Size(59, 20);
            this.MenuEdit.Text = "&Ansicht";
            // 
            // MenuEditZoomIn
            // 
            this.MenuEditZoomIn.Image = global::lannevik.Export.Report.Properties.Resources.zoom_in;
            this.MenuEditZoomIn.Name = "MenuEditZoomIn";
            this.MenuEditZoomIn.ShortcutKeyDisplayString = "+";
            this.MenuEditZoomIn.Size = new System.Drawing.Size(147, 22);
            this.MenuEditZoomIn.Text = "&Größer";
            this.MenuEditZoomIn.Click += new System.EventHandler(this.MenuEditZoomIn_Click);
            // 
            // MenuEditZoomOut
            // 
            this.MenuEditZoomOut.Image = global::lannevik.Export.Report.Properties.Resources.zoom_out;
            this.MenuEditZoomOut.Name = "MenuEditZoomOut";
            this.MenuEditZoomOut.ShortcutKeyDisplayString = "-";
            this.MenuEditZoomOut.Size = new System.Drawing.Size(147, 22);
            this.MenuEditZoomOut.Text = "&Kleiner";
            this.MenuEditZoomOut.Click += new System.EventHandler(this.MenuEditZoomOut_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(144, 6);
            // 
            // MenuEditPreviousPage
            // 
            this.MenuEditPreviousPage.Image = global::lannevik.Export.Report.Properties.Resources.page_red;
            this.MenuEditPreviousPage.Name = "MenuEditPreviousPage";
            this.MenuEditPreviousPage.Size = new System.Drawing.Size(147, 22);
            this.MenuEditPreviousPage.Text = "Seite &zurück";
            this.MenuEditPreviousPage.Click += new System.EventHandler(this.MenuEditPreviousPage_Click);
            // 
            // MenuEditNextPage
            // 
            this.MenuEditNextPage.Image = global::lannevik.Export.Report.Properties.Resources.page_green;
            this.MenuEditNextPage.Name = "MenuEditNextPage";
            this.MenuEditNextPage.Size = new System.Drawing.Size(147, 22);
            this.MenuEditNextPage.Text = "Seite &vorwärts";
            this.MenuEditNextPage.Click += new System.EventHandler(this.MenuEditNextPage_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Location = new System.Drawing.Point(0, 399);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(740, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // Tool
            // 
            this.Tool.Items.AddRange(new ToolStripItem[] {
            this.ToolFileExit,
            this.toolStripSeparator2,
            this.ToolFilePrint,
            this.toolStripSeparator3,
            this.ToolEditZoomIn,
            this.ToolEditZoomOut,
            this.toolStripSeparator4,
            this.ToolEditPreviousPage,
            this.ToolEditNextPage});
            this.Tool.Location = new System.Drawing.Point(0, 24);
            this.Tool.Name = "Tool";
            this.Tool.Size = new System.Drawing.Size(740, 25);
            this.Tool.TabIndex = 3;
            // 
            // ToolFileExit
            // 
            this.ToolFileExit.Image = global::lannevik.Export.Report.Properties.Resources.onoff;
            this.ToolFileExit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolFileExit.Name = "ToolFileExit";
            this.ToolFileExit.Size = new System.Drawing.Size(100, 22);
            this.ToolFileExit.Text = "Esc-Schließen";
            this.ToolFileExit.Click += new System.EventHandler(this.MenuEditExit_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // ToolFilePrint
            // 
            this.ToolFilePrint.Image = global::lannevik.Export.Report.Properties.Resources.printer;
            this.ToolFilePrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolFilePrint.Name = "ToolFilePrint";
            this.ToolFilePrint.Size = new System.Drawing.Size(88, 22);
            this.ToolFilePrint.Text = "F8-Drucken";
            this.ToolFilePrint.Click += new System.EventHandler(this.MenuFilePrint_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // ToolEditZoomIn
            // 
            this.ToolEditZoomIn.Image = global::lannevik.Export.Report.Properties.Resources.zoom_in;
            this.ToolEditZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolEditZoomIn.Name = "ToolEditZoomIn";
            this.ToolEditZoomIn.Size = new System.Drawing.Size(79, 22);
            this.ToolEditZoomIn.Text = "+ -Größer";
            this.ToolEditZoomIn.Click += new System.EventHandler(this.MenuEditZoomIn_Click);
            // 
            // ToolEditZoomOut
            // 
            this.ToolEditZoomOut.Image = global::lannevik.Export.Report.Properties.Resources.zoom_out;
            this.ToolEditZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolEditZoomOut.Name = "ToolEditZoomOut";
            this.ToolEditZoomOut.Size = new System.Drawing.Size(76, 22);
            this.ToolEditZoomOut.Text = "- -Kleiner";
            this.ToolEditZoomOut.Click += new System.EventHandler(this.MenuEditZoomOut_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // ToolEditPreviousPage
            // 
            this.ToolEditPreviousPage.Image = global::lannevik.Export.Report.Properties.Resources.page_red;
            this.ToolEditPreviousPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolEditPreviousPage.Name = "ToolEditPreviousPage";
            this.ToolEditPreviousPage.Size = new System.Drawing.Size(145, 22);
            this.ToolEditPreviousPage.Text = "Bild hoch-Seite zurück";
            this.ToolEditPreviousPage.Click += new System.EventHandler(this.MenuEditPreviousPage_Click);
            // 
            // ToolEditNextPage
            // 
            this.ToolEditNextPage.Image = global::lannevik.Export.Report.Properties.Resources.page_green;
            this.ToolEditNextPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolEditNextPage.Name = "ToolEditNextPage";
            this.ToolEditNextPage.Size = new System.Drawing.Size(160, 22);
            this.ToolEditNextPage.Text = "Bild runter-Seite vorwärts";
            this.ToolEditNextPage.Click += new System.EventHandler(this.MenuEditNextPage_Click);
            // 
            // printPreviewControl
            // 
            this.printPreviewControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.printPreviewControl.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.printPreviewControl.ForeColor = Color.White;
            this.printPreviewControl.Location = new System.Drawing.Point(2, 52);
            this.printPreviewControl.Name = "printPreviewControl";
            this.printPreviewControl.Size = new System.Drawing.Size(738, 348);
            this.printPreviewControl.TabIndex = 4;
            this.printPreviewControl.PreviewKeyDown += new PreviewKeyDownEventHandler(this.Preview_PreviewKeyDown);
            this.printPreviewControl.Resize += new System.EventHandler(this.printPreviewControl_Resize);
            // 
            // Preview
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(740, 421);
            this.Controls.Add(this.Tool);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.MenuStrip);
            this.Controls.Add(this.printPreviewControl);
            this.KeyPreview = true;
            this.MainMenuStrip = this.MenuStrip;
            this.MinimizeBox = false;
            this.Name = "Preview";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Voransicht";
            this.FormClosing += new FormClosingEventHandler(this.Preview_FormClosing);
            this.Load += new System.EventHandler(this.Preview_Load);
            this.Shown += new System.EventHandler(this.Preview_Shown);
            this.MenuStrip.ResumeLayout(false);
            this.MenuStrip.PerformLayout();
            this.Tool.ResumeLayout(false);
            this.Tool.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private lannevik.Actuator.SelectionList selectionList1;
        private MenuStrip MenuStrip;
        private StatusStrip statusStrip1;
        private ToolStrip Tool;
        private ToolStripMenuItem MenuFile;
        private ToolStripMenuItem MenuFilePrint;
        private ToolStripMenuItem MenuFileExit;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton ToolFileExit;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton ToolFilePrint;
        private ToolStripMenuItem MenuEdit;
        private ToolStripMenuItem MenuEditZoomIn;
        private ToolStripMenuItem MenuEditZoomOut;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton ToolEditZoomIn;
        private ToolStripButton ToolEditZoomOut;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton ToolEditPreviousPage;
        private ToolStripButton ToolEditNextPage;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem MenuEditPreviousPage;
        private ToolStripMenuItem MenuEditNextPage;
        private lannevik.Actuator.PrintPreviewControl printPreviewControl;
    }
}
