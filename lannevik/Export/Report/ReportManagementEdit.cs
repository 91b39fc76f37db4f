/*
 * Modal dialog that collects a report name and a file path for the report manager. Both properties
 * read and write the text box and filename selector directly, and the OK or Cancel button sets
 * DialogResult, which ends ShowDialog with that result.
 */
using System;
using System.Windows.Forms;

using lannevik.Actuator;
using lannevik.Dialog;
using lannevik.Framework;

namespace lannevik.Export.Report
	{
	public partial class ReportManagementEdit : Form
		{
		public ReportManagementEdit()
			{
			InitializeComponent();
			Language.Paint(this);
			DialogScaling.ScaleDialog(this);
			}

		public String Value
			{
			get { return filenameSelection.Value; }
			set { filenameSelection.Value = value; }
			}
		
		public String ReportName
			{
			get { return textBox_Name.Text; }
			set { textBox_Name.Text = value; }
			}
			
		/// <summary>
		/// Any other result from the button bar leaves DialogResult unchanged.
		/// </summary>
		private void okCancel_Choosen(OkCancelResults Result)
			{
			switch (Result)
				{
				case OkCancelResults.OK :
					DialogResult = DialogResult.OK;
					break;
				
				case OkCancelResults.Cancel :
					DialogResult = DialogResult.Cancel;
					break;
				}
			}
		}
	}
