/*
 * Lets the user pick an existing table in a SQLite file, or type a name for a new one, and can
 * drop a listed table. Init(path, openOnly) stores the path and reloads the table list over a new
 * connection each time it runs. CheckTablename runs after each load and on every text or selection
 * change. It enables OK only for a typed name that is alphanumeric and not yet listed, or for a
 * selected row. After the dialog closes, Result gives the chosen name and whether it names an
 * existing table. Typed text takes precedence over the selection.
 */
namespace lannevik.Dialog
{
  using lannevik.Actuator;
  using lannevik.Database;
  using lannevik.Framework;
  using lannevik.Generics;
  using lannevik.Keyboard;
  using lannevik.Transform;
  using lannevik.Types;
  using lannevik.Universal;
  using lannevik.Xml;
  using System;
  using System.Windows.Forms;

  /// <summary>This is a dialog to open a SQLite file.</summary>
  public class SQLiteOpen : xForm
  {
    #region Inner Type
    public enum SQLiteTableHandling
    {
      /// <summary>The given table exists in the file. Clear all its content</summary>
      ExistsClearContent = 0,
      /// <summary>The given table exists in the file and has an prefix. Drop the table and create a new one with the default naming</summary>
      DropAndCreateNew,
      /// <summary>The given dable doesn't exists and must be created</summary>
      CreateFirstTime,
    }
    #endregion

    #region Attributes
    private Text path_filename;
    /// <summary>
    /// Shortcut shown in the remove button's tooltip.
    /// </summary>
    private xKeys remove_table_key = xKeys.Control | xKeys.Delete;
    #endregion

    #region Dialog Interface
    /// <summary>Construct a new instance </summary>
    public SQLiteOpen()
    {
      InitializeComponent();

      // At design time the runtime settings are skipped, so the designer can render the form
      // without scaling or tooltip setup.
      if (Setting.Designtime)
        return;

      Scale(Setting.FontSize, true);

      new ToolTipData("SQLiteOpen", "iconButton_RemoveTable", null, new xKeys[] { remove_table_key }).Compound(iconButton_RemoveTable);
    }

    public CommonStatus Init(string PathFilename, bool OpenOnly)
    {
      path_filename = PathFilename;
      // In open-only mode the text box is disabled, so only a listed table can be chosen.
      textBoxCreate.Enabled = OpenOnly == false;
      return Init();
    }
    /// <summary>
    /// Opens the stored path afresh on every call. Any exception while opening, listing or sorting
    /// yields ErrorOpenFile. The finally block closes the connection on success and on failure.
    /// </summary>
    CommonStatus Init()
    {
      SQLiteConnector sql = new SQLiteConnector(path_filename);
      try
      {
        sql.Open();
        selectionList.Clear();
        selectionList.Add(sql.ListTables());
        // Tables are sorted by name. The first row is then selected so that OK starts enabled with
        // a default choice whenever the file has tables.
        selectionList.SortByColumnTagTyped<string>(0, BasicComparers.StringAscending);
        if (selectionList.Items.Count > 0)
        {
          selectionList.Items[0].Selected = true;
          selectionList.Items[0].Focused = true;
        }
        CheckTablename();
        return CommonStatus.DataLoaded;
      }
      catch (Exception)
      {
        return CommonStatus.ErrorOpenFile;
      }
      finally
      {
        sql.Close();
      }
    }

    /// <summary>
    /// Text in the create box is returned as typed, untrimmed and in its own case, even when a row
    /// is selected. For example, "orders " returns "orders " with CreateFirstTime. With no text and
    /// no selection the result is an empty string.
    /// </summary>
    public string Result(ref SQLiteTableHandling TableExists)
    {
      TableExists = SQLiteTableHandling.CreateFirstTime;
      // try to write in text create?
      if (textBoxCreate.Text.Length > 0)
        return textBoxCreate.Text;
      // no selection?
      if (selectionList.Selected == -1)
        return string.Empty;

      string tablename = selectionList.SelectedItem<TableInfo>().Tablename;
      TableExists = SQLiteTableHandling.ExistsClearContent;

      return tablename;
    }

    /// <summary>The chosen table name; TableExists tells whether it is a table of the file.</summary>
    public string Result(ref bool TableExists)
    {
      // Maps the enum result onto a flag that is true only for ExistsClearContent.
      SQLiteTableHandling handling = SQLiteTableHandling.CreateFirstTime;
      string tablename = Result(ref handling);
      TableExists = handling == SQLiteTableHandling.ExistsClearContent;
      return tablename;
    }
    #endregion

    #region Click & Toggle
    private void buttonOk_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.OK;
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
    }
    #endregion

    #region Events
    private void textBoxCreate_TextChanged(object sender, EventArgs e)
    {
      CheckTablename();
    }

    private void listViewTables_SelectedIndexChanged(object sender, EventArgs e)
    {
      CheckTablename();
    }
    private void CheckTablename()
    {
      bool valid = true;

      if (textBoxCreate.Text.Length > 0)
      {
        // Validation uses a trimmed, upper-cased copy. "Sales_2" fails the pattern because of the
        // underscore. "sales2" passes, but is rejected if the list already has "SALES2", since
        // list texts are compared upper-cased too.
        string tablename = textBoxCreate.Text.ToUpper().Trim();
        valid = TransformString.ToText(tablename).MatchesPattern("^[A-Z0-9]*$", false);
        if (valid)
        {
          for (int index = 0; index < selectionList.Items.Count; index++)
          {
            if (selectionList.Items[index].Text.ToUpper() == tablename)
              valid = false;
          }
        }
      }
      else
      {
        // there should be a selection
        int selection = selectionList.Selected;
        valid = selection != -1;
      }

      // With only Cancel enabled, the user cannot confirm an invalid name or an empty selection.
      if (valid)
        okCancel.DetailsEnabled = OkClickStyles.OkCancel;
      else
        okCancel.DetailsEnabled = OkClickStyles.Cancel;
    }

    /// <summary>
    /// Drops the selected table after confirmation, then reloads the list.
    /// </summary>
    private void iconButton_RemoveTable_Click(object sender, EventArgs e)
    {
      // nothing to delete
      TableInfo tableinfo = selectionList.SelectedItem<TableInfo>();
      if (tableinfo == null)
        return;

      // deletion must be confirmed
      if (DialogResult.OK != OkCancelDialog.ShowDialog(this, "SQLiteOpen", "RemoveTableTitle", "RemoveTableText", tableinfo.Tablename, (ShowAgainProperty)null, OkClickStyles.OkCancel))
        return;

      try
      {
        // really remove the table
        SQLiteConnector connector = new SQLiteConnector(path_filename);
        connector.Open();
        connector.DropTable(tableinfo.Tablename);
        connector.Close();
      }
      catch (Exception)
      {
        // A failed drop shows an error but still falls through to the reload.
        InfoDialog.ShowDialog(this, "SQLiteOpen", "MsgError", "MsgOpenError", null, InfoDialog.ImageIds.Attention, null);
      }

      // Reloading rebuilds and re-sorts the list, reselects its first row and refreshes the OK
      // state.
      Init();
    }
    #endregion

    #region Windows Forms Fromat
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Releases designer components only on explicit disposal, then lets the base form clean up.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.labelList = new System.Windows.Forms.Label();
      this.labelCreate = new System.Windows.Forms.Label();
      this.textBoxCreate = new System.Windows.Forms.TextBox();
      this.okCancel = new lannevik.Actuator.OkCancel();
      this.selectionList = new lannevik.Actuator.SelectionList();
      SelectionListColumnItem selectionListColumnItem1 = new SelectionListColumnItem();
      XmlNode selectionList_PersistenceData = new XmlNode();
      this.iconButton_RemoveTable = new IconButton();
      this.SuspendLayout();
      // 
      // labelList
      // 
      this.labelList.AutoSize = true;
      this.labelList.Location = new System.Drawing.Point(8, 18);
      this.labelList.Name = "labelList";
      this.labelList.Size = new System.Drawing.Size(48, 13);
      this.labelList.TabIndex = 0;
      this.labelList.Text = "&Tabellen";
      // 
      // labelCreate
      // 
      this.labelCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labelCreate.AutoSize = true;
      this.labelCreate.Location = new System.Drawing.Point(8, 221);
      this.labelCreate.Name = "labelCreate";
      this.labelCreate.Size = new System.Drawing.Size(74, 13);
      this.labelCreate.TabIndex = 2;
      this.labelCreate.Text = "Neue Tabelle:";
      // 
      // textBoxCreate
      // 
      this.textBoxCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.textBoxCreate.Location = new System.Drawing.Point(90, 218);
      this.textBoxCreate.Name = "textBoxCreate";
      this.textBoxCreate.Size = new System.Drawing.Size(258, 20);
      this.textBoxCreate.TabIndex = 3;
      this.textBoxCreate.TextChanged += new System.EventHandler(this.textBoxCreate_TextChanged);
      // 
      // okCancel
      // 
      this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.OkCancel;
      this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.All;
      this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.okCancel.Location = new System.Drawing.Point(0, 249);
      this.okCancel.Name = "okCancel";
      this.okCancel.Size = new System.Drawing.Size(360, 26);
      this.okCancel.TabIndex = 4;
      // 
      // selectionList
      // 
      this.selectionList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.selectionList.AutosizeColumn = 0;
      selectionListColumnItem1.LanguagePrefix = null;
      selectionListColumnItem1.Name = "Tablename";
      selectionListColumnItem1.Text = "Name";
      selectionListColumnItem1.Width = null;
      this.selectionList.ColumnItems.Add(selectionListColumnItem1);
      this.selectionList.FullRowSelect = true;
      this.selectionList.HideSelection = false;
      this.selectionList.LanguagePrefix = "";
      this.selectionList.Location = new System.Drawing.Point(11, 34);
      this.selectionList.Name = "selectionList";
      selectionList_PersistenceData.UseCultureInvariant = true;
      selectionList_PersistenceData.UseDataType = true;
      selectionList_PersistenceData.Value = null;
      this.selectionList.PersistenceData = selectionList_PersistenceData;
      this.selectionList.PreventColumns = null;
      this.selectionList.Selected = -1;
      this.selectionList.Size = new System.Drawing.Size(337, 178);
      this.selectionList.TabIndex = 1;
      this.selectionList.View = System.Windows.Forms.View.Details;
      this.selectionList.SelectionChanged += new System.EventHandler(this.listViewTables_SelectedIndexChanged);
      // 
      // iconButton_RemoveTable
      // 
      this.iconButton_RemoveTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.iconButton_RemoveTable.FlatAppearance.BorderSize = 0;
      this.iconButton_RemoveTable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.iconButton_RemoveTable.Image = global::lannevik.Properties.Resources.cross;
      this.iconButton_RemoveTable.Location = new System.Drawing.Point(330, 13);
      this.iconButton_RemoveTable.Name = "iconButton_RemoveTable";
      this.iconButton_RemoveTable.Size = new System.Drawing.Size(18, 18);
      this.iconButton_RemoveTable.TabIndex = 5;
      this.iconButton_RemoveTable.UseVisualStyleBackColor = true;
      this.iconButton_RemoveTable.Click += new System.EventHandler(this.iconButton_RemoveTable_Click);
      // 
      // SQLiteOpen
      // 
      this.ClientSize = new System.Drawing.Size(360, 275);
      this.Controls.Add(this.iconButton_RemoveTable);
      this.Controls.Add(this.selectionList);
      this.Controls.Add(this.okCancel);
      this.Controls.Add(this.textBoxCreate);
      this.Controls.Add(this.labelCreate);
      this.Controls.Add(this.labelList);
      this.KeyPreview = true;
      this.Name = "SQLiteOpen";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "SQLite Tabelle öffnen";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label labelList;
    private System.Windows.Forms.Label labelCreate;
    private System.Windows.Forms.TextBox textBoxCreate;
    private OkCancel okCancel;
    /// <summary>
    /// Holds TableInfo items, read back through SelectedItem in Result and the remove handler.
    /// </summary>
    private SelectionList selectionList;
    private IconButton iconButton_RemoveTable;
    #endregion
  }
}
