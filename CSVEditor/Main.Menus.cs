/*
 * Menu and toolbar handlers for the main form, acting on the shared globals object: the Lines
 * grid, the Data grid, the zoom editor, the options and the current file. Opening a file first
 * calls CheckIsSaved, which compares globals.last_undo_counter with the Lines undo counter. The
 * chosen file then goes to a CSV, SQLite3 or dBase3 loader picked by its file type. Saving ends
 * any open cell edits first, then goes to the saver for that type. StorePersistence records the
 * file just used, so the last-used menu and the window title follow it. Option handlers flip a
 * flag in globals.Options, keep the matching menu and toolbar check marks in step, and refresh the
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
//-----------------------------
using lannevik.Actuator;
using lannevik.Basic;
using lannevik.Dialog;
using lannevik.Framework;
using lannevik.Structure;
using lannevik.Text;
using File = lannevik.IO.File;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;


namespace CSVEditor {
    public partial class Main : Form {
        #region For Cell

        /// <summary>
        /// Inserts empty rows at the current row, as many as the clipboard holds, then pastes the
        /// clipboard into them. Example: with three clipboard lines and the cursor on row 5, rows 5
        /// to 7 are inserted and filled. It acts only while the Lines grid has focus, and does
        /// nothing if GetInsertRange rejects the clipboard text.
        /// </summary>
        private void MenuEditCellPasteInsertLines() {
            if(dataGridLines.ContainsFocus) {
                bool ok;
                int ri, lines, columns;
                int index;
                string data;
                DataGridViewRow row;

                data = Clipboard.GetText();
                ok = globals.Lines.GetInsertRange(data, out lines, out columns);

                if(!ok) {
                    return;
                }

                //for insertion
                index = lannevik.Generics.GenericMajorMinor.Major(globals.Lines.GetCurrentRowIndex(), 0);

                // The new rows start at index, so the loops below reach them as index plus 0 up to
                // index plus lines minus 1.
                globals.Lines.InsertRows(index, lines, false);

                // rows needs the element "Tag" that is house the row settings (e.g. mark)
                for(ri = 0; ri < lines; ri++) {
                    row = globals.Lines.GetRow(ri + index);

                    if(row.Tag == null) {
                        row.Tag = new lannevik.Structure.CSV.RowTag();
                    }
                }

                // The paste starts at the current row, so the cursor is moved to the first
                // inserted row beforehand.
                globals.Lines.SetCurrentRow(index);
                globals.Lines.PasteCells(Clipboard.GetText(), true);

                // The Data grid is rebuilt for the current row and the layout is resized before
                // the new rows are coloured and renumbered.
                BuildDataGrid(globals.Lines.GetCurrentRowIndex());
                AutoSizeDoit(false);

                // colorize
                for(ri = 0; ri < lines; ri++) {
                    row = globals.Lines.GetRow(ri + index);
                    ColorMarkedLine(row);
                    ColorCommentLine(row);
                }

                globals.Lines.LineNumbers();
            }
        }

        /// <summary>
        /// Overwrites cells from the clipboard in whichever grid has focus. It does nothing while
        /// the current cell of that grid is in edit mode.
        /// </summary>
        private void MenuEditCellPasteOverwrite() {
                if(dataGridLines.ContainsFocus) {
                    if(globals.Lines.DGV.IsCurrentCellInEditMode == true) {
                        return;
                    }

                    globals.Lines.PasteCells(Clipboard.GetText(), false);

                    BuildDataGrid(globals.Lines.GetCurrentRowIndex());
                    AutoSizeDoit(false);
                    globals.Lines.LineNumbers();
                } else if(dataGridData.ContainsFocus) {
                    if(globals.Data.DGV.IsCurrentCellInEditMode == true) {
                        return;
                    }

                    // For the Data grid the pasted block must fit inside the grid. Example: three
                    // rows pasted at row 8 of a 10-row grid gives 3 + 8 = 11, which exceeds 10, so
                    // nothing is pasted and an error is shown. The same check applies to columns.
                    bool ok = false;

                    try {
                        int rows, columns, row, column;
                        string data;

                        data = Clipboard.GetText();
                        ok = globals.Data.GetInsertRange(data, out rows, out columns);
                        row = globals.Data.GetCurrentRowIndex();
                        column = globals.Data.GetCurrentColumnIndex();
                        ok = ok && !(rows + row > globals.Data.RowCount);
                        ok = ok && !(columns + column > globals.Data.ColumnCount);

                        if(ok) {
                            globals.Data.PasteCells(data, false);
                        }
                    }catch(Exception) {
                        // Any exception during the range check or the paste ends in the same error
                        // dialog as a range that does not fit.
                        ok = false;
                    }

                    if(!ok){
                        InfoDialog.ShowDialog(this, "", "Editor", "MsgErrInsert");
                    }
                }
        }

        /// <summary>
        /// Copies from whichever grid has focus. The two checks are independent, so only the
        /// focused grid copies.
        /// </summary>
        private void CellCopy() {
            if(dataGridLines.ContainsFocus) {
                globals.Lines.CopyCells();
            }
            if(dataGridData.ContainsFocus) {
                globals.Data.CopyCells();
            }
        }

        /// <summary>
        /// Reverses the order of the selected rows within the selected columns by swapping pairs
        /// from the outside in. Example: five selected rows starting at r1 give anz_row / 2 = 2
        /// swaps, r1 with r1+4 and r1+1 with r1+3, while the middle row stays put. The last
        /// argument is false only for the first swap.
        /// </summary>
        private void MenuEditSwapRows_Click(object sender, EventArgs e) {
            if(dataGridLines.ContainsFocus) {
                int r1, c1, i, anz_row, anz_col;

                if(globals.Lines.GetSelectedArea(out r1, out c1, out anz_row, out anz_col) == 0) {
                    return;
                }

                if(anz_row < 2) {
                    return;
                }

                // Integer division stops before the middle row when the count is odd.
                for(i = 0; i < anz_row / 2; i++) {
                    globals.Lines.SwapRowsPart(r1 + i, c1, r1 + anz_row - 1 - i, c1 + anz_col - 1, i != 0);
                }
            }
        }

        /// <summary>
        /// Does for columns what MenuEditSwapRows_Click does for rows. Pairs of columns swap from
        /// the outside in across the selected rows, and a selection of fewer than two columns does
        /// nothing.
        /// </summary>
        private void MenuEditSwapColumns_Click(object sender, EventArgs e) {
            if(dataGridLines.ContainsFocus) {
                int r1, c1, i, anz_row, anz_col;

                if(globals.Lines.GetSelectedArea(out r1, out c1, out anz_row, out anz_col) == 0) {
                    return;
                }

                if(anz_col < 2) {
                    return;
                }

                for(i = 0; i < anz_col / 2; i++) {
                    globals.Lines.SwapColumnsPart(r1, c1 + i, r1 + anz_row - 1, c1 + anz_col - 1 - i, i != 0);
                }
            }
        }

        /// <summary>
        /// Returns true when the document has no recorded change, or when the user confirms the
        /// warning. Changes are found by comparing globals.last_undo_counter with the Lines grid's
        /// UndoCounter.
        /// </summary>
        private bool CheckIsSaved() {
            bool cont = true;

            // Ending editing on both grids first commits values still in a cell editor, so they
            // are seen before the counters are compared.
            globals.Lines.DGV.EndEdit();
            globals.Data.DGV.EndEdit();

            if(globals.last_undo_counter != globals.Lines.UndoCounter) {
                DialogResult ret;
                Choice query = new Choice();

                query.Init("MsgWarning", "MsgWarnNotSafed", Choice.MsgBoxButtonModes.OK, 300);
                ret = query.ShowDialog(this);

                cont = ret == DialogResult.OK;
            }
            return cont;
        }

        #endregion
        #region Handler for events (File)

        private void MenuFileExit_Click(object sender, EventArgs e) {
            if(!CheckIsSaved()) {
                return;
            }

            Close();
        }


        private void MenuFileNew_Click(object sender, System.EventArgs e) {
            NewDocument();
        }


        /// <summary>
        /// Sets the file type of LUD from its path, then opens it with the matching loader. On
        /// failure each branch calls its own failure handler and returns at once.
        /// </summary>
        private void FileOpening(PersistenceLastUsed LUD) {
            File.FileTypes type;
            File.FileType ft = new File.FileType();

            type = ft.GetFileType(LUD.PathFilename);

            // A path whose type is Unknown, for example one with no extension, is opened as CSV.
            if(type == File.FileTypes.Unknown) {
                LUD.FileType = File.FileTypes.CSV; // for extension "Nothing" we use CSV per default as file type
            } else {
                LUD.FileType = type;
            }

            switch(LUD.FileType) {
                case File.FileTypes.CSV: {
                        if(!FileLoad(LUD)) {
                            FileLoadFailed();
                            return; // replaces finally block
                        }
                    }
                    break;
                case File.FileTypes.SQLite3: {
                        if(!SQLiteOpenTable(LUD)) {
                            SQLiteOpenFailed();
                            return; // replaces finally block
                        }
                    }
                    break;
                case File.FileTypes.DBase3: {
                        if(!DbaseOpenTable(LUD)) {
                            DbaseOpenFailed();
                            return; // replaces finally block
                        }
                    }
                    break;
                default:    // unknown
                    InfoDialog.ShowDialog(this, "", "Editor", "MsgErrUnknownFileType", "\n\"" + LUD.FileType.ToString() + "\"");
                    break;
            }
        }


        /// <summary>
        /// Shows a file dialog and opens the chosen file, with its type taken from the path.
        /// Nothing happens if unsaved changes are not confirmed or the dialog is cancelled.
        /// </summary>
        private void FileOpenAs() {
            if(!CheckIsSaved()) {
                return;
            }

            globals.Lines.DGV.Focus();  // just in case we were in edit state in a cell. This would produce an error if a normal messageBox is shown.

            OpenFileDialog open;
            PersistenceLastUsed LUD = new PersistenceLastUsed("", File.FileTypes.CSV, "");

            // The dialog starts in the directory of the most recently used file, and in My
            // Documents when there is none.
            if(Persistence.Data.LastUsedList.Count > 0) {
                LUD.PathFilename = Persistence.Data.LastUsedList[0].PathFilename;
            }

            open = new OpenFileDialog();
            open.CheckFileExists = true;
            open.CheckPathExists = true;

            if(lannevik.Text.Edit.IsNotEmpty(LUD.PathFilename)) {
                open.InitialDirectory = lannevik.IO.Directory.GetMinPath(LUD.PathFilename);
            } else {
                open.InitialDirectory = Microsoft.VisualBasic.FileIO.SpecialDirectories.MyDocuments;
            }

            open.Filter = Constants.OpenFiletypeList;   // default: CSV
            open.DefaultExt = Constants.OpenFiletypeStd;// default: CSV
            if(open.ShowDialog(this) != DialogResult.OK) {
                return;
            }

            LUD.PathFilename = open.FileName;

            FileOpening(LUD);
        }

        private void MenuFileOpen_Click(object sender, System.EventArgs e) {
            FileOpenAs();
        }


        /// <summary>
        /// Lets the user pick the format before opening. Choice result 0 opens CSV, 1 opens SQLite
        /// and 2 opens dBase3; any other result does nothing.
        /// </summary>
        private void MenuFileOpenAs_Click(object sender, System.EventArgs e) {
            if(!CheckIsSaved()) {
                return;
            }

            DialogResult ret;
            int result;

            Choice choice = new Choice();
            choice.Init("Choice.OpenAs", "Choice.ExplanationOpenSQLite", new string[] { "Choice.CSV", "Choice.SQLite", "Choice.dBase3" }, 1, 0);
            ret = choice.ShowDialog(this);

            if(ret != DialogResult.OK) {
                return;
            }

            result = choice.Result();

            switch(result) {
                default:
                    break;
                case 0:
                    FileOpenAs();
                    break;
                case 1:
                    SQLiteOpenAs();
                    break;
                case 2:
                    DbaseOpenAs();
                    break;
            }
        }


        /// <summary>
        /// Saves in the format of the current file. globals.prompt is passed as the first argument;
        /// NewDocument sets it true and StorePersistence sets it false.
        /// </summary>
        internal void MenuFileSave_Click(object sender, System.EventArgs e) {
            if(globals.Options.ZoomEditor && globals.zoom_edit != null) {
                globals.zoom_edit.Store();
            }

            // Ending editing commits values still in a cell editor, so the save includes them.
            globals.Lines.DGV.EndEdit();
            globals.Data.DGV.EndEdit();

            switch(globals.current_using_data.FileType) {
                case File.FileTypes.CSV:
                    FileSave(globals.prompt, Enumerations.SaveModes.Save, GridView.RowsToHandle.All, BuildDefaultInfoPairList());
                    break;
                case File.FileTypes.SQLite3:
                    SQLiteSave(globals.prompt);
                    break;
                case File.FileTypes.DBase3:
                    dBaseSave(globals.prompt, Enumerations.SaveModes.Save, GridView.RowsToHandle.All, BuildDefaultInfoPairList());
                    break;
            }
        }


        /// <summary>
        /// Asks for a target format and always passes true as the first argument to the chosen
        /// saver. Result 0 saves as CSV, 1 as SQLite and 2 as dBase3.
        /// </summary>
        private void MenuFileSaveAs_Click(object sender, System.EventArgs e) {
            if(globals.Options.ZoomEditor && globals.zoom_edit != null) {
                globals.zoom_edit.Store();
            }

            globals.Lines.DGV.EndEdit();
            globals.Data.DGV.EndEdit();

            DialogResult ret;
            int result;

            Choice choice = new Choice();
            choice.Init("Choice.SaveAs", "Choice.ExplanationOpenSQLite", new string[] { "Choice.CSV", "Choice.SQLite", "Choice.dBase3" }, 2, 0);
            ret = choice.ShowDialog(this);

            if(ret != DialogResult.OK) {
                return;
            }

            result = choice.Result();

            switch(result) {
                default:
                    break;
                case 0:
                    FileSave(true, Enumerations.SaveModes.Save, GridView.RowsToHandle.All, BuildDefaultInfoPairList());
                    break;
                case 1:
                    SQLiteSave(true);
                    break;
                case 2:
                    dBaseSave(true, Enumerations.SaveModes.Save, GridView.RowsToHandle.All, BuildDefaultInfoPairList());
                    break;
            }
        }

        /// <summary>
        /// Replaces the open document with an empty CSV document that has no file name. Both grids
        /// are cleared, and the Data grid gets its Name column back before one column and one line
        /// are added.
        /// </summary>
        private void NewDocument() {
            globals.Lines.DGV.SuspendLayout();
            globals.Lines.DGV.Focus();  // just in case we were in edit state in a cell. This would produce an error if a normal messageBox is shown.

            if(globals.Options.ZoomEditor && globals.zoom_edit != null) {
                globals.zoom_edit.Store();
            }

            globals.prompt = true;
            globals.current_using_data = new PersistenceLastUsed("", File.FileTypes.CSV, "");

            Credits.UsageInfo = "Neu";

            globals.Lines.Drop();
            globals.Data.Drop();
            dataGridData.Columns.Add("Name", Language.Translate["HeaderTextColumns"]);

            InsertColumn(true);
            NewLine(true);

            // Layout resumes before BuildDataGrid(0) fills the Data grid from row 0 of the new
            // document.
            globals.Lines.DGV.ResumeLayout();

            BuildDataGrid(0);

            // Both undo lists are cleared and last_undo_counter is reset to 0, the value
            // CheckIsSaved compares with Lines.UndoCounter.
            globals.Lines.ClearUndoList();
            globals.Data.ClearUndoList();
            globals.last_undo_counter = 0;
        }

        // recently used menu pick, only the first item of historic data
        private void MenuFileReopen_Click(object sender, System.EventArgs e) {
            // The zoom editor is stored before the list is checked for being empty, so this runs
            // even when nothing gets reopened.
            if(globals.Options.ZoomEditor && globals.zoom_edit != null) {
                globals.zoom_edit.Store();
            }

            if(Persistence.Data.LastUsedList.Count == 0) {
                return;
            }

            if(!CheckIsSaved()) {
                return;
            }

            globals.Lines.DGV.Focus();  // just in case we were in edit state in a cell. This would produce an error if a normal messageBox is shown.

            PersistenceLastUsed LUD = Persistence.Data.LastUsedList[0];

            switch(LUD.FileType) {
                case File.FileTypes.CSV:
                    if(!FileLoad(LUD)) {
                        FileLoadFailed();
                    }
                    break;
                case File.FileTypes.SQLite3:
                    // SQLite and dBase3 files go through the Doit loaders here, while the file
                    // dialog path uses SQLiteOpenTable and DbaseOpenTable.
                    if(!SQLiteOpenDoit(LUD)) {
                        InfoDialog.ShowDialog(this, "", "Editor", "MsgErrSQLiteLoad");
                    }
                    break;
                case File.FileTypes.DBase3:
                    if(!DbaseOpenDoit(LUD)) {
                        DbaseOpenFailed();
                    }
                    break;
            }

            // Only the Lines undo list is cleared here, and last_undo_counter is reset to 0.
            globals.Lines.ClearUndoList();
            globals.last_undo_counter = 0;
        }


        // "last used" menu
        private void MenuFileUsed_Click(object sender, System.EventArgs e) {
            // The last-used submenu is rebuilt each time the menu opens. Layout is suspended
            // around the rebuild.
            MenuStrip.SuspendLayout();
            Persistence.MenuLastUsedRefresh(globals.app_options_version, globals.Options.GetType(), lannevik.Framework.Credits.Scramble);
            MenuStrip.ResumeLayout();
        }


        // "last used" select disired document
        private void MenuFileUsedSelected_Click(object sender, System.EventArgs e) {
            if(!CheckIsSaved()) {
                return;
            }

            globals.Lines.DGV.Focus();  // just in case we were in edit state in a cell. This would produce an error if a normal messageBox is shown.

            ToolStripMenuItem mi = (ToolStripMenuItem)sender;
            // Each last-used menu item carries its PersistenceLastUsed entry in Tag. A Tag of any
            // other type makes this cast throw.
            PersistenceLastUsed LUD = (PersistenceLastUsed)mi.Tag;

            switch(LUD.FileType) {
                case File.FileTypes.CSV:
                    if(!FileLoad(LUD)) {
                        FileLoadFailed();
                    }
                    break;
                case File.FileTypes.SQLite3:
                    if(!SQLiteOpenDoit(LUD)) {
                        InfoDialog.ShowDialog(this, "", "Editor", "MsgErrSQLiteLoad");
                    }
                    break;
                case File.FileTypes.DBase3:
                    if(!DbaseOpenDoit(LUD)) {
                        DbaseOpenFailed();
                    }
                    break;
            }

            globals.Lines.ClearUndoList();
            globals.last_undo_counter = 0;
        }

        #endregion
        #region Handler for events (Search)

        private void StorePersistence(PersistenceLastUsed LUD) {
            StorePersitenceFileInfo(LUD);
            globals.current_using_data = LUD;
            Persistence.MenuLastUsedRefresh(globals.app_options_version, globals.Options.GetType(), lannevik.Framework.Credits.Scramble);
            Persistence.MenuLastUsed(LUD);
            Persistence.Store(globals.app_options_version, globals.Options, lannevik.Framework.Credits.Scramble);
            globals.prompt = false;
            Text = globals.current_using_data.ToString() + " - " + lannevik.Framework.Credits.Copyright;
        }

        private void MenuSearchSearch_Click(object sender, System.EventArgs e) {
            toolStripSearch.Focus();
        }


        private void MenuSearchNext_Click(object sender, System.EventArgs e) {
            Find(false);
        }


        private void MenuSearchFirst_Click(object sender, System.EventArgs e) {
            Find(true);
        }


        /// <summary>
        /// Creates the search and replace histories if they are missing, caps each at 20 entries,
        /// and opens the search-and-replace dialog with them.
        /// </summary>
        private void MenuSearchReplace_Click(object sender, System.EventArgs e) {
            if(globals.SearchValues == null) {
                globals.SearchValues = new SmartTextCollection();
            }
            if(globals.SearchValues.Items == null) {
                globals.SearchValues.Items = new LinkedList<SmartTextItem>();
            }

            if(globals.ReplaceValues == null) {
                globals.ReplaceValues = new SmartTextCollection();
            }
            if(globals.ReplaceValues.Items == null) {
                globals.ReplaceValues.Items = new LinkedList<SmartTextItem>();
            }

            globals.SearchValues.Limit = 20;
            globals.ReplaceValues.Limit = 20;

            globals.Lines.SearchAndReplace.Display(Persistence.Data, globals.SearchValues, globals.ReplaceValues);
        }

        /// <summary>
        /// Searches the Lines grid for the toolbar text. Example: with StartAtTop false and the
        /// cursor at row 4, column 2, the search starts at row 4, column 3. An empty text does
        /// nothing, and a miss plays a warning sound.
        /// </summary>
        private void Find(bool StartAtTop) {
            bool found;
            int row, column;
            string search = toolStripSearch.Text;

            // The text enters the history and the dropdown is refilled only when it differs from
            // the first history item. This runs before the empty check, so an empty text can also
            // be added.
            if(globals.FindItemization.Items.Count == 0 || search != globals.FindItemization.Items[0]) {
                globals.FindItemization.AddUnique(search);
                toolStripSearch.Items.Clear();
                toolStripSearch.Items.AddRange(globals.FindItemization.Items.ToArray());
            }

            if(search == null) {
                return;
            }
            if(search == "") {
                return;
            }

            if(StartAtTop) {
                row = 0;
                column = 0;
            } else {
                row = globals.Lines.GetCurrentRowIndex();
                column = globals.Lines.GetCurrentColumnIndex() + 1;
            }

            if(search == null) {
                return;
            }
            found = globals.Lines.FindNextText(search, row, column);

            if(!found) {
                lannevik.Media.Audio.Sound.Warn();
            }

            // Focus returns to the Lines grid whether or not the text was found.
            dataGridLines.Focus();
        }

        #endregion
        #region Handler for events (Options & Settings)

        // testing only
        private void MenuOptionsSettings_Click(object sender, EventArgs e) {

        }

        // change language
        private void MenuOptLanguage_Click(object sender, System.EventArgs e) {
            // Each language menu item keeps its language id in Tag. The chosen language is saved
            // to the persisted data and then repainted onto the form.
            ToolStripMenuItem mi = (ToolStripMenuItem)sender;

            Language.SetLanguage(mi.Tag.ToString());
            Persistence.Data.Language = Language.LanguageId;
            Language.Paint(this);

            Text = globals.current_using_data.ToString() + " - " + lannevik.Framework.Credits.Copyright;   // needed for translation of "unnamed" string.
        }

        /// <summary>
        /// Toggles the option, keeps the menu and toolbar check marks in step with it, and applies
        /// the new setting through AutoSizeDoit.
        /// </summary>
        private void MenuOptSplittingAutomaticSize_Click(object sender, EventArgs e) {
            globals.Options.SplittingAutomaticSize = !globals.Options.SplittingAutomaticSize;
            MenuOptSplittingAutomaticSize.Checked = globals.Options.SplittingAutomaticSize;
            toolStripOptSplittingAutoSize.Checked = globals.Options.SplittingAutomaticSize;
            AutoSizeDoit(false);
        }

        /// <summary>
        /// Works like the automatic-size toggle, but also rebuilds the Data grid for the current
        /// row, passing true as the second argument.
        /// </summary>
        private void MenuOptSplittingShowData_Click(object sender, EventArgs e) {
            globals.Options.SplittingShowData = !globals.Options.SplittingShowData;
            MenuOptSplittingShowData.Checked = globals.Options.SplittingShowData;
            toolStripOptSplittingShowData.Checked = globals.Options.SplittingShowData;
            AutoSizeDoit(false);
            BuildDataGrid(globals.Lines.GetCurrentRowIndex(), true);
        }

        /// <summary>
        /// When the zoom editor option is already on, this only focuses the existing window.
        /// Otherwise it creates the editor, shows it with the text of the current Lines cell, and
        /// marks the option and the menu item as on. Nothing here turns the option off.
        /// </summary>
        private void MenueOpt_ZoomEditor_Click(object sender, EventArgs e) {
            if(globals.Options.ZoomEditor) {
                globals.zoom_edit.Focus();
            } else {
                globals.zoom_edit = new Dialog.ZoomEdit();
                globals.zoom_edit.Init(this, globals, MenueOpt_ZoomEditor);
                globals.zoom_edit.Show(this);

                int r = globals.Lines.GetCurrentRowIndex();
                int c = globals.Lines.GetCurrentColumnIndex();

                globals.zoom_edit.Text = globals.Lines.GetCell(r, c);

                globals.Options.ZoomEditor = true;
                MenueOpt_ZoomEditor.Checked = true;
            }
        }

        /// <summary>
        /// The font dialog starts with the font of the Lines grid. On OK the font is stored in
        /// globals and in the options, then applied to both grids, and to the zoom editor when that
        /// option is on.
        /// </summary>
        private void MenuOptFont_Click(object sender, EventArgs e) {
            DialogResult ret;
            FontDialog dialog = new FontDialog();

            dialog.FontMustExist = true;
            dialog.ShowEffects = false;
            dialog.AllowScriptChange = false;
            dialog.Font = globals.Lines.DGV.DefaultCellStyle.Font;

            ret = dialog.ShowDialog(this);

            if(ret != DialogResult.OK) {
                return;
            }

            globals.font = dialog.Font;
            globals.Options.Font = dialog.Font;
            globals.Lines.SetFont(globals.font);
            globals.Data.SetFont(globals.font);

            if(globals.Options.ZoomEditor) {
                globals.zoom_edit.Font = globals.font;
            }
        }

        private enum MarkContent {
            ExceptOne,
            All
        }

        /// <summary>
        /// Toggles the option and its check mark. RegisterFileTypeCSV runs only when the option
        /// turns on; turning it off only clears the flag and the check mark.
        /// </summary>
        private void MenuOpRegisterCSV_Click(object sender, EventArgs e) {
            globals.Options.MenuOpRegisterCSV = !globals.Options.MenuOpRegisterCSV;
            MenuOptRegisterCSV.Checked = globals.Options.MenuOpRegisterCSV;

            if(globals.Options.MenuOpRegisterCSV) {
                RegisterFileTypeCSV();
            }
        }

        #endregion
    }
}
