namespace lannevik.Dialog {
    partial class Wait {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private enum Status { Waiting, CancelPressed, OkPressed, Closing }

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelInfo = new System.Windows.Forms.Label();
            this.progressBarTimeLeft = new lannevik.Actuator.ProgressBar();
            this.okCancel = new lannevik.Actuator.OkCancel();
            this.SuspendLayout();
            // 
            // labelHeader
            // 
            this.labelHeader.AutoSize = true;
            this.labelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelHeader.Location = new System.Drawing.Point(16, 25);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(29, 13);
            this.labelHeader.TabIndex = 0;
            this.labelHeader.Text = "Info";
            // 
            // labelInfo
            // 
            this.labelInfo.BackColor = System.Drawing.SystemColors.Info;
            this.labelInfo.Location = new System.Drawing.Point(14, 48);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(258, 81);
            this.labelInfo.TabIndex = 1;
            this.labelInfo.Text = "Text";
            // 
            // progressBarTimeLeft
            // 
            this.progressBarTimeLeft.AlertColor = System.Drawing.Color.Red;
            this.progressBarTimeLeft.Location = new System.Drawing.Point(14, 139);
            this.progressBarTimeLeft.Name = "progressBarTimeLeft";
            this.progressBarTimeLeft.ProgressColor = System.Drawing.Color.Lime;
            this.progressBarTimeLeft.Size = new System.Drawing.Size(258, 22);
            this.progressBarTimeLeft.SoftPainting = true;
            this.progressBarTimeLeft.TabIndex = 3;
            this.progressBarTimeLeft.Text = "progressBarTimeLeft";
            this.progressBarTimeLeft.Value = ((object)(0));
            // 
            // okCancel
            // 
            this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.None;
            this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okCancel.Location = new System.Drawing.Point(0, 167);
            this.okCancel.Name = "okCancel";
            this.okCancel.Size = new System.Drawing.Size(284, 26);
            this.okCancel.TabIndex = 2;
            this.okCancel.Choosen += new lannevik.Actuator.OkCancelChoosen(this.Callback);
            // 
            // Wait
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 193);
            this.ControlBox = false;
            this.Controls.Add(this.progressBarTimeLeft);
            this.Controls.Add(this.okCancel);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.labelHeader);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.Name = "Wait";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Wait";
            this.Shown += new System.EventHandler(this.Wait_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.Label labelInfo;
        private lannevik.Actuator.OkCancel okCancel;
        private lannevik.Actuator.ProgressBar progressBarTimeLeft;
    }
}
