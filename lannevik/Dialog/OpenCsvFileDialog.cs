/*
 * Previews the start of a raw byte buffer as a CSV table and lets the user choose the text
 * encoding, the separator, comment and enclose characters, and header and comment handling. The
 * caller hands over the settings and bytes through InitOpen before showing the form. On Shown the
 * settings are pushed into the controls, a byte order mark is detected, up to ten lines are
 * decoded and the first line is probed for the CSVeditor format. After that, the change handlers
 * call UpdateView, which reads the controls into fields, validates them, decodes the lines again
 * and rebuilds the grid. Value reads the result back from the controls.
 */
using lannevik.Actuator;
using lannevik.Framework;
using static lannevik.Framework.Persistence;
using lannevik.Generics;
using lannevik.Generics.Actuator;
using lannevik.IO;
using lannevik.Structure;
using lannevik.Transform;
using lannevik.Types;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace lannevik.Dialog
{
    public partial class OpenCsvFileDialog : xForm
    {
        /// <summary>
        /// Settings handed in by InitOpen. They seed the controls on Shown and supply the fallback
        /// encoding, and their AdditionalSeperatorLine flag is used for the preview and copied into
        /// Value. They must be set before the form is shown or Value is read.
        /// </summary>
        private TextFileCoding data = null;
        private bool first_check = true;

        /// <summary>
        /// Up to ten decoded lines from the start of raw_data, replaced on every UpdateView. A line
        /// whose read throws is left out, so the list can be shorter.
        /// </summary>
        private List<string> present_lines = null;
        private List<List<string>> item_list = null;
        private List<string> header_list = null;
        private GridView GV;

        /// <summary>
        /// Private copy of only the first Length bytes given to InitOpen, so later changes to the
        /// caller's array do not reach the preview.
        /// </summary>
        private byte[] raw_data;

        /// <summary>
        /// Set from byte order mark detection in InitShown, then overwritten from the encoding
        /// selector on each UpdateView before the lines are decoded again.
        /// </summary>
        private EncodingTypes encoding_type;
        /// <summary>
        /// True when InitShown found a byte order mark. PrepareRawData then starts reading after
        /// the mark's length for the current encoding_type.
        /// </summary>
        private bool overread_byteordermark = false;

        private char comment_char;
        private char split_char;
        private char enclose_char;

        /// <summary>
        /// Copies of the tick box states taken by GetDialogValues, so CheckConditions works from
        /// one snapshot instead of reading controls it is itself changing.
        /// </summary>
        private bool has_csv_editor_format = false;
        private bool has_headline;
        private bool has_comment;

        private EncloseMode enclose_mode = EncloseMode.Minimal;

        public OpenCsvFileDialog()
        {
            InitializeComponent();

            // In the designer the custom controls are not set up, so none of the runtime setup
            // below runs there.
            if (Setting.Designtime)
            {
                return;
            }

            // Both group boxes stay usable unless a caller clears these properties.
            // CheckConditions applies them on every update.
            SpecialCasesEnabled = true;
            SpecialCharsEnabled = true;

            comboTextBox_EncloseMode.Init<EncloseMode>("EncloseMode", 3, 3, 4);

            GV = dataGridViewLines;
            GV.IsUndoAction = true;

            // Each combo gets UpdateView as a callback, then the enum's names as its items. The
            // defaults set here are replaced in InitShown by the characters from data.
            smartComboBox_CharSplit.Init(
                delegate { UpdateView(); }
                );
            smartComboBox_CharSplit.Init<SplitChars>(
                Enumeration<SplitChars>.ToStringArray(),
                null, 3, 3, 10);
            smartComboBox_CharSplit.Value = SplitChars.Tab;

            smartComboBox_CharComment.Init(
                delegate { UpdateView(); }
                );
            smartComboBox_CharComment.Init<CommentChars>(
                Enumeration<CommentChars>.ToStringArray(),
                null, 3, 3, 10);
            smartComboBox_CharComment.Value = CommentChars.Raute;

            smartComboBox_CharEnclose.Init(
                delegate { UpdateView(); }
                );
            smartComboBox_CharEnclose.Init<EncloseChars>(
                Enumeration<EncloseChars>.ToStringArray(),
                null, 3, 3, 10);
            smartComboBox_CharEnclose.Value = EncloseChars.QuotationMark;
        }

        private void OpenCsvFileDialog_Load(object sender, EventArgs e)
        {
            // Takes the owner's icon, so the dialog has to be shown with an owner. Scaling,
            // restoring the saved position and translating the texts happen once before the first
            // display.
            Icon = Owner.Icon;
            Scale(Setting.FontSize, true);

            FormAndControls.FormPosRestore(this, FormAndControls.FormResizeMode.Enabled);
            Framework.Language.Paint(this);
        }

        private void OpenCsvFileDialog_Shown(object sender, EventArgs e)
        {
            // The settings are pushed into the controls before InitShown, which then sets the
            // encoding and the characters itself. UpdateView builds the first preview from the
            // resulting control state.
            UniControls.Push(data, this);
            okCancel.Focus();
            InitShown();
            UpdateView();
        }

        private void OpenTextFile_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves the window position that OpenCsvFileDialog_Load restores on the next opening.
            FormAndControls.FormPosSave(this);
        }

        public TextFileCoding Value
        {
            get
            {
                // Builds a new object on every read: the control values are popped into it, the
                // encoding comes from the selector, and AdditionalSeperatorLine is taken unchanged
                // from data because no control edits it.
                TextFileCoding result = new TextFileCoding();

                UniControls.Pop(this, result);
                result.EncodingType = groupBoxEncoding.GetChecked<EncodingTypes>();
                result.AdditionalSeperatorLine = data.AdditionalSeperatorLine;
                return result;
            }
        }

        /// <summary>
        /// Must be called before the dialog is shown. Length must not exceed RawData.Length or
        /// Array.Copy throws; for example, RawData of 4096 bytes with Length 1200 keeps bytes 0 to
        /// 1199.
        /// </summary>
        public void InitOpen(TextFileCoding Data, byte[] RawData, int Length)
        {
            data = Data;

            raw_data = new byte[Length];
            Array.Copy(RawData, 0, raw_data, 0, Length);
        }

        private void InitShown()
        {
            // A detected byte order mark wins over the stored setting. Without one the stored
            // encoding is used, and ANSI when that is AUTO.
            encoding_type = ByteOrderMark.DetectEncodingType(raw_data, true);

            if (encoding_type != EncodingTypes.AUTO)
            {
                overread_byteordermark = true;
                groupBoxEncoding.SetChecked(encoding_type);
            }
            else
            {
                overread_byteordermark = false;
                if (data.EncodingType != EncodingTypes.AUTO)
                {
                    groupBoxEncoding.SetChecked(data.EncodingType);
                }
                else
                {
                    groupBoxEncoding.SetChecked(EncodingTypes.ANSI);
                }
            }

            // enclose_char still holds its default here because GetDialogValues has not run yet,
            // so the decode below uses that default. UpdateView, which runs right after on Shown,
            // decodes again with the selected character.
            smartComboBox_CharSplit.Text = data.CharSplit.ToString();
            smartComboBox_CharEnclose.Text = data.CharEnclose.ToString();
            smartComboBox_CharComment.Text = data.CharComment.ToString();

            PrepareRawData();
            // Runs after the decode because it inspects present_lines[0].
            CheckCsvEditorFormat();
        }

        private void PrepareRawData()
        {
            int i;
            System.IO.MemoryStream test_ms = new System.IO.MemoryStream(raw_data);

            if (overread_byteordermark)
            {
                test_ms.Position = ByteOrderMark.GetByteOrderMarkLength(encoding_type);
            }

            LineReader lr;
            System.Text.Encoding enc = ByteOrderMark.GetEncoding(encoding_type, false);

            lr = new LineReader(test_ms, enc, enclose_char, false);

            present_lines = new List<string>();

            // Reads a fixed ten lines. A read that throws adds nothing, so a failure shortens the
            // preview instead of aborting it.
            for (i = 0; i < 10; i++)
            {
                try
                {
                    present_lines.Add(lr.ReadLine());
                }
                catch (Exception)
                {
                }
            }
        }

        private void PrepareTablePreview()
        {
            bool consistent = true;
            int i, j;
            int column_count = 0;
            int offset = 0;

            offset = 0;
            if (tickBox_CaseHeadline.Checked)
            {
                offset = -1;
            }

            GV.Clear(false);

            if (present_lines == null)
            {
                return;
            }

            // Starts with one column and widens to the line with the most fields.
            GV.AddColumns(1, false);
            GV.AddRows(present_lines.Count + offset, false);

            string s;
            for (i = 0; i < present_lines.Count; i++)
            {
                s = present_lines[i];

                if (i == 0 && has_csv_editor_format)
                {
                    try
                    {
                        comment_char = (char)s.Lefttext(1)[0];
                    }
                    catch (Exception)
                    {
                        comment_char = (char)CommentChars.Raute;
                    }
                    smartComboBox_CharComment.Text = comment_char.ToString().Lefttext(1);

                    try
                    {
                        split_char = (char)s.Subtext(1, 1)[0];
                    }
                    catch (Exception)
                    {
                        split_char = (char)SplitChars.Comma;
                    }
                    smartComboBox_CharSplit.Text = split_char.ToString();

                    s = s.Subtext(2);
                }

                if (i == 0 && data.AdditionalSeperatorLine)
                {
                    //header line with seperators - skip this line
                }
                else
                {
                    try
                    {
                        List<string> item_list = s.Dissect(split_char, enclose_char);

                        if (i == 0 || (i == 1 && data.AdditionalSeperatorLine))
                        {
                            column_count = item_list.Count;
                        }

                        // A line whose field count differs raises the warning, but single-field
                        // lines are exempt; for example, with a 3-field first line, "x;y" warns
                        // while a line without any separator does not.
                        if (i != 0 && item_list.Count != column_count && item_list.Count != 1)
                        {
                            consistent = false;
                        }

                        if (item_list.Count > GV.Columns.Count)
                        {
                            GV.AddColumns(item_list.Count - GV.Columns.Count, false);
                        }

                        if (i == 0 && offset == -1)
                        {
                            for (j = 0; j < item_list.Count; j++)
                            {
                                GV.SetColumnHeader(j, item_list[j]);
                            }
                        }
                        else
                        {
                            for (j = 0; j < item_list.Count; j++)
                            {
                                GV.SetCell(i + offset, j, item_list[j], false);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            s = "";
            if (!consistent)
            {
                s = "Warnung: unterschiedliche Anzahl Spalten!";
            }
            // The status text is replaced on every rebuild and is empty when all lines agree; the
            // background colour is set either way.
            labelStatus.Text = s;
            labelStatus.BackColor = System.Drawing.Color.LightSalmon;
        }

        private void GetDialogValues()
        {
            // Reads every dialog value in one place so that CheckConditions and the preview work
            // from the same state.
            split_char = Enumeration.ToChar((System.Enum)smartComboBox_CharSplit.Value);
            comment_char = Enumeration.ToChar((System.Enum)smartComboBox_CharComment.Value);
            enclose_char = Enumeration.ToChar((System.Enum)smartComboBox_CharEnclose.Value);

            has_csv_editor_format = tickBox_CaseCsveditor.Checked;
            has_comment = tickBox_CaseComment.Checked;
            has_headline = tickBox_CaseHeadline.Checked;

            // With no selection, enclose_mode keeps its previous value, which starts as Minimal.
            if (comboTextBox_EncloseMode.Value != null)
            {
                enclose_mode = (EncloseMode)comboTextBox_EncloseMode.Value;
            }
        }

        private bool CheckCsvEditorFormat()
        {
            bool result = true;
            char c = Enumeration.ToChar((System.Enum)smartComboBox_CharSplit.Value);

            char comment = (char)CommentChars.Raute;

            if (present_lines == null || present_lines.Count == 0)
            {
                result = false;
            }

            if (result)
            {
                result = present_lines[0] != null;
            }

            if (result)
            {
                result = present_lines[0].Length >= 2;
            }

            if (true == result)
            {
                string s = present_lines[0];

                comment = s[0];
                c = s[1];
                result = c.IsValidSplitChar();
                result = result && comment == (char)CommentChars.Raute;

                result = result && comment != c;
            }

            // On success the characters are taken from the line and the controls are locked and
            // ticked as in the CSVeditor tick handler. On failure nothing changes, so the tick
            // boxes keep their designer states.
            if (result)
            {
                smartComboBox_CharSplit.Value = (SplitChars)c;
                smartComboBox_CharComment.Value = (CommentChars)comment;

                smartComboBox_CharSplit.Enabled = false;
                smartComboBox_CharComment.Enabled = false;
                smartComboBox_CharComment.Value = CommentChars.Raute;

                tickBox_CaseHeadline.Enabled = false;
                tickBox_CaseHeadline.Checked = true;
                tickBox_CaseComment.Enabled = false;
                tickBox_CaseComment.Checked = true;

                tickBox_CaseCsveditor.Enabled = true;
                tickBox_CaseCsveditor.Checked = true;
            }

            return result;
        }

        private bool CheckConditions()
        {
            // Derives each control's checked and enabled state from the snapshot. CSVeditor format
            // forces headline and comment on and locks them, the two character combos and the
            // enclose mode combo.
            bool csv_editor_format = has_csv_editor_format;
            bool headline_enabled = has_headline || csv_editor_format;
            bool headline_checkable = csv_editor_format == false;
            bool comment_enabled = has_comment || csv_editor_format;
            bool comment_checkable = csv_editor_format == false;
            bool encloseCheckable;
            bool encloseMultilineChecked;
            bool enclose_mode_comboable;

            bool comment_charable = comment_enabled && csv_editor_format == false;
            bool split_charable = csv_editor_format == false;

            bool enclose_mode_multiline = enclose_mode == EncloseMode.All;

            encloseMultilineChecked = false;
            encloseCheckable = csv_editor_format == false;

            tickBox_CaseHeadline.Checked = headline_enabled;
            tickBox_CaseHeadline.Enabled = headline_checkable;

            tickBox_CaseComment.Checked = comment_enabled;
            tickBox_CaseComment.Enabled = comment_checkable;

            // Only All is kept as it is; any other mode is written back as Minimal.
            if (enclose_mode_multiline)
            {
                comboTextBox_EncloseMode.Value = EncloseMode.All;
            }
            else if (encloseMultilineChecked)
            {
                comboTextBox_EncloseMode.Value = EncloseMode.Compact;
            }
            else
            {
                comboTextBox_EncloseMode.Value = EncloseMode.Minimal;
            }
            enclose_mode_comboable = encloseCheckable;
            comboTextBox_EncloseMode.Enabled = enclose_mode_comboable;

            label_EncloseMode.Enabled = encloseCheckable;

            smartComboBox_CharComment.Enabled = comment_charable;
            // The comment character only counts as invalid when its combo is active and comments
            // are on. In CSVeditor format it is always accepted.
            bool comment_char_valid =
                csv_editor_format || comment_charable == false ||
                comment_enabled && comment_char.IsValidCommentChar();
            if (comment_char_valid)
            {
                smartComboBox_CharComment.BackColor = System.Drawing.SystemColors.Window;
            }
            else
            {
                smartComboBox_CharComment.BackColor = System.Drawing.Color.Tomato;
            }

            smartComboBox_CharSplit.Enabled = split_charable;
            // The first term is true in both branches, so the split character must be valid and,
            // when the comment combo is active, differ from the comment character; for example,
            // ',' for both turns the split combo red.
            bool split_char_valid = (csv_editor_format | split_charable);
            split_char_valid = split_char_valid && split_char.IsValidSplitChar();
            split_char_valid = split_char_valid && (comment_charable == false || split_char != comment_char);
            if (split_char_valid)
            {
                smartComboBox_CharSplit.BackColor = System.Drawing.SystemColors.Window;
            }
            else
            {
                smartComboBox_CharSplit.BackColor = System.Drawing.Color.Tomato;
            }

            bool enclose_char_valid = enclose_char.IsValidEncloseChar();
            if (enclose_char_valid)
            {
                smartComboBox_CharEnclose.BackColor = System.Drawing.SystemColors.Window;
            }
            else
            {
                smartComboBox_CharEnclose.BackColor = System.Drawing.Color.Tomato;
            }

            // The enclose character is checked in every mode. Any invalid character switches the
            // button bar to Cancel only.
            bool result =
                comment_char_valid &&
                split_char_valid &&
                enclose_char_valid;

            OkClickStyles retvalue = OkClickStyles.Cancel;
            if (result)
            {
                retvalue = OkClickStyles.OkCancel;
            }
            okCancel.Style = retvalue;

            groupBoxSpecialCases.Enabled = SpecialCasesEnabled;
            groupBoxSpecialChars.Enabled = SpecialCharsEnabled;

            return result;
        }

        /// <summary>
        /// The order matters: the controls are read and checked and the encoding is read first,
        /// because both the line decoding and the splitting depend on them. The lines are then
        /// decoded again before the preview is rebuilt.
        /// </summary>
        private void UpdateView()
        {
            Feedback.WaitCursor(true);

            GetDialogValues();
            CheckConditions();
            encoding_type = groupBoxEncoding.GetChecked<EncodingTypes>();

            PrepareRawData();
            PrepareTablePreview();

            Feedback.WaitCursor(false);
        }

        private void tickBox_CaseCsveditor_ValueChanged(object sender, EventArgs e)
        {
            // Checking locks the same controls that CheckCsvEditorFormat locks. Unchecking unlocks
            // them but keeps the tick values, which UpdateView then reads.
            if (tickBox_CaseCsveditor.Checked)
            {
                smartComboBox_CharSplit.Enabled = false;
                smartComboBox_CharComment.Enabled = false;
                smartComboBox_CharComment.Value = CommentChars.Raute;

                tickBox_CaseHeadline.Enabled = false;
                tickBox_CaseHeadline.Checked = true;
                tickBox_CaseComment.Enabled = false;
                tickBox_CaseComment.Checked = true;
            }
            else
            {
                smartComboBox_CharSplit.Enabled = true;
                smartComboBox_CharComment.Enabled = true;

                tickBox_CaseHeadline.Enabled = true;
                tickBox_CaseComment.Enabled = true;
            }

            UpdateView();
        }
        #region Standard Implementation

        /// <summary>
        /// Each remaining handler rebuilds the whole view, since any setting can change the decoded
        /// lines, their splitting or the validity colours.
        /// </summary>
        private void tickBox_CaseHeadline_ValueChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        private void tickBox_CaseComment_ValueChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        private void radioButtonCoding_CheckedChanged(object sender, EventArgs e)
        {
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

        private void okCancel_Choosen(OkCancelResults Result)
        {
            if (Result != OkCancelResults.Ok)
            {
            }
        }
        #endregion

        /// <summary>
        /// Read by CheckConditions on every update to enable or disable the two group boxes.
        /// </summary>
        public bool SpecialCasesEnabled { get; set; }
        public bool SpecialCharsEnabled { get; set; }
    }
}
