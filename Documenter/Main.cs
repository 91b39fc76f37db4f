/*
 * Connects the main window's menus to an outline tree of text items and to one editor panel per
 * item type: chapter, article, code, table and figure. PushControl loads the selected item into
 * its panel and shows only that panel. PopControl writes the panel's edits back into the item, so
 * it runs before anything reads the tree, such as saving, exporting or searching. Files are parsed
 * from XML, decompressed when needed and upgraded from older versions; saving rebuilds a Document
 * from the tree and writes it as XML. Export turns the tree into one list of content nodes and
 * runs every output format whose flag is set in the settings.
 */
namespace Documenter
{
    #region

    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Forms;
    using lannevik.Actuator;
    using lannevik.Dialog;
    using lannevik.Dialog.FrameworkDialogs;
    using lannevik.Edit;
    using lannevik.Framework;
    using lannevik.Generic;
    using lannevik.Generic.Actuator;
    using lannevik.Interface;
    using lannevik.IO;
    using lannevik.IO.Xml;
    using lannevik.Media.Audio;
    using lannevik.Structure.SerachAndReplace;
    using lannevik.Threads;
    using lannevik.Transform;
    using lannevik.Types;
    using lannevik.Universal;
    using lannevik.Xml;
    using Structure;
    using Structure.V3;
    using Document = Structure.V3.Document;
    using lannevikStream = System.IO.Stream;
    using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
    using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

    #endregion

    public partial class Main : xForm
    {
        /// <summary>
        /// Settings of the most recent search step. Search(Infos) sets it at its end, and
        /// MenuEditSearchContinue_Click uses it to repeat the search.
        /// </summary>
        private lannevik.Structure.SerachAndReplace.Infos replace_info;

        /// <summary>
        /// Item data that PopControl returns when the search dialog opens; null when no tree item
        /// is selected.
        /// </summary>
        private TextNodeData search_data;

        /// <summary>
        /// Control and character index where the next search step begins. An index of -1 means the
        /// last step found nothing more in that control.
        /// </summary>
        private SearchPosition search_position;

        /// <summary>
        /// Editor panel being searched, taken from GetActiveEdit when the search dialog opens.
        /// </summary>
        private Actuator.BaseEditActuator active_edit;

        /// <summary>
        /// Control in which the current search loop started; meeting it again through NextControl
        /// ends the loop, so a search with no match stops after one round.
        /// </summary>
        private Control first_ctrl;

        private void MenuEditSearch_Click(object sender, EventArgs e)
        {
            // Must be set before the dialog opens, because Search and SearchLoop read active_edit
            // without checking it again.
            active_edit = GetActiveEdit();
            // Tables and figures have no editor to search.
            if (active_edit == null)
            {
                return;
            }

            // The catch handles a null position, turned into an exception, and any other failure
            // to read CurrentPosition. In both cases the search starts at index 0 of the panel's
            // first control, which also gets the focus.
            try
            {
                // Null when no control has the focus (without a window manager, after a dialog).
                search_position = active_edit.CurrentPosition ?? throw new InvalidOperationException();
            }
            catch (Exception)
            {
                search_position = new SearchPosition(0, active_edit.FirstControl);
                active_edit.FirstControl.Focus();
            }

            // Saves the open panel's edits into the selected tree item before any searching
            // starts.
            search_data = PopControl();

            // A new dialog is made on every call and kept in Vars, so that Search(Infos) can close
            // it once a match is found.
            Vars.search_replace = new lannevik.Dialog.SearchAndReplaceDialog();
            // Fills the find and replace fields with the patterns stored in the common options.
            Vars.search_replace.Init(Vars.options.CommonOptions.SearchPattern, Vars.options.CommonOptions.ReplacePattern);
            // Sets the default start point to the current position; the three boolean flags are
            // passed as false.
            Vars.search_replace.Init(false, false, lannevik.Structure.SearchAndReplace.StartPointTypes.CurrentPosition, false);

            // The dialog reports its settings as SearchAndReplaceInfos; the search works on Infos.
            Vars.search_replace.Init((infos, visible_rows_only) => Search(AsInfos(infos), visible_rows_only), null, null, null);
            // Returns right after showing the dialog; searching happens later through the delegate
            // passed to Init.
            Vars.search_replace.Show(this);
        }

        /// <summary>
        /// Copies the dialog's fields one by one into an Infos. The start point is cast from one
        /// enum type to the other, so the numeric values of StartPointTypes and StartPoints must
        /// stay aligned: value N of one becomes value N of the other.
        /// </summary>
        private static Infos AsInfos(lannevik.Structure.SearchAndReplace.SearchAndReplaceInfos Infos)
        {
            return new Infos { search_for = Infos.Find, replace_with = Infos.Replacement, start_at = (StartPoints)Infos.StartPointType, case_sensitive = Infos.CaseSensitive, regular_expression = Infos.IsRegularExpression, first_call = Infos.IsFirstCall };
        }

        /// <summary>
        /// Repeats the last search from the end of the previous match. It uses replace_info,
        /// search_position and active_edit as they are, so a search must have run earlier in this
        /// session.
        /// </summary>
        private void MenuEditSearchContinue_Click(object sender, EventArgs e)
        {
            SearchLoop(replace_info);
        }

        /// <summary>
        /// Checks visibility in the order article, code, chapter and returns the first visible
        /// panel. PushControl shows the panel that matches the selected item's type, so tables,
        /// figures or no selection give null.
        /// </summary>
        private Actuator.BaseEditActuator GetActiveEdit()
        {
            if (ArticleEditPanel.Visible)
            {
                return ArticleEditPanel;
            }
            if (CodeEditPanel.Visible)
            {
                return CodeEditPanel;
            }
            if (ChapterEdit.Visible)
            {
                return ChapterEdit;
            }
            return null;
        }

        /// <summary>
        /// Called by the search dialog. StartOfText moves the position to index 0 of the first
        /// control. CursorPosition and StartOfSelection keep the position captured when the dialog
        /// opened.
        /// </summary>
        private void Search(Infos ReplaceInfo, bool VisibleRowsOnly)
        {
            switch (ReplaceInfo.start_at)
            {
                case StartPoints.StartOfText:
                    search_position.index = 0;
                    search_position.ctrl = active_edit.FirstControl;
                    break;

                case StartPoints.CursorPosition:
                    break;

                case StartPoints.StartOfSelection:
                    break;
            }

            SearchLoop(ReplaceInfo);
        }

        /// <summary>
        /// Runs one search step per control. A match leaves a non-negative index and stops the
        /// loop; a miss moves to NextControl at index 0. Example with controls A, B, C and a start
        /// in B, with no match anywhere: B misses, then C, then A, and the next control is B again,
        /// so the loop stops with index -1. The part of B before the starting index is not searched
        /// a second time.
        /// </summary>
        private void SearchLoop(lannevik.Structure.SerachAndReplace.Infos ReplaceInfo)
        {
            first_ctrl = search_position.ctrl;
            // A -1 left by an earlier miss, or by a match that ended past the text, becomes 0, so
            // continuing starts again at the beginning of the same control.
            if (search_position.index < 0)
            {
                search_position.index = 0;
            }
            while (true)
            {
                Search(ReplaceInfo);
                if (search_position.index != -1)
                {
                    break;
                }
                search_position.ctrl = active_edit.NextControl(search_position.ctrl);
                if (search_position.ctrl == first_ctrl)
                {
                    break;
                }
                search_position.index = 0;
            }
        }

        /// <summary>
        /// Searches only search_position.ctrl, starting at search_position.index. It handles
        /// article, chapter and code items; for other item types the position stays as it is.
        /// </summary>
        private void Search(Infos ReplaceInfo)
        {
            int at;
            string text;

            switch (active_edit.ItemType)
            {
                case TextNodeTypes.Article:
                case TextNodeTypes.Chapter:
                case TextNodeTypes.Code:
                    // Compares the exact type, so a control derived from EnhancedRichTextBox or
                    // EditBox matches neither branch and the index is left unchanged.
                    if (search_position.ctrl.GetType() == typeof(EnhancedRichTextBox))
                    {
                        // The code editor is searched in its own box, not in the article's.
                        var editor = active_edit == CodeEditPanel ? CodeEditPanel.Editor : ArticleEditPanel.Editor;
                        // A case-sensitive search compares ordinally; otherwise the comparison is
                        // ordinal with case ignored.
                        if (ReplaceInfo.case_sensitive)
                        {
                            at = editor.Box.Find(ReplaceInfo.search_for, search_position.index, StringComparison.Ordinal);
                        }
                        else
                        {
                            at = editor.Box.Find(ReplaceInfo.search_for, search_position.index, StringComparison.OrdinalIgnoreCase);
                        }

                        // On a match the dialog closes, the control gets the focus and the match
                        // is selected. The next step starts right after the match: for example,
                        // "ab" found at 5 selects 5 and 6, and the index becomes 7.
                        if (at >= 0)
                        {
                            Vars.search_replace.Close();
                            search_position.ctrl.Focus();
                            ((RichTextBox)search_position.ctrl).Select(at, ReplaceInfo.search_for.Length);
                            search_position.index = at + ReplaceInfo.search_for.Length;
                            // An index past the box's TextLength is set to -1, so the next step
                            // moves on to the following control.
                            if (search_position.index > ((RichTextBox)search_position.ctrl).TextLength)
                            {
                                search_position.index = -1;
                            }
                        }
                        else
                        {
                            search_position.index = -1;
                        }
                    }

                    // Plain edit boxes are searched in their Value string rather than through a
                    // Find method.
                    if (search_position.ctrl.GetType() == typeof(EditBox))
                    {
                        text = (string)((ValueInterface)search_position.ctrl).Value;
                        // For a search that ignores case, both the text and the pattern are
                        // lowered with the invariant culture. The lowered pattern is written back
                        // into ReplaceInfo, so later steps and replace_info keep it lowered.
                        if (!ReplaceInfo.case_sensitive)
                        {
                            text = text.ToLowerInvariant();
                            ReplaceInfo.search_for = ReplaceInfo.search_for.ToLowerInvariant();
                        }
                        // string.IndexOf(string, int) compares with the current culture; the index
                        // must not exceed the text's length.
                        at = text.IndexOf(ReplaceInfo.search_for, search_position.index);
                        if (at >= 0)
                        {
                            Vars.search_replace.Close();
                            search_position.ctrl.Focus();
                            ((EditBox)search_position.ctrl).Select(at, ReplaceInfo.search_for.Length);
                            // The position advances past the match in the same way as in the rich
                            // text branch, and it becomes -1 past TextLength.
                            search_position.index = at + ReplaceInfo.search_for.Length;
                            if (search_position.index > ((EditBox)search_position.ctrl).TextLength)
                            {
                                search_position.index = -1;
                            }
                        }
                        else
                        {
                            search_position.index = -1;
                        }
                    }

                    break;
            }

            // Every later step counts as a continuation, and the settings are kept for "search
            // continue".
            ReplaceInfo.first_call = false;
            replace_info = ReplaceInfo;
        }

        /// <summary>
        /// Wraps the tree's top-level items under a root article, converts the Document to an
        /// XmlNode and writes it to LUD's path. The file is compressed only for a "dcm" extension
        /// and is plain text otherwise. Any exception inside the try gives false and an error
        /// dialog.
        /// </summary>
        private bool SaveFile(PersistenceLastUsed LUD)
        {
            Feedback.WaitCursor(true);

            // Moves any file already at the path to a numbered name before the new file is created
            // there. This call is outside the try, so a failure here is not turned into a false
            // result by this method.
            File.Rename(LUD.PathFilename, File.GetNumberedName(LUD.PathFilename));

            var Ok = true;
            lannevikStream file;
            XmlNode xml_node;
            Document document;
            ProgressDialog progress = ProgressDialog.Create();

            progress.Title = "Documenter";
            progress.ShowDialog(Setting.MainForm);

            document = new Document();
            Coding Compression = Coding.Text;
            // The extension is lower-cased before the comparison, so "DCM" also gives compressed
            // output. Every other extension, including xml, is written as text.
            if (LUD.Extension.ToLower() == "dcm")
            {
                Compression = Coding.Compressed;
            }

            document.Settings = Vars.settings;

            try
            {
                progress.Text = Language.Translate["OpenSaveProgress.BuildingDataStructure"];
                var count = Tree.Count;
                // The root exists only in the saved file. OpenFile puts only Root.SubItems back
                // into the tree, so saving and opening keep the same top level.
                document.Root = new TextTreeItem(TextNodeTypes.Article, "Main");
                document.Root.SubItems = Tree.AsTree<TextTreeItem>(progress.SetProgress);

                document.Version = Vars.version;

                progress.Text = Language.Translate["OpenSaveProgress.PreparingData"];
                xml_node = NetToXml_5_2.Get(document, progress.SetProgress);
                // Names the root XML element before it is written.
                xml_node.Name = "Documenter";

                progress.Text = Language.Translate["OpenSaveProgress.WritingFile"];
                // Resets the progress bar to zero for the write phase, after the two conversion
                // phases.
                progress.SetProgress(0, 100);

                file = new lannevikFileStream(LUD.PathFilename, lannevikFileMode.CreateNew);
                // With compression, the composer writes through a CompressStream that wraps the
                // file stream, and the outer stream is the one closed afterwards.
                if (Compression == Coding.Compressed)
                {
                    file = new CompressStream(file);
                }
                var composer = new lannevik.Xml.XmlComposer();

                composer.ComposeStream(xml_node, file, progress.SetProgress);
                file.Close();
            }
            catch (Exception)
            {
                Ok = false;
            }

            // The cursor and the progress dialog are reset on both success and failure, before any
            // error dialog appears.
            Feedback.WaitCursor();
            progress.Close();
            if (!Ok)
            {
                InfoDialog.ShowDialog(this, null, "MsgError", "MsgErrFileSaveCorrupted", "\r\n\r\n" + LUD.PathFilename);
            }

            return Ok;
        }

        /// <summary>
        /// Test-reads a file: it reads the XML, converts it to a Document and throws the Document
        /// away. It returns true only if both steps complete. Conversion progress goes to the
        /// Progress argument; the dialog made here gets the reader's PercentDone callback.
        /// </summary>
        private bool CheckFile(PersistenceLastUsed LUD, ProgressDialog Progress)
        {
            // A missing file shows the open error and returns false before the cursor or any
            // dialog is changed.
            if (!File.FileExists(LUD.PathFilename))
            {
                InfoDialog.ShowDialog(this, null, "MsgError", "MsgErrFileOpen", "\r\n\r\n" + LUD.PathFilename);
                return false;
            }

            Feedback.WaitCursor(true);

            ProgressDialog progress_dialog = ProgressDialog.Create();
            var Ok = true;
            var Compression = Coding.Text;
            // Any extension other than "xml", compared in lower case, is read with
            // VariableCompressed coding.
            if (LUD.Extension.ToLower() != "xml")
            {
                Compression = Coding.VariableCompressed;
            }

            progress_dialog.ShowDialog(Setting.MainForm);
            try
            {
                var XmlReader = new XmlReader(LUD.PathFilename, Compression);
                XmlReader.Open();
                progress_dialog.Title = "Documenter";
                progress_dialog.ProgressCallback = XmlReader.PercentDone;
                var xmlnode = XmlReader.ReadNode();
                XmlReader.Close();

                XmlToNet_5_2.Get<Document>(xmlnode, Progress.SetProgress);
            }
            catch (Exception)
            {
                Ok = false;
            }

            progress_dialog.Close();
            Feedback.WaitCursor();

            return Ok;
        }

        /// <summary>
        /// Builds the output path for one export format from an optional override directory and the
        /// document settings. The file name is the document title, optionally joined to the
        /// document language, with problem characters replaced.
        /// </summary>
        internal static PathFile OutputPathFilename(string Extension, string OverridePath, bool IsCompilePath)
        {
            PathFile path_file;
            if (OverridePath.IsNotEmpty())
            {
                // A leading '.' makes the override relative. It is appended to the directory of
                // the most recently used file, which must exist in LastUsedList, and ClearRelative
                // is then called on the combined path.
                if (OverridePath[0] == '.')
                {
                    path_file = new PathFile(Persistence.Data.LastUsedList[0].PathFilename, DirectoryItemTypes.FileName);
                    path_file.Path += OverridePath;
                    path_file.ClearRelative();
                }
                else
                {
                    // Any other non-empty override is taken as the output directory itself.
                    path_file = new PathFile(OverridePath, DirectoryItemTypes.Directory);
                }
            }
            else
            {
                // Without an override, output goes beside the most recently used file.
                path_file = new PathFile(Persistence.Data.LastUsedList[0].PathFilename, DirectoryItemTypes.FileName);
                if (IsCompilePath)
                {
                    // For compile paths the directory moves into the temp path. The directory gets
                    // the file name plus ".Export\" and the extension in upper case, so name Book
                    // and extension tex end in Book.Export\TEX.
                    path_file = new PathFile(SpecialPathes.TmpPath + path_file.Name, DirectoryItemTypes.FileName);
                    path_file.Path += path_file.Name + ".Export\\" + Extension.ToUpper();
                }
            }

            // Example: language "de", title "Über Buch" and Prefix give "de.Über Buch"; the
            // replacements below turn this into "de.UeberBuch", and on a compile path
            // "de_UeberBuch".
            var fn = new Text();
            if (Vars.settings.AuthorDocument.PrePostFixOutputFilename == PrePostFix.Prefix)
            {
                fn += Vars.settings.AuthorDocument.DocumentLanguage + ".";
            }
            fn += Vars.settings.AuthorDocument.DocumentTitle;
            if (Vars.settings.AuthorDocument.PrePostFixOutputFilename == PrePostFix.Postfix)
            {
                fn += "." + Vars.settings.AuthorDocument.DocumentLanguage;
            }
            // German umlauts and ß are spelled out in ASCII letters before the other characters
            // are replaced.
            fn.Replace("ß", "ss");
            fn.Replace("ä", "ae");
            fn.Replace("ö", "oe");
            fn.Replace("ü", "ue");
            fn.Replace("Ä", "Ae");
            fn.Replace("Ö", "Oe");
            fn.Replace("Ü", "Ue");
            // Each listed punctuation character becomes '_', so "A/B" becomes "A_B".
            fn.ReplaceAllChar(true, '_', "!#+*-;,:?=)(/&%$§\"!><|" + "\\´`");
            if (IsCompilePath)
            {
                // On compile paths dots also become '_', including the dot added with the
                // language.
                fn.ReplaceAllChar(true, '_', new[] { '.' });
            }
            // Spaces are removed after the other replacements, so "Mein Buch" becomes "MeinBuch".
            fn.Replace(" ", "");
            path_file.Name = (string)fn;
            // Underscores made from punctuation at either end are trimmed first and whitespace
            // second; for example "(Draft)" becomes "_Draft_" and then "Draft".
            path_file.Name = path_file.Name.Trim('_');
            path_file.Name = path_file.Name.Trim();
            // Setting the extension last lets callers change it afterwards, as the PDF viewer
            // command does.
            path_file.Ext = Extension;
            return path_file;
        }

        /// <summary>
        /// Writes the visible panel's data back into the selected tree item and returns that item's
        /// data. Vars.active_event is true during the copy and is reset on every path. Returns null
        /// with no selection. Returns a new empty TextNodeData if an article or code item holds
        /// data of another class, or if an exception occurs before the result is assigned.
        /// </summary>
        private TextNodeData PopControl()
        {
            Vars.active_event = true;

            var item = Tree.SelectedItem<TextTreeItem>();
            if (item == null)
            {
                Vars.active_event = false;
                return null;
            }

            var RetVal = new TextNodeData();

            try
            {
                // The default branch handles articles and any type without its own case. C# allows
                // the Code case to come after default.
                switch (item.ItemData.TextNodeType)
                {
                    case TextNodeTypes.Figure:
                        // Figures and chapters replace the item's data with the object the panel's
                        // Value returns.
                        item.ItemData = FigureEdit.Value;
                        RetVal = item.ItemData;
                        break;
                    case TextNodeTypes.Chapter:
                        item.ItemData = ChapterEdit.Value;
                        RetVal = item.ItemData;
                        break;
                    case TextNodeTypes.Table:
                        // The table's data is replaced with TableEdit.Value, and that new data is
                        // then passed to TableEdit.Pop.
                        item.ItemData = TableEdit.Value;
                        TableEdit.Pop(item.ItemData as TableNodeData);
                        RetVal = item.ItemData;
                        break;
                    default:
                        if (!(item.ItemData is ArticleNodeData article))
                        {
                            break;
                        }
                        // Article data is updated in place: Pop copies the panel's fields, and the
                        // rich text is then stored as RTF.
                        ArticleEditPanel.Pop(article);
                        article.RichText = ArticleEditPanel.Editor.Rtf;
                        RetVal = item.ItemData;
                        break;
                    case TextNodeTypes.Code:
                        if (!(item.ItemData is CodeNodeData code))
                        {
                            break;
                        }
                        // Code items are stored the same way as articles, from the code panel and
                        // its editor.
                        CodeEditPanel.Pop(code);
                        code.RichText = CodeEditPanel.Editor.Rtf;
                        RetVal = item.ItemData;
                        break;
                }
            }

            catch (Exception)
            {
            }

            Vars.active_event = false;
            return RetVal;
        }

        /// <summary>
        /// Does the reverse of PopControl: loads the selected item's data into its panel, shows
        /// only the panel for its type and enables the chapter, article, code and table panels
        /// exactly when they are visible. Vars.active_event is true throughout.
        /// </summary>
        private void PushControl()
        {
            Vars.active_event = true;

            var item = Tree.SelectedItem<TextTreeItem>();
            if (item == null)
            {
                Vars.active_event = false;
                return;
            }

            try
            {
                switch (item.ItemData.TextNodeType)
                {
                    case TextNodeTypes.Figure:
                        FigureEdit.Value = item.ItemData as FigureNodeData;
                        break;
                    case TextNodeTypes.Chapter:
                        ChapterEdit.Value = item.ItemData as ChapterNodeData;
                        break;
                    case TextNodeTypes.Table:
                        TableEdit.Value = item.ItemData as TableNodeData;
                        break;
                    default:
                        // The box is cleared before the type check, so data of an unexpected class
                        // leaves an empty editor instead of the previous item's text.
                        ArticleEditPanel.Editor.Box.Clear();
                        if (!(item.ItemData is ArticleNodeData article))
                        {
                            break;
                        }
                        // The editor's RTF is loaded before Push hands the article's other fields
                        // to the panel.
                        ArticleEditPanel.Editor.Rtf = article.RichText;
                        ArticleEditPanel.Push(article);
                        break;
                    case TextNodeTypes.Code:
                        CodeEditPanel.Editor.Box.Clear();
                        if (!(item.ItemData is CodeNodeData code))
                        {
                            break;
                        }
                        CodeEditPanel.Editor.Rtf = code.RichText;
                        CodeEditPanel.Push(code);
                        break;
                }

                // The visibility flags follow the item type. A type handled by the default branch
                // other than Article shows no panel.
                FigureEdit.Visible = item.ItemData.TextNodeType == TextNodeTypes.Figure;
                ChapterEdit.Visible = item.ItemData.TextNodeType == TextNodeTypes.Chapter;
                TableEdit.Visible = item.ItemData.TextNodeType == TextNodeTypes.Table;
                ArticleEditPanel.Visible = item.ItemData.TextNodeType == TextNodeTypes.Article;
                CodeEditPanel.Visible = item.ItemData.TextNodeType == TextNodeTypes.Code;
            }

            catch (Exception)
            {
            }

            // Runs even after an exception in the try, so Enabled follows whatever visibility was
            // reached.
            ChapterEdit.Enabled = ChapterEdit.Visible;
            ArticleEditPanel.Enabled = ArticleEditPanel.Visible;
            CodeEditPanel.Enabled = CodeEditPanel.Visible;
            TableEdit.Enabled = TableEdit.Visible;
            Vars.active_event = false;
        }

        /// <summary>
        /// Reads a document file into the tree and the project settings. Steps: parse the XML,
        /// converting it to a Document, upgrading older file versions, and replacing the tree
        /// contents. Returns false, keeping the current settings, if any step throws.
        /// </summary>
        private bool OpenFile(PersistenceLastUsed LUD)
        {
            if (!File.FileExists(LUD.PathFilename))
            {
                InfoDialog.ShowDialog(this, null, "MsgError", "MsgErrFileOpen", "\r\n\r\n" + LUD.PathFilename);
                return false;
            }

            Feedback.WaitCursor(true);

            XmlNode XmlNode;
            Document Document;
            var ProgressDialog = lannevik.Dialog.ProgressDialog.Create();
            ProgressDialog.Title = "Documenter";
            ProgressDialog.ShowDialog(Setting.MainForm);

            var Ok = true;
            var Compression = Coding.Text;
            // Any extension other than "xml" is decompressed before parsing.
            if (LUD.Extension.ToLower() != "xml")
            {
                Compression = Coding.VariableCompressed;
            }

            try
            {
                lannevikStream stream = new lannevikFileStream(LUD.PathFilename);
                // Wraps the file stream so that reading reports progress to the dialog.
                stream = new FileReadProgressStream(stream, ProgressDialog.SetProgress);
                try
                {
                    if (Compression == Coding.VariableCompressed)
                    {
                        stream = new DecompressStream(stream);
                    }
                    XmlNode = new XmlParser().ParseStream(stream);
                    stream.Close();
                }
                catch (Exception)
                {
                    // If the first parse fails, the stream is closed and the file is reopened.
                    // Three leading bytes are skipped, then the rest is always decompressed and
                    // parsed with XmlParserMode.IgnoreDocty, whatever the extension.
                    stream.Close();

                    stream = new lannevikFileStream(LUD.PathFilename);
                    stream = new FileReadProgressStream(stream, ProgressDialog.SetProgress);
                    var header = new byte[3];
                    stream.Read(header, 0, 3);
                    stream = new DecompressStream(stream);
                    XmlNode = new XmlParser(XmlParserMode.IgnoreDocty).ParseStream(stream);
                    stream.Close();
                }

                try
                {
                    // Version upgrade: a file with no Version node, or one older than
                    // NativeFileVersion002, is rebuilt by ConvertOld. Anything older than
                    // NativeFileVersion003 is then rebuilt by Convert_V3.Fix. Both converters
                    // start from the parsed XmlNode rather than from the Document before them.
                    Document = XmlToNet_5_2.Get<Document>(XmlNode, null, XmlToNetMode.IgnoreFormat);
                    if (XmlNode.FindSubNode("Version") == null || Document.Version < Structure.Firm.NativeFileVersion002)
                    {
                        Document = new OldVersions.ConvertOld(XmlNode).Convert_V1_V2();
                    }
                    if (Document.Version < Structure.Firm.NativeFileVersion003)
                    {
                        Document = new OldVersions.Convert_V3(XmlNode).Fix();
                    }
                }
                catch (Exception)
                {
                    // Any failure while converting falls back to the oldest conversion, applied to
                    // the same parsed XML.
                    Document = new OldVersions.ConvertOld(XmlNode).Convert_V1_V2();
                }

                // The tree is cleared only after a Document was obtained, so a parse failure
                // leaves the open document in place.
                Tree.Clear();
                Tree.FromTree<TextTreeItem>(Document.Root.SubItems, null);
                Vars.settings = Document.Settings;
                // A file without settings gets new default settings, so Vars.settings is not null
                // when the fonts below read it.
                if (Vars.settings == null)
                {
                    Vars.settings = new Settings();
                }
            }
            catch (Exception)
            {
                Ok = false;
            }

            ProgressDialog.Close();

            // Runs even after a failed load and applies the fonts from whatever settings are
            // current.
            ArticleEditPanel.Editor.SetDefaultFont(Vars.settings.Output.DefaultFont);
            CodeEditPanel.Editor.SetDefaultFont(Vars.settings.Output.FixedFont);

            Feedback.WaitCursor();

            return Ok;
        }

        /// <summary>
        /// Writes the given XmlNode as plain text to LUD's path through XmlWriter, with a progress
        /// dialog. Returns false and shows the save error on any exception.
        /// </summary>
        private bool TestXml(PersistenceLastUsed LUD, XmlNode Node)
        {
            Feedback.WaitCursor(true);

            var lud = new PersistenceLastUsed(LUD.PathFilename, File.FileTypes.LastUsedList);
            lud.Extension = "xml";

            var Ok = true;
            XmlWriter XmlWriter;
            XmlNode XmlNode;
            Document Document;
            var ProgressDialog = lannevik.Dialog.ProgressDialog.Create();

            Document = new Document();
            Coding Compression = Coding.Text;

            Document.Settings = Vars.settings;

            ProgressDialog.ShowDialog(Setting.MainForm);

            try
            {
                // The writer's PercentDone becomes the progress callback before the dialog title
                // is set and the data is written.
                XmlWriter = new XmlWriter(LUD.PathFilename, Compression);
                ProgressDialog.Title = "Documenter";
                ProgressDialog.ProgressCallback = XmlWriter.PercentDone;

                Document.Root = new TextTreeItem(TextNodeTypes.Article, "Main");
                Document.Root.SubItems = Tree.AsTree<TextTreeItem>();

                XmlWriter.Open();
                XmlNode = Node;
                // The node written is Node exactly as passed in.
                XmlWriter.WriteNode(XmlNode);
                XmlWriter.Close();
            }
            catch (Exception)
            {
                Ok = false;
            }

            ProgressDialog.Close();
            Feedback.WaitCursor();
            if (!Ok)
            {
                InfoDialog.ShowDialog(this, null, "MsgError", "MsgErrFileSaveCorrupted", "\r\n\r\n" + LUD.PathFilename);
            }

            return Ok;
        }

        /// <summary>
        /// Stores this form in Vars.main_form and hands it to TableEdit.Init; both happen before
        /// any edit command uses the table panel.
        /// </summary>
        public void Initialize()
        {
            Vars.main_form = this;
            TableEdit.Init(this);
        }

        private void MenuEditCut_Click(object sender, EventArgs e)
        {
            // A cut always copies first. In the tree it then removes the selected node and loads
            // the panel for the new selection; elsewhere Interaction.Cut runs.
            MenuEditCopy_Click(sender, e);
            if (Tree.Focused)
            {
                Tree.Remove();
                PushControl();
                return;
            }

            Interaction.Cut();
        }

        private void MenuEditCopy_Click(object sender, EventArgs e)
        {
            // For the article panel and for any focus other than the tree, copying goes through
            // Interaction.Copy.
            if (ArticleEditPanel.Focused)
            {
                Interaction.Copy();
                return;
            }

            if (Tree.Focused)
            {
                Feedback.WaitCursor(true);
                try
                {
                    // Clones the selected item, gives the clone the whole subtree below the
                    // selection and puts its XML, indented with tabs, on the clipboard as text.
                    // MenuEditPaste_Click reads back this format. Errors are ignored and the
                    // clipboard stays as it was.
                    var item = (TextTreeItem)Creator.Clone(Tree.SelectedItem<TextTreeItem>());
                    item.SubItems = Tree.AsTree<TextTreeItem>(Tree.Selected);
                    Clipboard.SetText(NetToXml_5_2.Get((object)item).AsString("\t"));
                }
                catch (Exception)
                {
                }

                Feedback.WaitCursor();
                return;
            }

            Interaction.Copy();
        }

        private void MenuEditPaste_Click(object sender, EventArgs e)
        {
            // Paste follows the focus: article text through Interaction, plain Unicode text into
            // the chapter or table panel, XML into the tree.
            if (ArticleEditPanel.Focused)
            {
                // Paste errors in the article panel are ignored.
                try
                {
                    Interaction.Paste();
                }
                catch (Exception)
                {
                }
                return;
            }

            if (ChapterEdit.Focused)
            {
                if (Clipboard.ContainsText())
                {
                    var text = Clipboard.GetText(TextDataFormat.UnicodeText);
                    ChapterEdit.Paste(text);
                }
                return;
            }

            if (TableEdit.Focused)
            {
                if (Clipboard.ContainsText())
                {
                    var text = Clipboard.GetText(TextDataFormat.UnicodeText);
                    TableEdit.PasteText(text);
                }
                return;
            }

            if (Tree.Focused)
            {
                Feedback.WaitCursor(true);
                var node = new XmlNode("", "");
                try
                {
                    // Parses the clipboard text as XML, converts it to a TextTreeItem while
                    // ignoring format, and inserts it with its subtree at the selected node. Text
                    // that does not parse leaves the tree unchanged.
                    var item = XmlToNet_5_2.Get<TextTreeItem>(XmlNode.Parse(Clipboard.GetText(), true), null, XmlToNetMode.IgnoreFormat);
                    Tree.FromTree<TextTreeItem>(Tree.Selected, item, true);
                }
                catch (Exception)
                {
                }

                Feedback.WaitCursor();
                return;
            }
            Interaction.Paste();
        }

        private void MenueExtraPdfViewer_Click(object sender, EventArgs e)
        {
            // The PDF is expected beside the TeX output, under the same name with the extension
            // "pdf".
            var path = OutputPathFilename("tex", Vars.settings.TexSettings.OutputPath, false);
            path.Ext = "pdf";
            try
            {
                var process = new Process();
                var start_info = process.StartInfo;
                // Starts the configured PDF viewer with the quoted PDF path as its argument; any
                // error is ignored.
                start_info.FileName = Vars.options.ExePathes.PdfViewer;
                // The separator follows the system, so the viewer also starts under Mono.
                start_info.WorkingDirectory = path.DrivePath.Replace('\\', System.IO.Path.DirectorySeparatorChar);
                // The quotes keep a path with spaces as one argument.
                start_info.Arguments = "\"" + path.PathFilename.Replace('\\', System.IO.Path.DirectorySeparatorChar) + "\"";
                start_info.WindowStyle = ProcessWindowStyle.Normal;
                process.Start();
            }
            catch (Exception)
            {
            }
        }

        private void MenueExtraChmView_Click(object sender, EventArgs e)
        {
            RunCHM();
        }

        /// <summary>
        /// Starts the compiled help file itself as the process file. The process is kept in
        /// Vars.restart_process, which becomes null if starting fails.
        /// </summary>
        internal static void RunCHM()
        {
            var path = OutputPathFilename("chm", Vars.settings.ChmSettings.OutputPath, false);
            try
            {
                Vars.restart_process = new Process();
                var start_info = Vars.restart_process.StartInfo;
                start_info.FileName = path.PathFilename;
                start_info.WorkingDirectory = path.DrivePath;
                start_info.Arguments = "";
                start_info.WindowStyle = ProcessWindowStyle.Normal;
                Vars.restart_process.Start();
            }
            catch (Exception)
            {
                Vars.restart_process = null;
            }
        }

        private void MenuExtraEpubView_Click(object sender, EventArgs e)
        {
            RunADE();
        }

        /// <summary>
        /// Opens the exported EPUB in the same way as RunCHM, keeping the process in
        /// Vars.restart_process or null on failure.
        /// </summary>
        internal static void RunADE()
        {
            var path = OutputPathFilename("epub", Vars.settings.EpubSettings.OutputPath, false);
            try
            {
                Vars.restart_process = new Process();
                var start_info = Vars.restart_process.StartInfo;
                start_info.FileName = path.PathFilename;
                start_info.WorkingDirectory = path.DrivePath;
                start_info.Arguments = "";
                start_info.WindowStyle = ProcessWindowStyle.Normal;
                Vars.restart_process.Start();
            }
            catch (Exception)
            {
                Vars.restart_process = null;
            }
        }

        /// <summary>
        /// Adds a new tree item of ItemType next to or under the selection, picks its icon and
        /// makes it the focused item. PushControl then shows its editor, which works because
        /// Tree.Focus changed the selection first.
        /// </summary>
        private void NodeAddItem(TextNodeTypes ItemType, string Title)
        {
            var index = -1;
            var new_node = new lannevikTreeViewHook<TextTreeItem>();
            new_node.Text = "Neu";
            var parent_node = new TextTreeItem(ItemType, Title);
            new_node.HookTag = parent_node;

            switch (ItemType)
            {
                case TextNodeTypes.Chapter:
                    new_node.Image = Properties.Resources.textfield;
                    break;
                case TextNodeTypes.Article:
                    new_node.Image = Properties.Resources.page;
                    break;
                case TextNodeTypes.Code:
                    new_node.Image = Properties.Resources.page_white_code;
                    break;
                case TextNodeTypes.Table:
                    new_node.Image = Properties.Resources.table;
                    break;
                case TextNodeTypes.Figure:
                    new_node.Image = Properties.Resources.picture;
                    break;
            }

            Tree.Focus();
            var SelectedNode = Tree.Selected;
            TreeNode prev = null;
            TreeNode parent = null;
            var SelectedItem =
                Tree.SelectedItem<TextTreeItem>();
            // A chapter selected with a non-chapter item inside a parent is placed one level up.
            // Example: article A inside top-level chapter C gives parent null and prev C.NextNode,
            // so the new chapter sits at C's level.
            if (ItemType == TextNodeTypes.Chapter)
            {
                if (SelectedNode != null)
                {
                    parent = SelectedNode.Parent;
                    // A selected node is expected to have a selected item, because SelectedItem is
                    // read without a null check.
                    if (parent != null && SelectedItem.ItemData.TextNodeType != TextNodeTypes.Chapter)
                    {
                        SelectedNode = parent;
                        parent = SelectedNode.Parent;
                    }
                    prev = SelectedNode.NextNode;
                }
            }
            else
            {
                if (SelectedNode != null)
                {
                    parent = SelectedNode.Parent;
                    prev = SelectedNode.NextNode;
                    // Other item types go into a selected chapter as children, with prev null.
                    // Example: with chapter C selected, a new article gets parent C; with article
                    // A inside C selected, parent is C and prev is A.NextNode.
                    if (SelectedItem.ItemData.TextNodeType == TextNodeTypes.Chapter)
                    {
                        parent = SelectedNode;
                        prev = null;
                    }
                }
            }
            if (parent == null)
            {
                // At top level Add returns a pair whose Item2 is the index to focus. Inside a
                // parent the index comes straight from adding to parent.Nodes.
                index = Tree.Add(new_node, prev).Item2;
                Tree.Focus(index);
            }
            else
            {
                index = Tree.Add(parent.Nodes, new_node, prev);
                Tree.Focus(parent.Nodes, index);
            }
            PushControl();
        }

        private void MenueNodeAddChapter_Click(object sender, EventArgs e)
        {
            // Each add command focuses the new panel's title box, or the editor for articles,
            // after NodeAddItem has shown it.
            NodeAddItem(TextNodeTypes.Chapter, "");
            ChapterEdit.textBox_Title.Focus();
        }

        private void MenueNodeAddArticle_Click(object sender, EventArgs e)
        {
            NodeAddItem(TextNodeTypes.Article, "");
            ArticleEditPanel.Editor.Focus();
        }

        private void MenuNodeAddCode_Click(object sender, EventArgs e)
        {
            NodeAddItem(TextNodeTypes.Code, "");
            CodeEditPanel.textBox_Title.Focus();
        }

        private void MenueNodeAddTable_Click(object sender, EventArgs e)
        {
            NodeAddItem(TextNodeTypes.Table, "");
            TableEdit.textBox_Title.Focus();
        }

        private void MenueNodeAddFigure_Click(object sender, EventArgs e)
        {
            NodeAddItem(TextNodeTypes.Figure, "");
            FigureEdit.textBox_Title.Focus();
        }

        private void MenueNodeDelete_Click(object sender, EventArgs e)
        {
            // After removal PushControl loads the panel for whatever item the tree then selects.
            Tree.Remove();
            PushControl();
        }

        private void MenueNodeMoveLeft_Click(object sender, EventArgs e)
        {
            Tree.MoveLeft(true);
        }

        private void MenueNodeMoveRight_Click(object sender, EventArgs e)
        {
            Tree.MoveRight();
        }

        private void MenueNodeMoveUp_Click(object sender, EventArgs e)
        {
            Tree.MoveUp();
        }

        private void MenueNodeMoveDown_Click(object sender, EventArgs e)
        {
            Tree.MoveDown();
        }

        private void MenueNodeExpand_Click(object sender, EventArgs e)
        {
            Tree.Expand();
        }

        private void MenueNodeCollapse_Click(object sender, EventArgs e)
        {
            Tree.Collapse();
        }

        private void UpdateLastUsed(PersistenceLastUsed LUD)
        {
            Persistence.MenuLastUsed(LUD);
            var Text = (string)Credits.Copyright;
            Text = LUD.FullName + " - " + Text;
            this.Text = Text;
            Persistence.Store(Vars.options, Credits.Scramble);
        }

        /// <summary>
        /// Counts all descendants of Item, excluding Item itself. Example: two children, one of
        /// them with three children, give 2 + 3 = 5.
        /// </summary>
        private int GetTotal(TextTreeItem Item)
        {
            var RetVal = Item.SubItems.Count;
            foreach (var item in Item.SubItems)
            {
                RetVal += GetTotal(item);
            }
            return RetVal;
        }

        private void MenuFileExport_Click(object sender, EventArgs e)
        {
            // An unsaved document is saved first, and export stops if it still has no file.
            // Otherwise PopControl stores the open panel's edits, which saving does itself.
            if (!Vars.IsPreviousSavedLUD)
            {
                MenueFileSave_Click(null, null);
                if (!Vars.IsPreviousSavedLUD)
                {
                    return;
                }
            }
            else
            {
                PopControl();
            }
            // The form stays disabled until export finishes with automatic closing, or until the
            // log's OK click reaches OkCallback.
            Enabled = false;
            Feedback.WaitCursor(true);
            int cnt;
            Document doc;
            Export export;
            var exp = Logging.Create();
            exp.TranslationPrefix = (Text)"Log";
            exp.ClickedOk += OkCallback;
            exp.OkCancelStyle = OkClickStyles.AlwaysHide;
            exp.DetailsEnabled = OkClickStyles.ClickHide;
            exp.CloseFormOn = OkClickStyles.AlwaysHide;
            exp.ShowDialog(this);

            exp.Log("GenerateMetaFormat");
            doc = new Document();
            // Builds a separate Document from the current tree; the export works on this copy.
            doc.Root = new TextTreeItem(TextNodeTypes.Article);
            doc.Root.SubItems = Tree.AsTree<TextTreeItem>();
            export = new Export(doc);

            cnt = 0;
            GetTotal(doc.Root);
            var sub_array = new System.Collections.Generic.List<ContentNode>();

            // Each top-level item is turned into a sequence of content nodes, and all of them are
            // gathered in document order into the one list that every format writes from.
            foreach (var item_sub in doc.Root.SubItems)
            {
                var content_node = item_sub.AsIntermediate(null);
                foreach (var node in content_node)
                {
                    sub_array.Add(node);
                    cnt++;
                }
            }

            // Forces a full garbage collection and waits for pending finalizers before the next
            // stage; the same pair follows each format.
            System.GC.Collect(); System.GC.WaitForPendingFinalizers();

            // OutputTypes is a bit mask, so one export can write several formats in the order
            // HTML, dynamic, TeX, CHM, EPUB.
            if ((Vars.settings.Output.OutputTypes & (long)OutputTypes.HTML) != 0)
            {
                // Compact and CompactNoMenu share one writer; any variation not listed writes no
                // HTML.
                switch (Vars.settings.HtmlSettings.HtmlVariation)
                {
                    case HtmlVariation.OnePerChapter:
                        export.AsHtml(sub_array, Vars.html_document_info, exp);
                        break;
                    case HtmlVariation.SinglePage:
                        export.AsHtmlSinglePage(sub_array, Vars.html_document_info, exp);
                        break;
                    case HtmlVariation.Compact:
                    case HtmlVariation.CompactNoMenu:
                        export.AsHtmlCompact(sub_array, Vars.html_document_info, exp);
                        break;
                }
                System.GC.Collect(); System.GC.WaitForPendingFinalizers();
            }
            if ((Vars.settings.Output.OutputTypes & (long)OutputTypes.DYNAMIC) != 0)
            {
                export.AsDynamic(sub_array, Vars.dynamic_document_info, exp);
                System.GC.Collect(); System.GC.WaitForPendingFinalizers();
            }
            if ((Vars.settings.Output.OutputTypes & (long)OutputTypes.TEX) != 0)
            {
                // TexTwice from the settings is passed through to the TeX writer.
                export.AsTex(sub_array, Vars.tex_document_info, exp, Vars.settings.TexSettings.TexTwice);
                System.GC.Collect(); System.GC.WaitForPendingFinalizers();
            }
            if ((Vars.settings.Output.OutputTypes & (long)OutputTypes.CHM) != 0)
            {
                export.AsChm(sub_array, Vars.chm_document_info, exp);
                System.GC.Collect(); System.GC.WaitForPendingFinalizers();
            }
            if ((Vars.settings.Output.OutputTypes & (long)OutputTypes.TEX2PDF) != 0)
            {
                System.GC.Collect(); System.GC.WaitForPendingFinalizers();
            }
            if ((Vars.settings.Output.OutputTypes & (long)OutputTypes.EPUB) != 0)
            {
                export.AsEpub(sub_array, Vars.chm_document_info, exp);
                System.GC.Collect(); System.GC.WaitForPendingFinalizers();
            }
            // When all stages are done, the log hides its OK/Cancel and details controls.
            exp.OkCancelStyle = OkClickStyles.AlwaysHide;
            exp.DetailsEnabled = OkClickStyles.AlwaysHide;
            // When the option is set, the log closes and the form is enabled here. Otherwise the
            // log stays open, and OkCallback enables the form once the user clicks OK.
            if (Vars.options.CommonOptions.CloseCompileLogOnSuccess == TickStates.True)
            {
                exp.Close();
                Enabled = true;
            }

            TextToSpeech.SayIt("Documenter : Export beendet.");

            Feedback.WaitCursor();
        }

        /// <summary>
        /// Enables the form through Invoker.SetInvoke instead of setting the property directly.
        /// </summary>
        private void OkCallback(object sender, Logging e)
        {
            Invoker.SetInvoke(this, "Enabled", true);
        }

        private void MenueFileOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog file_dialog;
            // Starts from an empty entry and copies the public fields of the most recent file into
            // it, if there is one, so the dialog opens in that file's folder.
            PersistenceLastUsed LUD = new PersistenceLastUsed("", File.FileTypes.LastUsedList, "");
            if (Persistence.Data.LastUsedList.Count > 0)
            {
                lannevik.Generic.Structure.Fields.CopyPublicValues(Persistence.Data.LastUsedList[0], LUD);
            }

            file_dialog = new OpenFileDialog();
            file_dialog.Filter = Structure.Firm.OpenFiletypeSupported;
            file_dialog.DefaultExt = Structure.Firm.SaveFiletypeSupported;
            if (LUD.PathFilename.IsNotEmpty())
            {
                file_dialog.InitialDirectory = new PathFile(LUD.PathFilename, DirectoryItemTypes.File).DrivePath;
            }
            else
            {
                file_dialog.InitialDirectory = SpecialPathes.DocumentsLannevikAppNamePath;
            }
            if (file_dialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            LUD.PathFilename = file_dialog.FileName;

            // IsPreviousSavedLUD records whether a document is tied to a file; a failed open
            // clears it, so the next save asks for a name.
            Vars.IsPreviousSavedLUD = OpenFile(LUD);

            if (Vars.IsPreviousSavedLUD)
            {
                UpdateLastUsed(LUD);
                Tree.Focus(0);
            }

            return;
        }

        private void MenuFileUsedSelected_Click(object sender, EventArgs e)
        {
            // Each recent-file menu item carries its PersistenceLastUsed entry in Tag.
            var LUD = (PersistenceLastUsed)((ToolStripMenuItem)sender).Tag;
            Vars.IsPreviousSavedLUD = OpenFile(LUD);

            if (Vars.IsPreviousSavedLUD)
            {
                UpdateLastUsed(LUD);
                Tree.Focus(0);
            }
        }

        private void MenueFileExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Asks for a file name, starting from LUD's folder and name, and saves there. Cancelling
        /// returns without changing IsPreviousSavedLUD.
        /// </summary>
        private void FileSaveAs(PersistenceLastUsed LUD)
        {
            PopControl();
            var file_dialog = new SaveFileDialog();
            file_dialog.Filter = Structure.Firm.SaveFiletypeSupported;
            file_dialog.DefaultExt = Structure.Firm.OpenFiletypeXml;
            if (LUD.PathFilename.IsNotEmpty())
            {
                var lud = new PathFile(LUD.PathFilename, DirectoryItemTypes.File);
                file_dialog.InitialDirectory = lud.DrivePath;
                file_dialog.FileName = lud.FullName;
            }
            else
            {
                file_dialog.InitialDirectory = SpecialPathes.DocumentsLannevikAppNamePath;
            }
            if (file_dialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            LUD.PathFilename = file_dialog.FileName;

            Vars.IsPreviousSavedLUD = SaveFile(LUD);
            if (Vars.IsPreviousSavedLUD)
            {
                UpdateLastUsed(LUD);
                return;
            }
        }

        private void MenueFileSave_Click(object sender, EventArgs e)
        {
            PopControl();
            var LUD = new PersistenceLastUsed("", File.FileTypes.LastUsedList, "");
            // Saves straight to the most recent file only when the document was opened or saved
            // before and a recent entry exists; otherwise it asks for a name.
            if (Vars.IsPreviousSavedLUD && Persistence.Data.LastUsedList.Count > 0)
            {
                lannevik.Generic.Structure.Fields.CopyPublicValues(Persistence.Data.LastUsedList[0], LUD);
                Vars.IsPreviousSavedLUD = SaveFile(LUD);
                if (Vars.IsPreviousSavedLUD)
                {
                    UpdateLastUsed(LUD);
                    return;
                }
            }
            else
            {
                FileSaveAs(LUD);
            }
        }

        private void MenueFileSaveAs_Click(object sender, EventArgs e)
        {
            PopControl();
            // Persistence.GetLastUsed provides the entry that seeds the dialog, using whether the
            // document was saved before.
            var LUD = Persistence.GetLastUsed(Vars.IsPreviousSavedLUD, File.FileTypes.LastUsedList);
            FileSaveAs(LUD);
        }

        private void MenuOptionsProject_Click(object sender, EventArgs e)
        {
            // The finally block restores the cursor even on cancel, when the method returns early.
            Feedback.WaitCursor(true);
            try
            {
                var SettingsDialog = new Dialog.SettingsDialog();
                SettingsDialog.Value = Vars.settings;
                if (SettingsDialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                Vars.settings = SettingsDialog.Value;

                // New settings can change the fonts, so both editors' default fonts are set again.
                ArticleEditPanel.Editor.SetDefaultFont(Vars.settings.Output.DefaultFont);
                CodeEditPanel.Editor.SetDefaultFont(Vars.settings.Output.FixedFont);
            }
            finally
            {
                Feedback.WaitCursor();
            }
        }

        private void MenueOptionsCommon_Click(object sender, EventArgs e)
        {
            var OptionsDialog = new Dialog.OptionsDialog();

            OptionsDialog.Value = Vars.options;
            if (OptionsDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // Compares the old and new font sizes before Vars.options is replaced, since
            // afterwards they would be equal; the form is scaled only when the size changed.
            if (Vars.options.CommonOptions.DialogFontSize != OptionsDialog.Value.CommonOptions.DialogFontSize)
            {
                Scale(OptionsDialog.Value.CommonOptions.DialogFontSize);
            }

            Vars.options = OptionsDialog.Value;

            return;
        }
    }
}
