namespace lannevik.Actuator
{
	partial class TabStrap
	{
		private System.ComponentModel.IContainer components = null;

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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			menuStrip = new System.Windows.Forms.MenuStrip();
			SuspendLayout();
			// 
			// menuStrip
			// 
			menuStrip.Location = new System.Drawing.Point(0, 0);
			menuStrip.Name = "menuStrip";
			menuStrip.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
			menuStrip.Size = new System.Drawing.Size(258, 24);
			menuStrip.TabIndex = 0;
			menuStrip.Text = "menuStrip";
			menuStrip.KeyDown += TabStrip_KeyDown;
			// 
			// TabStrap
			// 
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			Controls.Add(menuStrip);
			Name = "TabStrap";
			Size = new System.Drawing.Size(258, 25);
			Load += TabStrap_Load;
			Paint += TabStrip_Paint;
			Resize += TabStrip_Resize;
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		private System.Windows.Forms.MenuStrip menuStrip;
	}
}
