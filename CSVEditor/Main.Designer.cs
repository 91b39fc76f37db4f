namespace CSVEditor
{
  public partial class Main : System.Windows.Forms.Form
  {
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
      this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.ToolStrip = new System.Windows.Forms.ToolStrip();
      this.toolStripExit = new System.Windows.Forms.ToolStripButton();
      this.toolStripNew = new System.Windows.Forms.ToolStripButton();
      this.toolStripFileOpen = new System.Windows.Forms.ToolStripButton();
      this.toolStripSave = new System.Windows.Forms.ToolStripButton();
      this.toolStripSaveAs = new System.Windows.Forms.ToolStripButton();
      this.toolStripNewLine = new System.Windows.Forms.ToolStripButton();
      this.toolStripInsertLine = new System.Windows.Forms.ToolStripButton();
      this.toolStripDeleteLine = new System.Windows.Forms.ToolStripButton();
      this.toolStripColumnInsert = new System.Windows.Forms.ToolStripButton();
      this.toolStripColumnDelete = new System.Windows.Forms.ToolStripButton();
      this.toolStripEditColumn = new System.Windows.Forms.ToolStripButton();
      this.toolStripMoveLineUp = new System.Windows.Forms.ToolStripButton();
      this.toolStripMoveLineDown = new System.Windows.Forms.ToolStripButton();
      this.toolStripMoveColumnLeft = new System.Windows.Forms.ToolStripButton();
      this.toolStripMoveColumnRight = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripGoOneUp = new System.Windows.Forms.ToolStripButton();
      this.toolStripGoOneDown = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripCommentOnOff = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripSearch = new System.Windows.Forms.ToolStripComboBox();
      this.toolStripSerachFirst = new System.Windows.Forms.ToolStripButton();
      this.toolStripSearchNext = new System.Windows.Forms.ToolStripButton();
      this.toolStripReplace = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripOptSplittingAutoSize = new System.Windows.Forms.ToolStripButton();
      this.toolStripOptSplittingShowData = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripOptZoomEdit = new System.Windows.Forms.ToolStripButton();
      this.MenuOptFont = new System.Windows.Forms.ToolStripMenuItem();
      this.LabelData = new System.Windows.Forms.Label();
      this.fontDialog1 = new System.Windows.Forms.FontDialog();
      this.dataGridData = new System.Windows.Forms.DataGridView();
      this.dataGridLines = new System.Windows.Forms.DataGridView();
      this.labelListBox = new System.Windows.Forms.Label();
      this.SplitContainer = new System.Windows.Forms.SplitContainer();
      this.lineControlLines = new lannevik.Actuator.LineControl();
      this.lineControlData = new lannevik.Actuator.LineControl();
      this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
      this.MenuEditRedo = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEdit = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditUndo = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditCut = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditCopy = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditInsert = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditNewLine = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditInsertLine = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditDeleteLine = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
      this.MenuEditNewColumn = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditInsertColumn = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditDeleteColumn = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditEditColumn = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
      this.MenuEditCommentOnOff = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditCommentAdapt = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.MenuEditGoto = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditGotoTableStart = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditGotoTableEnd = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.MenuEditGotoOneUp = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditGoOneDown = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditMove = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditMoveLineUp = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditMoveLineDown = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditMoveColumnLeft = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditMoveColumnRight = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditSwap = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditSwapRows = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuEditSwapColumns = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
      this.MenuFile = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuFileNew = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuFileReopen = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuFileOpen = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuFileOpenAs = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuFileSave = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuFileSaveAs = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuFileLastUsed = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuFilePrint = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuFileExport = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuFileExportVcf = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuFileExportXml = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuFileExportCSV = new System.Windows.Forms.ToolStripMenuItem();
      this.MenueFileExportDBase = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuFileExit = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuStrip = new System.Windows.Forms.MenuStrip();
      this.MenuSearch = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuSearchSearch = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuSearchNext = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuSearchFirst = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
      this.MenuSearchReplace = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
      this.MenueAction = new System.Windows.Forms.ToolStripMenuItem();
      this.MenueActionSort = new System.Windows.Forms.ToolStripMenuItem();
      this.MenueActionMark = new System.Windows.Forms.ToolStripMenuItem();
      this.MenueActionMarkTwins = new System.Windows.Forms.ToolStripMenuItem();
      this.MenueActionMarkContent = new System.Windows.Forms.ToolStripMenuItem();
      this.MenueActionMarkCurrentLine = new System.Windows.Forms.ToolStripMenuItem();
      this.MenueActionMarkAdapt = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
      this.MenueActionRemove = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
      this.MenueActionInvert = new System.Windows.Forms.ToolStripMenuItem();
      this.MenueActionRelease = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuOptions = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuOptSplitting = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuOptSplittingAutomaticSize = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuOptSplittingShowData = new System.Windows.Forms.ToolStripMenuItem();
      this.MenueOpt_ZoomEditor = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuOptRegisterCSV = new System.Windows.Forms.ToolStripMenuItem();
      this.StatusStrip = new System.Windows.Forms.ToolStrip();
      this.StatusStrip_LabelRow = new System.Windows.Forms.ToolStripLabel();
      this.StatusStrip_RowsValue = new System.Windows.Forms.ToolStripLabel();
      this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
      this.StatusStrip_LabelColumn = new System.Windows.Forms.ToolStripLabel();
      this.StatusStrip_ColumnValue = new System.Windows.Forms.ToolStripLabel();
      this.ToolStrip.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridData)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridLines)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.SplitContainer)).BeginInit();
      this.SplitContainer.Panel1.SuspendLayout();
      this.SplitContainer.Panel2.SuspendLayout();
      this.SplitContainer.SuspendLayout();
      this.MenuStrip.SuspendLayout();
      this.StatusStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // toolStripSeparator12
      // 
      this.toolStripSeparator12.Name = "toolStripSeparator12";
      this.toolStripSeparator12.Size = new System.Drawing.Size(6, 25);
      // 
      // toolStripSeparator6
      // 
      this.toolStripSeparator6.Name = "toolStripSeparator6";
      this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
      // 
      // ToolStrip
      // 
      this.ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripExit,
            this.toolStripNew,
            this.toolStripFileOpen,
            this.toolStripSave,
            this.toolStripSaveAs,
            this.toolStripSeparator4,
            this.toolStripNewLine,
            this.toolStripInsertLine,
            this.toolStripDeleteLine,
            this.toolStripSeparator6,
            this.toolStripColumnInsert,
            this.toolStripColumnDelete,
            this.toolStripEditColumn,
            this.toolStripSeparator12,
            this.toolStripMoveLineUp,
            this.toolStripMoveLineDown,
            this.toolStripMoveColumnLeft,
            this.toolStripMoveColumnRight,
            this.toolStripSeparator11,
            this.toolStripGoOneUp,
            this.toolStripGoOneDown,
            this.toolStripSeparator10,
            this.toolStripCommentOnOff,
            this.toolStripSeparator5,
            this.toolStripSearch,
            this.toolStripSerachFirst,
            this.toolStripSearchNext,
            this.toolStripReplace,
            this.toolStripSeparator15,
            this.toolStripOptSplittingAutoSize,
            this.toolStripOptSplittingShowData,
            this.toolStripSeparator14,
            this.toolStripOptZoomEdit});
      this.ToolStrip.Location = new System.Drawing.Point(0, 24);
      this.ToolStrip.Name = "ToolStrip";
      this.ToolStrip.Size = new System.Drawing.Size(920, 25);
      this.ToolStrip.TabIndex = 5;
      this.ToolStrip.Text = "ToolStrip";
      // 
      // toolStripExit
      // 
      this.toolStripExit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripExit.Image = ((System.Drawing.Image)(resources.GetObject("toolStripExit.Image")));
      this.toolStripExit.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripExit.Name = "toolStripExit";
      this.toolStripExit.Size = new System.Drawing.Size(23, 22);
      this.toolStripExit.Text = "Programm beenden";
      this.toolStripExit.Click += new System.EventHandler(this.MenuFileExit_Click);
      // 
      // toolStripNew
      // 
      this.toolStripNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripNew.Image = ((System.Drawing.Image)(resources.GetObject("toolStripNew.Image")));
      this.toolStripNew.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripNew.Name = "toolStripNew";
      this.toolStripNew.Size = new System.Drawing.Size(23, 22);
      this.toolStripNew.Text = "Neu";
      this.toolStripNew.Click += new System.EventHandler(this.MenuFileNew_Click);
      // 
      // toolStripFileOpen
      // 
      this.toolStripFileOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripFileOpen.Image = ((System.Drawing.Image)(resources.GetObject("toolStripFileOpen.Image")));
      this.toolStripFileOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripFileOpen.Name = "toolStripFileOpen";
      this.toolStripFileOpen.Size = new System.Drawing.Size(23, 22);
      this.toolStripFileOpen.Text = "Datei öffnen";
      this.toolStripFileOpen.Click += new System.EventHandler(this.MenuFileOpen_Click);
      // 
      // toolStripSave
      // 
      this.toolStripSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripSave.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSave.Image")));
      this.toolStripSave.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripSave.Name = "toolStripSave";
      this.toolStripSave.Size = new System.Drawing.Size(23, 22);
      this.toolStripSave.Text = "Datei speichern";
      this.toolStripSave.Click += new System.EventHandler(this.MenuFileSave_Click);
      // 
      // toolStripSaveAs
      // 
      this.toolStripSaveAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripSaveAs.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSaveAs.Image")));
      this.toolStripSaveAs.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripSaveAs.Name = "toolStripSaveAs";
      this.toolStripSaveAs.Size = new System.Drawing.Size(23, 22);
      this.toolStripSaveAs.Text = "Speichern unter";
      this.toolStripSaveAs.Click += new System.EventHandler(this.MenuFileSaveAs_Click);
      // 
      // toolStripNewLine
      // 
      this.toolStripNewLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripNewLine.Image = ((System.Drawing.Image)(resources.GetObject("toolStripNewLine.Image")));
      this.toolStripNewLine.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripNewLine.Name = "toolStripNewLine";
      this.toolStripNewLine.Size = new System.Drawing.Size(23, 22);
      this.toolStripNewLine.Text = "Neue Zeile unten";
      this.toolStripNewLine.Click += new System.EventHandler(this.MenuEditNewLine_Click);
      // 
      // toolStripInsertLine
      // 
      this.toolStripInsertLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripInsertLine.Image = global::CSVEditor.Properties.Resources.table_row_insert;
      this.toolStripInsertLine.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripInsertLine.Name = "toolStripInsertLine";
      this.toolStripInsertLine.Size = new System.Drawing.Size(23, 22);
      this.toolStripInsertLine.Text = "Zeile einfügen";
      this.toolStripInsertLine.Click += new System.EventHandler(this.MenuEditInsertLine_Click);
      // 
      // toolStripDeleteLine
      // 
      this.toolStripDeleteLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripDeleteLine.Image = global::CSVEditor.Properties.Resources.table_row_delete;
      this.toolStripDeleteLine.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripDeleteLine.Name = "toolStripDeleteLine";
      this.toolStripDeleteLine.Size = new System.Drawing.Size(23, 22);
      this.toolStripDeleteLine.Text = "Zeile löschen";
      this.toolStripDeleteLine.Click += new System.EventHandler(this.MenuEditDeleteLine_Click);
      // 
      // toolStripColumnInsert
      // 
      this.toolStripColumnInsert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripColumnInsert.Image = ((System.Drawing.Image)(resources.GetObject("toolStripColumnInsert.Image")));
      this.toolStripColumnInsert.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripColumnInsert.Name = "toolStripColumnInsert";
      this.toolStripColumnInsert.Size = new System.Drawing.Size(23, 22);
      this.toolStripColumnInsert.Text = "Spalte einfügen";
      this.toolStripColumnInsert.Click += new System.EventHandler(this.MenuEditInsertColumn_Click);
      // 
      // toolStripColumnDelete
      // 
      this.toolStripColumnDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripColumnDelete.Image = ((System.Drawing.Image)(resources.GetObject("toolStripColumnDelete.Image")));
      this.toolStripColumnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripColumnDelete.Name = "toolStripColumnDelete";
      this.toolStripColumnDelete.Size = new System.Drawing.Size(23, 22);
      this.toolStripColumnDelete.Text = "Spalte löschen";
      this.toolStripColumnDelete.Click += new System.EventHandler(this.MenuEditDeleteColumn_Click);
      // 
      // toolStripEditColumn
      // 
      this.toolStripEditColumn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripEditColumn.Image = global::CSVEditor.Properties.Resources.arrow_refresh;
      this.toolStripEditColumn.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripEditColumn.Name = "toolStripEditColumn";
      this.toolStripEditColumn.Size = new System.Drawing.Size(23, 22);
      this.toolStripEditColumn.Text = "Spalte bearbeiten";
      this.toolStripEditColumn.Click += new System.EventHandler(this.MenuEditEditColumn_Click);
      // 
      // toolStripMoveLineUp
      // 
      this.toolStripMoveLineUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripMoveLineUp.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMoveLineUp.Image")));
      this.toolStripMoveLineUp.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripMoveLineUp.Name = "toolStripMoveLineUp";
      this.toolStripMoveLineUp.Size = new System.Drawing.Size(23, 22);
      this.toolStripMoveLineUp.Text = "Zeile nach oben verschieben";
      this.toolStripMoveLineUp.Click += new System.EventHandler(this.MenuEditMoveUp_Click);
      // 
      // toolStripMoveLineDown
      // 
      this.toolStripMoveLineDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripMoveLineDown.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMoveLineDown.Image")));
      this.toolStripMoveLineDown.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripMoveLineDown.Name = "toolStripMoveLineDown";
      this.toolStripMoveLineDown.Size = new System.Drawing.Size(23, 22);
      this.toolStripMoveLineDown.Text = "Zeile nach unten verschieben";
      this.toolStripMoveLineDown.Click += new System.EventHandler(this.MenuEditMoveDown_Click);
      // 
      // toolStripMoveColumnLeft
      // 
      this.toolStripMoveColumnLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripMoveColumnLeft.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMoveColumnLeft.Image")));
      this.toolStripMoveColumnLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripMoveColumnLeft.Name = "toolStripMoveColumnLeft";
      this.toolStripMoveColumnLeft.Size = new System.Drawing.Size(23, 22);
      this.toolStripMoveColumnLeft.Text = "Spalte nach links verschieben";
      this.toolStripMoveColumnLeft.Click += new System.EventHandler(this.MenuEditMoveLeft_Click);
      // 
      // toolStripMoveColumnRight
      // 
      this.toolStripMoveColumnRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripMoveColumnRight.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMoveColumnRight.Image")));
      this.toolStripMoveColumnRight.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripMoveColumnRight.Name = "toolStripMoveColumnRight";
      this.toolStripMoveColumnRight.Size = new System.Drawing.Size(23, 22);
      this.toolStripMoveColumnRight.Text = "Spalte nach rechts verschieben";
      this.toolStripMoveColumnRight.Click += new System.EventHandler(this.MenuEditMoveRight_Click);
      // 
      // toolStripSeparator11
      // 
      this.toolStripSeparator11.Name = "toolStripSeparator11";
      this.toolStripSeparator11.Size = new System.Drawing.Size(6, 25);
      // 
      // toolStripGoOneUp
      // 
      this.toolStripGoOneUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripGoOneUp.Image = ((System.Drawing.Image)(resources.GetObject("toolStripGoOneUp.Image")));
      this.toolStripGoOneUp.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripGoOneUp.Name = "toolStripGoOneUp";
      this.toolStripGoOneUp.Size = new System.Drawing.Size(23, 22);
      this.toolStripGoOneUp.Text = "Oben Zeile nach oben";
      this.toolStripGoOneUp.Click += new System.EventHandler(this.MenuEditGotoPrevLine_Click);
      // 
      // toolStripGoOneDown
      // 
      this.toolStripGoOneDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripGoOneDown.Image = ((System.Drawing.Image)(resources.GetObject("toolStripGoOneDown.Image")));
      this.toolStripGoOneDown.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripGoOneDown.Name = "toolStripGoOneDown";
      this.toolStripGoOneDown.Size = new System.Drawing.Size(23, 22);
      this.toolStripGoOneDown.Text = "Oben Zeile nach unten";
      this.toolStripGoOneDown.Click += new System.EventHandler(this.MenuEditGotoNextLine_Click);
      // 
      // toolStripSeparator10
      // 
      this.toolStripSeparator10.Name = "toolStripSeparator10";
      this.toolStripSeparator10.Size = new System.Drawing.Size(6, 25);
      // 
      // toolStripCommentOnOff
      // 
      this.toolStripCommentOnOff.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripCommentOnOff.Image = ((System.Drawing.Image)(resources.GetObject("toolStripCommentOnOff.Image")));
      this.toolStripCommentOnOff.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripCommentOnOff.Name = "toolStripCommentOnOff";
      this.toolStripCommentOnOff.Size = new System.Drawing.Size(23, 22);
      this.toolStripCommentOnOff.Text = "Kommentarzeile ein/aus";
      this.toolStripCommentOnOff.Click += new System.EventHandler(this.MenuEditCommentOnOff_Click);
      // 
      // toolStripSeparator5
      // 
      this.toolStripSeparator5.Name = "toolStripSeparator5";
      this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
      // 
      // toolStripSearch
      // 
      this.toolStripSearch.MaxDropDownItems = 10;
      this.toolStripSearch.Name = "toolStripSearch";
      this.toolStripSearch.Size = new System.Drawing.Size(121, 25);
      this.toolStripSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.toolStripSearch_KeyPress);
      // 
      // toolStripSerachFirst
      // 
      this.toolStripSerachFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripSerachFirst.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSerachFirst.Image")));
      this.toolStripSerachFirst.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripSerachFirst.Name = "toolStripSerachFirst";
      this.toolStripSerachFirst.Size = new System.Drawing.Size(23, 22);
      this.toolStripSerachFirst.Text = "Suchen";
      this.toolStripSerachFirst.Click += new System.EventHandler(this.MenuSearchFirst_Click);
      // 
      // toolStripSearchNext
      // 
      this.toolStripSearchNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripSearchNext.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSearchNext.Image")));
      this.toolStripSearchNext.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripSearchNext.Name = "toolStripSearchNext";
      this.toolStripSearchNext.Size = new System.Drawing.Size(23, 22);
      this.toolStripSearchNext.Text = "Weitersuchen";
      this.toolStripSearchNext.Click += new System.EventHandler(this.MenuSearchNext_Click);
      // 
      // toolStripReplace
      // 
      this.toolStripReplace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripReplace.Image = ((System.Drawing.Image)(resources.GetObject("toolStripReplace.Image")));
      this.toolStripReplace.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripReplace.Name = "toolStripReplace";
      this.toolStripReplace.Size = new System.Drawing.Size(23, 22);
      this.toolStripReplace.Text = "Ersetzen";
      this.toolStripReplace.Click += new System.EventHandler(this.MenuSearchReplace_Click);
      // 
      // toolStripSeparator15
      // 
      this.toolStripSeparator15.Name = "toolStripSeparator15";
      this.toolStripSeparator15.Size = new System.Drawing.Size(6, 25);
      // 
      // toolStripOptSplittingAutoSize
      // 
      this.toolStripOptSplittingAutoSize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripOptSplittingAutoSize.Image = ((System.Drawing.Image)(resources.GetObject("toolStripOptSplittingAutoSize.Image")));
      this.toolStripOptSplittingAutoSize.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripOptSplittingAutoSize.Name = "toolStripOptSplittingAutoSize";
      this.toolStripOptSplittingAutoSize.Size = new System.Drawing.Size(23, 22);
      this.toolStripOptSplittingAutoSize.Text = "Größe automatisch";
      this.toolStripOptSplittingAutoSize.Click += new System.EventHandler(this.MenuOptSplittingAutomaticSize_Click);
      // 
      // toolStripOptSplittingShowData
      // 
      this.toolStripOptSplittingShowData.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripOptSplittingShowData.Image = ((System.Drawing.Image)(resources.GetObject("toolStripOptSplittingShowData.Image")));
      this.toolStripOptSplittingShowData.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripOptSplittingShowData.Name = "toolStripOptSplittingShowData";
      this.toolStripOptSplittingShowData.Size = new System.Drawing.Size(23, 22);
      this.toolStripOptSplittingShowData.Text = "Daten einblenden";
      this.toolStripOptSplittingShowData.Click += new System.EventHandler(this.MenuOptSplittingShowData_Click);
      // 
      // toolStripSeparator14
      // 
      this.toolStripSeparator14.Name = "toolStripSeparator14";
      this.toolStripSeparator14.Size = new System.Drawing.Size(6, 25);
      // 
      // toolStripOptZoomEdit
      // 
      this.toolStripOptZoomEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripOptZoomEdit.Image = global::CSVEditor.Properties.Resources.page_white_code;
      this.toolStripOptZoomEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripOptZoomEdit.Name = "toolStripOptZoomEdit";
      this.toolStripOptZoomEdit.Size = new System.Drawing.Size(23, 22);
      this.toolStripOptZoomEdit.Text = "toolStripOptZoomEdit";
      this.toolStripOptZoomEdit.Click += new System.EventHandler(this.MenueOpt_ZoomEditor_Click);
      // 
      // MenuOptFont
      // 
      this.MenuOptFont.Name = "MenuOptFont";
      this.MenuOptFont.Size = new System.Drawing.Size(277, 22);
      this.MenuOptFont.Text = "&Schriftart";
      this.MenuOptFont.Click += new System.EventHandler(this.MenuOptFont_Click);
      // 
      // LabelData
      // 
      this.LabelData.AutoSize = true;
      this.LabelData.Location = new System.Drawing.Point(12, 4);
      this.LabelData.Name = "LabelData";
      this.LabelData.Size = new System.Drawing.Size(36, 13);
      this.LabelData.TabIndex = 1;
      this.LabelData.Text = "Da&ten";
      // 
      // fontDialog1
      // 
      this.fontDialog1.Color = global::System.Drawing.SystemColors.ControlText;
      // 
      // dataGridData
      // 
      this.dataGridData.AllowUserToAddRows = false;
      this.dataGridData.AllowUserToDeleteRows = false;
      this.dataGridData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.dataGridData.Location = new System.Drawing.Point(16, 20);
      this.dataGridData.MultiSelect = false;
      this.dataGridData.Name = "dataGridData";
      this.dataGridData.RowHeadersWidth = 70;
      this.dataGridData.RowTemplate.Height = 24;
      this.dataGridData.Size = new System.Drawing.Size(892, 198);
      this.dataGridData.TabIndex = 2;
      this.dataGridData.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridData_CellEnter);
      this.dataGridData.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridData_CellValueChanged);
      this.dataGridData.Enter += new System.EventHandler(this.dataGrid_Enter);
      // 
      // dataGridLines
      // 
      this.dataGridLines.AllowUserToAddRows = false;
      this.dataGridLines.AllowUserToDeleteRows = false;
      this.dataGridLines.AllowUserToResizeRows = false;
      this.dataGridLines.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.dataGridLines.EnableHeadersVisualStyles = false;
      this.dataGridLines.Location = new System.Drawing.Point(16, 20);
      this.dataGridLines.Name = "dataGridLines";
      this.dataGridLines.RowHeadersWidth = 70;
      this.dataGridLines.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      this.dataGridLines.RowTemplate.DefaultCellStyle.NullValue = null;
      this.dataGridLines.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.dataGridLines.RowTemplate.Height = 24;
      this.dataGridLines.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this.dataGridLines.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
      this.dataGridLines.Size = new System.Drawing.Size(892, 152);
      this.dataGridLines.TabIndex = 2;
      this.dataGridLines.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridLines_CellBeginEdit);
      this.dataGridLines.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridLines_CellEnter);
      this.dataGridLines.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridLines_CellValueChanged);
      this.dataGridLines.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridLinesRow_Enter);
      this.dataGridLines.Enter += new System.EventHandler(this.dataGrid_Enter);
      this.dataGridLines.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.KeyPress_Event);
      this.dataGridLines.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.PreviewKeyDown_Event);
      // 
      // labelListBox
      // 
      this.labelListBox.AutoSize = true;
      this.labelListBox.Location = new System.Drawing.Point(13, 4);
      this.labelListBox.Name = "labelListBox";
      this.labelListBox.Size = new System.Drawing.Size(36, 13);
      this.labelListBox.TabIndex = 1;
      this.labelListBox.Text = "&Zeilen";
      // 
      // SplitContainer
      // 
      this.SplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.SplitContainer.Location = new System.Drawing.Point(0, 60);
      this.SplitContainer.Name = "SplitContainer";
      this.SplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // SplitContainer.Panel1
      // 
      this.SplitContainer.Panel1.Controls.Add(this.lineControlLines);
      this.SplitContainer.Panel1.Controls.Add(this.dataGridLines);
      this.SplitContainer.Panel1.Controls.Add(this.labelListBox);
      this.SplitContainer.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.No;
      // 
      // SplitContainer.Panel2
      // 
      this.SplitContainer.Panel2.AccessibleDescription = "";
      this.SplitContainer.Panel2.Controls.Add(this.lineControlData);
      this.SplitContainer.Panel2.Controls.Add(this.dataGridData);
      this.SplitContainer.Panel2.Controls.Add(this.LabelData);
      this.SplitContainer.Panel2.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.SplitContainer.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.SplitContainer.Size = new System.Drawing.Size(920, 400);
      this.SplitContainer.SplitterDistance = 175;
      this.SplitContainer.TabIndex = 7;
      this.SplitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplitContainer_SplitterMoved);
      // 
      // lineControlLines
      // 
      this.lineControlLines.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lineControlLines.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.lineControlLines.Enabled = false;
      this.lineControlLines.Location = new System.Drawing.Point(53, 9);
      this.lineControlLines.Margin = new System.Windows.Forms.Padding(0);
      this.lineControlLines.Name = "lineControlLines";
      this.lineControlLines.Size = new System.Drawing.Size(853, 10);
      this.lineControlLines.TabIndex = 3;
      // 
      // lineControlData
      // 
      this.lineControlData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lineControlData.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.lineControlData.Enabled = false;
      this.lineControlData.Location = new System.Drawing.Point(53, 6);
      this.lineControlData.Margin = new System.Windows.Forms.Padding(0);
      this.lineControlData.Name = "lineControlData";
      this.lineControlData.Size = new System.Drawing.Size(853, 11);
      this.lineControlData.TabIndex = 3;
      // 
      // toolStripSeparator16
      // 
      this.toolStripSeparator16.Name = "toolStripSeparator16";
      this.toolStripSeparator16.Size = new System.Drawing.Size(299, 6);
      // 
      // MenuEditRedo
      // 
      this.MenuEditRedo.Name = "MenuEditRedo";
      this.MenuEditRedo.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Z | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.Control)));
      this.MenuEditRedo.Size = new System.Drawing.Size(302, 22);
      this.MenuEditRedo.Text = "&Wiederholen";
      this.MenuEditRedo.Visible = false;
      // 
      // MenuEdit
      // 
      this.MenuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuEditUndo,
            this.MenuEditCut,
            this.MenuEditCopy,
            this.MenuEditInsert,
            this.MenuEditRedo,
            this.toolStripSeparator16,
            this.MenuEditNewLine,
            this.MenuEditInsertLine,
            this.MenuEditDeleteLine,
            this.toolStripSeparator9,
            this.MenuEditNewColumn,
            this.MenuEditInsertColumn,
            this.MenuEditDeleteColumn,
            this.MenuEditEditColumn,
            this.toolStripSeparator8,
            this.MenuEditCommentOnOff,
            this.MenuEditCommentAdapt,
            this.toolStripSeparator1,
            this.MenuEditGoto,
            this.MenuEditMove,
            this.MenuEditSwap});
      this.MenuEdit.Name = "MenuEdit";
      this.MenuEdit.Size = new System.Drawing.Size(75, 20);
      this.MenuEdit.Text = "&Bearbeiten";
      // 
      // MenuEditUndo
      // 
      this.MenuEditUndo.Image = global::CSVEditor.Properties.Resources.arrow_rotate_anticlockwise;
      this.MenuEditUndo.Name = "MenuEditUndo";
      this.MenuEditUndo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Z | System.Windows.Forms.Keys.Control)));
      this.MenuEditUndo.Size = new System.Drawing.Size(302, 22);
      this.MenuEditUndo.Text = "&Rückgängig";
      this.MenuEditUndo.Click += new System.EventHandler(this.MenuEditUndo_Click);
      // 
      // MenuEditCut
      // 
      this.MenuEditCut.Image = global::CSVEditor.Properties.Resources.cut;
      this.MenuEditCut.Name = "MenuEditCut";
      this.MenuEditCut.ShortcutKeyDisplayString = "Strg+X";
      this.MenuEditCut.Size = new System.Drawing.Size(302, 22);
      this.MenuEditCut.Text = "&Ausschneiden";
      this.MenuEditCut.Click += new System.EventHandler(this.MenuEditCut_Click);
      // 
      // MenuEditCopy
      // 
      this.MenuEditCopy.Image = global::CSVEditor.Properties.Resources.page_copy;
      this.MenuEditCopy.Name = "MenuEditCopy";
      this.MenuEditCopy.ShortcutKeyDisplayString = "Strg+C";
      this.MenuEditCopy.Size = new System.Drawing.Size(302, 22);
      this.MenuEditCopy.Text = "&Kopieren";
      this.MenuEditCopy.Click += new System.EventHandler(this.MenuEditCopy_Click);
      // 
      // MenuEditInsert
      // 
      this.MenuEditInsert.Image = global::CSVEditor.Properties.Resources.page_paste;
      this.MenuEditInsert.Name = "MenuEditInsert";
      this.MenuEditInsert.ShortcutKeyDisplayString = "Strg+V";
      this.MenuEditInsert.Size = new System.Drawing.Size(302, 22);
      this.MenuEditInsert.Text = "&Einfügen";
      this.MenuEditInsert.Click += new System.EventHandler(this.MenuEditInsert_Click);
      // 
      // MenuEditNewLine
      // 
      this.MenuEditNewLine.Image = ((System.Drawing.Image)(resources.GetObject("MenuEditNewLine.Image")));
      this.MenuEditNewLine.Name = "MenuEditNewLine";
      this.MenuEditNewLine.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.N | System.Windows.Forms.Keys.Control)));
      this.MenuEditNewLine.Size = new System.Drawing.Size(302, 22);
      this.MenuEditNewLine.Text = "Zeile &neu";
      this.MenuEditNewLine.Click += new System.EventHandler(this.MenuEditNewLine_Click);
      // 
      // MenuEditInsertLine
      // 
      this.MenuEditInsertLine.Image = ((System.Drawing.Image)(resources.GetObject("MenuEditInsertLine.Image")));
      this.MenuEditInsertLine.Name = "MenuEditInsertLine";
      this.MenuEditInsertLine.ShortcutKeys = ((System.Windows.Forms.Keys)(((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Back) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
      this.MenuEditInsertLine.Size = new System.Drawing.Size(302, 22);
      this.MenuEditInsertLine.Text = "&Zeile einfügen";
      this.MenuEditInsertLine.Click += new System.EventHandler(this.MenuEditInsertLine_Click);
      // 
      // MenuEditDeleteLine
      // 
      this.MenuEditDeleteLine.Image = ((System.Drawing.Image)(resources.GetObject("MenuEditDeleteLine.Image")));
      this.MenuEditDeleteLine.Name = "MenuEditDeleteLine";
      this.MenuEditDeleteLine.ShortcutKeys = ((System.Windows.Forms.Keys)(((((System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Back) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
      this.MenuEditDeleteLine.Size = new System.Drawing.Size(302, 22);
      this.MenuEditDeleteLine.Text = "Zeile &löschen";
      this.MenuEditDeleteLine.Click += new System.EventHandler(this.MenuEditDeleteLine_Click);
      // 
      // toolStripSeparator9
      // 
      this.toolStripSeparator9.Name = "toolStripSeparator9";
      this.toolStripSeparator9.Size = new System.Drawing.Size(299, 6);
      // 
      // MenuEditNewColumn
      // 
      this.MenuEditNewColumn.Image = global::CSVEditor.Properties.Resources.table_column_add;
      this.MenuEditNewColumn.Name = "MenuEditNewColumn";
      this.MenuEditNewColumn.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.N)));
      this.MenuEditNewColumn.Size = new System.Drawing.Size(302, 22);
      this.MenuEditNewColumn.Text = "Spalte neu";
      this.MenuEditNewColumn.Click += new System.EventHandler(this.MenuEditNewColumn_Click);
      // 
      // MenuEditInsertColumn
      // 
      this.MenuEditInsertColumn.Image = ((System.Drawing.Image)(resources.GetObject("MenuEditInsertColumn.Image")));
      this.MenuEditInsertColumn.Name = "MenuEditInsertColumn";
      this.MenuEditInsertColumn.ShortcutKeys = ((System.Windows.Forms.Keys)((((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Back) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control) 
            | System.Windows.Forms.Keys.Shift)));
      this.MenuEditInsertColumn.Size = new System.Drawing.Size(302, 22);
      this.MenuEditInsertColumn.Text = "Spalte einfügen";
      this.MenuEditInsertColumn.Click += new System.EventHandler(this.MenuEditInsertColumn_Click);
      // 
      // MenuEditDeleteColumn
      // 
      this.MenuEditDeleteColumn.Image = global::CSVEditor.Properties.Resources.table_column_delete;
      this.MenuEditDeleteColumn.Name = "MenuEditDeleteColumn";
      this.MenuEditDeleteColumn.ShortcutKeys = ((System.Windows.Forms.Keys)((((((System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Back) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control) 
            | System.Windows.Forms.Keys.Shift)));
      this.MenuEditDeleteColumn.Size = new System.Drawing.Size(302, 22);
      this.MenuEditDeleteColumn.Text = "Spalte löschen";
      this.MenuEditDeleteColumn.Click += new System.EventHandler(this.MenuEditDeleteColumn_Click);
      // 
      // MenuEditEditColumn
      // 
      this.MenuEditEditColumn.Image = global::CSVEditor.Properties.Resources.arrow_refresh;
      this.MenuEditEditColumn.Name = "MenuEditEditColumn";
      this.MenuEditEditColumn.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.B)));
      this.MenuEditEditColumn.Size = new System.Drawing.Size(302, 22);
      this.MenuEditEditColumn.Text = "Spalte bearbeiten";
      this.MenuEditEditColumn.Click += new System.EventHandler(this.MenuEditEditColumn_Click);
      // 
      // toolStripSeparator8
      // 
      this.toolStripSeparator8.Name = "toolStripSeparator8";
      this.toolStripSeparator8.Size = new System.Drawing.Size(299, 6);
      // 
      // MenuEditCommentOnOff
      // 
      this.MenuEditCommentOnOff.Image = ((System.Drawing.Image)(resources.GetObject("MenuEditCommentOnOff.Image")));
      this.MenuEditCommentOnOff.Name = "MenuEditCommentOnOff";
      this.MenuEditCommentOnOff.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.K | System.Windows.Forms.Keys.Control)));
      this.MenuEditCommentOnOff.Size = new System.Drawing.Size(302, 22);
      this.MenuEditCommentOnOff.Text = "Kommentar ein / &aus";
      this.MenuEditCommentOnOff.Click += new System.EventHandler(this.MenuEditCommentOnOff_Click);
      // 
      // MenuEditCommentAdapt
      // 
      this.MenuEditCommentAdapt.Image = global::CSVEditor.Properties.Resources.comments;
      this.MenuEditCommentAdapt.Name = "MenuEditCommentAdapt";
      this.MenuEditCommentAdapt.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt) 
            | System.Windows.Forms.Keys.K)));
      this.MenuEditCommentAdapt.Size = new System.Drawing.Size(302, 22);
      this.MenuEditCommentAdapt.Text = "Kommentar angleichen";
      this.MenuEditCommentAdapt.Click += new System.EventHandler(this.MenuEditCommentAdapt_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(299, 6);
      // 
      // MenuEditGoto
      // 
      this.MenuEditGoto.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuEditGotoTableStart,
            this.MenuEditGotoTableEnd,
            this.toolStripSeparator3,
            this.MenuEditGotoOneUp,
            this.MenuEditGoOneDown});
      this.MenuEditGoto.Name = "MenuEditGoto";
      this.MenuEditGoto.Size = new System.Drawing.Size(302, 22);
      this.MenuEditGoto.Text = "&Gehe zu";
      // 
      // MenuEditGotoTableStart
      // 
      this.MenuEditGotoTableStart.Name = "MenuEditGotoTableStart";
      this.MenuEditGotoTableStart.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.MButton | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
      this.MenuEditGotoTableStart.Size = new System.Drawing.Size(261, 22);
      this.MenuEditGotoTableStart.Text = "Tabellen&anfang";
      this.MenuEditGotoTableStart.Click += new System.EventHandler(this.MenuEditGotoTableStart_Click);
      // 
      // MenuEditGotoTableEnd
      // 
      this.MenuEditGotoTableEnd.Name = "MenuEditGotoTableEnd";
      this.MenuEditGotoTableEnd.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.RButton) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
      this.MenuEditGotoTableEnd.Size = new System.Drawing.Size(261, 22);
      this.MenuEditGotoTableEnd.Text = "Tabellen&ende";
      this.MenuEditGotoTableEnd.Click += new System.EventHandler(this.MenuEditGotoTableEnd_Click);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new System.Drawing.Size(258, 6);
      // 
      // MenuEditGotoOneUp
      // 
      this.MenuEditGotoOneUp.Image = ((System.Drawing.Image)(resources.GetObject("MenuEditGotoOneUp.Image")));
      this.MenuEditGotoOneUp.Name = "MenuEditGotoOneUp";
      this.MenuEditGotoOneUp.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
      this.MenuEditGotoOneUp.Size = new System.Drawing.Size(261, 22);
      this.MenuEditGotoOneUp.Text = "Oben Zeile nach &oben";
      this.MenuEditGotoOneUp.Click += new System.EventHandler(this.MenuEditGotoPrevLine_Click);
      // 
      // MenuEditGoOneDown
      // 
      this.MenuEditGoOneDown.Image = ((System.Drawing.Image)(resources.GetObject("MenuEditGoOneDown.Image")));
      this.MenuEditGoOneDown.Name = "MenuEditGoOneDown";
      this.MenuEditGoOneDown.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Back | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
      this.MenuEditGoOneDown.Size = new System.Drawing.Size(261, 22);
      this.MenuEditGoOneDown.Text = "Oben Zeile nach &unten";
      this.MenuEditGoOneDown.Click += new System.EventHandler(this.MenuEditGotoNextLine_Click);
      // 
      // MenuEditMove
      // 
      this.MenuEditMove.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuEditMoveLineUp,
            this.MenuEditMoveLineDown,
            this.MenuEditMoveColumnLeft,
            this.MenuEditMoveColumnRight});
      this.MenuEditMove.Name = "MenuEditMove";
      this.MenuEditMove.Size = new System.Drawing.Size(302, 22);
      this.MenuEditMove.Text = "&Verschieben";
      // 
      // MenuEditMoveLineUp
      // 
      this.MenuEditMoveLineUp.Image = ((System.Drawing.Image)(resources.GetObject("MenuEditMoveLineUp.Image")));
      this.MenuEditMoveLineUp.Name = "MenuEditMoveLineUp";
      this.MenuEditMoveLineUp.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Alt)));
      this.MenuEditMoveLineUp.Size = new System.Drawing.Size(294, 22);
      this.MenuEditMoveLineUp.Text = "Zeile nach &oben verschieben";
      this.MenuEditMoveLineUp.Click += new System.EventHandler(this.MenuEditMoveUp_Click);
      // 
      // MenuEditMoveLineDown
      // 
      this.MenuEditMoveLineDown.Image = ((System.Drawing.Image)(resources.GetObject("MenuEditMoveLineDown.Image")));
      this.MenuEditMoveLineDown.Name = "MenuEditMoveLineDown";
      this.MenuEditMoveLineDown.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Back | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Alt)));
      this.MenuEditMoveLineDown.Size = new System.Drawing.Size(294, 22);
      this.MenuEditMoveLineDown.Text = "Zeile nach &unten verschieben";
      this.MenuEditMoveLineDown.Click += new System.EventHandler(this.MenuEditMoveDown_Click);
      // 
      // MenuEditMoveColumnLeft
      // 
      this.MenuEditMoveColumnLeft.Image = ((System.Drawing.Image)(resources.GetObject("MenuEditMoveColumnLeft.Image")));
      this.MenuEditMoveColumnLeft.Name = "MenuEditMoveColumnLeft";
      this.MenuEditMoveColumnLeft.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Alt)));
      this.MenuEditMoveColumnLeft.Size = new System.Drawing.Size(294, 22);
      this.MenuEditMoveColumnLeft.Text = "Spalte nach links verschieben";
      this.MenuEditMoveColumnLeft.Click += new System.EventHandler(this.MenuEditMoveLeft_Click);
      // 
      // MenuEditMoveColumnRight
      // 
      this.MenuEditMoveColumnRight.Image = ((System.Drawing.Image)(resources.GetObject("MenuEditMoveColumnRight.Image")));
      this.MenuEditMoveColumnRight.Name = "MenuEditMoveColumnRight";
      this.MenuEditMoveColumnRight.ShortcutKeys = ((System.Windows.Forms.Keys)(((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.RButton) 
            | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Alt)));
      this.MenuEditMoveColumnRight.Size = new System.Drawing.Size(294, 22);
      this.MenuEditMoveColumnRight.Text = "Spalte nach rechts verschieben";
      this.MenuEditMoveColumnRight.Click += new System.EventHandler(this.MenuEditMoveRight_Click);
      // 
      // MenuEditSwap
      // 
      this.MenuEditSwap.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuEditSwapRows,
            this.MenuEditSwapColumns});
      this.MenuEditSwap.Name = "MenuEditSwap";
      this.MenuEditSwap.Size = new System.Drawing.Size(302, 22);
      this.MenuEditSwap.Text = "&Tauschen";
      // 
      // MenuEditSwapRows
      // 
      this.MenuEditSwapRows.Image = global::CSVEditor.Properties.Resources.table_rows;
      this.MenuEditSwapRows.Name = "MenuEditSwapRows";
      this.MenuEditSwapRows.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.T | System.Windows.Forms.Keys.Control)));
      this.MenuEditSwapRows.Size = new System.Drawing.Size(268, 22);
      this.MenuEditSwapRows.Text = "Zeilenweise";
      this.MenuEditSwapRows.Click += new System.EventHandler(this.MenuEditSwapRows_Click);
      // 
      // MenuEditSwapColumns
      // 
      this.MenuEditSwapColumns.Image = global::CSVEditor.Properties.Resources.table_columns;
      this.MenuEditSwapColumns.Name = "MenuEditSwapColumns";
      this.MenuEditSwapColumns.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.T)));
      this.MenuEditSwapColumns.Size = new System.Drawing.Size(268, 22);
      this.MenuEditSwapColumns.Text = "Spaltenweise";
      this.MenuEditSwapColumns.Click += new System.EventHandler(this.MenuEditSwapColumns_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size(279, 6);
      // 
      // toolStripSeparator7
      // 
      this.toolStripSeparator7.Name = "toolStripSeparator7";
      this.toolStripSeparator7.Size = new System.Drawing.Size(279, 6);
      // 
      // toolStripSeparator13
      // 
      this.toolStripSeparator13.Name = "toolStripSeparator13";
      this.toolStripSeparator13.Size = new System.Drawing.Size(279, 6);
      // 
      // MenuFile
      // 
      this.MenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFileNew,
            this.MenuFileReopen,
            this.MenuFileOpen,
            this.MenuFileOpenAs,
            this.MenuFileSave,
            this.MenuFileSaveAs,
            this.toolStripSeparator13,
            this.MenuFileLastUsed,
            this.toolStripSeparator7,
            this.MenuFilePrint,
            this.MenuFileExport,
            this.toolStripSeparator2,
            this.MenuFileExit});
      this.MenuFile.Name = "MenuFile";
      this.MenuFile.Size = new System.Drawing.Size(46, 20);
      this.MenuFile.Text = "&Datei";
      // 
      // MenuFileNew
      // 
      this.MenuFileNew.Image = ((System.Drawing.Image)(resources.GetObject("MenuFileNew.Image")));
      this.MenuFileNew.Name = "MenuFileNew";
      this.MenuFileNew.Size = new System.Drawing.Size(282, 22);
      this.MenuFileNew.Text = "&Neu";
      this.MenuFileNew.Click += new System.EventHandler(this.MenuFileNew_Click);
      // 
      // MenuFileReopen
      // 
      this.MenuFileReopen.Image = ((System.Drawing.Image)(resources.GetObject("MenuFileReopen.Image")));
      this.MenuFileReopen.Name = "MenuFileReopen";
      this.MenuFileReopen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.R | System.Windows.Forms.Keys.Control)));
      this.MenuFileReopen.Size = new System.Drawing.Size(282, 22);
      this.MenuFileReopen.Text = "Neu ein&lesen";
      this.MenuFileReopen.Click += new System.EventHandler(this.MenuFileReopen_Click);
      // 
      // MenuFileOpen
      // 
      this.MenuFileOpen.Image = ((System.Drawing.Image)(resources.GetObject("MenuFileOpen.Image")));
      this.MenuFileOpen.Name = "MenuFileOpen";
      this.MenuFileOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control)));
      this.MenuFileOpen.Size = new System.Drawing.Size(282, 22);
      this.MenuFileOpen.Text = "&Öffnen";
      this.MenuFileOpen.Click += new System.EventHandler(this.MenuFileOpen_Click);
      // 
      // MenuFileOpenAs
      // 
      this.MenuFileOpenAs.Image = ((System.Drawing.Image)(resources.GetObject("MenuFileOpenAs.Image")));
      this.MenuFileOpenAs.Name = "MenuFileOpenAs";
      this.MenuFileOpenAs.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control) 
            | System.Windows.Forms.Keys.Shift)));
      this.MenuFileOpenAs.Size = new System.Drawing.Size(282, 22);
      this.MenuFileOpenAs.Text = "Öffnen &als";
      this.MenuFileOpenAs.Click += new System.EventHandler(this.MenuFileOpenAs_Click);
      // 
      // MenuFileSave
      // 
      this.MenuFileSave.Image = ((System.Drawing.Image)(resources.GetObject("MenuFileSave.Image")));
      this.MenuFileSave.Name = "MenuFileSave";
      this.MenuFileSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control)));
      this.MenuFileSave.Size = new System.Drawing.Size(282, 22);
      this.MenuFileSave.Text = "&Speichern";
      this.MenuFileSave.Click += new System.EventHandler(this.MenuFileSave_Click);
      // 
      // MenuFileSaveAs
      // 
      this.MenuFileSaveAs.Image = ((System.Drawing.Image)(resources.GetObject("MenuFileSaveAs.Image")));
      this.MenuFileSaveAs.Name = "MenuFileSaveAs";
      this.MenuFileSaveAs.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control) 
            | System.Windows.Forms.Keys.Shift)));
      this.MenuFileSaveAs.Size = new System.Drawing.Size(282, 22);
      this.MenuFileSaveAs.Text = "Speichern &unter";
      this.MenuFileSaveAs.Click += new System.EventHandler(this.MenuFileSaveAs_Click);
      // 
      // MenuFileLastUsed
      // 
      this.MenuFileLastUsed.Image = ((System.Drawing.Image)(resources.GetObject("MenuFileLastUsed.Image")));
      this.MenuFileLastUsed.Name = "MenuFileLastUsed";
      this.MenuFileLastUsed.Size = new System.Drawing.Size(282, 22);
      this.MenuFileLastUsed.Text = "&Verlauf";
      this.MenuFileLastUsed.DropDownOpened += new System.EventHandler(this.MenuFileUsed_Click);
      // 
      // MenuFilePrint
      // 
      this.MenuFilePrint.Image = ((System.Drawing.Image)(resources.GetObject("MenuFilePrint.Image")));
      this.MenuFilePrint.Name = "MenuFilePrint";
      this.MenuFilePrint.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.P | System.Windows.Forms.Keys.Control)));
      this.MenuFilePrint.Size = new System.Drawing.Size(282, 22);
      this.MenuFilePrint.Text = "&Drucken";
      this.MenuFilePrint.Click += new System.EventHandler(this.MenuFilePrint_Click);
      // 
      // MenuFileExport
      // 
      this.MenuFileExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFileExportVcf,
            this.MenuFileExportXml,
            this.MenuFileExportCSV,
            this.MenueFileExportDBase});
      this.MenuFileExport.Image = ((System.Drawing.Image)(resources.GetObject("MenuFileExport.Image")));
      this.MenuFileExport.Name = "MenuFileExport";
      this.MenuFileExport.Size = new System.Drawing.Size(282, 22);
      this.MenuFileExport.Text = "E&xport";
      // 
      // MenuFileExportVcf
      // 
      this.MenuFileExportVcf.Image = ((System.Drawing.Image)(resources.GetObject("MenuFileExportVcf.Image")));
      this.MenuFileExportVcf.Name = "MenuFileExportVcf";
      this.MenuFileExportVcf.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Alt)));
      this.MenuFileExportVcf.Size = new System.Drawing.Size(190, 22);
      this.MenuFileExportVcf.Text = "&vCard (*.vcf)";
      this.MenuFileExportVcf.Click += new System.EventHandler(this.MenuFileExportVCard_Click);
      // 
      // MenuFileExportXml
      // 
      this.MenuFileExportXml.Image = global::CSVEditor.Properties.Resources.tag;
      this.MenuFileExportXml.Name = "MenuFileExportXml";
      this.MenuFileExportXml.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.M | System.Windows.Forms.Keys.Alt)));
      this.MenuFileExportXml.Size = new System.Drawing.Size(190, 22);
      this.MenuFileExportXml.Text = "&XML (*.xml)";
      this.MenuFileExportXml.Click += new System.EventHandler(this.MenueFileExportXML);
      // 
      // MenuFileExportCSV
      // 
      this.MenuFileExportCSV.Image = global::CSVEditor.Properties.Resources.csveditor;
      this.MenuFileExportCSV.Name = "MenuFileExportCSV";
      this.MenuFileExportCSV.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Alt)));
      this.MenuFileExportCSV.Size = new System.Drawing.Size(190, 22);
      this.MenuFileExportCSV.Text = "&CSV (*.csv;*txt)";
      this.MenuFileExportCSV.Click += new System.EventHandler(this.MenuFileExportCSV_Click);
      // 
      // MenueFileExportDBase
      // 
      this.MenueFileExportDBase.Image = global::CSVEditor.Properties.Resources.database_table;
      this.MenueFileExportDBase.Name = "MenueFileExportDBase";
      this.MenueFileExportDBase.ShortcutKeys = ((System.Windows.Forms.Keys)(((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.RButton) 
            | System.Windows.Forms.Keys.ShiftKey) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Alt)));
      this.MenueFileExportDBase.Size = new System.Drawing.Size(190, 22);
      this.MenueFileExportDBase.Text = "dBase III (*dbf)";
      this.MenueFileExportDBase.Click += new System.EventHandler(this.MenueFileExportDBase_Click);
      // 
      // MenuFileExit
      // 
      this.MenuFileExit.Image = ((System.Drawing.Image)(resources.GetObject("MenuFileExit.Image")));
      this.MenuFileExit.Name = "MenuFileExit";
      this.MenuFileExit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
      this.MenuFileExit.Size = new System.Drawing.Size(282, 22);
      this.MenuFileExit.Text = "&Beenden";
      this.MenuFileExit.Click += new System.EventHandler(this.MenuFileExit_Click);
      // 
      // MenuStrip
      // 
      this.MenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFile,
            this.MenuEdit,
            this.MenuSearch,
            this.MenueAction,
            this.MenuOptions});
      this.MenuStrip.Location = new System.Drawing.Point(0, 0);
      this.MenuStrip.Name = "MenuStrip";
      this.MenuStrip.Size = new System.Drawing.Size(920, 24);
      this.MenuStrip.TabIndex = 4;
      this.MenuStrip.Text = "MenuStrip";
      // 
      // MenuSearch
      // 
      this.MenuSearch.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuSearchSearch,
            this.MenuSearchNext,
            this.MenuSearchFirst,
            this.toolStripSeparator17,
            this.MenuSearchReplace,
            this.toolStripSeparator18});
      this.MenuSearch.Name = "MenuSearch";
      this.MenuSearch.Size = new System.Drawing.Size(58, 20);
      this.MenuSearch.Text = "&Suchen";
      // 
      // MenuSearchSearch
      // 
      this.MenuSearchSearch.Image = ((System.Drawing.Image)(resources.GetObject("MenuSearchSearch.Image")));
      this.MenuSearchSearch.Name = "MenuSearchSearch";
      this.MenuSearchSearch.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F | System.Windows.Forms.Keys.Control)));
      this.MenuSearchSearch.Size = new System.Drawing.Size(187, 22);
      this.MenuSearchSearch.Text = "&Suchen";
      this.MenuSearchSearch.Click += new System.EventHandler(this.MenuSearchSearch_Click);
      // 
      // MenuSearchNext
      // 
      this.MenuSearchNext.Image = ((System.Drawing.Image)(resources.GetObject("MenuSearchNext.Image")));
      this.MenuSearchNext.Name = "MenuSearchNext";
      this.MenuSearchNext.ShortcutKeys = System.Windows.Forms.Keys.F3;
      this.MenuSearchNext.Size = new System.Drawing.Size(187, 22);
      this.MenuSearchNext.Text = "&Weitersuchen";
      this.MenuSearchNext.Click += new System.EventHandler(this.MenuSearchNext_Click);
      // 
      // MenuSearchFirst
      // 
      this.MenuSearchFirst.Name = "MenuSearchFirst";
      this.MenuSearchFirst.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F3 | System.Windows.Forms.Keys.Control)));
      this.MenuSearchFirst.Size = new System.Drawing.Size(187, 22);
      this.MenuSearchFirst.Text = "Suche &Erstes";
      this.MenuSearchFirst.Click += new System.EventHandler(this.MenuSearchFirst_Click);
      // 
      // toolStripSeparator17
      // 
      this.toolStripSeparator17.Name = "toolStripSeparator17";
      this.toolStripSeparator17.Size = new System.Drawing.Size(184, 6);
      // 
      // MenuSearchReplace
      // 
      this.MenuSearchReplace.Image = ((System.Drawing.Image)(resources.GetObject("MenuSearchReplace.Image")));
      this.MenuSearchReplace.Name = "MenuSearchReplace";
      this.MenuSearchReplace.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.H | System.Windows.Forms.Keys.Control)));
      this.MenuSearchReplace.Size = new System.Drawing.Size(187, 22);
      this.MenuSearchReplace.Text = "E&rsetzen";
      this.MenuSearchReplace.Click += new System.EventHandler(this.MenuSearchReplace_Click);
      // 
      // toolStripSeparator18
      // 
      this.toolStripSeparator18.Name = "toolStripSeparator18";
      this.toolStripSeparator18.Size = new System.Drawing.Size(184, 6);
      // 
      // MenueAction
      // 
      this.MenueAction.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenueActionSort,
            this.MenueActionMark,
            this.toolStripSeparator19,
            this.MenueActionRemove,
            this.toolStripSeparator20,
            this.MenueActionInvert,
            this.MenueActionRelease});
      this.MenueAction.Name = "MenueAction";
      this.MenueAction.Size = new System.Drawing.Size(67, 20);
      this.MenueAction.Text = "&Aktionen";
      // 
      // MenueActionSort
      // 
      this.MenueActionSort.Image = global::CSVEditor.Properties.Resources.table_sort;
      this.MenueActionSort.Name = "MenueActionSort";
      this.MenueActionSort.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.T | System.Windows.Forms.Keys.Control) 
            | System.Windows.Forms.Keys.Alt)));
      this.MenueActionSort.Size = new System.Drawing.Size(324, 22);
      this.MenueActionSort.Text = "&Sortieren";
      this.MenueActionSort.Click += new System.EventHandler(this.MenueActionSort_Click);
      // 
      // MenueActionMark
      // 
      this.MenueActionMark.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenueActionMarkTwins,
            this.MenueActionMarkContent,
            this.MenueActionMarkCurrentLine,
            this.MenueActionMarkAdapt});
      this.MenueActionMark.Image = global::CSVEditor.Properties.Resources.table_lightning;
      this.MenueActionMark.Name = "MenueActionMark";
      this.MenueActionMark.Size = new System.Drawing.Size(324, 22);
      this.MenueActionMark.Text = "&Markieren";
      // 
      // MenueActionMarkTwins
      // 
      this.MenueActionMarkTwins.Image = global::CSVEditor.Properties.Resources.table_relationship;
      this.MenueActionMarkTwins.Name = "MenueActionMarkTwins";
      this.MenueActionMarkTwins.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.D | System.Windows.Forms.Keys.Control)));
      this.MenueActionMarkTwins.Size = new System.Drawing.Size(224, 22);
      this.MenueActionMarkTwins.Text = "&Doppelte Zeilen";
      this.MenueActionMarkTwins.Click += new System.EventHandler(this.MenuActionMarkTwins_Click);
      // 
      // MenueActionMarkContent
      // 
      this.MenueActionMarkContent.Image = global::CSVEditor.Properties.Resources.table_edit;
      this.MenueActionMarkContent.Name = "MenueActionMarkContent";
      this.MenueActionMarkContent.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.G | System.Windows.Forms.Keys.Control)));
      this.MenueActionMarkContent.Size = new System.Drawing.Size(224, 22);
      this.MenueActionMarkContent.Text = "Gleichen &Inhalt";
      this.MenueActionMarkContent.Click += new System.EventHandler(this.MenuActionMarkContent_Click);
      // 
      // MenueActionMarkCurrentLine
      // 
      this.MenueActionMarkCurrentLine.Image = global::CSVEditor.Properties.Resources.tag_toggle;
      this.MenueActionMarkCurrentLine.Name = "MenueActionMarkCurrentLine";
      this.MenueActionMarkCurrentLine.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Space)));
      this.MenueActionMarkCurrentLine.Size = new System.Drawing.Size(224, 22);
      this.MenueActionMarkCurrentLine.Text = "Aktuelle Zeile";
      this.MenueActionMarkCurrentLine.Click += new System.EventHandler(this.MenueActionMarkToggleCurrentLine_Click);
      // 
      // MenueActionMarkAdapt
      // 
      this.MenueActionMarkAdapt.Image = global::CSVEditor.Properties.Resources.tag;
      this.MenueActionMarkAdapt.Name = "MenueActionMarkAdapt";
      this.MenueActionMarkAdapt.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt) 
            | System.Windows.Forms.Keys.Space)));
      this.MenueActionMarkAdapt.Size = new System.Drawing.Size(224, 22);
      this.MenueActionMarkAdapt.Text = "Angleichen";
      this.MenueActionMarkAdapt.Click += new System.EventHandler(this.MenueActionMarkAdapt_Click);
      // 
      // toolStripSeparator19
      // 
      this.toolStripSeparator19.Name = "toolStripSeparator19";
      this.toolStripSeparator19.Size = new System.Drawing.Size(321, 6);
      // 
      // MenueActionRemove
      // 
      this.MenueActionRemove.Image = global::CSVEditor.Properties.Resources.table_row_delete;
      this.MenueActionRemove.Name = "MenueActionRemove";
      this.MenueActionRemove.Size = new System.Drawing.Size(324, 22);
      this.MenueActionRemove.Text = "Markierte &löschen";
      this.MenueActionRemove.Click += new System.EventHandler(this.MenueActionRemove_Click);
      // 
      // toolStripSeparator20
      // 
      this.toolStripSeparator20.Name = "toolStripSeparator20";
      this.toolStripSeparator20.Size = new System.Drawing.Size(321, 6);
      // 
      // MenueActionInvert
      // 
      this.MenueActionInvert.Image = global::CSVEditor.Properties.Resources.tag;
      this.MenueActionInvert.Name = "MenueActionInvert";
      this.MenueActionInvert.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.I | System.Windows.Forms.Keys.Control)));
      this.MenueActionInvert.Size = new System.Drawing.Size(324, 22);
      this.MenueActionInvert.Text = "Markierungen &invertieren";
      this.MenueActionInvert.Click += new System.EventHandler(this.MenueActionInvert_Click);
      // 
      // MenueActionRelease
      // 
      this.MenueActionRelease.Image = global::CSVEditor.Properties.Resources.tag_clear;
      this.MenueActionRelease.Name = "MenueActionRelease";
      this.MenueActionRelease.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.I | System.Windows.Forms.Keys.Control) 
            | System.Windows.Forms.Keys.Shift)));
      this.MenueActionRelease.Size = new System.Drawing.Size(324, 22);
      this.MenueActionRelease.Text = "Markierungen &entfernen";
      this.MenueActionRelease.Click += new System.EventHandler(this.MenueActionRelease_Click);
      // 
      // MenuOptions
      // 
      this.MenuOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuOptSplitting,
            this.MenueOpt_ZoomEditor,
            this.MenuOptFont,
            this.MenuOptRegisterCSV});
      this.MenuOptions.Name = "MenuOptions";
      this.MenuOptions.Size = new System.Drawing.Size(69, 20);
      this.MenuOptions.Text = "&Optionen";
      // 
      // MenuOptSplitting
      // 
      this.MenuOptSplitting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuOptSplittingAutomaticSize,
            this.MenuOptSplittingShowData});
      this.MenuOptSplitting.Name = "MenuOptSplitting";
      this.MenuOptSplitting.Size = new System.Drawing.Size(277, 22);
      this.MenuOptSplitting.Text = "&Teilung Bildschirm";
      // 
      // MenuOptSplittingAutomaticSize
      // 
      this.MenuOptSplittingAutomaticSize.Checked = true;
      this.MenuOptSplittingAutomaticSize.CheckState = System.Windows.Forms.CheckState.Checked;
      this.MenuOptSplittingAutomaticSize.Image = ((System.Drawing.Image)(resources.GetObject("MenuOptSplittingAutomaticSize.Image")));
      this.MenuOptSplittingAutomaticSize.Name = "MenuOptSplittingAutomaticSize";
      this.MenuOptSplittingAutomaticSize.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt) 
            | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.G)));
      this.MenuOptSplittingAutomaticSize.Size = new System.Drawing.Size(325, 22);
      this.MenuOptSplittingAutomaticSize.Text = "&Größe automatisch";
      this.MenuOptSplittingAutomaticSize.Click += new System.EventHandler(this.MenuOptSplittingAutomaticSize_Click);
      // 
      // MenuOptSplittingShowData
      // 
      this.MenuOptSplittingShowData.Image = ((System.Drawing.Image)(resources.GetObject("MenuOptSplittingShowData.Image")));
      this.MenuOptSplittingShowData.Name = "MenuOptSplittingShowData";
      this.MenuOptSplittingShowData.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt) 
            | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.T)));
      this.MenuOptSplittingShowData.Size = new System.Drawing.Size(325, 22);
      this.MenuOptSplittingShowData.Text = "&Daten einblenden";
      this.MenuOptSplittingShowData.Click += new System.EventHandler(this.MenuOptSplittingShowData_Click);
      // 
      // MenueOpt_ZoomEditor
      // 
      this.MenueOpt_ZoomEditor.Name = "MenueOpt_ZoomEditor";
      this.MenueOpt_ZoomEditor.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.E));
      this.MenueOpt_ZoomEditor.Size = new System.Drawing.Size(277, 22);
      this.MenueOpt_ZoomEditor.Text = "&Zoom-Editor";
      this.MenueOpt_ZoomEditor.Click += new System.EventHandler(this.MenueOpt_ZoomEditor_Click);
      // 
      // MenuOptRegisterCSV
      // 
      this.MenuOptRegisterCSV.Name = "MenuOptRegisterCSV";
      this.MenuOptRegisterCSV.Size = new System.Drawing.Size(277, 22);
      this.MenuOptRegisterCSV.Text = "&Dateityp *.CSV auomatisch registrieren";
      this.MenuOptRegisterCSV.Click += new System.EventHandler(this.MenuOpRegisterCSV_Click);
      // 
      // StatusStrip
      // 
      this.StatusStrip.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.StatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusStrip_LabelRow,
            this.StatusStrip_RowsValue,
            this.toolStripSeparator21,
            this.StatusStrip_LabelColumn,
            this.StatusStrip_ColumnValue});
      this.StatusStrip.Location = new System.Drawing.Point(0, 474);
      this.StatusStrip.Name = "StatusStrip";
      this.StatusStrip.Size = new System.Drawing.Size(920, 25);
      this.StatusStrip.TabIndex = 8;
      this.StatusStrip.Text = "toolStrip1";
      // 
      // StatusStrip_LabelRow
      // 
      this.StatusStrip_LabelRow.Name = "StatusStrip_LabelRow";
      this.StatusStrip_LabelRow.Size = new System.Drawing.Size(32, 22);
      this.StatusStrip_LabelRow.Text = "Zeile";
      // 
      // StatusStrip_RowsValue
      // 
      this.StatusStrip_RowsValue.Name = "StatusStrip_RowsValue";
      this.StatusStrip_RowsValue.Size = new System.Drawing.Size(30, 22);
      this.StatusStrip_RowsValue.Text = "0 / 0";
      // 
      // toolStripSeparator21
      // 
      this.toolStripSeparator21.Name = "toolStripSeparator21";
      this.toolStripSeparator21.Size = new System.Drawing.Size(6, 25);
      // 
      // StatusStrip_LabelColumn
      // 
      this.StatusStrip_LabelColumn.Name = "StatusStrip_LabelColumn";
      this.StatusStrip_LabelColumn.Size = new System.Drawing.Size(39, 22);
      this.StatusStrip_LabelColumn.Text = "Spalte";
      // 
      // StatusStrip_ColumnValue
      // 
      this.StatusStrip_ColumnValue.Name = "StatusStrip_ColumnValue";
      this.StatusStrip_ColumnValue.Size = new System.Drawing.Size(30, 22);
      this.StatusStrip_ColumnValue.Text = "0 / 0";
      // 
      // Main
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(920, 499);
      this.Controls.Add(this.StatusStrip);
      this.Controls.Add(this.ToolStrip);
      this.Controls.Add(this.SplitContainer);
      this.Controls.Add(this.MenuStrip);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "Main";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Editor";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Editor_FormClosing);
      this.Load += new System.EventHandler(this.OnLoadEvent);
      this.Shown += new System.EventHandler(this.OnShownEvent);
      this.Move += new System.EventHandler(this.FormListEditor_SizeChanged);
      this.Resize += new System.EventHandler(this.FormListEditor_SizeChanged);
      this.ToolStrip.ResumeLayout(false);
      this.ToolStrip.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridData)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridLines)).EndInit();
      this.SplitContainer.Panel1.ResumeLayout(false);
      this.SplitContainer.Panel1.PerformLayout();
      this.SplitContainer.Panel2.ResumeLayout(false);
      this.SplitContainer.Panel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.SplitContainer)).EndInit();
      this.SplitContainer.ResumeLayout(false);
      this.MenuStrip.ResumeLayout(false);
      this.MenuStrip.PerformLayout();
      this.StatusStrip.ResumeLayout(false);
      this.StatusStrip.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
