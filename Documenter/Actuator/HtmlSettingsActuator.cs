/*
 * Edits HTML output settings: the output path, the page variation, and font and image scaling. The
 * constructor sets up the variation picker for HtmlVariation. After that, Value moves an
 * HtmlSettings object out of the controls through UniControls.Pop and into them through
 * UniControls.Push.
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
	public class HtmlSettingsActuator : UserControl
	{
		private System.ComponentModel.IContainer components = null;
		private FileFolderSelection folderSelection_OutputPath;
		private Label label_OutputPath;
		private NumericUpDown numericUpDown_FontScaling;
		private Label label_Scaling;
		private NumericUpDown numericUpDown_ImageScaling;
		private Label label_HtmlVariation;
		private ComboTextBox comboTextBox_HtmlVariation;
		public HtmlSettingsActuator()
		{
			InitializeComponent();
			// At design time the picker setup and its default are skipped. Only at run time does
			// the variation start as OnePerChapter, which is set after Init.
			if (lannevik.Framework.Setting.Designtime) { return; }
			this.comboTextBox_HtmlVariation.Init<HtmlVariation>("HtmlVariation", 4, 4, 100);
			this.comboTextBox_HtmlVariation.Value = HtmlVariation.OnePerChapter;
		}
		public HtmlSettings Value
		{
			get
			{
				HtmlSettings value = new HtmlSettings();
				UniControls.Pop(value, this);
				return value;
			}
			set
			{
				// A null assignment is ignored and leaves the controls as they are.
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
			this.folderSelection_OutputPath = new lannevik.Actuator.Dialog.FileFolderSelection();
			this.label_OutputPath = new System.Windows.Forms.Label();
			this.numericUpDown_FontScaling = new System.Windows.Forms.NumericUpDown();
			this.label_Scaling = new System.Windows.Forms.Label();
			this.numericUpDown_ImageScaling = new System.Windows.Forms.NumericUpDown();
			this.label_HtmlVariation = new System.Windows.Forms.Label();
			this.comboTextBox_HtmlVariation = new lannevik.Actuator.ComboTextBox();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_FontScaling)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ImageScaling)).BeginInit();
			this.SuspendLayout();
			// 
			// folderSelection_OutputPath
			// 
			this.folderSelection_OutputPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.folderSelection_OutputPath.Location = new System.Drawing.Point(100, 0);
			this.folderSelection_OutputPath.Name = "folderSelection_OutputPath";
			this.folderSelection_OutputPath.Size = new System.Drawing.Size(372, 22);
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
			this.numericUpDown_FontScaling.TabIndex = 7;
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
			this.label_Scaling.TabIndex = 6;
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
			this.numericUpDown_ImageScaling.TabIndex = 8;
			this.numericUpDown_ImageScaling.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.numericUpDown_ImageScaling.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// label_HtmlVariation
			// 
			this.label_HtmlVariation.AutoSize = true;
			this.label_HtmlVariation.Location = new System.Drawing.Point(3, 61);
			this.label_HtmlVariation.Name = "label_HtmlVariation";
			this.label_HtmlVariation.Size = new System.Drawing.Size(51, 13);
			this.label_HtmlVariation.TabIndex = 4;
			this.label_HtmlVariation.Text = "&Variation:";
			// 
			// comboTextBox_HtmlVariation
			// 
			this.comboTextBox_HtmlVariation.EmptyAllowed = false;
			this.comboTextBox_HtmlVariation.Index = -1;
			this.comboTextBox_HtmlVariation.Location = new System.Drawing.Point(100, 59);
			this.comboTextBox_HtmlVariation.Margin = new System.Windows.Forms.Padding(0);
			this.comboTextBox_HtmlVariation.Name = "comboTextBox_HtmlVariation";
			this.comboTextBox_HtmlVariation.Size = new System.Drawing.Size(157, 21);
			this.comboTextBox_HtmlVariation.TabIndex = 5;
			// 
			// HtmlSettingsActuator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.comboTextBox_HtmlVariation);
			this.Controls.Add(this.label_HtmlVariation);
			this.Controls.Add(this.numericUpDown_ImageScaling);
			this.Controls.Add(this.numericUpDown_FontScaling);
			this.Controls.Add(this.label_Scaling);
			this.Controls.Add(this.folderSelection_OutputPath);
			this.Controls.Add(this.label_OutputPath);
			this.Name = "HtmlSettingsActuator";
			this.Size = new System.Drawing.Size(472, 187);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_FontScaling)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ImageScaling)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
