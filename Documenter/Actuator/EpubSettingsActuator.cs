/*
 * Edits EPUB output settings: the output path, the data path, and font and image scaling. Each
 * read of Value creates a new EpubSettings filled through UniControls.Pop, and assigning one
 * pushes it into the controls with UniControls.Push.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Documenter.Structure;
using lannevik.Actuator;
using lannevik.Actuator.Dialog;
using lannevik.Generic.Actuator;

namespace Documenter.Actuator
{
	public class EpubSettingsActuator : UserControl
	{
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Image scaling runs from 0.05 to 2 in steps of 0.05, with a default of 1. Font scaling
		/// has a higher minimum of 0.4.
		/// </summary>
		private NumericUpDown numericUpDown_ImageScaling;
		private NumericUpDown numericUpDown_FontScaling;
		private Label label_Scaling;
		private FileFolderSelection folderSelection_CompilePath;
		private Label label_DataPath;
		private FileFolderSelection folderSelection_OutputPath;
		private Label label_OutputPath;
		public EpubSettingsActuator()
		{
			InitializeComponent();
		}
		public EpubSettings Value
		{
			get
			{
				EpubSettings value = new EpubSettings();
				UniControls.Pop(value, this);
				return value;
			}
			set
			{
				if (value == null) { return; }
				UniControls.Push(value, this);
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.numericUpDown_ImageScaling = new System.Windows.Forms.NumericUpDown();
			this.numericUpDown_FontScaling = new System.Windows.Forms.NumericUpDown();
			this.label_Scaling = new System.Windows.Forms.Label();
			this.folderSelection_CompilePath = new lannevik.Actuator.Dialog.FileFolderSelection();
			this.label_DataPath = new System.Windows.Forms.Label();
			this.folderSelection_OutputPath = new lannevik.Actuator.Dialog.FileFolderSelection();
			this.label_OutputPath = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ImageScaling)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_FontScaling)).BeginInit();
			this.SuspendLayout();
			// 
			// numericUpDown_ImageScaling
			// 
			this.numericUpDown_ImageScaling.DecimalPlaces = 2;
			this.numericUpDown_ImageScaling.Increment = new decimal(new int[] {
            5,
            0,
            0,
            131072});
			this.numericUpDown_ImageScaling.Location = new System.Drawing.Point(174, 96);
			this.numericUpDown_ImageScaling.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.numericUpDown_ImageScaling.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            131072});
			this.numericUpDown_ImageScaling.Name = "numericUpDown_ImageScaling";
			this.numericUpDown_ImageScaling.Size = new System.Drawing.Size(62, 20);
			this.numericUpDown_ImageScaling.TabIndex = 31;
			this.numericUpDown_ImageScaling.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.numericUpDown_ImageScaling.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// numericUpDown_FontScaling
			// 
			this.numericUpDown_FontScaling.DecimalPlaces = 2;
			this.numericUpDown_FontScaling.Increment = new decimal(new int[] {
            5,
            0,
            0,
            131072});
			this.numericUpDown_FontScaling.Location = new System.Drawing.Point(100, 96);
			this.numericUpDown_FontScaling.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.numericUpDown_FontScaling.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            65536});
			this.numericUpDown_FontScaling.Name = "numericUpDown_FontScaling";
			this.numericUpDown_FontScaling.Size = new System.Drawing.Size(62, 20);
			this.numericUpDown_FontScaling.TabIndex = 30;
			this.numericUpDown_FontScaling.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.numericUpDown_FontScaling.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// label_Scaling
			// 
			this.label_Scaling.AutoSize = true;
			this.label_Scaling.Location = new System.Drawing.Point(3, 98);
			this.label_Scaling.Name = "label_Scaling";
			this.label_Scaling.Size = new System.Drawing.Size(60, 13);
			this.label_Scaling.TabIndex = 29;
			this.label_Scaling.Text = "Skalierung:";
			// 
			// folderSelection_CompilePath
			// 
			this.folderSelection_CompilePath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.folderSelection_CompilePath.Location = new System.Drawing.Point(100, 28);
			this.folderSelection_CompilePath.Name = "folderSelection_CompilePath";
			this.folderSelection_CompilePath.Size = new System.Drawing.Size(342, 22);
			this.folderSelection_CompilePath.TabIndex = 28;
			this.folderSelection_CompilePath.Value = "";
			// 
			// label_DataPath
			// 
			this.label_DataPath.AutoSize = true;
			this.label_DataPath.Location = new System.Drawing.Point(3, 31);
			this.label_DataPath.Name = "label_DataPath";
			this.label_DataPath.Size = new System.Drawing.Size(64, 13);
			this.label_DataPath.TabIndex = 27;
			this.label_DataPath.Text = "Daten-&Pfad:";
			// 
			// folderSelection_OutputPath
			// 
			this.folderSelection_OutputPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.folderSelection_OutputPath.Location = new System.Drawing.Point(100, 0);
			this.folderSelection_OutputPath.Name = "folderSelection_OutputPath";
			this.folderSelection_OutputPath.Size = new System.Drawing.Size(342, 22);
			this.folderSelection_OutputPath.TabIndex = 26;
			this.folderSelection_OutputPath.Value = "";
			// 
			// label_OutputPath
			// 
			this.label_OutputPath.AutoSize = true;
			this.label_OutputPath.Location = new System.Drawing.Point(3, 3);
			this.label_OutputPath.Name = "label_OutputPath";
			this.label_OutputPath.Size = new System.Drawing.Size(77, 13);
			this.label_OutputPath.TabIndex = 25;
			this.label_OutputPath.Text = "Ausgabe-&Pfad:";
			// 
			// EpubSettingsActuator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.numericUpDown_ImageScaling);
			this.Controls.Add(this.numericUpDown_FontScaling);
			this.Controls.Add(this.label_Scaling);
			this.Controls.Add(this.folderSelection_CompilePath);
			this.Controls.Add(this.label_DataPath);
			this.Controls.Add(this.folderSelection_OutputPath);
			this.Controls.Add(this.label_OutputPath);
			this.Name = "EpubSettingsActuator";
			this.Size = new System.Drawing.Size(442, 150);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ImageScaling)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_FontScaling)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
