// LicenseCheckDialog.Designer.cs
namespace lannevik.Dialog
    {
    using System.Drawing;
    using System.Windows.Forms;

    partial class LicenseCheckDialog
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
            this.label_StatusText = new System.Windows.Forms.Label();
            this.label_Status = new System.Windows.Forms.Label();
            this.suspenderCircle = new lannevik.Actuator.SuspenderCircle();
            this.pictureBox_Warning = new System.Windows.Forms.PictureBox();
            this.pictureBox_Ok = new System.Windows.Forms.PictureBox();
            this.okCancel = new lannevik.Actuator.OkCancel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Warning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Ok)).BeginInit();
            this.SuspendLayout();
            // 
            // label_StatusText
            // 
            this.label_StatusText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label_StatusText.Location = new Point(147, 87);
            this.label_StatusText.Margin = new Padding(4, 0, 4, 0);
            this.label_StatusText.Name = "label_StatusText";
            this.label_StatusText.Size = new Size(386, 29);
            this.label_StatusText.TabIndex = 1026;
            this.label_StatusText.Text = " ...";
            // 
            // label_Status
            // 
            this.label_Status.AutoSize = true;
            this.label_Status.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label_Status.Location = new Point(147, 19);
            this.label_Status.Margin = new Padding(4, 0, 4, 0);
            this.label_Status.Name = "label_Status";
            this.label_Status.Size = new Size(69, 20);
            this.label_Status.TabIndex = 1025;
            this.label_Status.Text = "&Status:";
            // 
            // suspenderCircle
            // 
            this.suspenderCircle.BackColor = Color.Transparent;
            this.suspenderCircle.BackgroundPadding = new Padding(0);
            this.suspenderCircle.BorderStyle = BorderStyle.None;
            this.suspenderCircle.EndColor = Color.LightGray;
            this.suspenderCircle.Location = new Point(13, 13);
            this.suspenderCircle.Name = "suspenderCircle";
            this.suspenderCircle.Opacity = 100;
            this.suspenderCircle.ReadOnly = false;
            this.suspenderCircle.Size = new Size(100, 100);
            this.suspenderCircle.StartColor = Color.DarkGray;
            this.suspenderCircle.TabIndex = 1028;
            this.suspenderCircle.Text = "suspenderCircle1";
            // 
            // pictureBox_Warning
            // 
            this.pictureBox_Warning.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox_Warning.InitialImage = null;
            this.pictureBox_Warning.Location = new System.Drawing.Point(13, 13);
            this.pictureBox_Warning.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox_Warning.Name = "pictureBox_Warning";
            this.pictureBox_Warning.Size = new System.Drawing.Size(100, 100);
            this.pictureBox_Warning.TabIndex = 1027;
            this.pictureBox_Warning.TabStop = false;
            // 
            // pictureBox_Ok
            // 
            this.pictureBox_Ok.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox_Ok.InitialImage = null;
            this.pictureBox_Ok.Location = new System.Drawing.Point(13, 13);
            this.pictureBox_Ok.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox_Ok.Name = "pictureBox_Ok";
            this.pictureBox_Ok.Size = new System.Drawing.Size(100, 100);
            this.pictureBox_Ok.TabIndex = 1028;
            this.pictureBox_Ok.TabStop = false;
            // 
            // okCancel
            // 
            this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.OkCancel;
            this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.None;
            this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okCancel.Location = new Point(0, 178);
            this.okCancel.Name = "okCancel";
            this.okCancel.Size = new Size(546, 22);
            this.okCancel.Style = lannevik.Actuator.OkClickStyles.Ok;
            this.okCancel.TabIndex = 1024;
            // 
            // LicenseCheckDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new Size(546, 200);
            this.Controls.Add(this.pictureBox_Warning);
            this.Controls.Add(this.pictureBox_Ok);
            this.Controls.Add(this.suspenderCircle);
            this.Controls.Add(this.label_StatusText);
            this.Controls.Add(this.label_Status);
            this.Controls.Add(this.okCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "LicenseCheckDialog";
            this.Text = "LicenseCheckDialog";
            this.Load += new System.EventHandler(this.LicenseCheckDialog_Load);
            this.Shown += new System.EventHandler(this.LicenseCheckDialog_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Warning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Ok)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
            }

        #endregion

        private lannevik.Actuator.OkCancel okCancel;
        private System.Windows.Forms.Label label_StatusText;
        private System.Windows.Forms.Label label_Status;
        private lannevik.Actuator.SuspenderCircle suspenderCircle;
        private System.Windows.Forms.PictureBox pictureBox_Warning;
        private System.Windows.Forms.PictureBox pictureBox_Ok;
        }
    }
