/*
 * Builds a single HTML file from the document. First the non-chapter paragraphs, then the
 * chapters, are composed with one recursive sequencer into ExportedHtmlPart, and this step fills
 * the directory entries. The page is then assembled as inline styles, an optional navigation tree
 * and the composed content, written through WriteCompactFile, and followed by a copy of the fonts.
 * Composition must come first, because the tree and the font faces draw on what it gathers.
 */
using System.Collections.Generic;

using Ionic.Zip;

using System.Windows.Forms;

using Documenter.Structure;

using lannevik.Types;
using Formats = lannevik.Types.Formats;
using lannevik.IO;
using lannevik.IO.Block;
using lannevik.Edit;
using lannevik.Dialog;
using lannevik.Sys;


namespace Documenter
{
  partial class Export
  {
		/// <summary>
		/// Like the single-page export, but without a top line or header sequence and with the
		/// Compact variation.
		/// </summary>
		public void AsHtmlCompact( List<ContentNode> Paragraphs, DocumentInfo DocumentInfo, Logging Log )
		{
			Log.TextPrefix = "Compact HTML: ";

			Log.Log( "StartExport", "HTML" );

			Log.Log( "CleanUp" );
			PathFile outfile = Main.OutputPathFilename( "html", Vars.settings.HtmlSettings.OutputPath, false );
			Directory.CreateFullPath( outfile.DrivePath );

			// Only fonts are removed, so other files in the shared HTML output folder stay in
			// place.
			File.DeleteFiles( outfile.DrivePath, "*.ttf" );

			Log.Log( "ImportSequences" );

			Formats.HTML.Sequencer Sequencer;

			DocumentInfo.Reset( "HTML", 
													Vars.settings.HtmlSettings.FontScaling, 
													Vars.settings.HtmlSettings.ImageScaling,
													"TransscriptHTML" );

			List<DirectoryEntry> DirectoryItems = new List<DirectoryEntry>();
			List<int> HeaderNumbers = new List<int>( );

			intermediate = new Formats.Intermediate.Sequencer( );

			Sequencer = new Formats.HTML.Sequencer( DocumentInfo );
			// With recursive chapters on, sub-chapters are composed within their parent's
			// Composite call, so the loops below visit only top-level paragraphs.
			Sequencer.RecursiveChapters = true;
			Sequencer.MergeImages = true;
			Sequencer.ExportType = Formats.ExportTypes.HTML;
			Sequencer.Variation = HtmlVariation.Compact;

			Text Html = new Text( );

			Text ExportedHtmlPart = new Text();

			// Non-chapter paragraphs are composed under a root chapter info before chapter
			// numbering starts.
			ChapterInfo ChapterInfo = new ChapterInfo( ChapterTypes.RootChapter, null, 0 );
			ChapterInfo.Path = outfile.DrivePath; 
			foreach( ContentNode Paragraph in Paragraphs )
			{
				if ( Paragraph.ContentType == ContentType.Chapter )
					continue;

				ExportedHtmlPart.Append( Sequencer.Composite( 
																				Paragraph,
																				DirectoryItems,
																				ChapterInfo,
																				null ) ); 
			}


			// Main chapters start at FirstMainChapter and advance one link for each chapter
			// paragraph.
			ChapterInfo = ChapterInfo.FirstMainChapter( );
			ChapterInfo.Path = outfile.DrivePath; 
			foreach( ContentNode Paragraph in Paragraphs )
			{
				if ( Paragraph.ContentType != ContentType.Chapter )
					continue;

				Log.Log( "Chapter", ( Paragraph as lannevik.Edit.Paragraph ).Snippets[ 0 ].Value );
				ExportedHtmlPart.Append( Sequencer.Composite( 
																				Paragraph,
																				DirectoryItems,
																				ChapterInfo,
																				null ) ); 
				ChapterInfo = ChapterInfo.NextMainChapter;
			}
			
			Log.Log( "GenerateCss" );
			Html.Append( "<style>\r\n" );
			// The html.css file is inlined, followed by the font faces gathered during
			// composition.
			Html.Append( File.ReadTextFile( SpecialPathes.AutoPath( "html.css" ) ) );
			Html.Append( Sequencer.CompositeFontFace( "", false ) );
			Html.Append( "</style>\r\n" );


			// writing tree only, if no navigation is integrated into the page:
			if ( Vars.settings.HtmlSettings.HtmlVariation == HtmlVariation.Compact )
				if ( Vars.settings.Output.TableOfContents )
				{
					Log.Log( "Navigation" );
					Html.Append( Sequencer.CompositeTree( DirectoryItems ) );
				}

			Html.Append( ExportedHtmlPart );


			// produce outcome and write it to file
			outfile = Main.OutputPathFilename( "html", Vars.settings.HtmlSettings.OutputPath, false );
			WriteCompactFile( outfile, Html );

			Log.Log( "CopyFonts" );
			DocumentInfo.FontHandler.CopyFonts( outfile.DrivePath, 
																					false, 
																					Vars.settings.HtmlSettings.SkipStandardFonts );
		}

		/// <summary>
		/// Deletes first so that a leftover larger file cannot keep trailing bytes after the new
		/// content.
		/// </summary>
		private void WriteCompactFile( PathFile PathFilename, Text Text )
		{
			File.Delete( PathFilename.PathFilename );

			BlockWriter Writer = new BlockWriter( PathFilename.PathFilename, 1048576 );
			Writer.OpenMode = OpenModes.Create;
			Writer.OpenWriter();
			Writer.Write( Text );
			Writer.Close();
		}
	}
}
