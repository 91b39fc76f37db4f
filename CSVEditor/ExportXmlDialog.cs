/*
 * Dialog that asks for an XML root element name and a grouping depth, and shows a live XML preview
 * of sample rows. The caller passes the preview rows, columns, initial depth and maximum depth
 * through Init before showing it. Editing either field rebuilds the preview through
 * RefreshPreview. After the dialog closes, Result returns the chosen depth and root name.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace CSVEditor
{
	public class ExportXmlDialog : Form
	{
		private List<string[]> preview_data;
		private string[] column_list;
		private int grouping_level;
		private int max_level;

		private System.ComponentModel.IContainer components;
		private Label label_GroupingLevel;
		private NumericUpDown numericUpDown_GroupingLevel;
		private Button button_Ok;
		private Button button_Cancel;
		private CheckBox checkBox_CoulumnType;
		private Label label_RootName;
		private TextBox textBox_RootName;
		private Label label_Preview;
		private TextBox textBox_Preview;

		public ExportXmlDialog()
		{
			InitializeComponent();
			lannevik.Framework.Language.Paint(this);
		}

		public void Init(List<string[]> PreviewData, string[] ColumnList, int GroupingLevel, int MaxLevel)
		{
			preview_data = PreviewData;
			grouping_level = GroupingLevel;
			max_level = MaxLevel;
			column_list = ColumnList;
		}

		void ExportXml_Shown(object sender, EventArgs e)
		{
			numericUpDown_GroupingLevel.Value = grouping_level;
			numericUpDown_GroupingLevel.Maximum = max_level;
		}

		/// <summary>
		/// The depth is updated only by Ok; after Cancel this returns the value passed to Init.
		/// </summary>
		public int Result( out string RootName )
		{
			RootName = textBox_RootName.Text;
			return grouping_level;
		}

		void button_Ok_Click(object sender, EventArgs e)
		{
			grouping_level = (int) numericUpDown_GroupingLevel.Value;
			DialogResult = DialogResult.OK;
		}

		void button_Cancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// An empty root name is previewed as CSVeditor_XML_Export, but Result still returns the
		/// empty text.
		/// </summary>
		void RefreshPreview()
		{
			string name = textBox_RootName.Text;
			if (lannevik.Text.Edit.IsEmpty(name)) {
				name = "CSVeditor_XML_Export";
			}

			lannevik.IO.Export.ListToXml export = new lannevik.IO.Export.ListToXml();
			export.Init(name, "Filename");
			export.Init(preview_data, column_list);
			export.ExportXml("", (int) numericUpDown_GroupingLevel.Value, 200);

			name = export.Result();
			textBox_Preview.Text = name;
		}

		void SomethingChanged(object sender, EventArgs e)
		{
			RefreshPreview();
		}

		protected override void Dispose(bool disposing)
		{
			if ( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			label_GroupingLevel = new System.Windows.Forms.Label();
			numericUpDown_GroupingLevel = new System.Windows.Forms.NumericUpDown();
			button_Ok = new System.Windows.Forms.Button();
			button_Cancel = new System.Windows.Forms.Button();
			checkBox_CoulumnType = new System.Windows.Forms.CheckBox();
			label_RootName = new System.Windows.Forms.Label();
			textBox_RootName = new System.Windows.Forms.TextBox();
			label_Preview = new System.Windows.Forms.Label();
			textBox_Preview = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_GroupingLevel)).BeginInit();
			this.SuspendLayout();
			// 
			// label_GroupingLevel
			// 
			this.label_GroupingLevel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.label_GroupingLevel.AutoSize = true;
			this.label_GroupingLevel.Location = new System.Drawing.Point(12, 297);
			this.label_GroupingLevel.Name = "label_GroupingLevel";
			this.label_GroupingLevel.Size = new System.Drawing.Size(87, 13);
			this.label_GroupingLevel.TabIndex = 4;
			this.label_GroupingLevel.Text = "&Grupierungstiefe:";
			// 
			// numericUpDown_GroupingLevel
			// 
			this.numericUpDown_GroupingLevel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.numericUpDown_GroupingLevel.Location = new System.Drawing.Point(154, 295);
			this.numericUpDown_GroupingLevel.Name = "numericUpDown_GroupingLevel";
			this.numericUpDown_GroupingLevel.Size = new System.Drawing.Size(46, 20);
			this.numericUpDown_GroupingLevel.TabIndex = 5;
			this.numericUpDown_GroupingLevel.ValueChanged += new System.EventHandler(this.SomethingChanged);
			// 
			// button_Ok
			// 
			this.button_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
			this.button_Ok.Location = new System.Drawing.Point(403, 335);
			this.button_Ok.Name = "button_Ok";
			this.button_Ok.Size = new System.Drawing.Size(75, 23);
			this.button_Ok.TabIndex = 7;
			this.button_Ok.Text = "Ok";
			this.button_Ok.UseVisualStyleBackColor = true;
			this.button_Ok.Click += new System.EventHandler(this.button_Ok_Click);
			// 
			// button_Cancel
			// 
			this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
			this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button_Cancel.Location = new System.Drawing.Point(496, 335);
			this.button_Cancel.Name = "button_Cancel";
			this.button_Cancel.Size = new System.Drawing.Size(75, 23);
			this.button_Cancel.TabIndex = 8;
			this.button_Cancel.Text = "Abbrechen";
			this.button_Cancel.UseVisualStyleBackColor = true;
			this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
			// 
			// checkBox_CoulumnType
			// 
			this.checkBox_CoulumnType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
			this.checkBox_CoulumnType.AutoSize = true;
			this.checkBox_CoulumnType.Enabled = false;
			this.checkBox_CoulumnType.Location = new System.Drawing.Point(403, 298);
			this.checkBox_CoulumnType.Name = "checkBox_CoulumnType";
			this.checkBox_CoulumnType.Size = new System.Drawing.Size(126, 17);
			this.checkBox_CoulumnType.TabIndex = 6;
			this.checkBox_CoulumnType.Text = "Spaltentyp ausgeben";
			this.checkBox_CoulumnType.UseVisualStyleBackColor = true;
			this.checkBox_CoulumnType.Visible = false;
			// 
			// label_RootName
			// 
			this.label_RootName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.label_RootName.AutoSize = true;
			this.label_RootName.Location = new System.Drawing.Point(12, 271);
			this.label_RootName.Name = "label_RootName";
			this.label_RootName.Size = new System.Drawing.Size(136, 13);
			this.label_RootName.TabIndex = 2;
			this.label_RootName.Text = "Name des &Wurzelelements:";
			// 
			// textBox_RootName
			// 
			this.textBox_RootName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.textBox_RootName.Location = new System.Drawing.Point(154, 268);
			this.textBox_RootName.Name = "textBox_RootName";
			this.textBox_RootName.Size = new System.Drawing.Size(168, 20);
			this.textBox_RootName.TabIndex = 3;
			this.textBox_RootName.TextChanged += new System.EventHandler(this.SomethingChanged);
			// 
			// label_Preview
			// 
			this.label_Preview.AutoSize = true;
			this.label_Preview.Location = new System.Drawing.Point(12, 9);
			this.label_Preview.Name = "label_Preview";
			this.label_Preview.Size = new System.Drawing.Size(57, 13);
			this.label_Preview.TabIndex = 0;
			this.label_Preview.Text = "&Voransicht";
			// 
			// textBox_Preview
			// 
			this.textBox_Preview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox_Preview.Location = new System.Drawing.Point(10, 25);
			this.textBox_Preview.Multiline = true;
			this.textBox_Preview.Name = "textBox_Preview";
			this.textBox_Preview.ReadOnly = true;
			this.textBox_Preview.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox_Preview.Size = new System.Drawing.Size(561, 227);
			this.textBox_Preview.TabIndex = 1;
			this.textBox_Preview.WordWrap = false;
			// 
			// ExportXmlDialog
			// 
			this.AcceptButton = this.button_Ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button_Cancel;
			this.ClientSize = new System.Drawing.Size(583, 370);
			this.Controls.Add(this.textBox_Preview);
			this.Controls.Add(this.label_Preview);
			this.Controls.Add(this.textBox_RootName);
			this.Controls.Add(this.label_RootName);
			this.Controls.Add(this.checkBox_CoulumnType);
			this.Controls.Add(this.button_Cancel);
			this.Controls.Add(this.button_Ok);
			this.Controls.Add(this.numericUpDown_GroupingLevel);
			this.Controls.Add(this.label_GroupingLevel);
			this.MinimumSize = new System.Drawing.Size(500, 320);
			this.Name = "ExportXmlDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "XML Export";
			this.Shown += new System.EventHandler(this.ExportXml_Shown);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_GroupingLevel)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
