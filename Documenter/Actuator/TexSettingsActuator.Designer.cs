namespace Documenter.Actuator {
    partial class TexSettingsActuator {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Außer Verwendung befindliche Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.label_OutputPath = new System.Windows.Forms.Label();
            this.folderSelection_OutputPath = new lannevik.Actuator.Dialog.FileFolderSelection();
            this.folderSelection_CompilePath = new lannevik.Actuator.Dialog.FileFolderSelection();
            this.label_DataPath = new System.Windows.Forms.Label();
            this.label_Scaling = new System.Windows.Forms.Label();
            this.numericUpDown_FontScaling = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_ImageScaling = new System.Windows.Forms.NumericUpDown();
            this.checkBox_TexTwice = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_FontScaling)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ImageScaling)).BeginInit();
            this.SuspendLayout();
            // 
            // label_OutputPath
            // 
            this.label_OutputPath.AutoSize = true;
            this.label_OutputPath.Location = new System.Drawing.Point(3, 3);
            this.label_OutputPath.Name = "label_OutputPath";
            this.label_OutputPath.Size = new System.Drawing.Size(77, 13);
            this.label_OutputPath.TabIndex = 0;
            this.label_OutputPath.Text = "Ausgabe-&Pfad:";
            // 
            // folderSelection_OutputPath
            // 
            this.folderSelection_OutputPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.folderSelection_OutputPath.Location = new System.Drawing.Point(100, 0);
            this.folderSelection_OutputPath.Mode = default(lannevik.Dialog.FileFolderSelectionDialog.Modes);
            this.folderSelection_OutputPath.Name = "folderSelection_OutputPath";
            this.folderSelection_OutputPath.Size = new System.Drawing.Size(337, 22);
            this.folderSelection_OutputPath.TabIndex = 1;
            this.folderSelection_OutputPath.Value = "";
            // 
            // folderSelection_CompilePath
            // 
            this.folderSelection_CompilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.folderSelection_CompilePath.Location = new System.Drawing.Point(100, 28);
            this.folderSelection_CompilePath.Mode = default(lannevik.Dialog.FileFolderSelectionDialog.Modes);
            this.folderSelection_CompilePath.Name = "folderSelection_CompilePath";
            this.folderSelection_CompilePath.Size = new System.Drawing.Size(337, 22);
            this.folderSelection_CompilePath.TabIndex = 3;
            this.folderSelection_CompilePath.Value = "";
            // 
            // label_DataPath
            // 
            this.label_DataPath.AutoSize = true;
            this.label_DataPath.Location = new System.Drawing.Point(3, 31);
            this.label_DataPath.Name = "label_DataPath";
            this.label_DataPath.Size = new System.Drawing.Size(64, 13);
            this.label_DataPath.TabIndex = 2;
            this.label_DataPath.Text = "Daten-&Pfad:";
            // 
            // label_Scaling
            // 
            this.label_Scaling.AutoSize = true;
            this.label_Scaling.Location = new System.Drawing.Point(3, 98);
            this.label_Scaling.Name = "label_Scaling";
            this.label_Scaling.Size = new System.Drawing.Size(60, 13);
            this.label_Scaling.TabIndex = 5;
            this.label_Scaling.Text = "Skalierung:";
            // 
            // numericUpDown_FontScaling
            // 
            this.numericUpDown_FontScaling.DecimalPlaces = 2;
            this.numericUpDown_FontScaling.Increment = new decimal(new int[] {
            5,
            0,
            0,
            131072});
            this.numericUpDown_FontScaling.Location = new System.Drawing.Point(100, 96);
            this.numericUpDown_FontScaling.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numericUpDown_FontScaling.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            65536});
            this.numericUpDown_FontScaling.Name = "numericUpDown_FontScaling";
            this.numericUpDown_FontScaling.Size = new System.Drawing.Size(62, 20);
            this.numericUpDown_FontScaling.TabIndex = 6;
            this.numericUpDown_FontScaling.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown_FontScaling.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // numericUpDown_ImageScaling
            // 
            this.numericUpDown_ImageScaling.DecimalPlaces = 2;
            this.numericUpDown_ImageScaling.Increment = new decimal(new int[] {
            5,
            0,
            0,
            131072});
            this.numericUpDown_ImageScaling.Location = new System.Drawing.Point(174, 96);
            this.numericUpDown_ImageScaling.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numericUpDown_ImageScaling.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            131072});
            this.numericUpDown_ImageScaling.Name = "numericUpDown_ImageScaling";
            this.numericUpDown_ImageScaling.Size = new System.Drawing.Size(62, 20);
            this.numericUpDown_ImageScaling.TabIndex = 7;
            this.numericUpDown_ImageScaling.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown_ImageScaling.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // checkBox_TexTwice
            // 
            this.checkBox_TexTwice.AutoSize = true;
            this.checkBox_TexTwice.Location = new System.Drawing.Point(101, 63);
            this.checkBox_TexTwice.Name = "checkBox_TexTwice";
            this.checkBox_TexTwice.Size = new System.Drawing.Size(73, 17);
            this.checkBox_TexTwice.TabIndex = 4;
            this.checkBox_TexTwice.Text = "TexTwice";
            this.checkBox_TexTwice.UseVisualStyleBackColor = true;
            // 
            // TexSettingsActuator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBox_TexTwice);
            this.Controls.Add(this.numericUpDown_ImageScaling);
            this.Controls.Add(this.numericUpDown_FontScaling);
            this.Controls.Add(this.label_Scaling);
            this.Controls.Add(this.folderSelection_CompilePath);
            this.Controls.Add(this.label_DataPath);
            this.Controls.Add(this.folderSelection_OutputPath);
            this.Controls.Add(this.label_OutputPath);
            this.Name = "TexSettingsActuator";
            this.Size = new System.Drawing.Size(437, 263);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_FontScaling)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ImageScaling)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_OutputPath;
        private lannevik.Actuator.Dialog.FileFolderSelection folderSelection_OutputPath;
        private lannevik.Actuator.Dialog.FileFolderSelection folderSelection_CompilePath;
        private System.Windows.Forms.Label label_DataPath;
        private System.Windows.Forms.Label label_Scaling;
        private System.Windows.Forms.NumericUpDown numericUpDown_FontScaling;
        private System.Windows.Forms.NumericUpDown numericUpDown_ImageScaling;
        private System.Windows.Forms.CheckBox checkBox_TexTwice;
    }
}
