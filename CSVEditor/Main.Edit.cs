/*
 * Handles saving the grid as delimited text, exporting it to XML or to one vCard file per row, and
 * the Edit menu commands on rows, columns and cells. dataGridLines holds the table and
 * dataGridData keeps one row per table column. A row added, removed or swapped in dataGridData is
 * mirrored as a column change in the table, which keeps the two grids aligned. Most handlers
 * branch on which grid ContainsFocus, and those that rearrange data call StoreSelectedAreaData or
 * StoreRowTags before changing anything. vCard export and saving pick rows the same way: all rows,
 * rows whose RowTag is marked, or rows with selected cells.
 */
#region namespaces
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualBasic.Devices;
using Microsoft.VisualBasic.FileIO;
using lannevik.Actuator;
using lannevik.Dialog;
using lannevik.Framework;
using lannevik.Generic.Structure;
using lannevik.IO;
using lannevik.IO.Block;
using lannevik.IO.Export;
using lannevik.Structure;
using lannevik.Structure.CSV;
using lannevik.Text;
using lannevik.Transform;
using Csv = lannevik.Types.StringExtensions;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
#endregion namespaces

namespace CSVEditor{
	/// <summary>
	/// Hauptfenster
	/// </summary>
	public partial class Main : System.Windows.Forms.Form {
#region export of csv data: xml, vcard
		/// <summary>
		/// The root element falls back to a fixed name when RootName is empty. A progress dialog is
		/// shown while the exporter gets its root and document name, then the filtered rows and the
		/// column headers, and finally writes the file.
		/// </summary>
		private void ExportXml(
			String PathFilename,
			PersistenceLastUsed LUD,
			string RootName,
			int MaxDeepness,
			GridView.RowsToHandle RowsToHandle
		){
			string RootElement="CSVeditor_XML_Export";
			
			if( Edit.IsNotEmpty(RootName) )
				RootElement=RootName;

			var Export=new ListToXml();

			// Unlike the vCard and save paths, which pass null and push values with SetPercent,
			// this dialog is given the exporter's PercentDone as a delegate.
			var Prog=new ProgressDialog();
			Prog.Init( this, "CSVeditor", new lannevik.Delegates.DoubleVoidDelegate(Export.PercentDone) );
			Prog.ShowDialog();

			// Both Init calls must come before ExportXml. The second passes only the rows chosen
			// by RowsToHandle, while the row count passed to ExportXml is the grid's full
			// RowCount.
			Export.Init( RootElement, LUD.Name );
			Export.Init( globals.Lines.ToList(RowsToHandle), globals.Lines.GetColumnHeaders() );
			Export.ExportXml( PathFilename, MaxDeepness, globals.Lines.RowCount );

			Prog.Close();
		}
		/// <summary>
		/// Builds one IdentInfo per column of dataGridLines. Id is the zero-based column index and
		/// both name fields hold the header text, so columns "Name" and "Mail" give
		/// (0,"Name","Name","") and (1,"Mail","Mail","").
		/// </summary>
		private List<IdentInfo> BuildIdentInfoList(){
			var Index=0;
			IdentInfo Info;
			var infos=new List<IdentInfo>();
			foreach(DataGridViewColumn Dgvc in dataGridLines.Columns){
				Info=new IdentInfo(Index,Dgvc.HeaderText,Dgvc.HeaderText,"");
				infos.Add(Info);
				Index++;
			}
			return infos;
		}
		/// <summary>
		/// Pairs each IdentInfo with itself, so a save using this mapping writes every column in
		/// grid order under its own header.
		/// </summary>
		private List<IdentInfoPair> BuildDefaultInfoPairList(){
			var pairs=new List<IdentInfoPair>();
			foreach(var Left in BuildIdentInfoList()){
				pairs.Add(new IdentInfoPair(Left,Left));
			}
			return pairs;
		}
		/// <summary>
		/// Builds one Vcard per chosen row from the mapping and writes it to its own file. A row
		/// whose FullName matches an earlier row's writes to the same file and replaces it.
		/// </summary>
		private void ExportVcard(string Path, List<IdentInfoPair> IdentInfoPairList,GridView.RowsToHandle RowsToHandle){
			var RowColle=dataGridLines.Rows;

			int rows=dataGridLines.Rows.Count;
			var Prog=new ProgressDialog();
			Prog.Init( this, "CSVeditor", null );
			Prog.ShowDialog();

			Prog.SetPercent(0,100);
			for(int y=0; y<rows; y++){
				var Vcard=new Vcard();

				var Row=RowColle[y];
				// Row filter shared with FileSaveDoit. Every row's Tag must hold a RowTag, because
				// the cast throws for any other object.
				bool UseLine=RowsToHandle==GridView.RowsToHandle.All;
				UseLine|=((RowTag)Row.Tag).is_marked && RowsToHandle==GridView.RowsToHandle.Marked;
				UseLine|=RowsToHandle==GridView.RowsToHandle.Selected && globals.Lines.RowHasSelectedCells(Row);
				if(UseLine){
					foreach(var IdentPair in IdentInfoPairList){
						var Name=IdentPair.LeftInfo.Name;

						// The cell is looked up by column Name, not header text. The same variable
						// then holds the cell text, which is empty when the value is null.
						var Dgvc=Row.Cells[Name];
						Name="";
						if(Dgvc.Value!=null)
							Name=Dgvc.Value.ToString();

						// A pair whose RightInfo is null is skipped, which leaves that column out
						// of the card.
						if(IdentPair.RightInfo!=null){
							Vcard.SetValue( IdentPair.RightInfo.Name, Name );
						}
					}

					// No separator is added between Path and FullName, so Path must already end
					// with one for the file to land inside that folder.
					string file=Path+Vcard.FullName+".vcf";
					string[] lines = Vcard.Export().ToArray();

					// vCards use Encoding.Default, independent of the encoding chosen for CSV
					// saving.
					System.IO.File.WriteAllLines(file, lines, System.Text.Encoding.Default);
				}

				// Progress is reported for every row, including skipped ones, as y out of the
				// total row count.
				Prog.SetPercent(y,rows);
			}

			Prog.Close();
		}
#endregion export of csv data: xml, vcard
		/// <summary>
		/// Occurs when user want to save the csv data (file/save, file/save as)
		/// </summary>
		/// <param name="Prompt"></param>
		/// <param name="SaveMode"></param>
		/// <param name="RowsToHandle"></param>
		/// <param name="Mapping"></param>
		private void FileSave(bool Prompt, Enumerations.SaveModes SaveMode, GridView.RowsToHandle RowsToHandle, List<IdentInfoPair> Mapping){
			// Once globals.prompt is true it stays true: a false Prompt never clears it.
			globals.prompt=( globals.prompt==true ) ? true: Prompt;
			
			SaveFileDialog FileDialog=new SaveFileDialog();
			DialogResult IsResult;
			// Works on LUD, a copy made by CopyPublicValues, so the chosen file name goes into
			// LUD. The file type is always forced to CSV.
			var LUD=new PersistenceLastUsed();
			lannevik.Generic.Structure.Fields.CopyPublicValues( globals.current_using_data, LUD );
			LUD.FileType=lannevik.IO.File.FileTypes.CSV;

			// With prompting, the dialog opens in the last file's folder or, when there is no
			// path, in My Documents, and a cancel ends the save. Without prompting, the stored
			// path must already exist or an error is shown and nothing is written.
			if(globals.prompt==true){
				FileDialog.Filter=Constants.OpenFiletypeFiles + "|" + Constants.OpenFiletypeAll;
				if( Edit.IsNotEmpty(LUD.PathFilename) ){
					FileDialog.InitialDirectory=lannevik.IO.Directory.GetMinPath(LUD.PathFilename);
				} else {
					FileDialog.InitialDirectory=SpecialDirectories.MyDocuments;
				}

				IsResult=FileDialog.ShowDialog(this);
				if( IsResult!=DialogResult.OK ){
					return;
				}
				LUD.PathFilename=FileDialog.FileName;
			} else {
				if( !lannevik.IO.File.FileExists(LUD.PathFilename) ){
					InfoDialog.ShowDialog(this, "InfoDialog", "Error", "FileMissing");  
					return;
				}
			}

			// FileSaveDoit returns no result, so the persistence step below follows whether or not
			// the file was written.
			FileSaveDoit(LUD,RowsToHandle,Mapping);

			// Only AskAll stores the file information back. PartName is cleared before storing.
			if( SaveMode==Enumerations.SaveModes.AskAll ){
				LUD.PartName="";
				StorePersitenceFileInfo( LUD );
				StorePersistence( LUD );
			}
		}
		/// <summary>
		/// Shows a preview of the data in the encoding dialog, then writes an optional header line
		/// and the chosen rows to PathFilename plus ".tmp". After that it backs up any existing
		/// target and renames the temp file into place. Each failure path closes the writer and the
		/// progress dialog, restores the cursor and shows a message.
		/// </summary>
		private void FileSaveDoit(PersistenceLastUsed LUD,GridView.RowsToHandle RowsToHandle, List<IdentInfoPair> Mapping){
			bool Flag;
			int x, y, column_count, row_count;
			string line="";
			List<string> text;
			List<string> names;
			List< List<string> > DemoLines=new List< List<string> >();

			var RowColle=dataGridLines.Rows;
			var ColumnColle=dataGridLines.Columns;

#region build demo data
			names=new List<string>();
			// One preview column per mapping entry, as the file is written.
			for(x=0; x<Mapping.Count; x++){
				names.Add( globals.Lines.GetColumnHeader( Mapping[x].LeftInfo.Id ) );
			}
			// The preview uses at most the first 20 rows, whatever RowsToHandle says. Comment rows
			// get a literal "#" on their first preview field even if another comment character is
			// configured later.
			for(y=0;y<20 && y<RowColle.Count; y++){
				text=new List<string>();
				for(x=0; x<Mapping.Count; x++){
					text.Add( globals.Lines.GetCell(y,Mapping[x].LeftInfo.Id) );
				}
				// text[0] exists only when Mapping has at least one entry.
				if( ((RowTag)globals.Lines.DGV.Rows[y].Tag).is_comment ){
					text[0]= "#" + text[0];
				}
				DemoLines.Add(text);
			}
#endregion build demo data

			OpenTextFile CodingDialog=new OpenTextFile();
			// The user's coding settings replace globals.CodingData only on OK. A cancel returns
			// before any file is opened.
			CodingDialog.InitSave( globals.CodingData, DemoLines, names );
			if( CodingDialog.ShowDialog(this)!=DialogResult.OK ){
				return;
			}
			globals.CodingData=CodingDialog.Result();
			CodingDialog.Dispose();

			this.Cursor=Cursors.WaitCursor;
			var Writer=new BlockWriter( LUD.PathFilename+".tmp", 1048576L );
			Writer.UsedEncoding=globals.CodingData.EncodingType;
			Writer.WriteBOM=globals.CodingData.WriteBOM;

			// A ".lng" target whose path, with slashes turned into backslashes, contains
			// "\Resources\" is always saved compressed and encrypted, whatever LUD held before.
			if( lannevik.IO.File.GetExtension(LUD.PathFilename)=="lng"
				&& lannevik.Text.Matches.MatchesString( LUD.PathFilename.Replace('/','\\'), "\\Resources\\", lannevik.Enum.MatchOrder.IsIncluded, true )
			){
				LUD.Compressed=true;
				LUD.Encrypted=true;
			}
			// Coding flags are OR-ed together. With Crypt, the writer's key is the target's file
			// name as returned by GetFilename. The Writer flag is always added when Transfer is
			// built.
			lannevik.IO.Coding Coding=Coding.None;
			if(LUD.Compressed)
				Coding|=Coding.Compress;
			if(LUD.Encrypted){
				Coding|=Coding.Crypt;
				Writer.Keycode=lannevik.IO.File.GetFilename(LUD.PathFilename);
			}
			// If the writer cannot be opened, it is closed again, the cursor is restored and an
			// error is shown, before any progress dialog appears.
			var Transfer=new Transfer(Coding|Coding.Writer,null);
			Flag=Transfer.OpenWriter(Writer);
			if(!Flag){
				Transfer.CloseWriter();
				this.Cursor=Cursors.Default;
				lannevik.Dialog.InfoDialog.ShowDialog(this,"","MsgError","MsgErrFileOpenWrite");
				return;
			}
			
			var ProgressBarDialog=new ProgressDialog();
			ProgressBarDialog.Init(this,"CSVeditor",null);
			ProgressBarDialog.ShowDialog();

			// Separator, enclosing and comment characters are converted from the enum settings in
			// CodingData.
			var EnclosingMode=globals.CodingData.EncloseMode;
			RowColle=dataGridLines.Rows;
			ColumnColle=dataGridLines.Columns;
			char SplitChar=Enumeration<lannevik.Types.SplitChars>.ToChar(globals.CodingData.CharSplit);
			char EncloseChar=Enumeration<lannevik.Types.EncloseChars>.ToChar(globals.CodingData.CharEnclose);
			var CommentChar=Enumeration<lannevik.Types.CommentChars>.ToChar(globals.CodingData.CharComment);
			// Prefix for a CSVeditor-style header: comment character followed by separator. With
			// '#' and ';', and no enclosing applied, the header becomes "#;Name[120];Mail[80]".
			var CsvEditorPrefix=CommentChar.ToString() + SplitChar.ToString();

			try{
				if( globals.CodingData.CaseHeadline ){
					string fine_out=null;
					text=new List<string>();
					// Header fields use the target names from RightInfo, so every RightInfo must
					// be non-null here. With CaseCsveditor, the source column's width from
					// LeftInfo.Id is appended in brackets.
					for(x=0; x<Mapping.Count; x++){
						var ColHeader=ColumnColle[ Mapping[x].LeftInfo.Id ];
						fine_out=Mapping[x].RightInfo.Name;
						if( globals.CodingData.CaseCsveditor )
							fine_out=fine_out + "[" + ColHeader.Width + "]";
						text.Add(fine_out);
					}
					fine_out=Csv.BuildCsvLine( text, SplitChar, EncloseChar, EnclosingMode );
					if( globals.CodingData.CaseCsveditor )
						fine_out=CsvEditorPrefix + fine_out;
					// Every line ends with "\r\n" regardless of platform.
					Transfer.Write(fine_out + "\r\n");
				}
			}
			catch(System.Exception){
				Transfer.CloseWriter();
				ProgressBarDialog.Close();
				this.Cursor=Cursors.Default;
				lannevik.Dialog.InfoDialog.ShowDialog(this,"","MsgError","MsgErrFileHeadline");
				return;
			}

			try{
				for(y=0; y<RowColle.Count; y++){
					line=null;
					DataGridViewRow Row=RowColle[y];
					// Same row selection as ExportVcard: All, marked rows, or rows with at least
					// one selected cell.
					Flag=RowsToHandle==GridView.RowsToHandle.All;
					Flag|=((RowTag)Row.Tag).is_marked && RowsToHandle==GridView.RowsToHandle.Marked;
					Flag|=RowsToHandle==GridView.RowsToHandle.Selected && globals.Lines.RowHasSelectedCells(Row);
					if(Flag){
						// Comment rows get the comment character only when CaseComment is set;
						// otherwise they are written like normal rows. line starts as null, and +=
						// on a null string yields just the built CSV text.
						if( globals.CodingData.CaseComment && ((RowTag)Row.Tag).is_comment ){
							line=CommentChar.ToString();
						}

						text=new List<string>();
						for(x=0; x<Mapping.Count; x++){
							// Null cells become empty fields, so every written line has
							// Mapping.Count fields.
							if( Row.Cells[ Mapping[x].LeftInfo.Id ].Value!=null ){
								text.Add( Row.Cells[ Mapping[x].LeftInfo.Id ].Value.ToString() );
							} else {
								text.Add( "" );
							}
						}
						line+=Csv.BuildCsvLine( text, SplitChar, EncloseChar, EnclosingMode );
					
						Transfer.Write(line + "\r\n");
					}

					// Progress counts every grid row, including skipped ones.
					ProgressBarDialog.SetPercent( y, RowColle.Count );
				}
			}
			catch(System.Exception){
				Transfer.CloseWriter();
				ProgressBarDialog.Close();
				this.Cursor=Cursors.Default;
				lannevik.Dialog.InfoDialog.ShowDialog(this,"","MsgError","MsgErrFileWrite");
				return;
			}

			Transfer.CloseWriter();
			ProgressBarDialog.Close();

			// An existing target must be backed up successfully before the rename. Rename receives
			// only the file name, so the temp file keeps its folder. On either failure only a
			// message is shown and the ".tmp" file is left in place.
			Flag=true;
			if( lannevik.IO.File.FileExists(LUD.PathFilename) ){
				Flag=lannevik.IO.File.BackupThisFile( LUD.PathFilename );
			}
			if( !Flag ){
				lannevik.Dialog.InfoDialog.ShowDialog( this,"","MsgError","MsgErrFileRename" );
			} else {
				// The temp file is renamed only after BackupThisFile succeeded, or when no target
				// file existed yet.
				Flag=lannevik.IO.File.Rename( LUD.PathFilename+".tmp", lannevik.IO.File.GetFilename( LUD.PathFilename ) );
				if( !Flag ){
					lannevik.Dialog.InfoDialog.ShowDialog( this,"","MsgError","MsgErrFileRename" );
				}
			}
			// Copies the grid's UndoCounter into last_undo_counter. This runs after the rename
			// attempt, whatever its outcome.
			globals.last_undo_counter=globals.Lines.UndoCounter;
			this.Cursor=Cursors.Default;
		}
		/// <summary>
		/// Handles the Click event of the edit undo control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditUndo_Click(object sender, System.EventArgs e) {
			if( globals.Lines.UndoList.Count > 0 && globals.Lines.UndoList[0].UndoType==GridViewUndoTypes.NewRow){
				int RowIndex=globals.Lines.UndoList[0].CursorRow;
			}
			// After the grid's Undo, colors are reapplied and dataGridData is rebuilt for the
			// current row before the columns are auto-sized.
			globals.Lines.Undo();
			ColorThem();
			BuildDataGrid( globals.Lines.GetCurrentRowIndex(), true );
			AutoSizeDoit(false);
		}
		/// <summary>
		/// Handles the Click event of the edit delete control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditCut_Click(object sender, System.EventArgs e) {
			CellCut();
		}
		private void MenuEditCopy_Click(object sender, System.EventArgs e) {
			CellCopy();
		}
		/// <summary>
		/// Handles the Click event of the edit paste control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditInsert_Click(object sender, System.EventArgs e){
			// With dataGridData focused, paste always overwrites and no choice dialog is shown.
			if( dataGridData.ContainsFocus ) {
				MenuEditCellPasteOverwrite();
				return;
			}
		
			string[] Options={
				"Choice.InsertOverwrite",
				"Choice.InsertLines",
				"Choice.InsertColumns",
			};
			bool LinesFocus=dataGridLines.ContainsFocus;
			var ChoiceUi=new Choice();
			ChoiceUi.Init("Choice.Insert","",Options,1,0);
			DialogResult DlgResult=ChoiceUi.ShowDialog(this);
			// Under Mono the focus comes back only after ShowDialog; the paste goes to the grid
			// that had it when the command was given.
			if( LinesFocus )
				dataGridLines.Focus();

			if( DlgResult!=DialogResult.OK )
				return;

			// The result index follows the Options order: 0 overwrites, 1 inserts lines, 2 inserts
			// columns. Any other value does nothing.
			int Choice=ChoiceUi.Result();
			switch(Choice){
			case 0:
				MenuEditCellPasteOverwrite();
				break;
			case 1:
				MenuEditCellPasteInsertLines();
				break;
			case 2:
				MenuEdit_PasteColumns();
				break;
			}
		}
		/// <summary>
		/// Handles the Click event of the edit new line control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditNewLine_Click(object sender, System.EventArgs e) {
			NewLine(false);
		}
		/// <summary>
		/// A table without columns first gets one, and first is forced true so the row is added
		/// even without focus. The new row goes at the end with an empty header and a fresh RowTag,
		/// which the export and save casts rely on.
		/// </summary>
		private void NewLine(bool first) {
			if( dataGridLines.ColumnCount==0 ){
				NewColumn();
				first=true;
			}

			if( first || dataGridLines.ContainsFocus ){
				globals.Lines.AddRows(1,false);
				globals.Lines.SetRowHeader(dataGridLines.Rows.Count-1,"");
				globals.Lines.SetCurrentRow(dataGridLines.Rows.Count-1);
				dataGridLines.Rows[dataGridLines.Rows.Count-1].Tag=new RowTag();
				globals.Lines.LineNumbers();
				ColorCommentLine(dataGridLines.Rows.Count-1);
			} else if( dataGridData.ContainsFocus ){
				// In dataGridData a new line means a new table column; the cursor goes to its last
				// row, column 0.
				NewColumn();
				globals.Data.SetCurrentCell( dataGridData.Rows.Count-1, 0 );
			}
		}
		/// <summary>
		/// Handles the Click event of the edit insert line control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditInsertLine_Click(object sender, System.EventArgs e) {
			InsertLine();
		}
		/// <summary>
		/// Does nothing while the table has no columns.
		/// </summary>
		private void InsertLine() {
			if( dataGridLines.ColumnCount==0)
				return;
			
			// Inserts before the current row, or at index 0 when the grid is empty, and gives the
			// row a fresh RowTag so the casts elsewhere succeed.
			if( dataGridLines.ContainsFocus ){
				int InsertPoint=0;
				if(dataGridLines.RowCount>0)
					InsertPoint=dataGridLines.CurrentRow.Index;
				globals.Lines.InsertRows( InsertPoint, 1, false );
				globals.Lines.SetCurrentRow(InsertPoint);
				dataGridLines.Rows[InsertPoint].Tag=new RowTag();
				globals.Lines.LineNumbers();
				ColorCommentLine(InsertPoint);
			}

			// With dataGridData focused, the insert becomes a new column before the current one.
			if( dataGridData.ContainsFocus ){
				InsertColumn(false);
			}
		}
		
		/// <summary>
		/// Handles the Click event of the edit delete line control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditDeleteLine_Click(object sender, System.EventArgs e) {
			// Deletes the selected row range, or with dataGridData focused the current record,
			// meaning one table column.
			int rm;
			// Requires more than one row, so the last table row is never removed this way. A
			// return of 0 from GetSelectedArea means nothing is selected.
			if( dataGridLines.ContainsFocus && dataGridLines.Rows.Count>1 ){
				int Height,Width;
				int x, y;
				if( globals.Lines.GetSelectedArea(out y, out x, out Height, out Width)==0 )
					return;

				// in_event is raised for the duration of the removal. Both grids are disabled and
				// auto-sizing is turned off while rows y to y+Height-1 are removed.
				globals.in_event++;
				globals.Lines.DGV.SuspendLayout();
				globals.Lines.DGV.Enabled=false;
				globals.Data.DGV.Enabled=false;
				globals.Lines.DGV.AutoSize=false;
				globals.Lines.DGV.AutoSizeRowsMode=DataGridViewAutoSizeRowsMode.None;
				globals.Lines.DGV.RowHeadersWidthSizeMode=DataGridViewRowHeadersWidthSizeMode.DisableResizing;
				globals.Lines.DGV.ColumnHeadersHeightSizeMode=DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
				globals.Lines.DGV.AutoSizeColumnsMode=DataGridViewAutoSizeColumnsMode.None;

				globals.Lines.StoreSelectedAreaData( false );
				globals.Lines.RemoveRows( y, Height, true );
				globals.Lines.LineNumbers();
				globals.Data.DGV.Enabled=true;
				globals.Lines.DGV.ResumeLayout(true);
				globals.Lines.DGV.Enabled=true;
				globals.Lines.DGV.Focus();

				globals.in_event--;
			}

			// Removing record rm removes table column rm as well, keeping both grids aligned. At
			// least one record always remains.
			if( dataGridData.ContainsFocus ){
				if( dataGridData.Rows.Count>1 ){
					rm=dataGridData.CurrentRow.Index;
					globals.Lines.RemoveColumns( rm, 1, false );
					globals.Data.RemoveRows( rm, 1, false );
				}
				AutoSizeDoit(false);
			}
		}
		/// <summary>
		/// Handles the Click event of the edit new column control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditNewColumn_Click(object sender, System.EventArgs e) {
			NewColumn();
		}
		private void MenuEditInsertColumn_Click(object sender, System.EventArgs e) {
			InsertColumn(false);
			EditColumn();
		}
		/// <summary>
		/// Appends a column at the end: one row in dataGridData, one column in the table. It then
		/// makes that column current and opens the column editor.
		/// </summary>
		private void NewColumn(){
			DataGridViewColumn NewColumn;
			int row;
			int ColIndex=dataGridLines.ColumnCount;

			row=dataGridData.Rows.Add();
			NewColumn=new DataGridViewColumn();
			NewColumn.SortMode=DataGridViewColumnSortMode.Automatic;
			NewColumn.HeaderText="";
			NewColumn.CellTemplate=new DataGridViewTextBoxCell();

			globals.Lines.AddColumns(1, false);
			// Each row is restyled from its first cell's style so the new cell matches its row.
			for(row=0; row<dataGridLines.Rows.Count; row++){
				globals.Lines.StyleLine( row, dataGridLines.Rows[row].Cells[0].Style );
			}
			AutoSizeDoit(false);

			globals.Lines.SetCurrentColumn(ColIndex);
			EditColumn();
		}
		/// <summary>
		/// Handles the Click event of the edit delete line control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditDeleteColumn_Click(object sender, System.EventArgs e) {
			// Refuses when fewer than two columns exist. Otherwise removes selected columns x to
			// x+Width-1 and rebuilds dataGridData at row y.
			if( dataGridLines.ColumnCount<2 )
				return;

			if( dataGridLines.CurrentCell!=null ){
				int Current=dataGridLines.CurrentCell.ColumnIndex;
			}

			if( dataGridLines.ContainsFocus ){
				int Width,Height;
				int x,y;
				if( globals.Lines.GetSelectedArea(out y, out x, out Height, out Width)==0 )
					return;

				globals.Lines.StoreSelectedAreaData(false);
				globals.Lines.RemoveColumns( x, Width, true );
				BuildDataGrid(y);
				AutoSizeDoit(false);
			}
		}
		/// <summary>
		/// Inserts a new column before the current column
		/// </summary>
		/// <param name="first"></param>
		private void InsertColumn(bool first) {
			if(globals.Lines.ColumnCount>0 && globals.Lines.RowCount>0){
				int ColIndex=dataGridLines.CurrentCell.ColumnIndex;
			}

			int InsertPointY=0;
			int InsertPointX=0;
			if(dataGridLines.CurrentCell!=null){
				InsertPointY=dataGridLines.CurrentCell.RowIndex;
				InsertPointX=dataGridLines.CurrentCell.ColumnIndex;
			}

			globals.Lines.InsertColumns( InsertPointX, 1, false);
			
			for(int row=0; row<dataGridLines.Rows.Count; row++){
				globals.Lines.StyleLine( row, dataGridLines.Rows[row].Cells[0].Style);
			}

			ColorCommentByColumn(InsertPointX);

			globals.Lines.SetCurrentCell(InsertPointY,InsertPointX);
			BuildDataGrid(InsertPointY,true);
			AutoSizeDoit(false);
		}
		
		/// <summary>
		/// Handles the Click event of the edit edit line control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditEditColumn_Click(object sender, System.EventArgs e) {
			EditColumn();
		}
		/// <summary>
		/// The current column's ColumnInfo is edited in a dialog and written back only on OK.
		/// </summary>
		private void EditColumn(){
			int Current=globals.Lines.GetCurrentColumnIndex();
			
			Dialog.ColumnEditDialog CED=new Dialog.ColumnEditDialog();
			ColumnInfo CI=GetColumnInfo(Current);
			CED.Init( CI );
			DialogResult NewStuff=CED.ShowDialog(this);

			if( NewStuff!=DialogResult.OK )
				return;

			CI=CED.Result;
			SetColumnInfo( Current, CI );
		}
		
		/// <summary>
		/// Cuts the selected cells of the focused grid
		/// </summary>
		private void CellCut() {
			// Defaults to the table grid unless dataGridData has focus, and does nothing while a
			// cell is being edited.
			var Grid=globals.Lines;
			if( dataGridData.ContainsFocus ){
				Grid=globals.Data;
			}

			if(Grid.DGV.IsCurrentCellInEditMode)
				return;

			// Cut and Delete both use CutCells, differing only in the flag: true here, false in
			// MenuEditCellDelete_Click.
			Grid.CutCells(true);
		}
		/// <summary>
		/// Pastes the clipboard text as new columns at the current column
		/// </summary>
		private void MenuEdit_PasteColumns() {
			// Only acts when the table has focus.
			if( dataGridLines.ContainsFocus ){
				bool Retvalue;
				int Height,Width;
				int NewColumns;

				string PasteData = Clipboard.GetText();
				// GetInsertRange sizes the clipboard block; a false result aborts.
				Retvalue=globals.Lines.GetInsertRange(PasteData,out Height,out Width);
				if(!Retvalue)
					return;

				int x=globals.Lines.GetCurrentColumnIndex();
				// Width empty columns are inserted at the current column, then the clipboard is
				// pasted starting there.
				globals.Lines.InsertColumns( x, Width, false );
				globals.Lines.SetCurrentColumn(x);
				globals.Lines.PasteCells( Clipboard.GetText(), true );
				BuildDataGrid( globals.Lines.GetCurrentRowIndex() );

				AutoSizeDoit(false);
				ColorCommentByColumn(x);
				globals.Lines.LineNumbers();
			}
		}
		/// <summary>
		/// Handles the Click event of the edit commentOnOff control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditCommentOnOff_Click(object sender, System.EventArgs e) {
			// Toggles each selected row on its own. Rows comment, normal, comment become normal,
			// comment, normal.
			if(!dataGridLines.ContainsFocus)
				return;

			int i;
			int x,y,Height,Width;
			globals.Lines.GetSelectedArea(out y, out x, out Height, out Width);
			// Row tags are stored before changing them, in both comment handlers.
			globals.Lines.StoreRowTags(y,Height,GridViewHandling.Selected);
			
			for(i=y; i< (y+Height); i++){
				RowTag r=(RowTag)dataGridLines.Rows[i].Tag;
				r.is_comment= (!r.is_comment);
				ColorCommentLine(i);
			}
		}
		/// <summary>
		/// Sets the comment flags of all selected rows to the
		/// inverted value of the first selected row
		/// </summary>
		/// <param name="sender"></param> 
		/// <param name="e"></param>
		private void MenuEditCommentAdapt_Click(object sender, System.EventArgs e) {
			// Rows comment, normal, comment all become normal, because the first row was a
			// comment.
			if(!dataGridLines.ContainsFocus)
				return;

			bool NewValue;
			int i;
			int x,y,Height,Width;

			globals.Lines.GetSelectedArea(out y, out x, out Height, out Width);
			globals.Lines.StoreRowTags(y,Height,GridViewHandling.Selected);

			RowTag r=dataGridLines.Rows[y].Tag as RowTag;
			NewValue=!r.is_comment;
			for(i=y; i< (y+Height); i++){
				r=(RowTag)dataGridLines.Rows[i].Tag;
				r.is_comment=NewValue;
				ColorCommentLine(i);
			}
		}
		/// <summary>
		/// Handles the Click event of the edit gotoTableStart control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditGotoTableStart_Click(object sender, System.EventArgs e) {
			// Each grid is handled separately, and nothing happens when neither has focus.
			if( dataGridLines.ContainsFocus ){
				globals.Lines.SetCurrentRow(0);
			}
			if( dataGridData.ContainsFocus ){
				globals.Data.SetCurrentRow(0);
			}
		}
		/// <summary>
		/// Handles the Click event of the edit gotoTabelEnd control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditGotoTableEnd_Click(object sender, System.EventArgs e) {
			if( dataGridLines.ContainsFocus ){
				globals.Lines.SetCurrentRow( dataGridLines.Rows.Count -1 );
			}
			if( dataGridData.ContainsFocus ){
				globals.Data.SetCurrentRow( dataGridData.Rows.Count -1 );
			}
		}
		/// <summary>
		/// Handles the Click event of the edit gotoPrevLine control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditGotoPrevLine_Click(object sender, System.EventArgs e) {
			// With dataGridData focused, the table's current row moves up by one. Otherwise the
			// table only scrolls up one row and the current cell stays where it is.
			int CurrentRow;
			if( dataGridData.ContainsFocus ){
				CurrentRow = globals.Lines.GetCurrentRowIndex();
				if( CurrentRow > 0 ){
					globals.Lines.SetCurrentRow(CurrentRow-1);
				}
			} else {
				CurrentRow = dataGridLines.FirstDisplayedScrollingRowIndex - 1;
				if( CurrentRow < 0 )
					return;
				dataGridLines.FirstDisplayedScrollingRowIndex=CurrentRow;
			}
		}
		/// <summary>
		/// Handles the Click event of the edit gotoNextLine control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditGotoNextLine_Click(object sender, System.EventArgs e) {
			int CurrentRow;
			if( dataGridData.ContainsFocus ){
				CurrentRow = globals.Lines.GetCurrentRowIndex();
				if( CurrentRow < dataGridLines.Rows.Count-1 ){
					globals.Lines.SetCurrentRow(CurrentRow+1);
				}
			} else {
				CurrentRow = dataGridLines.FirstDisplayedScrollingRowIndex + 1;
				if( CurrentRow >= dataGridLines.Rows.Count )
					return;
				dataGridLines.FirstDisplayedScrollingRowIndex=CurrentRow;
			}
		}
		/// <summary>
		/// Handles the Click event of the edit stepToNextLine control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		internal void MenuEditStepToNextLine_Click(object sender, System.EventArgs e) {
			// Moves the table's current row by one regardless of focus and stops at the edges. The
			// next three step handlers do the same for rows and columns.
			int CurrentRow = globals.Lines.GetCurrentRowIndex() + 1;
			if( CurrentRow>= globals.Lines.RowCount )
				return;
			globals.Lines.SetCurrentRow(CurrentRow);
		}
		/// <summary>
		/// Handles the Click event of the edit stepToPrevLine control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		internal void MenuEditStepToPrevLine_Click(object sender, System.EventArgs e) {
			int CurrentRow = globals.Lines.GetCurrentRowIndex() - 1;
			if( CurrentRow<0 )
				return;
			globals.Lines.SetCurrentRow(CurrentRow);
		}
		/// <summary>
		/// Handles the Click event of the edit stepToNextColumn control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		internal void MenuEditStepToNextColumn_Click(object sender, System.EventArgs e) {
			int CurrentCol = globals.Lines.GetCurrentColumnIndex() + 1;
			if( CurrentCol >= globals.Lines.ColumnCount )
				return;
			globals.Lines.SetCurrentColumn(CurrentCol);
		}
		/// <summary>
		/// Handles the Click event of the edit stepToPrevColumn control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		internal void MenuEditStepToPrevColumn_Click(object sender, System.EventArgs e) {
			int CurrentCol = globals.Lines.GetCurrentColumnIndex() - 1;
			if( CurrentCol<0 )
				return;
			globals.Lines.SetCurrentColumn(CurrentCol);
		}
		/// <summary>
		/// Handles the Click event of the edit moveLeft control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditMoveLeft_Click(object sender, System.EventArgs e) {
			// Shifts the selected column block left by one. With sel_column 2 and width 3, swaps
			// (1,2), (2,3), (3,4) carry column 1 to position 4 and the block to 1..3.
			if( dataGridLines.ContainsFocus ){
				if( dataGridLines.IsCurrentCellInEditMode )
					return;

				int i,currentrow,currentcol;
				int sel_row,sel_column,height,width;
				// The second out value, sel_column, is the first selected column, and width
				// is the number of selected columns.
				if(globals.Lines.GetSelectedArea(out sel_row, out sel_column,out height, out width)==0)
					return;

				if(sel_column < 1)
					return;

				currentcol=globals.Lines.GetCurrentColumnIndex();
				currentrow=globals.Lines.GetCurrentRowIndex();

				// The current column and the selection follow the block one step left.
				globals.Lines.StoreSelectedAreaData(false);
				for(i=0 ; i<width ; i++){
					globals.Lines.SwapColumns(i+sel_column-1,i+sel_column,true);
				}

				globals.Lines.SetCurrentColumn(currentcol-1);
				globals.Lines.SetSelectedArea( sel_row, sel_column-1, height, width );
				BuildDataGrid(currentrow);
			}
		}
		/// <summary>
		/// Handles the Click event of the edit moveRight control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditMoveRight_Click(object sender, System.EventArgs e) {
			// Mirror of MoveLeft. The column right of the block is bubbled leftward through it,
			// starting from the block's right end.
			if( dataGridLines.ContainsFocus ){
				if( dataGridLines.IsCurrentCellInEditMode )
					return;

				int i,currentrow,currentcol;
				int sel_row,sel_column,height,width;
				if(globals.Lines.GetSelectedArea(out sel_row, out sel_column,out height, out width)==0)
					return;
				// Example: with 5 columns, a block at 2 with width 3 ends at column 4, and
				// 2+3+1=6>5, so there is no column to its right and nothing moves.
				if(sel_column + width +1 > dataGridLines.ColumnCount)
					return;

				currentcol=globals.Lines.GetCurrentColumnIndex();
				currentrow=globals.Lines.GetCurrentRowIndex();

				globals.Lines.StoreSelectedAreaData(false);
				for(i=0 ; i<width ; i++){
					globals.Lines.SwapColumns(sel_column+width-1-i,sel_column+width-i,true);
				}

				globals.Lines.SetCurrentColumn(currentcol+1);
				globals.Lines.SetSelectedArea(sel_row,sel_column+1,height,width);
				BuildDataGrid(currentrow);
			}
		}
		/// <summary>
		/// Handles the Click event of the edit moveUp control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditMoveUp_Click(object sender, System.EventArgs e) {
			// Moves the selected row block up by swapping each row with the one above, top first.
			// The current row and the selection follow.
			int i,current,currentrow;
			int y,x,height,width;
			if(dataGridLines.ContainsFocus){
				if( dataGridLines.IsCurrentCellInEditMode )
					return;
				if( globals.Lines.GetSelectedArea(out y, out x, out height, out width) == 0)
					return;

				if(y<1)
					return;
				currentrow=globals.Lines.GetCurrentRowIndex();

				globals.Lines.StoreSelectedAreaData(false);
				for(i=0; i<height; i++){
					globals.Lines.SwapRows(y-1+i,y+i,false,true);
				}
				globals.Lines.SetCurrentRow(currentrow -1);
				globals.Lines.SetSelectedArea(y-1, x, height, width);

				ColorThem();
			}

			// In dataGridData, moving a record up swaps both the records and the matching table
			// columns.
			if(dataGridData.ContainsFocus){
				if( dataGridData.IsCurrentCellInEditMode )
					return;
				y=dataGridData.CurrentRow.Index;
				x=y-1;
				if( y<1 )
					return;

				globals.Data.SwapRows(y,x,false,false);
				globals.Lines.SwapColumns(y,x,false);
				globals.Data.SetCurrentRow(x);
			}
		}
		/// <summary>
		/// Handles the Click event of the edit moveDown control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditMoveDown_Click(object sender, System.EventArgs e) {
			// Mirror of MoveUp: rows swap from the block's bottom, and the block must not already
			// touch the last row.
			int i,current,currentrow;
			int y,x,height,width;
			if(dataGridLines.ContainsFocus){
				if( dataGridLines.IsCurrentCellInEditMode )
					return;
				if( globals.Lines.GetSelectedArea(out y, out x, out height, out width) == 0)
					return;

				if(y+height >= globals.Lines.RowCount)
					return;
				currentrow=globals.Lines.GetCurrentRowIndex();

				globals.Lines.StoreSelectedAreaData(false);
				for(i=0; i<height; i++){
					globals.Lines.SwapRows( y + height -1 -i, y + height -i, false, true );
				}
				globals.Lines.SetCurrentRow(currentrow +1);
				globals.Lines.SetSelectedArea( y +1, x, height, width);
				ColorThem();
			}

			if(dataGridData.ContainsFocus){
				if( dataGridData.IsCurrentCellInEditMode )
					return;
				y=dataGridData.CurrentRow.Index;
				x=y+1;
				if(x>dataGridData.Rows.Count-1)
					return;

				globals.Data.SwapRows(y,x,true,false);
				globals.Lines.SwapColumns(y,x,false);
				globals.Data.SetCurrentRow(x);
			}
		}
		/// <summary>
		/// Handles the Click event of the cell delete control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuEditCellDelete_Click(object sender, System.EventArgs e) {
			// Grid stays null when neither grid has focus, and the method then returns.
			GridView Grid=null;
			if( dataGridLines.ContainsFocus ){
				Grid=globals.Lines;
			} else if( dataGridData.ContainsFocus ){
				Grid=globals.Data;
			}

			if(Grid==null || Grid.DGV.IsCurrentCellInEditMode)
				return;

			// Clears the selected cells using the same routine as Cut, with its flag set to false.
			Grid.CutCells(false);
		}
	}
}
