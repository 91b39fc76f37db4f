namespace lannevik.Dialog
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public partial class InfoDialog : xForm
	{
        private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label label_Event;
		private System.Windows.Forms.Label label_Text;
        private lannevik.Actuator.OkCancel okCancel;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.LinkLabel linkLabel_MoreInfo;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.label_Event = new System.Windows.Forms.Label();
            this.label_Text = new System.Windows.Forms.Label();
            this.okCancel = new lannevik.Actuator.OkCancel();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.panel = new System.Windows.Forms.Panel();
            this.linkLabel_MoreInfo = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_Event
            // 
            this.label_Event.AutoSize = true;
            this.label_Event.BackColor = System.Drawing.Color.Transparent;
            this.label_Event.Font = new System.Drawing.Font("Calibri", 13.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Event.Location = new System.Drawing.Point(115, 4);
            this.label_Event.Name = "label_Event";
            this.label_Event.Size = new System.Drawing.Size(87, 28);
            this.label_Event.TabIndex = 0;
            this.label_Event.Text = "Ereignis";
            // 
            // label_Text
            // 
            this.label_Text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label_Text.AutoSize = true;
            this.label_Text.BackColor = System.Drawing.Color.Transparent;
            this.label_Text.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Text.Location = new System.Drawing.Point(116, 43);
            this.label_Text.Name = "label_Text";
            this.label_Text.Size = new System.Drawing.Size(22, 24);
            this.label_Text.TabIndex = 1;
            this.label_Text.Text = "--";
            this.label_Text.Resize += new System.EventHandler(this.label_Text_Resize);
            // 
            // okCancel
            // 
            this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.OkCancel;
            this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.All;
            this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okCancel.Location = new System.Drawing.Point(0, 256);
            this.okCancel.Name = "okCancel";
            this.okCancel.Size = new System.Drawing.Size(440, 24);
            this.okCancel.Style = lannevik.Actuator.OkClickStyles.Ok;
            this.okCancel.TabIndex = 2;
            // 
            // pictureBox
            // 
            this.pictureBox.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox.Location = new System.Drawing.Point(3, 3);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(105, 129);
            this.pictureBox.TabIndex = 3;
            this.pictureBox.TabStop = false;
            // 
            // panel
            // 
            this.panel.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.panel.Controls.Add(this.linkLabel_MoreInfo);
            this.panel.Controls.Add(this.pictureBox);
            this.panel.Controls.Add(this.label_Event);
            this.panel.Controls.Add(this.label_Text);
            this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(440, 256);
            this.panel.TabIndex = 4;
            // 
            // linkLabel_MoreInfo
            // 
            this.linkLabel_MoreInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkLabel_MoreInfo.AutoSize = true;
            this.linkLabel_MoreInfo.Location = new System.Drawing.Point(117, 234);
            this.linkLabel_MoreInfo.Name = "linkLabel_MoreInfo";
            this.linkLabel_MoreInfo.Size = new System.Drawing.Size(59, 16);
            this.linkLabel_MoreInfo.TabIndex = 4;
            this.linkLabel_MoreInfo.TabStop = true;
            this.linkLabel_MoreInfo.Text = "MoreInfo";
            this.linkLabel_MoreInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_MoreInfo_LinkClicked);
            // 
            // InfoDialog
            // 
            this.ClientSize = new System.Drawing.Size(440, 280);
            this.Controls.Add(this.panel);
            this.Controls.Add(this.okCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 300);
            this.Name = "InfoDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Info";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.InfoDialog_FormClosing);
            this.Load += new System.EventHandler(this.InfoDialog_Load);
            this.Shown += new System.EventHandler(this.InfoDialog_Shown);
            this.Resize += new System.EventHandler(this.InfoDialog_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion
	}
}
