/*
 * Sets up and drives the main CSV editor window: the first grid shows one row per record, and the
 * second grid shows the current record turned on its side, so that row N of the second grid is
 * column N of the first. OnLoadEvent builds the shared `globals` object and everything hanging off
 * it: options, both grids, the CSV handler, language, menus and search histories. It then starts a
 * new document. OnShownEvent runs afterwards and handles the license, first-run and update
 * dialogs, checksum and executable-name checks, opening a file from the command line, and the zoom
 * editor. It clears `prepare_start_up` only if every step passes. The remaining handlers read and
 * change that shared state for splitter sizing, keys, row marking, reports, exports and per-file
 * column layouts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using lannevik;
using lannevik.Actuator;
using lannevik.Basic;
using lannevik.Basic.Colors;
using lannevik.Crypt;
using lannevik.Dialog;
using lannevik.Export;
using lannevik.Export.Report;
using lannevik.Export.Report.ReportGenerator;
using lannevik.Framework;
using lannevik.Generic.Adapter;
using lannevik.Generic.Sort;
using lannevik.Generic.Structure;
using lannevik.IO;
using lannevik.IO.Xml;
using lannevik.Structure;
using lannevik.Structure.CSV;
using lannevik.Sys;
using lannevik.Sys.Log;
using lannevik.Text;
using lannevik.Transform;
using lannevik.Xml;
using CSVEditor.Dialog;
using CSVEditor.Enumerations;
using ListConverter = lannevik.Generic.Adapter.ListConverter;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace CSVEditor
{
    public partial class Main : Form
    {
        /// <summary>
        /// Captures the text between two percent signs. Inside the class, "+-:" is a range from '+'
        /// to ':', so ',', '.', '/' and digits are matched as well as '+', '-', ':', '_' and word
        /// characters.
        /// </summary>
        private readonly Regex ParseRegex = new Regex(@"%([\w\d+-:_]*)%");

        public Main()
        {
            InitializeComponent();

            // Registers this form with the framework before the help menu is built and before any
            // handler can run.
            lannevik.Framework.Handles.Init(this);
            lannevik.Framework.Handles.MainForm = this;

            lannevik.Framework.Credits.Icon = this.Icon;

            lannevik.Dialog.Strip.BuildHelpMenu(this, this.MenuStrip, true);

            Callbacks.OnUpdate += OnUpdateCloseApp;
        }

        private void OnLoadEvent(object sender, EventArgs e)
        {
            // `globals` has to exist first, because every later step and most event handlers store
            // into or read from it; handlers that can fire earlier check it for null.
            globals = new GlobalVars(this);
            globals.log.Write(LogLevel.Info, "Load", "Start initiated.");

            //Init the Options as new
            globals.Options = new OptionVars();

            // Public defaults are applied, then two splitting options and the font are set here;
            // the persisted options and font loaded later can replace these values.
            globals.Options.SetPublicDefaults();
            globals.Options.SplittingAutomaticSize = false;
            globals.Options.SplittingShowData = true;
            globals.font = new Font("Courier New", 10);

//
// initialization of DataGridView items
//

//
// DataGridLines initialization
//
            globals.Lines = new GridView(this, dataGridLines);

//
// DataGridData initialization
//
            globals.Data = new GridView(this, dataGridData);
            // The record grid shows the current line: its edits reach the lines grid's undo list.
            globals.Data.IsUndoAction = true;

            // The active selection colour comes from the lines grid's default style; the inactive
            // colour is the same colour lightened by a factor of 1.4.
            globals.active_cell = globals.Lines.DGV.DefaultCellStyle.SelectionBackColor;
            globals.inactive_cell = ColorAction.Lighting(globals.active_cell, 1.4f);

            // The CSV handler is created only after both grids exist, because Init receives the
            // filled `globals`.
            globals.csv = new FormsCSV();
            globals.csv.Init(this, globals);


//
// Restore of form options.
//			
            Persistence.Data = Persistence.Load(globals.app_options_version, globals.Options, Credits.Scramble);

//
// Language initialisation.
//
            Language.LanguageImport();
            // The options menu and its language entries must exist before SetLanguage and Paint,
            // so that they are translated together with the rest of the form.
            lannevik.Dialog.Strip.BuildOptionsMenu(this, MenuStrip, null, true);
            // The language entries change the language through MenuOptLanguage_Click (stored and repainted).
            Language.AddMenuOptLanguage((ToolStripMenuItem)((ToolStripMenuItem)MenuStrip.Items["MenuOptions"]).DropDownItems["MenuOptionsLanguage"], MenuOptLanguage_Click);
            Language.SetLanguage(Persistence.Data.Language);
            Language.Paint(this);
            Text = Credits.Copyright;
            Credits.Icon = Icon;

//
// Initialize 'last used' file list
//
            Persistence.MenuPrepare(MenuFileLastUsed, MenuFileUsedSelected_Click);

//
// Initialize the main window state and position
//
            Persistence.FormPosRestore(this, true);

//
// Initialize hidden Menu options
//
            MenuOptSplittingAutomaticSize.Checked = globals.Options.SplittingAutomaticSize;
            MenuOptSplittingShowData.Checked = globals.Options.SplittingShowData;

            toolStripOptSplittingAutoSize.Checked = globals.Options.SplittingAutomaticSize;
            toolStripOptSplittingShowData.Checked = globals.Options.SplittingShowData;

            MenuOptRegisterCSV.Checked = globals.Options.MenuOpRegisterCSV;

            // With this option on, the CSV file type is registered again at every start.
            if (globals.Options.MenuOpRegisterCSV) RegisterFileTypeCSV();

            // A persisted font replaces the Courier New 10 default; it is applied to the grids in
            // OnShownEvent.
            if (globals.Options.Font != null) globals.font = globals.Options.Font;

//
// Initialize search objects
//
            globals.FindItemization = new LimitedStringItemization();

            // On a first run there is no stored find history, and the search box starts empty.
            if (globals.Options.FindItems != null)
            {
                globals.FindItemization.Items.AddRange(globals.Options.FindItems);
                toolStripSearch.Items.AddRange(globals.FindItemization.Items.ToArray());
            }

            globals.SearchValues = new SmartTextCollection();
            globals.ReplaceValues = new SmartTextCollection();

            // The search and replace histories are rebuilt from the stored options;
            // Editor_FormClosing writes them back in the opposite direction.
            globals.SearchValues.Items = ListConverter.ListAsList(globals.Options.SearchItems);
            globals.ReplaceValues.Items = ListConverter.ListAsList(globals.Options.ReplaceItems);

            // Runs last, so the new empty document sees grids, options, language and font all in
            // place.
            NewDocument(); // Initiate a new CSV.
        }

        /// <summary>
        /// Runs once the form is shown. Every failed check logs a fatal entry and exits. The early
        /// returns leave `prepare_start_up` set, because it is cleared only at the very end.
        /// </summary>
        private void OnShownEvent(object sender, EventArgs e)
        {
            // Register new Code into Persistent Storage.
            if (Persistence.Data.Code == null)
            {
                // With no stored code, a new one is built from the credit values; otherwise only
                // the main part of the stored code is refreshed.
                Persistence.Data.Code = new LicenseCode(Credits.Weli, Credits.MasterKey);
            }
            else
            {
                Persistence.Data.Code.MainPart = Credits.MasterKey;
            }

            globals.well_typed = LicenseCode.Compare(Persistence.Data.Code, Credits.Weli);
            if (!globals.well_typed)
            {
                // The license dialog works on Persistence.Data.Code. The code is compared again
                // and the options stored, so a code typed in the dialog is kept for the next
                // start.
                lannevik.Dialog.License.Display(this, Persistence.Data.Code);
                globals.well_typed = LicenseCode.Compare(Persistence.Data.Code, Credits.Weli);
                Persistence.Store(globals.app_options_version, globals.Options, Credits.Scramble);
                if (!globals.well_typed)
                {
                    globals.log.Write(LogLevel.Fatal, "Load",
                        "License key error.");
                    Application.Exit();
                }
            }

            string NewMd5;
//Display the started dialog and update apllication if needed
            if (globals.well_typed)
            {
                var DaysLeft = LicenseCode.DaysLeft(Credits.Weli, Persistence.Data.Code);
                // The days-left notice appears only between 0 and 30 days, and only when the count
                // differs from the last one shown. Example: a stored 12 with a current 12 shows
                // nothing; the next day, 11 shows the dialog and stores 11.
                if (DaysLeft <= 30 && DaysLeft >= 0 && Persistence.Data.DaysLeft != DaysLeft)
                {
                    InfoDialog infoDialog = new InfoDialog();
                    infoDialog.Init(Language.Translate["License.TestLicense"],
                        Language.Translate["License.MsgDaysLeftA"] + DaysLeft +
                        Language.Translate["License.MsgDaysLeftB"]);
                    infoDialog.ShowDialog(this);
                    Persistence.Data.DaysLeft = DaysLeft;
                }

                if (Persistence.Data.PeriodicalVersionCheck)
                {
                    var DT = DateTime.Now;
                    // Checks for updates at most once a week. Example: if the last check was 10
                    // days ago, now minus 7 days still lies 3 days after it, so the check runs.
                    // The dialog's return value decides whether periodic checks stay enabled.
                    if (DT.AddDays(-7).CompareTo(Persistence.Data.LastTimeChecked) > 0)
                    {
                        Persistence.Data.PeriodicalVersionCheck = UpdateCheck.Display(this);
                        Persistence.Data.LastTimeChecked = DateTime.Now;
                    }
                }

                // Shown on a first run or after a version change. Answering No clears FirstRun.
                // Recording the version stops a repeat for this version, unless FirstRun is still
                // set.
                if (Persistence.Data.FirstRun || Persistence.Data.FirstRunVersion != Credits.Version)
                {
                    var ardlg = new ApplicationFirstRun();
                    ardlg.Init("firstrun.rtf", Persistence.Data.FirstRun);
                    var res = ardlg.ShowDialog(this);
                    if (res == DialogResult.No) Persistence.Data.FirstRun = false;
                    Persistence.Data.FirstRunVersion = Credits.Version;
                    Persistence.Store(globals.app_options_version, globals.Options, Credits.Scramble);
                }
            }

//Set the possible new font to the Grids
            globals.Lines.SetFont(globals.font);
            globals.Data.SetFont(globals.font);

//Chech the standard Lannevik dll`s
            foreach (var file_info in lannevik.IO.Directory.ListDirectoryItems(SpecialPathes.ExePath, "lannevik*.dll", DirectoryItemTypes.Anyway))
            {
                NewMd5 = Checksum.MD5FromFile(file_info.PathFilename);
                if (NewMd5 != Language.Translate[file_info.PathFilename.GetFilenamePure()])
                {
                    globals.log.Write(LogLevel.Fatal, "Load",
                        "Checksum error in: " + file_info.PathFilename + "[" +
                        NewMd5 + "]");
                    Application.Exit();
                    return;
                }
            }

//Startup- params
            var variants = 0;
            string[] cmdl_params = Environment.GetCommandLineArgs();
            foreach (var param in cmdl_params)
            {
                string name;
                var pos = param.IndexOf('=');
                // An '=' at position 0 gives no name, so such an argument counts as a file name.
                if (pos > 0)
                {
                    name = param.Subtext(pos + 1);
                    name = param.Subtext(0, pos).ToLower();
                }
                else { name = ""; }
                if (name == "" && variants == 1) OpenOnLoad(param);
                variants++;
            }

// We check the executable itself
            if (SpecialPathes.ExeFilenameCurrentProcess
                != SpecialPathes.ExePathFilenameAI)
            {
                globals.log.Write(LogLevel.Fatal, "Load",
                    "Filname mismatch in: " + SpecialPathes.ExeFilenameCurrentProcess);
                Application.Exit();
                return;
            }

            // The zoom editor is created even when hidden, because dataGridLines_CellEnter sends
            // it cell text whenever the ZoomEditor option is on.
            globals.zoom_edit = new ZoomEdit();
            globals.zoom_edit.Init(this, globals, MenueOpt_ZoomEditor);
            if (globals.Options.ZoomEditor) globals.zoom_edit.Show(this);

            // The executable's own checksum is checked the same way as the library files.
            if (Checksum.MD5FromFile(SpecialPathes.ExePathFilenameAI) !=
                Language.Translate[SpecialPathes.ExeNameAI])
            {
                globals.log.Write(LogLevel.Fatal,
                    "Load", "Checksum error in: " + SpecialPathes.ExePathFilenameAI);
                Application.Exit();
                return;
            }

            // Reached only when no check above ended start-up.
            globals.prepare_start_up = false; //Initiation finished.
        }

        /// <summary>
        /// Copies the histories, font and window position into the options and stores them. The
        /// empty catch means a failure while storing does not stop the window from closing.
        /// </summary>
        private void Editor_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                globals.Options.SearchItems = ListConverter.ListAsList(globals.SearchValues.Items);
                globals.Options.ReplaceItems = ListConverter.ListAsList(globals.ReplaceValues.Items);
                globals.Options.FindItems = globals.FindItemization.Items;
                globals.Options.Font = globals.font;
                Persistence.FormPosSave(this, false);
                Persistence.Store(globals.app_options_version, globals.Options, Credits.Scramble);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A file given on the command line takes the same opening path as a file picked from the
        /// last-used list, wrapped in a PersistenceLastUsed entry.
        /// </summary>
        private void OpenOnLoad(string PathFilename)
        {
            var lud = new PersistenceLastUsed(PathFilename);
            FileOpening(lud);
        }

        /// <summary>
        /// Positions the splitter between the lines grid and the record grid. Setting
        /// SplitterDistance raises SplitterMoved, which calls this method again. `auto_size_event`
        /// is raised around every change so that the nested call returns at once. Force shows the
        /// record grid even when the ShowData option is off; Alt+A uses this.
        /// </summary>
        private void AutoSizeDoit(bool Force)
        {
            if (globals == null) return;
            if (globals.Lines == null) return;
            if (globals.auto_size_event > 0) return;
            globals.Data.DGV.Visible = Force || globals.Options.SplittingShowData;
            int l;
            if (!Force)
            {
                // With the record grid hidden, the splitter is pushed to 25 pixels above the
                // bottom, so the lines grid fills almost all the height.
                if (!globals.Options.SplittingShowData)
                {
                    globals.auto_size_event++;
                    l = SplitContainer.Height;
                    var dist = l - 25;
                    try
                    {
                        SplitContainer.SplitterDistance = dist;
                    }
                    catch (Exception) {}
                    globals.auto_size_event -= 1;
                    return;
                }
            }

            globals.auto_size_event++;
            l = SplitContainer.Height;
            var rows = dataGridData.RowCount;
            var row_height = dataGridData.RowTemplate.Height;

            // `hole` is the height left for the lines grid once every record row plus 80 pixels
            // fits below it. Example: a height of 600 with 10 rows of 22 pixels gives 600 - 220 -
            // 80 = 300.
            var hole = l - rows * row_height - 80;

            // Without automatic sizing, a splitter the user has placed lower than this is kept
            // where it is.
            if (!globals.Options.SplittingAutomaticSize)
            {
                if (SplitContainer.SplitterDistance > hole)
                {
                    hole = SplitContainer.SplitterDistance;
                }
            }

            // The cap keeps at least two record rows visible; in the example, 600 - 44 - 80 = 476.
            // The floor of 150 is applied after it, so in small windows the floor wins. Example:
            // 30 rows gives -140, which becomes 150.
            if (hole > l - 2 * row_height - 80) hole = l - 2 * row_height - 80;

            if (hole < 150) hole = 150;

            // The setter can reject a value that does not fit the panels. Such a failure is
            // ignored, and the counter below is still lowered so later resizes are not blocked.
            try
            {
                SplitContainer.SplitterDistance = hole;
            }
            catch (Exception) {}
            globals.auto_size_event -= 1;
        }

        private void dataGridLinesRow_Enter(object sender, DataGridViewCellEventArgs e)
        {
            // The record grid is rebuilt only while it is shown and while it already has one row
            // for each column of the lines grid.
            if (globals.Options.SplittingShowData
                && dataGridLines.ColumnCount == dataGridData.Rows.Count)
            {
                BuildDataGrid(e.RowIndex);
            }
        }

        private void SplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            AutoSizeDoit(false);
        }

        private void FormListEditor_SizeChanged(object sender, EventArgs e)
        {
            AutoSizeDoit(false);
            // Before OnLoadEvent has created `globals`, no resizing or position saving happens.
            if (globals != null) Persistence.FormPosSave(this, false);
        }

        private void PreviewKeyDown_Event(object sender, PreviewKeyDownEventArgs e)
        {
            // A plain Delete, with no modifier, deletes cell content. Alt+A shows the hidden
            // record grid for one resize and moves the focus into it.
            if (!e.Control
                && !e.Alt
                && !e.Shift
                && e.KeyCode == Keys.Delete)
            {
                MenuEditCellDelete_Click(sender, e);
            }
            if (!e.Control
                && e.Alt
                && !e.Shift
                && e.KeyCode == Keys.A
                && !globals.Options.SplittingShowData)
            {
                AutoSizeDoit(true);
                globals.Data.DGV.Focus();
            }
        }

        private void toolStripSearch_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter (character 13) in the search box runs a search, and Handled stops further
            // processing of the key.
            if (e.KeyChar == 13)
            {
                Find(true);
                e.Handled = true;
            }
        }

        private void KeyPress_Event(object sender, KeyPressEventArgs e)
        {
            DataGridViewCell current_cell;
            // In case of Cut.
            if (e.KeyChar == 24 && dataGridLines.ContainsFocus)
            {
                current_cell = globals.Lines.DGV.CurrentCell;
                if (current_cell != null && current_cell.IsInEditMode) return;
                MenuEditCut_Click(sender, e);
                e.Handled = true;
            }
            // In case of Copy.
            if (e.KeyChar == 3 && dataGridLines.ContainsFocus)
            {
                current_cell = globals.Lines.DGV.CurrentCell;
                if (current_cell != null && current_cell.IsInEditMode) return;
                MenuEditCopy_Click(sender, e);
                e.Handled = true;
            }
            if (e.KeyChar == 22 && dataGridLines.ContainsFocus)
            {
                current_cell = globals.Lines.DGV.CurrentCell;
                if (current_cell != null && current_cell.IsInEditMode) return;
                MenuEditInsert_Click(sender, e);
                e.Handled = true;
            }
        }

        private void dataGridLines_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            globals.Lines.CellBeginEdit(sender, e);
        }

        private void dataGridLines_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // `in_event` blocks nested runs, because moving the record grid's current row can
            // raise further cell events.
            if (globals.in_event > 0) return;
            globals.in_event++;
            var row = globals.Lines.GetCurrentRowIndex();
            var column = globals.Lines.GetCurrentColumnIndex();
            try
            {
                // The record grid's row equals the lines grid's column, because each record is
                // shown turned on its side.
                globals.Data.SetCurrentRow(column);
                globals.Data.SetCurrentColumn(0);
                string text;
                // The status bar shows 1-based positions against the totals. Example: column index
                // 2 of 5 columns shows "3 / 5".
                text = (column + 1) + " / " + globals.Lines.ColumnCount;
                StatusStrip.Items["StatusStrip_ColumnValue"].Text = text;
                text = (row + 1) + " / " + globals.Lines.RowCount;
                StatusStrip.Items["StatusStrip_RowsValue"].Text = text;
            }
            catch (Exception) {}
            if (globals.Options.ZoomEditor)
            {
                // The zoom editor follows the current cell only while its option is on.
                globals.zoom_edit.SetText(globals.Lines.GetCell(row, column));
            }
            globals.in_event--;
        }
        #region Sort  Commands, Compare-Functions

        /// <summary>
        /// Prints the chosen rows through a report template. The column headers, in grid order,
        /// become the field mapping, and each row becomes one data object. A cancelled template
        /// choice ends quietly. Any failure while loading or generating shows the report-load error
        /// message.
        /// </summary>
        private void PrintReport(GridView.RowsToHandle RowsToHandle, int FirstRow, int CountRows)
        {
            string PathFilename = SelectReport();
            if (PathFilename == null) return;

            // load the template file
            try
            {
// First we obtain the datas

                var data = globals.Lines.ToList(RowsToHandle);

                //Generate the report
                var rep = Report.Load(PathFilename, "", "");
                var static_data = new ReportsStaticData();

                var mapping = new Mapping();
                foreach (var item in globals.Lines.GetColumnHeaders()) mapping.Add(item);

                List<object> list_rows = new List<object>() ;
                foreach (var row in data) list_rows.Add(row) ;

                var report_data = new ReportData();
                report_data.SetMapping(mapping);
                report_data.SetRowData(list_rows);

                report_data.AddStaticData(static_data);
// Now The data
                var rg = new Generator();
                rg.AddReportData(report_data);

                // print or preview it
                rg.Print(this, rep, true, null);
            }
            catch (Exception)
            {
                InfoDialog.ShowDialog(this, "", "MsgError",
                    "MsgReportLoadFailed");
                return;
            }
        }

        /// <summary>
        /// Marks rows that repeat other rows across the selected columns. The rows are sorted so
        /// that equal rows lie next to each other, and then each adjacent pair is compared. For a
        /// run of equal rows, every row after the first is marked; with All, the first is marked as
        /// well. Example: three equal rows give the pairs (0,1) and (1,2), which mark positions 1
        /// and 2; All also marks 0. Marks are only ever added here, never cleared.
        /// </summary>
        private void ActionMarkTwins(MarkTwins MarkTwins)
        {
            Feedback.WaitCursor(true);
            var Comparer_array = new List<ComparerRowItem>();

            var rows = globals.Lines.DGV.Rows;
            var count = globals.Lines.RowCount;

            for (var i = 0; i < count; i++)
            {
                Comparer_array.Add(new ComparerRowItem(i, rows[i]));
            }

            int row, column, row_cnt, column_cnt;
            globals.Lines.GetSelectedArea(out row, out column, out row_cnt, out column_cnt);

            // The selected column range becomes the list of compared columns. Example: start
            // column 2 with a count of 3 gives 2, 3 and 4.
            columns_to_compare = new List<int>();
            for (int i = column; i < column + column_cnt; i++) columns_to_compare.Add(i);

            QuickSort<ComparerRowItem>.SortList(Comparer_array, RowItemAndIndexComparer);

            for (var i = 0; i < Comparer_array.Count - 1; i++)
            {
                if (RowItemComparer(Comparer_array[i], Comparer_array[i + 1]) == 0)
                {
                    RowTag last = (RowTag) Comparer_array[i + 1].row.Tag;
                    last.is_marked = true;
                    if (MarkTwins == MarkTwins.All)
                    {
                        RowTag item = (RowTag) Comparer_array[i].row.Tag;
                        item.is_marked = true;
                    }
                }
            }
            // Marks are kept in each row's RowTag and only become visible after this repaint.
            ColorMarkedLines();
            Feedback.WaitCursor(false);
        }

        private void MenuActionMarkTwins_Click(object sender, EventArgs e)
        {
            int row, column, row_cnt, column_cnt;
            globals.Lines.GetSelectedArea(out row, out column, out row_cnt, out column_cnt);
            // Lists the selected column headers, each on a new line and indented four more spaces
            // than the one before, so the user sees which columns will be compared.
            var cols = "";
            var prefix = "";
            for (var i = column; i < column + column_cnt; i++)
            {
                cols = cols + "\r\n" + prefix + globals.Lines.GetColumnHeader(i);
                prefix += "    ";
            }

            var DefVal = MarkTwins.ExceptOne;
            var choice = new Choice();
            choice.Init("Choice.MarkTitle", "Choice.MarkExplanation",
                cols, DefVal);
            var Result = choice.ShowDialog(this);
            if (Result != DialogResult.OK) return;
            var mark = choice.Result<MarkTwins>();
            ActionMarkTwins(mark);
        }

        /// <summary>
        /// Marks every row whose selected columns equal those of the first selected row, the
        /// selected row included. With ExceptOne, the first match in grid order stays unmarked.
        /// Example: if rows 1, 4 and 7 match row 4, ExceptOne marks rows 4 and 7, and All marks all
        /// three.
        /// </summary>
        private void ActionMarkContent(MarkContent MarkValues)
        {
            Feedback.WaitCursor(true);

            int row, column, row_cnt, column_cnt;
            globals.Lines.GetSelectedArea(out row, out column, out row_cnt, out column_cnt);

            columns_to_compare = new List<int>();
            for (var i = column; i < column + column_cnt; i++) columns_to_compare.Add(i);

            var IsFirst = true;
            var SelectedRow = globals.Lines.GetRow(row);
            for (var i = 0; i < globals.Lines.RowCount; i++)
            {
                DataGridViewRow Row = globals.Lines.GetRow(i);
                if (RowValuesComparerAscending(Row, SelectedRow) == 0)
                {
                    if (IsFirst)
                    {
                        IsFirst = false;
                        if (MarkValues == MarkContent.ExceptOne)
                        {
                            continue;
                        }
                    }

                    RowTag item = (RowTag) Row.Tag;
                    item.is_marked = true;
                }
            }
            ColorMarkedLines();
            Feedback.WaitCursor(false);
        }

        private void MenuActionMarkContent_Click(object sender, EventArgs e)
        {
            int row, column, row_cnt, column_cnt;
            globals.Lines.GetSelectedArea(out row, out column, out row_cnt, out column_cnt);
            var cols = "";
            var prefix = "";
            for (var i = column; i < column + column_cnt; i++)
            {
                cols = cols + "\r\n" + prefix + globals.Lines.GetColumnHeader(i);
                prefix += "    ";
            }

            var DefVal = MarkContent.ExceptOne;
            var choice = new Choice();
            choice.Init("Choice.MarkTitle", "Choice.MarkExplanation",
                cols, DefVal);
            var Result = choice.ShowDialog(this);
            if (Result != DialogResult.OK) return;
            var mark = choice.Result<MarkContent>();
            ActionMarkContent(mark);
        }

        #endregion

        #region Import/Export CSV, XML and Vcard, Print

        /// <summary>
        /// Exports the chosen rows as XML. The user picks the row set, edits the template in the
        /// export dialog, and chooses a target file. Cancelling any of the three dialogs ends the
        /// export without writing anything.
        /// </summary>
        private void MenueFileExportXML(object sender, EventArgs e)
        {
            var choice = new Choice();
            choice.Init("ExportLines.Title",
                "ExportLines.Explanation", "",
                GetRowsToHandle());
            var result = choice.ShowDialog(this);
            if (result != DialogResult.OK) return;
            var relevant_rows = choice.Result<GridView.RowsToHandle>();

            var efm = new ExportXmlDialog();
            efm.Init(globals.Lines.ToList(100, relevant_rows),
                globals.Lines.GetColumnHeaders(),
                1, globals.Lines.ColumnCount - 1);
            if (efm.ShowDialog() != DialogResult.OK) return;
            string xml_text;
            int starting = efm.Result(out xml_text);

            var sfd = new SaveFileDialog();
            // The save dialog opens in the current file's folder, and the suggested name is the
            // current file's name, followed by "_" and the part name when one is set.
            if (globals.current_using_data.PathFilename.IsNotEmpty())
            {
                sfd.InitialDirectory = lannevik.IO.Directory.GetMinPath(globals.current_using_data.PathFilename);
            }
            sfd.Filter = "XML - eXtended Markup Language|*.xml";
            sfd.DefaultExt = "xml";
            sfd.FileName = globals.current_using_data.PathFilename.GetFilenamePure();
            if (globals.current_using_data.PartName.IsNotEmpty())
            {
                sfd.FileName +=
                    "_" + globals.current_using_data.PartName;
            }

            if (sfd.ShowDialog(this) != DialogResult.OK) return;

            ExportXml(sfd.FileName, globals.current_using_data,
                xml_text, starting, relevant_rows);
        }

        private void MenuFileExportVCard_Click(object sender, EventArgs e)
        {
            var choice = new Choice();
            choice.Init("ExportLines.Title",
                "ExportLines.Explanation", "",
                GetRowsToHandle());
            var result = choice.ShowDialog(this);
            if (result != DialogResult.OK) return;
            var relevant_rows = choice.Result<GridView.RowsToHandle>();

            var Current = BuildIdentInfoList();
            // Current columns are mapped onto the fixed vCard field list; the user's mapping
            // decides which column fills which vCard field.
            var Desired = lannevik.Structure.Vcard.IdentInfoList();

            var cm = new FieldMapping();
            cm.Init(Current, Desired, typeof (ColumnTypes));
            if (cm.ShowDialog(this) != DialogResult.OK) return;

            var fbd = new FolderBrowserDialog();
            if (globals.current_using_data.PathFilename.IsNotEmpty())
                fbd.SelectedPath = globals.current_using_data.PathFilename.GetPath();
            if (fbd.ShowDialog() != DialogResult.OK) return;

            // A trailing separator is added because ExportVcard receives a folder to which file
            // names are appended.
            ExportVcard(fbd.SelectedPath + System.IO.Path.DirectorySeparatorChar, cm.Result(), relevant_rows);
        }

        /// <summary>
        /// CSV export lets the user freely rename and reorder the current columns before FileSave
        /// writes the chosen rows in export mode.
        /// </summary>
        private void MenuFileExportCSV_Click(object sender, EventArgs e)
        {
            var choice = new Choice();
            choice.Init("ExportLines.Title",
                "ExportLines.Explanation", "",
                GetRowsToHandle());
            var result = choice.ShowDialog(this);
            if (result != DialogResult.OK) return;
            var relevant_rows = choice.Result<GridView.RowsToHandle>();

            var Current = BuildIdentInfoList();
            var Desired = BuildIdentInfoList();

            var cm = new FieldMapping();
            cm.FreeEdit = true;
            cm.Init(Current, Desired, typeof (ColumnTypes));
            if (cm.ShowDialog(this) != DialogResult.OK) return;
            var res = cm.Result();

            FileSave(true, SaveModes.Export, relevant_rows, res);
        }

        /// <summary>
        /// The same flow as the CSV export, ending in a dBase file.
        /// </summary>
        private void MenueFileExportDBase_Click(object sender, EventArgs e)
        {
            var choice = new Choice();
            choice.Init("ExportLines.Title",
                "ExportLines.Explanation", "",
                GetRowsToHandle());
            var result = choice.ShowDialog(this);
            if (result != DialogResult.OK) return;
            var relevant_rows = choice.Result<GridView.RowsToHandle>();

            var Current = BuildIdentInfoList();
            var Desired = BuildIdentInfoList();

            var cm = new FieldMapping();
            cm.FreeEdit = true;
            cm.Init(Current, Desired, typeof (ColumnTypes));
            if (cm.ShowDialog(this) != DialogResult.OK) return;
            var res = cm.Result();

            dBaseSave(true, SaveModes.Export, relevant_rows, res);
        }

        #endregion

        #region Store/Restore/Prepare/Edit/Finish - Column-info

        /// <summary>
        /// Returns the column's tag object, or a new one if there is none, with its name and width
        /// refreshed from the live column. An existing tag is therefore updated in place.
        /// </summary>
        public ColumnInfo GetColumnInfo(int Index)
        {
            var dgvc = globals.Lines.DGV.Columns[Index];
            var info = globals.Lines.GetColumnTag<ColumnInfo>(Index);
            if (info == null) info = new ColumnInfo();
            info.Name = dgvc.HeaderText;
            info.Width = dgvc.Width;

            return info;
        }


        /// <summary>
        /// The tag is stored before the header and width are applied, so GetColumnInfo reads back
        /// the same values afterwards.
        /// </summary>
        public void SetColumnInfo(int Index, ColumnInfo Info)
        {
            globals.Lines.SetColumnTag(Index, Info);
            var dgvc = globals.Lines.DGV.Columns[Index];
            dgvc.HeaderText = Info.Name;
            dgvc.Width = Info.Width;
        }

        /// <summary>
        /// Saves the coding data and the layout of every column, in column order, to an XML file in
        /// the user's application data folder. The file is named by a hash of the last-used entry's
        /// text, so the same entry always maps to the same settings file.
        /// </summary>
        public PersistenceFileInfos StorePersitenceFileInfo(PersistenceLastUsed Data)
        {
            var infos = new PersistenceFileInfos();

            infos.CodingData = globals.CodingData;
            infos.ColumnInfos = new List<ColumnInfo>();
            for (var i = 0; i < globals.Lines.DGV.Columns.Count; i++)
            {
                infos.ColumnInfos.Add(GetColumnInfo(i));
            }

            var file = SpecialPathes.UserProfileAppDataAppNamePath + Hashes.GetHashString(Data.ToString()) +
                       ".xml";
            lannevik.Xml.XmlWriter xmlw;
            xmlw = new lannevik.Xml.XmlWriter(file);
            xmlw.Open();
            xmlw.OpenNode("FileInfo", "");
            var nts = new NetToXml();
            XmlNode xn = nts.As(infos);
            xmlw.WriteNode(xn);
            xmlw.CloseNode();
            xmlw.Close();

            return infos;
        }

        /// <summary>
        /// Reads the settings file written by StorePersitenceFileInfo for the same entry. A missing
        /// file or unreadable content gives null, and the reader is closed in both cases.
        /// </summary>
        public PersistenceFileInfos LoadPersitenceFileInfo(PersistenceLastUsed Data)
        {
            var file = SpecialPathes.UserProfileAppDataAppNamePath + Hashes.GetHashString(Data.ToString()) +
                       ".xml";
            if (!(lannevik.IO.File.FileExists(file))) return null;

            PersistenceFileInfos infos = null;

            var xmlr = new lannevik.IO.Xml.XmlReader(file);
            xmlr.Open();

            try
            {
                XmlNode Node = xmlr.OpenNode("FileInfo");
                var node = xmlr.ReadNode("");
                infos = node.Get<PersistenceFileInfos>();
                xmlr.CloseNode(Node);
            }
            catch (Exception)
            {
                infos = null;
            }
            xmlr.Close();

            return infos;
        }

        /// <summary>
        /// Applies a stored layout to the lines grid.
        /// </summary>
        public void RestorePersitenceFileInfo(PersistenceLastUsed LUD)
        {
            if (LUD == null) return;
            var infos = LoadPersitenceFileInfo(LUD);
            if (infos == null) return;
            // In case of free edit; do not use persistent information
            if (globals.CodingData.CaseCsveditor) return;

            // A stored layout is used only when the column count still matches; otherwise it is
            // ignored as a whole. A single column that cannot be restored falls back to a width of
            // 100.
            if (globals.Lines.DGV.Columns.Count == infos.ColumnInfos.Count)
            {
                var index = 0;
                foreach (DataGridViewColumn item in globals.Lines.DGV.Columns)
                {
                    try
                    {
                        SetColumnInfo(index, infos.ColumnInfos[index]);
                    }
                    catch (Exception)
                    {
                        item.Width = 100;
                    }
                    index++;
                }
            }
        }

        #endregion
    }
}
