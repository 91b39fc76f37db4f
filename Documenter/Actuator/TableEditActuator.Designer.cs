using System.Windows.Forms;

namespace Documenter.Actuator
{
    partial class TableEditActuator
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableEditActuator));
            this.label_Titel = new System.Windows.Forms.Label();
            this.label_Table = new System.Windows.Forms.Label();
            this.Format = new System.Windows.Forms.MenuStrip();
            this.TableColumnInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.TableColumnRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.TableRowInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.TableRowRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.TableMoveLeft = new System.Windows.Forms.ToolStripMenuItem();
            this.TableMoveRight = new System.Windows.Forms.ToolStripMenuItem();
            this.TableMoveUp = new System.Windows.Forms.ToolStripMenuItem();
            this.TableMoveDown = new System.Windows.Forms.ToolStripMenuItem();
            this.FormatLeft = new System.Windows.Forms.ToolStripMenuItem();
            this.FormatCenter = new System.Windows.Forms.ToolStripMenuItem();
            this.FormatRight = new System.Windows.Forms.ToolStripMenuItem();
            this.FormatBold = new System.Windows.Forms.ToolStripMenuItem();
            this.FormatItalic = new System.Windows.Forms.ToolStripMenuItem();
            this.FormatUnderline = new System.Windows.Forms.ToolStripMenuItem();
            this.FrameStyle = new System.Windows.Forms.ToolStripMenuItem();
            this.label_TopicId = new System.Windows.Forms.Label();
            this.Data = new lannevik.Actuator.TableGrid();
            this.textBox_TopicId = new lannevik.Actuator.EditBox();
            this.textBox_Title = new lannevik.Actuator.EditBox();
            this.checkBox_Export = new System.Windows.Forms.CheckBox();
            this.Format.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_Titel
            // 
            this.label_Titel.AutoSize = true;
            this.label_Titel.Location = new System.Drawing.Point(1, 2);
            this.label_Titel.Name = "label_Titel";
            this.label_Titel.Size = new System.Drawing.Size(27, 13);
            this.label_Titel.TabIndex = 0;
            this.label_Titel.Text = "&Titel";
            // 
            // label_Table
            // 
            this.label_Table.AutoSize = true;
            this.label_Table.Location = new System.Drawing.Point(-3, 52);
            this.label_Table.Name = "label_Table";
            this.label_Table.Size = new System.Drawing.Size(42, 13);
            this.label_Table.TabIndex = 4;
            this.label_Table.Text = "Tab&elle";
            // 
            // Format
            // 
            this.Format.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Format.AutoSize = false;
            this.Format.Dock = System.Windows.Forms.DockStyle.None;
            this.Format.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TableColumnInsert,
            this.TableColumnRemove,
            this.TableRowInsert,
            this.TableRowRemove,
            this.TableMoveLeft,
            this.TableMoveRight,
            this.TableMoveUp,
            this.TableMoveDown,
            this.FormatLeft,
            this.FormatCenter,
            this.FormatRight,
            this.FormatBold,
            this.FormatItalic,
            this.FormatUnderline,
            this.FrameStyle});
            this.Format.Location = new System.Drawing.Point(53, 41);
            this.Format.Name = "Format";
            this.Format.Size = new System.Drawing.Size(657, 24);
            this.Format.TabIndex = 6;
            this.Format.Text = "Strip";
            // 
            // TableColumnInsert
            // 
            this.TableColumnInsert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TableColumnInsert.Image = global::Documenter.Properties.Resources.table_column_insert;
            this.TableColumnInsert.Name = "TableColumnInsert";
            this.TableColumnInsert.Size = new System.Drawing.Size(28, 20);
            this.TableColumnInsert.Text = "Spalte einfügen";
            this.TableColumnInsert.Click += new System.EventHandler(this.TableColumnInsert_Click);
            // 
            // TableColumnRemove
            // 
            this.TableColumnRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TableColumnRemove.Image = global::Documenter.Properties.Resources.table_column_delete;
            this.TableColumnRemove.Name = "TableColumnRemove";
            this.TableColumnRemove.Size = new System.Drawing.Size(28, 20);
            this.TableColumnRemove.Text = "Spalte löschen";
            this.TableColumnRemove.Click += new System.EventHandler(this.TableColumnRemove_Click);
            // 
            // TableRowInsert
            // 
            this.TableRowInsert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TableRowInsert.Image = global::Documenter.Properties.Resources.table_row_insert;
            this.TableRowInsert.Name = "TableRowInsert";
            this.TableRowInsert.Size = new System.Drawing.Size(28, 20);
            this.TableRowInsert.Text = "Zeile einfügen";
            this.TableRowInsert.Click += new System.EventHandler(this.TableRowInsert_Click);
            // 
            // TableRowRemove
            // 
            this.TableRowRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TableRowRemove.Image = global::Documenter.Properties.Resources.table_row_delete;
            this.TableRowRemove.Name = "TableRowRemove";
            this.TableRowRemove.Size = new System.Drawing.Size(28, 20);
            this.TableRowRemove.Text = "Zeile löschen";
            this.TableRowRemove.Click += new System.EventHandler(this.TableRowRemove_Click);
            // 
            // TableMoveLeft
            // 
            this.TableMoveLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TableMoveLeft.Image = global::Documenter.Properties.Resources.arrow_left;
            this.TableMoveLeft.Name = "TableMoveLeft";
            this.TableMoveLeft.Size = new System.Drawing.Size(28, 20);
            this.TableMoveLeft.Text = "toolStripMenuItem1";
            this.TableMoveLeft.Click += new System.EventHandler(this.TableMoveLeft_Click);
            // 
            // TableMoveRight
            // 
            this.TableMoveRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TableMoveRight.Image = global::Documenter.Properties.Resources.arrow_right;
            this.TableMoveRight.Name = "TableMoveRight";
            this.TableMoveRight.Size = new System.Drawing.Size(28, 20);
            this.TableMoveRight.Text = "toolStripMenuItem2";
            this.TableMoveRight.Click += new System.EventHandler(this.TableMoveRight_Click);
            // 
            // TableMoveUp
            // 
            this.TableMoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TableMoveUp.Image = global::Documenter.Properties.Resources.arrow_up;
            this.TableMoveUp.Name = "TableMoveUp";
            this.TableMoveUp.Size = new System.Drawing.Size(28, 20);
            this.TableMoveUp.Text = "toolStripMenuItem4";
            this.TableMoveUp.Click += new System.EventHandler(this.TableMoveUp_Click);
            // 
            // TableMoveDown
            // 
            this.TableMoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TableMoveDown.Image = global::Documenter.Properties.Resources.arrow_down;
            this.TableMoveDown.Name = "TableMoveDown";
            this.TableMoveDown.Size = new System.Drawing.Size(28, 20);
            this.TableMoveDown.Text = "toolStripMenuItem3";
            this.TableMoveDown.Click += new System.EventHandler(this.TableMoveDown_Click);
            // 
            // FormatLeft
            // 
            this.FormatLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.FormatLeft.Image = ((System.Drawing.Image)(resources.GetObject("FormatLeft.Image")));
            this.FormatLeft.Name = "FormatLeft";
            this.FormatLeft.ShortcutKeyDisplayString = "Strg+Umschalttaste+L";
            this.FormatLeft.Size = new System.Drawing.Size(28, 20);
            this.FormatLeft.Text = "Links";
            this.FormatLeft.Click += new System.EventHandler(this.FormatLeft_Click);
            // 
            // FormatCenter
            // 
            this.FormatCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.FormatCenter.Image = ((System.Drawing.Image)(resources.GetObject("FormatCenter.Image")));
            this.FormatCenter.Name = "FormatCenter";
            this.FormatCenter.ShortcutKeyDisplayString = "Strg+Umschalttaste+M";
            this.FormatCenter.Size = new System.Drawing.Size(28, 20);
            this.FormatCenter.Text = "Zentriert";
            this.FormatCenter.Click += new System.EventHandler(this.FormatCenter_Click);
            // 
            // FormatRight
            // 
            this.FormatRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.FormatRight.Image = ((System.Drawing.Image)(resources.GetObject("FormatRight.Image")));
            this.FormatRight.Name = "FormatRight";
            this.FormatRight.ShortcutKeyDisplayString = "Strg+Umschalttaste+R";
            this.FormatRight.Size = new System.Drawing.Size(28, 20);
            this.FormatRight.Text = "Rechts";
            this.FormatRight.Click += new System.EventHandler(this.FormatRight_Click);
            // 
            // FormatBold
            // 
            this.FormatBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.FormatBold.Image = ((System.Drawing.Image)(resources.GetObject("FormatBold.Image")));
            this.FormatBold.Name = "FormatBold";
            this.FormatBold.ShortcutKeyDisplayString = "";
            this.FormatBold.Size = new System.Drawing.Size(28, 20);
            this.FormatBold.Text = "Fett";
            this.FormatBold.Click += new System.EventHandler(this.FormatBold_Click);
            // 
            // FormatItalic
            // 
            this.FormatItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.FormatItalic.Image = ((System.Drawing.Image)(resources.GetObject("FormatItalic.Image")));
            this.FormatItalic.Name = "FormatItalic";
            this.FormatItalic.ShortcutKeyDisplayString = "Strg+Umschalttaste+K";
            this.FormatItalic.Size = new System.Drawing.Size(28, 20);
            this.FormatItalic.Text = "Kursiv";
            this.FormatItalic.Click += new System.EventHandler(this.FormatItalic_Click);
            // 
            // FormatUnderline
            // 
            this.FormatUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.FormatUnderline.Image = ((System.Drawing.Image)(resources.GetObject("FormatUnderline.Image")));
            this.FormatUnderline.Name = "FormatUnderline";
            this.FormatUnderline.ShortcutKeyDisplayString = "Strg+Umschalttaste+U";
            this.FormatUnderline.Size = new System.Drawing.Size(28, 20);
            this.FormatUnderline.Text = "Unterstrichen";
            this.FormatUnderline.Click += new System.EventHandler(this.FormatUnderline_Click);
            // 
            // FrameStyle
            // 
            this.FrameStyle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.FrameStyle.Image = global::Documenter.Properties.Resources.table;
            this.FrameStyle.Name = "FrameStyle";
            this.FrameStyle.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.O)));
            this.FrameStyle.Size = new System.Drawing.Size(28, 20);
            this.FrameStyle.Text = "Ohne";
            this.FrameStyle.Click += new System.EventHandler(this.Frame_Click);
            // 
            // label_TopicId
            // 
            this.label_TopicId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_TopicId.AutoSize = true;
            this.label_TopicId.Location = new System.Drawing.Point(513, 0);
            this.label_TopicId.Name = "label_TopicId";
            this.label_TopicId.Size = new System.Drawing.Size(16, 13);
            this.label_TopicId.TabIndex = 2;
            this.label_TopicId.Text = "&Id";
            // 
            // Data
            // 
            this.Data.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Data.EventHandlerInstance = null;
            this.Data.ItemsContextMenu = null;
            this.Data.LanguagePrefix = null;
            this.Data.Location = new System.Drawing.Point(3, 68);
            this.Data.MoveFocusKeysModifier = lannevik.Keyboard.SwapKeys.CtrlKeys;
            this.Data.Name = "Data";
            this.Data.Size = new System.Drawing.Size(707, 245);
            this.Data.SwapColumnsEnabled = true;
            this.Data.SwapKeysModifier = lannevik.Keyboard.SwapKeys.AltKeys;
            this.Data.TabIndex = 7;
            this.Data.Text = "tableGrid";
            // 
            // textBox_TopicId
            // 
            this.textBox_TopicId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_TopicId.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.textBox_TopicId.Location = new System.Drawing.Point(516, 18);
            this.textBox_TopicId.Name = "textBox_TopicId";
            this.textBox_TopicId.Size = new System.Drawing.Size(100, 20);
            this.textBox_TopicId.TabIndex = 3;
            this.textBox_TopicId.Value = "";
            this.textBox_TopicId.TextChanged += new System.EventHandler(this.TextBoxTitel_ValueChanged);
            // 
            // textBox_Title
            // 
            this.textBox_Title.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Title.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.textBox_Title.Location = new System.Drawing.Point(4, 18);
            this.textBox_Title.Name = "textBox_Title";
            this.textBox_Title.Size = new System.Drawing.Size(506, 20);
            this.textBox_Title.TabIndex = 1;
            this.textBox_Title.Value = "";
            this.textBox_Title.ValueChanged += new System.EventHandler(this.TextBoxTitel_ValueChanged);
            this.textBox_Title.TextChanged += new System.EventHandler(this.TextBoxTitel_ValueChanged);
            // 
            // checkBox_Export
            // 
            this.checkBox_Export.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_Export.Checked = true;
            this.checkBox_Export.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_Export.Location = new System.Drawing.Point(627, 18);
            this.checkBox_Export.Name = "checkBox_Export";
            this.checkBox_Export.Size = new System.Drawing.Size(80, 17);
            this.checkBox_Export.TabIndex = 8;
            this.checkBox_Export.Text = "Export";
            this.checkBox_Export.UseVisualStyleBackColor = true;
            // 
            // TableEditActuator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBox_Export);
            this.Controls.Add(this.textBox_TopicId);
            this.Controls.Add(this.Data);
            this.Controls.Add(this.textBox_Title);
            this.Controls.Add(this.label_TopicId);
            this.Controls.Add(this.label_Table);
            this.Controls.Add(this.Format);
            this.Controls.Add(this.label_Titel);
            this.Name = "TableEditActuator";
            this.Size = new System.Drawing.Size(710, 313);
            this.Format.ResumeLayout(false);
            this.Format.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_Titel;
        private System.Windows.Forms.Label label_Table;
        private System.Windows.Forms.MenuStrip Format;
        private System.Windows.Forms.ToolStripMenuItem FormatLeft;
        private System.Windows.Forms.ToolStripMenuItem FormatCenter;
        private System.Windows.Forms.ToolStripMenuItem FormatRight;
        private System.Windows.Forms.ToolStripMenuItem FormatBold;
        private System.Windows.Forms.ToolStripMenuItem FormatItalic;
        private System.Windows.Forms.ToolStripMenuItem FormatUnderline;
        private System.Windows.Forms.Label label_TopicId;
        private System.Windows.Forms.ToolStripMenuItem TableRowInsert;
        private System.Windows.Forms.ToolStripMenuItem TableRowRemove;
        private System.Windows.Forms.ToolStripMenuItem TableColumnInsert;
        private System.Windows.Forms.ToolStripMenuItem TableColumnRemove;
        private System.Windows.Forms.ToolStripMenuItem TableMoveLeft;
        private System.Windows.Forms.ToolStripMenuItem TableMoveRight;
        private System.Windows.Forms.ToolStripMenuItem TableMoveDown;
        private System.Windows.Forms.ToolStripMenuItem TableMoveUp;
        private lannevik.Actuator.TableGrid Data;
        private System.Windows.Forms.ToolStripMenuItem FrameStyle;
        public lannevik.Actuator.EditBox textBox_TopicId;
        public lannevik.Actuator.EditBox textBox_Title;
        private CheckBox checkBox_Export;
    }
}
