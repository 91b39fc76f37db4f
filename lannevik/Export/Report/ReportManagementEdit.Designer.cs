using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using lannevik.Actuator;
using lannevik.Actuator.Dialog;

namespace lannevik.Export.Report
	{
	partial class ReportManagementEdit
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
            this.label_ReportName = new System.Windows.Forms.Label();
            this.filenameSelection = new lannevik.Actuator.Dialog.FilenameSelection();
            this.label_PathFilename = new System.Windows.Forms.Label();
            this.textBox_Name = new System.Windows.Forms.TextBox();
            this.okCancel = new lannevik.Actuator.OkCancel();
            this.SuspendLayout();
            // 
            // label_ReportName
            // 
            this.label_ReportName.AutoSize = true;
            this.label_ReportName.Location = new System.Drawing.Point(12, 22);
            this.label_ReportName.Name = "label_ReportName";
            this.label_ReportName.Size = new System.Drawing.Size(35, 13);
            this.label_ReportName.TabIndex = 0;
            this.label_ReportName.Text = "label1";
            // 
            // filenameSelection
            // 
            this.filenameSelection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filenameSelection.Location = new System.Drawing.Point(15, 79);
            this.filenameSelection.Name = "filenameSelection";
            this.filenameSelection.Size = new System.Drawing.Size(444, 22);
            this.filenameSelection.TabIndex = 3;
            this.filenameSelection.Value = "";
            // 
            // label_PathFilename
            // 
            this.label_PathFilename.AutoSize = true;
            this.label_PathFilename.Location = new System.Drawing.Point(12, 63);
            this.label_PathFilename.Name = "label_PathFilename";
            this.label_PathFilename.Size = new System.Drawing.Size(35, 13);
            this.label_PathFilename.TabIndex = 2;
            this.label_PathFilename.Text = "label2";
            // 
            // textBox_Name
            // 
            this.textBox_Name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Name.Location = new System.Drawing.Point(15, 40);
            this.textBox_Name.Name = "textBox_Name";
            this.textBox_Name.Size = new System.Drawing.Size(423, 20);
            this.textBox_Name.TabIndex = 1;
            // 
            // okCancel
            // 
            this.okCancel.CloseForm = ((lannevik.Actuator.OkClickStyles)((lannevik.Actuator.OkClickStyles.OK | lannevik.Actuator.OkClickStyles.Cancel)));
            this.okCancel.DetailsEnabled = ((lannevik.Actuator.OkClickStyles)((((((((((((((lannevik.Actuator.OkClickStyles.OK | lannevik.Actuator.OkClickStyles.Cancel)
                        | lannevik.Actuator.OkClickStyles.Yes)
                        | lannevik.Actuator.OkClickStyles.No)
                        | lannevik.Actuator.OkClickStyles.Retry)
                        | lannevik.Actuator.OkClickStyles.Help)
                        | lannevik.Actuator.OkClickStyles.OK1)
                        | lannevik.Actuator.OkClickStyles.OK2)
                        | lannevik.Actuator.OkClickStyles.OK3)
                        | lannevik.Actuator.OkClickStyles.OK4)
                        | lannevik.Actuator.OkClickStyles.OK5)
                        | lannevik.Actuator.OkClickStyles.OK6)
                        | lannevik.Actuator.OkClickStyles.OK7)
                        | lannevik.Actuator.OkClickStyles.OK8)));
            this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okCancel.Location = new System.Drawing.Point(0, 123);
            this.okCancel.Name = "okCancel";
            this.okCancel.Size = new System.Drawing.Size(465, 26);
            this.okCancel.TabIndex = 4;
            this.okCancel.Choosen += new lannevik.Actuator.OkCancelChoosen(this.okCancel_Choosen);
            // 
            // ReportManagementEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(465, 149);
            this.Controls.Add(this.okCancel);
            this.Controls.Add(this.textBox_Name);
            this.Controls.Add(this.label_PathFilename);
            this.Controls.Add(this.filenameSelection);
            this.Controls.Add(this.label_ReportName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ReportManagementEdit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();

			}
		private Label label_ReportName;
		private FilenameSelection filenameSelection;
		private Label label_PathFilename;
		private TextBox textBox_Name;
		private OkCancel okCancel;
		}
	}
