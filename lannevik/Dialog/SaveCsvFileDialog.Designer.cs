namespace lannevik.Dialog
{
    partial class SaveCsvFileDialog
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelSpecialCharEnclose = new System.Windows.Forms.Label();
            this.tickBox_CaseComment = new lannevik.Actuator.TickBox();
            this.labelSpecialCharComment = new System.Windows.Forms.Label();
            this.tickBox_CaseCsveditor = new lannevik.Actuator.TickBox();
            this.tickBox_CaseHeadline = new lannevik.Actuator.TickBox();
            this.groupBoxContent = new System.Windows.Forms.GroupBox();
            this.textBoxLines = new System.Windows.Forms.TextBox();
            this.groupBoxSpecialCases = new System.Windows.Forms.GroupBox();
            this.label_EncloseMode = new System.Windows.Forms.Label();
            this.comboTextBox_EncloseMode = new lannevik.Actuator.ComboTextBox();
            this.labelSpecialCharSplit = new System.Windows.Forms.Label();
            this.groupBoxSpecialChars = new System.Windows.Forms.GroupBox();
            this.smartComboBox_CharEnclose = new lannevik.Actuator.ComboTextBox();
            this.smartComboBox_CharComment = new lannevik.Actuator.ComboTextBox();
            this.smartComboBox_CharSplit = new lannevik.Actuator.ComboTextBox();
            this.okCancel = new lannevik.Actuator.OkCancel();
            this.selectorButton_Coding_UTF8 = new lannevik.Actuator.SelectorButton();
            this.selectorButton_Coding_UTF16LE = new lannevik.Actuator.SelectorButton();
            this.selectorButton_Coding_ASCII = new lannevik.Actuator.SelectorButton();
            this.selectorButton_Coding_UTF16BE = new lannevik.Actuator.SelectorButton();
            this.selectorButton_Coding_ANSI = new lannevik.Actuator.SelectorButton();
            this.groupBoxEncoding = new lannevik.Actuator.SelectorGroupBox();
            this.tickBox_WriteBOM = new lannevik.Actuator.TickBox();
            this.groupBoxContent.SuspendLayout();
            this.groupBoxSpecialCases.SuspendLayout();
            this.groupBoxSpecialChars.SuspendLayout();
            this.groupBoxEncoding.SuspendLayout();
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
            // tickBox_CaseComment
            // 
            this.tickBox_CaseComment.AutoSize = true;
            this.tickBox_CaseComment.Location = new System.Drawing.Point(394, 23);
            this.tickBox_CaseComment.Name = "tickBox_CaseComment";
            this.tickBox_CaseComment.Size = new System.Drawing.Size(171, 21);
            this.tickBox_CaseComment.TabIndex = 2;
            this.tickBox_CaseComment.Text = "&Kommentarzeilen";
            this.tickBox_CaseComment.Value = false;
            this.tickBox_CaseComment.ValueChanged += new System.EventHandler(this.tickBox_CheckedChanged);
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
            // tickBox_CaseCsveditor
            // 
            this.tickBox_CaseCsveditor.AutoSize = true;
            this.tickBox_CaseCsveditor.Checked = true;
            this.tickBox_CaseCsveditor.Location = new System.Drawing.Point(10, 23);
            this.tickBox_CaseCsveditor.Name = "tickBox_CaseCsveditor";
            this.tickBox_CaseCsveditor.Size = new System.Drawing.Size(116, 21);
            this.tickBox_CaseCsveditor.TabIndex = 0;
            this.tickBox_CaseCsveditor.Text = "&CSVeditor Format";
            this.tickBox_CaseCsveditor.Value = true;
            this.tickBox_CaseCsveditor.ValueChanged += new System.EventHandler(this.tickBox_CheckedChanged);
            // 
            // tickBox_CaseHeadline
            // 
            this.tickBox_CaseHeadline.AutoSize = true;
            this.tickBox_CaseHeadline.Location = new System.Drawing.Point(132, 23);
            this.tickBox_CaseHeadline.Name = "tickBox_CaseHeadline";
            this.tickBox_CaseHeadline.Size = new System.Drawing.Size(225, 21);
            this.tickBox_CaseHeadline.TabIndex = 1;
            this.tickBox_CaseHeadline.Text = "&Erste Zeile enthält Spaltenüberschriften";
            this.tickBox_CaseHeadline.Value = false;
            this.tickBox_CaseHeadline.ValueChanged += new System.EventHandler(this.tickBox_CheckedChanged);
            // 
            // groupBoxContent
            // 
            this.groupBoxContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxContent.Controls.Add(this.textBoxLines);
            this.groupBoxContent.Location = new System.Drawing.Point(18, 10);
            this.groupBoxContent.Name = "groupBoxContent";
            this.groupBoxContent.Size = new System.Drawing.Size(677, 151);
            this.groupBoxContent.TabIndex = 0;
            this.groupBoxContent.TabStop = false;
            this.groupBoxContent.Text = "Inhalt";
            // 
            // textBoxLines
            // 
            this.textBoxLines.AcceptsReturn = true;
            this.textBoxLines.AcceptsTab = true;
            this.textBoxLines.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLines.Location = new System.Drawing.Point(7, 13);
            this.textBoxLines.Multiline = true;
            this.textBoxLines.Name = "textBoxLines";
            this.textBoxLines.ReadOnly = true;
            this.textBoxLines.Size = new System.Drawing.Size(662, 124);
            this.textBoxLines.TabIndex = 0;
            this.textBoxLines.WordWrap = false;
            // 
            // groupBoxSpecialCases
            // 
            this.groupBoxSpecialCases.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSpecialCases.Controls.Add(this.label_EncloseMode);
            this.groupBoxSpecialCases.Controls.Add(this.comboTextBox_EncloseMode);
            this.groupBoxSpecialCases.Controls.Add(this.tickBox_CaseComment);
            this.groupBoxSpecialCases.Controls.Add(this.tickBox_CaseCsveditor);
            this.groupBoxSpecialCases.Controls.Add(this.tickBox_CaseHeadline);
            this.groupBoxSpecialCases.Location = new System.Drawing.Point(18, 233);
            this.groupBoxSpecialCases.Name = "groupBoxSpecialCases";
            this.groupBoxSpecialCases.Size = new System.Drawing.Size(678, 71);
            this.groupBoxSpecialCases.TabIndex = 2;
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
            this.comboTextBox_EncloseMode.Index = -1;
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
            this.groupBoxSpecialChars.TabIndex = 3;
            this.groupBoxSpecialChars.TabStop = false;
            this.groupBoxSpecialChars.Text = "&Sonderzeichen";
            // 
            // smartComboBox_CharEnclose
            // 
            this.smartComboBox_CharEnclose.EmptyAllowed = false;
            this.smartComboBox_CharEnclose.Index = -1;
            this.smartComboBox_CharEnclose.Location = new System.Drawing.Point(572, 17);
            this.smartComboBox_CharEnclose.Margin = new System.Windows.Forms.Padding(0);
            this.smartComboBox_CharEnclose.Name = "smartComboBox_CharEnclose";
            this.smartComboBox_CharEnclose.Size = new System.Drawing.Size(71, 22);
            this.smartComboBox_CharEnclose.TabIndex = 5;
            this.smartComboBox_CharEnclose.ValueChanged += new System.EventHandler(this.smartComboBox_CharEnclose_ValueChanged);
            // 
            // smartComboBox_CharComment
            // 
            this.smartComboBox_CharComment.EmptyAllowed = false;
            this.smartComboBox_CharComment.Index = -1;
            this.smartComboBox_CharComment.Location = new System.Drawing.Point(326, 17);
            this.smartComboBox_CharComment.Margin = new System.Windows.Forms.Padding(0);
            this.smartComboBox_CharComment.Name = "smartComboBox_CharComment";
            this.smartComboBox_CharComment.Size = new System.Drawing.Size(75, 22);
            this.smartComboBox_CharComment.TabIndex = 3;
            // 
            // smartComboBox_CharSplit
            // 
            this.smartComboBox_CharSplit.EmptyAllowed = false;
            this.smartComboBox_CharSplit.Index = -1;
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
            this.okCancel.TabIndex = 4;
            this.okCancel.Choosen += new lannevik.Actuator.OkCancelChoosen(this.okCancel_Choosen);
            // 
            // selectorButton_Coding_UTF8
            // 
            this.selectorButton_Coding_UTF8.Location = new System.Drawing.Point(6, 16);
            this.selectorButton_Coding_UTF8.Name = "selectorButton_Coding_UTF8";
            this.selectorButton_Coding_UTF8.Selected = true;
            this.selectorButton_Coding_UTF8.Size = new System.Drawing.Size(56, 21);
            this.selectorButton_Coding_UTF8.TabIndex = 0;
            this.selectorButton_Coding_UTF8.Tag = "UTF8";
            this.selectorButton_Coding_UTF8.Text = "Utf-&8";
            this.selectorButton_Coding_UTF8.Value = true;
            this.selectorButton_Coding_UTF8.ValueChanged += new System.EventHandler(this.radioButtonCoding_CheckedChanged);
            // 
            // selectorButton_Coding_UTF16LE
            // 
            this.selectorButton_Coding_UTF16LE.Location = new System.Drawing.Point(169, 16);
            this.selectorButton_Coding_UTF16LE.Name = "selectorButton_Coding_UTF16LE";
            this.selectorButton_Coding_UTF16LE.Size = new System.Drawing.Size(77, 21);
            this.selectorButton_Coding_UTF16LE.TabIndex = 2;
            this.selectorButton_Coding_UTF16LE.Tag = "UTF16LE";
            this.selectorButton_Coding_UTF16LE.Text = "Utf-16 &LE";
            this.selectorButton_Coding_UTF16LE.ValueChanged += new System.EventHandler(this.radioButtonCoding_CheckedChanged);
            // 
            // selectorButton_Coding_ASCII
            // 
            this.selectorButton_Coding_ASCII.Location = new System.Drawing.Point(363, 16);
            this.selectorButton_Coding_ASCII.Name = "selectorButton_Coding_ASCII";
            this.selectorButton_Coding_ASCII.Size = new System.Drawing.Size(150, 21);
            this.selectorButton_Coding_ASCII.TabIndex = 4;
            this.selectorButton_Coding_ASCII.Tag = "ASCII";
            this.selectorButton_Coding_ASCII.Text = "ASCII 8-bit (&DOS)";
            this.selectorButton_Coding_ASCII.ValueChanged += new System.EventHandler(this.radioButtonCoding_CheckedChanged);
            // 
            // selectorButton_Coding_UTF16BE
            // 
            this.selectorButton_Coding_UTF16BE.Location = new System.Drawing.Point(79, 16);
            this.selectorButton_Coding_UTF16BE.Name = "selectorButton_Coding_UTF16BE";
            this.selectorButton_Coding_UTF16BE.Size = new System.Drawing.Size(84, 21);
            this.selectorButton_Coding_UTF16BE.TabIndex = 1;
            this.selectorButton_Coding_UTF16BE.Tag = "UTF16BE";
            this.selectorButton_Coding_UTF16BE.Text = "Utf-16 &BE";
            this.selectorButton_Coding_UTF16BE.ValueChanged += new System.EventHandler(this.radioButtonCoding_CheckedChanged);
            // 
            // selectorButton_Coding_ANSI
            // 
            this.selectorButton_Coding_ANSI.Location = new System.Drawing.Point(252, 16);
            this.selectorButton_Coding_ANSI.Name = "selectorButton_Coding_ANSI";
            this.selectorButton_Coding_ANSI.Size = new System.Drawing.Size(105, 21);
            this.selectorButton_Coding_ANSI.TabIndex = 3;
            this.selectorButton_Coding_ANSI.Tag = "ANSI";
            this.selectorButton_Coding_ANSI.Text = "ANSI (&Windows)";
            this.selectorButton_Coding_ANSI.ValueChanged += new System.EventHandler(this.radioButtonCoding_CheckedChanged);
            // 
            // groupBoxEncoding
            // 
            this.groupBoxEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxEncoding.Controls.Add(this.tickBox_WriteBOM);
            this.groupBoxEncoding.Controls.Add(this.selectorButton_Coding_UTF8);
            this.groupBoxEncoding.Controls.Add(this.selectorButton_Coding_UTF16BE);
            this.groupBoxEncoding.Controls.Add(this.selectorButton_Coding_ASCII);
            this.groupBoxEncoding.Controls.Add(this.selectorButton_Coding_ANSI);
            this.groupBoxEncoding.Controls.Add(this.selectorButton_Coding_UTF16LE);
            this.groupBoxEncoding.Location = new System.Drawing.Point(18, 167);
            this.groupBoxEncoding.Name = "groupBoxEncoding";
            this.groupBoxEncoding.Size = new System.Drawing.Size(677, 60);
            this.groupBoxEncoding.TabIndex = 1;
            this.groupBoxEncoding.TabStop = false;
            // 
            // tickBox_WriteBOM
            // 
            this.tickBox_WriteBOM.Location = new System.Drawing.Point(6, 38);
            this.tickBox_WriteBOM.Name = "tickBox_WriteBOM";
            this.tickBox_WriteBOM.Size = new System.Drawing.Size(419, 22);
            this.tickBox_WriteBOM.TabIndex = 5;
            this.tickBox_WriteBOM.Text = "Byte Order Mark (BOM) schreiben";
            this.tickBox_WriteBOM.Value = false;
            // 
            // SaveCsvFileDialog
            // 
            this.ClientSize = new System.Drawing.Size(714, 428);
            this.Controls.Add(this.groupBoxEncoding);
            this.Controls.Add(this.groupBoxContent);
            this.Controls.Add(this.groupBoxSpecialCases);
            this.Controls.Add(this.groupBoxSpecialChars);
            this.Controls.Add(this.okCancel);
            this.KeyPreview = true;
            this.Name = "SaveCsvFileDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "OpenCsvFileDialog";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OpenTextFile_FormClosing);
            this.Load += new System.EventHandler(this.OpenCsvFileDialog_Load);
            this.Shown += new System.EventHandler(this.OpenCsvFileDialog_Shown);
            this.groupBoxContent.ResumeLayout(false);
            this.groupBoxContent.PerformLayout();
            this.groupBoxSpecialCases.ResumeLayout(false);
            this.groupBoxSpecialCases.PerformLayout();
            this.groupBoxSpecialChars.ResumeLayout(false);
            this.groupBoxSpecialChars.PerformLayout();
            this.groupBoxEncoding.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelSpecialCharEnclose;
        private lannevik.Actuator.TickBox tickBox_CaseComment;
        private System.Windows.Forms.Label labelSpecialCharComment;
        private lannevik.Actuator.TickBox tickBox_CaseCsveditor;
        private lannevik.Actuator.TickBox tickBox_CaseHeadline;
        private System.Windows.Forms.GroupBox groupBoxContent;
        private System.Windows.Forms.GroupBox groupBoxSpecialCases;
        private System.Windows.Forms.Label labelSpecialCharSplit;
        private System.Windows.Forms.GroupBox groupBoxSpecialChars;
        private lannevik.Actuator.ComboTextBox smartComboBox_CharSplit;
        private lannevik.Actuator.ComboTextBox smartComboBox_CharEnclose;
        private lannevik.Actuator.ComboTextBox smartComboBox_CharComment;
        private lannevik.Actuator.OkCancel okCancel;
        private lannevik.Actuator.ComboTextBox comboTextBox_EncloseMode;
        private System.Windows.Forms.Label label_EncloseMode;
        private lannevik.Actuator.SelectorButton selectorButton_Coding_UTF8;
        private lannevik.Actuator.SelectorButton selectorButton_Coding_UTF16LE;
        private lannevik.Actuator.SelectorButton selectorButton_Coding_ASCII;
        private lannevik.Actuator.SelectorButton selectorButton_Coding_UTF16BE;
        private lannevik.Actuator.SelectorButton selectorButton_Coding_ANSI;
        private lannevik.Actuator.SelectorGroupBox groupBoxEncoding;
        private System.Windows.Forms.TextBox textBoxLines;
        private lannevik.Actuator.TickBox tickBox_WriteBOM;
    }
}
