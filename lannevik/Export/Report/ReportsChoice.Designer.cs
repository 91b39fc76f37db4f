using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using lannevik.Actuator;

namespace lannevik.Export.Report
	{
	partial class ReportsChoice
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
            this.label_Choice = new System.Windows.Forms.Label();
            this.okCancel = new lannevik.Actuator.OkCancel();
            this.selectionList = new lannevik.Actuator.SelectionList();
            this.SuspendLayout();
            // 
            // label_Choice
            // 
            this.label_Choice.AutoSize = true;
            this.label_Choice.Location = new System.Drawing.Point(12, 9);
            this.label_Choice.Name = "label_Choice";
            this.label_Choice.Size = new System.Drawing.Size(35, 13);
            this.label_Choice.TabIndex = 0;
            this.label_Choice.Text = "label1";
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
            this.okCancel.Location = new System.Drawing.Point(0, 253);
            this.okCancel.Name = "okCancel";
            this.okCancel.Size = new System.Drawing.Size(327, 26);
            this.okCancel.TabIndex = 2;
            this.okCancel.Choosen += new lannevik.Actuator.OkCancelChoosen(this.okCancel_Choosen);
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
            selectionListColumnItem1.Text = "Name";
            selectionListColumnItem1.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            selectionListColumnItem1.Width = null;
            this.selectionList.ColumnItems.Add(selectionListColumnItem1);
            this.selectionList.LanguagePrefix = "ReportChoice";
            this.selectionList.Location = new System.Drawing.Point(12, 25);
            this.selectionList.Name = "selectionList";
            this.selectionList.Selected = -1;
            this.selectionList.Size = new System.Drawing.Size(303, 222);
            this.selectionList.TabIndex = 1;
            this.selectionList.UpdateOnEnabled = false;
            // 
            // ReportsChoice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(327, 279);
            this.Controls.Add(this.okCancel);
            this.Controls.Add(this.selectionList);
            this.Controls.Add(this.label_Choice);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(343, 313);
            this.Name = "ReportsChoice";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ReportsChoice_FormClosing);
            this.Load += new System.EventHandler(this.ReportsChoice_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

			}
		private Label label_Choice;
		private SelectionList selectionList;
		private OkCancel okCancel;
		}
	}
