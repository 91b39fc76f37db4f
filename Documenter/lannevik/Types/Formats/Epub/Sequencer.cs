/*
 * Renders a content tree as EPUB page markup by filling the templates in document_info.Sequences
 * with values such as %Title%, %Id% and %WIDTH%. The public Composite builds one chapter page,
 * walks its nodes recursively and records headings as DirectoryEntry items. CompositeDirectory and
 * CompositeTree later turn those items into a linked contents page and a tree; their links match
 * the heading ids because both sides hash the title the same way. Character formatting is carried
 * between text snippets in last_snippet, and each font opened is registered with
 * document_info.FontHandler, which CompositeFontFace reads to write font-face CSS. Pictures are
 * either embedded as Base64 when MergeImages is set or written as PNG files under PathPrefix, with
 * their relative names added to the list passed to Composite.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using FontStyle = System.Drawing.FontStyle;
using lannevik;
using lannevik.Crypt;
using lannevik.Edit;
using lannevik.IO;
using lannevik.IO.Block;
using lannevik.Media;
using lannevik.Structure;
using lannevik.Transform;
using Documenter;
using Documenter.Structure;

namespace lannevik.Types.Formats.Epub
{
    public partial class Sequencer
    {
        /// <summary>
        /// Reference formatting: each paragraph's first text snippet is compared with it, and the
        /// paragraph's last formatting is closed against it. A snippet in regular 11.25 Times New
        /// Roman therefore opens no font markup.
        /// </summary>
        private Snippet default_snippet = new Snippet(SnippetTypes.text, FontStyle.Regular, "Times New Roman", 11.25);

        /// <summary>
        /// The text snippet whose formatting is currently open in the output. Composite resets it
        /// to default_snippet at the start and end of each paragraph, and the page-level Composite
        /// closes against it once more before the final Close template.
        /// </summary>
        private Snippet last_snippet = new Snippet(SnippetTypes.text, FontStyle.Regular, "Times New Roman", 11.25);

        /// <summary>
        /// Scratch buffer for ParagraphOpenFormat and CharacterOpenFormat. Both clear it first and
        /// return a clone, so a returned Text stays valid after the next call reuses the buffer.
        /// </summary>
        private Text osb;

        /// <summary>
        /// Scratch buffer shared by IndentClose, ParagraphCloseFormat and CharacterCloseFormat,
        /// under the same clear-then-clone rule as osb.
        /// </summary>
        private Text csb;

        private Text tsb;

        /// <summary>
        /// The caller's list, taken from the public Composite. ImageFormat, FigureFormat,
        /// CompositeWatermark and CompositeTopLine append the relative name of each PNG they write.
        /// CompositeWatermark checks this list so that it writes its file only once.
        /// </summary>
        private List<string> image_names;

        private Documenter.Structure.DocumentInfo document_info;

        /// <summary>
        /// When false, child chapters of a chapter are neither rendered nor given directory
        /// entries, though their numbering still advances. Child sections are rendered either way.
        /// </summary>
        public bool RecursiveChapters;

        /// <summary>
        /// When true, CompositeTree emits only the CSS template instead of the document and head
        /// templates, and tree links get the dynamic-settings link prefix.
        /// </summary>
        public bool DynamicPage;

        /// <summary>
        /// Chooses between embedding pictures inline as Base64 after the ImageTypePng template and
        /// writing separate PNG files.
        /// </summary>
        public bool MergeImages;

        /// <summary>
        /// Folder prefix for every PNG this class writes, joined to file names without a separator.
        /// It is not part of the names placed in tags or in image_names.
        /// </summary>
        public string PathPrefix;

        public Sequencer(Documenter.Structure.DocumentInfo DocumentInfo)
        {
            osb = new Text();
            csb = new Text();
            tsb = new Text();
            document_info = DocumentInfo;
        }

        /// <summary>
        /// Builds one complete chapter page in this order: document and head templates, the Body
        /// template with %WATERMARK% filled, the logo line, the rendered node tree, and the Close
        /// template. DirectoryItems receives this chapter's heading entries, and ImageNames
        /// receives the file names of pictures written for it.
        /// </summary>
        public Text Composite(ContentNode Chapter, List<DirectoryEntry> DirectoryItems, Documenter.Structure.ChapterInfo ChapterInfo, List<string> ImageNames)
        {
            image_names = ImageNames;

            Text tsb = new Text();

            tsb.Append(CompositeDocument());
            tsb.Append(CompositeHead());
            tsb.Append(document_info.Sequences["Body"]);
            // Replace acts on everything appended so far, so the placeholder is filled wherever it
            // appears in the document, head or Body templates. CompositeWatermark needs
            // image_names, which is set above, because it may write a file and record its name.
            tsb.Replace("%WATERMARK%", (string)CompositeWatermark());
            tsb.Append(CompositeTopLine());
            tsb.Append(Composite(Chapter, ChapterInfo, DirectoryItems));

            // Closes whatever character formatting last_snippet still holds, measured against the
            // default. After the node walk last_snippet has been reset to the default, so this
            // normally yields nothing.
            tsb.Append(CharacterCloseFormat(last_snippet, default_snippet));
            tsb.Append(document_info.Sequences["Close"]);

            return tsb;

        }

        /// <summary>
        /// Renders one node and its children, the same way as the HTML sequencer: chapters and
        /// sections add a directory entry (the root document as the preamble, level -1), whose
        /// heading id is the hash of the title that the tree and the directory link to.
        /// </summary>
        private Text Composite(ContentNode Paragraph, Documenter.Structure.ChapterInfo ChapterInfo, List<DirectoryEntry> DirectoryItems)
        {
            Text tsb = new Text();
            switch (Paragraph.ContentType)
            {
                case ContentType.RootDocument:
                case ContentType.Chapter:
                case ContentType.section:
                    bool is_section = Paragraph.ContentType == ContentType.section;
                    // The root document's entry is recorded at level -1. Its heading still uses
                    // ChapterLevel + 1, so a ChapterLevel of 0 gives %Level% 1.
                    int level = Paragraph.ContentType == ContentType.RootDocument ? -1 : ChapterInfo.ChapterLevel;
                    // The entry's SubDirectoryItems collect the headings of everything nested
                    // under this node.
                    DirectoryEntry entry = new DirectoryEntry(Paragraph.Title, ChapterInfo.Filename, "", level, ChapterInfo.ChapterNumber, Paragraph.TopicId);
                    DirectoryItems.Add(entry);
                    string header = document_info.Sequences["Header"].Replace("%Level%", (ChapterInfo.ChapterLevel + 1).ToString());
                    header = header.Replace("%Title%", TextFormat(Paragraph.Title ?? ""));
                    // %Id% is the hash of the raw title, not of the HTML-encoded one.
                    // CompositeSubDirectotry and CompositeSubTree append the same hash after '#',
                    // so their links land on this heading; two headings with equal titles get
                    // equal ids.
                    tsb.Append(header.Replace("%Id%", Hashes.GetHashString(Paragraph.Title ?? "")));
                    // A section contributes only its heading and directory entry; its child nodes
                    // are not walked here.
                    if (is_section)
                    {
                        break;
                    }
                    // Child chapters and sections get ChapterInfo values one level down, starting
                    // at NextLevel and moving to NextSubChapter after each one.
                    Documenter.Structure.ChapterInfo sub_info = ChapterInfo.NextLevel;
                    foreach (ContentNode sub in Paragraph.SubContentNodes)
                    {
                        if (sub.ContentType == ContentType.Chapter || sub.ContentType == ContentType.section)
                        {
                            // Skipped child chapters still advance sub_info below. Example: with
                            // RecursiveChapters false and children chapter then section, the
                            // chapter is skipped but the section receives the second
                            // NextSubChapter value, not the first.
                            if (RecursiveChapters || sub.ContentType == ContentType.section)
                            {
                                tsb.Append(Composite(sub, sub_info, entry.SubDirectoryItems));
                            }
                            sub_info = sub_info.NextSubChapter;
                        }
                        else
                        {
                            // Other children keep this node's ChapterInfo but file any headings
                            // they produce under this entry.
                            tsb.Append(Composite(sub, ChapterInfo, entry.SubDirectoryItems));
                        }
                    }
                    break;

                case ContentType.paragraph:
                case ContentType.listitem:
                    // The close key is made by swapping "Open" for "Close", so the templates must
                    // exist in pairs: ParagraphOpen/ParagraphClose and
                    // IndentItemOpen/IndentItemClose.
                    string open_key = Paragraph.ContentType == ContentType.listitem ? "IndentItemOpen" : "ParagraphOpen";
                    // The alignment wrapper opens outside the paragraph template and closes after
                    // it, so the two nest.
                    tsb.Append(ParagraphOpenFormat(Paragraph.HorizontalAlignment));
                    tsb.Append(document_info.Sequences[open_key]);
                    bool first_text_snippet = true;
                    // Starting each paragraph from the default means the first text snippet's font
                    // markup is computed against default_snippet, whatever the previous paragraph
                    // ended with.
                    last_snippet = default_snippet;
                    foreach (Snippet snippet in Paragraph.Snippets)
                    {
                        switch (snippet.SnippetType)
                        {
                            case SnippetTypes.Text:
                                // Nothing is open before the first text snippet, so it only opens.
                                if (!first_text_snippet)
                                {
                                    tsb.Append(CharacterCloseFormat(last_snippet, snippet));
                                }
                                first_text_snippet = false;
                                // Close and open are computed from the same pair of snippets. When
                                // name, size, italic, bold or underline differ, the old font is
                                // closed and a new one opened; identical formatting adds no markup
                                // between snippets.
                                tsb.Append(CharacterOpenFormat(last_snippet, snippet));
                                // The text is HTML-encoded first, and Prepare then resolves link
                                // markup for the ePub export type.
                                tsb.Append(Prepare.PrepareLinksInText(TextFormat(snippet.Value), document_info, ExportTypes.ePub));
                                last_snippet = snippet;
                                break;
                            case SnippetTypes.Break:
                                tsb.Append(document_info.Sequences["Break"]);
                                break;
                            case SnippetTypes.EmbeddedImage:
                                tsb.Append(ImageFormat(snippet, ChapterInfo));
                                break;
                            case SnippetTypes.EmbeddedControl:
                                // Embedded controls are copied verbatim, without encoding.
                                tsb.Append(snippet.Value);
                                break;
                        }
                    }
                    // Only a paragraph that had text has formatting left to close. Afterwards
                    // last_snippet returns to the default for the next paragraph.
                    if (!first_text_snippet)
                    {
                        tsb.Append(CharacterCloseFormat(last_snippet, default_snippet));
                    }
                    last_snippet = default_snippet;
                    tsb.Append(document_info.Sequences[open_key.Replace("Open", "Close")]);
                    tsb.Append(ParagraphCloseFormat(Paragraph.HorizontalAlignment));
                    // Child nodes are rendered after the paragraph closes, as siblings in the
                    // output. Their headings go to the same DirectoryItems list as this paragraph.
                    foreach (ContentNode sub in Paragraph.SubContentNodes)
                    {
                        tsb.Append(Composite(sub, ChapterInfo, DirectoryItems));
                    }
                    break;

                case ContentType.task:
                case ContentType.note:
                    // Task and note nodes only wrap their children in one indent level; the node's
                    // own snippets are not output.
                    tsb.Append(document_info.Sequences["IndentOpen"]);
                    foreach (ContentNode sub in Paragraph.SubContentNodes)
                    {
                        tsb.Append(Composite(sub, ChapterInfo, DirectoryItems));
                    }
                    tsb.Append(document_info.Sequences["IndentClose"]);
                    break;

                case ContentType.UnsortedList:
                    // The list items carry their own item markup.
                    foreach (ContentNode sub in Paragraph.SubContentNodes)
                    {
                        tsb.Append(Composite(sub, ChapterInfo, DirectoryItems));
                    }
                    break;

                case ContentType.preformatted:
                    // Code keeps its text as is, without fonts; a Code snippet ends each source line.
                    tsb.Append(document_info.Sequences["PreformattedOpen"]);
                    // Snippet types other than Text, Break and Code, such as embedded images, are
                    // dropped from preformatted blocks.
                    foreach (Snippet snippet in Paragraph.Snippets)
                    {
                        if (snippet.SnippetType == SnippetTypes.Text)
                        {
                            tsb.Append(TextFormat(snippet.Value));
                        }
                        else if (snippet.SnippetType == SnippetTypes.Break || snippet.SnippetType == SnippetTypes.Code)
                        {
                            tsb.Append(document_info.Sequences["PreformattedBreak"]);
                        }
                    }
                    tsb.Append(document_info.Sequences["PreformattedClose"]);
                    break;

                case ContentType.tablelabel:
                    // A table label renders through the Paragraph template, with an id prepared as
                    // a paragraph link target.
                    string label = Prepare.PrepareId(document_info.Sequences["Paragraph"], Paragraph, ChapterInfo.Filename, document_info, LinkTypes.paragraph);
                    tsb.Append(label.Replace("%Title%", TextFormat(Paragraph.Title ?? "")));
                    break;

                case ContentType.table:
                    // The counter is raised before PrepareId and the caption read ChapterInfo, so
                    // both see a count that includes this table.
                    ChapterInfo.TableCounter++;
                    string table = Prepare.PrepareId(document_info.Sequences["TableOpen"], Paragraph, ChapterInfo.Filename, document_info, LinkTypes.table);
                    // Commas are removed from FrameStyle's text; a combined flags value whose
                    // ToString reads "A, B" becomes "A B".
                    tsb.Append(table.Replace("%FRAMESTYLE%", Paragraph.FrameStyle.ToString().Replace(",", "")));
                    // One TableColumn template is emitted per entry in Width, in order.
                    foreach (int width in Paragraph.Width)
                    {
                        tsb.Append(document_info.Sequences["TableColumn"].Replace("%WIDTH%", width.ToString()));
                    }
                    foreach (ContentNode sub in Paragraph.SubContentNodes)
                    {
                        tsb.Append(Composite(sub, ChapterInfo, DirectoryItems));
                    }
                    // The caption is built in German ("Tabelle") with the encoded title and is
                    // filled into the close template after all rows.
                    tsb.Append(document_info.Sequences["TableClose"].Replace("%CAPTION%", "Tabelle " + ChapterInfo.TableNumber + ": " + TextFormat(Paragraph.Title ?? "")));
                    break;

                case ContentType.tablerow:
                case ContentType.tablecell:
                    // Rows and cells share one path; the key picks TableRowOpen/TableRowClose or
                    // TableCellOpen/TableCellClose.
                    string key = Paragraph.ContentType == ContentType.tablerow ? "TableRow" : "TableCell";
                    tsb.Append(document_info.Sequences[key + "Open"]);
                    foreach (ContentNode sub in Paragraph.SubContentNodes)
                    {
                        tsb.Append(Composite(sub, ChapterInfo, DirectoryItems));
                    }
                    tsb.Append(document_info.Sequences[key + "Close"]);
                    break;

                case ContentType.figure:
                    tsb.Append(FigureFormat(Paragraph, ChapterInfo));
                    break;
            }
            // Node types not handled above yield an empty Text.
            return tsb;
        }

        /// <summary>
        /// Returns one IndentClose template per level from CurrentLevel down to, but not including,
        /// TargetLevel. For example, 3 to 1 gives two, and a target equal to or above the current
        /// level gives none.
        /// </summary>
        private Text IndentClose(int CurrentLevel, int TargetLevel)
        {
            csb.Clear();
            for (int Level = CurrentLevel; Level > TargetLevel; Level--)
            {
                csb.Append(document_info.Sequences["IndentClose"]);
            }
            return csb.Clone();
        }

        /// <summary>
        /// Only Left, Center and Right produce markup. Any other alignment value, such as Stretch,
        /// gives an empty result here and in ParagraphOpenFormat.
        /// </summary>
        private Text ParagraphCloseFormat(HorizontalAlignment Attribs)
        {
            csb.Clear();
            if (Attribs == HorizontalAlignment.Left) csb.Append(document_info.Sequences["ParagraphLeftClose"]);
            if (Attribs == HorizontalAlignment.Center) csb.Append(document_info.Sequences["ParagraphCenterClose"]);
            if (Attribs == HorizontalAlignment.Right) csb.Append(document_info.Sequences["ParagraphRightClose"]);

            return csb.Clone();
        }

        private Text ParagraphOpenFormat(HorizontalAlignment Attribs)
        {
            osb.Clear();
            if (Attribs == HorizontalAlignment.Center) osb.Append(document_info.Sequences["ParagraphCenterOpen"]);
            if (Attribs == HorizontalAlignment.Right) osb.Append(document_info.Sequences["ParagraphRightOpen"]);
            if (Attribs == HorizontalAlignment.Left) osb.Append(document_info.Sequences["ParagraphLeftOpen"]);

            return osb.Clone();
        }

        /// <summary>
        /// Emits the markup that ends LastSnippet's formatting when Snippet's formatting differs.
        /// The flags are computed exactly as in CharacterOpenFormat, so closes and opens pair up.
        /// </summary>
        private Text CharacterCloseFormat(Snippet LastSnippet, Snippet Snippet)
        {
            csb.Clear();
            FontStyle Attribs1;
            FontStyle Attribs2;
            Attribs1 = LastSnippet.CharacterAttributes;
            Attribs2 = Snippet.CharacterAttributes;

            bool fontOpen;
            bool italicOpen;
            bool boldOpen;
            bool underlineOpen;

            // A change of font name or size counts as a change of every style, so the font is
            // fully closed and reopened.
            fontOpen = LastSnippet.FontName != Snippet.FontName || LastSnippet.FontSize != Snippet.FontSize;
            italicOpen = fontOpen || (Attribs1 & FontStyle.Italic) != (Attribs2 & FontStyle.Italic);
            boldOpen = fontOpen || (Attribs1 & FontStyle.Bold) != (Attribs2 & FontStyle.Bold);
            underlineOpen = fontOpen || (Attribs1 & FontStyle.Underline) != (Attribs2 & FontStyle.Underline);
            // Example: going from bold Times 11.25 to bold italic Times 11.25 sets only
            // italicOpen, which still makes fontOpen true, so FontClose is emitted. Bold and
            // italic have no templates of their own; they are carried by the font name
            // CharacterOpenFormat chooses.
            fontOpen = fontOpen || italicOpen || boldOpen || underlineOpen;

            // Underline is closed before the font, reversing CharacterOpenFormat's order, and only
            // if the old snippet was underlined.
            if (underlineOpen && ((Attribs1 & FontStyle.Underline) != 0)) csb.Append(document_info.Sequences["FontUnderlineClose"]);

            if (fontOpen)
            {
                csb.Append(document_info.Sequences["FontClose"]);
            }

            return csb.Clone();
        }

        /// <summary>
        /// Emits the markup that starts Snippet's formatting when it differs from LastSnippet's.
        /// </summary>
        private Text CharacterOpenFormat(Snippet LastSnippet, Snippet Snippet)
        {
            osb.Clear();
            FontStyle Attribs1;
            FontStyle Attribs2;
            Attribs1 = LastSnippet.CharacterAttributes;
            Attribs2 = Snippet.CharacterAttributes;

            bool fontOpen;
            bool italicOpen;
            bool boldOpen;
            bool underlineOpen;

            fontOpen = LastSnippet.FontName != Snippet.FontName || LastSnippet.FontSize != Snippet.FontSize;
            italicOpen = fontOpen || (Attribs1 & FontStyle.Italic) != (Attribs2 & FontStyle.Italic);
            boldOpen = fontOpen || (Attribs1 & FontStyle.Bold) != (Attribs2 & FontStyle.Bold);
            underlineOpen = fontOpen || (Attribs1 & FontStyle.Underline) != (Attribs2 & FontStyle.Underline);
            fontOpen = fontOpen || italicOpen || boldOpen || underlineOpen;

            if (fontOpen)
            {
                // Every opened font combination is registered here so that CompositeFontFace can
                // later write a font-face rule for it.
                document_info.FontHandler.Add(Snippet.FontName, Snippet.FontSize, Snippet.CharacterAttributes);

                string xCompositeText;
                string usedFontName = Snippet.FontName;
                // %USEDFONTNAME% takes the name FontInfo chooses for this name, size and style.
                // %FONTFAMILYNAME% keeps the snippet's own font name.
                string TempString = FontInfo.GetUsedFontname(usedFontName, Snippet.FontSize, Snippet.CharacterAttributes);
                double fontsize = Snippet.FontSize * document_info.font_scaling;

                xCompositeText = document_info.Sequences["FontOpen"].Replace("%USEDFONTNAME%", TempString);
                xCompositeText = xCompositeText.Replace("%FONTFAMILYNAME%", usedFontName);
                // The size is written as a percentage of the default output font. For example,
                // 11.25 pt with font_scaling 1 and a 12 pt default gives 93.75%.
                fontsize = (fontsize / Vars.settings.Output.DefaultFont.SizeInPoints) * 100;
                // Invariant formatting keeps a '.' decimal separator whatever the current culture.
                xCompositeText = xCompositeText.Replace("%FONTSIZE%", TransformDouble.DoubleToInvariant(fontsize) + "%");
                
                osb.Append(xCompositeText);
            }


            // Underline opens after the font so that it nests inside it, and only when the new
            // snippet is underlined.
            if (underlineOpen && ((Attribs2 & FontStyle.Underline) != 0)) osb.Append(document_info.Sequences["FontUnderlineOpen"]);

            return osb.Clone();
        }

        /// <summary>
        /// HTML-encodes text for output, then replaces the encoded form held in
        /// Firm.NonBreakableSpaceHtmlEncode with the &amp;nbsp; entity.
        /// </summary>
        private Text TextFormat(string Text)
        {
            Text tsb = new Text(lannevik.IO.TextEncoding.HtmlEncode(Text, false));

            tsb.Replace((string)lannevik.Edit.Firm.NonBreakableSpaceHtmlEncode, "&nbsp;");
            // Each tab gets a non-breaking space in front of it, so it shows at least one space
            // that HTML whitespace collapsing cannot merge away.
            tsb.Replace("\t", "&nbsp;\t");

            return tsb;
        }

        /// <summary>
        /// Renders an inline picture. Its size comes from the snippet's Width and Height parameters
        /// and its picture data from the hex-encoded Value.
        /// </summary>
        private Text ImageFormat(Snippet Snippet, Documenter.Structure.ChapterInfo ChapterInfo)
        {
            Text tsb = new Text();
            byte[] png;

            // ImageCounter is raised before ImageNumber is read for the file name.
            ChapterInfo.ImageCounter++;

            // Parameter values are parsed as floats and truncated toward zero, so 120.7 becomes
            // 120.
            int width = (int)TransformString.StringToFloat(Formats.Intermediate.Sequencer.GetPatameterValue("Width", Snippet.Parameters));
            int height = (int)TransformString.StringToFloat(Formats.Intermediate.Sequencer.GetPatameterValue("Height", Snippet.Parameters));

            string img_tag = document_info.Sequences["ImageOpen"];
            img_tag = img_tag.Replace("%Width%", width.ToString());
            img_tag = img_tag.Replace("%Height%", height.ToString());
            tsb.Append(img_tag);

            // The picture is rescaled to exactly the tag's width and height before PNG encoding.
            Image image = TransformHex.HexToImage(Snippet.Value);
            Image scaled_image = Picture.ScaleImageToSize(image, width, height);
            png = TransformImage.ToPng(scaled_image, 10);

            // With MergeImages the picture data follows the ImageTypePng template inside the tag;
            // otherwise the tag receives the relative file name.
            if (MergeImages)
            {
                tsb.Append(document_info.Sequences["ImageTypePng"]);
                img_tag = TransformArray.ArrayToBase64(png);
            }
            else
            {
                // File names are IMAGE_PREFIX plus ImageNumber plus ".png". PathPrefix is added
                // only for writing, so the tag and image_names hold the name relative to the page.
                string img_name = Documenter.Structure.Firm.IMAGE_PREFIX + ChapterInfo.ImageNumber + ".png";
                string map_name = PathPrefix + img_name;
                BlockWriter BW = new BlockWriter(map_name, 1048576);
                BW.OpenMode = OpenModes.binary_straight_write;
                BW.OpenWriter();
                BW.Write(png, png.Length);
                BW.Close();

                image_names.Add(img_name);

                img_tag = img_name;
            }

            tsb.Append(img_tag);
            tsb.Append(document_info.Sequences["ImageClose"]);

            return tsb;
        }

        /// <summary>
        /// Renders a figure node. Snippets[0] holds the hex picture, and Width[0] and Width[1] hold
        /// the width and height, so a figure needs one snippet and two width entries.
        /// </summary>
        private Text FigureFormat(ContentNode Figure, Documenter.Structure.ChapterInfo ChapterInfo)
        {
            Text tsb = new Text();
            byte[] png;

            ChapterInfo.FigureCounter++;

            Snippet Snippet = Figure.Snippets[0];
            int width = Figure.Width[0];
            int height = Figure.Width[1];
            // Sizes are doubled and then scaled. For example, 100 by 50 with image_scaling 0.5
            // stays 100 by 50, and with 1.0 becomes 200 by 100.
            width = (int)(width * 2 * document_info.image_scaling);
            height = (int)(height * 2 * document_info.image_scaling);

            Image image = TransformHex.HexToImage(Snippet.Value);
            Image scaled_image = Picture.ScaleImageToSize(image, width, height);
            png = TransformImage.ToPng(scaled_image, 10);
            // The figure's id comes from PrepareId as a figure link target; width and height are
            // filled in afterwards.
            string fig_tag = Prepare.PrepareId(document_info.Sequences["FigureOpen"], Figure, ChapterInfo.Filename, document_info, LinkTypes.figure);
            fig_tag = fig_tag.Replace("%WIDTH%", width.ToString());
            fig_tag = fig_tag.Replace("%HEIGHT%", height.ToString());
            tsb.Append(fig_tag);

            if (MergeImages)
            {
                tsb.Append(document_info.Sequences["ImageTypePng"]);
                fig_tag = TransformArray.ArrayToBase64(png);
            }
            else
            {
                // Figure files are named from FIGURE_PREFIX and FigureNumber and are written under
                // PathPrefix the same way as in ImageFormat.
                string img_name = Documenter.Structure.Firm.FIGURE_PREFIX + ChapterInfo.FigureNumber + ".png";
                string map_name = PathPrefix + img_name;
                BlockWriter BW = new BlockWriter(map_name, 1048576);
                BW.OpenMode = OpenModes.binary_straight_write;
                BW.OpenWriter();
                BW.Write(png, png.Length);
                BW.Close();

                image_names.Add(img_name);

                fig_tag = img_name;
            }

            tsb.Append(fig_tag);

            // The German caption ("Abbildung") carries the figure number and the title.
            fig_tag = document_info.Sequences["FigureClose"].Replace("%CAPTION%", "Abbildung " + ChapterInfo.FigureNumber + ": " + Figure.Title);

            tsb.Append(fig_tag);

            return tsb;
        }

        /// <summary>
        /// Builds a nested directory table. Each entry links to its file plus the hash of its title
        /// and is followed by its children as a nested table. An empty list still yields an open
        /// and a close template, unlike CompositeSubTree.
        /// </summary>
        public string CompositeSubDirectotry(List<DirectoryEntry> Items)
        {
            string xCompositeText;
            Text tsb = new Text();

            tsb.Append(document_info.Sequences["DirectoryTableOpen"]);

            foreach (DirectoryEntry entry in Items)
            {
                xCompositeText = document_info.Sequences["DirectoryItem"];
                xCompositeText = xCompositeText.Replace("%Title%", entry.title);
                // This uses the same title hash as the %Id% of headings written by Composite. The
                // title is inserted as is, without TextFormat.
                xCompositeText = xCompositeText.Replace("%Link%", entry.filename + "#" + Hashes.GetHashString(entry.title));
                tsb.Append(xCompositeText);

                tsb.Append(CompositeSubDirectotry(entry.SubDirectoryItems));

            }

            tsb.Append(document_info.Sequences["DirectoryTableClose"]);

            return tsb.ToString();
        }

        /// <summary>
        /// Builds a complete contents page titled "Inhaltsverzeichnis", with heading id "Index" and
        /// the nested directory. Unlike chapter pages it has no watermark or logo line.
        /// </summary>
        public string CompositeDirectory(List<DirectoryEntry> Items)
        {
            Text tsb = new Text();

            string xCompositeText;

            tsb.Append(CompositeDocument());
            tsb.Append(CompositeHead());
            
            tsb.Append(document_info.Sequences["Body"]);

            xCompositeText = document_info.Sequences["Header"];
            xCompositeText = xCompositeText.Replace("%Level%", "1");
            xCompositeText = xCompositeText.Replace("%Title%", "Inhaltsverzeichnis");
            xCompositeText = xCompositeText.Replace("%Id%", "Index");
            tsb.Append(xCompositeText);

            tsb.Append(CompositeSubDirectotry(Items));

            tsb.Append(document_info.Sequences["Close"]);

            return tsb.ToString();
        }

        /// <summary>
        /// Builds the navigation tree one nesting level per call, writing Level into each TreeOpen
        /// template. An empty list returns "", so leaves get no empty lists.
        /// </summary>
        public string CompositeSubTree(List<DirectoryEntry> Items, int Level)
        {
            if (Items.Count == 0) return "";

            string xCompositeText;
            Text tsb = new Text();
            tsb.Append(document_info.Sequences["TreeOpen"].Replace("%LEVEL%", Level.ToString()));

            foreach (DirectoryEntry entry in Items)
            {
                xCompositeText = document_info.Sequences["TreeItem"];
                xCompositeText = xCompositeText.Replace("%Title%", entry.title);
                string link = entry.filename + "#" + Hashes.GetHashString(entry.title);
                // In dynamic mode, links get the configured link prefix in front of file#hash.
                if (DynamicPage)
                {
                    link = Vars.settings.DynamicSettings.LinkPrefix + link;
                }
                xCompositeText = xCompositeText.Replace("%Link%", link);
                tsb.Append(xCompositeText);

                // Child entries without a file name take their parent's before the recursion reads
                // them. This changes the shared entries, so a directory built from the same list
                // afterwards sees the filled-in names; top-level entries are never filled.
                foreach (DirectoryEntry subentry in entry.SubDirectoryItems)
                {
                    if (subentry.filename == "")
                    {
                        subentry.filename = entry.filename;
                    }
                }
                tsb.Append(CompositeSubTree(entry.SubDirectoryItems, Level + 1));
            }

            tsb.Append(document_info.Sequences["TreeClose"]);

            return tsb.ToString();
        }

        /// <summary>
        /// Builds the tree page with the heading "Inhalt" and id "Tree", starting the tree at level
        /// 1.
        /// </summary>
        public string CompositeTree(List<DirectoryEntry> Items)
        {
            Text tsb = new Text();

            string xCompositeText;

            // A static page gets the document and head templates. A dynamic one gets only the CSS
            // template, with the dynamic path prefix written with forward slashes.
            if (!DynamicPage)
            {
                tsb.Append(CompositeDocument());
                tsb.Append(CompositeHead());
            }
            else
            {
                tsb.Append(document_info.Sequences["CSS"].Replace("%PATHPREFIX%", Vars.settings.DynamicSettings.PathPrefix.Replace('\\','/')));
            }

            tsb.Append(document_info.Sequences["Body"]);

            xCompositeText = document_info.Sequences["Header"];
            xCompositeText = xCompositeText.Replace("%Level%", "2");
            xCompositeText = xCompositeText.Replace("%Title%", "Inhalt");
            xCompositeText = xCompositeText.Replace("%Id%", "Tree");
            tsb.Append(xCompositeText);

            tsb.Append(CompositeSubTree(Items, 1));

            tsb.Append(document_info.Sequences["Close"]);

            return tsb.ToString();
        }

        /// <summary>
        /// Builds the markup that Composite substitutes for %WATERMARK%, or an empty Text when no
        /// watermark picture is configured.
        /// </summary>
        private Text CompositeWatermark()
        {
            byte[] png;
            Text tsb = new Text();

            if (Vars.settings.Watermark.Image?.Image == null) return tsb;

            string img_name = "watermark.png";
            Text map_name = new Text();
            map_name.Append(PathPrefix);
            map_name.Append(img_name);

            tsb.Append(document_info.Sequences["Watermark"]);

            ScaledImage tempimage = Vars.settings.Watermark.Image;

            Image image = tempimage.Image;

            if (image != null)
            {
                // The displayed size is the picture's size times its scale factors, truncated. For
                // example, 400 by 300 with factors 0.25 and 0.5 gives 100 by 150.
                int width = (int)(image.Width * tempimage.ScaleWidth);
                int height = (int)(image.Height * tempimage.ScaleHeight);

                // With MergeImages the Base64 data is appended after the Watermark template;
                // otherwise %IMAGE% becomes the file name.
                if (MergeImages)
                {
                    image = Picture.ScaleImageToSize(image, width, height);
                    png = TransformImage.ToPng(image, 10);

                    tsb.Append(document_info.Sequences["ImageTypePng"]);
                    tsb.Append(TransformArray.ArrayToBase64(png));
                }
                else
                {
                    // The file is written only once per image list, so chapters sharing one
                    // ImageNames list reuse a single watermark.png.
                    if (!image_names.Contains(img_name))
                    {
                        image = Picture.ScaleImageToSize(image, width, height);
                        png = TransformImage.ToPng(image, 10);

                        BlockWriter BW = new BlockWriter((string)map_name, 1048576);
                        BW.OpenMode = OpenModes.binary_straight_write;
                        BW.OpenWriter();
                        BW.Write(png, png.Length);
                        BW.Close();

                        image_names.Add(img_name);

                    }

                    tsb.Replace("%IMAGE%", img_name);
                }
            }

            return tsb;
        }

        /// <summary>
        /// Builds the logo line placed at the top of each chapter page, or nothing when no logo
        /// picture is set.
        /// </summary>
        private Text CompositeTopLine()
        {
            byte[] png;

            Text tsb = new Text();

            if (Vars.settings.Logo.Image == null) return tsb;

            ScaledImage tempimage = Vars.settings.Logo.Image;

            Image image = tempimage.Image;

            if (image != null)
            {
                int width = (int)(image.Width * tempimage.ScaleWidth);
                int height = (int)(image.Height * tempimage.ScaleHeight);

                image = Picture.ScaleImageToSize(image, width, height);
                png = TransformImage.ToPng(image, 10);

                string itag = document_info.Sequences["TopLineOpen"];
                itag = itag.Replace("%WIDTH%", width.ToString());
                itag = itag.Replace("%HEIGHT%", height.ToString());
                tsb.Append(itag);

                if (MergeImages)
                {
                    tsb.Append(document_info.Sequences["ImageTypePng"]);
                    itag = TransformArray.ArrayToBase64(png);
                }
                else
                {
                    // The top-line file is rewritten on every call under the same name, but its
                    // name enters image_names only once.
                    string img_name = "top_line.png";
                    string map_name = PathPrefix + img_name;
                    BlockWriter BW = new BlockWriter(map_name, 1048576);
                    BW.OpenMode = OpenModes.binary_straight_write;
                    BW.OpenWriter();
                    BW.Write(png, png.Length);
                    BW.Close();

                    if (!image_names.Contains(img_name))
                    {
                        image_names.Add(img_name);
                    }

                    itag = img_name;
                }

                tsb.Append(itag);
                tsb.Append(document_info.Sequences["TopLineClose"]);
            }

            return tsb;
        }

        /// <summary>
        /// Returns the Document template with the document language filled in.
        /// </summary>
        public Text CompositeDocument()
        {
            Text tsb = new Text();
            string xCompositeText;

            xCompositeText = document_info.Sequences["Document"];
            xCompositeText = xCompositeText.Replace("%LANGUAGE%", Vars.settings.AuthorDocument.DocumentLanguage);

            tsb.Append(xCompositeText);

            return tsb;
        }

        /// <summary>
        /// Returns the Head template with the document title filled in as given.
        /// </summary>
        public Text CompositeHead()
        {
            Text tsb = new Text();
            string xCompositeText;

            xCompositeText = document_info.Sequences["Head"];
            xCompositeText = xCompositeText.Replace("%TITLE%", Vars.settings.AuthorDocument.DocumentTitle);

            tsb.Append(xCompositeText);

            return tsb;
        }

        /// <summary>
        /// Returns the title page template with the title, the author and the release date's
        /// default string form.
        /// </summary>
        public Text CompositeTitlePage()
        {
            Text tsb = new Text();

            tsb.Append(document_info.Sequences["TitlePage"]);
            tsb.Replace("%TITLE%", Vars.settings.AuthorDocument.DocumentTitle);
            tsb.Replace("%AUTHOR%", Vars.settings.AuthorDocument.AuthorName);
            tsb.Replace("%DATE%", Vars.settings.AuthorDocument.ReleaseDate.ToString());

            return tsb;
        }

        /// <summary>
        /// Writes a CSS text with one font-face rule per distinct font registered through
        /// CharacterOpenFormat, and returns in FontFileList the font file names to ship. Prefix is
        /// put in front of each file name in the rules. The font list is filled while pages are
        /// composed, so this belongs after them.
        /// </summary>
        public Text CompositeFontFace(string Prefix, bool UseShortedName, out List<string> FontFileList)
        {
            FontFileList = new List<string>();

            Text tsb = new Text("/* CSS Document */\r\n\r\n");
            Text tsb_font = new Text();
            string fontname;

            List<string> fontface_list = new List<string>();

            foreach (KeyValuePair<string, FontInfo> pair in document_info.FontHandler.FontInfoList)
            {
                // An exception for one font drops only that font's rule; the loop goes on with the
                // next.
                try
                {
                    tsb_font.Clear();
                    tsb_font.Append(document_info.Sequences["FontFace"].Replace("%FONTNAME%", pair.Value.UsedFontName));
                    // A font without a file name falls back to "times" under Prefix.
                    if (pair.Value.FontFilename.IsEmpty())
                    {
                        fontname = Prefix + "times";
                    }
                    else
                    {
                        fontname = Prefix + pair.Value.FontFilename;
                    }


                    PathFile fontfile = new PathFile(fontname.Replace('\\', '/'), DirectoryItemTypes.file);
                    // With SkipStandardFonts set, standard fonts get no rule and no file entry.
                    if (Vars.settings.EpubSettings.SkipStandardFonts && document_info.FontHandler.IsStandardFont(fontfile.Name))
                    {
                        continue;
                    }

                    // The name is taken before the extension is forced to ttf, so FontFileList
                    // holds the name as the font handler gave it; the "times" fallback is not
                    // copied (CopyFonts copies by family), so it stays out of the manifest.
                    if (pair.Value.FontFilename.IsNotEmpty() && !FontFileList.Contains(fontfile.Name)) FontFileList.Add(fontfile.Name);

                    fontfile = new PathFile(fontname.Replace('\\', '/'), DirectoryItemTypes.file);
                    // The rule always names a .ttf file in truetype format, whatever extension the
                    // handler's file name had.
                    fontfile.Ext = "ttf";
                    tsb_font.Replace("%FONTFORMAT%", "truetype");
                    tsb_font.Replace("%FONTFILENAME%", fontfile.FullName);
                    // Rules are deduplicated by their full text, so different entries that resolve
                    // to the same name and file appear once.
                    if (!fontface_list.Contains(tsb_font.ToString()))
                    {
                        tsb.Append(tsb_font.ToString());
                        tsb.Append("\r\n");
                        fontface_list.Add(tsb_font.ToString());
                    }
                }
                catch (Exception)
                {
                }

            }

            return tsb;
        }

        /// <summary>
        /// Imitates small capitals by upper-casing every character and wrapping each run of
        /// formerly lowercase characters in a 70% font-size span. For example, "Abc D" becomes "A",
        /// a span holding "BC", then " D". Characters without case, such as digits and spaces, end
        /// a run.
        /// </summary>
        private Text CompositeCapitalize(string Text)
        {
            bool small;
            char uc;

            Text tsb = new Text();

            small = true;

            foreach (char c in Text)
            {
                uc = char.ToUpperInvariant(c);
                if (uc == c)
                {
                    if (!small)
                    {
                        tsb.Append("</span>");
                        small = true;
                    }
                }
                else
                {
                    if (small)
                    {
                        tsb.Append("<span style=\"font-size: 70%;\">");
                        small = false;
                    }
                }
                tsb.AppendChar(uc);
            }
            if (!small)
            {
                tsb.Append("</span>");
            }

            return tsb;
        }

        /// <summary>
        /// Returns the opening of the table of contents template with the document title filled in.
        /// </summary>
        public Text CompositeTOC()
        {
            Text tsb = new Text();

            tsb.Append(document_info.Sequences["TOC_OPEN"]);
            tsb.Replace("%DOCUMENT_TITLE%", Vars.settings.AuthorDocument.DocumentTitle);

            return tsb;
        }

        /// <summary>
        /// Returns the EPUB container template, pointing at the package file content.opf.
        /// </summary>
        public Text CompositeMetaInf()
        {
            Text tsb = new Text();

            tsb.Append(document_info.Sequences["META-INF"]);
            tsb.Replace("%CONTENTFILE%", "content.opf");

            return tsb;
        }
    }
}
