/*
 * Hosts the file comparison as a form with a File menu and a toolbar over a FileComparerActuator,
 * and drives each run through the comparer's CommonStatus. Start sets Running, Pause toggles
 * between Running and Paused, and Cancel sets Cancel, while DisplayWorkingStatus keeps the menu
 * items and toolbar buttons in step. The done callback either puts the status back to 4353 and the
 * menus to Standby, or closes the form when a close was refused during a run. The paths are kept
 * in two properties, pushed into the actuator when the form is shown and copied back on every
 * closing attempt.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Framework;
using static lannevik.Framework.Persistence;
using static lannevik.Framework.Persistence.FormAndControls;
using FormResizeMode = lannevik.Framework.Persistence.FormAndControls.FormResizeMode;
using lannevik.FileComparing.Structure;
using lannevik.FileComparing.Properties;
using ApplicationOptions = lannevik.Framework.Persistence.ApplicationOptions;

namespace lannevik.Dialog {
  public class FileCompareDialog : xForm	{
    internal FileComparerActuator fileComparerActuator;

    #region constructor
    //--------------------------------------------------------------------------
    public FileCompareDialog() {
      // InitializeComponent creates fileComparerActuator, whose constructor builds the
      // FileComparer used below, so it must come first.
      InitializeComponent();
      // In the designer the constructor stops here, so no done handler is attached and the status
      // is left unset.
      if (Setting.Designtime) {
        return;
        }

      lannevik.Framework.Setting.Init( this);
      lannevik.Framework.Setting.FontSize = 10f;
      Credits.Icon = this.Icon;
      CreditsBase.Weli = 1;
      // This handler runs in addition to the actuator's own Done handler.
      fileComparerActuator.FileComparer.DoneCallback += FileComparer_DoneCallback;

      // 4353 is the status this dialog sets whenever no run is active. The done callback closes
      // the form when it finds this value.
      fileComparerActuator.FileComparer.CommonStatus = (lannevik.Universal.CommonStatus)4353;
      }
    //--------------------------------------------------------------------------

    private void CompareDialog_Load(object sender, EventArgs e) {
      // The options menu must be built first, because the next line looks its items up by the keys
      // MenuOptions and MenuOptionsLanguage, and a missing item makes that lookup fail.
      Strip.BuildOptionsMenu( this, menuStrip, null);
      // The language items the menu built get this dialog's handler, which also stores the choice.
      Language.AddMenuOptLanguage( (ToolStripMenuItem)((ToolStripMenuItem)menuStrip.Items["MenuOptions"]).DropDownItems["MenuOptionsLanguage"], MenuOptLanguage_Click);
      Strip.BuildHelpMenu( this, menuStrip, true, true, true);
      Language.Paint( this);
      ScalePrefix();
      this.Text = (string)Credits.Copyright;
      }


    #endregion

    #region Load Settings
    //--------------------------------------------------------------------------
    private void FileCompareDialog_Shown(object sender, EventArgs e) {
      if (Setting.Designtime) {
        return;
        }

      // The kept paths are pushed into the selectors only after the form is shown.
      fileComparerActuator.SourcePath = SourcePath;
      fileComparerActuator.ComparePath = ComparePath;

      AsyncScaleRestorePosition( FormResizeMode.ResizeVirtualSize);
      }


    #endregion

    #region Save Settings
    //--------------------------------------------------------------------------
    private void CompareDialog_FormClosing(object sender, FormClosingEventArgs e) {
      // Paths are copied back first, so they are taken even when the close is deferred below.
      SourcePath = fileComparerActuator.SourcePath;
      ComparePath = fileComparerActuator.ComparePath;

      // A status up to Cancel means a run is still active or stopping. Closing is refused, the
      // form is disabled and the status is set to 4353, so the done callback closes the form
      // once the worker stops.
      if (fileComparerActuator.FileComparer.CommonStatus <= lannevik.Universal.CommonStatus.Cancel) {
        e.Cancel = true;
        Enabled = false;
        fileComparerActuator.FileComparer.CommonStatus = (lannevik.Universal.CommonStatus)4353;
        }

      // These steps run on every FormClosing, the refused one included. A deferred close therefore
      // reaches them a second time when the done callback calls Close.
      graphicBanner.Stop();

      FormPosSave( this);
      }
    #endregion

    #region Menu objects
    //--------------------------------------------------------------------------
    private void MenuFileStart_Click(object sender, EventArgs e) {
      // Start, its toolbar button and the Alt+S shortcut all lead here. The menus switch to
      // Running at once, before the worker exists.
      DisplayWorkingStatus( WorkingStatus.Running);
      // Running is set before Start, so a failed start reaches the done callback, which returns
      // the menus to Standby.
      fileComparerActuator.FileComparer.CommonStatus = lannevik.Universal.CommonStatus.Running;
      fileComparerActuator.Start();
      }

    private void MenuFilePause_Click(object sender, EventArgs e) {
      // Toggles between Running and Paused; any other status leaves the menu click without effect.
      switch (fileComparerActuator.FileComparer.CommonStatus) {
        case lannevik.Universal.CommonStatus.Running:
          fileComparerActuator.FileComparer.CommonStatus = lannevik.Universal.CommonStatus.Paused;
          DisplayWorkingStatus( WorkingStatus.Paused);
          break;

        case lannevik.Universal.CommonStatus.Paused:
          fileComparerActuator.FileComparer.CommonStatus = lannevik.Universal.CommonStatus.Running;
          DisplayWorkingStatus( WorkingStatus.Running);
          break;
        }
      }

    private void MenuFileCancel_Click(object sender, EventArgs e) {
      // Cancel only asks the worker to stop. The menus show Stopping until the done callback
      // resets them.
      fileComparerActuator.FileComparer.CommonStatus = lannevik.Universal.CommonStatus.Cancel;
      DisplayWorkingStatus( WorkingStatus.Stopping);
      }
    #endregion

    #region events
    //--------------------------------------------------------------------------
    private void FileComparer_DoneCallback() {
      // Invoke waits for the UI thread, so the worker's done call returns only after the menus are
      // reset or the form is closed.
      if (InvokeRequired) {
        Invoke( new Action( FileComparer_DoneCallback));
        return;
        }

      // A close was requested while a run was active, so the deferred close is carried out now
      // (enabled again first: Mono does not close a disabled form).
      if ((Universal.CommonStatus)4353 == fileComparerActuator.FileComparer.CommonStatus) {
        // Trace of a deferred close: a close during a run sets 4353, and the worker ends and lands
        // here. Close then runs CompareDialog_FormClosing again, with the status still at 4353.
        Enabled = true;
        Close();
        return;
        }

      // Puts the status back to the idle value so a later close is not deferred.
      fileComparerActuator.FileComparer.CommonStatus = (Universal.CommonStatus)4353;
      DisplayWorkingStatus( WorkingStatus.Standby);
      }

    private void MenuFileExit_Click(object sender, EventArgs e) {
      // Exit from the menu and from the toolbar goes through CompareDialog_FormClosing, so during
      // a run it is deferred like any other close.
      Close();
      }

    //--------------------------------------------------------------------------
    private void MenuOptLanguage_Click(object sender, EventArgs e) {
      var x = (ToolStripMenuItem)sender;
      // The menu item's Tag must hold a language key; a null Tag throws here.
      Language.SetLanguage( x.Tag.ToString());
      // The key is also stored through ApplicationOptions.Save before this form is repainted in
      // the new language.
      LanguageInfo = new LanguageInfoRecord( x.Tag.ToString(), "");
      ApplicationOptions.Save( LanguageInfo);
      Language.Paint( this);
      }

    //--------------------------------------------------------------------------
    #endregion

    #region misc
    //--------------------------------------------------------------------------
    private void DisplayWorkingStatus( WorkingStatus Status) {
      // Start is allowed only in Standby, while Pause and Cancel are allowed only in Running or
      // Paused. Each toolbar button follows its menu item.
      MenuFileStart.Enabled = Status == WorkingStatus.Standby;
      ToolStart.Enabled = MenuFileStart.Enabled;
      ToolStart.Checked = !MenuFileStart.Enabled;

      MenuFilePause.Enabled = (Status == WorkingStatus.Running) || (Status == WorkingStatus.Paused);
      ToolPause.Enabled = MenuFilePause.Enabled;
      ToolPause.Checked = (MenuFilePause.Enabled) && (Status == WorkingStatus.Paused);

      MenuFileCancel.Enabled = (Status == WorkingStatus.Running) || (Status == WorkingStatus.Paused);
      ToolCancel.Enabled = MenuFileCancel.Enabled;

      // Paused gives Start disabled with ToolStart checked, Pause enabled and checked, and Cancel
      // enabled but unchecked. Stopping disables all three while ToolStart and both Cancel items
      // show checked. Standby enables only Start and checks nothing.
      MenuFileCancel.Checked = (Status == WorkingStatus.Stopping);
      ToolCancel.Checked = MenuFileCancel.Checked;
      }

    #endregion

    #region public properties
    //--------------------------------------------------------------------------
    public string SourcePath { get; set; }

    /// <summary>
    /// Both paths are copied into the actuator on Shown and copied back on each FormClosing, so a
    /// caller can read the last paths after the dialog has closed.
    /// </summary>
    public string ComparePath { get; set; }
    #endregion

    #region private / internal properties
    //--------------------------------------------------------------------------

    #endregion

    #region Form Designer part
    //--------------------------------------------------------------------------
    private IContainer components;
    private MenuStrip menuStrip;
    private ToolStripMenuItem MenuFile;
    private ToolStripMenuItem MenuFileStart;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripMenuItem MenuFileExit;
    private ToolStripMenuItem MenuFilePause;
    private ToolStripMenuItem MenuFileCancel;
    private ToolStripButton ToolFileExit;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripButton ToolStart;
    private ToolStripButton ToolPause;
    private ToolStripButton ToolCancel;
    private ToolStrip toolStrip;
    private GraphicBanner graphicBanner;

    protected override void Dispose( bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
        }

      base.Dispose( disposing);
      }


    /// <summary>
    /// Start begins enabled and Pause and Cancel disabled, the same state DisplayWorkingStatus
    /// gives for Standby. Each toolbar button shares the click handler of its menu item.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileCompareDialog));
      menuStrip = new System.Windows.Forms.MenuStrip();
      MenuFile = new System.Windows.Forms.ToolStripMenuItem();
      MenuFileStart = new System.Windows.Forms.ToolStripMenuItem();
      MenuFilePause = new System.Windows.Forms.ToolStripMenuItem();
      MenuFileCancel = new System.Windows.Forms.ToolStripMenuItem();
      toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      MenuFileExit = new System.Windows.Forms.ToolStripMenuItem();
      ToolFileExit = new System.Windows.Forms.ToolStripButton();
      toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      ToolStart = new System.Windows.Forms.ToolStripButton();
      ToolPause = new System.Windows.Forms.ToolStripButton();
      ToolCancel = new System.Windows.Forms.ToolStripButton();
      toolStrip = new System.Windows.Forms.ToolStrip();
      graphicBanner = new GraphicBanner();
      fileComparerActuator = new Actuator.FileComparerActuator();
      menuStrip.SuspendLayout();
      toolStrip.SuspendLayout();
      SuspendLayout();
      // 
      // menuStrip
      // 
      menuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
      menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { MenuFile });
      menuStrip.Location = new System.Drawing.Point(0, 0);
      menuStrip.Name = "menuStrip";
      menuStrip.Size = new System.Drawing.Size(914, 28);
      menuStrip.TabIndex = 0;
      // 
      // MenuFile
      // 
      MenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { MenuFileStart, MenuFilePause, MenuFileCancel, toolStripSeparator1, MenuFileExit });
      MenuFile.Name = "MenuFile";
      MenuFile.Size = new System.Drawing.Size(59, 24);
      MenuFile.Text = "&Datei";
      // 
      // MenuFileStart
      // 
      MenuFileStart.Image = Resources.control_play;
      MenuFileStart.Name = "MenuFileStart";
      MenuFileStart.ShortcutKeys = Keys.S | Keys.Alt;
      MenuFileStart.Size = new System.Drawing.Size(239, 26);
      MenuFileStart.Text = "Verleich &starten";
      MenuFileStart.Click += MenuFileStart_Click;
      // 
      // MenuFilePause
      // 
      MenuFilePause.Enabled = false;
      MenuFilePause.Image = Resources.control_pause;
      MenuFilePause.Name = "MenuFilePause";
      MenuFilePause.ShortcutKeys = System.Windows.Forms.Keys.U | System.Windows.Forms.Keys.Alt;
      MenuFilePause.Size = new System.Drawing.Size(239, 26);
      MenuFilePause.Text = "&Pause";
      MenuFilePause.Click += MenuFilePause_Click;
      // 
      // MenuFileCancel
      // 
      MenuFileCancel.Enabled = false;
      MenuFileCancel.Image = Resources.control_stop;
      MenuFileCancel.Name = "MenuFileCancel";
      MenuFileCancel.ShortcutKeys = System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Alt;
      MenuFileCancel.Size = new System.Drawing.Size(239, 26);
      MenuFileCancel.Text = "&Abbrechen";
      MenuFileCancel.Click += MenuFileCancel_Click;
      // 
      // toolStripSeparator1
      // 
      toolStripSeparator1.Name = "toolStripSeparator1";
      toolStripSeparator1.Size = new System.Drawing.Size(236, 6);
      // 
      // MenuFileExit
      // 
      MenuFileExit.Image = Resources.on_off;
      MenuFileExit.Name = "MenuFileExit";
      MenuFileExit.ShortcutKeys = System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt;
      MenuFileExit.Size = new System.Drawing.Size(239, 26);
      MenuFileExit.Text = "&Beenden";
      MenuFileExit.Click += MenuFileExit_Click;
      // 
      // ToolFileExit
      // 
      ToolFileExit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      ToolFileExit.Image = Resources.on_off;
      ToolFileExit.ImageTransparentColor = System.Drawing.Color.Magenta;
      ToolFileExit.Name = "ToolFileExit";
      ToolFileExit.Size = new System.Drawing.Size(29, 24);
      ToolFileExit.Text = "Exit";
      ToolFileExit.Click += MenuFileExit_Click;
      // 
      // toolStripSeparator2
      // 
      toolStripSeparator2.Name = "toolStripSeparator2";
      toolStripSeparator2.Size = new System.Drawing.Size(6, 27);
      // 
      // ToolStart
      // 
      ToolStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      ToolStart.Image = Resources.control_play;
      ToolStart.ImageTransparentColor = System.Drawing.Color.Magenta;
      ToolStart.Name = "ToolStart";
      ToolStart.Size = new System.Drawing.Size(29, 24);
      ToolStart.Text = "Start";
      ToolStart.Click += MenuFileStart_Click;
      // 
      // ToolPause
      // 
      ToolPause.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      ToolPause.Enabled = false;
      ToolPause.Image = Resources.control_pause;
      ToolPause.ImageTransparentColor = System.Drawing.Color.Magenta;
      ToolPause.Name = "ToolPause";
      ToolPause.Size = new System.Drawing.Size(29, 24);
      ToolPause.Click += MenuFilePause_Click;
      // 
      // ToolCancel
      // 
      ToolCancel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      ToolCancel.Enabled = false;
      ToolCancel.Image = Resources.control_stop;
      ToolCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
      ToolCancel.Name = "ToolCancel";
      ToolCancel.Size = new System.Drawing.Size(29, 24);
      ToolCancel.Click += MenuFileCancel_Click;
      // 
      // toolStrip
      // 
      toolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
      toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { ToolFileExit, toolStripSeparator2, ToolStart, ToolPause, ToolCancel });
      toolStrip.Location = new System.Drawing.Point(0, 28);
      toolStrip.Name = "toolStrip";
      toolStrip.Size = new System.Drawing.Size(914, 27);
      toolStrip.TabIndex = 2;
      // 
      // graphicBanner
      // 
      graphicBanner.Anchor = (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
      graphicBanner.Location = new System.Drawing.Point(12, 52);
      graphicBanner.Name = "graphicBanner";
      graphicBanner.Size = new System.Drawing.Size(890, 44);
      graphicBanner.TabIndex = 3;
      // 
      // fileComparerActuator
      // 
      fileComparerActuator.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
      fileComparerActuator.ComparePath = "";
      fileComparerActuator.Location = new System.Drawing.Point(12, 102);
      fileComparerActuator.Margin = new Padding(4);
      fileComparerActuator.Name = "fileComparerActuator";
      fileComparerActuator.Size = new System.Drawing.Size(890, 206);
      fileComparerActuator.SourcePath = "";
      fileComparerActuator.TabIndex = 1;
      // 
      // FileCompareDialog
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(914, 320);
      Controls.Add(graphicBanner);
      Controls.Add(toolStrip);
      Controls.Add(fileComparerActuator);
      Controls.Add(menuStrip);
      Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      MainMenuStrip = menuStrip;
      Name = nameof(FileCompareDialog);
      Text = "CompareDialog";
      FormClosing += CompareDialog_FormClosing;
      Load += CompareDialog_Load;
      Shown += FileCompareDialog_Shown;
      menuStrip.ResumeLayout(false);
      menuStrip.PerformLayout();
      toolStrip.ResumeLayout(false);
      toolStrip.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
      }
    #endregion
    }
  }
