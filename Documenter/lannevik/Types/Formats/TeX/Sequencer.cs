/*
 * Converts an edited document tree into TeX source by filling the template strings held in the
 * DocumentInfo's Sequences with titles, labels, formatting commands and text. The chapter overload
 * of Composite walks a ContentNode tree recursively and dispatches on each node's ContentType. As
 * it goes, it records DirectoryEntry items, writes embedded images and figures as PNG files under
 * PathPrefix, and adds their paths to the caller's list. Character formatting is emitted as a diff
 * between the previous snippet and the next one, tracked in last_snippet, so commands are opened
 * and closed only where attributes change. The other Composite overload builds the master document
 * that includes each chapter file. CompositeFontFace emits font definitions for every font
 * registered while chapters were converted, so it only sees fonts from Composite calls made before
 * it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Drawing;
using FontStyle = System.Drawing.FontStyle;

using lannevik.Edit;
using lannevik.StringExtensions;
using lannevik.IO;
using lannevik.IO.Block;

using Documenter;
using Documenter.Structure;

using lannevik.Types.Formats.Intermediate;

namespace lannevik.Types.Formats.TeX
	{
	public class Sequencer
		{
		#region public
		/// <summary>
		/// When false, nested section and chapter nodes are skipped entirely, with no text and no
		/// directory entry, while other child nodes are still converted.
		/// </summary>
		public bool RecursiveChapters			{ get; set; }
		public bool MergeImages					{ get; set; }
		/// <summary>
		/// Prepended unchanged to every PNG file this class writes, so it must already end with a
		/// separator if it names a directory; the TeX output refers to the bare file names.
		/// </summary>
		public string PathPrefix				{ get; set; }
		#endregion
		#region private
		#region fields
		/// <summary>
		/// Scratch buffers for building small pieces of output. osb holds opening sequences, csb
		/// closing ones and tsb transcribed text; each method clears its buffer and returns a
		/// Clone, so callers never hold the shared buffer itself.
		/// </summary>
		private Text osb						= new Text();
		private Text csb						= new Text();
		private Text tsb						= new Text();
		/// <summary>
		/// Baseline formatting. Every paragraph's first snippet is diffed against this, and all
		/// formatting still open at a paragraph's end is closed against it.
		/// </summary>
		private lannevik.Edit.Snippet default_snippet = new lannevik.Edit.Snippet( SnippetTypes.Text, FontStyle.Regular, "Times New Roman", 11.25 );
		/// <summary>
		/// Formatting of the last emitted text snippet; the next snippet's open and close commands
		/// are computed relative to it.
		/// </summary>
		private lannevik.Edit.Snippet last_snippet	= new lannevik.Edit.Snippet( SnippetTypes.Text, FontStyle.Regular, "Times New Roman", 11.25 );
		/// <summary>
		/// Set by the public chapter Composite and stored in every DirectoryEntry created during
		/// that chapter.
		/// </summary>
		private string filename;
		/// <summary>
		/// Replaced by the caller's list in the public chapter Composite, so the paths added by
		/// ImageFormat and FigureFormat land in that list.
		/// </summary>
		private List <String> image_names		= new List <String>();
		/// <summary>
		/// Supplies the templates (Sequences), the character transcription table, the FontHandler
		/// registry and font_scaling used throughout.
		/// </summary>
		private Documenter.Structure.DocumentInfo document_info;
		#endregion
		#region confs
		/// <summary>
		/// Indexed by ChapterLevel; levels deeper than 3 take the last entry.
		/// </summary>
		private static string[] CHAPTER_LEVELS = new string[]	{
																"chapter", "section", "subsection", "subsubsection"
																};
		#endregion
		#endregion
		#region public	- Methoden
		// ***
		public Sequencer( DocumentInfo DocumentInfo )
			{
			// Both options default to on.
			RecursiveChapters	= true;
			MergeImages			= true;
			document_info		= DocumentInfo;
			}
		// ***
		public Text Composite( ContentNode Chapter, List <DirectoryEntry> DirectoryItems, ChapterInfo ChapterInfo, List <string> ImageNames )
			{
			// Converts one chapter tree into the content of a chapter file. filename and
			// image_names must be set before the recursion, because the private Composite,
			// ImageFormat and FigureFormat read them. The conversion starts with the section hint.
			Text Result = new Text();
			filename	= ChapterInfo.PathFilename;
			image_names	= ImageNames;
			Result.Append( Composite ( Chapter, ChapterInfo, DirectoryItems, ContentType.section ) );
			// Closes whatever character formatting the last snippet left open, measured against
			// the default, before the closing sequence.
			Result.Append( CharacterCloseFormat ( last_snippet, default_snippet ) );
			Result.Append( document_info.Sequences[ "Close" ] );
			return Result;
			}
		// ***
		public Text Composite( List <DirectoryEntry> DirectoryItems )
			{
			//
			// Dokument
			//
			Text Content		= lannevik.IO.File.ReadTextFile( lannevik.IO.SpecialPathes.AutoPath ( "document.tex" ) );
			// Builds the master document: preamble templates, optional front matter, logo and
			// watermark, and one Include per chapter file.
			Text Result			= new Text();
			Result.Append( document_info.Sequences[ "Document" ] );
			try
				{
				// Any exception here skips the remaining replacements in this block but does not
				// stop the build, so their placeholders stay in the text.
				Result.Replace( "%TITLE%",			Vars.settings.AuthorDocument.DocumentTitle );
				Result.Replace( "%AUTHORNAME%",		Vars.settings.AuthorDocument.AuthorName );
				Result.Replace( "%REALEASEDATE%", "" + Vars.settings.AuthorDocument.ReleaseDate );
				Result.Replace( "%DOCUMENT%",		(string) Content );
				}
			catch ( Exception )
				{
				}
			// Head is appended before the placeholder replacements below, so %TITLEPAGE% and the
			// other list placeholders are filled in whether they sit in Document or in Head.
			Result.Append( document_info.Sequences[ "Head" ] );
			//
			// Titelblatt
			//
			if ( Vars.settings.Output.TitlePage )
				{
				Result.Replace( "%TITLEPAGE%",		"\\begin{titlepage}\\maketitle\\end{titlepage}\\n" );
				}
			else
				{
				Result.Replace( "%TITLEPAGE%",		"" );
				}
			//
			// Inhaltsverzeichnis
			//
			if ( Vars.settings.Output.TableOfContents )
				{
				Result.Replace( "%TABLEOFCONTENTS%",	"\\tableofcontents" );
				}
			else
				{
				Result.Replace( "%TABLEOFCONTENTS%",	"" );
				}
			//
			// Tabellenverzeichnis
			//
			if ( Vars.settings.Output.ListOfTables )
				{
				Result.Replace( "%LISTOFTABLES%",	"\\listoftables" );
				}
			else
				{
				Result.Replace( "%LISTOFTABLES%",	"" );
				}
			//
			// Bilderverzeichnis
			//
			if ( Vars.settings.Output.ListOfFigures )
				{
				Result.Replace( "%LISTOFFIGURES%",	"\\listoffigures" );
				}
			else
				{
				Result.Replace( "%LISTOFFIGURES%",	"" );
				}
			//
			// Logo
			//
			if ( Vars.settings.Logo.Image?.Image != null )
				{
				byte[] tmpbytes;
				string format;
				Image img = Vars.settings.Logo.Image.Image;
				tmpbytes = lannevik.Transform.TransformImage.ToPng( img, 10 );
				// The logo is written as logo.png under PathPrefix, overwriting any earlier file.
				// The template refers to it only by its bare name.
				BlockWriter writer = new BlockWriter( @"" + this.PathPrefix + "logo.png", 1024 * 1024 ) { OpenMode	= OpenModes.Overwrite };
				writer.OpenWriter();
				writer.Write( tmpbytes, tmpbytes.Length );
				writer.Close();
				format = document_info.Sequences[ "Logo" ].Replace( "%ANGLE%", Vars.settings.Logo.Angle.ToString() );
				format = format.Replace( "%LOGO%", "logo.png" );
				// Width is a third of the pixel width times ScaleWidth, truncated; for example,
				// 300 px at scale 1.5 gives 300 / 3.0 * 1.5 = 150.
				format = format.Replace( "%WIDTH%", (int) ( img.Width / 3.0 * Vars.settings.Logo.Image.ScaleWidth ) + "" );
				Result.Append( format );
				}
			//
			// Body
			//
			Result.Append( document_info.Sequences[ "Body" ] );
			//
			// Watermark
			//
			if ( Vars.settings.Watermark.Image?.Image != null )
				{
				byte[] tmpbytes;
				string format;
				Image img = Vars.settings.Watermark.Image.Image;
				tmpbytes = lannevik.Transform.TransformImage.ToPng( img, 10 );
				BlockWriter writer = new BlockWriter( @"" + this.PathPrefix + "watermark.png", 1024 * 1024 ) { OpenMode	= OpenModes.Overwrite };
				writer.OpenWriter();
				writer.Write( tmpbytes, tmpbytes.Length );
				writer.Close();
				format = document_info.Sequences[ "Watermark" ].Replace( "%ANGLE%", Vars.settings.Watermark.Angle.ToString() );
				format = format.Replace( "%WATERMARK%", "watermark.png" );
				// Watermark width uses half the pixel width; for example, 300 px at scale 1.0
				// gives 150.
				format = format.Replace( "%WIDTH%", ( (int) ( img.Width / 2.0 * Vars.settings.Watermark.Image.ScaleWidth ) ) + "" );
				Result.Append( format );
				}
			//
			// Body
			//
			Result.Append( document_info.Sequences[ "Body" ] );
			//
			// Chapter
			//
			foreach ( DirectoryEntry entry in DirectoryItems )
				{
				// Only the file name part of each entry's path goes into the include.
				PathFile tmpPathFile = new PathFile( entry.filename );
				Result.Append( document_info.Sequences[ "Include" ].Replace( "%NAME%", tmpPathFile.Name ) );
				}
			//
			// Footer
			//
			Result.Append( document_info.Sequences[ "Footer" ] );
			Result.Append( document_info.Sequences[ "Close" ] );
			return Result;
			}
		#endregion
		#region private	- Methoden
		// ***
		private Text IndentClose ( int CurrentLevel, int TargetLevel )
			{
			// Emits one IndentClose per level stepped back; for example, CurrentLevel 3 and
			// TargetLevel 1 give two, and a CurrentLevel at or below TargetLevel gives none.
			this.csb.Clear();
			for ( int f = CurrentLevel; f > TargetLevel; f-- )
				{
				this.csb.Append( document_info.Sequences[ "IndentClose" ] );
				}
			return this.csb.Clone();
			}
		// ***
		private Text Composite( ContentNode Paragraph, ChapterInfo ChapterInfo, List <DirectoryEntry> DirectoryItems, ContentType Hint )
			{
			// Recursive converter. Hint carries the parent's ContentType; paragraphs use it to
			// decide alignment, and table cells pass tablecell so their paragraphs get no
			// alignment environment.
			Text Result = new Text();
			switch ( Paragraph.ContentType )
				{
				case ContentType.RootDocument:
					// The root document (the preamble) gets level -1 and number "0" in the
					// directory, and sections below it are collected under this entry.
					DirectoryEntry chapter_directory_entry	= new DirectoryEntry( Paragraph.Title, this.filename, "", -1, "0", Paragraph.TopicId );
					DirectoryItems.Add( chapter_directory_entry );
					// Section children get the next chapter level and are listed under the root's
					// entry; other children keep the current ChapterInfo.
					foreach ( ContentNode SubParagraph in Paragraph.SubContentNodes )
						{
						if ( SubParagraph.ContentType == ContentType.section )
							{
							ChapterInfo tmpChapterInfo = ChapterInfo.NextLevel;
							if ( this.RecursiveChapters )
								{
								Result.Append( Composite( SubParagraph, tmpChapterInfo, chapter_directory_entry.SubDirectoryItems, Paragraph.ContentType ) );
								}
							tmpChapterInfo = tmpChapterInfo.NextSubChapter;
							}
						else
							{
							Result.Append( Composite( SubParagraph, ChapterInfo, chapter_directory_entry.SubDirectoryItems, Paragraph.ContentType ) );
							}
						}
					break;
				case ContentType.Chapter:
				case ContentType.section:
					// The entry is added before the children are converted, so child sections nest
					// in its SubDirectoryItems in document order.
					DirectoryEntry section_directory_entry	= new DirectoryEntry( Paragraph.Title, this.filename, "", ChapterInfo.ChapterLevel, ChapterInfo.ChapterNumber, Paragraph.TopicId );
					DirectoryItems.Add( section_directory_entry );
					//
					// Header
					//
					Result.Append( document_info.Sequences[ "ParagraphOpen" ] );
					char level = lannevik.Transform.TransformInt.IntToChar( ChapterInfo.ChapterLevel );
					level.ToString();
					// The header template gets its label from PrepareId, then its sectioning
					// command and title. For example, ChapterLevel 1 selects "section".
					string header_text	= Prepare.PrepareId( document_info.Sequences[ "Header" ], Paragraph, ChapterInfo.Filename, document_info, LinkTypes.label );
					header_text			= header_text.Replace( "%Level%",	CHAPTER_LEVELS[ Math.Min( ChapterInfo.ChapterLevel, CHAPTER_LEVELS.Length - 1 ) ] );
					header_text			= header_text.Replace( "%Title%",	Paragraph.Title );
					Result.Append( header_text );
					//
					// Go on..
					//
					Result.Append( document_info.Sequences[ "ParagraphClose" ] );
					// Child sections go one level deeper through NextLevel; other children stay at
					// this level, but their directory entries attach to this section.
					foreach ( ContentNode SubParagraph in Paragraph.SubContentNodes )
						{
						if ( SubParagraph.ContentType == ContentType.section || SubParagraph.ContentType == ContentType.Chapter )
							{
							ChapterInfo tmpChapterInfo				= ChapterInfo.NextLevel;
							if ( this.RecursiveChapters )
								{
								Result.Append( Composite( SubParagraph, tmpChapterInfo, section_directory_entry.SubDirectoryItems, Paragraph.ContentType ) );
								}
							tmpChapterInfo							= tmpChapterInfo.NextSubChapter;
							}
						else
							{
							Result.Append( Composite( SubParagraph, ChapterInfo, section_directory_entry.SubDirectoryItems, Paragraph.ContentType ) );
							}
						}
					break;
				case ContentType.listitem:
					// Resetting to the default makes the first snippet's formatting diff start
					// from the baseline. first_text_snippet stops a close sequence from being
					// emitted before anything has been opened.
					this.last_snippet = this.default_snippet;
					bool first_text_snippet							= false;
					Result.Append( document_info.Sequences[ "IndentItemOpen" ] );
					Result.Append( ParagraphOpenFormat( ( (lannevik.Edit.Paragraph)Paragraph ).HorizontalAlignment, Paragraph.ContentType ) );
					foreach ( Snippet snippet in ((lannevik.Edit.Paragraph)Paragraph).Snippets )
						{
						switch ( snippet.SnippetType )
							{
							case SnippetTypes.Text:
								if ( first_text_snippet )
									{
									// Formatting is closed from the previous snippet before the
									// new one is opened, so commands nest: attributes that change
									// are closed first, then opened anew.
									Result.Append( CharacterCloseFormat( this.last_snippet, snippet ) );
									}
								first_text_snippet = true;
								Result.Append( CharacterOpenFormat ( this.last_snippet, snippet ) );
								Text tmpText		= new Text( snippet.Value );
								// Text is transcribed character by character to TeX and then has
								// its links prepared. Raw snippet text is never appended here.
								tmpText				= TextFormat ( tmpText );
								tmpText				= Prepare.PrepareLinksInText( tmpText, document_info, ExportTypes.TeX );
								if ( tmpText.Length > 0 )
									{
									// A leading or trailing space is made explicit with "{ }" so
									// it is kept next to the surrounding formatting commands.
									if ( tmpText[ 0 ] == ' ' )
										{
										Result.Append ( "{ }" );
										}
									Result.Append( tmpText );
									if ( tmpText[ tmpText.Length - 1 ] == ' ' )
										{
										Result.Append ( "{ }" );
										}
									}
								this.last_snippet	= snippet;
								break;
							case SnippetTypes.Break:
								Result.Append( document_info.Sequences[ "Break" ] );
								break;
							case SnippetTypes.EmbeddedImage:
								// In list items an image also becomes last_snippet, so the next
								// text snippet's formatting is diffed against the image snippet.
								// EmbeddedControl snippets produce no output here.
								tmpText				= ImageFormat ( snippet, ChapterInfo );
								Result.Append ( tmpText );
								this.last_snippet	= snippet;
								break;
							}
						}
					// Closes any formatting left open at the end of the item and restores the
					// baseline for whatever follows.
					Result.Append( this.CharacterCloseFormat( this.last_snippet, this.default_snippet ) );
					this.last_snippet = this.default_snippet;
					Result.Append( ParagraphCloseFormat( ( (lannevik.Edit.Paragraph)Paragraph ).HorizontalAlignment, Paragraph.ContentType ) );
					Result.Append( document_info.Sequences[ "IndentItemClose" ] );
					break;
				case ContentType.task:
				case ContentType.note:
					// Tasks and notes wrap their children in one indent pair. The children share
					// this node's ChapterInfo and directory list and get this type as their hint.
					Result.Append( document_info.Sequences[ "IndentOpen" ] );
					foreach ( ContentNode SubParagraph in Paragraph.SubContentNodes )
						{
						Result.Append( Composite( SubParagraph, ChapterInfo, DirectoryItems, Paragraph.ContentType ) );
						}
					Result.Append( document_info.Sequences[ "IndentClose" ] );
					break;
				case ContentType.paragraph:
					this.last_snippet = this.default_snippet;
					first_text_snippet							= false;
					Result.Append( document_info.Sequences[ "ParagraphOpen" ] );
					// Alignment uses the inherited Hint rather than this node's own type, so a
					// paragraph inside a table cell opens no alignment environment.
					Result.Append( ParagraphOpenFormat( ( (lannevik.Edit.Paragraph)Paragraph ).HorizontalAlignment, Hint ) );
					foreach ( Snippet snippet in ( (lannevik.Edit.Paragraph)Paragraph ).Snippets )
						{
						switch ( snippet.SnippetType )
							{
							case SnippetTypes.Text:
								if ( first_text_snippet )
									{
									Result.Append( CharacterCloseFormat( this.last_snippet, snippet ) );
									}
								first_text_snippet = true;
								Result.Append( CharacterOpenFormat ( this.last_snippet, snippet ) );
								Text tmpText		= new Text( snippet.Value );
								tmpText					= TextFormat ( tmpText );
								tmpText					= Prepare.PrepareLinksInText( tmpText, document_info, ExportTypes.TeX );
								if ( tmpText.Length > 0 )
									{
									if ( tmpText[ 0 ] == ' ' )
										{
										Result.Append ( "{ }" );
										}
									Result.Append( tmpText );
									if ( tmpText[ tmpText.Length - 1 ] == ' ' )
										{
										Result.Append ( "{ }" );
										}
									}
								this.last_snippet	= snippet;
								break;
							case SnippetTypes.Break:
								Result.Append( document_info.Sequences[ "Break" ] );
								break;
							case SnippetTypes.EmbeddedImage:
								tmpText				= ImageFormat ( snippet, ChapterInfo );
								Result.Append ( tmpText );
								break;
							case SnippetTypes.EmbeddedControl:
								// Embedded controls are copied verbatim, without transcription.
								Result.Append ( snippet.Value );
								break;
							}
						}
					Result.Append( CharacterCloseFormat( this.last_snippet, this.default_snippet ) );
					this.last_snippet = this.default_snippet;
					Result.Append( ParagraphCloseFormat( ( (lannevik.Edit.Paragraph)Paragraph ).HorizontalAlignment, Hint ) );
					Result.Append( document_info.Sequences[ "ParagraphClose" ] );
					// Child nodes of a paragraph are converted one indent level deeper. The
					// increment and decrement must stay paired, since ChapterInfo is shared with
					// the caller.
					ChapterInfo.IndentLevel++;
					foreach ( ContentNode SubParagraph in Paragraph.SubContentNodes )
						{
						Result.Append( Composite( SubParagraph, ChapterInfo, DirectoryItems, Hint ) );
						}
					ChapterInfo.IndentLevel--;
					break;
				case ContentType.preformatted:
					this.last_snippet = this.default_snippet;
					first_text_snippet							= false;
					// Preformatted text is appended raw, without transcription, link handling or
					// character formatting commands.
					Result.Append( document_info.Sequences[ "PreformattedOpen" ] );
					foreach ( Snippet snippet in ( (lannevik.Edit.Paragraph)Paragraph ).Snippets )
						{
						switch ( snippet.SnippetType )
							{
							case SnippetTypes.Text:
								first_text_snippet	= true;
								Text tmpText		= new Text( snippet.Value );
								if ( tmpText.Length > 0 )
									{
									Result.Append( tmpText );
									}
								this.last_snippet	= snippet;
								break;
							case SnippetTypes.Code:
							// A Code snippet emits only the preformatted break; its own value is
							// not written.
							case SnippetTypes.Break:
								Result.Append( document_info.Sequences[ "PreformattedBreak" ] );
								break;
							case SnippetTypes.EmbeddedImage:
								tmpText				= ImageFormat ( snippet, ChapterInfo );
								Result.Append ( tmpText );
								break;
							case SnippetTypes.EmbeddedControl:
								Result.Append ( snippet.Value );
								break;
							}
						}
					this.last_snippet = this.default_snippet;
					Result.Append( document_info.Sequences[ "PreformattedClose" ] );
					ChapterInfo.IndentLevel++;
					foreach ( ContentNode SubParagraph in Paragraph.SubContentNodes )
						{
						Result.Append( Composite( SubParagraph, ChapterInfo, DirectoryItems, Hint ) );
						}
					ChapterInfo.IndentLevel--;
					break;
				case ContentType.table:
					// Closes pending character formatting so no font commands stay open inside the
					// tabular environment.
					Result.Append( CharacterCloseFormat( this.last_snippet, this.default_snippet ) );
					string frame_style = "";
					if ( ( ( (lannevik.Edit.Paragraph)Paragraph ).FrameStyle & FrameStyles.OutsideVertical ) != 0 )
						{
						frame_style			+= document_info.Sequences[ "LineVertical" ];
						}
					// The column spec is built from Width and from the alignment of the first
					// row's cells, so the first row must have at least Width.Count cells. For
					// example, widths 90 and 60 with Left and Right alignment and InsideVertical
					// set give "p{30mm}|r".
					for ( int f = 0; f < Paragraph.Width.Count; f++ )
						{
						switch ( ( (lannevik.Edit.Paragraph)	Paragraph.SubContentNodes[ 0 ].SubContentNodes[ f ] ).HorizontalAlignment )
							{
							case HorizontalAlignment.Left:
								// Left-aligned columns become fixed-width paragraph columns of
								// Width / 3 millimetres. Any alignment other than the three listed
								// adds nothing to the spec.
								frame_style += "p{" + ( Paragraph.Width[ f ] / 3 ).ToString() + "mm}";
								break;
							case HorizontalAlignment.Center:
								frame_style += "c";
								break;
							case HorizontalAlignment.Right:
								frame_style += "r";
								break;
							}
						if ( ( f + 1 < Paragraph.Width.Count ) && ( ( ( (lannevik.Edit.Paragraph)Paragraph ).FrameStyle & FrameStyles.InsideVertical ) != 0 ) )
							{
							frame_style += "|";
							}
						}
					if ( ( ( (lannevik.Edit.Paragraph)Paragraph ).FrameStyle & FrameStyles.OutsideVertical ) != 0 )
						{
						frame_style			+= document_info.Sequences[ "LineVertical" ];
						}
					Result.Append( document_info.Sequences[ "TableOpen" ].Replace( "%ALIGNMENT%", frame_style ) );
					// The OutsideVertical flag also controls the top and bottom horizontal rules.
					if ( ( ( (lannevik.Edit.Paragraph)Paragraph ).FrameStyle & FrameStyles.OutsideVertical ) != 0 )
						{
						Result.Append( document_info.Sequences[ "LineHorizontal" ] );
						}
					int table_counter = 0;
					foreach ( ContentNode SubParagraph in Paragraph.SubContentNodes )
						{
						Result.Append( Composite( SubParagraph, ChapterInfo, DirectoryItems, Paragraph.ContentType ) );
						table_counter++;
						// A rule follows each row except the last. After the first row it always
						// appears; after the others only when InsideHorizontal is set. For
						// example, three rows without InsideHorizontal get one rule, after row 1.
						if ( table_counter < Paragraph.SubContentNodes.Count )
							{
							if ( table_counter == 1 || ( ( (lannevik.Edit.Paragraph)Paragraph ).FrameStyle & FrameStyles.InsideHorizontal ) != 0 )
								{
								Result.Append( document_info.Sequences[ "LineHorizontal" ] );
								}
							}
						}
					if ( ( ( (lannevik.Edit.Paragraph)Paragraph ).FrameStyle & FrameStyles.OutsideVertical ) != 0 )
						{
						Result.Append( document_info.Sequences[ "LineHorizontal" ] );
						}
					// frame_style is reused to build the closing sequence, which carries the
					// table's label and caption.
					frame_style									= Prepare.PrepareId( document_info.Sequences[ "TableClose" ], Paragraph, ChapterInfo.Filename, document_info, LinkTypes.table );
					frame_style				= frame_style.Replace( "%CAPTION%", Paragraph.Title );
					Result.Append( frame_style );
					break;
				case ContentType.tablerow:
					Result.Append( CharacterCloseFormat( this.last_snippet, this.default_snippet ) );
					Result.Append( document_info.Sequences[ "TableRowOpen" ] );
					// Every cell is preceded by TableCellOpen, and TableCellClose appears only
					// between cells; for example, three cells give three opens and two closes.
					table_counter				= 0;
					foreach ( ContentNode SubParagraph in Paragraph.SubContentNodes )
						{
						Result.Append( document_info.Sequences[ "TableCellOpen" ] );
						Result.Append( Composite( SubParagraph, ChapterInfo, DirectoryItems, Paragraph.ContentType ) );
						table_counter++;
						if ( table_counter < Paragraph.SubContentNodes.Count )
							{
							Result.Append ( document_info.Sequences[ "TableCellClose" ] );
							}
						}
					Result.Append( document_info.Sequences[ "TableRowClose" ] );
					Result.Append( "\r\n" );
					break;
				case ContentType.tablecell:
					Result.Append( CharacterCloseFormat( this.last_snippet, this.default_snippet ) );
					foreach ( ContentNode SubParagraph in Paragraph.SubContentNodes )
						{
						Result.Append( Composite( SubParagraph, ChapterInfo, DirectoryItems, Paragraph.ContentType ) );
						// Trailing line breaks and spaces are trimmed from the whole accumulated
						// Result after each child, so no cell content ends in a newline before the
						// separator.
						Result.TrimEnd( new char[] { '\r', '\n', ' ' } );
						}
					Result.Append( CharacterCloseFormat( this.last_snippet, this.default_snippet ) );
					// Each cell closes its own formatting and resets the baseline, so formatting
					// never carries across cells.
					this.last_snippet = this.default_snippet;
					break;
				case ContentType.tablelabel:
					// A table label is emitted with the generic Paragraph template and a
					// paragraph-type link id.
					frame_style
												= Prepare.PrepareId( document_info.Sequences[ "Paragraph" ], Paragraph, ChapterInfo.Filename, document_info, LinkTypes.paragraph );
					frame_style				= frame_style.Replace( "%Title%", Paragraph.Title );
					Result.Append( frame_style );
					break;
				case ContentType.figure:
					Text figure_text				= FigureFormat ( Paragraph, ChapterInfo );
					Result.Append ( figure_text );
					break;
				}
			return Result;
			}
		// ***
		private Text ParagraphCloseFormat ( HorizontalAlignment Attribs, ContentType Hint )
			{
			// Alignments are tested as bit flags, so both the center and the right closings can be
			// appended. Inside table cells nothing is emitted. The closings follow the same order
			// as the openings in ParagraphOpenFormat.
			this.csb.Clear();
			if ( Hint != ContentType.tablecell )
				{
				if ( ( Attribs & HorizontalAlignment.Center ) != 0 )
					{
					this.csb.Append( document_info.Sequences[ "ParagraphCenterClose" ] );
					}
				if ( ( Attribs & HorizontalAlignment.Right ) != 0 )
					{
					this.csb.Append( document_info.Sequences[ "ParagraphRightClose" ] );
					}
				}
			return this.csb.Clone();
			}
		// ***
		private Text ParagraphOpenFormat ( HorizontalAlignment Attribs, ContentType Hint )
			{
			// Shares osb with CharacterOpenFormat, which is safe only because the result is cloned
			// before returning.
			this.osb.Clear();
			if ( Hint != ContentType.tablecell )
				{
				if ( ( Attribs & HorizontalAlignment.Center ) != 0 )
					{
					this.osb.Append( document_info.Sequences[ "ParagraphCenterOpen" ] );
					}
				if ( ( Attribs & HorizontalAlignment.Right ) != 0 )
					{
					this.osb.Append( document_info.Sequences[ "ParagraphRightOpen" ] );
					}
				}
			return this.osb.Clone();
			}
		// ***
		private Text CharacterCloseFormat ( Snippet LastSnippet, Snippet Snippet )
			{
			// A change of font name or size closes every attribute set on the last snippet, plus
			// the font itself. Otherwise only attributes that are set on the last snippet and
			// change state are closed. For example, going from Bold|Italic to Bold in the same
			// font emits only FontItalicClose.
			this.csb.Clear();
			FontStyle last	= LastSnippet.CharacterAttributes;
			FontStyle next	= Snippet.CharacterAttributes;
			bool old_bold, old_italic;
			bool name		= ( LastSnippet.FontName != Snippet.FontName ) || ( LastSnippet.FontSize != Snippet.FontSize );
			old_bold		= name || ( ( ( (int) last & (int) FontStyle.Bold ) == ( (int) next & (int) FontStyle.Bold ) ) == false );
			old_italic		= name || ( ( ( (int) last & (int) FontStyle.Italic ) == ( (int) next & (int) FontStyle.Italic ) ) == false );
			//
			if ( ( name || ( ( ( (int) last & (int) FontStyle.Underline ) == ( (int) next & (int) FontStyle.Underline ) ) == false ) ) && ( ( last & FontStyle.Underline ) != 0 ) )
				{
				// Closes run underline, italic, bold, font, the reverse of the order in
				// CharacterOpenFormat, so the TeX groups stay nested.
				csb.Append( document_info.Sequences[ "FontUnderlineClose" ] );
				}
			if ( old_italic && ( ( last & FontStyle.Italic ) != 0 ) )
				{
				csb.Append( document_info.Sequences[ "FontItalicClose" ] );
				}
			if ( old_bold && ( ( last & FontStyle.Bold ) != 0 ) )
				{
				csb.Append( document_info.Sequences[ "FontBoldClose" ] );
				}
			if ( name )
				{
				csb.Append( document_info.Sequences[ "FontClose" ] );
				}
			return this.csb.Clone();
			}
		// ***
		private Text CharacterOpenFormat ( Snippet LastSnippet, Snippet Snippet )
			{
			// Mirrors CharacterCloseFormat. After a font change every attribute set on the next
			// snippet is reopened; otherwise only newly set ones are. For example, Bold to
			// Bold|Underline emits only FontUnderlineOpen.
			this.osb.Clear();
			FontStyle last	= LastSnippet.CharacterAttributes;
			FontStyle next	= Snippet.CharacterAttributes;
			bool name		= ( LastSnippet.FontName != Snippet.FontName ) || ( LastSnippet.FontSize != Snippet.FontSize );
			bool new_bold	= name || ( ( ( (int) last & (int) FontStyle.Bold ) == ( (int) next & (int) FontStyle.Bold ) ) == false );
			bool new_italic	= name || ( ( ( (int) last & (int) FontStyle.Italic ) == ( (int) next & (int) FontStyle.Italic ) ) == false );
			bool new_under	= name || ( ( ( (int) last & (int) FontStyle.Underline ) == ( (int) next & (int) FontStyle.Underline ) ) == false );
			//
			if ( name )
				{
				// Each font change registers the font with FontHandler; CompositeFontFace later
				// turns those registrations into font definitions.
				document_info.FontHandler.Add( Snippet.FontName, Snippet.FontSize, Snippet.CharacterAttributes );
				string font_name	= Snippet.FontName.SplitOnceLeft( "." );
				// The used name is looked up for the regular style; bold, italic and underline are
				// applied by separate commands.
				font_name			= FontInfo.GetUsedFontname( font_name, Snippet.FontSize, FontStyle.Regular );
				osb.Append( document_info.Sequences[ "FontOpen" ].Replace( "%USEDNAME%", font_name ) );
				}
			if ( new_bold && ( next & FontStyle.Bold ) != 0 )
				{
				osb.Append( document_info.Sequences[ "FontBoldOpen" ] );
				}
			if ( new_italic && ( next & FontStyle.Italic ) != 0 )
				{
				osb.Append( document_info.Sequences[ "FontItalicOpen" ] );
				}
			if ( new_under && ( next & FontStyle.Underline ) != 0 )
				{
				osb.Append( document_info.Sequences[ "FontUnderlineOpen" ] );
				}
			return this.osb.Clone();
			}
		// ***
		private Text TextFormat ( Text Text )
			{
			// The input is cloned first, so the caller's Text is not changed.
			Text	tmpText		= Text.Clone();
			tmpText				= tmpText.Replace( "\t", (string) lannevik.Edit.Firm.TabSpace );
			this.tsb.Clear();
			for ( int f = 0; f < tmpText.Length; f++ )
				{
				char c				= tmpText[ f ];
				// Tabs become TabSpace first, and then every character is mapped through
				// Transcript, so the result's length can differ from the input's.
				this.tsb.Append( document_info.Transcript[ c ] );
				}
			return this.tsb.Clone();
			}
		// ***
		private Text ImageFormat ( Snippet Snippet, ChapterInfo ChapterInfo )
			{
			// ImageCounter is incremented before ImageNumber is read for the file name.
			ChapterInfo.ImageCounter++;
			byte[] tmpbytes;
			int imgx, imgy, width;
			Text Result			= new Text();
			// Width and Height are read from the snippet's parameters as floats and truncated to
			// whole pixels.
			imgx				= (int) lannevik.Transform.TransformString.StringToFloat ( lannevik.Types.Formats.Intermediate.Sequencer.GetPatameterValue ( "Width", Snippet.Parameters ) );
			imgy				= (int) lannevik.Transform.TransformString.StringToFloat ( lannevik.Types.Formats.Intermediate.Sequencer.GetPatameterValue ( "Height", Snippet.Parameters ) );
			// The width written to TeX is a quarter of the pixel width; for example, 400 px gives
			// 100.
			width				= imgx / 4;
			// Spaces are stripped from the snippet's value itself, not from a copy, before it is
			// decoded as hex.
			Snippet.Value		= Snippet.Value.Replace( " ", "" );
			tmpbytes			= lannevik.Transform.TransformImage.ToPng( lannevik.Media.Picture.ScaleImageToSize ( lannevik.Transform.TransformHex.HexToImage ( Snippet.Value ), imgx, imgy ), 10 );
			string image_name	= Documenter.Structure.Firm.IMAGE_PREFIX + ChapterInfo.ImageNumber + ".png";
			string final_image_name
								= @"" + this.PathPrefix + image_name;
			BlockWriter writer	= new BlockWriter( final_image_name, 1024 * 1024 ) { OpenMode	= OpenModes.Overwrite };
			writer.OpenWriter();
			writer.Write( tmpbytes, tmpbytes.Length );
			writer.Close();
			// image_names gets the full path including PathPrefix, while the TeX template gets
			// only the bare name.
			image_names.Add( final_image_name );
			Text tmpFormat		= document_info.Sequences[ "ImageOpen" ].Replace( "%NAME%", image_name );
			tmpFormat			= tmpFormat.Replace( "%WIDTH%",		( width ) + "" );
			Result.Append ( tmpFormat );
			Result.Append ( document_info.Sequences[ "ImageClose" ] );
			return Result;
			}
		// ***
		private Text FigureFormat ( ContentNode Figure, ChapterInfo ChapterInfo )
			{
			// Decodes the figure's first snippet from hex and writes it as a PNG without scaling.
			// The file name is numbered through FigureCounter and FigureNumber.
			byte[] tmpbytes;
			string tmpString;
			Text Result			= new Text();
			ChapterInfo.FigureCounter++;
			tmpbytes			= lannevik.Transform.TransformImage.ToPng( lannevik.Transform.TransformHex.HexToImage ( ( (lannevik.Edit.Paragraph) Figure ).Snippets[ 0 ].Value ), 10 );
			string image_name	= Documenter.Structure.Firm.FIGURE_PREFIX + ChapterInfo.FigureNumber + ".png";
			tmpString			= @"" + this.PathPrefix + image_name;
			BlockWriter writer	= new BlockWriter( tmpString, 1024 * 1024 ) { OpenMode	= OpenModes.Overwrite };
			writer.OpenWriter();
			writer.Write( tmpbytes, tmpbytes.Length );
			writer.Close();
			image_names.Add( tmpString );
			tmpString			= Prepare.PrepareId( document_info.Sequences[ "FigureOpen" ], Figure, ChapterInfo.Filename, document_info, LinkTypes.figure );
			tmpString			= tmpString.Replace( "%FILENAME%",	image_name );
			tmpString			= tmpString.Replace( "%CAPTION%",	Figure.Title );
			// The figure width is Width[0] / 4, truncated; for example, 400 gives 100.
			tmpString			= tmpString.Replace( "%WIDTH%",		( (int) ( Figure.Width[ 0 ] / 4 ) ) + "" );
			Result.Append ( tmpString );
			tmpString			= document_info.Sequences[ "FigureClose" ];
			Result.Append ( tmpString );
			return Result;
			}
		/// <summary>
		/// Emits one FontFace definition per font registered during conversion, so it belongs after
		/// all chapters have been composited.
		/// </summary>
		public		Text		CompositeFontFace ()
			{
			string		work;
			double		size;
			Text		result			= new Text ();
			foreach ( KeyValuePair<string, FontInfo> tmp in document_info.FontHandler.FontInfoList )
				{
				try
					{
					// Fonts whose real name contains "MS Shell Dlg" get no definition.
					if ( tmp.Value.RealFontName.Contains ( "MS Shell Dlg" ) )
						{
						continue;
						}
					work			= document_info.Sequences[ "FontFace" ].Replace ( "%FONTNAME%", tmp.Value.RealFontName );
					work			= work.Replace ( "%USEDNAME%", tmp.Value.UsedFontName );
					size			= tmp.Value.Size * document_info.font_scaling;
					// The size is scaled and formatted culture-invariantly, so the decimal
					// separator stays a point; for example, 11.25 at scale 1.0 gives "11.25".
					work			= work.Replace ( "%FONTSIZE%", lannevik.Transform.TransformDouble.DoubleToInvariant ( size ) );
					result.Append ( work );
					result.Append ( "\r\n" );
					}
				catch ( Exception )
					{
					}
				}
			// Any font entry that throws is skipped without output, and the others are still
			// emitted.
			return result;
			}
		#endregion
		}
	}
