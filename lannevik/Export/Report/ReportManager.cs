/*
 * Manages report files stored as database blobs, grouped by a range value from an enum chosen in
 * the combo box. Init must run first so the combo box holds an enum value that the handlers cast.
 * Add and Replace show ReportManagementEdit, upload the chosen file, write a ReportListItem record
 * and reload the list through RangeChangeCallback. Remove deletes the record and its blob after
 * confirmation. All database work goes through the db handle taken at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using lannevik.Actuator; using lannevik.Actuator.Dialog;
using lannevik.Basic;
using lannevik.Database;
using lannevik.Delegates;
using lannevik.Dialog;
using lannevik.Export;
using lannevik.Framework;
using lannevik.IO;

namespace lannevik.Export.Report
	{
	using Enum = System.Enum;

	public partial class ReportManager : UserControl
		{
		/// <summary>
		/// Lets the constructor skip the database lookup when the control is opened in the
		/// designer.
		/// </summary>
		private Boolean
			Designtime = (LicenseManager.UsageMode == LicenseUsageMode.Designtime),
			Runtime = (LicenseManager.UsageMode != LicenseUsageMode.Designtime);
		
		private Mongo2x
			db;
		
		public ReportManager()
			{
			InitializeComponent();
			if (Designtime) return;
			db = Handles.DB;
			}

		private void ReportManager_Load(Object sender,EventArgs e)
			{
			// Reads ParentForm, so the control must sit on a form by the time it loads.
			menuStripReport.Font = FontScaling.AdaptedFont(menuStripReport.Font,ParentForm.Font.Size);
			toolStripReports.Font = FontScaling.AdaptedFont(toolStripReports.Font,ParentForm.Font.Size);
			}
		
		public void Init(Type EnumType)
			{
			// Registers RangeChangeCallback so that picking another range reloads the list, then
			// preselects the enum's first value.
			comboTextBox_Range.Init(EnumType,"ReportRange",8,8,40);
			comboTextBox_Range.Init(RangeChangeCallback);
			comboTextBox_Range.Value = Enum.GetValues(EnumType).GetValue(0);
			}

		private void MenuEditAdd_Click(Object sender,EventArgs e)
			{
			DialogResult
				Result;
			Boolean
				OK;
			PathFile
				pf;
			ReportManagementEdit
				rme = new ReportManagementEdit();
			ReportListItem
				NewItem;

			Result = rme.ShowDialog(this);
			if (Result != DialogResult.OK) return;
			
			pf = new PathFile(rme.Value,DirectoryItemTypes.File);
			NewItem = new ReportListItem();
			NewItem.ReportName = rme.ReportName;
			// The blob name joins range text and file name, for example range text A and pf.Name
			// sales.rpt give A_sales.rpt.
			NewItem.UsedName = comboTextBox_Range.Text + "_" + pf.Name;
			NewItem.Range = (Enum)comboTextBox_Range.Value;
			OK = db.BlobUpload(pf.PathFilename,NewItem.UsedName);
			// The record is written only after a successful upload, and a failed upload adds
			// nothing.
			if (OK)
				{
				db.Update(Constant.DATABASE_REPORT_LIST,NewItem,NewItem.UID);
				RangeChangeCallback();
				}
			else InfoDialog.ShowDialog(ParentForm,String.Empty,String.Empty,String.Empty,String.Empty);
			}

		private void MenuEditReplace_Click(Object sender,EventArgs e)
			{
			ReportListItem
				item;
			DialogResult
				Result;
			Boolean
				OK;
			PathFile
				pf;
			ReportManagementEdit
				rme;
			ReportListItem
				NewItem;

			item = selectionList.SelectedItem<ReportListItem>();
			if (item == null) return;

			rme = new ReportManagementEdit();
			// Only the name is prefilled, so the user must pick the file again.
			rme.ReportName = item.ReportName;
			Result = rme.ShowDialog(this);
			if (Result != DialogResult.OK) return;
			
			pf = new PathFile(rme.Value,DirectoryItemTypes.File);
			NewItem = new ReportListItem();
			NewItem.ReportName = rme.ReportName;
			NewItem.UsedName = comboTextBox_Range.Text + "_" + pf.Name;
			NewItem.Range = (Enum)comboTextBox_Range.Value;
			// The old record and blob are removed only after the new file is uploaded, so a failed
			// upload keeps the old report.
			OK = db.BlobUpload(pf.PathFilename,NewItem.UsedName);
			if (OK)
				{
				db.Remove(Constant.DATABASE_REPORT_LIST,item.UID);
				// When the new blob name equals the old one, the upload already wrote under that
				// name, so removing it would delete the new file.
				if (item.UsedName != NewItem.UsedName) db.BlobRemove(item.UsedName);
				// The replacement is saved as a new record under the current range, while the old
				// record was removed by its own UID.
				db.Update(Constant.DATABASE_REPORT_LIST,NewItem,NewItem.UID);
				RangeChangeCallback();
				}
			else InfoDialog.ShowDialog(ParentForm,String.Empty,String.Empty,String.Empty,String.Empty);
			}

		private void MenuEditRemove_Click(Object sender,EventArgs e)
			{
			ReportListItem
				ReportListItem;
			DialogResult
				dr;

			ReportListItem = selectionList.SelectedItem<ReportListItem>();
			if (ReportListItem == null) return;

			// Shows the report name two lines below the confirmation text.
			dr = OkCancelDialog.ShowDialog(ParentForm,"ReportManager","Title","Confirm",
				"\n\n" + ReportListItem.ReportName);
			if (dr != DialogResult.OK) return;

			db.Remove(Constant.DATABASE_REPORT_LIST,ReportListItem.UID);
			db.BlobRemove(ReportListItem.UsedName);
			// Drops the selected row directly instead of querying the database again.
			selectionList.Remove();
			}
			
		/// <summary>
		/// Loads the records whose Range.Value field equals the selected enum's ToString text,
		/// sorts them ascending with ReportListItem.CompareAscending and replaces the list
		/// contents.
		/// </summary>
		private void RangeChangeCallback()
			{
			Enum
				ReportRange = (Enum)comboTextBox_Range.Value;
			List<ReportListItem>
				rlis = db.GetAll<ReportListItem>(Constant.DATABASE_REPORT_LIST,"Range.Value",ReportRange.ToString());

			Generic.Sort.QuickSort<ReportListItem>.SortList(rlis,ReportListItem.CompareAscending);
			selectionList.Clear();
			selectionList.Add(rlis);
			}
		}
	}
