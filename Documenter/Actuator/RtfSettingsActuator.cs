/*
 * Shows the output path, the data path and two scaling factors, and moves all four in and out of
 * an RtfSettings object through Value.
 */
using System.Drawing;
using System.Windows.Forms;
using Documenter.Structure;
using lannevik.Actuator.Dialog;
using lannevik.Generic.Actuator;

namespace Documenter.Actuator
{
	/// <summary>
	/// Panel for the RTF settings, laid out like the CHM panel. All fields are read and written
	/// together through Value.
	/// </summary>
	public class RtfSettingsActuator : UserControl
	{
		private FileFolderSelection folderSelection_OutputPath;
		private FileFolderSelection folderSelection_CompilePath;
		private NumericUpDown numericUpDown_FontScaling;
		private NumericUpDown numericUpDown_ImageScaling;

		public RtfSettingsActuator()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The getter fills a new RtfSettings from the controls with UniControls.Pop. Assigning
		/// null is ignored and leaves the fields as they are.
		/// </summary>
		public RtfSettings Value
		{
			get
			{
				RtfSettings value = new RtfSettings();
				UniControls.Pop(value, this);
				return value;
			}
			set
			{
				if (value == null) { return; }
				UniControls.Push(value, this);
			}
		}

		/// <summary>
		/// Builds a scaling box with two decimals, steps of 0.05, a range from Minimum to 2 and a
		/// start value of 1. The two callers place boxes at x 100 and 174 with minimums 0.4 and
		/// 0.05.
		/// </summary>
		private static NumericUpDown Scaling(string Name, int X, decimal Minimum)
		{
			var scaling = new NumericUpDown();
			scaling.DecimalPlaces = 2;
			scaling.Increment = 0.05m;
			scaling.Minimum = Minimum;
			scaling.Maximum = 2;
			scaling.Value = 1;
			scaling.Name = Name;
			scaling.Location = new Point(X, 56);
			scaling.Size = new Size(62, 20);
			scaling.TextAlign = HorizontalAlignment.Center;
			return scaling;
		}

		private void InitializeComponent()
		{
			this.folderSelection_OutputPath = new FileFolderSelection();
			this.folderSelection_CompilePath = new FileFolderSelection();
			this.numericUpDown_FontScaling = Scaling("numericUpDown_FontScaling", 100, 0.4m);
			this.numericUpDown_ImageScaling = Scaling("numericUpDown_ImageScaling", 174, 0.05m);
			this.SuspendLayout();
			this.folderSelection_OutputPath.Name = "folderSelection_OutputPath";
			this.folderSelection_OutputPath.Location = new Point(100, 0);
			this.folderSelection_OutputPath.Size = new Size(342, 22);
			this.folderSelection_OutputPath.Value = "";
			this.folderSelection_CompilePath.Name = "folderSelection_CompilePath";
			this.folderSelection_CompilePath.Location = new Point(100, 28);
			this.folderSelection_CompilePath.Size = new Size(342, 22);
			this.folderSelection_CompilePath.Value = "";
			this.Controls.Add(new Label { Name = "label_OutputPath", Text = "Ausgabe-&Pfad:", Location = new Point(3, 3), AutoSize = true });
			this.Controls.Add(new Label { Name = "label_DataPath", Text = "Daten-&Pfad:", Location = new Point(3, 31), AutoSize = true });
			this.Controls.Add(new Label { Name = "label_Scaling", Text = "Skalierung:", Location = new Point(3, 58), AutoSize = true });
			this.Controls.Add(this.folderSelection_OutputPath);
			this.Controls.Add(this.folderSelection_CompilePath);
			this.Controls.Add(this.numericUpDown_FontScaling);
			this.Controls.Add(this.numericUpDown_ImageScaling);
			this.Name = "RtfSettingsActuator";
			this.Size = new Size(442, 110);
			this.ResumeLayout(false);
		}
	}
}
