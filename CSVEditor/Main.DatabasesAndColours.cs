/*
 * Loads tables from SQLite and dBase files into the line grid, saves the grid back to an SQLite
 * table, and colors rows by their comment and mark flags. Opening goes from a file or table
 * chooser through a "Doit" method that starts a new document, imports a DataTable into
 * globals.Lines, rebuilds the data grid and records the file in the last-used list. Saving first
 * validates the column headers, then optionally compares the schema of an existing table, and
 * finally builds a typed DataTable from the rows and stores it. Column types flow both ways
 * through GetColumnInfo: the SQLite import sets them, and GetColumnTypes reads them back for
 * schema checks and saving. The row comparers share the columns_to_compare list, which must be
 * filled before any of them is used for sorting.
 */
namespace CSVEditor
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Windows.Forms;
	using lannevik.Actuator;
	using lannevik.Basic.Colors;
	using lannevik.Database;
	using lannevik.Dialog;
	using lannevik.Framework;
	using lannevik.IO;
	using lannevik.Sys.Win;
	using lannevik.Text;
	using lannevik.Structure.CSV;
	using Const = lannevik.Basic.Colors.Const;
	using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

	public partial class Main : Form
	{
		/// <summary>
		/// Column indexes that the row comparers walk in order, the first one being the most
		/// significant sort key; it must be assigned before any comparer runs, because iterating a
		/// null list throws.
		/// </summary>
		private System.Collections.Generic.List<int> columns_to_compare;
		/// <summary>
		/// Shared editor state: the line and data grids, the event nesting counter, the undo
		/// counter at the last load or save, the current file's last-used data and the options.
		/// </summary>
		private GlobalVars globals;
		private IContainer components;
		private ToolStripButton toolStripMoveColumnLeft;
		private ToolStripButton toolStripMoveLineUp;
		private ToolStripSeparator toolStripSeparator12;
		private ToolStripButton toolStripColumnDelete;
		private ToolStripButton toolStripColumnInsert;
		private ToolStripSeparator toolStripSeparator6;
		private ToolStripButton toolStripDeleteLine;
		private ToolStripButton toolStripInsertLine;
		private ToolStripButton toolStripNewLine;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripButton toolStripSaveAs;
		private ToolStripButton toolStripMoveLineDown;
		private ToolStripButton toolStripSave;
		private ToolStripButton toolStripNew;
		private ToolStripButton toolStripExit;
		private ToolStrip ToolStrip;
		private ToolStripButton toolStripFileOpen;
		private ToolStripButton toolStripMoveColumnRight;
		private ToolStripSeparator toolStripSeparator11;
		private ToolStripButton toolStripGoOneUp;
		private ToolStripButton toolStripGoOneDown;
		private ToolStripSeparator toolStripSeparator10;
		private ToolStripButton toolStripCommentOnOff;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripComboBox toolStripSearch;
		private ToolStripButton toolStripSerachFirst;
		private ToolStripButton toolStripSearchNext;
		private ToolStripButton toolStripReplace;
		private ToolStripSeparator toolStripSeparator15;
		private ToolStripButton toolStripOptSplittingAutoSize;
		private ToolStripButton toolStripOptSplittingShowData;
		private ToolStripSeparator toolStripSeparator14;
		private ToolStripMenuItem MenuOptFont;
		private Label LabelData;
		private FontDialog fontDialog1;
		private LineControl lineControlData;
		private DataGridView dataGridData;
		private LineControl lineControlLines;
		private DataGridView dataGridLines;
		private Label labelListBox;
		private SplitContainer SplitContainer;
		private ToolStripMenuItem MenuOptSplittingShowData;
		private ToolStripMenuItem MenuOptSplittingAutomaticSize;
		private ToolStripMenuItem MenuEditInsertLine;
		private ToolStripSeparator toolStripSeparator16;
		private ToolStripMenuItem MenuEditRedo;
		private ToolStripMenuItem MenuEditInsert;
		private ToolStripMenuItem MenuEditCopy;
		private ToolStripMenuItem MenuEditCut;
		private ToolStripMenuItem MenuEditUndo;
		private ToolStripMenuItem MenuEdit;
		private ToolStripMenuItem MenuEditNewLine;
		private ToolStripMenuItem MenuEditDeleteLine;
		private ToolStripSeparator toolStripSeparator9;
		private ToolStripMenuItem MenuEditInsertColumn;
		private ToolStripMenuItem MenuEditDeleteColumn;
		private ToolStripSeparator toolStripSeparator8;
		private ToolStripMenuItem MenuEditCommentOnOff;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem MenuEditGoto;
		private ToolStripMenuItem MenuEditGotoTableStart;
		private ToolStripMenuItem MenuEditGotoTableEnd;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripMenuItem MenuEditGotoOneUp;
		private ToolStripMenuItem MenuEditGoOneDown;
		private ToolStripMenuItem MenuEditMove;
		private ToolStripMenuItem MenuEditMoveLineUp;
		private ToolStripMenuItem MenuEditMoveLineDown;
		private ToolStripMenuItem MenuEditMoveColumnLeft;
		private ToolStripMenuItem MenuEditMoveColumnRight;
		private ToolStripMenuItem MenuFileExit;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem MenuFileExportVcf;
		private ToolStripMenuItem MenuFileExport;
		private ToolStripSeparator toolStripSeparator7;
		private ToolStripMenuItem MenuFileLastUsed;
		private ToolStripSeparator toolStripSeparator13;
		private ToolStripMenuItem MenuFileSaveAs;
		private ToolStripMenuItem MenuFileOpenAs;
		private ToolStripMenuItem MenuFileOpen;
		private ToolStripMenuItem MenuFileReopen;
		private ToolStripMenuItem MenuFileNew;
		private ToolStripMenuItem MenuFile;
		private ToolStripMenuItem MenuFilePrint;
		private MenuStrip MenuStrip;
		private ToolStripMenuItem MenuSearch;
		private ToolStripMenuItem MenuSearchSearch;
		private ToolStripMenuItem MenuSearchNext;
		private ToolStripMenuItem MenuSearchFirst;
		private ToolStripSeparator toolStripSeparator17;
		private ToolStripMenuItem MenuSearchReplace;
		private ToolStripMenuItem MenuOptions;
		private ToolStripMenuItem MenuOptSplitting;
		private ToolStripMenuItem MenuFileExportXml;
		private ToolStripSeparator toolStripSeparator18;
		private ToolStripMenuItem MenueAction;
		private ToolStripMenuItem MenueActionSort;
		private ToolStripMenuItem MenueActionMark;
		private ToolStripSeparator toolStripSeparator19;
		private ToolStripMenuItem MenueActionRemove;
		private ToolStripSeparator toolStripSeparator20;
		private ToolStripMenuItem MenueActionInvert;
		private ToolStripMenuItem MenueActionRelease;
		private ToolStripMenuItem MenueActionMarkCurrentLine;
		private ToolStripMenuItem MenueActionMarkTwins;
		private ToolStripMenuItem MenueActionMarkContent;
		private ToolStrip StatusStrip;
		private ToolStripLabel StatusStrip_LabelRow;
		private ToolStripLabel StatusStrip_RowsValue;
		private ToolStripSeparator toolStripSeparator21;
		private ToolStripLabel StatusStrip_LabelColumn;
		private ToolStripLabel StatusStrip_ColumnValue;
		private ToolStripMenuItem MenuEditCommentAdapt;
		private ToolStripMenuItem MenueActionMarkAdapt;
		private ToolStripMenuItem MenueOpt_ZoomEditor;
		private ToolStripButton toolStripOptZoomEdit;
		private ToolStripMenuItem MenuFileExportCSV;
		private ToolStripMenuItem MenueFileExportDBase;
		private ToolStripMenuItem MenuEditEditColumn;
		private ToolStripButton toolStripEditColumn;
		private ToolStripMenuItem MenuEditNewColumn;
		private ToolStripMenuItem MenuOptRegisterCSV;
		private ToolStripMenuItem MenuEditSwap;
		private ToolStripMenuItem MenuEditSwapRows;
		private ToolStripMenuItem MenuEditSwapColumns;
		private ToolStripMenuItem MenuFileSave;

		/// <summary>
		/// Shows the SQLite load error message, looked up by its message key.
		/// </summary>
		void SQLiteOpenFailed()
		{
			InfoDialog.ShowDialog(this, "", "Editor", "MsgErrSQLiteLoad");
		}

		/// <summary>
		/// Opens the SQLite file named by LUD and imports the table named by LUD.PartName into a
		/// new document. It returns false if the connection does not open, in which case the
		/// document is left untouched. If the load throws, it still builds an empty new document
		/// and registers the file, but returns false.
		/// </summary>
		bool SQLiteOpenDoit(lannevik.Framework.PersistenceLastUsed LUD)
		{
			bool ret;
			int column_index;
			lannevik.Database.SQLiteConnector cn;
			lannevik.Database.SQLiteData table;
			System.Data.DataTable dt = null;
			ColumnInfo column_info;
			lannevik.Dialog.ProgressDialog progress;

			// The type is set first, so the last-used entry stored further down records this file
			// as SQLite.
			LUD.FileType = lannevik.IO.File.FileTypes.Sqlite;
			cn = new lannevik.Database.SQLiteConnector(false);
			cn.ConnectionString = LUD.PathFilename;
			ret = cn.Open();
			// Nothing has been changed yet at this point, so an early return leaves the current
			// document as it was.
			if(!ret) return false;

			table = new lannevik.Database.SQLiteData(cn);

			progress = new lannevik.Dialog.ProgressDialog();
			progress.Init(this,"CSVeditor - SQLite ...",table.PercentDone);
			progress.ShowDialog();

			try
			{
				// dt stays null if Load throws; ret is then false, so the import and column-type
				// loop below are skipped and never touch dt.
				table.Load(LUD.PartName,out dt);
			}

			catch(System.Exception)
			{
				ret = false;
			}

			// The connection is closed before the document is rebuilt, so it is released on both
			// the success and the failure path.
			cn.Close();
			cn.Dispose();

			NewDocument();
			// in_event is raised here and lowered once the import is done, so the increments and
			// decrements stay balanced.
			globals.in_event++;
			globals.Lines.DGV.SuspendLayout();
			globals.Lines.DGV.Enabled = false;
			globals.Data.DGV.Enabled = false;

			if(ret)
			{
				progress.Reset("CSVeditor",globals.Lines.PercentDone);

				globals.Lines.Import(dt);

				// Copies each imported column's .NET type into the column info, so that
				// GetColumnTypes later gives back the same types when the table is checked or
				// saved again.
				for(column_index = 0; column_index < dt.Columns.Count; column_index++)
				{
					column_info = GetColumnInfo(column_index);
					column_info.SetDataType(dt.Columns[column_index].DataType);
					SetColumnInfo(column_index,column_info);
				}
			}

			// Import replaces the rows, so the comment coloring is applied again before the data
			// grid is built from row 0.
			ColorCommentLines();
			BuildDataGrid(0);

			AutoSizeDoit(false);
			RestorePersitenceFileInfo(LUD);
			globals.Lines.LineNumbers();
			globals.Lines.DGV.ResumeLayout(true);
			globals.Data.DGV.Enabled = true;
			globals.Lines.DGV.Enabled = true;
			globals.in_event--;
			globals.Lines.DGV.Focus();
			// BuildDataGrid and AutoSizeDoit are run a second time after prepare_start_up has been
			// cleared.
			globals.prepare_start_up = false;
			BuildDataGrid(0);
			AutoSizeDoit(false);
			globals.current_using_data = LUD;
			// Clearing the undo list and zeroing last_undo_counter makes the loaded state the
			// baseline that SQLiteSaveDoit later updates to the current UndoCounter.
			globals.Lines.ClearUndoList();
			globals.last_undo_counter = 0;
			globals.prompt = false;
			lannevik.Framework.Credits.UsageInfo = LUD.ToString();
			// Refreshes the last-used menu, adds this file to it and then stores the options, so
			// the entry survives a restart.
			lannevik.Framework.Persistence.MenuLastUsedRefresh(globals.app_options_version,globals.Options.GetType(),lannevik.Framework.Credits.Scramble);
			lannevik.Framework.Persistence.MenuLastUsed(LUD);
			lannevik.Framework.Persistence.Store(globals.app_options_version,globals.Options,lannevik.Framework.Credits.Scramble);
			globals.Lines.DisableSortByClick();

			// The same progress dialog is used for the SQLite load and the grid import, and it is
			// closed only after all bookkeeping has finished.
			progress.Close();

			return ret;
		}

		/// <summary>
		/// Asks which table to open from an already known SQLite file, then loads it.
		/// </summary>
		bool SQLiteOpenTable(lannevik.Framework.PersistenceLastUsed LUD)
		{
			bool ret = false;
			System.Windows.Forms.DialogResult res;
			SQLiteOpen dialog;

			dialog = new SQLiteOpen();
			dialog.Init(LUD.PathFilename,true);
			res = dialog.ShowDialog(this);

			// A cancelled chooser returns true, so the caller does not treat it as a load failure.
			if(res != DialogResult.OK) return true;

			LUD.PartName = dialog.Result(ref ret);

			// Result reports through ret whether the dialog produced a usable table name.
			if(!ret) return false;

			return SQLiteOpenDoit(LUD);
		}

		/// <summary>
		/// Lets the user pick an SQLite file and a table, then loads it. Cancelling at either step
		/// returns silently, and only a failed load shows an error.
		/// </summary>
		void SQLiteOpenAs()
		{
			bool ret = false;
			System.Windows.Forms.DialogResult res;
			System.Windows.Forms.OpenFileDialog o_dialog;
			SQLiteOpen dialog;
			lannevik.Framework.PersistenceLastUsed LUD;

			LUD = new lannevik.Framework.PersistenceLastUsed();

			// Prefills the file from the most recent last-used entry. Its table name is reused
			// only when that entry was an SQLite file, because other file types store no table
			// name.
			if(lannevik.Framework.Persistence.Data.LastUsedList.Count > 0)
			{
				LUD.PathFilename = lannevik.Framework.Persistence.Data.LastUsedList[0].PathFilename;

				if(lannevik.Framework.Persistence.Data.LastUsedList[0].FileType == lannevik.IO.File.FileTypes.Sqlite)
				{
					LUD.PartName = lannevik.Framework.Persistence.Data.LastUsedList[0].PartName;
				}
			}

			o_dialog = new System.Windows.Forms.OpenFileDialog();
			o_dialog.CheckFileExists = true;
			o_dialog.CheckPathExists = true;

			// The file dialog starts in the folder of the prefilled file, or in My Documents when
			// there is none.
			if(lannevik.Text.Edit.IsNotEmpty(LUD.PathFilename))
			{
				o_dialog.InitialDirectory = lannevik.IO.Directory.GetMinPath(LUD.PathFilename);
			}
			else
			{
				o_dialog.InitialDirectory = Microsoft.VisualBasic.FileIO.SpecialDirectories.MyDocuments;
			}

			if(o_dialog.ShowDialog() != DialogResult.OK) return;

			LUD.PathFilename = o_dialog.FileName;

			dialog = new SQLiteOpen();
			dialog.Init(LUD.PathFilename,true);
			res = dialog.ShowDialog(this);

			if(res != DialogResult.OK) return;

			LUD.PartName = dialog.Result(ref ret);

			if(!ret) return;

			// Unlike SQLiteOpenTable, this path shows the load error itself when SQLiteOpenDoit
			// returns false.
			if(!SQLiteOpenDoit(LUD))
			{
				InfoDialog.ShowDialog(this,"","Editor","MsgErrSQLiteLoad");
			}
		}

		/// <summary>
		/// Saves the grid to an SQLite table. With Prompt false it writes to the current file and
		/// table, which must already exist, and checks their schema first. With Prompt true the
		/// user picks a file and a table name, and a table that already exists needs confirmation
		/// to be overwritten.
		/// </summary>
		void SQLiteSave(bool Prompt)
		{
			bool table_exists;
			SQLiteOpen dialog;
			System.Windows.Forms.DialogResult dlg_result;
			lannevik.Framework.PersistenceLastUsed LUD;
			bool ask_if_table_exists = false;

			// Headers must be valid SQLite column names before any dialog is shown.
			if(!SQLiteCheckStandard()) return;

			SaveFileDialog sfd;

			LUD = new lannevik.Framework.PersistenceLastUsed();
			// LUD is seeded from globals.current_using_data through CopyPublicValues, then its
			// type is forced to SQLite whatever the document was loaded from.
			lannevik.Generic.Structure.Fields.CopyPublicValues(globals.current_using_data,LUD);
			LUD.FileType = lannevik.IO.File.FileTypes.Sqlite;

			if(!Prompt)
			{
				if(!lannevik.IO.File.FileExists(LUD.PathFilename))
				{
					InfoDialog.ShowDialog(this,"InfoDialog","Error","FileMissing");
					return;
				}

				// When saving in place, the table is taken to exist, so its schema is compared
				// further down.
				ask_if_table_exists = true;
			}
			else
			{
				sfd = new SaveFileDialog();
				sfd.Filter = Constants.OpenFiletypeSQLite+"|"+Constants.OpenFiletypeAll;

				if(lannevik.Text.Edit.IsNotEmpty(LUD.PathFilename))
				{
					sfd.InitialDirectory = lannevik.IO.Directory.GetMinPath(LUD.PathFilename);
				}
				else
				{
					sfd.InitialDirectory = Microsoft.VisualBasic.FileIO.SpecialDirectories.MyDocuments;
				}

				// Neither the existence check nor the overwrite prompt is used here, because the
				// file may be new or may already hold other tables; the table-level overwrite
				// question is asked below.
				sfd.CheckFileExists = false;
				sfd.OverwritePrompt = false;

				dlg_result = sfd.ShowDialog(this);

				if(dlg_result != DialogResult.OK) return;

				LUD.PathFilename = sfd.FileName;
				dialog = new SQLiteOpen();
				dialog.Init(LUD.PathFilename,false);
				dlg_result = dialog.ShowDialog(this);

				if(dlg_result != DialogResult.OK) return;

				// In save mode the dialog reports through the flag whether the chosen table
				// already exists.
				LUD.PartName = dialog.Result(ref ask_if_table_exists);

				// Once the user has confirmed overwriting, the flag is cleared so that the schema
				// comparison below is skipped.
				if(ask_if_table_exists)
				{
					dlg_result = InfoDialog.ShowDialog(this,"","Editor","MsgWarnSQLiteOverwrite");

					if(dlg_result != DialogResult.OK) return;

					ask_if_table_exists = false;
				}
			}

			// Reached with the flag still set only when saving in place without a prompt.
			if(ask_if_table_exists)
			{
				table_exists = SQLiteCheckExisting(LUD);

				if(!table_exists)
				{
					// A schema mismatch lets the user continue with OK or abort with Cancel.
					dlg_result = Choice.ShowDialog(this,"","Editor","MsgErrSqliteSchema",Choice.WarnButtons.OKCancel);

					if(dlg_result != DialogResult.OK) return;
				
					ask_if_table_exists = false;
				}
			}

			SQLiteSaveDoit(LUD,ask_if_table_exists);
			StorePersistence(LUD);
		}

		/// <summary>
		/// Checks that there is at least one column and that each header is non-empty, passes the
		/// name pattern and is unique. It shows a message naming the first 1-based column that
		/// fails, and returns false.
		/// </summary>
		bool SQLiteCheckStandard()
		{
			int index;
			int columns;
			string name = "";

			columns = globals.Lines.ColumnCount;

			if(columns < 1)
			{
				InfoDialog.ShowDialog(this,"","Editor","MsgErrSQLiteColumnCount");

				return false;
			}

			// Each header is checked in order, and the first failing column stops the check.
			for(index = 0; index < columns; index++)
			{
				name = globals.Lines.GetColumnHeader(index);

				if(name == "")
				{
					InfoDialog.ShowDialog(this,"","Editor","MsgErrSQLiteBlankName","\n"+lannevik.Framework.Language.Translate["Column"]+": "+(index+1).ToString());

					return false;
				}

				// The pattern test is done through MatchesPattern with its third argument set to
				// false.
				if(!Matches.MatchesPattern(name,"[A-Za-z0-9]+$",false))
				{
					InfoDialog.ShowDialog(this,"","Editor","MsgErrSQLiteFalseName","\n"+lannevik.Framework.Language.Translate["Column"]+": "+(index+1).ToString());

					return false;
				}
			}

			// Duplicates are found because Dictionary.Add throws on a repeated key. For headers
			// "a","b","a" it throws at index 2, so the message shows column 3 'a'.
			System.Collections.Generic.Dictionary<string,int> dictionary = new System.Collections.Generic.Dictionary<string,int>();

			try
			{
				for(index = 0; index < columns; index++)
				{
					name = globals.Lines.GetColumnHeader(index);
					dictionary.Add(name,index);
				}
			}

			catch(System.Exception)
			{
				InfoDialog.ShowDialog(this,"","Editor","MsgErrSQLiteDoubleName","\n"+lannevik.Framework.Language.Translate["Column"]+": "+(index+1).ToString()+"'"+name+"'");

				return false;
			}

			return true;
		}

		/// <summary>
		/// Compares the schema of the existing table LUD.PartName with a DataTable built from the
		/// grid's columns and their current types.
		/// </summary>
		bool SQLiteCheckExisting(lannevik.Framework.PersistenceLastUsed LUD)
		{
			bool ret;
			System.Data.DataTable dt = lannevik.Database.DotNet.CreateDataTable(globals.Lines,GetColumnTypes());
			lannevik.Database.SQLiteConnector cn = new lannevik.Database.SQLiteConnector(false);

			cn.ConnectionString = LUD.PathFilename;
			ret = cn.Open();

			// If the file cannot be opened, this returns true, as if the schema matched, so no
			// mismatch prompt is shown.
			if(!ret) return true;

			ret = cn.CompareSchema(LUD.PartName,dt,true);

			cn.Close();
			cn.Dispose();

			return ret;
		}

		/// <summary>
		/// Builds a typed DataTable from all grid rows and stores it under LUD.PartName. On success
		/// the current undo counter becomes the saved baseline.
		/// </summary>
		void SQLiteSaveDoit(lannevik.Framework.PersistenceLastUsed LUD,bool TableExists)
		{
			bool ret;
			int row;
			System.Data.DataTable dt;
			object[] values;
			Type[] column_types;
			lannevik.Database.SQLiteConnector cn;
			lannevik.Database.SQLiteData table;
			lannevik.Dialog.ProgressDialog progress;

			progress = new lannevik.Dialog.ProgressDialog();
			progress.Init(this,"CSVeditor - " +lannevik.Framework.Language.Translate["MsgPrepareData"],null);
			progress.ShowDialog();

			// The types are read once, so the table's columns and each row's converted values use
			// the same array.
			column_types = GetColumnTypes();
			dt = lannevik.Database.DotNet.CreateDataTable(globals.Lines,column_types);

			for(row = 0; row < globals.Lines.RowCount; row++)
			{
				// GetRowData converts the row's cells to the given column types before the row is
				// added.
				values = globals.Lines.GetRowData(row,column_types);
				dt.Rows.Add(values);

				// Progress is reported as row out of RowCount while the rows are copied.
				progress.SetPercent(row,globals.Lines.RowCount);
			}

			cn = new lannevik.Database.SQLiteConnector(false);
			cn.ConnectionString = LUD.PathFilename;
			table = new lannevik.Database.SQLiteData(cn);
			progress.Reset("CSVeditor - " + lannevik.Framework.Language.Translate["MsgUpdateData"],table.PercentDone);

			// The progress dialog is reset to follow table.PercentDone before the store runs.
			cn.Open();
			ret = table.Store(LUD.PartName,dt);
			cn.Close();
			cn.Dispose();

			progress.Close();

			// On failure last_undo_counter is left unchanged, so the document still differs from
			// its saved baseline.
			if(!ret)
			{
				InfoDialog.ShowDialog(this,"","Editor","MsgErrSQLiteUpdate");

				return;
			}

			// Recording UndoCounter here matches the reset to 0 after a load, and marks the
			// current state as saved.
			globals.last_undo_counter = globals.Lines.UndoCounter;
		}

		/// <summary>
		/// Event handler that closes the form.
		/// </summary>
		void OnUpdateCloseApp(object sender,System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Colors a row with the comment colors if its RowTag marks it as a comment, otherwise with
		/// the default colors. A row that is no longer a comment therefore loses its comment color
		/// too; the row's Tag must be a non-null RowTag.
		/// </summary>
		void ColorCommentLine(System.Windows.Forms.DataGridViewRow Row)
		{
			int y;
			RowTag tag;
			
			tag = (RowTag)Row.Tag;

			y = Row.Index;

			if(tag.is_comment)
			{
				globals.Lines.ColorLine(y,Const.GridViewDefaultCommentBackColor,Const.GridViewDefaultCommentSelectionBackColor);
				return;
			}

			globals.Lines.ColorLine(y,Const.GridViewDefaultBackColor,Const.GridViewDefaultSelectionBackColor);
		}

		/// <summary>
		/// Does the same as the row overload, but looks the row up by its index in the line grid.
		/// </summary>
		void ColorCommentLine(int Row)
		{
			RowTag tag;

			tag = (RowTag)globals.Lines.DGV.Rows[Row].Tag;

			if(tag.is_comment)
			{
				globals.Lines.ColorLine(Row,Const.GridViewDefaultCommentBackColor,Const.GridViewDefaultCommentSelectionBackColor);
				return;
			}

			globals.Lines.ColorLine(Row,Const.GridViewDefaultBackColor,Const.GridViewDefaultSelectionBackColor);
		}

		void ColorCommentLines()
		{
			int i;

			for(i = 0; i < globals.Lines.RowCount; i++)
			{
				ColorCommentLine(i);
			} // for i
		}

		/// <summary>
		/// Recolors a single column's cells by each row's comment flag, for example after a column
		/// has been inserted.
		/// </summary>
		void ColorCommentByColumn(int ColumnIndex)
		{
			RowTag tag;
			int i;

			for(i = 0; i < globals.Lines.RowCount; i++)
			{
				tag = (RowTag)globals.Lines.DGV.Rows[i].Tag;

				// Unlike the whole-row methods, this one skips rows that have no tag instead of
				// failing on them.
				if(tag != null)
				{
					if(tag.is_comment)
					{
						globals.Lines.ColorCell(i,ColumnIndex,Const.GridViewDefaultCommentBackColor,Const.GridViewDefaultCommentSelectionBackColor);
					}
					else
					{
						globals.Lines.ColorCell(i,ColumnIndex,Const.GridViewDefaultBackColor,Const.GridViewDefaultSelectionBackColor);
					}
				}
			}
		}

		/// <summary>
		/// Looks up the row by index and colors only its header.
		/// </summary>
		void ColorMarkedLine(int Index)
		{
			ColorMarkedLine(globals.Lines.GetRow(Index));
		}

		/// <summary>
		/// Marking changes only the row header color. The same color is passed for both the normal
		/// and the selected state, so a marked header looks the same when selected.
		/// </summary>
		void ColorMarkedLine(System.Windows.Forms.DataGridViewRow Row)
		{
			RowTag tag;

			tag = (RowTag)Row.Tag;

			if(tag.is_marked)
			{
				globals.Lines.ColorLineHeader(Row,Const.GridViewMarkedHeaderBackground,Const.GridViewMarkedHeaderBackground);
				return;
			}

			globals.Lines.ColorLineHeader(Row,Const.GridViewDefaultHeaderBackground,Const.GridViewDefaultHeaderBackground);
		}

		void ColorMarkedLines()
		{
			foreach(System.Windows.Forms.DataGridViewRow row in globals.Lines.DGV.Rows)
			{
				ColorMarkedLine(row);
			} // foreach item
		}

		/// <summary>
		/// Renumbers the lines, then applies the comment colors to the cells and the mark colors to
		/// the headers; the two touch different parts of the row.
		/// </summary>
		void ColorThem()
		{
			globals.Lines.LineNumbers();
			ColorCommentLines();
			ColorMarkedLines();
		}

		/// <summary>
		/// Orders rows by their stored original index, restoring the order they had before sorting.
		/// </summary>
		int IndexComparer(ComparerRowItem Left,ComparerRowItem Right)
		{
			return lannevik.Types.GenericComparers.Compare<int>(Left.index,Right.index);
		}

		/// <summary>
		/// Compares two rows column by column in columns_to_compare order, as text, and the first
		/// unequal column decides. For keys [2,0], rows ("x",?,"b") and ("a",?,"b") are equal at
		/// column 2, and "x" against "a" at column 0 gives a positive result. An empty key list
		/// returns 0.
		/// </summary>
		int RowValuesComparerAscending(System.Windows.Forms.DataGridViewRow Left,System.Windows.Forms.DataGridViewRow Right)
		{
			int ret = 0;
			string compare_left;
			string compare_right;

			foreach(int column in columns_to_compare)
			{
				// Values that are not strings, such as null, are treated as empty strings.
				compare_left = Left.Cells[column].Value as string;
				compare_right = Right.Cells[column].Value as string;

				if(compare_left == null)
				{
					compare_left = "";
				}

				if(compare_right == null)
				{
					compare_right = "";
				}

				// String.Compare without options uses the current culture's ordering.
				ret = System.String.Compare(compare_left,compare_right);

				if(ret != 0) return ret;

				continue;
			} // foreach column

			return ret;
		}

		/// <summary>
		/// Swapping the arguments reverses the ascending order using the same keys.
		/// </summary>
		int RowValuesComparerDescending(System.Windows.Forms.DataGridViewRow Left,System.Windows.Forms.DataGridViewRow Right)
		{
			return RowValuesComparerAscending(Right,Left);
		}

		int RowItemComparer(ComparerRowItem Left,ComparerRowItem Right)
		{
			return RowValuesComparerAscending(Left.row,Right.row);
		}

		/// <summary>
		/// Like RowItemComparer, but breaks ties by original index, so rows with equal keys keep
		/// their former order.
		/// </summary>
		int RowItemAndIndexComparer(ComparerRowItem Left,ComparerRowItem Right)
		{
			int ret = RowValuesComparerAscending(Left.row,Right.row);

			if(ret ==0)
			{
				// For original indexes 3 and 7 this gives -4, so the row that came first stays
				// first.
				ret = Left.index-Right.index;
			}

			return ret;
		}

		/// <summary>
		/// Returns the number of selected rows, which GetSelectedArea gives as its third out value.
		/// </summary>
		int CountSelectedRows()
		{
			int count;
			int top,left,right;
			globals.Lines.GetSelectedArea(out top,out left,out count,out right);
			return count;
		}

		/// <summary>
		/// Counts rows whose tag has is_marked set; each row must carry a RowTag.
		/// </summary>
		int CountMarkedRows()
		{
			int count = 0;
			RowTag row_tag;

			foreach(System.Windows.Forms.DataGridViewRow row in globals.Lines.DGV.Rows)
			{
				row_tag = (RowTag)row.Tag;

				if(row_tag.is_marked)
				{
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// Picks which rows an action applies to: a selection of more than one row wins over marks.
		/// With marks and 3 selected rows it is Selected, with marks and 1 selected row it is
		/// Marked, and with neither it is Nothing.
		/// </summary>
		GridView.RowsToHandle GetRowsToHandle()
		{
			GridView.RowsToHandle ret;
			ret = GridView.RowsToHandle.Nothing;

			if(globals.Lines.HasMarkedRows)
			{
				ret = GridView.RowsToHandle.Marked;
			}

			if(CountSelectedRows() > 1)
			{
				ret = GridView.RowsToHandle.Selected;
			}

			return ret;
		}

		/// <summary>
		/// Builds an array with one .NET type per column from the column info, in column order;
		/// SQLiteCheckExisting and SQLiteSaveDoit both use it.
		/// </summary>
		System.Type[] GetColumnTypes()
		{
			int column;
			System.Type[] column_types;
			column_types = new System.Type[globals.Lines.ColumnCount];

			for(column = 0; column < globals.Lines.ColumnCount; column++)
			{
				column_types[column] = GetColumnInfo(column).GetDataType();
			}

			return column_types;
		}

		/// <summary>
		/// Maps the .csv extension to the reference "lannevik.CSVeditor2x" and points that reference
		/// at this executable for both the command and the icon.
		/// </summary>
		void RegisterFileTypeCSV()
		{
			RegisterFiletype rft = new RegisterFiletype("csv");
			rft.SetReference("lannevik.CSVeditor2x");
			rft.CreateReference("lannevik.CSVeditor2x",lannevik.IO.SpecialPathes.ExePathFilenameAI,0,lannevik.IO.SpecialPathes.ExePathFilenameAI,"","");
		}

		/// <summary>
		/// Shows the dBase load error message, looked up by its message key.
		/// </summary>
		void DbaseOpenFailed()
		{
			InfoDialog.ShowDialog(this, "", "Editor", "MsgErrDbaseLoad");
		}

		/// <summary>
		/// Imports a dBase file as a new document. A file that cannot be read as a table leaves an
		/// empty document, and the method returns false.
		/// </summary>
		bool DbaseOpenDoit(lannevik.Framework.PersistenceLastUsed LUD)
		{
			bool ret = true;
			lannevik.Database.dBase dbf;
			DataTable dt;
			ProgressDialog progress;

			// The grids are disabled and in_event is raised before NewDocument, so the reset and
			// import happen while both grids are disabled.
			globals.in_event++;
			globals.Lines.DGV.SuspendLayout();
			globals.Lines.DGV.Enabled = false;
			globals.Data.DGV.Enabled = false;

			// get the data table from the dBase file

			progress = new lannevik.Dialog.ProgressDialog();
			progress.Init(this,"CSVeditor",null);
			progress.ShowDialog();

			NewDocument();
			dbf = new lannevik.Database.dBase(LUD.PathFilename);
			dt = dbf.ReadDataTable();
			// ReadDataTable returning null is the only failure checked; the empty document built
			// above is kept.
			ret = dt != null;

			// import the data table into our DGV
			if(ret)
			{
				progress.Reset("CSVeditor",globals.Lines.PercentDone);
				globals.Lines.Import(dt);
			}

			RestorePersitenceFileInfo(LUD);
			globals.Lines.DGV.ResumeLayout(true);
			globals.Data.DGV.Enabled = true;
			globals.Lines.DGV.Enabled = true;
			globals.in_event--;
			globals.Lines.DGV.Focus();
			globals.prepare_start_up = false;
			BuildDataGrid(0);
			AutoSizeDoit(false);
			globals.current_using_data = LUD;
			globals.Lines.ClearUndoList();
			globals.last_undo_counter = 0;
			globals.prompt = false;
			lannevik.Framework.Credits.UsageInfo = LUD.ToString();
			// The type is set just before the last-used menu is updated, so the stored entry is
			// recorded as dBase.
			LUD.FileType = lannevik.IO.File.FileTypes.dbf;
			lannevik.Framework.Persistence.MenuLastUsedRefresh(globals.app_options_version,globals.Options.GetType(),lannevik.Framework.Credits.Scramble);
			lannevik.Framework.Persistence.MenuLastUsed(LUD);
			lannevik.Framework.Persistence.Store(globals.app_options_version,globals.Options,lannevik.Framework.Credits.Scramble);
			globals.Lines.DisableSortByClick();

			progress.Close();
			return ret;
		}

		/// <summary>
		/// dBase files hold a single table, so there is no table chooser and this goes straight to
		/// the load.
		/// </summary>
		bool DbaseOpenTable(lannevik.Framework.PersistenceLastUsed LUD)
		{
			return DbaseOpenDoit(LUD);
		}
	}
}
