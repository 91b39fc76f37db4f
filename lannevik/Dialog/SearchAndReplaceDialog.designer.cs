namespace lannevik.Dialog
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using lannevik.Generics.Actuator;
    using lannevik.Actuator;

    using lannevik.Framework;
    using lannevik.Types;

    using lannevik.Structure;

    public partial class SearchAndReplaceDialog : xForm
    {
        private System.Windows.Forms.Label labelSearch;
        private System.Windows.Forms.Label labelReplace;
        private System.Windows.Forms.Label labelArea;
        private System.Windows.Forms.CheckBox checkBoxCaseSensitive;
        private System.Windows.Forms.Button buttonReplace;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.CheckBox checkBoxRegularExpression;
        private System.Windows.Forms.Button buttonSearch;
        private System.Windows.Forms.Button buttonReplaceAll;
        private System.Windows.Forms.RadioButton radioButton_Top;
        private System.Windows.Forms.RadioButton radioButton_CurrentPosition;
        private System.Windows.Forms.RadioButton radioButton_Selection;
        private EnhancedTextBox comboBoxSearch;
        private EnhancedTextBox comboBoxReplace;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
           
        private void InitializeComponent()
        {
            this.labelSearch = new System.Windows.Forms.Label();
            this.labelReplace = new System.Windows.Forms.Label();
            this.labelArea = new System.Windows.Forms.Label();
            this.checkBoxCaseSensitive = new System.Windows.Forms.CheckBox();
            this.buttonReplace = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.checkBoxRegularExpression = new System.Windows.Forms.CheckBox();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.buttonReplaceAll = new System.Windows.Forms.Button();
            this.radioButton_Top = new System.Windows.Forms.RadioButton();
            this.radioButton_CurrentPosition = new System.Windows.Forms.RadioButton();
            this.radioButton_Selection = new System.Windows.Forms.RadioButton();
            this.comboBoxReplace = new lannevik.Actuator.EnhancedTextBox();
            this.comboBoxSearch = new lannevik.Actuator.EnhancedTextBox();
            this.SuspendLayout();
            // 
            // labelSearch
            // 
            this.labelSearch.AutoSize = true;
            this.labelSearch.Location = new System.Drawing.Point(8, 19);
            this.labelSearch.Name = "labelSearch";
            this.labelSearch.Size = new System.Drawing.Size(41, 13);
            this.labelSearch.TabIndex = 0;
            this.labelSearch.Text = "Suche:";
            // 
            // labelReplace
            // 
            this.labelReplace.AutoSize = true;
            this.labelReplace.Location = new System.Drawing.Point(8, 46);
            this.labelReplace.Name = "labelReplace";
            this.labelReplace.Size = new System.Drawing.Size(61, 13);
            this.labelReplace.TabIndex = 2;
            this.labelReplace.Text = "Ersetze mit:";
            // 
            // labelArea
            // 
            this.labelArea.AutoSize = true;
            this.labelArea.Location = new System.Drawing.Point(8, 80);
            this.labelArea.Name = "labelArea";
            this.labelArea.Size = new System.Drawing.Size(46, 13);
            this.labelArea.TabIndex = 4;
            this.labelArea.Text = "Bereich:";
            // 
            // checkBoxCaseSensitive
            // 
            this.checkBoxCaseSensitive.AutoSize = true;
            this.checkBoxCaseSensitive.Location = new System.Drawing.Point(73, 107);
            this.checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            this.checkBoxCaseSensitive.Size = new System.Drawing.Size(131, 17);
            this.checkBoxCaseSensitive.TabIndex = 8;
            this.checkBoxCaseSensitive.Text = "&Groß / Klein beachten";
            this.checkBoxCaseSensitive.UseVisualStyleBackColor = true;
            // 
            // buttonReplace
            // 
            this.buttonReplace.Location = new System.Drawing.Point(163, 130);
            this.buttonReplace.Name = "buttonReplace";
            this.buttonReplace.Size = new System.Drawing.Size(75, 23);
            this.buttonReplace.TabIndex = 11;
            this.buttonReplace.Text = "&Ersetzen";
            this.buttonReplace.UseVisualStyleBackColor = true;
            this.buttonReplace.Click += new System.EventHandler(this.buttonReplace_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(349, 130);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 13;
            this.buttonCancel.Text = "&Abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // checkBoxRegularExpression
            // 
            this.checkBoxRegularExpression.AutoSize = true;
            this.checkBoxRegularExpression.Location = new System.Drawing.Point(255, 107);
            this.checkBoxRegularExpression.Name = "checkBoxRegularExpression";
            this.checkBoxRegularExpression.Size = new System.Drawing.Size(120, 17);
            this.checkBoxRegularExpression.TabIndex = 9;
            this.checkBoxRegularExpression.Text = "&Regulärer Ausdruck";
            this.checkBoxRegularExpression.UseVisualStyleBackColor = true;
            // 
            // buttonSearch
            // 
            this.buttonSearch.Location = new System.Drawing.Point(73, 130);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(75, 23);
            this.buttonSearch.TabIndex = 10;
            this.buttonSearch.Text = "&Suchen";
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // buttonReplaceAll
            // 
            this.buttonReplaceAll.Location = new System.Drawing.Point(255, 130);
            this.buttonReplaceAll.Name = "buttonReplaceAll";
            this.buttonReplaceAll.Size = new System.Drawing.Size(75, 23);
            this.buttonReplaceAll.TabIndex = 12;
            this.buttonReplaceAll.Text = "&Alles";
            this.buttonReplaceAll.UseVisualStyleBackColor = true;
            this.buttonReplaceAll.Click += new System.EventHandler(this.buttonReplaceAll_Click);
            // 
            // radioButton_Top
            // 
            this.radioButton_Top.AutoSize = true;
            this.radioButton_Top.Location = new System.Drawing.Point(73, 78);
            this.radioButton_Top.Name = "radioButton_Top";
            this.radioButton_Top.Size = new System.Drawing.Size(81, 17);
            this.radioButton_Top.TabIndex = 5;
            this.radioButton_Top.TabStop = true;
            this.radioButton_Top.Text = "&Von Anfang";
            this.radioButton_Top.UseVisualStyleBackColor = true;
            // 
            // radioButton_CurrentPosition
            // 
            this.radioButton_CurrentPosition.AutoSize = true;
            this.radioButton_CurrentPosition.Location = new System.Drawing.Point(164, 78);
            this.radioButton_CurrentPosition.Name = "radioButton_CurrentPosition";
            this.radioButton_CurrentPosition.Size = new System.Drawing.Size(78, 17);
            this.radioButton_CurrentPosition.TabIndex = 6;
            this.radioButton_CurrentPosition.TabStop = true;
            this.radioButton_CurrentPosition.Text = "Ab &Position";
            this.radioButton_CurrentPosition.UseVisualStyleBackColor = true;
            // 
            // radioButton_Selection
            // 
            this.radioButton_Selection.AutoSize = true;
            this.radioButton_Selection.Location = new System.Drawing.Point(255, 78);
            this.radioButton_Selection.Name = "radioButton_Selection";
            this.radioButton_Selection.Size = new System.Drawing.Size(65, 17);
            this.radioButton_Selection.TabIndex = 7;
            this.radioButton_Selection.TabStop = true;
            this.radioButton_Selection.Text = "Aus&wahl";
            this.radioButton_Selection.UseVisualStyleBackColor = true;
            // 
            // comboBoxReplace
            // 
            this.comboBoxReplace.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.comboBoxReplace.Location = new System.Drawing.Point(82, 42);
            this.comboBoxReplace.Mode = lannevik.Actuator.EnhancedTextBoxModes.ComboBox;
            this.comboBoxReplace.Name = "comboBoxReplace";
            this.comboBoxReplace.PopupClosed = false;
            this.comboBoxReplace.PopupMode = lannevik.Actuator.SmartSelectPopup.PopupModes.Below;
            this.comboBoxReplace.ReadOnly = false;
            this.comboBoxReplace.Size = new System.Drawing.Size(342, 20);
            this.comboBoxReplace.TabIndex = 3;
            this.comboBoxReplace.Value = "";
            // 
            // comboBoxSearch
            // 
            this.comboBoxSearch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.comboBoxSearch.Location = new System.Drawing.Point(82, 16);
            this.comboBoxSearch.Mode = lannevik.Actuator.EnhancedTextBoxModes.ComboBox;
            this.comboBoxSearch.Name = "comboBoxSearch";
            this.comboBoxSearch.PopupClosed = false;
            this.comboBoxSearch.PopupMode = lannevik.Actuator.SmartSelectPopup.PopupModes.Below;
            this.comboBoxSearch.ReadOnly = false;
            this.comboBoxSearch.Size = new System.Drawing.Size(342, 20);
            this.comboBoxSearch.TabIndex = 1;
            this.comboBoxSearch.Value = "";
            this.comboBoxSearch.ValueChanged += new System.EventHandler(this.comboBoxSearch_TextChanged);
            // 
            // SearchAndReplaceDialog
            // 
            this.AcceptButton = this.buttonReplace;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(442, 165);
            this.Controls.Add(this.comboBoxReplace);
            this.Controls.Add(this.comboBoxSearch);
            this.Controls.Add(this.radioButton_Selection);
            this.Controls.Add(this.radioButton_CurrentPosition);
            this.Controls.Add(this.radioButton_Top);
            this.Controls.Add(this.buttonReplaceAll);
            this.Controls.Add(this.buttonSearch);
            this.Controls.Add(this.checkBoxRegularExpression);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonReplace);
            this.Controls.Add(this.checkBoxCaseSensitive);
            this.Controls.Add(this.labelArea);
            this.Controls.Add(this.labelReplace);
            this.Controls.Add(this.labelSearch);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MinimumSize = new System.Drawing.Size(458, 199);
            this.Name = "SearchAndReplaceDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Ersetzen";
            this.TopMost = true;
            this.Activated += new System.EventHandler(this.ReplaceDialog_Activated);
            this.Deactivate += new System.EventHandler(this.ReplaceDialog_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ReplaceDialog_FormClosing);
            this.Load += new System.EventHandler(this.ReplaceDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    } // class
}// namespace
