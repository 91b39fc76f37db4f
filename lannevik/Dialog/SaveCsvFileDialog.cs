/*
 * Shows a CSV save-options dialog and a live text preview of the rows to be written. The caller
 * calls InitSave with the current coding settings and the row lists before the form is shown,
 * because the preview reads the rows and Value reads the stored settings. The Shown event and
 * every tick, combo or encoding change call UpdateView. UpdateView first runs CheckConditions,
 * which forces the ticks and enclose mode into a consistent state, colours invalid character
 * choices and sets the OK button style. It then reads the encoding and rebuilds the preview. Value
 * builds the result object from the controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static lannevik.IO.File;
using lannevik.Framework;
using lannevik.Structure;
using lannevik.Types;
using lannevik.Generics.Actuator;
using lannevik.Transform;
using lannevik.Actuator;

namespace lannevik.Dialog
{
    public partial class SaveCsvFileDialog : xForm
    {
        /// <summary>
        /// Settings object passed to InitSave; Value reads AdditionalSeperatorLine from it, so it
        /// must be set before Value is read.
        /// </summary>
        private TextFileCoding data;

        /// <summary>
        /// Rows rendered by PrepareTextPreview; each inner list holds the fields of one line and is
        /// passed to BuildCsvLine.
        /// </summary>
        private List<List<string>> item_list;
        private List<string> header_list;

        /// <summary>
        /// Refreshed by UpdateView from the selected encoding button on every change.
        /// </summary>
        private EncodingTypes encoding_type;

        public SaveCsvFileDialog()
        {
            InitializeComponent();

            // In the designer the form is only laid out, so the combo and value setup below is
            // skipped.
            if (Setting.Designtime == true) return;

            this.SpecialCasesEnabled = true;
            this.SpecialCharsEnabled = true;

            this.comboTextBox_EncloseMode.Init<EncloseMode>("EncloseMode", 3, 3, 4);

            // Each char combo first gets UpdateView as its callback, then its items from the enum
            // names, then a default value that InitSave may replace later.
            this.smartComboBox_CharSplit.Init(UpdateView);
            this.smartComboBox_CharSplit.Init<SplitChars>(Enumeration<SplitChars>.ToStringArray(), null, 3, 3, 10);
            this.smartComboBox_CharSplit.Value = SplitChars.Tab;

            this.smartComboBox_CharComment.Init(UpdateView);
            this.smartComboBox_CharComment.Init<CommentChars>(Enumeration<CommentChars>.ToStringArray(), null, 3, 3, 10);
            this.smartComboBox_CharComment.Value = CommentChars.Raute;

            this.smartComboBox_CharEnclose.Init(UpdateView);
            this.smartComboBox_CharEnclose.Init<EncloseChars>(Enumeration<EncloseChars>.ToStringArray(), null, 3, 3, 10);
            this.smartComboBox_CharEnclose.Value = EncloseChars.QuotationMark;

            // Set after the char combos are filled so the initial mode is All (every field enclosed).
            this.comboTextBox_EncloseMode.Value = EncloseMode.All;
        }

        private void OpenCsvFileDialog_Load(object sender, EventArgs e)
        {
            // Reads the owner's icon, so the dialog must be shown with an owner form.
            this.Icon = this.Owner.Icon;

            this.Scale(Setting.FontSize, true);

            // The saved position and size are restored after scaling to the font size.
            Persistence.FormAndControls.FormPosRestore(this, Persistence.FormAndControls.FormResizeMode.Enabled);
            Language.Paint(this);
        }

        #region Initialize

        private void OpenCsvFileDialog_Shown(object sender, EventArgs e)
        {
            // The first full refresh runs here rather than in the constructor, because only now
            // have InitSave's rows and settings been loaded.
            UpdateView();

            this.okCancel.Focus();
        }

        private void OpenTextFile_FormClosing(object sender, FormClosingEventArgs e)
        {
            Persistence.FormAndControls.FormPosSave(this);
        }

        public TextFileCoding Value
        {
            get
            {
                // A fresh object is filled on every read, so later control changes do not alter
                // earlier results.
                TextFileCoding rv = new TextFileCoding();

                lannevik.Generics.Actuator.UniControls.Pop(this, rv);
                // The encoding comes from the selector group, not from the stored settings, so the
                // user's last choice wins.
                rv.EncodingType = this.groupBoxEncoding.GetChecked<EncodingTypes>();

                rv.AdditionalSeperatorLine = this.data.AdditionalSeperatorLine;

                return rv;
            }
        }
        
        public void InitSave(TextFileCoding Data, List<List<string>> ItemList, List<string> HeaderList)
        {
            this.data = Data;

            this.item_list = ItemList;
            this.header_list = HeaderList;

            // Utf8NoBOM is stored as Utf8 before the encoding selector is set from it; whether a
            // BOM is written is held separately by the WriteBOM tick.
            if(this.data.EncodingType == EncodingTypes.Utf8NoBOM)
            {
                this.data.EncodingType = EncodingTypes.Utf8;
            }

            // With CSVeditor format on, the comment char and the headline and comment ticks are
            // disabled; the split and enclose chars stay enabled.
            var b = Data.CaseCsveditor;

            this.tickBox_CaseCsveditor.Checked = b;

            this.smartComboBox_CharComment.Value = this.data.CharComment;
            this.smartComboBox_CharComment.Enabled = !b;

            this.smartComboBox_CharSplit.Value = this.data.CharSplit;
            this.smartComboBox_CharSplit.Enabled = true;

            this.smartComboBox_CharEnclose.Value = this.data.CharEnclose;
            this.smartComboBox_CharEnclose.Enabled = true;

            this.tickBox_CaseHeadline.Checked = this.data.CaseHeadline;
            this.tickBox_CaseHeadline.Enabled = !b;

            this.tickBox_CaseComment.Checked = this.data.CaseComment;
            this.tickBox_CaseComment.Enabled = !b;

            this.tickBox_WriteBOM.Checked = this.data.WriteBOM;
            this.tickBox_CaseComment.Enabled = !b;

            this.groupBoxEncoding.SetChecked(this.data.EncodingType);

            // CSVeditor format overrides the values loaded above: hash comment char, enclose mode All,
            // comment and headline rows on, BOM on, UTF-8.
            if (b == true)
            {
                this.smartComboBox_CharComment.Value = CommentChars.Raute;
                this.comboTextBox_EncloseMode.Value = EncloseMode.All;
                this.tickBox_CaseComment.Checked = true;
                this.tickBox_CaseHeadline.Checked = true;
                this.tickBox_WriteBOM.Checked = true;
                this.groupBoxEncoding.SetChecked(EncodingTypes.Utf8);
            }
        }

        #endregion

        #region Other

        /// <summary>
        /// Renders every row as a CSV line with the chosen chars and enclose mode and joins the
        /// lines with CRLF. If the split or enclose char is invalid, the preview is left empty.
        /// </summary>
        private void PrepareTextPreview()
        {
            var b = this.item_list.Count;
            string s;
            char splitChar = Enumeration<SplitChars>.ToChar((SplitChars)this.smartComboBox_CharSplit.Value);
            char encloseChar = Enumeration<EncloseChars>.ToChar((EncloseChars)this.smartComboBox_CharEnclose.Value);
            char commentChar = Enumeration<CommentChars>.ToChar((CommentChars)this.smartComboBox_CharComment.Value);
            EncloseMode encloseMode = (EncloseMode)this.comboTextBox_EncloseMode.Value;
            string rv = "";

            if (splitChar.IsValidSplitChar() && encloseChar.IsValidEncloseChar())
            {
                if (this.tickBox_CaseHeadline.Checked == true)
                {
                    // The header line gets its own "\n" before the CRLF is added, and a leading
                    // '#' is swapped for the chosen comment char whether or not the comment tick
                    // is set.
                    s = this.header_list.BuildCsvLine(splitChar, encloseChar, encloseMode) + "\n";
                    if (s.Subtext(0, 1) == "#") s = commentChar.ToString() + s.Subtext(1);
                    rv += (s + "\r\n");
                }

                for (int i = 0; i < b; i++)
                {
                    s = this.item_list[i].BuildCsvLine(splitChar, encloseChar, encloseMode);
                    // For a row that renders as "#note": with comment rows ticked and comment char
                    // c it becomes c followed by "note"; unticked, the '#' is dropped and "note"
                    // is shown as plain data.
                    if (this.tickBox_CaseComment.Checked == true)
                    {
                        if (s.Subtext(0, 1) == "#") s = commentChar.ToString() + s.Subtext(1);
                    }
                    else
                    {
                        if (s.Subtext(0, 1) == "#") s = s.Subtext(1);
                    }
                    rv += (s + "\r\n");
                }

                if (this.tickBox_CaseCsveditor.Checked == true)
                {
                    // In CSVeditor format the whole text is prefixed with the comment char
                    // followed by the split char, so that pair comes before the first line.
                    rv = commentChar.ToString() + splitChar.ToString() + rv;
                }
            }
            this.textBoxLines.Text = rv;
        }

        /// <summary>
        /// Normalises the option controls and reports whether the current choices can be saved. It
        /// also switches the OK button between OkCancel and Cancel-only. Called only from
        /// UpdateView, before the preview is rebuilt.
        /// </summary>
        private bool CheckConditions()
        {
            bool Detail = false;
            char splitChar = Enumeration<SplitChars>.ToChar((SplitChars)this.smartComboBox_CharSplit.Value);
            char encloseChar = Enumeration<EncloseChars>.ToChar((EncloseChars)this.smartComboBox_CharEnclose.Value);
            char commentChar = Enumeration<CommentChars>.ToChar((CommentChars)this.smartComboBox_CharComment.Value);
            bool CaseCsveditor = this.tickBox_CaseCsveditor.Checked;
            bool CaseHeadline = this.tickBox_CaseHeadline.Checked;
            bool CaseComment = this.tickBox_CaseComment.Checked;
            EncloseMode eMode = (EncloseMode)this.comboTextBox_EncloseMode.Value;

            // CSVeditor format forces both the headline and comment ticks on; for example, ticking
            // CSVeditor with both unticked leaves both ticked and disabled.
            bool CaseHeadlineX = CaseHeadline || CaseCsveditor;
            bool CaseHeadlineEnabled = !CaseCsveditor;
            bool CaseCommentX = CaseComment || CaseCsveditor;
            bool CaseCommentEnabled = !CaseCsveditor;
            // The comment char can only be edited when comment rows are on and CSVeditor format is
            // off.
            bool commentCharEnabled = CaseCommentX && !CaseCsveditor;
            bool splitCharEnabled = true;
            // With Detail false, All applies when it is selected or when CSVeditor format
            // is on.
            bool ECModeQuoteMode = (eMode == EncloseMode.All) || (CaseCsveditor && !Detail);
            bool ECModeSingleChar = (eMode == EncloseMode.Minimal) && !CaseCsveditor && !Detail;
            bool ECModeEnabled = !CaseCsveditor && !Detail;

            this.tickBox_CaseHeadline.Checked = CaseHeadlineX;
            this.tickBox_CaseHeadline.Enabled = CaseHeadlineEnabled;
            this.tickBox_CaseComment.Checked = CaseCommentX;
            this.tickBox_CaseComment.Enabled = CaseCommentEnabled;
            this.tickBox_CaseCsveditor.Checked = CaseCsveditor;

            // All wins, then Minimal; any other selection falls back to None.
            if (ECModeQuoteMode == true)
            {
                this.comboTextBox_EncloseMode.Value = EncloseMode.All;
            }
            else if (ECModeSingleChar == true)
            {
                this.comboTextBox_EncloseMode.Value = EncloseMode.Minimal;
            }
            else
            {
                this.comboTextBox_EncloseMode.Value = EncloseMode.None;
            }
            this.comboTextBox_EncloseMode.Enabled = ECModeEnabled;
            this.label_EncloseMode.Enabled = ECModeEnabled;

            this.smartComboBox_CharComment.Enabled = commentCharEnabled;
            // When the comment combo is disabled its value is not checked, so a disabled combo
            // never blocks OK.
            bool commentOk = (CaseCsveditor && Detail) || (!commentCharEnabled) || (CaseCommentX && commentChar.IsValidCommentChar());
            if (commentOk == true)
            {
                this.smartComboBox_CharComment.BackColor = SystemColors.Window;
            }
            else
            {
                this.smartComboBox_CharComment.BackColor = Color.Tomato;
            }

            this.smartComboBox_CharSplit.Enabled = splitCharEnabled;
            // splitCharEnabled is always true here, so validity rests on IsValidSplitChar and,
            // while the comment char is editable, on the split char differing from the comment
            // char. For example, if comment rows are on and both chars are equal, the split combo
            // turns Tomato and OK is withdrawn.
            bool ok = CaseCsveditor || splitCharEnabled;
            ok = ok && splitChar.IsValidSplitChar();
            ok = ok && (!commentCharEnabled || (!(splitChar == commentChar)));
            if (ok == true)
            {
                this.smartComboBox_CharSplit.BackColor = SystemColors.Window;
            }
            else
            {
                this.smartComboBox_CharSplit.BackColor = Color.Tomato;
            }

            var encloseOk = encloseChar.IsValidEncloseChar();

            if (encloseOk == true)
            {
                this.smartComboBox_CharEnclose.BackColor = SystemColors.Window;
            }
            else
            {
                this.smartComboBox_CharEnclose.BackColor = Color.Tomato;
            }

            var aok = commentOk && ok && encloseOk;
            // Any invalid char leaves only Cancel, so the dialog cannot be confirmed with a broken
            // setup.
            var style = aok == true ? OkClickStyles.OkCancel : OkClickStyles.Cancel;
            this.okCancel.Style = style;

            this.groupBoxSpecialCases.Enabled = SpecialCasesEnabled;
            this.groupBoxSpecialChars.Enabled = SpecialCharsEnabled;

            return aok;
        }

        /// <summary>
        /// The single refresh path: validation must run before the preview, because CheckConditions
        /// can change the ticks and enclose mode that PrepareTextPreview reads.
        /// </summary>
        private void UpdateView()
        {
            Feedback.WaitCursor(true, null);

            CheckConditions();

            this.encoding_type = this.groupBoxEncoding.GetChecked<EncodingTypes>();

            PrepareTextPreview();

            Feedback.WaitCursor(false, null);
        }

        public bool SpecialCasesEnabled { get; set; }

        public bool SpecialCharsEnabled { get; set; }

        #endregion

        #region Interactive

        private void tickBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        private void radioButtonCoding_CheckedChanged(object sender, EventArgs e)
        {
            var rb = (SelectorButton)sender;
            UpdateView();
        }


        private void smartComboBox_CharSplit_ValueChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        private void smartComboBox_CharEnclose_ValueChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        private void comboTextBox_EncloseMode_ValueChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        /// <summary>
        /// Both results return without further action here; closing follows the okCancel control,
        /// which the designer sets to close the form on OK or Cancel.
        /// </summary>
        private void okCancel_Choosen(OkCancelResults Result)
        {
            if (Result != OkCancelResults.Ok)
            {
                return;
            }
        }
        #endregion


    }
}
