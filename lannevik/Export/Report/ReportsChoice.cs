/*
 * Modal picker for one report from a list supplied by the caller. The caller calls Init, then
 * ShowDialog, and reads Value after an OK result. The window position is restored on load and
 * saved on closing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using lannevik.Dialog;
using lannevik.Framework;

namespace lannevik.Export.Report
	{
	public partial class ReportsChoice : Form
		{
		public ReportsChoice()
			{
			InitializeComponent();
			Language.Paint(this);
			DialogScaling.ScaleDialog(this);
			}

		private void ReportsChoice_Load(Object sender,EventArgs e)
			{
			Persistence.FormPosRestore(this,false);
			}
			
		private void ReportsChoice_FormClosing(Object sender,FormClosingEventArgs e)
			{
			Persistence.FormPosSave(this,false);
			}
		
		public void Init(List<ReportListItem> Reports)
			{
			selectionList.Add(Reports);
			}
			
		private void okCancel_Choosen(lannevik.Actuator.OkCancelResults Result)
			{
			switch (Result)
				{
				case lannevik.Actuator.OkCancelResults.OK :
					report_item = selectionList.SelectedItem<ReportListItem>();
					// OK with nothing selected plays a failure sound and returns without setting
					// DialogResult.
					if (report_item == null)
						{
						Media.Audio.Sound.Fail();
						return;
						}
					DialogResult = DialogResult.OK;
					break;
				
				case lannevik.Actuator.OkCancelResults.Cancel :
					break;
				}
			}

		private ReportListItem
			report_item;
		/// <summary>
		/// Null unless OK was pressed with a row selected.
		/// </summary>
		public ReportListItem Value
			{
			get { return report_item; }
			}
		}
	}
