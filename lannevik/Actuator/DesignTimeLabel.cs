using System.ComponentModel;
using System.Windows.Forms;

namespace lannevik.Actuator
{
	/// <summary>
	/// Label that takes itself out of its parent's Controls on the first paint that finds a parent,
	/// so it does not stay on screen.
	/// </summary>
	public class DesignTimeLabel : Label
	{
		IContainer components;

		public DesignTimeLabel()
		{
			InitializeComponent();

			Paint += DesignTimeLabel_Paint;
		}

		/// <summary>
		/// Placed at the origin, with Name and Text both set to the given name.
		/// </summary>
		public DesignTimeLabel(string Name) : this()
		{
			Left = 0;
			Top = 0;
			this.Name = Name;
			Text = Name;
		}

		void DesignTimeLabel_Paint(object sender, PaintEventArgs e)
		{
			// Without a parent there is nothing to remove, and the label paints normally.
			if (Parent == null)
			{
				return;
			}
			Parent.Controls.Remove(this);
		}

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
			this.SuspendLayout();
			// 
			// DesignTimeLabel
			// 
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.DoubleBuffered = true;
			this.Name = "DesignTimeLabel";
			this.Size = new System.Drawing.Size(184, 20);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
