/*
 * Methods of the main form that load delimited text into the lines grid, export grid rows to a
 * dBase file, evaluate row formulas, mark, remove and sort rows, and print. Loading reads the file
 * twice: up to 20 raw lines are previewed in a coding dialog, and then the whole file is read with
 * the confirmed separator, enclose and comment characters. Shared state lives in globals:
 * CodingData holds the coding settings, Lines and Data wrap the grids, current_using_data is the
 * open document, and Options plus Persistence keep settings between runs. Row marking is stored in
 * the RowTag placed in each row's Tag, and the remove, sort and coloring code all read it back
 * from there.
 */
using System;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic.FileIO;
using lannevik.Actuator;
using lannevik.Framework;
using lannevik.Structure;
using lannevik.Structure.CSV;
using lannevik.Database;
using lannevik.Transform;
using lannevik.Generic.Sort;

namespace CSVEditor
{
	public partial class Main : Form
	{
		// dBase Handling.
		private void DbaseOpenAs ()
		{
			OpenFileDialog ofd;
			
			// LUD starts from the newest last-used entry so the dialog can open in its folder; the
			// part name is copied only when that entry was a dBase file.
			PersistenceLastUsed LUD = new PersistenceLastUsed ();
			if (lannevik.Framework.Persistence.Data.LastUsedList.Count > 0)
			{
				LUD.PathFilename= lannevik.Framework.Persistence.Data.LastUsedList [0].PathFilename;
				if (lannevik.Framework.Persistence.Data.LastUsedList [0].FileType == lannevik.IO.File.FileTypes.dBase)
				{
					LUD.PartName = lannevik.Framework.Persistence.Data.LastUsedList [0].PartName;
				}
			}
			
			ofd = new OpenFileDialog ();
			ofd.CheckFileExists = true;
			ofd.CheckPathExists = true;
			
			if (lannevik.Text.Edit.IsNotEmpty (LUD.PathFilename)) {
				ofd.InitialDirectory = lannevik.IO.Directory.GetMinPath (LUD.PathFilename);
			} else {
				ofd.InitialDirectory = SpecialDirectories.MyDocuments;
			}
			// Cancelling the dialog returns quietly; only a failed DbaseOpenDoit shows an error.
			if (ofd.ShowDialog () != DialogResult.OK) {
				return;
			}
			LUD.PathFilename = ofd.FileName;
			
			if (!DbaseOpenDoit (LUD))
			{
				lannevik.Dialog.InfoDialog.ShowDialog (this, "", "Editor", "MsgErrDbaseLoad");
			}
		}
		
		private void FileLoadFailed ()
		{
			lannevik.Dialog.InfoDialog.ShowDialog (this, "", "MsgError", "MsgErrFileOpen");
		}
		
		/// <summary>
		/// Returns false when the file is missing or the header or body cannot be read. It returns
		/// true without loading anything when the coding dialog is cancelled, so a true result does
		/// not always mean the grid changed.
		/// </summary>
		private bool FileLoad (PersistenceLastUsed LUD)
		{
			if (!lannevik.IO.File.FileExists (LUD.PathFilename)) {
				return false;
			}
			
			bool Success=true;
			string line;
			List<string> dissected, comment;
			
			Byte[] data;
			List<Byte[]> data_mix = new List<Byte[]> ();
			int i;
			int row_index;
			DataGridViewRowCollection rows=null;
			
			/* Decide, whether it is a real CSV file or with other separation formatting.
			 * Simulate the loading and preview first lines.
			 */
			// The extension "lng" would be taken on TAB controlled files also. Add the folder as check of differentiation.
			
			PersistenceFileInfos pfi = LoadPersitenceFileInfo (LUD);
			// Per-file settings stored earlier replace the global coding, so the preview dialog
			// opens with the separator and encoding last used for this file.
			if (pfi != null) {
				globals.CodingData = pfi.CodingData;
			}
			
			// Slashes are turned into backslashes first, so a path written with forward slashes
			// still matches the "\Resources\" folder test.
			if (lannevik.IO.File.GetExtension (LUD.PathFilename) == "lng"
				&& lannevik.Text.Matches.MatchesString (LUD.PathFilename.Replace ('/', '\\'), "\\Resources\\", lannevik.Enum.MatchOrder.IsIncluded, true)) {
				LUD.Compressed = true;
				LUD.Encrypted = true;
			}
			
			// First pass: raw bytes of up to 20 lines for the preview. Null results past the end
			// are skipped, so a 5-line file yields 5 entries.
			lannevik.IO.Block.BlockReader block_reader = new lannevik.IO.Block.BlockReader (LUD.PathFilename);
			block_reader.UsedEncoding = globals.CodingData.EncodingType;
			lannevik.IO.Coding coding = lannevik.IO.Coding.Reader | lannevik.IO.Coding.LineSplit | lannevik.IO.Coding.Buffering;
			if (LUD.Compressed) {
				coding |= lannevik.IO.Coding.Zip;
			}
			if (LUD.Encrypted) {
				coding |= lannevik.IO.Coding.Encrypt;
				// The decryption key is the file name part of the path, so the same bytes under
				// another name are read with another Keycode.
				block_reader.Keycode = lannevik.IO.File.GetFilename (LUD.PathFilename);
			}
			lannevik.IO.Block.Transfer t = new lannevik.IO.Block.Transfer (coding, null);
			t.AsCSV = true;
			t.GetRawData = true;
			t.OpenReader (block_reader);
			for (i = 0; i < 20; i++)
			{
				data = t.ReadRawLine ();
				if (data != null) {
					data_mix.Add (data);
				}
			}
			t.CloseReader ();
			
			lannevik.Dialog.OpenTextFile otf = new lannevik.Dialog.OpenTextFile ();
			otf.InitOpen (globals.CodingData, data_mix);
			if (otf.ShowDialog (this) != DialogResult.OK) {
				return true;
			}
			globals.CodingData = otf.Result ();
			
			// A new PersistenceFileInfos is made when none was stored, because the headline code
			// below reads pfi.ColumnInfos.
			if (pfi == null) {
				pfi = new PersistenceFileInfos ();
			}
			pfi.CodingData = globals.CodingData;
			
			this.Cursor = Cursors.WaitCursor;
			NewDocument ();
			
			// in_event is raised while the grids are filled and disabled; on the success path it
			// is lowered again after the grids are re-enabled.
			globals.in_event++;
			globals.Lines.DGV.SuspendLayout ();
			globals.Lines.DGV.Enabled = false;
			globals.Data.DGV.Enabled = false;
			
			lannevik.IO.Block.BlockReader br;
			// The three enum choices are turned into characters once and reused for every line.
			char char_split = Enumeration<lannevik.Types.SplitChars>.ToChar (globals.CodingData.CharSplit);
			char char_enclose = Enumeration<lannevik.Types.EncloseChars>.ToChar (globals.CodingData.CharEnclose);
			char char_comment = Enumeration<lannevik.Types.CommentChars>.ToChar (globals.CodingData.CharComment);
			
			// The progress dialog first has no progress source; it is re-initialised with the
			// reader's PercentDone once the second reader is open.
			lannevik.Dialog.ProgressDialog pd = new lannevik.Dialog.ProgressDialog ();
			pd.Init (this, "CSVeditor", null);
			pd.ShowDialog ();
			
			try {
				// Second pass: a fresh reader with the confirmed coding, the enclose character set
				// and GetRawData off, so ReadLine returns text lines.
				br = new lannevik.IO.Block.BlockReader (LUD.PathFilename);
				br.UsedEncoding = globals.CodingData.EncodingType;
				coding = lannevik.IO.Coding.Reader | lannevik.IO.Coding.LineSplit | lannevik.IO.Coding.Buffering;
				if (LUD.Compressed) {
					coding |= lannevik.IO.Coding.Zip;
				}
				if (LUD.Encrypted) {
					coding |= lannevik.IO.Coding.Encrypt;
					br.Keycode = lannevik.IO.File.GetFilename (LUD.PathFilename);
				}
				t = new lannevik.IO.Block.Transfer (coding, null);
				t.AsCSV = true;
				t.EncloseChar = char_enclose;
				t.GetRawData = false;
				t.OpenReader (br, 300);
				pd.Init (this, "CSVeditor", t.PercentDone);
				
				rows = dataGridLines.Rows;
				globals.Lines.Clear (false);
				globals.Data.Clear (false);
				
				// The extra separator line is read and thrown away before the headline.
				if (globals.CodingData.AdditionalSeperatorLine)
				{
					line = t.ReadLine ();
				}
				
				// In the editor's own format the headline loses its first two characters, comment
				// handling is forced on, and each header field holds a name and a width split by
				// DissectPart. Other files take names as they are, with width 100 unless a stored
				// ColumnInfos entry exists for that index.
				if (globals.CodingData.CaseHeadline) {
					line = t.ReadLine ();
					if (globals.CodingData.CaseCsveditor) {
						globals.CodingData.CaseComment = true;
						line = lannevik.Text.Edit.Subtext (line, 2);
					}
					dissected = lannevik.Text.Csv.Dissect (line, char_split, char_enclose);
					dataGridLines.ColumnCount = dissected.Count;
					for (i = 0; i < dissected.Count; i++) {
						int width;
						if (globals.CodingData.CaseCsveditor) {
							comment = globals.csv.DissectPart (dissected [i]);
							dataGridLines.Columns [i].Name = comment [0];
							width = TransformText.TextToInt32 (comment [1]);
						} else {
							width = 100;
							dataGridLines.Columns [i].Name = dissected [i];
							if (i < pfi.ColumnInfos.Count && pfi.ColumnInfos [i] != null) {
								width = pfi.ColumnInfos [i].Width;
							}
						}
						dataGridLines.Columns [i].Width = width;
						dataGridLines.Columns [i].SortMode = DataGridViewColumnSortMode.Automatic;
					}
				} else {
					// Without a headline the first line is read only to count columns and is
					// pushed back, so it is still loaded as the first data row.
					line = t.ReadLine ();
					t.RestoreLine (line);
					dissected = lannevik.Text.Csv.Dissect (line, char_split, char_enclose);
					dataGridLines.ColumnCount = dissected.Count;
					for (i = 0; i < dissected.Count; i++) {
						dataGridLines.Columns [i].SortMode = DataGridViewColumnSortMode.Automatic;
					}
				}
			} catch (Exception) {
				// Any failure while setting up the columns ends with Success false; no data rows
				// are read after this.
				pd.Close ();
				Cursor = Cursors.Default;
				Success = false;
				lannevik.Dialog.InfoDialog.ShowDialog (this, "", "MsgError", "MsgErrHeaderRead");
			}
			
			// The first data line is read before the loop and each pass reads the next one at its
			// end; a null line ends the loop.
			line = t.ReadLine ();
			if (Success) {
				try {
					while (line != null) {
						row_index = rows.Add ();
						// Row headers show the zero-based index of the row.
						rows [row_index].HeaderCell.Value = row_index.ToString ();
						
						dissected = lannevik.Text.Csv.Dissect (line, char_split, char_enclose);
						// A row is a comment row only when comment handling is on and its first
						// field starts with the comment character. That character is removed, so
						// with ';' the line ";a,b" becomes cells "a" and "b" with RowTag (true,
						// false).
						if (globals.CodingData.CaseComment
							&& dissected [0].Length > 0
							&& dissected [0] [0] == char_comment) {
							dissected [0] = lannevik.Text.Edit.Subtext (dissected [0], 1);
							rows [row_index].Tag = new RowTag (true, false);
						} else {
							rows [row_index].Tag = new RowTag (false, false);
						}
						// A row wider than the grid adds columns one at a time; a shorter row
						// leaves its remaining cells empty.
						while (dissected.Count > globals.Lines.ColumnCount) {
							globals.Lines.AddColumns (1, false);
						}
						
						for (i = 0; i < dissected.Count; i++) {
							rows [row_index].Cells [i].Value = dissected [i];
						}
						
						line = t.ReadLine ();
					}
				} catch (Exception) {
					Success = false;
					pd.Close ();
					// The error message carries the number of rows added before the failure.
					lannevik.Dialog.InfoDialog.ShowDialog (this, "", "MsgError", "MsgErrFileRead", rows.Count.ToString ());
				}
			}
			
			// Comment coloring, closing the reader and line numbering happen whether or not the
			// load succeeded.
			ColorCommentLines ();
			globals.Lines.DisableSortByClick ();
			t.CloseReader ();
			
			globals.Lines.LineNumbers ();
			
			if (!Success) {
				this.Cursor = Cursors.Default;
				return false;
			}
			
			// Stored per-file infos are restored only after a successful load.
			RestorePersitenceFileInfo (LUD);
			
			globals.Lines.DGV.ResumeLayout (true);
			globals.Data.DGV.Enabled = true;
			globals.Lines.DGV.Enabled = true;
			
			pd.Close();
			globals.in_event--;
			globals.Lines.DGV.Focus ();
			globals.prepare_start_up = false;
			
			// After a load the data grid is built from row 0, the undo list is cleared and
			// last_undo_counter set to 0, so the new document starts with no undo history. The
			// file becomes the newest last-used entry, options are stored, and prompt is cleared
			// so the next dBase save writes without a file dialog.
			BuildDataGrid (0);
			AutoSizeDoit (false);
			globals.current_using_data = LUD;
			globals.Lines.ClearUndoList ();
			globals.last_undo_counter = 0;
			lannevik.Framework.Credits.UsageInfo = globals.current_using_data.ToString();
			lannevik.Framework.Persistence.MenuLastUsedRefresh (globals.app_options_version, globals.Options.GetType(), lannevik.Framework.Credits.Scramble);
			lannevik.Framework.Persistence.MenuLastUsed (LUD);
			lannevik.Framework.Persistence.Store (globals.app_options_version, globals.Options, lannevik.Framework.Credits.Scramble);
			globals.prompt = false;
			this.Cursor = Cursors.Default;
			
			return true;
		}
		
		/// <summary>
		/// The headers are checked and the overwrite warning confirmed before anything is written.
		/// prompt is combined with OR, so once set it stays set until a load clears it. Without
		/// prompting the current path must already exist. Only SaveModes.Normal clears the part
		/// name and stores persistence afterwards.
		/// </summary>
		private void dBaseSave (bool Prompt, CSVEditor.Enumerations.SaveModes SaveMode, lannevik.Actuator.GridView.RowsToHandle RowsToHandle, List<lannevik.Structure.IdentInfoPair> Mapping)
		{
			if (!dBaseCheckStandard ()) {
				return;
			}
			
			DialogResult result = lannevik.Dialog.Choice.ShowDialog (this, null, "Editor", "MsgWarnDBaseFileWrite", 0);
			if (result != DialogResult.OK) {
				return;
			}
			
			globals.prompt |= Prompt;
			PersistenceLastUsed LUD = new PersistenceLastUsed ();
			// The copy keeps the current document's public values while the type is switched to
			// dBase for this save.
			lannevik.Generic.Structure.Fields.CopyPublicValues (globals.current_using_data, LUD);
			LUD.FileType = lannevik.IO.File.FileTypes.dBase;
			
			SaveFileDialog sfd = new SaveFileDialog ();
			if (globals.prompt) {
				sfd.Filter = Constants.OpenFiletypedBase3 + "|" + Constants.OpenFiletypeAll;
				
				if (lannevik.Text.Edit.IsNotEmpty (LUD.PathFilename)) {
					sfd.InitialDirectory = lannevik.IO.Directory.GetMinPath (LUD.PathFilename);
				} else {
					sfd.InitialDirectory = SpecialDirectories.MyDocuments;
				}
				
				result = sfd.ShowDialog (this);
				if (result != DialogResult.OK) {
					return;
				}
				
				LUD.PathFilename = sfd.FileName;
			} else {
				if (!lannevik.IO.File.FileExists (LUD.PathFilename)) {
					lannevik.Dialog.InfoDialog.ShowDialog (this, "InfoDialog", "Error", "FileMissing");
					return;
				}
			}
			
			dBaseSaveDoit (LUD, RowsToHandle, Mapping);
			if (SaveMode == CSVEditor.Enumerations.SaveModes.Normal) {
				LUD.PartName = "";
				StorePersitenceFileInfo (LUD);
				StorePersistence (LUD);
			}
		}
	
		/// <summary>
		/// Header rules for dBase: at least one column, and each header not empty, only ASCII
		/// letters and digits, at most 10 characters, and unique. "Cust_No" fails the pattern and
		/// "CustomerNum1" (12 characters) fails the length test. The first failing column is
		/// reported by its 1-based number.
		/// </summary>
		private bool dBaseCheckStandard ()
		{
			int i, count;
			string header = "";
			count = globals.Lines.ColumnCount;
			
			// Test the count of columns.
			if (count < 1) {
				lannevik.Dialog.InfoDialog.ShowDialog (this, "", "Editor", "MsgErrDBaseColumnCount");
				return false;
			}
			
			// Test the column headers in characters and empty.
			for (i = 0; i < count; i++) {
				header = globals.Lines.GetColumnHeader (i);
				if (header == "") {
					lannevik.Dialog.InfoDialog.ShowDialog (this, "", "Editor", "MsgErrDBaseBlankName", "\n" + Language.Translate ["Column"] + ": " + (i + 1).ToString ());
					return false;
				}
				if (!lannevik.Text.Matches.MatchesPattern (header, @"^[A-Za-z0-9]+$", false ) ) {
					lannevik.Dialog.InfoDialog.ShowDialog (this, "", "Editor", "MsgErrDBaseFalseName", "\n" + Language.Translate ["Column"] + ": " + (i + 1).ToString ());
					return false;
				}
				if (header.Length > 10) {
					lannevik.Dialog.InfoDialog.ShowDialog (this, "", "Editor", "MsgErrDBaseLengthName", "\n" + Language.Translate ["Column"] + ": " + (i + 1).ToString ());
					return false;
				}
			}
			
			// Test the column headers for names used twice.
			Dictionary<string, int> test_dict = new Dictionary<string, int> ();
			// Dictionary.Add throws on a repeated key, so at the catch i points at the second
			// occurrence. The comparison is case-sensitive, so "Name" and "NAME" both pass.
			try
			{
				for (i = 0; i < count; i++) {
					header = globals.Lines.GetColumnHeader (i);
					test_dict.Add (header, i);
				}
			} catch (Exception) {
				lannevik.Dialog.InfoDialog.ShowDialog (this, "", "Editor", "MsgErrDBaseDoubleName", "\n" + Language.Translate ["Column"] + ": " + (i + 1).ToString () + "'" + header + "'");
				return false;
			}
			
			return true;			
		}
		
		/// <summary>
		/// Builds a string DataTable with one column per Mapping entry, named by RightInfo.Name and
		/// filled from the source column LeftInfo.Id of each row. A value of 255 or more characters
		/// stops the build and nothing is written.
		/// </summary>
		private void dBaseSaveDoit (PersistenceLastUsed LUD, lannevik.Actuator.GridView.RowsToHandle RowsToHandle, List<lannevik.Structure.IdentInfoPair> Mapping)
		{
			bool success = true;
			lannevik.Dialog.ProgressDialog pd = new lannevik.Dialog.ProgressDialog ();
			
			pd.Init (this, "CSVeditor - " + Language.Translate ["MsgPrepareData"], null);
			pd.ShowDialog ();
			
			// Write the telegram basics, the column headers, in the dBase stream.
			int i;
			int count;
			
			DataTable data_table = new DataTable ();
			for (i = 0; i < Mapping.Count; i++) {
				data_table.Columns.Add (Mapping[i].RightInfo.Name, typeof (string));
			}
			count = 0;
			List<string[]> list = globals.Lines.ToList (RowsToHandle);
			foreach (string[] row_values in list)
			{
				// One value per target column of the mapping.
				string[]data = new string[Mapping.Count];
				for (i = 0; i < Mapping.Count; i++) {
					data[i] = row_values [Mapping[i].LeftInfo.Id];
					if (data [i].Length >= 255) {
						success = false;
					}
				}
				data_table.Rows.Add (data);
				
				count++;
				pd.SetPercent (count, list.Count);
				if (!success) {
					break;
				}
			}
			if (!success) {
				pd.Close ();
				lannevik.Dialog.InfoDialog.ShowDialog (this, "", "Editor", "MsgErrDBaseLengthValue", "\n" + Language.Translate ["Column"] + ": " + (count + 1).ToString ());
				return;
			}
			
			// The dBase writer is created only after every row passed the length test; the
			// progress dialog is then reset to follow the writer.
			lannevik.Database.dBase db_working = new lannevik.Database.dBase (LUD.PathFilename);
			pd.Reset ("CSVeditor - " + Language.Translate ["MsgUpdateData"], db_working.PercentDone);
			success = db_working.WriteDataTable (data_table);
			pd.Close ();
			
			if (!success) {
				lannevik.Dialog.InfoDialog.ShowDialog (this, "", "Editor", "MsgErrFileWrite");
				return;
			}
			// Syncing last_undo_counter with the undo counter records the written state as saved.
			globals.last_undo_counter = globals.Lines.UndoCounter;
		}
		
		/// <summary>
		/// Extract column names from a function for usage with a regular expression.
		/// </summary>
		/// <param name='Formula'>
		/// Function with (most likely named) variables included.
		/// </param>
		/// <returns>
		/// List of named variables (sub-text included).
		/// </returns>
		private List<string> ParseOnValues (string Formula)
		{
			// Each regex match is added in order and duplicates are kept, so a column named twice
			// in a formula appears twice in the list.
			List<string> list = new List<string> ();
			MatchCollection matches = ParseRegex.Matches (Formula);
			
            foreach (Match match in matches) {
            	list.Add (match.Value.ToString ());
            }
			
			return list;
		}

		/// <summary>
		/// Gets the value of the cell of a column name with the column name with [] characters.
		/// </summary>
		/// <returns>
		/// The value to a context-free grammar (Backus-Naur-Form).
		/// </returns>
		/// <param name='RowIndex'>
		/// Row index.
		/// </param>
		/// <param name='ColumnName'>
		/// Column name with [] brackets around.
		/// </param>
		private string GetValue (int RowIndex, string ColumnName)
		{
			string[] columns;
			int i;
			System.Double value;
			bool b;
			
			// Strips the first and last character, so "[Price]" becomes "Price"; the name must be
			// at least two characters long or Substring throws.
			ColumnName = ColumnName.Substring (1, ColumnName.Length - 2);
			columns = globals.Lines.GetColumnHeaders ();
			// The first header equal to the name wins. A cell that parses as a number in the
			// current culture is rewritten in invariant form, so "1,5" under a comma culture
			// becomes "1.5". Other text is returned unchanged, and an unknown name gives "".
			for (i = 0; i < columns.Length; i++) {
				if (columns [i] == ColumnName) {
					ColumnName = globals.Lines.GetCell (RowIndex, i);
					b = System.Double.TryParse (ColumnName, out value);
					if (b) {
						ColumnName = value.ToString (CultureInfo.InvariantCulture);
					}
					return ColumnName;
				}
			}
			return "";
		}
		
		/// <summary>
		/// Drops the formula's first character, puts invariant decimal points into the formula
		/// text, replaces each bracketed column name with that row's value, and parses the result.
		/// With cell A holding 3, "=[A]*2" becomes "[A]*2", then "3*2", then "6".
		/// </summary>
		private string Math (string Formula, int CurrentRowIndex)
		{
			double result;
			string value = "";	// Strings only as parameters at standard differences of the number cultures.
			string transformed_formula;
			List<string> formula_params;

			// Transform commata to points to meet C# complied float presentation.
			
			formula_params = ParseOnValues (Formula);
			lannevik.PCFW.MathParser.FormulaParser fp = new lannevik.PCFW.MathParser.FormulaParser ();
			
			try {
				transformed_formula = Formula.Substring (1);
				// Separators are changed before the column values go in, because GetValue already
				// returns invariant numbers and those must not be changed again.
				transformed_formula = transformed_formula.Replace (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
				foreach (string param in formula_params)
				{
					value = GetValue (CurrentRowIndex, param);
					transformed_formula = transformed_formula.Replace (param, value);
				}
				try {
					result = fp.Parse (transformed_formula, 0d);
					// The result is formatted in the current culture; a parse failure yields the
					// fixed error marker string instead.
					value = result.ToString ();
				} catch (Exception) {
					value = "#FEHLER";
				}
			} catch (Exception) {
			}
			return value;
		}
		
		/// <summary>
		/// In the rows selected of the current selection the marked lines are removed. (Even if another fields is
		/// marked by her surrounding selection rectangle. The line is removed in whole.)
		/// </summary>
		/// <param name='sender'>
		/// A <see cref="System.Object"/>.
		/// </param>
		/// <param name='e'>
		/// A <see cref="EventArgs"/>.
		/// </param>
		/// 
		private void MenueActionRemove_Click(object sender, EventArgs e)
		{
			lannevik.Dialog.Feedback.WaitCursor (true);
			RowTag rt;
			List<DataGridViewRow> sorted_rows = new List<DataGridViewRow> ();
			// Every row's Tag is cast to RowTag, so every row must carry one; only unmarked rows
			// are kept.
			foreach (DataGridViewRow dgvr in globals.Lines.DGV.Rows) {
				rt = (RowTag)dgvr.Tag;
				if (!rt.is_marked) {
					sorted_rows.Add (dgvr);
				}
			}
			// The grid is rebuilt from clones of the kept rows, so line numbers and comment colors
			// have to be applied again.
			globals.Lines.ClearRows (lannevik.Actuator.GridViewHandling.Native);
			globals.Lines.AddRows (sorted_rows, lannevik.Actuator.GridViewHandling.Clone);
			globals.Lines.LineNumbers ();
			ColorCommentLines ();
			lannevik.Dialog.Feedback.WaitCursor (false);
		}
		
		private void MenueActionInvert_Click(object sender, EventArgs e)
		{
			int i;
			int FirstRow, FirstColumn, CountRows, CountColumns;
			globals.Lines.GetSelectedArea (out FirstRow, out FirstColumn, out CountRows, out CountColumns);
			
			RowTag rt;
			DataGridViewRowCollection rows = globals.Lines.DGV.Rows;
			// Only the selection's row span counts; the selected columns do not matter, because
			// whole rows are toggled.
			for (i = FirstRow; i < FirstRow + CountRows; i++) {
				rt = (RowTag)rows[i].Tag;
				rt.is_marked = !rt.is_marked;
			}
			ColorMarkedLines ();
		}
		
		private void MenueActionRelease_Click(object sender, EventArgs e)
		{
			int i;
			int FirstRow, FirstColumn, CountRows, CountColumns;
			globals.Lines.GetSelectedArea (out FirstRow, out FirstColumn, out CountRows, out CountColumns);
			
			RowTag rt;
			DataGridViewRowCollection rows = globals.Lines.DGV.Rows;
			for (i = FirstRow; i < FirstRow + CountRows; i++) {
				rt = (RowTag)rows[i].Tag;
				rt.is_marked = false;
			}
			ColorMarkedLines ();
		}
		
		private void MenueActionMarkToggleCurrentLine_Click(object sender, EventArgs e)
		{
			int i;
			int FirstRow, FirstColumn, CountRows, CountColumns;
			globals.Lines.GetSelectedArea (out FirstRow, out FirstColumn, out CountRows, out CountColumns);
			
			RowTag rt;
			DataGridViewRow dgvr;
			
			// Tags of the affected rows are stored before they change; only the touched rows are
			// recolored.
			globals.Lines.StoreRowTags (FirstRow, CountRows, lannevik.Actuator.GridViewHandling.Native);

			for (i = FirstRow; i < FirstRow + CountRows; i++) {
				dgvr = globals.Lines.GetRow (i);
				rt = (RowTag)dgvr.Tag;
				rt.is_marked = !rt.is_marked;
				ColorMarkedLine (dgvr);
			}
		}
		
		/// <summary>
		/// The first marked? Wins, the adapt are changed.
		/// </summary>
		/// <param name='sender'>
		/// A <see cref="System.Object"/>.
		/// </param>
		/// <param name='e'>
		/// A <see cref="EventArgs"/>.
		/// </param>
		private void MenueActionMarkAdapt_Click(object sender, EventArgs e)
		{
			bool mark;
			int i;
			RowTag rt;
			DataGridViewRow dgvr;
			int FirstRow, FirstColumn, CountRows, CountColumns;
			globals.Lines.GetSelectedArea (out FirstRow, out FirstColumn, out CountRows, out CountColumns);
			
			globals.Lines.StoreRowTags (FirstRow, CountRows, lannevik.Actuator.GridViewHandling.Native);

			// The first selected row decides: every row gets the opposite of its mark. For marked,
			// unmarked, marked, all three end up unmarked.
			dgvr = globals.Lines.GetRow (FirstRow);
			rt = (RowTag)dgvr.Tag;
			mark = !rt.is_marked;
			
			for (i = FirstRow; i < FirstRow + CountRows; i++) {
				dgvr = globals.Lines.GetRow (i);
				rt = (RowTag)dgvr.Tag;
				rt.is_marked = mark;
				ColorMarkedLine (dgvr);
			}
		}
		
		/// <summary>
		/// Splits the rows into those before, inside and after the selected span, sorts only the
		/// middle list, and rebuilds the grid in that order from clones. With All the span is every
		/// row, but the compared columns still come from the selection.
		/// </summary>
		private void ActionSort (CSVEditor.Enumerations.SortDirections SortDirection, lannevik.Actuator.GridView.RowsToHandle RowsToHandle)
		{
			lannevik.Dialog.Feedback.WaitCursor (true);
			
			int i;
			int CurrentRowIndex, CurrentColumnIndex;
			int FirstRow, FirstColumn, CountRows, CountColumns;
			
			CurrentRowIndex = globals.Lines.GetCurrentRowIndex ();
			CurrentColumnIndex = globals.Lines.GetCurrentColumnIndex ();
			globals.Lines.GetSelectedArea (out FirstRow, out FirstColumn, out CountRows, out CountColumns);
			
			// Take all rows with table.
			if (RowsToHandle == lannevik.Actuator.GridView.RowsToHandle.All) {
				FirstRow = 0;
				CountRows = globals.Lines.RowCount;
			}
			
			List<DataGridViewRow> list_to_sort = new List<DataGridViewRow> ();
			List<DataGridViewRow> list_before = new List<DataGridViewRow> ();
			List<DataGridViewRow> list_after = new List<DataGridViewRow> ();
			
			for (i = 0; i < FirstRow; i++) {
				list_before.Add (globals.Lines.GetRow (i));
			}
			for (i = FirstRow; i < FirstRow + CountRows; i++) {
				list_to_sort.Add (globals.Lines.GetRow (i));
			}
			for (i = FirstRow + CountRows; i < globals.Lines.RowCount; i++) {
				list_after.Add (globals.Lines.GetRow (i));
			}
			
			// columns_to_compare is a field read by the row comparers, so it must be set before
			// SortList runs.
			columns_to_compare = new List<int> ();
			for (i = FirstColumn; i < FirstColumn + CountColumns; i++) {
				columns_to_compare.Add (i);
			}
			
			// A direction other than the two handled leaves the rows unsorted but still rebuilt.
			switch (SortDirection)
			{
				case CSVEditor.Enumerations.SortDirections.Ascending:
					QuickSort<DataGridViewRow>.SortList (list_to_sort, RowValuesComparerAscending);
					break;
				case CSVEditor.Enumerations.SortDirections.Descending:
					QuickSort<DataGridViewRow>.SortList (list_to_sort, RowValuesComparerDescending);
					break;
			}
			
			globals.Lines.ClearRows (lannevik.Actuator.GridViewHandling.Native);
			globals.Lines.AddRows (list_before, lannevik.Actuator.GridViewHandling.Clone);
			globals.Lines.AddRows (list_to_sort, lannevik.Actuator.GridViewHandling.Clone);
			globals.Lines.AddRows (list_after, lannevik.Actuator.GridViewHandling.Clone);
			
			globals.Lines.LineNumbers ();
			ColorMarkedLines ();
			// The current cell is restored by index, so after sorting it may sit on a different
			// row's content.
			globals.Lines.SetCurrentCell (CurrentRowIndex, CurrentColumnIndex);
			
			lannevik.Dialog.Feedback.WaitCursor (false);
		}

		private void MenueActionSort_Click (object sender, EventArgs e)
		{
			int i;
			string ColumnNames, SpaceNames;
			int FirstRow, FirstColumn, CountRows, CountColumns;	
			globals.Lines.GetSelectedArea (out FirstRow, out FirstColumn, out CountRows, out CountColumns);
			
			ColumnNames = "";
			SpaceNames = "";
			// Each selected header goes on a new line indented four spaces more than the one
			// before, for example "A", then "    B", shown in the sort dialog.
			for (i = FirstColumn; i < FirstColumn + CountColumns; i++) {
				ColumnNames += "\r\n" + SpaceNames + globals.Lines.GetColumnHeader (i);
				SpaceNames += "    ";
			}
			
			lannevik.Dialog.Choice Dialog_Choice = new lannevik.Dialog.Choice ();
			lannevik.Actuator.GridView.RowsToHandle RowsToHandle = GetRowsToHandle ();
			// Two dialogs run in turn, rows to handle and then direction; cancelling either aborts
			// with no change.
			Dialog_Choice.Init ("Choice.RowsToHandle", "Choice.RowsToHandleExplanation", null, RowsToHandle);
			DialogResult result = Dialog_Choice.ShowDialog (this);
			if (result != DialogResult.OK) {
				return;
			}
			RowsToHandle = Dialog_Choice.Result<lannevik.Actuator.GridView.RowsToHandle> ();
			
			Dialog_Choice = new lannevik.Dialog.Choice ();
			Dialog_Choice.Init ("Choice.SortTitle", "Choice.SortExplanation", ColumnNames, CSVEditor.Enumerations.SortDirections.Ascending);
			result = Dialog_Choice.ShowDialog (this);
			if (result != DialogResult.OK) {
				return;
			}
			CSVEditor.Enumerations.SortDirections SortDirection = Dialog_Choice.Result<CSVEditor.Enumerations.SortDirections> ();
			
			ActionSort (SortDirection, RowsToHandle);
		}
		
		private void MenuFilePrint_Click(object sender, EventArgs e)
		{
			int i;
			string ColumnNames, SpaceNames;
			lannevik.Actuator.GridView.RowsToHandle RowsToHandle;
			int FirstRow, FirstColumn, CountRows, CountColumns;	
			globals.Lines.GetSelectedArea (out FirstRow, out FirstColumn, out CountRows, out CountColumns);
			
			ColumnNames = "";
			SpaceNames = "";
			for (i = FirstColumn; i < FirstColumn + CountColumns; i++) {
				ColumnNames += "\r\n" + SpaceNames + globals.Lines.GetColumnHeader (i);
				SpaceNames += "    ";
			}
			
			lannevik.Dialog.Choice Dialog_Choice = new lannevik.Dialog.Choice ();
			RowsToHandle = GetRowsToHandle ();
			Dialog_Choice.Init ("Choice.RowsToHandle", "Choice.RowsToHandleExplanation", null, RowsToHandle);
			DialogResult result = Dialog_Choice.ShowDialog (this);
			if (result != DialogResult.OK) {
				return;
			}
			RowsToHandle = Dialog_Choice.Result<lannevik.Actuator.GridView.RowsToHandle> ();
			
			Dialog_Choice = new lannevik.Dialog.Choice ();
			Dialog_Choice.Init ("Choice.PrintOrReport", "Choice.PrintOrReportExplanation", ColumnNames, globals.Options.LastPrintigFormat);
			result = Dialog_Choice.ShowDialog (this);
			if (result != DialogResult.OK) {
				return;
			}
			// The chosen format is kept in Options and offered as the default the next time.
			globals.Options.LastPrintigFormat = Dialog_Choice.Result<CSVEditor.Enumerations.PrintingFormats> ();
			
			if (globals.Options.LastPrintigFormat == Enumerations.PrintingFormats.Print) {
				PrintDirect (RowsToHandle, FirstRow, CountRows);
			} else {
				PrintReport (RowsToHandle, FirstRow, CountRows);
			}
		}
		
		private void PrintDirect (lannevik.Actuator.GridView.RowsToHandle RowsToHandle, int FirstRow, int CountRows)
		{
			int r, c, count_columns;
			GridViewPrintInfos pi = new GridViewPrintInfos ();
			pi.Filename = globals.current_using_data.ToString ();
			pi.Copyright = "CSVeditor (C) 2012-2015 Sample Author, www.author.example";
			pi.Titel = "";

			// With All the grid itself is printed; otherwise the selected rows, with every column,
			// are copied as values into a temporary DataGridView and printed through a GridView
			// wrapper.
			if (RowsToHandle == lannevik.Actuator.GridView.RowsToHandle.All) {
				globals.Lines.Print (this, pi);
				return;
			}
			
			count_columns = globals.Lines.ColumnCount;
			
			DataGridView dgv = new DataGridView ();			
			for (c = 0; c < count_columns; c++) {
				dgv.Columns.Add (globals.Lines.GetColumnHeader (c), globals.Lines.GetColumnHeader (c));
			}
			
			for (r = FirstRow; r < FirstRow + CountRows; r++) {
				DataGridViewRow row = dgv.Rows [dgv.Rows.Add ()];
				
				for (c = 0; c < count_columns; c++)
				{
					row.Cells [c].Value = globals.Lines.GetCell (r, c);
				}
			}
			
			GridView gv = new GridView (this, dgv);
			gv.Print (this, pi);
		}
		
		/// <summary>
		/// Returns null on cancel, otherwise the chosen path, which is also stored as the new
		/// default. The start folder comes from the last report, else from the newest last-used
		/// file, else My Documents.
		/// </summary>
		private string SelectReport ()
		{
			OpenFileDialog ofd = new OpenFileDialog ();
			ofd.CheckFileExists = true;
			ofd.CheckPathExists = true;
			ofd.Filter = Constants.BulFiletypeFiles;
			if (lannevik.Text.Edit.IsNotEmpty (globals.Options.LastReportUsed)) {
				ofd.InitialDirectory = lannevik.IO.Directory.GetMinPath (globals.Options.LastReportUsed);
				ofd.FileName = lannevik.IO.File.GetFilename (globals.Options.LastReportUsed);
			} else {
				if (lannevik.Framework.Persistence.Data.LastUsedList.Count > 0) {
					new lannevik.Framework.PersistenceLastUsed ("", lannevik.IO.File.FileTypes.Internal, "");
					ofd.InitialDirectory = lannevik.IO.Directory.GetMinPath (lannevik.Framework.Persistence.Data.LastUsedList [0].PathFilename);
				} else {
					ofd.InitialDirectory = SpecialDirectories.MyDocuments;
				}
			}
			
			if (ofd.ShowDialog (this) != DialogResult.OK) {
				return null;
			}
			globals.Options.LastReportUsed = ofd.FileName;
			return ofd.FileName;
		}
	}
}
