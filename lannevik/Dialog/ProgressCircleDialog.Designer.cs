namespace lannevik.Dialog
{
    partial class ProgressCircleDialog
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelInfo;
        private lannevik.Actuator.SuspenderCircle suspenderActuator;
        private lannevik.Actuator.OkCancel okCancel;
        private System.Windows.Forms.Label label_Text;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelInfo = new System.Windows.Forms.Label();
            this.suspenderActuator = new lannevik.Actuator.SuspenderCircle();
            this.okCancel = new lannevik.Actuator.OkCancel();
            this.label_Text = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelInfo
            // 
            this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelInfo.Location = new System.Drawing.Point(60, 9);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(451, 32);
            this.labelInfo.TabIndex = 1;
            this.labelInfo.Text = ".";
            // 
            // suspenderActuator
            // 
            this.suspenderActuator.BackColor = System.Drawing.Color.Transparent;
            this.suspenderActuator.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.suspenderActuator.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.suspenderActuator.EndColor = System.Drawing.Color.LightGray;
            this.suspenderActuator.Location = new System.Drawing.Point(4, 2);
            this.suspenderActuator.Name = "suspenderActuator";
            this.suspenderActuator.Opacity = 100;
            this.suspenderActuator.ReadOnly = false;
            this.suspenderActuator.Size = new System.Drawing.Size(50, 41);
            this.suspenderActuator.StartColor = System.Drawing.Color.DarkGray;
            this.suspenderActuator.TabIndex = 2;
            this.suspenderActuator.Text = "suspenderActuator1";
            // 
            // okCancel
            // 
            this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.None;
            this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.None;
            this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okCancel.Location = new System.Drawing.Point(0, 44);
            this.okCancel.Name = "okCancel";
            this.okCancel.Size = new System.Drawing.Size(523, 24);
            this.okCancel.Style = lannevik.Actuator.OkClickStyles.Cancel;
            this.okCancel.TabIndex = 1024;
            this.okCancel.Choosen += new lannevik.Actuator.OkCancelChoosen(this.okCancel_Choosen);
            // 
            // label_Text
            // 
            this.label_Text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label_Text.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Text.Location = new System.Drawing.Point(60, 41);
            this.label_Text.Name = "label_Text";
            this.label_Text.Size = new System.Drawing.Size(451, 32);
            this.label_Text.TabIndex = 1025;
            this.label_Text.Text = ".";
            // 
            // ProgressCircleDialog
            // 
            this.ClientSize = new System.Drawing.Size(523, 68);
            this.Controls.Add(this.suspenderActuator);
            this.Controls.Add(this.okCancel);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.label_Text);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ProgressCircleDialog";
            this.Text = "ProgessCircleDialog";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
