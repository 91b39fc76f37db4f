namespace Test {
    partial class AuditManager {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose (bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent () {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (AuditManager));
			okCancel = new lannevik.Actuator.OkCancel ();
			auditManagerPanel = new lannevik.Actuator.Panels.AuditManagerPanel ();
			this.SuspendLayout ();
			// 
			// okCancel
			// 
			okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.Ok | lannevik.Actuator.OkClickStyles.Cancel;
			okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.Dodgy | lannevik.Actuator.OkClickStyles.StayOnTop | lannevik.Actuator.OkClickStyles.DefaultStyle | lannevik.Actuator.OkClickStyles.Ok | lannevik.Actuator.OkClickStyles.Cancel | lannevik.Actuator.OkClickStyles.Abort | lannevik.Actuator.OkClickStyles.Details | lannevik.Actuator.OkClickStyles.Failed | lannevik.Actuator.OkClickStyles.Html | lannevik.Actuator.OkClickStyles.Advancing | lannevik.Actuator.OkClickStyles.Retrying | lannevik.Actuator.OkClickStyles.Downloading | lannevik.Actuator.OkClickStyles.Export | lannevik.Actuator.OkClickStyles.All;
			okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
			okCancel.Location = new System.Drawing.Point (0, 408);
			okCancel.Name = "okCancel";
			okCancel.Size = new System.Drawing.Size (997, 24);
			okCancel.Style = lannevik.Actuator.OkClickStyles.Cancel;
			okCancel.TabIndex = 1024;
			// 
			// auditManagerPanel
			// 
			auditManagerPanel.Location = new System.Drawing.Point (12, 12);
			auditManagerPanel.Name = "auditManagerPanel";
			auditManagerPanel.Size = new System.Drawing.Size (973, 390);
			auditManagerPanel.TabIndex = 0;
			// 
			// AuditManager
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size (997, 432);
			this.Controls.Add (okCancel);
			this.Controls.Add (auditManagerPanel);
			this.Icon = ((System.Drawing.Icon) (resources.GetObject ("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "AuditManager";
			this.Text = "AuditManager";
			this.Load += new System.EventHandler (this.Main_Load);
			this.Shown += new System.EventHandler (this.Main_Shown);
			this.ResumeLayout (false);

        }

        #endregion

        private lannevik.Actuator.Panels.AuditManagerPanel auditManagerPanel;
        private lannevik.Actuator.OkCancel okCancel;
    }
}
