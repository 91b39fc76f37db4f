namespace lannevik.Dialog
  {
  partial class PasswordDialog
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

    #region Windows Form Designer generated code
    private void InitializeComponent()
      {
      this.label_Pwd = new System.Windows.Forms.Label();
      this.textBox_Pwd = new System.Windows.Forms.TextBox();
      this.okCancel = new lannevik.Actuator.OkCancel();
      this.textBox_Reenter = new System.Windows.Forms.TextBox();
      this.label_Reenter = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // label_Pwd
      // 
      this.label_Pwd.AutoSize = true;
      this.label_Pwd.Location = new System.Drawing.Point(20, 18);
      this.label_Pwd.Name = "label_Pwd";
      this.label_Pwd.Size = new System.Drawing.Size(33, 16);
      this.label_Pwd.TabIndex = 0;
      this.label_Pwd.Text = "Pwd";
      // 
      // textBox_Pwd
      // 
      this.textBox_Pwd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textBox_Pwd.Location = new System.Drawing.Point(19, 42);
      this.textBox_Pwd.Name = "textBox_Pwd";
      this.textBox_Pwd.Size = new System.Drawing.Size(304, 22);
      this.textBox_Pwd.TabIndex = 1;
      this.textBox_Pwd.TextChanged += new System.EventHandler(this.textBox_Pwd_TextChanged);
      // 
      // okCancel
      // 
      this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.OkCancel;
      this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.All;
      this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.okCancel.Location = new System.Drawing.Point(0, 163);
      this.okCancel.Name = "okCancel";
      this.okCancel.Size = new System.Drawing.Size(335, 22);
      this.okCancel.TabIndex = 1024;
      // 
      // textBox_Reenter
      // 
      this.textBox_Reenter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textBox_Reenter.Enabled = false;
      this.textBox_Reenter.Location = new System.Drawing.Point(16, 117);
      this.textBox_Reenter.Name = "textBox_Reenter";
      this.textBox_Reenter.Size = new System.Drawing.Size(304, 22);
      this.textBox_Reenter.TabIndex = 1026;
      this.textBox_Reenter.Visible = false;
      this.textBox_Reenter.TextChanged += new System.EventHandler(this.textBox_Reenter_TextChanged);
      // 
      // label_Reenter
      // 
      this.label_Reenter.AutoSize = true;
      this.label_Reenter.Enabled = false;
      this.label_Reenter.Location = new System.Drawing.Point(16, 91);
      this.label_Reenter.Name = "label_Reenter";
      this.label_Reenter.Size = new System.Drawing.Size(33, 16);
      this.label_Reenter.TabIndex = 1025;
      this.label_Reenter.Text = "Pwd";
      this.label_Reenter.Visible = false;
      // 
      // PasswordDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(335, 185);
      this.Controls.Add(this.textBox_Reenter);
      this.Controls.Add(this.label_Reenter);
      this.Controls.Add(this.okCancel);
      this.Controls.Add(this.textBox_Pwd);
      this.Controls.Add(this.label_Pwd);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.Name = "PasswordDialog";
      this.Text = "PasswordDialog";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PasswordDialog_FormClosing);
      this.Load += new System.EventHandler(this.PasswordDialog_Load);
      this.Shown += new System.EventHandler(this.PasswordDialog_Shown);
      this.ResumeLayout(false);
      this.PerformLayout();
      }
    #endregion

    private System.Windows.Forms.Label label_Pwd;
    private System.Windows.Forms.TextBox textBox_Pwd;
    private lannevik.Actuator.OkCancel okCancel;
    private System.Windows.Forms.TextBox textBox_Reenter;
    private System.Windows.Forms.Label label_Reenter;
    }
  }
