/*
 * Lets the user pick a stored table schema from a DoMOS store, type a name for a new table, or
 * delete an existing table. Init(PureDoMOS, bool) must run first, because it stores the PureDoMOS
 * that the parameterless Init and the remove handler use. Init loads the schemata collection into
 * the selection list and preselects the first entry. When the form closes with OK,
 * UsedCollectionName, Status and Schema are filled in. Removing a table drops its collection and
 * its schema record, then calls Init again to refresh the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Media;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Database;
using lannevik.Framework;
using lannevik.Generics;
using lannevik.IO;
using lannevik.Keyboard;
using lannevik.Sys;
using lannevik.Types;
using lannevik.Universal;
using lannevik.Xml;


namespace lannevik.Dialog
  {
  public class OpenDoMOS : xForm
    {
    public OpenDoMOS() : base()
      {
      InitializeComponent();
      // Scaling and the tooltip setup are skipped at design time, where the runtime settings are
      // not applied.
      if (Setting.Designtime) return;
      this.Scale(Setting.FontSize, true);
      // Attaches tooltip data carrying the Ctrl+Delete shortcut in remove_table_key to the remove
      // button.
      new ToolTipData("DoMOS-Open", "iconButton_RemoveTable", null, new xKeys[] { remove_table_key }).Compound(iconButton_RemoveTable);
      }

    /// <summary>
    /// With OpenOnly true, the create box is disabled, so the user can only choose an existing
    /// table.
    /// </summary>
    public Universal.CommonStatus Init(PureDoMOS Domos, bool OpenOnly)
      {
      this.textBoxCreate.Enabled = !OpenOnly;
      this.domos = Domos;
      return Init();
      }

    public Universal.CommonStatus Init()
      {
      this.domos.AddCollection(PureDoMOS.SchemataCollectionName);
      List<DomosDocument> domos_list = this.domos.Load(PureDoMOS.SchemataCollectionName);

      // Load runs outside the try, so its exceptions reach the caller; only failures while filling
      // the list return Impossible.
      try
        {
        this.selectionList.Clear();
        this.selectionList.Add(domos_list);
        // Sorts on column 0 as strings in ascending order, so item 0 is the alphabetically first
        // table; selecting and focusing it lets OK open that table without a click.
        selectionList.SortByColumnTagTyped<string>(0, BasicComparers.StringAscending);
        if (this.selectionList.Items.Count > 0)
          {
          selectionList.Items[0].Selected = true;
          selectionList.Items[0].Focused = true;
          }
        return Universal.CommonStatus.OK;
        }
      catch (Exception ex)
        {
        return Universal.CommonStatus.Impossible;
        }
      }

    #region EVENTS
    // determine working table.
    private void OpenDoMOS_FormClosing(object sender, FormClosingEventArgs e)
      {
      try
        {
        // Results are set only on OK; on Cancel, Status keeps its default value.
        if (this.DialogResult != DialogResult.OK) return;
        // A non-empty create name takes priority over any list selection, and a null Schema marks
        // the choice as a new table.
        if (this.textBoxCreate.Text.IsNotEmpty())
          {
          Status = Universal.CommonStatus.OK;
          UsedCollectionName = textBoxCreate.Text;
          Schema = null;
          }
        else
          {
          // If nothing is selected and no name was typed, the properties stay unset even though
          // the dialog closed with OK.
          if (selectionList.Selected < 0) return;
          Status = Universal.CommonStatus.OK;
          var d = selectionList.SelectedItem<DomosDocument>();
          UsedCollectionName = d.Name;
          Schema = new ColumnsSchema(d.Name);
          ColumnData cd;
          // Each node of the chosen schema document becomes a ColumnData, added to Schema under
          // its own Name.
          foreach (KeyValuePair<string,PureDoMOS.DomosNode> kvp in d.Documents)
            {
            cd = kvp.Value.GetInstance<ColumnData>();
            Schema.Add(cd.Name, cd);
            }
          }
        }
      catch (Exception ex)
        {

        }
      }                                                    
    #endregion

    #region Locale Variables
    // keyboard shortcut to remove the selected table.
    xKeys remove_table_key = xKeys.Delete | xKeys.Control;

    // a DoMOS read/write entity
    PureDoMOS domos;
    #endregion

    [Category("_lannevik")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(null)]
    public string UsedCollectionName { get; private set; }

    [Category("_lannevik")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(default(CommonStatus))]
    public CommonStatus Status { get; private set; }

    [Category("_lannevik")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(null)]
    public ColumnsSchema Schema { get; private set; }

    /// <summary>
    /// Turns the OkCancel choice into the form's DialogResult, which the FormClosing handler then
    /// reads.
    /// </summary>
    private void okCancel_Choosen(OkCancelResults Result)
      {
      if (Setting.Designtime) return;
      switch (Result)
        {
        case OkCancelResults.Ok:
          this.DialogResult = DialogResult.OK;
          break;
        case OkCancelResults.Cancel:
          this.DialogResult = DialogResult.Cancel;
          break;
        }
      }


    private void iconButton_RemoveTable_Click(object sender, EventArgs e)
      {
      DomosDocument dd = selectionList.SelectedItem<DomosDocument>();
      if (dd == null) return;

      // The removal goes ahead only if the user confirms it with OK.
      if (DialogResult.OK != OkCancelDialog.ShowDialog(this, "SQLiteOpen", "RemoveTableTitle", "RemoveTableText", dd.Name, (ShowAgainProperty)null, OkClickStyles.OkCancel)) return;
      Feedback.WaitCursor(true);
      try
        {
        // Drops the table's data collection first, then deletes its entry from the schemata
        // collection by Id.
        domos.DropCollection(dd.Name);
        domos.RemoveDocument(PureDoMOS.SchemataCollectionName, dd.Id);
      }
      catch (Exception ex)
        {
        InfoDialog.ShowDialog(this, "SQLiteOpen", "MsgError", "MsgOpenError");
        }
      finally
        {
        Feedback.WaitCursor(false);
        }
      // Refreshes the list whether or not the removal succeeded.
      Init();
      }

    #region Designer
    private System.ComponentModel.IContainer components;
    private lannevik.Actuator.IconButton iconButton_RemoveTable;
    private lannevik.Actuator.SelectionList selectionList;
    private lannevik.Actuator.OkCancel okCancel;
    private System.Windows.Forms.TextBox textBoxCreate;
    private System.Windows.Forms.Label labelCreate;
    private System.Windows.Forms.Label labelList;

    protected override void Dispose(bool disposing)
      {
      if (disposing && (components != null))
        {
        components.Dispose();
        }
      base.Dispose(disposing);
      }

    private void InitializeComponent()
      {
      lannevik.Actuator.SelectionListColumnItem nameColumn = new lannevik.Actuator.SelectionListColumnItem();
      lannevik.Xml.XmlNode persistence = new lannevik.Xml.XmlNode();
      this.iconButton_RemoveTable = new lannevik.Actuator.IconButton();
      this.selectionList = new lannevik.Actuator.SelectionList();
      this.okCancel = new lannevik.Actuator.OkCancel();
      this.textBoxCreate = new System.Windows.Forms.TextBox();
      this.labelCreate = new System.Windows.Forms.Label();
      this.labelList = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // iconButton_RemoveTable
      // 
      this.iconButton_RemoveTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.iconButton_RemoveTable.FlatAppearance.BorderSize = 0;
      this.iconButton_RemoveTable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.iconButton_RemoveTable.Image = lannevik.Properties.Resources.cross;
      this.iconButton_RemoveTable.Location = new System.Drawing.Point(330, 6);
      this.iconButton_RemoveTable.Name = "iconButton_RemoveTable";
      this.iconButton_RemoveTable.Size = new System.Drawing.Size(18, 18);
      this.iconButton_RemoveTable.TabIndex = 11;
      this.iconButton_RemoveTable.UseVisualStyleBackColor = true;
      this.iconButton_RemoveTable.Click += new System.EventHandler(this.iconButton_RemoveTable_Click);
      // 
      // selectionList
      // 
      this.selectionList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.selectionList.AutosizeColumn = 0;
      nameColumn.LanguagePrefix = null;
      nameColumn.Name = "Name";
      nameColumn.Text = "Name";
      nameColumn.Width = null;
      this.selectionList.ColumnItems.Add(nameColumn);
      this.selectionList.FullRowSelect = true;
      this.selectionList.HideSelection = false;
      this.selectionList.LanguagePrefix = "";
      this.selectionList.Location = new System.Drawing.Point(11, 27);
      this.selectionList.Name = "selectionList";
      persistence.UseCultureInvariant = true;
      persistence.UseDataType = true;
      persistence.Value = null;
      this.selectionList.PersistenceData = persistence;
      this.selectionList.PreventColumns = null;
      this.selectionList.Selected = -1;
      this.selectionList.Size = new System.Drawing.Size(337, 178);
      this.selectionList.TabIndex = 7;
      this.selectionList.View = System.Windows.Forms.View.Details;
      // 
      // okCancel
      // 
      this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.OkCancel;
      this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.All;
      this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.okCancel.Location = new System.Drawing.Point(0, 246);
      this.okCancel.Name = "okCancel";
      this.okCancel.Size = new System.Drawing.Size(357, 26);
      this.okCancel.TabIndex = 10;
      this.okCancel.Choosen += new lannevik.Actuator.OkCancelChoosen(this.okCancel_Choosen);
      // 
      // textBoxCreate
      // 
      this.textBoxCreate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textBoxCreate.Location = new System.Drawing.Point(90, 216);
      this.textBoxCreate.Name = "textBoxCreate";
      this.textBoxCreate.Size = new System.Drawing.Size(258, 20);
      this.textBoxCreate.TabIndex = 9;
      // 
      // labelCreate
      // 
      this.labelCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labelCreate.AutoSize = true;
      this.labelCreate.Location = new System.Drawing.Point(8, 219);
      this.labelCreate.Name = "labelCreate";
      this.labelCreate.Size = new System.Drawing.Size(74, 13);
      this.labelCreate.TabIndex = 8;
      this.labelCreate.Text = "Neue Tabelle:";
      // 
      // labelList
      // 
      this.labelList.AutoSize = true;
      this.labelList.Location = new System.Drawing.Point(8, 11);
      this.labelList.Name = "labelList";
      this.labelList.Size = new System.Drawing.Size(48, 13);
      this.labelList.TabIndex = 6;
      this.labelList.Text = "&Tabellen";
      // 
      // OpenDoMOS
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(357, 272);
      this.Controls.Add(this.iconButton_RemoveTable);
      this.Controls.Add(this.selectionList);
      this.Controls.Add(this.okCancel);
      this.Controls.Add(this.textBoxCreate);
      this.Controls.Add(this.labelCreate);
      this.Controls.Add(this.labelList);
      this.KeyPreview = true;
      this.Name = "OpenDoMOS";
      this.Text = "OpenDoMOS";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OpenDoMOS_FormClosing);
      this.ResumeLayout(false);
      this.PerformLayout();
      }
    #endregion
    }
}
