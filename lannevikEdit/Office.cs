/*
 * Reads a Word document through Office interop into an OfficeDocument of formatted paragraphs.
 * ReadWord opens the file in a hidden Word instance and hands the header and footer texts of each
 * section to optional callbacks. It then asks the required ParseParagraph callback about each
 * paragraph's text and converts only the paragraphs it accepts. All callbacks share the result's
 * PlainTexts dictionary, where they can store what they extract. The private ParseParagraph splits
 * a paragraph into snippets wherever the formatting of its words changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lannevik.Types;
using lannevik.Transform;
using lannevik.Actuator;
using System.Resources;
using System.Reflection;
using lannevik.Text;
using System.Drawing;

namespace lannevik.Edit
{
        public class Office
        {
            public ProgressBeam ProgressBeam { get; set; }

            // ----------------------------------------------------
            // reads all text from an Microsoft-Word document via
            // Microsoft.Office.Interop.Word.
            // ----------------------------------------------------
            public OfficeDocument ReadWord(string PathFilename, Action<xDictionary<string, string>, List<string>> ParseHeaders, Action<xDictionary<string, string>, List<string>> ParseFooters, Func<xDictionary<string, string>, string, bool> ParseParagraph)
            {
            // pi counts the paragraphs visited and drives the progress bar.
            int pi;
            OfficeDocument D = new OfficeDocument();
            List<Paragraph> Paragraphs = new List<Paragraph>();
            Microsoft.Office.Interop.Word.Application oWord;
            Microsoft.Office.Interop.Word.Document oWordDoc;
            Microsoft.Office.Interop.Word.Range r;
            // Both lists keep growing across sections, so the callback for the second section also
            // receives the first section's texts.
            List<string> HeaderTexts = new List<string>(), FooterTexts = new List<string>();

            // Missing.Value fills the optional COM parameters that are passed by reference; oTrue
            // supplies the read-only flag.
            object oMissing = System.Reflection.Missing.Value;
            object oTrue = true;

            D = new OfficeDocument();
            Paragraphs = new List<Paragraph>();

            // Starts a separate Word process, kept hidden and quit in the finally block below.
            oWord = new Microsoft.Office.Interop.Word.Application();
            oWord.Visible = false;

            try
            {
                // Open the document read-only
                oWordDoc = oWord.Documents.Open(PathFilename,
                                    ref oMissing, ref oTrue, ref oMissing, ref oMissing,
                                    ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                                    ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                                    ref oMissing, ref oMissing, ref oMissing);

                oWordDoc.Activate();

                foreach (Microsoft.Office.Interop.Word.Section Sec in oWordDoc.Sections)
                {
                   // Headers and footers are collected only when the matching callback is given,
                   // and each callback runs once per section.
                   if (ParseHeaders != null)
                   {
                      // Get the Header Range object for this Section object.
                      foreach (Microsoft.Office.Interop.Word.HeaderFooter LHeader in Sec.Headers)
                           HeaderTexts.Add(LHeader.Range.Text);
                      ParseHeaders(D.PlainTexts, HeaderTexts);
                   }

                   if (ParseFooters != null)
                   {
                      // Get the Footer Range object for this Section object.
                      foreach (Microsoft.Office.Interop.Word.HeaderFooter LFooter in Sec.Footers)
                           FooterTexts.Add(LFooter.Range.Text);
                      ParseFooters(D.PlainTexts, FooterTexts);
                   }
                }

                // The progress maximum is the paragraph count. The value rises by one for every
                // paragraph, whether it was accepted, rejected or failed.
                pi = 0;
                if (ProgressBeam != null)
                {
                   ProgressBeam.Maximum = oWordDoc.Paragraphs.Count;
                   ProgressBeam.Value = pi;
                }

                Paragraph LParagraph;

                // The ParseParagraph callback is called without a null check, so it must be
                // supplied.
                foreach (Microsoft.Office.Interop.Word.Paragraph Para in oWordDoc.Paragraphs)
                {
                    // A failure on one paragraph is swallowed, and the loop goes on to the next
                    // paragraph.
                    try
                    {
                        string LParagraphText = Para.Range.Text;
                        r = Para.Range.FormattedText;
                    // it is possible to read any RTF attribute here.

                    if (ParseParagraph(D.PlainTexts, Para.Range.Text))
                    {
                        // Only paragraphs for which the callback returns true are converted; the
                        // callback sees only the plain text.
                        r = Para.Range.FormattedText;

                        LParagraph = this.ParseParagraph(r);
                        Paragraphs.Add(LParagraph);
                    }
                }
                catch (Exception ex7)
                    {

                    }

                    pi++;
                    if (ProgressBeam != null)
                    {
                        ProgressBeam.Value = pi;
                    }

                }
            }
            catch (Exception ex2)
            {
                // Errors from opening the file or walking it are logged, and the paragraphs
                // gathered up to that point are still returned.
                lannevik.Framework.Logger.WriteExeption("ReadWord", ex2);
            }
            finally
            {
                // Runs whether or not reading failed, so the hidden Word process does not outlive
                // the call.
                oWord.Application.Quit(ref oMissing, ref oMissing, ref oMissing);
            }

            D.Paragraphs = Paragraphs;
            return D;
        }

        /// <summary>
        /// Walks the range word by word and starts a new snippet whenever underline, bold, italic,
        /// font size or font name differs from the previous word. Text is buffered and written into
        /// the snippet when it closes. For example, a regular "Hello " followed by a bold "world"
        /// gives two snippets, "Hello " and "world".
        /// </summary>
        private Paragraph ParseParagraph(Microsoft.Office.Interop.Word.Range FormattedText)
        {
            lannevik.Types.Text TextBuffer;
            String LCurrentFontFamily = "";
            Microsoft.Office.Interop.Word.WdUnderline LCurrentUnderline = Microsoft.Office.Interop.Word.WdUnderline.wdUnderlineNone;
            int LCurrentBold = 0, LCurrentItalic = 0;
            float LCurrentSize = 0;
            bool LFirst = true;

            Snippet LCurrentSnippet = null;
            Paragraph LParagraph = new Paragraph();

            TextBuffer = new lannevik.Types.Text();

            foreach (Microsoft.Office.Interop.Word.Range LWord in FormattedText.Words)
            {
                // LFirst forces a snippet for the first word, even when its formatting matches the
                // initial values.
                if (
                    (LWord.Underline != LCurrentUnderline) |
                    (LWord.Bold != LCurrentBold) |
                    (LWord.Italic != LCurrentItalic) |
                    (LWord.Font.Size != LCurrentSize) |
                    (LWord.Font.Name != LCurrentFontFamily) |
                    LFirst)
                {
                    // Closes the previous snippet with the buffered text before the buffer is
                    // reused.
                    if (!LFirst)
                    {
                        LCurrentSnippet.Value = TextBuffer.ToString();
                        TextBuffer.Clear();
                    }
                    
                    LFirst = false;

                    LCurrentUnderline = LWord.Underline;
                    LCurrentBold = LWord.Bold;
                    LCurrentItalic = LWord.Italic;
                    LCurrentSize = LWord.Font.Size;
                    LCurrentFontFamily = LWord.Font.Name;

                    // Word reports bold and italic as ints, and any nonzero value counts as set.
                    // Any underline style other than none counts as underline.
                    LCurrentSnippet = new Snippet(
                        SnippetTypes.Text, LWord.Font.Name, LCurrentSize,
                        LCurrentBold != 0, LCurrentItalic != 0, LCurrentUnderline != Microsoft.Office.Interop.Word.WdUnderline.wdUnderlineNone); 
                    
                    LParagraph.Snippets.Add(LCurrentSnippet);
                }

                TextBuffer.AppendString(LWord.Text);
            }
            
            // Writes the text of the last snippet, which the loop never closes itself.
            LCurrentSnippet.Value = TextBuffer.ToString();

            return LParagraph;
        }
    }
}
