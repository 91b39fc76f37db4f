namespace lannevik.Actuator
{
	partial class ComboTextBox
	{
		private System.ComponentModel.IContainer components = null;
		protected EnhancedTextBox enhancedTextbox;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.enhancedTextbox = new EnhancedTextBox();
			this.SuspendLayout();
			// 
			// enhancedTextbox
			// 
			this.enhancedTextbox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.enhancedTextbox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.enhancedTextbox.Location = new System.Drawing.Point(0, 0);
			this.enhancedTextbox.Margin = new System.Windows.Forms.Padding(0);
			this.enhancedTextbox.Mode = EnhancedTextBoxModes.Normal;
			this.enhancedTextbox.Name = "enhancedTextbox";
			this.enhancedTextbox.PopupClosed = false;
			this.enhancedTextbox.ReadOnly = false;
			this.enhancedTextbox.Size = new System.Drawing.Size(159, 20);
			this.enhancedTextbox.TabIndex = 0;
			this.enhancedTextbox.Value = "";
			this.enhancedTextbox.ValueChanged += new System.EventHandler(this.enhancedTextbox_ValueChanged);
			// 
			// ComboTextBox
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.enhancedTextbox);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "ComboTextBox";
			this.Size = new System.Drawing.Size(159, 21);
			this.SizeChanged += new System.EventHandler(this.ComboTextBox_SizeChanged);
			this.ResumeLayout(false);
		}
	}
}
