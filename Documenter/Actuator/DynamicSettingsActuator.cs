/*
 * Edits settings for dynamic output: the output path, the link and path prefixes, and font and
 * image scaling. Value reads the controls into a new DynamicSettings through UniControls.Pop and
 * writes a given one back through UniControls.Push.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Documenter.Structure;
using lannevik.Actuator;
using lannevik.Actuator.Dialog;
using lannevik.Generic.Actuator;

namespace Documenter.Actuator
{
	public class DynamicSettingsActuator : UserControl
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label_LinkPrefix;
		private System.Windows.Forms.TextBox textBox_LinkPrefix;
		private System.Windows.Forms.TextBox textBox_PathPrefix;
		private System.Windows.Forms.Label label_PathPrefix;
		private FileFolderSelection folderSelection_OutputPath;
		private Label label_OutputPath;
		private NumericUpDown numericUpDown_FontScaling;
		private Label label_Scaling;
		private NumericUpDown numericUpDown_ImageScaling;
		public DynamicSettingsActuator()
		{
			InitializeComponent();
		}
		public DynamicSettings Value
		{
			get
			{
				DynamicSettings value = new DynamicSettings();
				UniControls.Pop(value, this);
				// Backslashes become forward slashes in both prefixes, so an entry like "docs\api"
				// comes back as "docs/api". Only the returned object changes; the text boxes keep
				// what was typed.
				value.LinkPrefix = value.LinkPrefix.Replace('\\', '/');
				value.PathPrefix = value.PathPrefix.Replace('\\', '/');
				return value;
			}
			set
			{
				// A null assignment is ignored and leaves the current entries in place.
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
			this.label_LinkPrefix = new System.Windows.Forms.Label();
			this.textBox_LinkPrefix = new System.Windows.Forms.TextBox();
			this.textBox_PathPrefix = new System.Windows.Forms.TextBox();
			this.label_PathPrefix = new System.Windows.Forms.Label();
			this.folderSelection_OutputPath = new lannevik.Actuator.Dialog.FileFolderSelection();
			this.label_OutputPath = new System.Windows.Forms.Label();
			this.numericUpDown_FontScaling = new System.Windows.Forms.NumericUpDown();
			this.label_Scaling = new System.Windows.Forms.Label();
			this.numericUpDown_ImageScaling = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_FontScaling)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ImageScaling)).BeginInit();
			this.SuspendLayout();
			// 
			// label_LinkPrefix
			// 
			this.label_LinkPrefix.AutoSize = true;
			this.label_LinkPrefix.Location = new System.Drawing.Point(1, 32);
			this.label_LinkPrefix.Name = "label_LinkPrefix";
			this.label_LinkPrefix.Size = new System.Drawing.Size(79, 13);
			this.label_LinkPrefix.TabIndex = 2;
			this.label_LinkPrefix.Text = "Prefix für &Links:";
			// 
			// textBox_LinkPrefix
			// 
			this.textBox_LinkPrefix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBox_LinkPrefix.Location = new System.Drawing.Point(100, 28);
			this.textBox_LinkPrefix.Name = "textBox_LinkPrefix";
			this.textBox_LinkPrefix.Size = new System.Drawing.Size(386, 20);
			this.textBox_LinkPrefix.TabIndex = 3;
			// 
			// textBox_PathPrefix
			// 
			this.textBox_PathPrefix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBox_PathPrefix.Location = new System.Drawing.Point(100, 55);
			this.textBox_PathPrefix.Name = "textBox_PathPrefix";
			this.textBox_PathPrefix.Size = new System.Drawing.Size(386, 20);
			this.textBox_PathPrefix.TabIndex = 5;
			// 
			// label_PathPrefix
			// 
			this.label_PathPrefix.AutoSize = true;
			this.label_PathPrefix.Location = new System.Drawing.Point(1, 58);
			this.label_PathPrefix.Name = "label_PathPrefix";
			this.label_PathPrefix.Size = new System.Drawing.Size(76, 13);
			this.label_PathPrefix.TabIndex = 4;
			this.label_PathPrefix.Text = "Prefix für P&fad:";
			// 
			// folderSelection_OutputPath
			// 
			this.folderSelection_OutputPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.folderSelection_OutputPath.Location = new System.Drawing.Point(100, 0);
			this.folderSelection_OutputPath.Name = "folderSelection_OutputPath";
			this.folderSelection_OutputPath.Size = new System.Drawing.Size(386, 22);
			this.folderSelection_OutputPath.TabIndex = 1;
			this.folderSelection_OutputPath.Value = "";
			// 
			// label_OutputPath
			// 
			this.label_OutputPath.AutoSize = true;
			this.label_OutputPath.Location = new System.Drawing.Point(3, 3);
			this.label_OutputPath.Name = "label_OutputPath";
			this.label_OutputPath.Size = new System.Drawing.Size(77, 13);
			this.label_OutputPath.TabIndex = 0;
			this.label_OutputPath.Text = "Ausgabe-&Pfad:";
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
			this.numericUpDown_FontScaling.TabIndex = 22;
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
			this.label_Scaling.TabIndex = 21;
			this.label_Scaling.Text = "Skalierung:";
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
			this.numericUpDown_ImageScaling.TabIndex = 23;
			this.numericUpDown_ImageScaling.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.numericUpDown_ImageScaling.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// DynamicSettingsActuator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.numericUpDown_ImageScaling);
			this.Controls.Add(this.numericUpDown_FontScaling);
			this.Controls.Add(this.label_Scaling);
			this.Controls.Add(this.folderSelection_OutputPath);
			this.Controls.Add(this.label_OutputPath);
			this.Controls.Add(this.textBox_PathPrefix);
			this.Controls.Add(this.label_PathPrefix);
			this.Controls.Add(this.textBox_LinkPrefix);
			this.Controls.Add(this.label_LinkPrefix);
			this.Name = "DynamicSettingsActuator";
			this.Size = new System.Drawing.Size(486, 278);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_FontScaling)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ImageScaling)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
