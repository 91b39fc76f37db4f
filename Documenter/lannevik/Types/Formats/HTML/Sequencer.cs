/*
 * Turns a tree of ContentNode objects into HTML-style markup by filling named templates from
 * document_info.Sequences and replacing %...% placeholders with titles, sizes, links and image
 * data. The public Composite walks one chapter recursively and collects DirectoryEntry items on
 * the way. CompositeDirectory and CompositeTree later turn those entries into a table of contents
 * and a navigation tree. Character formatting is carried across calls in last_snippet, so font,
 * bold, italic and underline tags are written only when a snippet differs from the one before it.
 * Paragraphs and tables start again from default_snippet. Images are either inlined as Base64 or
 * written as PNG files, and the paths of written files are collected in the list passed to
 * Composite.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;

using lannevik.Transform;
using lannevik.Edit;
using lannevik.IO.Block;
using lannevik.Media;

using TransformArray = lannevik.Transform.TransformArray;
using TransformDouble = lannevik.Transform.TransformDouble;
using TransformHex = lannevik.Transform.TransformHex;
using TransformImage = lannevik.Transform.TransformImage;
using TransformString = lannevik.Transform.TransformString;
using TextEncoding = lannevik.IO.TextEncoding;
using FontStyle = System.Drawing.FontStyle;

namespace lannevik.Types.Formats.HTML
{
    public class Sequencer
    {
	/// <summary>
	/// Scratch buffers shared by the open-format and close-format helpers; each helper clears its
	/// buffer on entry and returns buffer.Clone() rather than the buffer.
	/// </summary>
	private Text osb; 
	private Text csb; 
	private Text tsb; 
	
	/// <summary>
	/// Formatting baseline: paragraphs reset to it, and closing against it ends every tag the last
	/// snippet opened. Its font matches last_snippet's initial values, so an unformatted snippet in
	/// this font and size produces no font tags at all.
	/// </summary>
	private lannevik.Edit.Snippet default_snippet=new lannevik.Edit.Snippet(lannevik.Edit.SnippetTypes.Text ,System.Drawing.FontStyle.Regular ,"Times New Roman" ,11.25); 
	/// <summary>
	/// The snippet whose formatting is currently open in the output; CharacterOpenFormat and
	/// CharacterCloseFormat compare against it so that only the differences are written.
	/// </summary>
	private lannevik.Edit.Snippet last_snippet=new lannevik.Edit.Snippet(lannevik.Edit.SnippetTypes.Text ,System.Drawing.FontStyle.Regular ,"Times New Roman" ,11.25); 
	/// <summary>
	/// Receives the path of each image file written while MergeImages is off; only the public
	/// Composite assigns it, so that call has to come before any image is written to a file.
	/// </summary>
	private List<string> image_names;
	/// <summary>
	/// Source of the templates (Sequences), the font registry and the font and image scaling
	/// factors.
	/// </summary>
	private Documenter.Structure.DocumentInfo document_info;

	// Settings //
	public bool RecursiveChapters;
	/// <summary>
	/// Picks the frame around the content: HTML and CHM follow Variation, while Dynamic and ePub
	/// always get the CSS, Body and Close templates around it.
	/// </summary>
	public ExportTypes ExportType;
	public Documenter.Structure.HtmlVariation Variation;
	/// <summary>
	/// When true, image data is embedded as Base64 in the markup; when false, each image is written
	/// to a PNG file under PathPrefix.
	/// </summary>
	public bool MergeImages;
	/// <summary>
	/// Directory prefix for image files written to disk; it is part of the file path but not of the
	/// link written into the markup.
	/// </summary>
	public string PathPrefix;
	
	/// <summary>
	/// Defaults render sub-chapters inline, export plain HTML and embed images; Variation and
	/// PathPrefix keep their default values until the caller sets them.
	/// </summary>
	public Sequencer(Documenter.Structure.DocumentInfo DocumentInfo) 
	{
		osb = new Text(); 
		csb = new Text(); 
		tsb = new Text(); 
		this.RecursiveChapters = true;
		this.ExportType = ExportTypes.HTML;
		this.MergeImages = true;
		this.document_info = DocumentInfo;
	}
	
	/// <summary>
	/// Renders one chapter and chooses its frame by ExportType and Variation. Entries for the
	/// chapter and for its nested chapters and sections are appended to DirectoryEntrys. For
	/// SinglePage only the content itself is returned, with no document header and no Close
	/// template.
	/// </summary>
	public Text Composite(ContentNode Chapter, List<DirectoryEntry> DirectoryEntrys, Documenter.Structure.ChapterInfo ChapterInfo, List<string> ImageNames) 
	{
		// Stored before rendering because ImageFormat, FigureFormat and CompositeTopLine add the
		// paths of the files they write to this list.
		this.image_names = ImageNames;
		Text output_string = new Text();
		switch (this.ExportType) 
		{
			case ExportTypes.HTML: 
			case ExportTypes.CHM: 
				switch (this.Variation) 
				{
					case Documenter.Structure.HtmlVariation.SinglePage: 
						output_string.Append(Composite(Chapter, ChapterInfo, DirectoryEntrys));
						// CLOSE LAST SNIPPET //
						output_string.Append(CharacterCloseFormat(this.last_snippet, this.default_snippet));
						break; 

					case Documenter.Structure.HtmlVariation.OnePerChapter: 
					default: 
						output_string.Append(CompositeHeader());
						// Both CSS templates get the dynamic path prefix with backslashes turned
						// into forward slashes, so a prefix such as "res\css\" becomes "res/css/".
						output_string.Append(this.document_info.Sequences["CSS"].Replace("%PATHPREFIX%", Documenter.Structure.Vars.settings.DynamicSettings.PathPrefix.Replace('\\', '/')));
						output_string.Append(this.document_info.Sequences["GenericCSS"].Replace("%PATHPREFIX%", Documenter.Structure.Vars.settings.DynamicSettings.PathPrefix.Replace('\\', '/')));
						output_string.Append(this.document_info.Sequences["Body"]);
						output_string.Append(CompositeTopLine());
						output_string.Append(Composite(Chapter, ChapterInfo, DirectoryEntrys));
						// CLOSE LAST SNIPPET //
						output_string.Append(CharacterCloseFormat(this.last_snippet, this.default_snippet));
						output_string.Append(this.document_info.Sequences["Close"]);
						break; 
					}
				break;


                        // Dynamic and ePub output gets no Document/Head part from CompositeHeader;
                        // it starts directly with the CSS templates, the body and the logo line.
                        case ExportTypes.Dynamic:
			case ExportTypes.ePub: 
				output_string.Append(this.document_info.Sequences["CSS"].Replace("%PATHPREFIX%", Documenter.Structure.Vars.settings.DynamicSettings.PathPrefix.Replace('\\', '/')));
				output_string.Append(this.document_info.Sequences["GenericCSS"].Replace("%PATHPREFIX%", Documenter.Structure.Vars.settings.DynamicSettings.PathPrefix.Replace('\\', '/')));

                                output_string.Append(this.document_info.Sequences["Body"]);
				output_string.Append(CompositeTopLine());
				output_string.Append(Composite(Chapter, ChapterInfo, DirectoryEntrys));
				// CLOSE LAST SNIPPET //
				output_string.Append(CharacterCloseFormat(this.last_snippet, this.default_snippet));
                                output_string.Append(this.document_info.Sequences["Close"]);
				break; 
		}
		return output_string;
	}
	
	/// <summary>
	/// Renders one node and its children. Chapters and sections record a directory entry (the
	/// root document as the preamble, level -1); sub-chapters are rendered here only with
	/// RecursiveChapters, otherwise the export writes them into files of their own.
	/// </summary>
	private Text Composite(ContentNode Paragraph, Documenter.Structure.ChapterInfo ChapterInfo, List<DirectoryEntry> DirectoryEntrys) 
	{
		Text output_sb = new Text();
		switch (Paragraph.ContentType) 
		{
			case ContentType.RootDocument: 
			case ContentType.Chapter: 
			case ContentType.section: 
				bool is_root = Paragraph.ContentType == ContentType.RootDocument;
				bool is_chapter = Paragraph.ContentType == ContentType.Chapter;
				// The root is given level -1, which CompositeTree later renders with the Praeamble
				// template instead of a normal tree item.
				int level = is_root ? -1 : ChapterInfo.ChapterLevel;
				DirectoryEntry entry = new DirectoryEntry(Paragraph.Title, ChapterInfo.Filename, "", level, ChapterInfo.ChapterNumber, Paragraph.TopicId);
				DirectoryEntrys.Add(entry);
				// The anchor id is "L" plus a hash of the TopicId; CompositeSubDirectotry builds
				// its links with the same hash, so directory links land on this anchor.
				output_sb.Append(this.document_info.Sequences["Anchor"].Replace("%Id%", "L" + Crypt.Hashes.GetHashString(Paragraph.TopicId)));
				// Header level is one deeper than the chapter level, so ChapterLevel 0 produces
				// %Level% 1 and ChapterLevel 2 produces 3.
				string header = this.document_info.Sequences["Header"].Replace("%Level%", (ChapterInfo.ChapterLevel + 1).ToString());
				header = header.Replace("%Title%", TextFormat(Paragraph.Title ?? ""));
				output_sb.Append(header.Replace("%Id%", Prepare.GetLinkId(Paragraph)));
				// A section stops here after its anchor and header; this method does not walk its
				// SubContentNodes.
				if (!is_root && !is_chapter) 
				{
					break;
				}
				// Chapters and sections below this node are numbered from NextLevel, and each one
				// advances the numbering with NextSubChapter; all other children keep the parent's
				// ChapterInfo.
				Documenter.Structure.ChapterInfo sub_info = ChapterInfo.NextLevel;
				foreach (ContentNode sub_paragraph in Paragraph.SubContentNodes) 
				{
					if (sub_paragraph.ContentType == ContentType.Chapter) 
					{
						if (this.RecursiveChapters) 
						{
							output_sb.Append(Composite(sub_paragraph, sub_info, entry.SubDirectoryItems));
						}
						// The numbering advances even when the sub-chapter is not rendered here,
						// so the numbers of later siblings do not depend on RecursiveChapters.
						sub_info = sub_info.NextSubChapter;
					}
					else if (sub_paragraph.ContentType == ContentType.section) 
					{
						output_sb.Append(Composite(sub_paragraph, sub_info, entry.SubDirectoryItems));
						sub_info = sub_info.NextSubChapter;
					}
					else 
					{
						// Non-chapter children share the parent's ChapterInfo, so its image, table
						// and figure counters keep counting across them; any directory entries
						// they add go below this entry.
						output_sb.Append(Composite(sub_paragraph, ChapterInfo, entry.SubDirectoryItems));
					}
				}
				break;

			case ContentType.paragraph: 
			case ContentType.listitem: 
				// The close key is built by replacing "Open" with "Close", so "IndentItemOpen"
				// pairs with "IndentItemClose" and "ParagraphOpen" with "ParagraphClose";
				// Sequences must hold both names.
				string open_key = Paragraph.ContentType == ContentType.listitem ? "IndentItemOpen" : "ParagraphOpen";
				output_sb.Append(ParagraphOpenFormat(Paragraph.HorizontalAlignment));
				output_sb.Append(this.document_info.Sequences[open_key]);
				output_sb.Append(CompositeSnippets(Paragraph, ChapterInfo));
				output_sb.Append(this.document_info.Sequences[open_key.Replace("Open", "Close")]);
				output_sb.Append(ParagraphCloseFormat(Paragraph.HorizontalAlignment));
				// Child nodes are rendered after the paragraph is closed, so nested content
				// follows the paragraph instead of sitting inside it.
				foreach (ContentNode sub_paragraph in Paragraph.SubContentNodes) 
				{
					output_sb.Append(Composite(sub_paragraph, ChapterInfo, DirectoryEntrys));
				}
				break;

			case ContentType.task: 
			case ContentType.note: 
				// Tasks and notes have no text of their own here; they only wrap their children in
				// an indent.
				output_sb.Append(this.document_info.Sequences["IndentOpen"]);
				foreach (ContentNode sub_paragraph in Paragraph.SubContentNodes) 
				{
					output_sb.Append(Composite(sub_paragraph, ChapterInfo, DirectoryEntrys));
				}
				output_sb.Append(this.document_info.Sequences["IndentClose"]);
				break;

			case ContentType.UnsortedList: 
				// The list items carry their own item markup.
				foreach (ContentNode sub_paragraph in Paragraph.SubContentNodes) 
				{
					output_sb.Append(Composite(sub_paragraph, ChapterInfo, DirectoryEntrys));
				}
				break;

			case ContentType.preformatted: 
				// Code keeps its text as is, without fonts; a Code snippet ends each source line.
				output_sb.Append(this.document_info.Sequences["PreformattedOpen"]);
				// Only Text, Break and Code snippets produce output; images and controls inside
				// preformatted content are dropped.
				foreach (Snippet snippet in Paragraph.Snippets) 
				{
					if (snippet.SnippetType == SnippetTypes.Text) 
					{
						output_sb.Append(TextFormat(snippet.Value));
					}
					else if (snippet.SnippetType == SnippetTypes.Break || snippet.SnippetType == SnippetTypes.Code) 
					{
						output_sb.Append(this.document_info.Sequences["PreformattedBreak"]);
					}
				}
				output_sb.Append(this.document_info.Sequences["PreformattedClose"]);
				break;

			case ContentType.tablelabel: 
				// PrepareId fills the "Paragraph" template with the paragraph link type before the
				// title is inserted.
				string label = Prepare.PrepareId(this.document_info.Sequences["Paragraph"], Paragraph, ChapterInfo.Filename, this.document_info, Documenter.Structure.LinkTypes.paragraph);
				output_sb.Append(label.Replace("%Title%", TextFormat(Paragraph.Title ?? "")));
				break;

			case ContentType.table: 
				// Closes any character format still open and resets the state before the table
				// markup starts, so table cells do not inherit open tags.
				output_sb.Append(CharacterCloseFormat(this.last_snippet, this.default_snippet));
				this.last_snippet = this.default_snippet;
				// Raised before the table is rendered; the caption below reads
				// ChapterInfo.TableNumber.
				ChapterInfo.TableCounter++;
				string table = Prepare.PrepareId(this.document_info.Sequences["TableOpen"], Paragraph, ChapterInfo.Filename, this.document_info, Documenter.Structure.LinkTypes.table);
				// FrameStyle is written through ToString() with commas removed, so a
				// comma-separated value such as "A, B" becomes "A B".
				output_sb.Append(table.Replace("%FRAMESTYLE%", Paragraph.FrameStyle.ToString().Replace(",", "")));
				// One TableColumn template for each entry in Width, carrying that column's width.
				foreach (int width in Paragraph.Width) 
				{
					output_sb.Append(this.document_info.Sequences["TableColumn"].Replace("%WIDTH%", width.ToString()));
				}
				foreach (ContentNode sub_paragraph in Paragraph.SubContentNodes) 
				{
					output_sb.Append(Composite(sub_paragraph, ChapterInfo, DirectoryEntrys));
				}
				// The caption is a fixed prefix plus the chapter's TableNumber and the encoded
				// title; TableNumber 3 and title "Results" give "Tabelle 3: Results".
				output_sb.Append(this.document_info.Sequences["TableClose"].Replace("%CAPTION%", "Tabelle " + ChapterInfo.TableNumber + ": " + TextFormat(Paragraph.Title ?? "")));
				break;

			case ContentType.tablerow: 
			case ContentType.tablecell: 
				// Rows and cells are handled the same way; only the template prefix differs.
				string key = Paragraph.ContentType == ContentType.tablerow ? "TableRow" : "TableCell";
				output_sb.Append(this.document_info.Sequences[key + "Open"]);
				foreach (ContentNode sub_paragraph in Paragraph.SubContentNodes) 
				{
					output_sb.Append(Composite(sub_paragraph, ChapterInfo, DirectoryEntrys));
				}
				output_sb.Append(this.document_info.Sequences[key + "Close"]);
				break;

			case ContentType.figure: 
				output_sb.Append(FigureFormat(Paragraph, ChapterInfo));
				break;
		}
		return output_sb;
	}

	/// <summary>
	/// Text, breaks and images of one paragraph. Formats are opened against the last snippet and
	/// all closed again at its end, so every paragraph starts from the default snippet.
	/// </summary>
	private Text CompositeSnippets(ContentNode Paragraph, Documenter.Structure.ChapterInfo ChapterInfo) 
	{
		Text output_sb = new Text();
		bool first_text_snippet = true;
		// Because the state starts at the default, the first text snippet opens only what differs
		// from default_snippet.
		this.last_snippet = this.default_snippet;
		foreach (Snippet snippet in Paragraph.Snippets) 
		{
			switch (snippet.SnippetType) 
			{
				case SnippetTypes.Text: 
					// Nothing is open before the first text snippet, so it only opens.
					if (!first_text_snippet) 
					{
						// Closes what differs between the previous text snippet and this one
						// before this snippet's opening tags are written. For example, if the
						// previous snippet was bold and italic and this one is italic only, in the
						// same font, only FontBoldClose is written and italic stays open.
						output_sb.Append(CharacterCloseFormat(this.last_snippet, snippet));
					}
					first_text_snippet = false;
					output_sb.Append(CharacterOpenFormat(this.last_snippet, snippet));
					// The text is encoded first, and PrepareLinksInText then runs on the encoded
					// text for this ExportType.
					output_sb.Append(Prepare.PrepareLinksInText(TextFormat(snippet.Value), this.document_info, this.ExportType));
					this.last_snippet = snippet;
					break;

				// Breaks, images and controls leave last_snippet unchanged, so text formatting
				// continues across them.
				case SnippetTypes.Break: 
					output_sb.Append(this.document_info.Sequences["Break"]);
					break;

				case SnippetTypes.EmbeddedImage: 
					output_sb.Append(ImageFormat(snippet, ChapterInfo));
					break;

				case SnippetTypes.EmbeddedControl: 
					// The control snippet's value is inserted as is, without TextFormat.
					output_sb.Append(snippet.Value);
					break;
			}
		}
		// If the paragraph had no text snippet, nothing was opened, so nothing is closed.
		if (!first_text_snippet) 
		{
			output_sb.Append(CharacterCloseFormat(this.last_snippet, this.default_snippet));
		}
		// Resets the state so that the next paragraph, and the final close in the public
		// Composite, start from the default.
		this.last_snippet = this.default_snippet;
		return output_sb;
	}
	
	/// <summary>
	/// Writes the Document and Head templates, and for any variation other than SinglePage also
	/// GenericCSS with an empty path prefix. The variation is read from the global HtmlSettings,
	/// not from the Variation field.
	/// </summary>
	internal Text CompositeHeader() 
	{
		Text output_string = new Text();
		switch (Documenter.Structure.Vars.settings.HtmlSettings.HtmlVariation) 
		{
			case Documenter.Structure.HtmlVariation.SinglePage: 
				output_string.Append(this.document_info.Sequences["Document"]);
				output_string.Append(this.document_info.Sequences["Head"]);
				break; 

			case Documenter.Structure.HtmlVariation.OnePerChapter: 
			default: 
				output_string.Append(this.document_info.Sequences["Document"]);
				output_string.Append(this.document_info.Sequences["Head"]);
                                output_string.Append(this.document_info.Sequences["GenericCSS"].Replace("%PATHPREFIX%", ""));
				break; 
			}
		return output_string;
	}
	
	/// <summary>
	/// Appends one IndentClose for each level between CurrentLevel and TargetLevel, so going from 3
	/// down to 1 writes two. A TargetLevel at or above CurrentLevel gives an empty result.
	/// </summary>
	private Text IndentClose(int CurrentLevel, int TargetLevel) 
	{
		this.csb.Clear();
		for (int temp_count = CurrentLevel; temp_count > TargetLevel;
		temp_count--) 
		{
			this.csb.Append(this.document_info.Sequences["IndentClose"]);
		}
		return this.csb.Clone();
	}
	
	/// <summary>
	/// Tests Center and Right as bit flags; if both bits are set, both closes are written, in the
	/// same order in which ParagraphOpenFormat opens them.
	/// </summary>
	private Text ParagraphCloseFormat(HorizontalAlignment Attribs) 
	{
		this.csb.Clear();
		if ((Attribs & HorizontalAlignment.Center) != 0) 
		{
			this.csb.Append(this.document_info.Sequences["ParagraphCenterClose"]);
		}
		if ((Attribs & HorizontalAlignment.Right) != 0) 
		{
			this.csb.Append(this.document_info.Sequences["ParagraphRightClose"]);
		}
		return this.csb.Clone();
	}
	
	/// <summary>
	/// Any alignment without the Center or Right bit adds nothing, so such a paragraph gets only
	/// its ParagraphOpen template.
	/// </summary>
	private Text ParagraphOpenFormat(HorizontalAlignment Attribs) 
	{
		this.osb.Clear();
		if ((Attribs & HorizontalAlignment.Center) != 0) 
		{
			this.osb.Append(this.document_info.Sequences["ParagraphCenterOpen"]);
		}
		if ((Attribs & HorizontalAlignment.Right) != 0) 
		{
			this.osb.Append(this.document_info.Sequences["ParagraphRightOpen"]);
		}
		return this.osb.Clone();
	}
	
	/// <summary>
	/// Closes the formats of LastSnippet that Snippet does not continue. A change of font name or
	/// size forces every attribute to be checked, because the font tag is closed and the styles are
	/// reopened inside the new one. Tags are closed in the order underline, italic, bold, then
	/// font, which is the reverse of CharacterOpenFormat. Example: LastSnippet Times New Roman
	/// 11.25 bold, Snippet Arial 12 regular; the font differs, so FontBoldClose and then FontClose
	/// are written.
	/// </summary>
	private Text CharacterCloseFormat(Snippet LastSnippet, Snippet Snippet) 
	{
		this.csb.Clear();
		FontStyle last_cattr = LastSnippet.CharacterAttributes;
		FontStyle snippet_cattr = Snippet.CharacterAttributes;
		bool check_for_bold; 
		bool check_for_italic; 
		// FontSize is compared with Equals, so sizes must match exactly; 11.25 and 11.2500001
		// count as a font change.
		bool check_for_font = 
		LastSnippet.FontName != Snippet.FontName ||
		(!LastSnippet.FontSize.Equals(Snippet.FontSize));
		check_for_bold = (check_for_font || 
		((last_cattr & FontStyle.Bold) != (snippet_cattr & FontStyle.Bold)));
		check_for_italic = (check_for_font || 
		((last_cattr & FontStyle.Italic) != (snippet_cattr & FontStyle.Italic)));
		bool check_for_underline = (check_for_font || 
		((last_cattr & FontStyle.Underline) != (snippet_cattr & 
		FontStyle.Underline)));
		if (check_for_underline && ((last_cattr & FontStyle.Underline) != 0)) 
		{
			this.csb.Append(this.document_info.Sequences["FontUnderlineClose"]);
		}
		if (check_for_italic && ((last_cattr & FontStyle.Italic) != 0)) 
		{
			this.csb.Append(this.document_info.Sequences["FontItalicClose"]);
		}
		if (check_for_bold && ((last_cattr & FontStyle.Bold) != 0)) 
		{
			this.csb.Append(this.document_info.Sequences["FontBoldClose"]);
		}
		if (check_for_font) 
		{
			this.csb.Append(this.document_info.Sequences["FontClose"]);
		}
		return this.csb.Clone();
	}
	
	/// <summary>
	/// Opens what Snippet needs beyond LastSnippet: a new font tag when the name or size differs,
	/// then bold, italic and underline where they are set on Snippet and have either changed or
	/// must be reopened after a font change. Example: going from the default Times New Roman 11.25
	/// regular to Arial 11.25 bold writes FontOpen for Arial and then FontBoldOpen.
	/// </summary>
	private Text CharacterOpenFormat(Snippet LastSnippet, Snippet Snippet) 
	{
		this.osb.Clear();
		FontStyle last_cattr = LastSnippet.CharacterAttributes;
		FontStyle snippet_cattr = Snippet.CharacterAttributes;
		bool check_for_font = LastSnippet.FontName != Snippet.FontName ||
		(!LastSnippet.FontSize.Equals(Snippet.FontSize));
		bool check_for_bold = (check_for_font || ((last_cattr & FontStyle.Bold) !=
		(snippet_cattr & FontStyle.Bold)));
		bool check_for_italic = (check_for_font || 
		((last_cattr & FontStyle.Italic) != 
		(snippet_cattr & FontStyle.Italic)));
		bool check_for_underline = (check_for_font || 
		((last_cattr & FontStyle.Underline) != (snippet_cattr & 
		FontStyle.Underline)));
		if (check_for_font) 
		{
			// Each font that gets opened is registered with the document's FontHandler, together
			// with its size and style, before its tag is written.
			this.document_info.FontHandler.Add(Snippet.FontName, Snippet.FontSize, Snippet.CharacterAttributes);
			string temp_t;
			string fontname_str = Snippet.FontName;
			// The template receives both the used font name, looked up for the regular style, and
			// the family name as given on the snippet.
			string used_fontname_str = Documenter.FontInfo.GetUsedFontname(fontname_str, Snippet.FontSize, FontStyle.Regular);
			// The size is scaled by font_scaling, so 11.25 with a scaling of 1.2 gives 13.5, and
			// is then converted to text with DoubleToInvariant.
			double size_dbl = Snippet.FontSize * this.document_info.font_scaling;
			temp_t = this.document_info.Sequences["FontOpen"].Replace("%USEDFONTNAME%", used_fontname_str);
			temp_t = temp_t.Replace("%FONTFAMILYNAME%", fontname_str);
			temp_t = temp_t.Replace("%FONTSIZE%", TransformDouble.DoubleToInvariant(size_dbl));
			this.osb.Append(temp_t);
		}
		if (check_for_bold && ((snippet_cattr & FontStyle.Bold) != 0)) 
		{
			this.osb.Append(this.document_info.Sequences["FontBoldOpen"]);
		}
		if (check_for_italic && ((snippet_cattr & FontStyle.Italic) != 0)) 
		{
			this.osb.Append(this.document_info.Sequences["FontItalicOpen"]);
		}
		if (check_for_underline && ((snippet_cattr & FontStyle.Underline) != 0)) 
		{
			this.osb.Append(this.document_info.Sequences["FontUnderlineOpen"]);
		}
		return this.osb.Clone();
	}

	Text TextFormat(string TextValue) 
	{
		// HTML-encodes the text, then restores the encoded non-breaking space marker as &nbsp;.
		Text output = new Text(lannevik.IO.TextEncoding.HtmlEncode(new Text(TextValue), false));
		output.Replace(Edit.Firm.NonBreakableSpaceHtmlEncode, "&nbsp;");
		return output;
	}
	
	/// <summary>
	/// Renders an embedded image as the ImageOpen template with the requested size, then either
	/// inline PNG data or the name of a written PNG file, then ImageClose.
	/// </summary>
	private Text ImageFormat(Snippet Snippet, Documenter.Structure.ChapterInfo ChapterInfo) 
	{
		Text output_sb = new Text();
		ChapterInfo.ImageCounter++;
		// Width and Height are read from the snippet's parameters as floats and truncated, so
		// "120.7" becomes 120.
		int img_width = (int) TransformString.StringToFloat(lannevik.Types.Formats.Intermediate.Sequencer.GetPatameterValue("Width", Snippet.Parameters));
		int img_height = (int) TransformString.StringToFloat(lannevik.Types.Formats.Intermediate.Sequencer.GetPatameterValue("Height", Snippet.Parameters));
		string temp_image = this.document_info.Sequences["ImageOpen"];
		temp_image = temp_image.Replace("%Width%", img_width.ToString());
		temp_image = temp_image.Replace("%Height%", img_height.ToString());
		output_sb.Append(temp_image);
		// The hex-encoded image in the snippet's value is decoded, scaled to exactly the requested
		// width and height, and converted to PNG bytes.
		byte[] image_data = TransformImage.ToPng(Picture.ScaleImageToSize(TransformHex.HexToImage(Snippet.Value), img_width, img_height), 10);
		if (this.MergeImages) 
		{
			// The Base64 text follows the ImageTypePng template directly in the output.
			output_sb.Append(this.document_info.Sequences["ImageTypePng"]);
			temp_image = TransformArray.ArrayToBase64(image_data);
		}
		else 
		{
			// Save Image direct to the file //
			string new_image_url = Documenter.Structure.Firm.IMAGE_PREFIX + ChapterInfo.ImageNumber + ".png";
			// The file is written at PathPrefix plus the file name, and that full path goes into
			// image_names, while the markup gets only the bare name.
			temp_image = this.PathPrefix + new_image_url;
			BlockWriter block_writer= new BlockWriter(
				temp_image, 1048576L);
			block_writer.OpenMode = OpenModes.Write;
			block_writer.OpenWriter(); 
			block_writer.Write(image_data, image_data.Length);
			block_writer.Close(); 
			this.image_names.Add(temp_image);
			temp_image = new_image_url;
			// Dynamic export puts the dynamic path prefix in front of the name; backslashes are
			// then turned into forward slashes for the link.
			if (this.ExportType == ExportTypes.Dynamic) 
			{
				temp_image = Documenter.Structure.Vars.settings.DynamicSettings.PathPrefix + temp_image;
			}
			temp_image = temp_image.Replace('\\', '/');
		}
		output_sb.Append(temp_image);
		output_sb.Append(this.document_info.Sequences["ImageClose"]);
		return output_sb;
	}
	
	/// <summary>
	/// Works like ImageFormat, but the size comes from the figure node's Width list and is enlarged
	/// by 1.2 times image_scaling; Width {100, 80} with image_scaling 1.0 gives 120 by 96. The
	/// caption is a fixed prefix plus FigureNumber and the title.
	/// </summary>
	private Text FigureFormat(ContentNode Figure, Documenter.Structure.ChapterInfo ChapterInfo) 
	{
		Text output_sb = new Text();
		ChapterInfo.FigureCounter++;
		// The figure node's first snippet holds the hex-encoded image; an empty snippet list throws.
		Snippet value_snippet = Figure.Snippets[0];
		// Both dimensions come from Width, with entry 0 as the width and entry 1 as the height, so
		// Width needs at least two entries.
		int fig_width = Figure.Width[0];
		int fig_height = Figure.Width[1];
		fig_width = (int)(fig_width * 1.2 * this.document_info.image_scaling);
		fig_height = (int)(fig_height * 1.2 * this.document_info.image_scaling);
		byte[] image_data = TransformImage.ToPng(Picture.ScaleImageToSize(TransformHex.HexToImage(value_snippet.Value), fig_width, fig_height), 10);
		// PrepareId fills the link id into FigureOpen with the figure link type before the size
		// placeholders are set.
		string temp_image = Prepare.PrepareId(this.document_info.Sequences["FigureOpen"], Figure, ChapterInfo.Filename, this.document_info, Documenter.Structure.LinkTypes.figure);
		temp_image = temp_image.Replace("%WIDTH%", fig_width.ToString());
		temp_image = temp_image.Replace("%HEIGHT%", fig_height.ToString());
		output_sb.Append(temp_image);
		if (this.MergeImages) 
		{
			output_sb.Append(this.document_info.Sequences["ImageTypePng"]);
			temp_image = TransformArray.ArrayToBase64(image_data);
		}
		else 
		{
			// Save Image direct to the file //
			string new_image_url = Documenter.Structure.Firm.FIGURE_PREFIX + ChapterInfo.FigureNumber + ".png";
			temp_image = this.PathPrefix + new_image_url;
			BlockWriter block_writer= new BlockWriter(
				temp_image, 1048576L);
			block_writer.OpenMode = OpenModes.Write;
			block_writer.OpenWriter(); 
			block_writer.Write(image_data, image_data.Length);
			block_writer.Close(); 
			// Like ImageFormat, this records the file path including PathPrefix.
			this.image_names.Add(temp_image);
			temp_image = new_image_url;
			if (this.ExportType == ExportTypes.Dynamic) 
			{
				temp_image = Documenter.Structure.Vars.settings.DynamicSettings.PathPrefix + temp_image;
			}
			
			temp_image = temp_image.Replace('\\', '/');
		}
		output_sb.Append(temp_image);
		temp_image = this.document_info.Sequences["FigureClose"].Replace("%CAPTION%", "Abbildung " + 
		ChapterInfo.FigureNumber + ": " + Figure.Title);
		output_sb.Append(temp_image);
		return output_sb;
	}

	/// <summary>
	/// Builds nested directory tables. Each entry gets a DirectoryItem linked to its file plus "#L"
	/// and the hashed TopicId, which matches the anchors written by Composite, followed by a nested
	/// table for its sub-entries. An entry without sub-entries still gets an empty table open and
	/// close.
	/// </summary>
	public string CompositeSubDirectotry(List<DirectoryEntry> Items) 
	{
		string form;
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append(this.document_info.Sequences["DirectoryTableOpen"]);
		foreach (DirectoryEntry item in Items) 
		{
			form = this.document_info.Sequences["DirectoryItem"];
			form = form.Replace("%Title%", item.title);
			form = form.Replace("%Link%", item.filename + 
				"#L" + Crypt.Hashes.GetHashString(item.topicid));
			sb.Append(form);
			sb.Append(CompositeSubDirectotry(item.SubDirectoryItems));
		}
		sb.Append(this.document_info.Sequences["DirectoryTableClose"]);
		return sb.ToString();
	}

	/// <summary>
	/// Builds the table of contents page. The frame depends on the export type and variation,
	/// followed by a level 1 header with a fixed title and the id "Index", then the nested tables.
	/// Outside Dynamic export, SinglePage output gets only the Body template at the start and no
	/// Close template at the end.
	/// </summary>
	public string CompositeDirectory(List<DirectoryEntry> Items) 
	{
		string form;
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		if (this.ExportType == ExportTypes.Dynamic) 
		{
			sb.Append(this.document_info.Sequences["Document"]);
			sb.Append(this.document_info.Sequences["Head"]);
			sb.Append(this.document_info.Sequences["Body"]);
		}
		else 
		{
			switch (Documenter.Structure.Vars.settings.HtmlSettings.HtmlVariation) 
			{
				case Documenter.Structure.HtmlVariation.SinglePage: 
					sb.Append(this.document_info.Sequences["Body"]);
					break; 

				case Documenter.Structure.HtmlVariation.OnePerChapter: 
				default: 
					sb.Append(this.document_info.Sequences["Document"]);
					sb.Append(this.document_info.Sequences["Head"]);
					sb.Append(this.document_info.Sequences["Body"]);
					break; 
			}
		}
		form = this.document_info.Sequences["Header"];
		form = form.Replace("%Level%", "1");
		form = form.Replace("%Title%", "Inhaltsverzeichnis");
		form = form.Replace("%Id%", "Index");
		sb.Append(form);
		sb.Append(CompositeSubDirectotry(Items));
		if (this.ExportType == ExportTypes.Dynamic) 
		{
			sb.Append(this.document_info.Sequences["Close"]);
		}
		else if (Documenter.Structure.Vars.settings.HtmlSettings.HtmlVariation != Documenter.Structure.HtmlVariation.SinglePage) 
		{
			sb.Append(this.document_info.Sequences["Close"]);
		}
		return sb.ToString();
	}
	
	/// <summary>
	/// Builds the navigation tree recursively; Level fills %LEVEL% in TreeOpen and grows by one for
	/// each nesting depth. An empty list returns an empty string, so leaf entries add no empty
	/// TreeOpen/TreeClose pair.
	/// </summary>
	public string CompositeTree(List<DirectoryEntry> Items, int Level) 
	{
		if (Items.Count == 0) 
		{
			return "";
		}
		string form;
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append(this.document_info.Sequences["TreeOpen"]);
		sb.Replace("%LEVEL%", Level.ToString());
		foreach (DirectoryEntry item in Items) 
		{
			// A negative level marks the root entry from Composite, which uses the Praeamble
			// template.
			if (item.level < 0) 
			{
				form = this.document_info.Sequences["Praeamble"];
				form = form.Replace("%Title%", item.title);
			}
			else 
			{
				form = this.document_info.Sequences["TreeItem"];
				form = form.Replace("%Title%", item.title);
			}
			// The link is the entry's file name, then "#L", then its TopicId; Dynamic export puts
			// LinkPrefix in front.
			string label = item.topicid;
			string link = item.filename + 
				"#L" + label;
			if (this.ExportType == ExportTypes.Dynamic) 
			{
				link = Documenter.Structure.Vars.settings.DynamicSettings.LinkPrefix + link;
			}
			form = form.Replace("%Link%", link);
			sb.Append(form);
			// Sub-entries with an empty filename take the parent's file before the recursion, so
			// their links point into that file; this changes the entries themselves, and the
			// change remains for later calls.
			foreach (DirectoryEntry sub_item in item.SubDirectoryItems)
			{
				if (sub_item.filename == "")
				{
					sub_item.filename = item.filename;
				}
			}
			sb.Append(CompositeTree(item.SubDirectoryItems, Level + 1));
		}
		sb.Append(this.document_info.Sequences["TreeClose"]);
		return sb.ToString();
	}
	
	/// <summary>
	/// Builds the full tree page. Outside SinglePage it adds a frame (Document and Head for HTML
	/// export, CSS otherwise), the Body template and a level 2 header. It then adds an optional
	/// title page item and the tree starting at level 1.
	/// </summary>
	public string CompositeTree(List<DirectoryEntry> Items) 
	{
		string form;
		string link;
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		if (Documenter.Structure.Vars.settings.HtmlSettings.HtmlVariation != Documenter.Structure.HtmlVariation.SinglePage) 
		{
			if (this.ExportType == ExportTypes.HTML) 
			{
				sb.Append(this.document_info.Sequences["Document"]);
				sb.Append(this.document_info.Sequences["Head"]);
			}
			else 
			{
				sb.Append(this.document_info.Sequences["CSS"].Replace("%PATHPREFIX%", Documenter.Structure.Vars.settings.DynamicSettings.PathPrefix.Replace('\\', '/')));
			}
			sb.Append(this.document_info.Sequences["Body"]);
			form = this.document_info.Sequences["Header"];
			form = form.Replace("%Level%", "2");
			form = form.Replace("%Title%", "Inhalt");
			form = form.Replace("%Id%", "Tree");
			sb.Append(form);
		}
		if (Documenter.Structure.Vars.settings.Output.TitlePage) 
		{
			form = this.document_info.Sequences["TitleItem"];
			form = form.Replace("%Title%", "Titel");
			// The title page link is the fixed name "titlepage.html", with LinkPrefix in front for
			// Dynamic export.
			link = "titlepage.html";
			if (this.ExportType == ExportTypes.Dynamic) 
			{
				link = Documenter.Structure.Vars.settings.DynamicSettings.LinkPrefix + link;
			}
			form = form.Replace("%Link%", link);
			sb.Append(form);
		}
		sb.Append(CompositeTree(Items, 1));
		if (Documenter.Structure.Vars.settings.HtmlSettings.HtmlVariation != Documenter.Structure.HtmlVariation.SinglePage) 
		{
			sb.Append(this.document_info.Sequences["Close"]);
		}
		return sb.ToString();
	}
	
	/// <summary>
	/// Builds the logo bar for the top of a page and returns an empty result when no logo image is
	/// set. The size is the logo's pixel size times its scale factors, so 200 by 50 with both
	/// scales at 0.5 gives 100 by 25.
	/// </summary>
	internal Text CompositeTopLine() 
	{
		Text output_sb = new Text();
		if (Documenter.Structure.Vars.settings.Logo.Image == null) 
		{
			return output_sb;
		}
		string temp_image;
		lannevik.Structure.ScaledImage scaled_image = Documenter.Structure.Vars.settings.Logo.Image;
		Image image_obj = scaled_image.Image;
		if (image_obj != null) 
		{
			byte[] image_data = TransformImage.ToPng(image_obj, 10);
			int fig_width = (int)(image_obj.Width * scaled_image.ScaleWidth);
			int fig_height = (int)(image_obj.Height * scaled_image.ScaleHeight);
			temp_image = this.document_info.Sequences["TopLineOpen"];
			temp_image = temp_image.Replace("%WIDTH%", fig_width.ToString());
			temp_image = temp_image.Replace("%HEIGHT%", fig_height.ToString());
			output_sb.Append(temp_image);
			if (this.MergeImages) 
			{
				output_sb.Append(this.document_info.Sequences["ImageTypePng"]);
				temp_image = TransformArray.ArrayToBase64(image_data);
			}
			else 
			{
				// Save Image direct to the file //
				string new_image_url = "top_line.png";
				temp_image = this.PathPrefix + new_image_url;
				BlockWriter block_writer= new BlockWriter(
					temp_image, 1048576L);
				block_writer.OpenMode = OpenModes.Write;
				block_writer.OpenWriter(); 
				block_writer.Write(image_data, image_data.Length);
				block_writer.Close(); 
				// Every page writes the same fixed file name, so the path is recorded in
				// image_names only once.
				if (!this.image_names.Contains(temp_image)) 
				{
					this.image_names.Add(temp_image);
				}
				temp_image = new_image_url;
				if (this.ExportType == ExportTypes.Dynamic) 
				{
					temp_image = Documenter.Structure.Vars.settings.DynamicSettings.PathPrefix + temp_image;
				}
				temp_image = temp_image.Replace('\\', '/');
			}
			output_sb.Append(temp_image);
			output_sb.Append(this.document_info.Sequences["TopLineClose"]);
		}
		return output_sb;
	}

	/// <summary>
	/// Fills %TITLE% in the Title template with the document title from the settings.
	/// </summary>
	public Text CompositeTitle() 
	{
		string temp_image;
		Text output_sb = new Text();
		temp_image = this.document_info.Sequences["Title"];
		temp_image = temp_image.Replace("%TITLE%", Documenter.Structure.Vars.settings.AuthorDocument.DocumentTitle);
		output_sb.Append(temp_image);
		return output_sb;
	}

	public Text CompositeTitlePage() 
	{
		Text output_sb = new Text();
		output_sb.Append(this.document_info.Sequences["TitlePage"]);
		// If reading a setting throws, the exception is ignored and any placeholders not yet
		// replaced stay in the output.
		try 
		{
			output_sb.Replace("%TITLE%", Documenter.Structure.Vars.settings.AuthorDocument.DocumentTitle);
			output_sb.Replace("%AUTHOR%", Documenter.Structure.Vars.settings.AuthorDocument.AuthorName);
			output_sb.Replace("%DATE%", Documenter.Structure.Vars.settings.AuthorDocument.ReleaseDate.ToString());
		} 
		catch (Exception) 
		{
		}
		return output_sb;
	}
	
	/// <summary>
	/// Writes one FontFace template for each registered font, filled with the used name, the real
	/// name and the font file path. The path is Prefix plus the file name, with backslashes turned
	/// into forward slashes and ".ttf" appended.
	/// </summary>
	public Text CompositeFontFace(string Prefix, bool UseShortedName) 
	{
		string temp_t;
		string file_name;
		List<string> font_done = new List<string>();
		Text output_sb = new Text();
		foreach (KeyValuePair<string, Documenter.FontInfo> item in this.document_info.FontHandler.FontInfoList) 
		{
			// An exception while filling one entry skips only that entry.
			try 
			{
				temp_t = this.document_info.Sequences["FontFace"];
				temp_t = temp_t.Replace("%USEDFONTNAME%", item.Value.UsedFontName);
				file_name = Prefix + item.Value.FontFilename;
				file_name = file_name.Replace('\\', '/');
				temp_t = temp_t.Replace("%FONTFILENAME%", file_name + ".ttf");
				temp_t = temp_t.Replace("%LOCALNAME%", item.Value.RealFontName);
				// Duplicates are detected on the finished text, so two entries that render
				// identically are written only once, each followed by CRLF.
				if (!font_done.Contains(temp_t)) 
				{
					output_sb.Append(temp_t);
					output_sb.Append("\r\n");
					font_done.Add(temp_t);
				}
			} 
			catch (Exception) 
			{
			}
		}
		return output_sb;
	}


    }
}
