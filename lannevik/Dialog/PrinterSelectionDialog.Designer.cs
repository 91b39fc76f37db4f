// PrinterSelectionDialog.Designer.cs
namespace lannevik.Dialog
    {
    using System.Drawing;
    using System.Windows.Forms;
    using lannevik.Actuator;
    using lannevik.Actuator.Dialog;
    using lannevik.IO.Filesystem;
    using lannevik.Universal;

    partial class PrinterSelectionDialog
        {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
            {
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
            {
            PrinterSetting setting = new PrinterSetting();
            this.selectorGroupBox_OutputType = new lannevik.Dialog.PrinterSelectionDialog.OptionsGroupBox();
            this.label_PdfToolPathFilename = new System.Windows.Forms.Label();
            this.label_PdfOutputPath = new System.Windows.Forms.Label();
            fileSelection_PdfToolPathFilename = new lannevik.Actuator.Dialog.FileOpenSelectionBox();
            folderSelection_PdfOutputPath = new lannevik.Actuator.Dialog.FolderSelection();
            printerSelector_PreselectedPrinter = new lannevik.Actuator.PrinterSelector();
            selectorButton_PreselectedPrinter = new lannevik.Actuator.SelectorButton();
            selectorButton_PrintingDialog = new lannevik.Actuator.SelectorButton();
            selectorButton_DefaultPrinter = new lannevik.Actuator.SelectorButton();
            selectorButton_Pdf = new lannevik.Actuator.SelectorButton();
            selectorButton_Preview = new lannevik.Actuator.SelectorButton();
            okCancel = new lannevik.Actuator.OkCancel();

            this.selectorGroupBox_OutputType.SuspendLayout();
            this.SuspendLayout();
            // 
            // selectorGroupBox_OutputType
            // 
            this.selectorGroupBox_OutputType.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right)));
            this.selectorGroupBox_OutputType.Controls.Add(this.label_PdfToolPathFilename);
            this.selectorGroupBox_OutputType.Controls.Add(this.label_PdfOutputPath);
            this.selectorGroupBox_OutputType.Controls.Add(fileSelection_PdfToolPathFilename);
            this.selectorGroupBox_OutputType.Controls.Add(folderSelection_PdfOutputPath);
            this.selectorGroupBox_OutputType.Controls.Add(printerSelector_PreselectedPrinter);
            this.selectorGroupBox_OutputType.Controls.Add(selectorButton_PreselectedPrinter);
            this.selectorGroupBox_OutputType.Controls.Add(selectorButton_PrintingDialog);
            this.selectorGroupBox_OutputType.Controls.Add(selectorButton_DefaultPrinter);
            this.selectorGroupBox_OutputType.Controls.Add(selectorButton_Pdf);
            this.selectorGroupBox_OutputType.Controls.Add(selectorButton_Preview);
            this.selectorGroupBox_OutputType.Location = new System.Drawing.Point(12, 13);
            this.selectorGroupBox_OutputType.Name = "selectorGroupBox_OutputType";
            this.selectorGroupBox_OutputType.Size = new System.Drawing.Size(428, 246);
            this.selectorGroupBox_OutputType.TabIndex = 0;
            this.selectorGroupBox_OutputType.TabStop = false;
            this.selectorGroupBox_OutputType.Text = "Selection";
            this.selectorGroupBox_OutputType.Value = PrintingOutputType.Preview;
            // 
            // label_PdfToolPathFilename
            // 
            this.label_PdfToolPathFilename.AutoSize = true;
            this.label_PdfToolPathFilename.Location = new System.Drawing.Point(24, 111);
            this.label_PdfToolPathFilename.Name = "label_PdfToolPathFilename";
            this.label_PdfToolPathFilename.Size = new System.Drawing.Size(143, 17);
            this.label_PdfToolPathFilename.TabIndex = 4;
            this.label_PdfToolPathFilename.Text = "PdfToolPathFilename";
            // 
            // label_PdfOutputPath
            // 
            this.label_PdfOutputPath.AutoSize = true;
            this.label_PdfOutputPath.Location = new System.Drawing.Point(24, 80);
            this.label_PdfOutputPath.Name = "label_PdfOutputPath";
            this.label_PdfOutputPath.Size = new System.Drawing.Size(101, 17);
            this.label_PdfOutputPath.TabIndex = 2;
            this.label_PdfOutputPath.Text = "PdfOutputPath";
            // 
            // fileSelection_PdfToolPathFilename
            // 
            fileSelection_PdfToolPathFilename.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            fileSelection_PdfToolPathFilename.Location = new System.Drawing.Point(168, 111);
            fileSelection_PdfToolPathFilename.UsageMode = FileFolderUsageMode.OpenFile;
            fileSelection_PdfToolPathFilename.Name = "fileSelection_PdfToolPathFilename";
            fileSelection_PdfToolPathFilename.Size = new System.Drawing.Size(253, 22);
            fileSelection_PdfToolPathFilename.TabIndex = 5;
            fileSelection_PdfToolPathFilename.Value = "";
            // 
            // folderSelection_PdfOutputPath
            // 
            folderSelection_PdfOutputPath.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            folderSelection_PdfOutputPath.Location = new System.Drawing.Point(168, 78);
            folderSelection_PdfOutputPath.UsageMode = FileFolderUsageMode.FolderSelection;
            folderSelection_PdfOutputPath.Name = "folderSelection_PdfOutputPath";
            folderSelection_PdfOutputPath.Size = new System.Drawing.Size(253, 22);
            folderSelection_PdfOutputPath.TabIndex = 3;
            folderSelection_PdfOutputPath.Value = "";
            // 
            // printerSelector_PreselectedPrinter
            // 
            printerSelector_PreselectedPrinter.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            printerSelector_PreselectedPrinter.Location = new System.Drawing.Point(18, 192);
            printerSelector_PreselectedPrinter.Name = "printerSelector_PreselectedPrinter";
            printerSelector_PreselectedPrinter.Size = new System.Drawing.Size(403, 30);
            printerSelector_PreselectedPrinter.TabIndex = 8;
            printerSelector_PreselectedPrinter.Value = setting;
            printerSelector_PreselectedPrinter.ValueChanged += new System.EventHandler(this.printerSelector_PreselectedPrinter_ValueChanged);
            // 
            // selectorButton_PreselectedPrinter
            // 
            selectorButton_PreselectedPrinter.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            selectorButton_PreselectedPrinter.Location = new System.Drawing.Point(6, 168);
            selectorButton_PreselectedPrinter.Name = "selectorButton_PreselectedPrinter";
            selectorButton_PreselectedPrinter.Size = new System.Drawing.Size(416, 21);
            selectorButton_PreselectedPrinter.TabIndex = 7;
            selectorButton_PreselectedPrinter.Text = "Preselected";
            // 
            // selectorButton_PrintingDialog
            // 
            selectorButton_PrintingDialog.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            selectorButton_PrintingDialog.Location = new System.Drawing.Point(6, 220);
            selectorButton_PrintingDialog.Name = "selectorButton_PrintingDialog";
            selectorButton_PrintingDialog.Size = new System.Drawing.Size(415, 21);
            selectorButton_PrintingDialog.TabIndex = 9;
            selectorButton_PrintingDialog.Text = "Dialog";
            // 
            // selectorButton_DefaultPrinter
            // 
            selectorButton_DefaultPrinter.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            selectorButton_DefaultPrinter.Location = new System.Drawing.Point(6, 141);
            selectorButton_DefaultPrinter.Name = "selectorButton_DefaultPrinter";
            selectorButton_DefaultPrinter.Size = new System.Drawing.Size(416, 21);
            selectorButton_DefaultPrinter.TabIndex = 6;
            selectorButton_DefaultPrinter.Text = "DefaultPrinter";
            // 
            // selectorButton_Pdf
            // 
            selectorButton_Pdf.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            selectorButton_Pdf.Location = new System.Drawing.Point(6, 50);
            selectorButton_Pdf.Name = "selectorButton_Pdf";
            selectorButton_Pdf.Size = new System.Drawing.Size(416, 21);
            selectorButton_Pdf.TabIndex = 1;
            selectorButton_Pdf.Text = "Pdf";
            // 
            // selectorButton_Preview
            // 
            selectorButton_Preview.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            selectorButton_Preview.Location = new System.Drawing.Point(6, 23);
            selectorButton_Preview.Name = "selectorButton_Preview";
            selectorButton_Preview.Size = new System.Drawing.Size(416, 21);
            selectorButton_Preview.TabIndex = 0;
            selectorButton_Preview.Text = "Preview";
            // 
            // okCancel
            // 
            this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.OkCancel;
            this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.All;
            this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okCancel.Location = new System.Drawing.Point(0, 265);
            this.okCancel.Name = "okCancel";
            this.okCancel.Size = new System.Drawing.Size(452, 22);
            this.okCancel.TabIndex = 1;
            // 
            // PrinterSelectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(452, 287);
            this.Controls.Add(this.selectorGroupBox_OutputType);
            this.Controls.Add(this.okCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "PrinterSelectionDialog";
            this.Text = "PrinterSelectionDialog";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PrinterSelectionDialog_FormClosing);
            this.Load += new System.EventHandler(this.PrinterSelectionDialog_Load);
            this.Shown += new System.EventHandler(this.PrinterSelectionDialog_Shown);
            this.selectorGroupBox_OutputType.ResumeLayout(false);
            this.selectorGroupBox_OutputType.PerformLayout();
            this.ResumeLayout(false);
            }
        #endregion

        private lannevik.Actuator.OkCancel okCancel;
        private OptionsGroupBox selectorGroupBox_OutputType;
        private SelectorButton selectorButton_PrintingDialog;
        private SelectorButton selectorButton_DefaultPrinter;
        private SelectorButton selectorButton_Pdf;
        private SelectorButton selectorButton_Preview;
        private SelectorButton selectorButton_PreselectedPrinter;
        private PrinterSelector printerSelector_PreselectedPrinter;
        private Label label_PdfToolPathFilename;
        private Label label_PdfOutputPath;
        private lannevik.Actuator.Dialog.FileOpenSelectionBox fileSelection_PdfToolPathFilename;
        private lannevik.Actuator.Dialog.FolderSelection folderSelection_PdfOutputPath;
        }
    }
