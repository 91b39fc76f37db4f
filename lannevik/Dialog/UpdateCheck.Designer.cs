namespace lannevik.Dialog
{
    partial class UpdateCheck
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
            this.label_VersionCurrent = new System.Windows.Forms.Label();
            this.labelVersionCurrentText = new System.Windows.Forms.Label();
            this.labelVersionActualText = new System.Windows.Forms.Label();
            this.label_VersionActual = new System.Windows.Forms.Label();
            this.labelStatusText = new System.Windows.Forms.Label();
            this.label_Status = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.checkBox_AutoUpdateCheck = new System.Windows.Forms.CheckBox();
            this.buttonHomepage = new lannevik.Actuator.Dialog.LightButton();
            this.buttonUpdate = new lannevik.Actuator.Dialog.LightButton();
            this.okCancel = new lannevik.Actuator.OkCancel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // label_VersionCurrent
            // 
            this.label_VersionCurrent.AutoSize = true;
            this.label_VersionCurrent.Location = new System.Drawing.Point(13, 13);
            this.label_VersionCurrent.Name = "label_VersionCurrent";
            this.label_VersionCurrent.Size = new System.Drawing.Size(66, 13);
            this.label_VersionCurrent.TabIndex = 0;
            this.label_VersionCurrent.Text = "Ihre Version:";
            // 
            // labelVersionCurrentText
            // 
            this.labelVersionCurrentText.AutoSize = true;
            this.labelVersionCurrentText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVersionCurrentText.Location = new System.Drawing.Point(113, 13);
            this.labelVersionCurrentText.Name = "labelVersionCurrentText";
            this.labelVersionCurrentText.Size = new System.Drawing.Size(11, 13);
            this.labelVersionCurrentText.TabIndex = 1;
            this.labelVersionCurrentText.Text = ".";
            // 
            // labelVersionActualText
            // 
            this.labelVersionActualText.AutoSize = true;
            this.labelVersionActualText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVersionActualText.Location = new System.Drawing.Point(113, 38);
            this.labelVersionActualText.Name = "labelVersionActualText";
            this.labelVersionActualText.Size = new System.Drawing.Size(11, 13);
            this.labelVersionActualText.TabIndex = 3;
            this.labelVersionActualText.Text = ".";
            // 
            // label_VersionActual
            // 
            this.label_VersionActual.AutoSize = true;
            this.label_VersionActual.Location = new System.Drawing.Point(13, 38);
            this.label_VersionActual.Name = "label_VersionActual";
            this.label_VersionActual.Size = new System.Drawing.Size(86, 13);
            this.label_VersionActual.TabIndex = 2;
            this.label_VersionActual.Text = "Aktuelle Version:";
            // 
            // labelStatusText
            // 
            this.labelStatusText.AutoSize = true;
            this.labelStatusText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelStatusText.Location = new System.Drawing.Point(138, 72);
            this.labelStatusText.Name = "labelStatusText";
            this.labelStatusText.Size = new System.Drawing.Size(11, 13);
            this.labelStatusText.TabIndex = 5;
            this.labelStatusText.Text = ".";
            // 
            // label_Status
            // 
            this.label_Status.AutoSize = true;
            this.label_Status.Location = new System.Drawing.Point(13, 72);
            this.label_Status.Name = "label_Status";
            this.label_Status.Size = new System.Drawing.Size(40, 13);
            this.label_Status.TabIndex = 4;
            this.label_Status.Text = "Status:";
            // 
            // pictureBox
            // 
            this.pictureBox.InitialImage = Properties.Resources.help;
            this.pictureBox.Location = new System.Drawing.Point(116, 71);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(16, 16);
            this.pictureBox.TabIndex = 9;
            this.pictureBox.TabStop = false;
            // 
            // checkBox_AutoUpdateCheck
            // 
            this.checkBox_AutoUpdateCheck.AutoSize = true;
            this.checkBox_AutoUpdateCheck.Checked = true;
            this.checkBox_AutoUpdateCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_AutoUpdateCheck.Location = new System.Drawing.Point(16, 156);
            this.checkBox_AutoUpdateCheck.Name = "checkBox_AutoUpdateCheck";
            this.checkBox_AutoUpdateCheck.Size = new System.Drawing.Size(48, 17);
            this.checkBox_AutoUpdateCheck.TabIndex = 9;
            this.checkBox_AutoUpdateCheck.Text = "Auto";
            this.checkBox_AutoUpdateCheck.UseVisualStyleBackColor = true;
            // 
            // buttonHomepage
            // 
            this.buttonHomepage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonHomepage.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.buttonHomepage.Image = Properties.Resources.house_link;
            this.buttonHomepage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonHomepage.Location = new System.Drawing.Point(17, 96);
            this.buttonHomepage.Name = "buttonHomepage";
            this.buttonHomepage.Size = new System.Drawing.Size(326, 25);
            this.buttonHomepage.TabIndex = 7;
            this.buttonHomepage.Text = "Home";
            this.buttonHomepage.UseVisualStyleBackColor = false;
            this.buttonHomepage.Click += new System.EventHandler(this.buttonHomepage_Click);
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonUpdate.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.buttonUpdate.Enabled = false;
            this.buttonUpdate.Image = Properties.Resources.disk;
            this.buttonUpdate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonUpdate.Location = new System.Drawing.Point(16, 127);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(326, 25);
            this.buttonUpdate.TabIndex = 8;
            this.buttonUpdate.Text = "update";
            this.buttonUpdate.UseVisualStyleBackColor = false;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // okCancel
            // 
            this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.All;
            this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.None;
            this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
            ((System.Windows.Forms.Control)this.okCancel).Location = new System.Drawing.Point(0, 191);
            this.okCancel.Name = "okCancel";
            this.okCancel.Size = new System.Drawing.Size(361, 26);
            this.okCancel.Style = lannevik.Actuator.OkClickStyles.Ok;
            this.okCancel.TabIndex = 10;
            // 
            // UpdateCheck
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(361, 217);
            this.ControlBox = false;
            this.Controls.Add(this.buttonHomepage);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.okCancel);
            this.Controls.Add(this.checkBox_AutoUpdateCheck);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.labelStatusText);
            this.Controls.Add(this.label_Status);
            this.Controls.Add(this.labelVersionActualText);
            this.Controls.Add(this.label_VersionActual);
            this.Controls.Add(this.labelVersionCurrentText);
            this.Controls.Add(this.label_VersionCurrent);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "UpdateCheck";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "UpdateCheck";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UpdateCheck_FormClosing);
            this.Load += new System.EventHandler(this.UpdateCheck_Load);
            this.Shown += new System.EventHandler(this.UpdateCheck_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label_VersionCurrent;
        private System.Windows.Forms.Label labelVersionCurrentText;
        private System.Windows.Forms.Label labelVersionActualText;
        private System.Windows.Forms.Label label_VersionActual;
        private System.Windows.Forms.Label labelStatusText;
        private System.Windows.Forms.Label label_Status;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.CheckBox checkBox_AutoUpdateCheck;
        private lannevik.Actuator.OkCancel okCancel;
        private lannevik.Actuator.Dialog.LightButton buttonUpdate;
        private lannevik.Actuator.Dialog.LightButton buttonHomepage;
    }
}
