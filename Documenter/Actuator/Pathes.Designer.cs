using System;
using System.Drawing;
using System.Windows.Forms;

namespace Documenter.Actuator
{
    public partial class Pathes 
    {
        #region Variables
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label_ChmPath;
        private System.Windows.Forms.Label label_TexPath;
        private System.Windows.Forms.Label label_PdfPath;
        private System.Windows.Forms.Label label_CHMDescription;
        private System.Windows.Forms.Label label_TexDescription;
        private System.Windows.Forms.Label label_PdfDescription;

        private lannevik.Actuator.Dialog.FileFolderSelection PathFilename_HHW;
        private lannevik.Actuator.Dialog.FileFolderSelection PathFilename_TEX;
        private lannevik.Actuator.Dialog.FileFolderSelection PathFilename_PdfViewer;

        private lannevik.Actuator.Dialog.FileFolderSelection PathFilename_RTF;
        private System.Windows.Forms.Label label_RtfDescription;
        private System.Windows.Forms.Label label_RtfPath;
        private lannevik.Actuator.IconButton iconButton_HtmlWorkshop;
        private lannevik.Actuator.IconButton iconButton_Xetex;
        #endregion


        #region Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.label_ChmPath = new System.Windows.Forms.Label();
            this.label_TexPath = new System.Windows.Forms.Label();
            this.label_PdfPath = new System.Windows.Forms.Label();
            this.label_CHMDescription = new System.Windows.Forms.Label();
            this.label_TexDescription = new System.Windows.Forms.Label();
            this.label_PdfDescription = new System.Windows.Forms.Label();
            this.label_RtfDescription = new System.Windows.Forms.Label();
            this.label_RtfPath = new System.Windows.Forms.Label();
            this.iconButton_Xetex = new lannevik.Actuator.IconButton();
            this.iconButton_HtmlWorkshop = new lannevik.Actuator.IconButton();
            this.PathFilename_RTF = new lannevik.Actuator.Dialog.FileFolderSelection();
            this.PathFilename_PdfViewer = new lannevik.Actuator.Dialog.FileFolderSelection();
            this.PathFilename_TEX = new lannevik.Actuator.Dialog.FileFolderSelection();
            this.PathFilename_HHW = new lannevik.Actuator.Dialog.FileFolderSelection();
            this.SuspendLayout();
            // 
            // label_ChmPath
            // 
            this.label_ChmPath.AutoSize = true;
            this.label_ChmPath.Location = new System.Drawing.Point(3, 7);
            this.label_ChmPath.Name = "label_ChmPath";
            this.label_ChmPath.Size = new System.Drawing.Size(77, 13);
            this.label_ChmPath.TabIndex = 0;
            this.label_ChmPath.Text = "&CHM-Compiler:";
            // 
            // label_TexPath
            // 
            this.label_TexPath.AutoSize = true;
            this.label_TexPath.Location = new System.Drawing.Point(3, 59);
            this.label_TexPath.Name = "label_TexPath";
            this.label_TexPath.Size = new System.Drawing.Size(30, 13);
            this.label_TexPath.TabIndex = 4;
            this.label_TexPath.Text = "Te&X:";
            // 
            // label_PdfPath
            // 
            this.label_PdfPath.AutoSize = true;
            this.label_PdfPath.Location = new System.Drawing.Point(3, 111);
            this.label_PdfPath.Name = "label_PdfPath";
            this.label_PdfPath.Size = new System.Drawing.Size(72, 13);
            this.label_PdfPath.TabIndex = 8;
            this.label_PdfPath.Text = "&PDF-Anzeige:";
            // 
            // label_CHMDescription
            // 
            this.label_CHMDescription.AutoSize = true;
            this.label_CHMDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_CHMDescription.Location = new System.Drawing.Point(80, 28);
            this.label_CHMDescription.Name = "label_CHMDescription";
            this.label_CHMDescription.Size = new System.Drawing.Size(183, 13);
            this.label_CHMDescription.TabIndex = 2;
            this.label_CHMDescription.Text = "(hhc.exe - HHHTML Help Workshop)";
            // 
            // label_TexDescription
            // 
            this.label_TexDescription.AutoSize = true;
            this.label_TexDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_TexDescription.Location = new System.Drawing.Point(80, 80);
            this.label_TexDescription.Name = "label_TexDescription";
            this.label_TexDescription.Size = new System.Drawing.Size(155, 13);
            this.label_TexDescription.TabIndex = 6;
            this.label_TexDescription.Text = "(XeLaTeX.exe - Latex, XeTeX )";
            // 
            // label_PdfDescription
            // 
            this.label_PdfDescription.AutoSize = true;
            this.label_PdfDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_PdfDescription.Location = new System.Drawing.Point(80, 132);
            this.label_PdfDescription.Name = "label_PdfDescription";
            this.label_PdfDescription.Size = new System.Drawing.Size(293, 13);
            this.label_PdfDescription.TabIndex = 10;
            this.label_PdfDescription.Text = "(Empfehlung: SumatraPDF - Anzeige aktualsiert automatisch)";
            // 
            // label_RtfDescription
            // 
            this.label_RtfDescription.AutoSize = true;
            this.label_RtfDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_RtfDescription.Location = new System.Drawing.Point(80, 185);
            this.label_RtfDescription.Name = "label_RtfDescription";
            this.label_RtfDescription.Size = new System.Drawing.Size(34, 13);
            this.label_RtfDescription.TabIndex = 13;
            this.label_RtfDescription.Text = "(RTF)";
            // 
            // label_RtfPath
            // 
            this.label_RtfPath.AutoSize = true;
            this.label_RtfPath.Location = new System.Drawing.Point(3, 164);
            this.label_RtfPath.Name = "label_RtfPath";
            this.label_RtfPath.Size = new System.Drawing.Size(28, 13);
            this.label_RtfPath.TabIndex = 11;
            this.label_RtfPath.Text = "RTF";
            // 
            // iconButton_Xetex
            // 
            this.iconButton_Xetex.FlatAppearance.BorderSize = 0;
            this.iconButton_Xetex.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.iconButton_Xetex.Image = global::Documenter.Properties.Resources.disk;
            this.iconButton_Xetex.Location = new System.Drawing.Point(271, 75);
            this.iconButton_Xetex.Name = "iconButton_Xetex";
            this.iconButton_Xetex.Size = new System.Drawing.Size(18, 18);
            this.iconButton_Xetex.TabIndex = 7;
            this.iconButton_Xetex.Text = "iconButton_HtmlWorkshop";
            this.iconButton_Xetex.UseVisualStyleBackColor = true;
            this.iconButton_Xetex.Click += new System.EventHandler(this.iconButton_Xetex_Click);
            // 
            // iconButton_HtmlWorkshop
            // 
            this.iconButton_HtmlWorkshop.FlatAppearance.BorderSize = 0;
            this.iconButton_HtmlWorkshop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.iconButton_HtmlWorkshop.Image = global::Documenter.Properties.Resources.disk;
            this.iconButton_HtmlWorkshop.Location = new System.Drawing.Point(271, 25);
            this.iconButton_HtmlWorkshop.Name = "iconButton_HtmlWorkshop";
            this.iconButton_HtmlWorkshop.Size = new System.Drawing.Size(18, 18);
            this.iconButton_HtmlWorkshop.TabIndex = 3;
            this.iconButton_HtmlWorkshop.UseVisualStyleBackColor = true;
            this.iconButton_HtmlWorkshop.Click += new System.EventHandler(this.iconButton_HtmlWorkshop_Click);
            // 
            // PathFilename_RTF
            // 
            this.PathFilename_RTF.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PathFilename_RTF.BackColor = System.Drawing.SystemColors.Control;
            this.PathFilename_RTF.Location = new System.Drawing.Point(83, 160);
            this.PathFilename_RTF.Mode = lannevik.Dialog.FileFolderSelectionDialog.Modes.File_Open;
            this.PathFilename_RTF.Name = "PathFilename_RTF";
            this.PathFilename_RTF.Size = new System.Drawing.Size(353, 21);
            this.PathFilename_RTF.TabIndex = 12;
            this.PathFilename_RTF.Value = "";
            // 
            // PathFilename_PdfViewer
            // 
            this.PathFilename_PdfViewer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PathFilename_PdfViewer.BackColor = System.Drawing.SystemColors.Control;
            this.PathFilename_PdfViewer.Location = new System.Drawing.Point(83, 107);
            this.PathFilename_PdfViewer.Mode = lannevik.Dialog.FileFolderSelectionDialog.Modes.File_Open;
            this.PathFilename_PdfViewer.Name = "PathFilename_PdfViewer";
            this.PathFilename_PdfViewer.Size = new System.Drawing.Size(353, 21);
            this.PathFilename_PdfViewer.TabIndex = 9;
            this.PathFilename_PdfViewer.Value = "";
            // 
            // PathFilename_TEX
            // 
            this.PathFilename_TEX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PathFilename_TEX.BackColor = System.Drawing.SystemColors.Control;
            this.PathFilename_TEX.Location = new System.Drawing.Point(83, 55);
            this.PathFilename_TEX.Mode = lannevik.Dialog.FileFolderSelectionDialog.Modes.File_Open;
            this.PathFilename_TEX.Name = "PathFilename_TEX";
            this.PathFilename_TEX.Size = new System.Drawing.Size(353, 21);
            this.PathFilename_TEX.TabIndex = 5;
            this.PathFilename_TEX.Value = "";
            // 
            // PathFilename_HHW
            // 
            this.PathFilename_HHW.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PathFilename_HHW.BackColor = System.Drawing.SystemColors.Control;
            this.PathFilename_HHW.Location = new System.Drawing.Point(83, 3);
            this.PathFilename_HHW.Mode = lannevik.Dialog.FileFolderSelectionDialog.Modes.File_Open;
            this.PathFilename_HHW.Name = "PathFilename_HHW";
            this.PathFilename_HHW.Size = new System.Drawing.Size(353, 21);
            this.PathFilename_HHW.TabIndex = 1;
            this.PathFilename_HHW.Value = "";
            // 
            // Pathes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.iconButton_Xetex);
            this.Controls.Add(this.iconButton_HtmlWorkshop);
            this.Controls.Add(this.PathFilename_RTF);
            this.Controls.Add(this.label_RtfDescription);
            this.Controls.Add(this.label_RtfPath);
            this.Controls.Add(this.PathFilename_PdfViewer);
            this.Controls.Add(this.PathFilename_TEX);
            this.Controls.Add(this.PathFilename_HHW);
            this.Controls.Add(this.label_PdfDescription);
            this.Controls.Add(this.label_TexDescription);
            this.Controls.Add(this.label_CHMDescription);
            this.Controls.Add(this.label_PdfPath);
            this.Controls.Add(this.label_TexPath);
            this.Controls.Add(this.label_ChmPath);
            this.Name = "Pathes";
            this.Size = new System.Drawing.Size(436, 235);
            this.Load += new System.EventHandler(this.Pathes_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
