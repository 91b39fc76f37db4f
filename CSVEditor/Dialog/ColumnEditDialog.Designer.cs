namespace CSVEditor.Dialog
{
    partial class ColumnEditDialog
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

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designer-Unterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_ColumnName = new System.Windows.Forms.Label();
            this.label_ColumnType = new System.Windows.Forms.Label();
            this.textBox_ColumnName = new System.Windows.Forms.TextBox();
            this.comboTextBox_ColumnType = new lannevik.Actuator.ComboTextBox();
            this.okCancel = new lannevik.Actuator.OkCancel();
            this.SuspendLayout();
            // 
            // label_ColumnName
            // 
            this.label_ColumnName.AutoSize = true;
            this.label_ColumnName.Location = new System.Drawing.Point(12, 9);
            this.label_ColumnName.Name = "label_ColumnName";
            this.label_ColumnName.Size = new System.Drawing.Size(69, 13);
            this.label_ColumnName.TabIndex = 2;
            this.label_ColumnName.Text = "Spaltenname";
            // 
            // label_ColumnType
            // 
            this.label_ColumnType.AutoSize = true;
            this.label_ColumnType.Location = new System.Drawing.Point(12, 40);
            this.label_ColumnType.Name = "label_ColumnType";
            this.label_ColumnType.Size = new System.Drawing.Size(25, 13);
            this.label_ColumnType.TabIndex = 4;
            this.label_ColumnType.Text = "Typ";
            // 
            // textBox_ColumnName
            // 
            this.textBox_ColumnName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_ColumnName.Location = new System.Drawing.Point(87, 6);
            this.textBox_ColumnName.Name = "textBox_ColumnName";
            this.textBox_ColumnName.Size = new System.Drawing.Size(221, 20);
            this.textBox_ColumnName.TabIndex = 3;
            // 
            // comboTextBox_ColumnType
            // 
            this.comboTextBox_ColumnType.AcceptReturn = lannevik.Actuator.AcceptReturnModes.NotUsed;
            this.comboTextBox_ColumnType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboTextBox_ColumnType.Location = new System.Drawing.Point(87, 34);
            this.comboTextBox_ColumnType.Name = "comboTextBox_ColumnType";
            this.comboTextBox_ColumnType.Size = new System.Drawing.Size(221, 22);
            this.comboTextBox_ColumnType.TabIndex = 5;
            // 
            // okCancel
            // 
            this.okCancel.CloseForm = lannevik.Actuator.OkClickStyles.OK | lannevik.Actuator.OkClickStyles.Cancel;
            this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.Any;
            this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okCancel.Location = new System.Drawing.Point(0, 150);
            this.okCancel.Name = "okCancel";
            this.okCancel.Size = new System.Drawing.Size(320, 26);
            this.okCancel.TabIndex = 6;
            this.okCancel.Choosen += new lannevik.Actuator.OkCancelChoosen(this.okCancel_Choosen);
            // 
            // ColumnEditDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 176);
            this.ControlBox = false;
            this.Controls.Add(this.okCancel);
            this.Controls.Add(this.comboTextBox_ColumnType);
            this.Controls.Add(this.textBox_ColumnName);
            this.Controls.Add(this.label_ColumnType);
            this.Controls.Add(this.label_ColumnName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColumnEditDialog";
            this.Text = "dialog_column_edit";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ColumnEditDialog_FormClosing);
            this.Shown += new System.EventHandler(this.ColumnEditDialog_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_ColumnName;
        private System.Windows.Forms.Label label_ColumnType;
        private System.Windows.Forms.TextBox textBox_ColumnName;        
        private lannevik.Actuator.ComboTextBox comboTextBox_ColumnType;

        private lannevik.Actuator.OkCancel okCancel;
    }
}
