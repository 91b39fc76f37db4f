namespace Documenter.Actuator {
    partial class WatermarkActuator {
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
            lannevik.Structure.ScaledImage scaledImage1 = new lannevik.Structure.ScaledImage();
            this.label_Watermark = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_Angle = new System.Windows.Forms.NumericUpDown();
            this.label_Turn = new System.Windows.Forms.Label();
            this.imageResize = new lannevik.Actuator.Dialog.ResizeablePicture();
            this.iconButton_Open = new lannevik.Actuator.IconButton();
            this.iconButton_Remove = new lannevik.Actuator.IconButton();
            this.iconButton_Paste = new lannevik.Actuator.IconButton();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Angle)).BeginInit();
            this.SuspendLayout();
            // 
            // label_Watermark
            // 
            this.label_Watermark.AutoSize = true;
            this.label_Watermark.Location = new System.Drawing.Point(3, 3);
            this.label_Watermark.Name = "label_Watermark";
            this.label_Watermark.Size = new System.Drawing.Size(83, 13);
            this.label_Watermark.TabIndex = 0;
            this.label_Watermark.Text = "&Wasserzeichen:";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericUpDown1.Location = new System.Drawing.Point(218, 6);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(45, 20);
            this.numericUpDown1.TabIndex = 17;
            // 
            // numericUpDown_Angle
            // 
            this.numericUpDown_Angle.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericUpDown_Angle.Location = new System.Drawing.Point(218, 1);
            this.numericUpDown_Angle.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numericUpDown_Angle.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.numericUpDown_Angle.Name = "numericUpDown_Angle";
            this.numericUpDown_Angle.Size = new System.Drawing.Size(45, 20);
            this.numericUpDown_Angle.TabIndex = 2;
            // 
            // label_Turn
            // 
            this.label_Turn.AutoSize = true;
            this.label_Turn.Location = new System.Drawing.Point(150, 3);
            this.label_Turn.Name = "label_Turn";
            this.label_Turn.Size = new System.Drawing.Size(51, 13);
            this.label_Turn.TabIndex = 1;
            this.label_Turn.Text = "&Drehung:";
            // 
            // imageResize
            // 
            this.imageResize.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.imageResize.Image = null;
            this.imageResize.Location = new System.Drawing.Point(5, 32);
            this.imageResize.Name = "imageResize";
            this.imageResize.Size = new System.Drawing.Size(418, 210);
            this.imageResize.TabIndex = 6;
            scaledImage1.Image = null;
            this.imageResize.Value = scaledImage1;
            // 
            // iconButton_Open
            // 
            this.iconButton_Open.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.iconButton_Open.FlatAppearance.BorderSize = 0;
            this.iconButton_Open.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.iconButton_Open.Image = global::Documenter.Properties.Resources.folder_magnify;
            this.iconButton_Open.Location = new System.Drawing.Point(358, 1);
            this.iconButton_Open.Name = "iconButton_Open";
            this.iconButton_Open.Size = new System.Drawing.Size(18, 20);
            this.iconButton_Open.TabIndex = 3;
            this.iconButton_Open.UseVisualStyleBackColor = true;
            this.iconButton_Open.Click += new System.EventHandler(this.iconButton_Open_Click);
            // 
            // iconButton_Remove
            // 
            this.iconButton_Remove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.iconButton_Remove.FlatAppearance.BorderSize = 0;
            this.iconButton_Remove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.iconButton_Remove.Image = global::Documenter.Properties.Resources.cross;
            this.iconButton_Remove.Location = new System.Drawing.Point(407, 1);
            this.iconButton_Remove.Name = "iconButton_Remove";
            this.iconButton_Remove.Size = new System.Drawing.Size(18, 20);
            this.iconButton_Remove.TabIndex = 5;
            this.iconButton_Remove.UseVisualStyleBackColor = true;
            this.iconButton_Remove.Click += new System.EventHandler(this.iconButton_Remove_Click);
            // 
            // iconButton_Paste
            // 
            this.iconButton_Paste.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.iconButton_Paste.FlatAppearance.BorderSize = 0;
            this.iconButton_Paste.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.iconButton_Paste.Image = global::Documenter.Properties.Resources.paste_plain;
            this.iconButton_Paste.Location = new System.Drawing.Point(383, 1);
            this.iconButton_Paste.Name = "iconButton_Paste";
            this.iconButton_Paste.Size = new System.Drawing.Size(18, 20);
            this.iconButton_Paste.TabIndex = 4;
            this.iconButton_Paste.UseVisualStyleBackColor = true;
            this.iconButton_Paste.Click += new System.EventHandler(this.iconButton_Click);
            // 
            // WatermarkActuator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.iconButton_Open);
            this.Controls.Add(this.iconButton_Remove);
            this.Controls.Add(this.imageResize);
            this.Controls.Add(this.numericUpDown_Angle);
            this.Controls.Add(this.label_Turn);
            this.Controls.Add(this.iconButton_Paste);
            this.Controls.Add(this.label_Watermark);
            this.Name = "WatermarkActuator";
            this.Size = new System.Drawing.Size(428, 242);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Angle)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_Watermark;
        private lannevik.Actuator.IconButton iconButton_Paste;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.NumericUpDown numericUpDown_Angle;
        private System.Windows.Forms.Label label_Turn;
        private lannevik.Actuator.Dialog.ResizeablePicture imageResize;
        private lannevik.Actuator.IconButton iconButton_Remove;
        private lannevik.Actuator.IconButton iconButton_Open;
    }
}
