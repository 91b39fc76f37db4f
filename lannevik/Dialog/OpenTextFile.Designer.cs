namespace lannevik.Dialog
{
    partial class OpenTextFile
    {
        private System.ComponentModel.IContainer components = null;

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
            this.labelSpecialCharEnclose = new System.Windows.Forms.Label();
            this.checkBox_CaseComment = new System.Windows.Forms.CheckBox();
            this.labelSpecialCharComment = new System.Windows.Forms.Label();
            this.checkBox_CaseCsveditor = new System.Windows.Forms.CheckBox();
            this.groupBoxEncoding = new System.Windows.Forms.GroupBox();
            this.checkBox_WriteBOM = new System.Windows.Forms.CheckBox();
            this.radioButton_Coding_UTF16BE = new System.Windows.Forms.RadioButton();
            this.radioButton_Coding_UTF16LE = new System.Windows.Forms.RadioButton();
            this.radioButton_Coding_ASCII = new System.Windows.Forms.RadioButton();
            this.radioButton_Coding_ANSI = new System.Windows.Forms.RadioButton();
            this.radioButton_Coding_UTF8 = new System.Windows.Forms.RadioButton();
            this.checkBox_CaseHeadline = new System.Windows.Forms.CheckBox();
            this.textBoxLines = new System.Windows.Forms.TextBox();
            this.groupBoxContent = new System.Windows.Forms.GroupBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.dataGridViewLines = new lannevik.Actuator.GridView();
            this.groupBoxSpecialCases = new System.Windows.Forms.GroupBox();
            this.label_EncloseMode = new System.Windows.Forms.Label();
            this.comboTextBox_EncloseMode = new lannevik.Actuator.ComboTextBox();
            this.labelSpecialCharSplit = new System.Windows.Forms.Label();
            this.groupBoxSpecialChars = new System.Windows.Forms.GroupBox();
            this.smartComboBox_CharEnclose = new lannevik.Actuator.ComboTextBox();
            this.smartComboBox_CharComment = new lannevik.Actuator.ComboTextBox();
            this.smartComboBox_CharSplit = new lannevik.Actuator.ComboTextBox();
            this.okCancel = new lannevik.Actuator.OkCancel();
            this.groupBoxEncoding.SuspendLayout();
            this.groupBoxContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLines)).BeginInit();
            this.groupBoxSpecialCases.SuspendLayout();
            this.groupBoxSpecialChars.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSpecialCharEnclose
            // 
            this.labelSpecialCharEnclose.AutoSize = true;
            this.labelSpecialCharEnclose.Location = new System.Drawing.Point(481, 21);
            this.labelSpecialCharEnclose.Name = "labelSpecialCharEnclose";
            this.labelSpecialCharEnclose.Size = new System.Drawing.Size(84, 13);
            this.labelSpecialCharEnclose.TabIndex = 4;
            this.labelSpecialCharEnclose.Text = "Textbe&grenzung";
            // 
            // checkBox_CaseComment
            // 
            this.checkBox_CaseComment.AutoSize = true;
            this.checkBox_CaseComment.Location = new System.Drawing.Point(394, 23);
            this.checkBox_CaseComment.Name = "checkBox_CaseComment";
            this.checkBox_CaseComment.Size = new System.Drawing.Size(106, 17);
            this.checkBox_CaseComment.TabIndex = 2;
            this.checkBox_CaseComment.Text = "Ko&mmentarzeilen";
            this.checkBox_CaseComment.UseVisualStyleBackColor = true;
            this.checkBox_CaseComment.CheckedChanged += new System.EventHandler(this.checkBoxCase_CheckedChanged);
            // 
            // labelSpecialCharComment
            // 
            this.labelSpecialCharComment.AutoSize = true;
            this.labelSpecialCharComment.Location = new System.Drawing.Point(218, 21);
            this.labelSpecialCharComment.Name = "labelSpecialCharComment";
            this.labelSpecialCharComment.Size = new System.Drawing.Size(100, 13);
            this.labelSpecialCharComment.TabIndex = 2;
            this.labelSpecialCharComment.Text = "Kommentar&zeichen ";
            // 
            // checkBox_CaseCsveditor
            // 
            this.checkBox_CaseCsveditor.AutoSize = true;
            this.checkBox_CaseCsveditor.Location = new System.Drawing.Point(10, 23);
            this.checkBox_CaseCsveditor.Name = "checkBox_CaseCsveditor";
            this.checkBox_CaseCsveditor.Size = new System.Drawing.Size(108, 17);
            this.checkBox_CaseCsveditor.TabIndex = 0;
            this.checkBox_CaseCsveditor.Text = "&CSVeditor Format";
            this.checkBox_CaseCsveditor.UseVisualStyleBackColor = true;
            this.checkBox_CaseCsveditor.CheckedChanged += new System.EventHandler(this.checkBoxCase_CheckedChanged);
            // 
            // groupBoxEncoding
            // 
            this.groupBoxEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxEncoding.Controls.Add(this.checkBox_WriteBOM);
            this.groupBoxEncoding.Controls.Add(this.radioButton_Coding_UTF16BE);
            this.groupBoxEncoding.Controls.Add(this.radioButton_Coding_UTF16LE);
            this.groupBoxEncoding.Controls.Add(this.radioButton_Coding_ASCII);
            this.groupBoxEncoding.Controls.Add(this.radioButton_Coding_ANSI);
            this.groupBoxEncoding.Controls.Add(this.radioButton_Coding_UTF8);
            this.groupBoxEncoding.Location = new System.Drawing.Point(18, 159);
            this.groupBoxEncoding.Name = "groupBoxEncoding";
            this.groupBoxEncoding.Size = new System.Drawing.Size(678, 68);
            this.groupBoxEncoding.TabIndex = 9;
            this.groupBoxEncoding.TabStop = false;
            this.groupBoxEncoding.Text = "&Kodierung";
            // 
            // checkBox_WriteBOM
            // 
            this.checkBox_WriteBOM.AutoSize = true;
            this.checkBox_WriteBOM.Location = new System.Drawing.Point(10, 42);
            this.checkBox_WriteBOM.Name = "checkBox_WriteBOM";
            this.checkBox_WriteBOM.Size = new System.Drawing.Size(99, 17);
            this.checkBox_WriteBOM.TabIndex = 4;
            this.checkBox_WriteBOM.Text = "&BOM schreiben";
            this.checkBox_WriteBOM.UseVisualStyleBackColor = true;
            // 
            // radioButton_Coding_UTF16BE
            // 
            this.radioButton_Coding_UTF16BE.AutoSize = true;
            this.radioButton_Coding_UTF16BE.Location = new System.Drawing.Point(180, 19);
            this.radioButton_Coding_UTF16BE.Name = "radioButton_Coding_UTF16BE";
            this.radioButton_Coding_UTF16BE.Size = new System.Drawing.Size(78, 17);
            this.radioButton_Coding_UTF16BE.TabIndex = 2;
            this.radioButton_Coding_UTF16BE.TabStop = true;
            this.radioButton_Coding_UTF16BE.Tag = "UTF16BE";
            this.radioButton_Coding_UTF16BE.Text = "UTF-16 BE";
            this.radioButton_Coding_UTF16BE.UseVisualStyleBackColor = true;
            this.radioButton_Coding_UTF16BE.CheckedChanged += new System.EventHandler(this.radioButtonCoding_CheckedChanged);
            // 
            // radioButton_Coding_UTF16LE
            // 
            this.radioButton_Coding_UTF16LE.AutoSize = true;
            this.radioButton_Coding_UTF16LE.Location = new System.Drawing.Point(86, 19);
            this.radioButton_Coding_UTF16LE.Name = "radioButton_Coding_UTF16LE";
            this.radioButton_Coding_UTF16LE.Size = new System.Drawing.Size(77, 17);
            this.radioButton_Coding_UTF16LE.TabIndex = 1;
            this.radioButton_Coding_UTF16LE.TabStop = true;
            this.radioButton_Coding_UTF16LE.Tag = "UTF16LE";
            this.radioButton_Coding_UTF16LE.Text = "UTF-16 LE";
            this.radioButton_Coding_UTF16LE.UseVisualStyleBackColor = true;
            this.radioButton_Coding_UTF16LE.CheckedChanged += new System.EventHandler(this.radioButtonCoding_CheckedChanged);
            // 
            // radioButton_Coding_ASCII
            // 
            this.radioButton_Coding_ASCII.AutoSize = true;
            this.radioButton_Coding_ASCII.Location = new System.Drawing.Point(403, 19);
            this.radioButton_Coding_ASCII.Name = "radioButton_Coding_ASCII";
            this.radioButton_Coding_ASCII.Size = new System.Drawing.Size(107, 17);
            this.radioButton_Coding_ASCII.TabIndex = 4;
            this.radioButton_Coding_ASCII.TabStop = true;
            this.radioButton_Coding_ASCII.Tag = "ASCII";
            this.radioButton_Coding_ASCII.Text = "ASCII 8-bit (DOS)";
            this.radioButton_Coding_ASCII.UseVisualStyleBackColor = true;
            this.radioButton_Coding_ASCII.CheckedChanged += new System.EventHandler(this.radioButtonCoding_CheckedChanged);
            // 
            // radioButton_Coding_ANSI
            // 
            this.radioButton_Coding_ANSI.AutoSize = true;
            this.radioButton_Coding_ANSI.Location = new System.Drawing.Point(277, 19);
            this.radioButton_Coding_ANSI.Name = "radioButton_Coding_ANSI";
            this.radioButton_Coding_ANSI.Size = new System.Drawing.Size(103, 17);
            this.radioButton_Coding_ANSI.TabIndex = 3;
            this.radioButton_Coding_ANSI.TabStop = true;
            this.radioButton_Coding_ANSI.Tag = "ANSI";
            this.radioButton_Coding_ANSI.Text = "ANSI (Windows)";
            this.radioButton_Coding_ANSI.UseVisualStyleBackColor = true;
            this.radioButton_Coding_ANSI.CheckedChanged += new System.EventHandler(this.radioButtonCoding_CheckedChanged);
            // 
            // radioButton_Coding_UTF8
            // 
            this.radioButton_Coding_UTF8.AutoSize = true;
            this.radioButton_Coding_UTF8.Location = new System.Drawing.Point(10, 19);
            this.radioButton_Coding_UTF8.Name = "radioButton_Coding_UTF8";
            this.radioButton_Coding_UTF8.Size = new System.Drawing.Size(55, 17);
            this.radioButton_Coding_UTF8.TabIndex = 0;
            this.radioButton_Coding_UTF8.TabStop = true;
            this.radioButton_Coding_UTF8.Tag = "UTF8";
            this.radioButton_Coding_UTF8.Text = "UTF-8";
            this.radioButton_Coding_UTF8.UseVisualStyleBackColor = true;
            this.radioButton_Coding_UTF8.CheckedChanged += new System.EventHandler(this.radioButtonCoding_CheckedChanged);
            // 
            // checkBox_CaseHeadline
            // 
            this.checkBox_CaseHeadline.AutoSize = true;
            this.checkBox_CaseHeadline.Location = new System.Drawing.Point(133, 23);
            this.checkBox_CaseHeadline.Name = "checkBox_CaseHeadline";
            this.checkBox_CaseHeadline.Size = new System.Drawing.Size(211, 17);
            this.checkBox_CaseHeadline.TabIndex = 1;
            this.checkBox_CaseHeadline.Text = "&Erste Zeile enthält Spaltenüberschriften";
            this.checkBox_CaseHeadline.UseVisualStyleBackColor = true;
            this.checkBox_CaseHeadline.CheckedChanged += new System.EventHandler(this.checkBoxCase_CheckedChanged);
            // 
            // textBoxLines
            // 
            this.textBoxLines.AcceptsReturn = true;
            this.textBoxLines.AcceptsTab = true;
            this.textBoxLines.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLines.Location = new System.Drawing.Point(8, 18);
            this.textBoxLines.Multiline = true;
            this.textBoxLines.Name = "textBoxLines";
            this.textBoxLines.ReadOnly = true;
            this.textBoxLines.Size = new System.Drawing.Size(662, 96);
            this.textBoxLines.TabIndex = 2;
            this.textBoxLines.WordWrap = false;
            // 
            // groupBoxContent
            // 
            this.groupBoxContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxContent.Controls.Add(this.textBoxLines);
            this.groupBoxContent.Controls.Add(this.labelStatus);
            this.groupBoxContent.Controls.Add(this.dataGridViewLines);
            this.groupBoxContent.Location = new System.Drawing.Point(18, 10);
            this.groupBoxContent.Name = "groupBoxContent";
            this.groupBoxContent.Size = new System.Drawing.Size(677, 143);
            this.groupBoxContent.TabIndex = 8;
            this.groupBoxContent.TabStop = false;
            this.groupBoxContent.Text = "Inhalt";
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(7, 121);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(10, 13);
            this.labelStatus.TabIndex = 1;
            this.labelStatus.Text = ".";
            // 
            // dataGridViewLines
            // 
            this.dataGridViewLines.AllowUserToAddRows = false;
            this.dataGridViewLines.AllowUserToDeleteRows = false;
            this.dataGridViewLines.AllowUserToResizeRows = false;
            this.dataGridViewLines.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewLines.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewLines.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridViewLines.Location = new System.Drawing.Point(7, 19);
            this.dataGridViewLines.Name = "dataGridViewLines";
            this.dataGridViewLines.Size = new System.Drawing.Size(664, 96);
            this.dataGridViewLines.TabIndex = 0;
            // 
            // groupBoxSpecialCases
            // 
            this.groupBoxSpecialCases.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSpecialCases.Controls.Add(this.label_EncloseMode);
            this.groupBoxSpecialCases.Controls.Add(this.comboTextBox_EncloseMode);
            this.groupBoxSpecialCases.Controls.Add(this.checkBox_CaseComment);
            this.groupBoxSpecialCases.Controls.Add(this.checkBox_CaseCsveditor);
            this.groupBoxSpecialCases.Controls.Add(this.checkBox_CaseHeadline);
            this.groupBoxSpecialCases.Location = new System.Drawing.Point(18, 233);
            this.groupBoxSpecialCases.Name = "groupBoxSpecialCases";
            this.groupBoxSpecialCases.Size = new System.Drawing.Size(678, 71);
            this.groupBoxSpecialCases.TabIndex = 10;
            this.groupBoxSpecialCases.TabStop = false;
            this.groupBoxSpecialCases.Text = "&Besonderheiten";
            // 
            // label_EncloseMode
            // 
            this.label_EncloseMode.AutoSize = true;
            this.label_EncloseMode.Location = new System.Drawing.Point(130, 47);
            this.label_EncloseMode.Name = "label_EncloseMode";
            this.label_EncloseMode.Size = new System.Drawing.Size(72, 13);
            this.label_EncloseMode.TabIndex = 3;
            this.label_EncloseMode.Text = "EncloseMode";
            // 
            // comboTextBox_EncloseMode
            // 
            this.comboTextBox_EncloseMode.EmptyAllowed = false;
            this.comboTextBox_EncloseMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboTextBox_EncloseMode.Location = new System.Drawing.Point(208, 43);
            this.comboTextBox_EncloseMode.Margin = new System.Windows.Forms.Padding(0);
            this.comboTextBox_EncloseMode.Name = "comboTextBox_EncloseMode";
            this.comboTextBox_EncloseMode.Size = new System.Drawing.Size(172, 22);
            this.comboTextBox_EncloseMode.TabIndex = 4;
            this.comboTextBox_EncloseMode.ValueChanged += new System.EventHandler(this.comboTextBox_EncloseMode_ValueChanged);
            // 
            // labelSpecialCharSplit
            // 
            this.labelSpecialCharSplit.AutoSize = true;
            this.labelSpecialCharSplit.Location = new System.Drawing.Point(6, 20);
            this.labelSpecialCharSplit.Name = "labelSpecialCharSplit";
            this.labelSpecialCharSplit.Size = new System.Drawing.Size(72, 13);
            this.labelSpecialCharSplit.TabIndex = 0;
            this.labelSpecialCharSplit.Text = "&Trennzeichen";
            // 
            // groupBoxSpecialChars
            // 
            this.groupBoxSpecialChars.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSpecialChars.Controls.Add(this.smartComboBox_CharEnclose);
            this.groupBoxSpecialChars.Controls.Add(this.smartComboBox_CharComment);
            this.groupBoxSpecialChars.Controls.Add(this.smartComboBox_CharSplit);
            this.groupBoxSpecialChars.Controls.Add(this.labelSpecialCharEnclose);
            this.groupBoxSpecialChars.Controls.Add(this.labelSpecialCharComment);
            this.groupBoxSpecialChars.Controls.Add(this.labelSpecialCharSplit);
            this.groupBoxSpecialChars.Location = new System.Drawing.Point(18, 314);
            this.groupBoxSpecialChars.Name = "groupBoxSpecialChars";
            this.groupBoxSpecialChars.Size = new System.Drawing.Size(678, 55);
            this.groupBoxSpecialChars.TabIndex = 11;
            this.groupBoxSpecialChars.TabStop = false;
            this.groupBoxSpecialChars.Text = "&Sonderzeichen";
            // 
            // smartComboBox_CharEnclose
            // 
            this.smartComboBox_CharEnclose.EmptyAllowed = false;
            this.smartComboBox_CharEnclose.Location = new System.Drawing.Point(572, 17);
            this.smartComboBox_CharEnclose.Margin = new System.Windows.Forms.Padding(0);
            this.smartComboBox_CharEnclose.Name = "smartComboBox_CharEnclose";
            this.smartComboBox_CharEnclose.Size = new System.Drawing.Size(71, 22);
            this.smartComboBox_CharEnclose.TabIndex = 7;
            this.smartComboBox_CharEnclose.ValueChanged += new System.EventHandler(this.smartComboBox_CharEnclose_ValueChanged);
            // 
            // smartComboBox_CharComment
            // 
            this.smartComboBox_CharComment.EmptyAllowed = false;
            this.smartComboBox_CharComment.Location = new System.Drawing.Point(326, 17);
            this.smartComboBox_CharComment.Margin = new System.Windows.Forms.Padding(0);
            this.smartComboBox_CharComment.Name = "smartComboBox_CharComment";
            this.smartComboBox_CharComment.Size = new System.Drawing.Size(75, 22);
            this.smartComboBox_CharComment.TabIndex = 6;
            // 
            // smartComboBox_CharSplit
            // 
            this.smartComboBox_CharSplit.EmptyAllowed = false;
            this.smartComboBox_CharSplit.Location = new System.Drawing.Point(87, 17);
            this.smartComboBox_CharSplit.Margin = new System.Windows.Forms.Padding(0);
            this.smartComboBox_CharSplit.Name = "smartComboBox_CharSplit";
            this.smartComboBox_CharSplit.Size = new System.Drawing.Size(77, 22);
            this.smartComboBox_CharSplit.TabIndex = 1;
            this.smartComboBox_CharSplit.ValueChanged += new System.EventHandler(this.smartComboBox_CharSplit_ValueChanged);
            // 
            // okCancel
            // 
            this.okCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.OkCancel;
            this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.All;
            ((System.Windows.Forms.Control)this.okCancel).Location = new System.Drawing.Point(0, 396);
            this.okCancel.Name = "okCancel";
            this.okCancel.Size = new System.Drawing.Size(719, 32);
            this.okCancel.TabIndex = 12;
            this.okCancel.Choosen += new lannevik.Actuator.OkCancelChoosen(this.okCancel_Choosen);
            // 
            // OpenTextFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(714, 428);
            this.Controls.Add(this.groupBoxEncoding);
            this.Controls.Add(this.groupBoxContent);
            this.Controls.Add(this.groupBoxSpecialCases);
            this.Controls.Add(this.groupBoxSpecialChars);
            this.Controls.Add(this.okCancel);
            this.KeyPreview = true;
            this.Name = "OpenTextFile";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "OpenTextFile";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OpenTextFile_FormClosing);
            this.Load += new System.EventHandler(this.OpenTextFile_Load);
            this.Shown += new System.EventHandler(this.OpenTextFile_Shown);
            this.groupBoxEncoding.ResumeLayout(false);
            this.groupBoxEncoding.PerformLayout();
            this.groupBoxContent.ResumeLayout(false);
            this.groupBoxContent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLines)).EndInit();
            this.groupBoxSpecialCases.ResumeLayout(false);
            this.groupBoxSpecialCases.PerformLayout();
            this.groupBoxSpecialChars.ResumeLayout(false);
            this.groupBoxSpecialChars.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label labelSpecialCharEnclose;
        private System.Windows.Forms.CheckBox checkBox_CaseComment;
        private System.Windows.Forms.Label labelSpecialCharComment;
        private System.Windows.Forms.CheckBox checkBox_CaseCsveditor;
        private System.Windows.Forms.GroupBox groupBoxEncoding;
        private System.Windows.Forms.RadioButton radioButton_Coding_UTF16BE;
        private System.Windows.Forms.RadioButton radioButton_Coding_UTF16LE;
        private System.Windows.Forms.RadioButton radioButton_Coding_ASCII;
        private System.Windows.Forms.RadioButton radioButton_Coding_ANSI;
        private System.Windows.Forms.RadioButton radioButton_Coding_UTF8;
        private System.Windows.Forms.CheckBox checkBox_CaseHeadline;
        private System.Windows.Forms.TextBox textBoxLines;
        private System.Windows.Forms.GroupBox groupBoxContent;
        private System.Windows.Forms.Label labelStatus;
        private lannevik.Actuator.GridView dataGridViewLines;
        private System.Windows.Forms.GroupBox groupBoxSpecialCases;
        private System.Windows.Forms.Label labelSpecialCharSplit;
        private System.Windows.Forms.GroupBox groupBoxSpecialChars;
        private lannevik.Actuator.ComboTextBox smartComboBox_CharSplit;
        private lannevik.Actuator.ComboTextBox smartComboBox_CharEnclose;
        private lannevik.Actuator.ComboTextBox smartComboBox_CharComment;
        private System.Windows.Forms.CheckBox checkBox_WriteBOM;
        private lannevik.Actuator.OkCancel okCancel;
        private lannevik.Actuator.ComboTextBox comboTextBox_EncloseMode;
        private System.Windows.Forms.Label label_EncloseMode;
    }
}
