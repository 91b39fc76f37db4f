using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using lannevik.Actuator;

namespace lannevik.Export.Report
	{
	partial class ReportManager
		{
		private IContainer components = null;
		
		protected override void Dispose(Boolean disposing)
			{
			if (disposing && (components != null))
				{
				components.Dispose();
				}
			base.Dispose(disposing);
			}
		
		private void InitializeComponent()
			{
            lannevik.Actuator.SelectionListColumnItem selectionListColumnItem1 = new lannevik.Actuator.SelectionListColumnItem();
            this.menuStripReport = new System.Windows.Forms.MenuStrip();
            this.MenuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuEditAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuEditReplace = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuEditRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripReports = new System.Windows.Forms.ToolStrip();
            this.ToolEditReplace = new System.Windows.Forms.ToolStripButton();
            this.ToolEditAdd = new System.Windows.Forms.ToolStripButton();
            this.ToolEditRemove = new System.Windows.Forms.ToolStripButton();
            this.label_Range = new System.Windows.Forms.Label();
            this.selectionList = new lannevik.Actuator.SelectionList();
            this.comboTextBox_Range = new lannevik.Actuator.ComboTextBox();
            this.menuStripReport.SuspendLayout();
            this.toolStripReports.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStripReport
            // 
            this.menuStripReport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuEdit});
            this.menuStripReport.Location = new System.Drawing.Point(0, 0);
            this.menuStripReport.Name = "menuStripReport";
            this.menuStripReport.Size = new System.Drawing.Size(500, 24);
            this.menuStripReport.TabIndex = 0;
            this.menuStripReport.Text = "menuStrip1";
            // 
            // MenuEdit
            // 
            this.MenuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuEditAdd,
            this.MenuEditReplace,
            this.MenuEditRemove});
            this.MenuEdit.Name = "MenuEdit";
            this.MenuEdit.Size = new System.Drawing.Size(75, 20);
            this.MenuEdit.Text = "Bearbeiten";
            // 
            // MenuEditAdd
            // 
            this.MenuEditAdd.Image = lannevik.Export.Report.Properties.Resources.xhtml_add;
            this.MenuEditAdd.Name = "MenuEditAdd";
            this.MenuEditAdd.ShortcutKeys = System.Windows.Forms.Keys.F4;
            this.MenuEditAdd.Size = new System.Drawing.Size(175, 22);
            this.MenuEditAdd.Text = "Hinzufügen";
            this.MenuEditAdd.Click += new System.EventHandler(this.MenuEditAdd_Click);
            // 
            // MenuEditReplace
            // 
            this.MenuEditReplace.Image = lannevik.Export.Report.Properties.Resources.xhtml;
            this.MenuEditReplace.Name = "MenuEditReplace";
            this.MenuEditReplace.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.MenuEditReplace.Size = new System.Drawing.Size(175, 22);
            this.MenuEditReplace.Text = "&Ersetzen";
            this.MenuEditReplace.Click += new System.EventHandler(this.MenuEditReplace_Click);
            // 
            // MenuEditRemove
            // 
            this.MenuEditRemove.Image = lannevik.Export.Report.Properties.Resources.xhtml_delete;
            this.MenuEditRemove.Name = "MenuEditRemove";
            this.MenuEditRemove.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Delete)));
            this.MenuEditRemove.Size = new System.Drawing.Size(175, 22);
            this.MenuEditRemove.Text = "&Löschen";
            this.MenuEditRemove.Click += new System.EventHandler(this.MenuEditRemove_Click);
            // 
            // toolStripReports
            // 
            this.toolStripReports.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolEditReplace,
            this.ToolEditAdd,
            this.ToolEditRemove});
            this.toolStripReports.Location = new System.Drawing.Point(0, 24);
            this.toolStripReports.Name = "toolStripReports";
            this.toolStripReports.Size = new System.Drawing.Size(500, 25);
            this.toolStripReports.TabIndex = 1;
            // 
            // ToolEditReplace
            // 
            this.ToolEditReplace.Image = lannevik.Export.Report.Properties.Resources.xhtml;
            this.ToolEditReplace.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolEditReplace.Name = "ToolEditReplace";
            this.ToolEditReplace.Size = new System.Drawing.Size(39, 22);
            this.ToolEditReplace.Text = "F2";
            this.ToolEditReplace.Click += new System.EventHandler(this.MenuEditReplace_Click);
            // 
            // ToolEditAdd
            // 
            this.ToolEditAdd.Image = lannevik.Export.Report.Properties.Resources.xhtml_add;
            this.ToolEditAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolEditAdd.Name = "ToolEditAdd";
            this.ToolEditAdd.Size = new System.Drawing.Size(39, 22);
            this.ToolEditAdd.Text = "F4";
            this.ToolEditAdd.Click += new System.EventHandler(this.MenuEditAdd_Click);
            // 
            // ToolEditRemove
            // 
            this.ToolEditRemove.Image = lannevik.Export.Report.Properties.Resources.xhtml_delete;
            this.ToolEditRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolEditRemove.Name = "ToolEditRemove";
            this.ToolEditRemove.Size = new System.Drawing.Size(74, 22);
            this.ToolEditRemove.Text = "Strg-Entf";
            this.ToolEditRemove.Click += new System.EventHandler(this.MenuEditRemove_Click);
            // 
            // label_Range
            // 
            this.label_Range.AutoSize = true;
            this.label_Range.Location = new System.Drawing.Point(8, 55);
            this.label_Range.Name = "label_Range";
            this.label_Range.Size = new System.Drawing.Size(10, 13);
            this.label_Range.TabIndex = 2;
            this.label_Range.Text = ".";
            // 
            // selectionList
            // 
            this.selectionList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.selectionList.AutoScroll = true;
            selectionListColumnItem1.Image = null;
            selectionListColumnItem1.LanguagePrefix = null;
            selectionListColumnItem1.Name = "ReportName";
            selectionListColumnItem1.SortComparer = null;
            selectionListColumnItem1.Text = "RN";
            selectionListColumnItem1.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            selectionListColumnItem1.Width = null;
            this.selectionList.ColumnItems.Add(selectionListColumnItem1);
            this.selectionList.LanguagePrefix = "ReportManager";
            this.selectionList.Location = new System.Drawing.Point(11, 76);
            this.selectionList.Name = "selectionList";
            this.selectionList.Selected = -1;
            this.selectionList.Size = new System.Drawing.Size(489, 186);
            this.selectionList.TabIndex = 5;
            this.selectionList.UpdateOnEnabled = false;
            // 
            // comboTextBox_Range
            // 
            this.comboTextBox_Range.AcceptReturn = lannevik.Actuator.AcceptReturnModes.None;
            this.comboTextBox_Range.AcceptUpDownMode = lannevik.Actuator.AcceptUpDownModes.Always;
            this.comboTextBox_Range.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboTextBox_Range.EmptyAllowed = false;
            this.comboTextBox_Range.Location = new System.Drawing.Point(71, 52);
            this.comboTextBox_Range.Margin = new System.Windows.Forms.Padding(0);
            this.comboTextBox_Range.Name = "comboTextBox_Range";
            this.comboTextBox_Range.Size = new System.Drawing.Size(429, 21);
            this.comboTextBox_Range.TabIndex = 3;
            // 
            // ReportManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.selectionList);
            this.Controls.Add(this.comboTextBox_Range);
            this.Controls.Add(this.label_Range);
            this.Controls.Add(this.toolStripReports);
            this.Controls.Add(this.menuStripReport);
            this.Name = "ReportManager";
            this.Size = new System.Drawing.Size(500, 262);
            this.Load += new System.EventHandler(this.ReportManager_Load);
            this.menuStripReport.ResumeLayout(false);
            this.menuStripReport.PerformLayout();
            this.toolStripReports.ResumeLayout(false);
            this.toolStripReports.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

			}
		private MenuStrip menuStripReport;
		private ToolStrip toolStripReports;
		private Label label_Range;
		private ComboTextBox comboTextBox_Range;
		private SelectionList selectionList;
		private ToolStripMenuItem MenuEdit;
		private ToolStripMenuItem MenuEditAdd;
		private ToolStripMenuItem MenuEditReplace;
		private ToolStripMenuItem MenuEditRemove;
		private ToolStripButton ToolEditReplace;
		private ToolStripButton ToolEditAdd;
		private ToolStripButton ToolEditRemove;
		}
	}
