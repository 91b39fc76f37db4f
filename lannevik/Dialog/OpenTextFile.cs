/*
 * A dialog for choosing encoding, separator, comment and enclose characters and header and comment
 * options when reading or writing delimited text, with a live preview. InitOpen or InitSave must
 * run before the form is shown. They set the mode and the TextFileCoding that the Shown handler
 * pushes into the controls. After that, every control change goes through UpdateView. It copies
 * the control values into fields, lets CheckConditions force consistent option states, and then
 * rebuilds either the grid preview (open) or the text preview (save). The eventing counter stops
 * re-entrant updates while code itself changes controls. Pressing OK builds a fresh TextFileCoding
 * from the controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Framework;
using lannevik.Generic.Actuator;
using lannevik.IO;
using Csv = lannevik.StringExtensions.Csv;
using lannevik.Structure;
using lannevik.Transform;
using lannevik.Types;
using EncloseMode = lannevik.Types.EncloseMode;

namespace lannevik.Dialog
{
    public partial class OpenTextFile : xForm
    {
        /// <summary>
        /// Open parses raw byte lines into the grid preview; Save renders item lists into the text
        /// preview.
        /// </summary>
        enum Mode { Open, Save }

        private Mode mode;
        private TextFileCoding data;
        /// <summary>
        /// Raw lines of the file being opened, kept as bytes so they can be decoded again whenever
        /// the encoding radio button changes.
        /// </summary>
        private List<byte[]> present_lines;
        private List<List<string>> item_list;
        private List<string> header_list;
        private GridView GV;
        private TextFileCoding result;
        /// <summary>
        /// These fields mirror the dialog controls and are refreshed by GetDialogValues at the
        /// start of every UpdateView.
        /// </summary>
        private char comment_char;
        private char split_char;
        private char enclose_char;
        private bool csv_editor_format, has_headline, has_comment;
        private EncloseMode enclose_mode;
        /// <summary>
        /// Nesting counter. While it is above zero, UpdateView only reads values and does nothing
        /// else, so every increment must be paired with a decrement.
        /// </summary>
        private int eventing;

        public OpenTextFile()
        {
            InitializeComponent();

            // In the designer nothing beyond the layout is set up.
            if (Setting.Designtime) return;

            Scale(Setting.FontSize);
            Persistence.FormPosRestore(this, Persistence.FormResizeMode.Enabled);

            Language.Paint(this);

            // Setting the combo values below would otherwise call UpdateView before InitOpen or
            // InitSave has supplied any data.
            eventing++;

            SpecialCasesEnabled = true;
            SpecialCharsEnabled = true;

            comboTextBox_EncloseMode.Init<EncloseMode>("EncloseMode", 3, 3, 4);

            GV = dataGridViewLines;
            GV.IsUndoAction = true;

            // Registers UpdateView as the callback for changes in this combo.
            smartComboBox_CharSplit.Init(UpdateView);
            smartComboBox_CharSplit.Init<SplitChars>(Enumeration<SplitChars>.ToStringArray(), null, 3, 3, 10);
            smartComboBox_CharSplit.Value = SplitChars.Tab;

            smartComboBox_CharComment.Init(UpdateView);
            smartComboBox_CharComment.Init<CommentChars>(Enumeration<CommentChars>.ToStringArray(), null, 3, 3, 10);
            smartComboBox_CharComment.Value = CommentChars.Raute;

            smartComboBox_CharEnclose.Init(UpdateView);
            smartComboBox_CharEnclose.Init<EncloseChars>(Enumeration<EncloseChars>.ToStringArray(), null, 3, 3, 10);
            smartComboBox_CharEnclose.Value = EncloseChars.QuotationMark;

            eventing--;
        }

        private void OpenTextFile_Load(object sender, EventArgs e)
        {
            // Requires an owner form, so the dialog must be shown with one.
            Icon = Owner.Icon;
        }

        private void OpenTextFile_Shown(object sender, EventArgs e)
        {
            // The counter is lowered again before UpdateView, so the final call builds the
            // previews once the controls hold the data values.
            eventing++;

            RadioButtons.SetChecked(groupBoxEncoding, data.EncodingType);
            UniControls.Push(data, this);

            CheckCsveditor();

            okCancel.Focus();
            eventing--;
            UpdateView();
        }

        private void OpenTextFile_FormClosing(object sender, FormClosingEventArgs e)
        {
            Persistence.FormPosSave(this);
        }

        /// <summary>
        /// Null until OK is pressed, and null again after Cancel.
        /// </summary>
        public TextFileCoding Result()
        {
            return result;
        }


        /// <summary>
        /// Prepares the dialog for reading. The caller's TextFileCoding is changed in place when
        /// its encoding is Automatic.
        /// </summary>
        public void InitOpen(TextFileCoding Data, List<byte[]> PresentLines)
        {
            eventing++;

            mode = Mode.Open;
            // A byte order mark only matters when writing.
            checkBox_WriteBOM.Enabled = false;
            data = Data;
            present_lines = PresentLines;

            smartComboBox_CharSplit.Text = data.CharSplit.ToString();
            smartComboBox_CharEnclose.Text = data.CharEnclose.ToString();
            smartComboBox_CharComment.Text = data.CharComment.ToString();

            if (data.EncodingType == EncodingTypes.Automatic)
            {
                // The encoding is detected from the byte order mark of the first line. If nothing
                // is detected, it defaults to UTF-8; the radio button is then set in the Shown
                // handler.
                if (present_lines.Count > 0) data.EncodingType = ByteOrderMark.DetectEncodingType(present_lines[0]);
                if (data.EncodingType == EncodingTypes.Automatic) data.EncodingType = EncodingTypes.UTF8;
                else RadioButtons.SetChecked(groupBoxEncoding, data.EncodingType);
            }

            // möglicherweise aus dem automatischen Modus heraus kopierter Kodierungstyp (Windows- tauglich)
            // verursacht Ausnahme beim Decodieren von Quelltext, daher Fallbehandlung!
            try
            {
                // Decoding uses the currently checked radio button. An empty line list makes the
                // index throw, which is swallowed, so the split character keeps the value from
                // data.
                String text = GetDecodedString(present_lines[0]);
                // Guesses the delimiter from the first line and also sets
                // data.AdditionalSeperatorLine through the out parameter.
                smartComboBox_CharSplit.Text = Csv.ResearchDelemiter(text, out Data.AdditionalSeperatorLine).ToString();
            }
            catch (Exception) { }

            eventing--;
        }

        private void PrepareTablePreview()
        {
            if (mode != Mode.Open) return;

            bool ok = true;
            int lx, cx;
            int ind = 0;
            int column_count = 0;

            // Ist die Titelzeile angehakt? Dann verschieben!
            if (checkBox_CaseHeadline.Checked) ind = -1;

            // Tabelle löschen
            GV.Clear(false);
            // The grid stays cleared when there is nothing to show.
            if (present_lines == null) return;

            // eine Spalte vorab, Zeilen anlegen
            GV.AddColumns(1, false);
            // The grid starts with one column and grows as wider lines appear.
            GV.AddRows(present_lines.Count + ind, false);

            // Zeilen aufbereiten
            String lt;

            for (lx = 0; lx < present_lines.Count; lx++)
            {
                // In CSVeditor format the first line starts with the comment character followed by
                // the split character. Both are copied into the combos and removed before the line
                // is parsed.
                lt = GetDecodedString(present_lines[lx]);

                // Besonderheiten: erste Zeile...
                if (lx == 0 && csv_editor_format)
                {
                    // ... hat Kommentarzeichen, übertragen ...
                    comment_char = lt.Lefttext(1)[0];

                    smartComboBox_CharComment.Text = lt.Lefttext(1);

                    // ... nächstes Zeichen ist Delimiter , übertragen ...
                    split_char = lt.Subtext(1, 1)[0];
                    smartComboBox_CharSplit.Text = lt.Subtext(1, 1);

                    // .. und ignorieren.
                    lt = lt.Subtext(2);
                }

                // CSV, ...
                if (lx != 0 || !data.AdditionalSeperatorLine)
                {
                    try
                    {
                        List<string> items = Csv.Dissect(lt, split_char, enclose_char);

                        // The first parsed line sets the expected column count.
                        if (lx == 0 || lx==1 && data.AdditionalSeperatorLine) column_count = items.Count;

                        // A line whose item count differs from that count raises the warning,
                        // unless it has exactly one item.
                        if (lx != 0 && items.Count != column_count && items.Count != 1) ok = false;

                        // A parse failure is swallowed and leaves that row empty.
                        if (items.Count > GV.Columns.Count) GV.AddColumns(items.Count - GV.Columns.Count, false);

                        // Überschriften
                        if (lx == 0 && ind == -1)
                            for (cx = 0; cx < items.Count; cx++)
                                GV.SetColumnHeader(cx, items[cx]);
                        else
                            for (cx = 0; cx < items.Count; cx++)
                                GV.SetCell(lx + ind, cx, items[cx], false);
                    }

                    catch (Exception)
                    {
                    }
                }
            }

            // Statusanzeige
            lt = "";

            if (!ok) lt = "Warnung: unterschiedliche Anzahl Spalten!";

            labelStatus.Text = lt;
            labelStatus.BackColor = Color.LightSalmon;
        }

        /// <summary>
        /// Prepares the dialog for writing ItemList, with HeaderList as the optional title row.
        /// </summary>
        public void InitSave(TextFileCoding Data, List<List<String>> ItemList, List<string> HeaderList)
        {
            mode = Mode.Save;
            checkBox_WriteBOM.Enabled = true;
            data = Data;
            item_list = ItemList;
            header_list = HeaderList;

            // Automatic cannot be written, so it falls back to UTF-8.
            if (data.EncodingType == EncodingTypes.Automatic) data.EncodingType = EncodingTypes.UTF8;

            RadioButtons.SetChecked(groupBoxEncoding, data.EncodingType);

            textBoxLines.Visible = true;
            CheckConditions(Mode.Save);
        }

        /// <summary>
        /// Renders the save preview. The text stays empty unless both the split and the enclose
        /// character are valid.
        /// </summary>
        private void PrepareTextPreview()
        {
            int lx;
            String lt, target;
            if (mode != Mode.Save)
            {
                textBoxLines.Visible = false;
                return;
            }

            // This local reads the combo directly and hides the field of the same name.
            EncloseMode enclose_mode = (EncloseMode)(object)comboTextBox_EncloseMode.Value;

            target = "";
            if (Csv.IsValidSplitChar(split_char) && Csv.IsValidEncloseChar(enclose_char))
            {
                // Titelzeile
                if (checkBox_CaseHeadline.Checked) {
                    // A leading '#' is replaced by the chosen comment character. The headline also
                    // carries an extra '\n' before its "\r\n".
                    lt = Csv.BuildCsvLine(header_list, split_char, enclose_char, enclose_mode) + '\n';
                    if (lt.Subtext(0, 1) == "#") lt = comment_char + lt.Subtext(1);
                    target = lt + "\r\n";
                }

                for (lx = 0; lx < item_list.Count; lx++)
                {
                    // normale Zeilen
                    lt = Csv.BuildCsvLine(item_list[lx], split_char, enclose_char, enclose_mode);

                    // Kommentarzeile gewünscht: '#' durch Kommentarzeichen ersetzen...
                    if (checkBox_CaseComment.Checked)
                    {
                        // With comment lines chosen, a leading '#' becomes the comment character;
                        // without them, the '#' is removed.
                        if (lt.Subtext(0, 1) == "#") lt = comment_char + lt.Subtext(1);
                    }
                    // ...oder entfernen
                    else if (lt.Subtext(0, 1) == "#") lt = lt.Subtext(1);

                    // Lines are joined with "\r\n" regardless of platform.
                    target += lt  + "\r\n";
                }

                // CSVeditor
                if (checkBox_CaseCsveditor.Checked) target = comment_char.ToString() + split_char + target;
            }

            // Vorschau anzeigen
            textBoxLines.Text = target;
        }

        /// <summary>
        /// Copies the control values into the fields used by CheckConditions and the previews.
        /// </summary>
        private void GetDialogValues()
        {
            split_char = Enumeration.ToChar((System.Enum)smartComboBox_CharSplit.Value);
            comment_char = Enumeration.ToChar((System.Enum)smartComboBox_CharComment.Value);
            enclose_char = Enumeration.ToChar((System.Enum)smartComboBox_CharEnclose.Value);
            csv_editor_format = checkBox_CaseCsveditor.Checked;
            has_comment = checkBox_CaseComment.Checked;
            has_headline = checkBox_CaseHeadline.Checked;
            // A null combo value keeps the previous enclose mode.
            if (comboTextBox_EncloseMode.Value != null) enclose_mode = (EncloseMode)(object)comboTextBox_EncloseMode.Value;
        }

        /// <summary>
        /// Decides whether the file to open is in CSVeditor format and sets the checkbox to the
        /// result. In Save mode the grid is hidden instead.
        /// </summary>
        private void CheckCsveditor()
        {
            bool csveditor_present;

            if (mode != Mode.Open)
            {
                dataGridViewLines.Visible = false;
                return;
            }

            // The currently selected split character is tested, not the second character of the
            // file.
            char split_char = Enumeration.ToChar((System.Enum)smartComboBox_CharSplit.Value);

            // Voraussetzung 1: '#' + Delimiter = vorhandener Kommentar
            csveditor_present = true;
            if (present_lines == null) csveditor_present = false;
            else if (present_lines.Count == 0) csveditor_present = false;
            // The first line needs at least two bytes to hold both the comment and the split
            // character.
            if (csveditor_present) csveditor_present = present_lines[0] != null;
            if (csveditor_present) csveditor_present = present_lines[0].Length >= 2;
            char kommentar = '"';
            if (csveditor_present)
            {
                kommentar = GetDecodedString(present_lines[0]).Subtext(0, 1)[0];
                // The first decoded character must be a valid comment character that differs from
                // the split character.
                csveditor_present = Csv.IsValidSplitChar(split_char) && Csv.IsValidCommentChar(kommentar);
                csveditor_present = csveditor_present && kommentar != split_char;
            }

            // es wird angebosten - im positiven Fall noch einmal die erkannten Werte auch setzen
            if (csveditor_present)
            {
                // On a match, the detected values are written back into the combos.
                smartComboBox_CharSplit.Value = (SplitChars)split_char;
                smartComboBox_CharComment.Value = (CommentChars)kommentar;
            }

            // The checkbox can only be ticked when the format was detected, and it is ticked
            // whenever it was.
            checkBox_CaseCsveditor.Enabled = csveditor_present;
            checkBox_CaseCsveditor.Checked = csveditor_present;
        }

        /// <summary>
        /// Decodes with the encoding of the checked radio button, not data.EncodingType. Null or
        /// empty input gives "".
        /// </summary>
        private String GetDecodedString(byte[] Arr)
        {
            if (Arr == null) return "";
            if (Arr.Length == 0) return "";
            Encoding enc_source;
            // The UTF-16 variants are created without byte order mark emission. When neither ASCII
            // nor any other button is checked, the extended ASCII fallback is used.
            if (radioButton_Coding_UTF8.Checked) enc_source = new UTF8Encoding();
            else if (radioButton_Coding_UTF16LE.Checked) enc_source = new UnicodeEncoding(false, false);
            else if (radioButton_Coding_UTF16BE.Checked) enc_source = new UnicodeEncoding(true, false);
            else if (radioButton_Coding_ANSI.Checked) enc_source = Encoding.Default;
            else enc_source = lannevik.Transform.TransformEncodingType.ExtendedAscii;
            return enc_source.GetString(Arr);
        }

        /// <summary>
        /// Forces consistent option states, colours invalid characters with Tomato, and allows OK
        /// only when all three characters pass. Returns that verdict.
        /// </summary>
        private bool CheckConditions(Mode Mode)
        {
            eventing++;

            // csv correction
            bool open = Mode == Mode.Open;
            // CSVeditor format implies a headline and comment lines and locks both checkboxes.
            bool csve = csv_editor_format;
            bool cont = has_headline || csve;
            bool editable_cont = !csve;
            bool comm = has_comment || csve;
            bool editable_comm = !csve;
            // When opening a CSVeditor file, the comment and split characters come from the file,
            // so their combos are disabled.
            bool enabled_comm = comm && (!csve || !open);
            bool enabled_sept = !csve || !open;
            // Enclose mode: All when chosen or when saving in CSVeditor format. Minimal stays only
            // when saving without CSVeditor. Every other case falls back to None.
            bool special = (enclose_mode == EncloseMode.All || (csve && !open));
            bool useful_special = (enclose_mode == EncloseMode.Minimal && !csve && !open);
            bool special_enabled = !csve && !open;

            checkBox_CaseHeadline.Checked = cont;
            checkBox_CaseHeadline.Enabled = editable_cont;
            checkBox_CaseComment.Checked = comm;
            checkBox_CaseComment.Enabled = editable_comm;

            if (special) comboTextBox_EncloseMode.Value = EncloseMode.All;
            else if (useful_special) comboTextBox_EncloseMode.Value = EncloseMode.Minimal;
            else comboTextBox_EncloseMode.Value = EncloseMode.None;
            comboTextBox_EncloseMode.Enabled = special_enabled;
            label_EncloseMode.Enabled = special_enabled;

            smartComboBox_CharComment.Enabled = enabled_comm;
            // Example: opening without comments leaves enabled_comm false, so the comment check
            // passes whatever character is chosen.
            bool eval_comm = (csve && open) || !enabled_comm || comm && Csv.IsValidCommentChar(comment_char);
            if (eval_comm) smartComboBox_CharComment.BackColor = SystemColors.Window;
            else smartComboBox_CharComment.BackColor = Color.Tomato;

            smartComboBox_CharSplit.Enabled = enabled_sept;
            bool eval_sept = csve || enabled_sept;
            eval_sept = eval_sept && Csv.IsValidSplitChar(split_char);
            // The split character must differ from the comment character whenever the comment
            // combo is enabled.
            eval_sept = eval_sept && ((!enabled_comm) || split_char != comment_char);

            if (eval_sept) smartComboBox_CharSplit.BackColor = SystemColors.Window;
            else smartComboBox_CharSplit.BackColor = Color.Tomato;

            bool eval_encl = Csv.IsValidEncloseChar(enclose_char);

            if (eval_encl) smartComboBox_CharEnclose.BackColor = SystemColors.Window;
            else smartComboBox_CharEnclose.BackColor = Color.Tomato;

            bool save = eval_comm && eval_sept && eval_encl;

            // If any check fails, only Cancel is offered.
            OkClickStyles okclick = OkClickStyles.Cancel;
            if (save) okclick = OkClickStyles.OkCancel;
            okCancel.Style = okclick;

            eventing--;

            // Both group boxes follow the public properties each time this runs.
            groupBoxSpecialCases.Enabled = SpecialCasesEnabled;
            groupBoxSpecialChars.Enabled = SpecialCharsEnabled;

            return save;
        }


        /// <summary>
        /// Central refresh called by every control event and by the combo callbacks.
        /// </summary>
        private void UpdateView()
        {
            // Values are read before the guard, so the fields stay current even during suppressed
            // updates.
            GetDialogValues();
            if (eventing != 0) return;

            Feedback.WaitCursor();
            eventing++;

            // Runs again only while the format is ticked, so the values detected from the file are
            // re-applied over user changes.
            if (checkBox_CaseCsveditor.Checked) CheckCsveditor();

            // CheckConditions runs first because it may change the checkboxes and the enclose mode
            // that both previews read.
            CheckConditions(mode);
            PrepareTablePreview();
            PrepareTextPreview();

            eventing--;
            Feedback.WaitCursor(false);
        }

        private void checkBoxCase_CheckedChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        private void radioButtonCoding_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for the button being unchecked too; only the newly checked one
            // triggers a refresh.
            if (((RadioButton)sender).Checked) UpdateView();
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
        /// On OK, UniControls.Pop fills a new TextFileCoding from the controls, the reverse of the
        /// Push in the Shown handler.
        /// </summary>
        private void okCancel_Choosen(OkCancelResults Result)
        {
            switch (Result)
            {
                case OkCancelResults.Ok:
                    result = new TextFileCoding();
                    UniControls.Pop(result, this);
                    RadioButtons.GetChecked(groupBoxEncoding, out result.EncodingType);
                    // No control holds this flag, so it is carried over from the input data.
                    result.AdditionalSeperatorLine = data.AdditionalSeperatorLine;
                    break;

                case OkCancelResults.Cancel:
                    result = null;
                    break;
            }
        }

        /// <summary>
        /// Both properties are set to true in the constructor and applied to their group boxes by
        /// CheckConditions.
        /// </summary>
        public bool SpecialCasesEnabled { get; set; }

        public bool SpecialCharsEnabled { get; set; }
    }
}
