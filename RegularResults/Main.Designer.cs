namespace RegularResults
{
  partial class Main
  {
    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer    components=null;
    private System.Windows.Forms.Label          label_Source;
    private System.Windows.Forms.TextBox        textBox_RegularExpression;
    private System.Windows.Forms.Label          label_RegularExpression;
    private System.Windows.Forms.TextBox        textBox_Matches0;
    private System.Windows.Forms.RichTextBox    richTextBox_Source0;
    private System.Windows.Forms.RichTextBox    richTextBox_Source1;
    private System.Windows.Forms.RichTextBox    richTextBox_Source2;
    private System.Windows.Forms.RichTextBox    richTextBox_Source3;
    private System.Windows.Forms.TextBox        textBox_Matches1;
    private System.Windows.Forms.TextBox        textBox_Matches2;
    private System.Windows.Forms.MenuStrip      MenuStrip;
    private System.Windows.Forms.ToolStripMenuItem MenuFile;
    private System.Windows.Forms.ToolStripMenuItem MenuFileExit;
    private System.Windows.Forms.ToolStripMenuItem MenuMode;
    private System.Windows.Forms.ToolStripMenuItem MenuModeGroups;
    private System.Windows.Forms.ToolStripMenuItem MenuModeMatches;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripMenuItem MenuModeMultipleSource;
    private System.Windows.Forms.ToolStripMenuItem MenuModeSingleSource;
    private System.Windows.Forms.Panel SourcePanel;
    private System.Windows.Forms.Panel ResultPanel;
    private System.Windows.Forms.TextBox textBox_Matches3;

    /// <summary>
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
      this.label_Source = new System.Windows.Forms.Label();
      this.textBox_RegularExpression = new System.Windows.Forms.TextBox();
      this.label_RegularExpression = new System.Windows.Forms.Label();
      this.textBox_Matches0 = new System.Windows.Forms.TextBox();
      this.richTextBox_Source0 = new System.Windows.Forms.RichTextBox();
      this.richTextBox_Source1 = new System.Windows.Forms.RichTextBox();
      this.richTextBox_Source2 = new System.Windows.Forms.RichTextBox();
      this.richTextBox_Source3 = new System.Windows.Forms.RichTextBox();
      this.textBox_Matches1 = new System.Windows.Forms.TextBox();
      this.textBox_Matches2 = new System.Windows.Forms.TextBox();
      this.MenuStrip = new System.Windows.Forms.MenuStrip();
      this.MenuFile = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuFileExit = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuMode = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuModeGroups = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuModeMatches = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.MenuModeSingleSource = new System.Windows.Forms.ToolStripMenuItem();
      this.MenuModeMultipleSource = new System.Windows.Forms.ToolStripMenuItem();
      this.SourcePanel = new System.Windows.Forms.Panel();
      this.ResultPanel = new System.Windows.Forms.Panel();
      this.textBox_Matches3 = new System.Windows.Forms.TextBox();
      this.MenuStrip.SuspendLayout();
      this.SourcePanel.SuspendLayout();
      this.ResultPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // label_Source
      // 
      this.label_Source.AutoSize = true;
      this.label_Source.Location = new System.Drawing.Point(4, 3);
      this.label_Source.Name = "label_Source";
      this.label_Source.Size = new System.Drawing.Size(41, 13);
      this.label_Source.TabIndex = 0;
      this.label_Source.Text = "&Source";
      // 
      // textBox_RegularExpression
      // 
      this.textBox_RegularExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textBox_RegularExpression.Location = new System.Drawing.Point(107, 3);
      this.textBox_RegularExpression.Name = "textBox_RegularExpression";
      this.textBox_RegularExpression.Size = new System.Drawing.Size(870, 20);
      this.textBox_RegularExpression.TabIndex = 6;
      this.textBox_RegularExpression.Text = @"(<(?<open_tag>[\w._]+)(?<attribs>.*?)>){0,}(?<values>[^<^>]*)(</(?<close_tag>[\w._]+)>){0,}";
      this.textBox_RegularExpression.TextChanged += new System.EventHandler(this.textBox_RegularExpression_TextChanged);
      // 
      // label_RegularExpression
      // 
      this.label_RegularExpression.AutoSize = true;
      this.label_RegularExpression.Location = new System.Drawing.Point(4, 6);
      this.label_RegularExpression.Name = "label_RegularExpression";
      this.label_RegularExpression.Size = new System.Drawing.Size(97, 13);
      this.label_RegularExpression.TabIndex = 5;
      this.label_RegularExpression.Text = "&Rexular Expression";
      // 
      // textBox_Matches0
      // 
      this.textBox_Matches0.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
      this.textBox_Matches0.BackColor = System.Drawing.SystemColors.Window;
      this.textBox_Matches0.Location = new System.Drawing.Point(13, 29);
      this.textBox_Matches0.Multiline = true;
      this.textBox_Matches0.Name = "textBox_Matches0";
      this.textBox_Matches0.ReadOnly = true;
      this.textBox_Matches0.Size = new System.Drawing.Size(238, 182);
      this.textBox_Matches0.TabIndex = 8;
      // 
      // richTextBox_Source0
      // 
      this.richTextBox_Source0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.richTextBox_Source0.Location = new System.Drawing.Point(7, 23);
      this.richTextBox_Source0.Name = "richTextBox_Source0";
      this.richTextBox_Source0.Size = new System.Drawing.Size(970, 44);
      this.richTextBox_Source0.TabIndex = 1;
      this.richTextBox_Source0.Text = "<Collections>";
      this.richTextBox_Source0.TextChanged += new System.EventHandler(this.textBox_SourceData_TextChanged);
      // 
      // richTextBox_Source1
      // 
      this.richTextBox_Source1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.richTextBox_Source1.Location = new System.Drawing.Point(7, 74);
      this.richTextBox_Source1.Name = "richTextBox_Source1";
      this.richTextBox_Source1.Size = new System.Drawing.Size(970, 44);
      this.richTextBox_Source1.TabIndex = 2;
      this.richTextBox_Source1.Text = "</Collections>";
      this.richTextBox_Source1.TextChanged += new System.EventHandler(this.textBox_SourceData_TextChanged);
      // 
      // richTextBox_Source2
      // 
      this.richTextBox_Source2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.richTextBox_Source2.Location = new System.Drawing.Point(7, 122);
      this.richTextBox_Source2.Name = "richTextBox_Source2";
      this.richTextBox_Source2.Size = new System.Drawing.Size(970, 44);
      this.richTextBox_Source2.TabIndex = 3;
      this.richTextBox_Source2.Text = "<Collections>DownloadsDone;URLs;URLsDone;URLsDropped;WorkingOn</Collections>";
      this.richTextBox_Source2.TextChanged += new System.EventHandler(this.textBox_SourceData_TextChanged);
      // 
      // richTextBox_Source3
      // 
      this.richTextBox_Source3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.richTextBox_Source3.Location = new System.Drawing.Point(7, 176);
      this.richTextBox_Source3.Name = "richTextBox_Source3";
      this.richTextBox_Source3.Size = new System.Drawing.Size(970, 44);
      this.richTextBox_Source3.TabIndex = 4;
      this.richTextBox_Source3.Text = "<Collections type=\"Dummy\">DownloadsDone;URLs;URLsDone;URLsDropped;WorkingOn</Colle" +
    "ctions>";
      this.richTextBox_Source3.TextChanged += new System.EventHandler(this.textBox_SourceData_TextChanged);
      // 
      // textBox_Matches1
      // 
      this.textBox_Matches1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
      this.textBox_Matches1.BackColor = System.Drawing.SystemColors.Window;
      this.textBox_Matches1.Location = new System.Drawing.Point(257, 29);
      this.textBox_Matches1.Multiline = true;
      this.textBox_Matches1.Name = "textBox_Matches1";
      this.textBox_Matches1.ReadOnly = true;
      this.textBox_Matches1.Size = new System.Drawing.Size(238, 182);
      this.textBox_Matches1.TabIndex = 9;
      // 
      // textBox_Matches2
      // 
      this.textBox_Matches2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
      this.textBox_Matches2.BackColor = System.Drawing.SystemColors.Window;
      this.textBox_Matches2.Location = new System.Drawing.Point(501, 29);
      this.textBox_Matches2.Multiline = true;
      this.textBox_Matches2.Name = "textBox_Matches2";
      this.textBox_Matches2.ReadOnly = true;
      this.textBox_Matches2.Size = new System.Drawing.Size(238, 182);
      this.textBox_Matches2.TabIndex = 10;
      // 
      // MenuStrip
      // 
      this.MenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFile,
            this.MenuMode});
      this.MenuStrip.Location = new System.Drawing.Point(0, 0);
      this.MenuStrip.Name = "MenuStrip";
      this.MenuStrip.Size = new System.Drawing.Size(986, 24);
      this.MenuStrip.TabIndex = 12;
      this.MenuStrip.SizeChanged += new System.EventHandler(this.MenuStrip_SizeChanged);
      // 
      // MenuFile
      // 
      this.MenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFileExit});
      this.MenuFile.Name = "MenuFile";
      this.MenuFile.Size = new System.Drawing.Size(37, 20);
      this.MenuFile.Text = "&File";
      // 
      // MenuFileExit
      // 
      this.MenuFileExit.Image = global::RegularResults.Properties.Resources.on_off;
      this.MenuFileExit.Name = "MenuFileExit";
      this.MenuFileExit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
      this.MenuFileExit.Size = new System.Drawing.Size(134, 22);
      this.MenuFileExit.Text = "&Exit";
      this.MenuFileExit.Click += new System.EventHandler(this.MenuFileExit_Click);
      // 
      // MenuMode
      // 
      this.MenuMode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuModeGroups,
            this.MenuModeMatches,
            this.toolStripSeparator1,
            this.MenuModeSingleSource,
            this.MenuModeMultipleSource});
      this.MenuMode.Name = "MenuMode";
      this.MenuMode.Size = new System.Drawing.Size(50, 20);
      this.MenuMode.Text = "&Mode";
      // 
      // MenuModeGroups
      // 
      this.MenuModeGroups.Name = "MenuModeGroups";
      this.MenuModeGroups.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.G | System.Windows.Forms.Keys.Control)));
      this.MenuModeGroups.Size = new System.Drawing.Size(232, 22);
      this.MenuModeGroups.Text = "&Groups";
      this.MenuModeGroups.Click += new System.EventHandler(this.MenuModeGroups_Click);
      // 
      // MenuModeMatches
      // 
      this.MenuModeMatches.Name = "MenuModeMatches";
      this.MenuModeMatches.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.M | System.Windows.Forms.Keys.Control)));
      this.MenuModeMatches.Size = new System.Drawing.Size(232, 22);
      this.MenuModeMatches.Text = "&Matches";
      this.MenuModeMatches.Click += new System.EventHandler(this.MenuModeMatches_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(229, 6);
      // 
      // MenuModeSingleSource
      // 
      this.MenuModeSingleSource.Name = "MenuModeSingleSource";
      this.MenuModeSingleSource.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control) 
            | System.Windows.Forms.Keys.Alt)));
      this.MenuModeSingleSource.Size = new System.Drawing.Size(232, 22);
      this.MenuModeSingleSource.Text = "&Single Source";
      this.MenuModeSingleSource.Click += new System.EventHandler(this.MenuModeSingleSource_Click);
      // 
      // MenuModeMultipleSource
      // 
      this.MenuModeMultipleSource.Name = "MenuModeMultipleSource";
      this.MenuModeMultipleSource.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.M | System.Windows.Forms.Keys.Control) 
            | System.Windows.Forms.Keys.Alt)));
      this.MenuModeMultipleSource.Size = new System.Drawing.Size(232, 22);
      this.MenuModeMultipleSource.Text = "&Multiple Sources";
      this.MenuModeMultipleSource.Click += new System.EventHandler(this.MenuModeMultipleSource_Click);
      // 
      // SourcePanel
      // 
      this.SourcePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.SourcePanel.Controls.Add(this.richTextBox_Source2);
      this.SourcePanel.Controls.Add(this.richTextBox_Source0);
      this.SourcePanel.Controls.Add(this.label_Source);
      this.SourcePanel.Controls.Add(this.richTextBox_Source3);
      this.SourcePanel.Controls.Add(this.richTextBox_Source1);
      this.SourcePanel.Location = new System.Drawing.Point(0, 27);
      this.SourcePanel.Name = "SourcePanel";
      this.SourcePanel.Size = new System.Drawing.Size(985, 227);
      this.SourcePanel.TabIndex = 14;
      // 
      // ResultPanel
      // 
      this.ResultPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.ResultPanel.Controls.Add(this.textBox_Matches3);
      this.ResultPanel.Controls.Add(this.label_RegularExpression);
      this.ResultPanel.Controls.Add(this.textBox_Matches2);
      this.ResultPanel.Controls.Add(this.textBox_RegularExpression);
      this.ResultPanel.Controls.Add(this.textBox_Matches1);
      this.ResultPanel.Controls.Add(this.textBox_Matches0);
      this.ResultPanel.Location = new System.Drawing.Point(0, 260);
      this.ResultPanel.Name = "ResultPanel";
      this.ResultPanel.Size = new System.Drawing.Size(986, 214);
      this.ResultPanel.TabIndex = 15;
      // 
      // textBox_Matches3
      // 
      this.textBox_Matches3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
      this.textBox_Matches3.BackColor = System.Drawing.SystemColors.Window;
      this.textBox_Matches3.Location = new System.Drawing.Point(744, 29);
      this.textBox_Matches3.Multiline = true;
      this.textBox_Matches3.Name = "textBox_Matches3";
      this.textBox_Matches3.ReadOnly = true;
      this.textBox_Matches3.Size = new System.Drawing.Size(230, 182);
      this.textBox_Matches3.TabIndex = 11;
      // 
      // Main
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(986, 486);
      this.Controls.Add(this.ResultPanel);
      this.Controls.Add(this.SourcePanel);
      this.Controls.Add(this.MenuStrip);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MainMenuStrip = this.MenuStrip;
      this.Name = "Main";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
      this.Load += new System.EventHandler(this.Main_Load);
      this.Shown += new System.EventHandler(this.Main_Shown);
      this.MenuStrip.ResumeLayout(false);
      this.MenuStrip.PerformLayout();
      this.SourcePanel.ResumeLayout(false);
      this.SourcePanel.PerformLayout();
      this.ResultPanel.ResumeLayout(false);
      this.ResultPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }


  }
}
