/*
 * Builds and drives the main window of the document editor: a structure tree, five editor panels
 * sharing one docking area, and menus and a toolbar bound to the same handlers. The constructor
 * sets the shared Credits values, and Load reads the stored options and applies font size,
 * language and editor zoom. Shown then scales the form, restores its position, runs the start-up
 * checks and opens a project named on the command line. Tree selection events save the item being
 * left and load the new one, and FormClosing stores zoom, position and options again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Dialog;
using lannevik.Framework;
using lannevik.IO;
using lannevik.Media.Audio;
using lannevik.Universal;
using Documenter.Properties;
using Documenter.Structure;

namespace Documenter
{
    public partial class Main : xForm
    {
        #region -=[ Designer ]=-

        private IContainer components;

        private MenuStrip Menue;

        private ToolStripMenuItem MenuFile;

        private ToolStripMenuItem MenuFileExit;

        private ToolStripMenuItem MenuFileSave;

        private ToolStripMenuItem MenuFileSaveAs;

        private ToolStripMenuItem MenuEdit;

        private ToolStripSeparator toolStripSeparator2;

        private ToolStripSeparator toolStripSeparator1;

        private ToolStripMenuItem MenuFileOpen;

        private Label label_Tree;

        private ToolStripMenuItem MenuFileLastUsed;

        private ToolStripSeparator toolStripSeparator4;

        private ToolStripMenuItem MenuOpt;

        private ToolStripMenuItem MenuOptLanguage;

        private ToolStripMenuItem MenuFileExport;

        private ToolStripMenuItem MenuEditPaste;

        private ToolStripMenuItem MenuNode;

        private ToolStripMenuItem MenuNodeDelete;

        private ToolStripSeparator toolStripSeparator5;

        private ToolStripMenuItem MenuNodeMove;

        private ToolStripMenuItem MenuNodeMoveLeft;

        private ToolStripMenuItem MenuNodeMoveRight;

        private ToolStripMenuItem MenuNodeMoveUp;

        private ToolStripMenuItem MenuNodeMoveDown;

        private ToolStripMenuItem MenuNodeExpand;

        private ToolStripMenuItem MenuNodeCollapse;

        private ToolStripSeparator toolStripSeparator3;

        private ToolStripMenuItem MenuEditCopy;

        private Actuator.ArticleEditActuator ArticleEditPanel;

        private ToolStripMenuItem MenuNodeAdd;

        private ToolStripMenuItem MenuNodeAddText;

        private ToolStripMenuItem MenuNodeAddTable;

        private ToolStripMenuItem MenuNodeAddPicture;

        private Actuator.TableEditActuator TableEdit;

        private ToolStripMenuItem MenuNodeAddChapter;

        private Actuator.EditActuator ChapterEdit;

        /// <summary>
        /// Internal rather than private, so other code in the assembly can reach the tree.
        /// </summary>
        internal TreeViewer Tree;

        private ToolStripMenuItem MenuOptProject;

        private ToolStripSeparator toolStripSeparator6;

        private ToolStripMenuItem MenuOptCommon;

        private ToolStripMenuItem MenuExtras;

        private ToolStripMenuItem MenuExtraPdfViewer;

        private Actuator.FigureEditActuator FigureEdit;

        private ToolStrip Strip;

        private ToolStripMenuItem ToolFileExit;

        private ToolStripMenuItem ToolFileSave;

        private ToolStripMenuItem ToolFileSaveAs;

        private ToolStripMenuItem ToolFileOpen;

        private ToolStripMenuItem ToolFilePrint;

        private ToolStripSeparator toolStripSeparator7;

        private ToolStripButton ToolNodeAddChapter;

        private ToolStripButton ToolNodeAddArticle;

        private ToolStripButton ToolNodeAddTable;

        private ToolStripButton ToolNodeAddImage;

        private ToolStripLabel ToolLabelNew;

        private ToolStripSeparator toolStripSeparator8;

        private ToolStripMenuItem MenuExtraChmView;

        private ToolStripMenuItem MenuEditCut;

        private ToolStripMenuItem MenuExtraEpubView;

        private ToolStripMenuItem MenuEditSearch;

        private ToolStripMenuItem MenuEditSearchContinue;

        private ToolStripSeparator toolStripSeparator9;

        private ToolStripButton ToolEditSearch;

        private ToolStripButton ToolEditSearchContinue;

        private AutoDockPanel autoDockPanelData;

        private SplitContainer splitContainer;

        private AutoDockPanel autoDockPanelTabs;

        private TabStrap tabStrip;

        private ToolStripMenuItem MenuNodeAddCode;

        private Actuator.CodeEditActuator CodeEditPanel;

        private ToolStripButton ToolBodeAddCode;

        #endregion

        /// <summary>
        /// InitializeComponent must run before Setting.Init and BuildHelpMenu, which work on the
        /// created form and on Menue.
        /// </summary>
        public Main()
        {
            InitializeComponent();
            Setting.Init(this);
            Credits.Icon = Icon;
            Credits.Weli = 1;
            Credits.Scramble = "SCRAMBLE_KEY_PLACEHOLDER";
            Credits.MasterKey = "Documenter - HTML, CHM and PDF-Creation Tool";
            lannevik.Dialog.Strip.BuildHelpMenu(this, Menue, true, true, true);
            Initialize();

            // At design time the constructor stops here, before the cache setting.
            if (Setting.Designtime)
            {
                return;
            }

            lannevik.Types.Text.CacheLines = 25;
        }

        private void DocumenterForm_Load(object sender, EventArgs e)
        {
            if (Setting.Designtime)
            {
                return;
            }
            
            ScalePrefix();

            // The retention value is set before CleanUpOutdatedLogs so the clean-up already uses
            // it.
            Logger.OutdatedDaysLeft = 7;
            Logger.CleanUpOutdatedLogs();

            // default(...) passes the enum's zero value as the log level.
            Logger.Write(default(lannevik.Sys.Log.MsgLogLevel), "Load", "Start initiated.");

            // Persistence must load before the font size and language below, which read from it.
            // Credits.Scramble, set in the constructor, is the key for both Load and Store.
            Persistence.Data = Persistence.Load(Vars.options, Credits.Scramble);

            // A stored dialog font size above 16 is replaced by 8.5 before the form scales with
            // it.
            if (Vars.options.CommonOptions.DialogFontSize > 16)
            {
                // For example, a stored 20 becomes 8.5, while 16 itself is kept.
                Vars.options.CommonOptions.DialogFontSize = 8.5F;
            }
            Setting.FontSize = Vars.options.CommonOptions.DialogFontSize;

            // The language list must be imported before the menu is filled and a language chosen.
            // Paint comes last so it sees the chosen language.
            Language.LanguageImport();
            Language.AddMenuOptLanguage(MenuOptLanguage, MenuOptLanguage_Click);
            Language.SetLanguage(Persistence.Data.Language);
            Language.Paint(this);

            // Replaces the designer title "Documenter" with the Credits text.
            Text = (string)Credits.Copyright;
            Credits.Icon = Icon;
            Persistence.MenuPrepareLastUsed(MenuFileLastUsed, MenuFileUsedSelected_Click);

            // Both editors start from the one stored zoom value.
            ArticleEditPanel.Editor.Zoom = Vars.options.CommonOptions.EditorZoom;
            CodeEditPanel.Editor.Zoom = Vars.options.CommonOptions.EditorZoom;
            // Registers the "dcm" project type on every start; such files open through the
            // command-line argument handled in DocumenterForm_Shown.
            lannevik.Sys.Win.RegisterFiletype.RegisterAs("lannevik.Documenter1x", "dcm");
        }

        private void DocumenterForm_Shown(object sender, EventArgs e)
        {
            if (Setting.Designtime)
            {
                return;
            }

            // The try/finally restores the cursor on every early return below as well.
            Feedback.WaitCursor(true, this);
            try
            {
                // Setting.FontSize was set in Load, which always runs before Shown.
                Scale(Setting.FontSize);

                // All editors start hidden until a tree item is selected.
                ChapterEdit.Visible = false;
                ArticleEditPanel.Visible = false;
                CodeEditPanel.Visible = false;
                FigureEdit.Visible = false;
                TableEdit.Visible = false;

                Persistence.FormPosRestore(this, Persistence.FormResizeMode.PermitResizing);

                // Storing right after start-up writes back a font size reset in Load, even if a
                // later check ends the program.
                Persistence.Store(Vars.options, Credits.Scramble);

                // The update check, integrity check and options check can each end the application
                // before any file is opened.
                if (UpdateCheck.PeriodicalCheck(this, Vars.options, null))
                {
                    Close();
                    return;
                }

                if (App.VerifyIntegrity())
                {
                    Application.Exit();
                    return;
                }

                // An empty license code is replaced with the default before the options check.
                if (lannevik.StringExtensions.Edit.IsEmpty(Persistence.Data.Code.Code))
                {
                    Persistence.Data.Code.Code = "FreewareLicense";
                }

                if (App.VerifyOptions(this, Vars.options))
                {
                    Application.Exit();
                    return;
                }

                // Index 0 is the executable path, so the project file is at index 1; any later
                // arguments are ignored.
                var cmd = Environment.GetCommandLineArgs();
                if (cmd.Length > 1)
                {
                    // Only a successful open puts the project on the last-used list; a failed open
                    // leaves the list alone and IsPreviousSavedLUD false.
                    var LUD = new PersistenceLastUsed(cmd[1], File.FileTypes.LastUsedList, null);
                    Vars.IsPreviousSavedLUD = OpenFile(LUD);
                    if (Vars.IsPreviousSavedLUD)
                    {
                        UpdateLastUsed(LUD);
                    }
                }

                // Speech output is reached only when no check has ended start-up.
                TextToSpeech.SayIt("Documenter bereit: Mach hin!");
            }
            finally
            {
                Feedback.WaitCursor(false, this);
            }
        }

        /// <summary>
        /// PopControl and PushControl set active_event while they change the tree or editors;
        /// selection events raised then are ignored, so they do not nest. BeforeSelect saves the
        /// edits of the item being left.
        /// </summary>
        private void Tree_BeforeSelect(object sender, lannevikTreeViewEventArgs e)
        {
            if (Vars.active_event)
            {
                return;
            }

            PopControl();
        }

        /// <summary>
        /// Loads the newly selected item into its editor.
        /// </summary>
        private void Tree_AfterSelect(object sender, lannevikTreeViewEventArgs e)
        {
            if (Vars.active_event)
            {
                return;
            }

            PushControl();
        }

        private void MenuOptLanguage_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs on every close, including the Close call in Shown after an update check.
        /// </summary>
        private void DocumenterForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the article editor's zoom is stored; on load, both editors receive the same
            // value.
            Vars.options.CommonOptions.EditorZoom = ArticleEditPanel.Editor.Zoom;
            Persistence.FormPosSave(this, false);
            Persistence.Store(Vars.options, Credits.Scramble);
        }

        /// <summary>
        /// Only the designer container is disposed here; base.Dispose handles the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Menu items and toolbar buttons share Click handlers; for example, ToolFilePrint and
        /// MenuFileExport both run MenuFileExport_Click. Each editor panel receives an empty node
        /// data object, and tabStrip gets a single item named Test. KeyPreview lets the form see
        /// keys before its child controls, and FormClosing, Load and Shown are attached last.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(Main));
            var chapterNodeData1 = new ChapterNodeData();
            var chapterNodeData2 = new ChapterNodeData();
            var tableNodeData1 = new TableNodeData();
            var figureNodeData1 = new FigureNodeData();
            var chapterNodeData3 = new ChapterNodeData();
            var tabStripItem1 = new TabStripItem();
            Menue = new MenuStrip();
            MenuFile = new ToolStripMenuItem();
            MenuFileOpen = new ToolStripMenuItem();
            MenuFileSave = new ToolStripMenuItem();
            MenuFileSaveAs = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            MenuFileLastUsed = new ToolStripMenuItem();
            toolStripSeparator4 = new ToolStripSeparator();
            MenuFileExport = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            MenuFileExit = new ToolStripMenuItem();
            MenuEdit = new ToolStripMenuItem();
            MenuEditCopy = new ToolStripMenuItem();
            MenuEditPaste = new ToolStripMenuItem();
            MenuEditCut = new ToolStripMenuItem();
            toolStripSeparator9 = new ToolStripSeparator();
            MenuEditSearch = new ToolStripMenuItem();
            MenuEditSearchContinue = new ToolStripMenuItem();
            MenuNode = new ToolStripMenuItem();
            MenuNodeExpand = new ToolStripMenuItem();
            MenuNodeCollapse = new ToolStripMenuItem();
            toolStripSeparator3 = new ToolStripSeparator();
            MenuNodeMove = new ToolStripMenuItem();
            MenuNodeMoveLeft = new ToolStripMenuItem();
            MenuNodeMoveRight = new ToolStripMenuItem();
            MenuNodeMoveUp = new ToolStripMenuItem();
            MenuNodeMoveDown = new ToolStripMenuItem();
            toolStripSeparator5 = new ToolStripSeparator();
            MenuNodeAdd = new ToolStripMenuItem();
            MenuNodeAddChapter = new ToolStripMenuItem();
            MenuNodeAddText = new ToolStripMenuItem();
            MenuNodeAddTable = new ToolStripMenuItem();
            MenuNodeAddPicture = new ToolStripMenuItem();
            MenuNodeAddCode = new ToolStripMenuItem();
            MenuNodeDelete = new ToolStripMenuItem();
            MenuExtras = new ToolStripMenuItem();
            MenuExtraPdfViewer = new ToolStripMenuItem();
            MenuExtraChmView = new ToolStripMenuItem();
            MenuExtraEpubView = new ToolStripMenuItem();
            MenuOpt = new ToolStripMenuItem();
            MenuOptProject = new ToolStripMenuItem();
            toolStripSeparator6 = new ToolStripSeparator();
            MenuOptCommon = new ToolStripMenuItem();
            MenuOptLanguage = new ToolStripMenuItem();
            label_Tree = new Label();
            Strip = new ToolStrip();
            ToolFileExit = new ToolStripMenuItem();
            ToolFileOpen = new ToolStripMenuItem();
            ToolFileSave = new ToolStripMenuItem();
            ToolFileSaveAs = new ToolStripMenuItem();
            ToolFilePrint = new ToolStripMenuItem();
            toolStripSeparator7 = new ToolStripSeparator();
            ToolLabelNew = new ToolStripLabel();
            ToolNodeAddChapter = new ToolStripButton();
            ToolNodeAddArticle = new ToolStripButton();
            ToolNodeAddTable = new ToolStripButton();
            ToolNodeAddImage = new ToolStripButton();
            ToolBodeAddCode = new ToolStripButton();
            toolStripSeparator8 = new ToolStripSeparator();
            ToolEditSearch = new ToolStripButton();
            ToolEditSearchContinue = new ToolStripButton();
            splitContainer = new SplitContainer();
            autoDockPanelData = new AutoDockPanel();
            CodeEditPanel = new Actuator.CodeEditActuator();
            ArticleEditPanel = new Actuator.ArticleEditActuator();
            TableEdit = new Actuator.TableEditActuator();
            FigureEdit = new Actuator.FigureEditActuator();
            ChapterEdit = new Actuator.EditActuator();
            Tree = new TreeViewer();
            autoDockPanelTabs = new AutoDockPanel();
            tabStrip = new TabStrap();
            Menue.SuspendLayout();
            Strip.SuspendLayout();
            ((ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            autoDockPanelData.SuspendLayout();
            SuspendLayout();
            // 
            // Menue
            // 
            Menue.Items.AddRange(new ToolStripItem[] { MenuFile, MenuEdit, MenuNode, MenuExtras, MenuOpt });
            Menue.Location = new Point(0, 0);
            Menue.Name = "Menue";
            Menue.Size = new Size(824, 24);
            Menue.TabIndex = 0;
            Menue.Text = "ToolStrip";
            // 
            // MenuFile
            // 
            MenuFile.DropDownItems.AddRange(new ToolStripItem[] { MenuFileOpen, MenuFileSave, MenuFileSaveAs, toolStripSeparator2, MenuFileLastUsed, toolStripSeparator4, MenuFileExport, toolStripSeparator1, MenuFileExit });
            MenuFile.Name = "MenuFile";
            MenuFile.Size = new Size(46, 20);
            MenuFile.Text = "&Datei";
            // 
            // MenuFileOpen
            // 
            MenuFileOpen.Image = (Image)resources.GetObject("MenuFileOpen.Image");
            MenuFileOpen.Name = "MenuFileOpen";
            MenuFileOpen.ShortcutKeys = Keys.Control | Keys.O;
            MenuFileOpen.Size = new Size(229, 22);
            MenuFileOpen.Text = "&Öffnen";
            MenuFileOpen.Click += MenueFileOpen_Click;
            // 
            // MenuFileSave
            // 
            MenuFileSave.Image = (Image)resources.GetObject("MenuFileSave.Image");
            MenuFileSave.Name = "MenuFileSave";
            MenuFileSave.ShortcutKeys = Keys.Control | Keys.S;
            MenuFileSave.Size = new Size(229, 22);
            MenuFileSave.Text = "&Speichern";
            MenuFileSave.Click += MenueFileSave_Click;
            // 
            // MenuFileSaveAs
            // 
            MenuFileSaveAs.Image = (Image)resources.GetObject("MenuFileSaveAs.Image");
            MenuFileSaveAs.Name = "MenuFileSaveAs";
            MenuFileSaveAs.ShortcutKeys = Keys.Control | Keys.Shift | Keys.S;
            MenuFileSaveAs.Size = new Size(229, 22);
            MenuFileSaveAs.Text = "Speichern &unter";
            MenuFileSaveAs.Click += MenueFileSaveAs_Click;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(226, 6);
            // 
            // MenuFileLastUsed
            // 
            MenuFileLastUsed.Image = (Image)resources.GetObject("MenuFileLastUsed.Image");
            MenuFileLastUsed.Name = "MenuFileLastUsed";
            MenuFileLastUsed.Size = new Size(229, 22);
            MenuFileLastUsed.Text = "&Verlauf";
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new Size(226, 6);
            // 
            // MenuFileExport
            // 
            MenuFileExport.Image = Resources.printer;
            MenuFileExport.Name = "MenuFileExport";
            MenuFileExport.ShortcutKeys = Keys.Control | Keys.E;
            MenuFileExport.Size = new Size(229, 22);
            MenuFileExport.Text = "&Export";
            MenuFileExport.Click += MenuFileExport_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(226, 6);
            // 
            // MenuFileExit
            // 
            MenuFileExit.Image = (Image)resources.GetObject("MenuFileExit.Image");
            MenuFileExit.Name = "MenuFileExit";
            MenuFileExit.ShortcutKeys = Keys.Alt | Keys.F4;
            MenuFileExit.Size = new Size(229, 22);
            MenuFileExit.Text = "&Beenden";
            MenuFileExit.Click += MenueFileExit_Click;
            // 
            // MenuEdit
            // 
            MenuEdit.DropDownItems.AddRange(new ToolStripItem[] { MenuEditCopy, MenuEditPaste, MenuEditCut, toolStripSeparator9, MenuEditSearch, MenuEditSearchContinue });
            MenuEdit.Name = "MenuEdit";
            MenuEdit.Size = new Size(75, 20);
            MenuEdit.Text = "&Bearbeiten";
            // 
            // MenuEditCopy
            // 
            MenuEditCopy.Image = Resources.page_copy;
            MenuEditCopy.Name = "MenuEditCopy";
            MenuEditCopy.ShortcutKeyDisplayString = "Srg+C";
            MenuEditCopy.ShortcutKeys = Keys.Control | Keys.C;
            MenuEditCopy.Size = new Size(191, 22);
            MenuEditCopy.Text = "&Kopieren";
            MenuEditCopy.Click += MenuEditCopy_Click;
            // 
            // MenuEditPaste
            // 
            MenuEditPaste.Image = Resources.paste_plain;
            MenuEditPaste.Name = "MenuEditPaste";
            MenuEditPaste.ShortcutKeyDisplayString = "Strg+V";
            MenuEditPaste.ShortcutKeys = Keys.Control | Keys.V;
            MenuEditPaste.Size = new Size(191, 22);
            MenuEditPaste.Text = "&Einfügen";
            MenuEditPaste.Click += MenuEditPaste_Click;
            // 
            // MenuEditCut
            // 
            MenuEditCut.Name = "MenuEditCut";
            MenuEditCut.ShortcutKeyDisplayString = "Strg+X";
            MenuEditCut.Size = new Size(191, 22);
            MenuEditCut.Text = "&Ausschneiden";
            MenuEditCut.Click += MenuEditCut_Click;
            // 
            // toolStripSeparator9
            // 
            toolStripSeparator9.Name = "toolStripSeparator9";
            toolStripSeparator9.Size = new Size(188, 6);
            // 
            // MenuEditSearch
            // 
            MenuEditSearch.Image = Resources.magnifier;
            MenuEditSearch.Name = "MenuEditSearch";
            MenuEditSearch.ShortcutKeys = Keys.Control | Keys.F;
            MenuEditSearch.Size = new Size(191, 22);
            MenuEditSearch.Text = "&Suchen";
            MenuEditSearch.Click += MenuEditSearch_Click;
            // 
            // MenuEditSearchContinue
            // 
            MenuEditSearchContinue.Image = Resources.magnifier_zoom_in;
            MenuEditSearchContinue.Name = "MenuEditSearchContinue";
            MenuEditSearchContinue.ShortcutKeys = Keys.F3;
            MenuEditSearchContinue.Size = new Size(191, 22);
            MenuEditSearchContinue.Text = "&Weiter suchen";
            MenuEditSearchContinue.Click += MenuEditSearchContinue_Click;
            // 
            // MenuNode
            // 
            MenuNode.DropDownItems.AddRange(new ToolStripItem[] { MenuNodeExpand, MenuNodeCollapse, toolStripSeparator3, MenuNodeMove, toolStripSeparator5, MenuNodeAdd, MenuNodeDelete });
            MenuNode.Name = "MenuNode";
            MenuNode.Size = new Size(57, 20);
            MenuNode.Text = "&Knoten";
            // 
            // MenuNodeExpand
            // 
            MenuNodeExpand.Image = Resources.arrow_divide_right;
            MenuNodeExpand.Name = "MenuNodeExpand";
            MenuNodeExpand.Size = new Size(239, 22);
            MenuNodeExpand.Text = "&Aufklappen";
            MenuNodeExpand.Click += MenueNodeExpand_Click;
            // 
            // MenuNodeCollapse
            // 
            MenuNodeCollapse.Image = Resources.arrow_join_left;
            MenuNodeCollapse.Name = "MenuNodeCollapse";
            MenuNodeCollapse.Size = new Size(239, 22);
            MenuNodeCollapse.Text = "&Zuklappen";
            MenuNodeCollapse.Click += MenueNodeCollapse_Click;
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new Size(236, 6);
            // 
            // MenuNodeMove
            // 
            MenuNodeMove.DropDownItems.AddRange(new ToolStripItem[] { MenuNodeMoveLeft, MenuNodeMoveRight, MenuNodeMoveUp, MenuNodeMoveDown });
            MenuNodeMove.Image = (Image)resources.GetObject("MenuNodeMove.Image");
            MenuNodeMove.Name = "MenuNodeMove";
            MenuNodeMove.Size = new Size(239, 22);
            MenuNodeMove.Text = "&Verschieben";
            // 
            // MenuNodeMoveLeft
            // 
            MenuNodeMoveLeft.Image = (Image)resources.GetObject("MenuNodeMoveLeft.Image");
            MenuNodeMoveLeft.Name = "MenuNodeMoveLeft";
            MenuNodeMoveLeft.ShortcutKeys = Keys.Alt | Keys.Left;
            MenuNodeMoveLeft.Size = new Size(170, 22);
            MenuNodeMoveLeft.Text = "&Links";
            MenuNodeMoveLeft.Click += MenueNodeMoveLeft_Click;
            // 
            // MenuNodeMoveRight
            // 
            MenuNodeMoveRight.Image = (Image)resources.GetObject("MenuNodeMoveRight.Image");
            MenuNodeMoveRight.Name = "MenuNodeMoveRight";
            MenuNodeMoveRight.ShortcutKeys = Keys.Alt | Keys.Right;
            MenuNodeMoveRight.Size = new Size(170, 22);
            MenuNodeMoveRight.Text = "&Rechts";
            MenuNodeMoveRight.Click += MenueNodeMoveRight_Click;
            // 
            // MenuNodeMoveUp
            // 
            MenuNodeMoveUp.Image = (Image)resources.GetObject("MenuNodeMoveUp.Image");
            MenuNodeMoveUp.Name = "MenuNodeMoveUp";
            MenuNodeMoveUp.ShortcutKeys = Keys.Alt | Keys.Up;
            MenuNodeMoveUp.Size = new Size(170, 22);
            MenuNodeMoveUp.Text = "&Hoch";
            MenuNodeMoveUp.Click += MenueNodeMoveUp_Click;
            // 
            // MenuNodeMoveDown
            // 
            MenuNodeMoveDown.Image = (Image)resources.GetObject("MenuNodeMoveDown.Image");
            MenuNodeMoveDown.Name = "MenuNodeMoveDown";
            MenuNodeMoveDown.ShortcutKeys = Keys.Alt | Keys.Down;
            MenuNodeMoveDown.Size = new Size(170, 22);
            MenuNodeMoveDown.Text = "R&unter";
            MenuNodeMoveDown.Click += MenueNodeMoveDown_Click;
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new Size(236, 6);
            // 
            // MenuNodeAdd
            // 
            MenuNodeAdd.DropDownItems.AddRange(new ToolStripItem[] { MenuNodeAddChapter, MenuNodeAddText, MenuNodeAddTable, MenuNodeAddPicture, MenuNodeAddCode });
            MenuNodeAdd.Image = Resources.page_add;
            MenuNodeAdd.Name = "MenuNodeAdd";
            MenuNodeAdd.Size = new Size(239, 22);
            MenuNodeAdd.Text = "Knoten &hinzufügen";
            // 
            // MenuNodeAddChapter
            // 
            MenuNodeAddChapter.Image = Resources.textfield;
            MenuNodeAddChapter.Name = "MenuNodeAddChapter";
            MenuNodeAddChapter.ShortcutKeys = Keys.Control | Keys.Shift | Keys.C;
            MenuNodeAddChapter.Size = new Size(199, 22);
            MenuNodeAddChapter.Text = "&Kapitel";
            MenuNodeAddChapter.Click += MenueNodeAddChapter_Click;
            // 
            // MenuNodeAddText
            // 
            MenuNodeAddText.Image = Resources.page;
            MenuNodeAddText.Name = "MenuNodeAddText";
            MenuNodeAddText.ShortcutKeys = Keys.Control | Keys.Shift | Keys.A;
            MenuNodeAddText.Size = new Size(199, 22);
            MenuNodeAddText.Text = "&Artikel";
            MenuNodeAddText.Click += MenueNodeAddArticle_Click;
            // 
            // MenuNodeAddTable
            // 
            MenuNodeAddTable.Image = Resources.table;
            MenuNodeAddTable.Name = "MenuNodeAddTable";
            MenuNodeAddTable.ShortcutKeys = Keys.Control | Keys.Shift | Keys.G;
            MenuNodeAddTable.Size = new Size(199, 22);
            MenuNodeAddTable.Text = "Tab&elle";
            MenuNodeAddTable.Click += MenueNodeAddTable_Click;
            // 
            // MenuNodeAddPicture
            // 
            MenuNodeAddPicture.Image = Resources.picture;
            MenuNodeAddPicture.Name = "MenuNodeAddPicture";
            MenuNodeAddPicture.ShortcutKeys = Keys.Control | Keys.Shift | Keys.P;
            MenuNodeAddPicture.Size = new Size(199, 22);
            MenuNodeAddPicture.Text = "&Bild";
            MenuNodeAddPicture.Click += MenueNodeAddFigure_Click;
            // 
            // MenuNodeAddCode
            // 
            MenuNodeAddCode.Image = Resources.page_white_code;
            MenuNodeAddCode.Name = "MenuNodeAddCode";
            MenuNodeAddCode.ShortcutKeys = Keys.Control | Keys.Shift | Keys.Alt | Keys.A;
            MenuNodeAddCode.Size = new Size(199, 22);
            MenuNodeAddCode.Text = "&Code";
            MenuNodeAddCode.Click += MenuNodeAddCode_Click;
            // 
            // MenuNodeDelete
            // 
            MenuNodeDelete.Image = (Image)resources.GetObject("MenuNodeDelete.Image");
            MenuNodeDelete.Name = "MenuNodeDelete";
            MenuNodeDelete.ShortcutKeys = Keys.Control | Keys.Shift | Keys.Delete;
            MenuNodeDelete.Size = new Size(239, 22);
            MenuNodeDelete.Text = "Knoten &löschen";
            MenuNodeDelete.Click += MenueNodeDelete_Click;
            // 
            // MenuExtras
            // 
            MenuExtras.DropDownItems.AddRange(new ToolStripItem[] { MenuExtraPdfViewer, MenuExtraChmView, MenuExtraEpubView });
            MenuExtras.Name = "MenuExtras";
            MenuExtras.Size = new Size(50, 20);
            MenuExtras.Text = "E&xtras";
            // 
            // MenuExtraPdfViewer
            // 
            MenuExtraPdfViewer.Image = Resources.page_white_acrobat;
            MenuExtraPdfViewer.Name = "MenuExtraPdfViewer";
            MenuExtraPdfViewer.ShortcutKeys = Keys.F9;
            MenuExtraPdfViewer.Size = new Size(266, 22);
            MenuExtraPdfViewer.Text = "&PDF-Anzeige starten";
            MenuExtraPdfViewer.Click += MenueExtraPdfViewer_Click;
            // 
            // MenuExtraChmView
            // 
            MenuExtraChmView.Name = "MenuExtraChmView";
            MenuExtraChmView.ShortcutKeys = Keys.Control | Keys.Shift | Keys.F9;
            MenuExtraChmView.Size = new Size(266, 22);
            MenuExtraChmView.Text = "&CHM-Anzeige starten";
            MenuExtraChmView.Click += MenueExtraChmView_Click;
            // 
            // MenuExtraEpubView
            // 
            MenuExtraEpubView.Name = "MenuExtraEpubView";
            MenuExtraEpubView.ShortcutKeys = Keys.Control | Keys.F9;
            MenuExtraEpubView.Size = new Size(266, 22);
            MenuExtraEpubView.Text = "&ePub-Anzeige starten";
            MenuExtraEpubView.Click += MenuExtraEpubView_Click;
            // 
            // MenuOpt
            // 
            MenuOpt.DropDownItems.AddRange(new ToolStripItem[] { MenuOptProject, toolStripSeparator6, MenuOptCommon, MenuOptLanguage });
            MenuOpt.Name = "MenuOpt";
            MenuOpt.Size = new Size(69, 20);
            MenuOpt.Text = "&Optionen";
            // 
            // MenuOptProject
            // 
            MenuOptProject.Name = "MenuOptProject";
            MenuOptProject.Size = new Size(137, 22);
            MenuOptProject.Text = "&Projekt...";
            MenuOptProject.Click += MenuOptionsProject_Click;
            // 
            // toolStripSeparator6
            // 
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new Size(134, 6);
            // 
            // MenuOptCommon
            // 
            MenuOptCommon.Name = "MenuOptCommon";
            MenuOptCommon.Size = new Size(137, 22);
            MenuOptCommon.Text = "&Allgemein...";
            MenuOptCommon.Click += MenueOptionsCommon_Click;
            // 
            // MenuOptLanguage
            // 
            MenuOptLanguage.Name = "MenuOptLanguage";
            MenuOptLanguage.Size = new Size(137, 22);
            MenuOptLanguage.Text = "&Sprachen";
            // 
            // label_Tree
            // 
            label_Tree.AutoSize = true;
            label_Tree.Location = new Point(12, 4);
            label_Tree.Name = "label_Tree";
            label_Tree.Size = new Size(44, 13);
            label_Tree.TabIndex = 2;
            label_Tree.Text = "&Struktur";
            // 
            // Strip
            // 
            Strip.Items.AddRange(new ToolStripItem[] { ToolFileExit, ToolFileOpen, ToolFileSave, ToolFileSaveAs, ToolFilePrint, toolStripSeparator7, ToolLabelNew, ToolNodeAddChapter, ToolNodeAddArticle, ToolNodeAddTable, ToolNodeAddImage, ToolBodeAddCode, toolStripSeparator8, ToolEditSearch, ToolEditSearchContinue });
            Strip.Location = new Point(0, 24);
            Strip.Name = "Strip";
            Strip.Size = new Size(824, 25);
            Strip.TabIndex = 0;
            // 
            // ToolFileExit
            // 
            ToolFileExit.AutoToolTip = true;
            ToolFileExit.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolFileExit.Image = Resources.on_off;
            ToolFileExit.Name = "ToolFileExit";
            ToolFileExit.Size = new Size(28, 25);
            ToolFileExit.Click += MenueFileExit_Click;
            // 
            // ToolFileOpen
            // 
            ToolFileOpen.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolFileOpen.Name = "ToolFileOpen";
            ToolFileOpen.Size = new Size(12, 25);
            ToolFileOpen.Click += MenueFileOpen_Click;
            // 
            // ToolFileSave
            // 
            ToolFileSave.AutoToolTip = true;
            ToolFileSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolFileSave.Image = Resources.disk;
            ToolFileSave.Name = "ToolFileSave";
            ToolFileSave.Size = new Size(28, 25);
            ToolFileSave.Click += MenueFileSave_Click;
            // 
            // ToolFileSaveAs
            // 
            ToolFileSaveAs.AutoToolTip = true;
            ToolFileSaveAs.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolFileSaveAs.Image = Resources.disk_multiple;
            ToolFileSaveAs.Name = "ToolFileSaveAs";
            ToolFileSaveAs.Size = new Size(28, 25);
            ToolFileSaveAs.Click += MenueFileSaveAs_Click;
            // 
            // ToolFilePrint
            // 
            ToolFilePrint.AutoToolTip = true;
            ToolFilePrint.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolFilePrint.Image = Resources.printer;
            ToolFilePrint.Name = "ToolFilePrint";
            ToolFilePrint.Size = new Size(28, 25);
            ToolFilePrint.Click += MenuFileExport_Click;
            // 
            // toolStripSeparator7
            // 
            toolStripSeparator7.Name = "toolStripSeparator7";
            toolStripSeparator7.Size = new Size(6, 25);
            // 
            // ToolLabelNew
            // 
            ToolLabelNew.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            ToolLabelNew.Name = "ToolLabelNew";
            ToolLabelNew.Size = new Size(32, 22);
            ToolLabelNew.Text = "Neu:";
            // 
            // ToolNodeAddChapter
            // 
            ToolNodeAddChapter.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolNodeAddChapter.Image = Resources.textfield;
            ToolNodeAddChapter.ImageTransparentColor = Color.Magenta;
            ToolNodeAddChapter.Name = "ToolNodeAddChapter";
            ToolNodeAddChapter.Size = new Size(23, 22);
            ToolNodeAddChapter.Click += MenueNodeAddChapter_Click;
            // 
            // ToolNodeAddArticle
            // 
            ToolNodeAddArticle.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolNodeAddArticle.Image = Resources.page;
            ToolNodeAddArticle.ImageTransparentColor = Color.Magenta;
            ToolNodeAddArticle.Name = "ToolNodeAddArticle";
            ToolNodeAddArticle.Size = new Size(23, 22);
            ToolNodeAddArticle.Click += MenueNodeAddArticle_Click;
            // 
            // ToolNodeAddTable
            // 
            ToolNodeAddTable.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolNodeAddTable.Image = Resources.table;
            ToolNodeAddTable.ImageTransparentColor = Color.Magenta;
            ToolNodeAddTable.Name = "ToolNodeAddTable";
            ToolNodeAddTable.Size = new Size(23, 22);
            ToolNodeAddTable.Click += MenueNodeAddTable_Click;
            // 
            // ToolNodeAddImage
            // 
            ToolNodeAddImage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolNodeAddImage.Image = Resources.picture;
            ToolNodeAddImage.ImageTransparentColor = Color.Magenta;
            ToolNodeAddImage.Name = "ToolNodeAddImage";
            ToolNodeAddImage.Size = new Size(23, 22);
            ToolNodeAddImage.Click += MenueNodeAddFigure_Click;
            // 
            // ToolBodeAddCode
            // 
            ToolBodeAddCode.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolBodeAddCode.Image = Resources.page_white_code;
            ToolBodeAddCode.ImageTransparentColor = Color.Magenta;
            ToolBodeAddCode.Name = "ToolBodeAddCode";
            ToolBodeAddCode.Size = new Size(23, 22);
            ToolBodeAddCode.Click += MenuNodeAddCode_Click;
            // 
            // toolStripSeparator8
            // 
            toolStripSeparator8.Name = "toolStripSeparator8";
            toolStripSeparator8.Size = new Size(6, 25);
            // 
            // ToolEditSearch
            // 
            ToolEditSearch.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolEditSearch.Image = Resources.magnifier;
            ToolEditSearch.ImageTransparentColor = Color.Magenta;
            ToolEditSearch.Name = "ToolEditSearch";
            ToolEditSearch.Size = new Size(23, 22);
            ToolEditSearch.Click += MenuEditSearch_Click;
            // 
            // ToolEditSearchContinue
            // 
            ToolEditSearchContinue.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolEditSearchContinue.Image = Resources.magnifier_zoom_in;
            ToolEditSearchContinue.ImageTransparentColor = Color.Magenta;
            ToolEditSearchContinue.Name = "ToolEditSearchContinue";
            ToolEditSearchContinue.Size = new Size(23, 22);
            ToolEditSearchContinue.Click += MenuEditSearchContinue_Click;
            // 
            // splitContainer
            // 
            splitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            splitContainer.Location = new Point(0, 52);
            splitContainer.Name = "splitContainer";
            splitContainer.Orientation = Orientation.Horizontal;
            splitContainer.Panel1.Controls.Add(label_Tree);
            splitContainer.Panel1.Controls.Add(autoDockPanelData);
            splitContainer.Panel1.Controls.Add(Tree);
            splitContainer.Panel2.Controls.Add(autoDockPanelTabs);
            splitContainer.Panel2.Controls.Add(tabStrip);
            splitContainer.Size = new Size(824, 440);
            splitContainer.SplitterDistance = 368;
            splitContainer.TabIndex = 17;
            // 
            // autoDockPanelData
            // 
            autoDockPanelData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            autoDockPanelData.Controls.Add(CodeEditPanel);
            autoDockPanelData.Controls.Add(ArticleEditPanel);
            autoDockPanelData.Controls.Add(TableEdit);
            autoDockPanelData.Controls.Add(FigureEdit);
            autoDockPanelData.Controls.Add(ChapterEdit);
            autoDockPanelData.Location = new Point(251, 4);
            autoDockPanelData.MinimumSize = new Size(100, 100);
            autoDockPanelData.Name = "autoDockPanelData";
            autoDockPanelData.Size = new Size(561, 361);
            autoDockPanelData.TabIndex = 16;
            // 
            // CodeEditPanel
            // 
            CodeEditPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CodeEditPanel.Location = new Point(294, 203);
            CodeEditPanel.Name = "CodeEditPanel";
            CodeEditPanel.Size = new Size(226, 127);
            CodeEditPanel.TabIndex = 16;
            CodeEditPanel.Value = chapterNodeData1;
            // 
            // ArticleEditPanel
            // 
            ArticleEditPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ArticleEditPanel.Location = new Point(0, 0);
            ArticleEditPanel.Name = "ArticleEditPanel";
            ArticleEditPanel.Size = new Size(160, 121);
            ArticleEditPanel.TabIndex = 12;
            ArticleEditPanel.Value = chapterNodeData2;
            // 
            // TableEdit
            // 
            TableEdit.Location = new Point(3, 3);
            TableEdit.Name = "TableEdit";
            TableEdit.Size = new Size(254, 157);
            TableEdit.TabIndex = 13;
            TableEdit.Value = tableNodeData1;
            // 
            // FigureEdit
            // 
            FigureEdit.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FigureEdit.Location = new Point(23, 220);
            FigureEdit.Name = "FigureEdit";
            FigureEdit.Size = new Size(202, 127);
            FigureEdit.TabIndex = 15;
            FigureEdit.Value = figureNodeData1;
            // 
            // ChapterEdit
            // 
            ChapterEdit.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ChapterEdit.Location = new Point(3, 149);
            ChapterEdit.Name = "ChapterEdit";
            ChapterEdit.Size = new Size(517, 103);
            ChapterEdit.TabIndex = 14;
            ChapterEdit.Value = chapterNodeData3;
            // 
            // Tree
            // 
            Tree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            Tree.Location = new Point(12, 20);
            Tree.Name = "Tree";
            Tree.Selected = null;
            Tree.Size = new Size(233, 345);
            Tree.TabIndex = 3;
            Tree.TextFieldname = null;
            Tree.BeforeSelect += Tree_BeforeSelect;
            Tree.AfterSelect += Tree_AfterSelect;
            // 
            // autoDockPanelTabs
            // 
            autoDockPanelTabs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            autoDockPanelTabs.Location = new Point(7, 37);
            autoDockPanelTabs.MinimumSize = new Size(100, 100);
            autoDockPanelTabs.Name = "autoDockPanelTabs";
            autoDockPanelTabs.Size = new Size(805, 100);
            autoDockPanelTabs.TabIndex = 1;
            // 
            // tabStrip
            // 
            tabStrip.AlwaysActive = false;
            tabStrip.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tabStripItem1.Image = null;
            tabStripItem1.Name = "Test";
            tabStripItem1.Text = "Test";
            tabStrip.Items.Add(tabStripItem1);
            tabStrip.Location = new Point(12, 6);
            tabStrip.Name = "tabStrip";
            tabStrip.Size = new Size(800, 25);
            tabStrip.SwichStraps = false;
            tabStrip.TabIndex = 0;
            // 
            // Main
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(824, 494);
            Controls.Add(splitContainer);
            Controls.Add(Strip);
            Controls.Add(Menue);
            Icon = (Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            Name = "Main";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Documenter";
            FormClosing += DocumenterForm_FormClosing;
            Load += DocumenterForm_Load;
            Shown += DocumenterForm_Shown;
            Menue.ResumeLayout(false);
            Menue.PerformLayout();
            Strip.ResumeLayout(false);
            Strip.PerformLayout();
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel1.PerformLayout();
            splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            autoDockPanelData.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
