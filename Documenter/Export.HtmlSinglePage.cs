/*
 * Builds the whole HTML export as one file. Page content is first collected in ExportedHtmlPart:
 * the top line, then all non-chapter nodes with a root ChapterInfo, then each top-level chapter.
 * The final text is assembled afterwards as header, inline styles, an optional navigation tree,
 * the collected content and the closing sequence. The tree can only be composed once the chapter
 * compositions have filled DirectoryItems, yet it must come before the content.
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
		public void AsHtmlSinglePage( List<ContentNode> Paragraphs, DocumentInfo DocumentInfo, Logging Log )
		{
			Log.TextPrefix = "SP HTML: ";

			Log.Log( "StartExport", "HTML" );

			Log.Log( "CleanUp" );
			PathFile outfile = Main.OutputPathFilename( "html", Vars.settings.HtmlSettings.OutputPath, false );
			Directory.CreateFullPath( outfile.DrivePath );

			// Only font files are cleared beforehand; the fonts are copied back at the end.
			File.DeleteFiles( outfile.DrivePath, "*.ttf" );

			Log.Log( "ImportSequences" );

			Formats.HTML.Sequencer Sequencer;

			DocumentInfo.Reset( "HTML", 
													Vars.settings.HtmlSettings.FontScaling, 
													Vars.settings.HtmlSettings.ImageScaling,
													"TransscriptHTML" );

			List<DirectoryEntry> DirectoryItems = new List<DirectoryEntry>();
			List<int> HeaderNumbers = new List<int>( );

			Text ExportedHtmlPart = new Text();

			intermediate = new Formats.Intermediate.Sequencer( );

			Sequencer = new Formats.HTML.Sequencer( DocumentInfo );
			Sequencer.RecursiveChapters = true;
			Sequencer.MergeImages = true;
			Sequencer.ExportType = Formats.ExportTypes.HTML;
			Sequencer.Variation = HtmlVariation.SinglePage;

			Text Html = new Text( );

			ExportedHtmlPart.Append( Sequencer.CompositeTopLine( ) );
			
			ChapterInfo ChapterInfo = new ChapterInfo( ChapterTypes.RootChapter, null, 0 );
			ChapterInfo.Path = outfile.DrivePath; 
			// Non-chapter nodes are composed first, so they appear before every chapter in the
			// file, whatever their position in Paragraphs.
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


			ChapterInfo = ChapterInfo.FirstMainChapter( );
			ChapterInfo.Path = outfile.DrivePath; 
			foreach( ContentNode Paragraph in Paragraphs )
			{
				if ( Paragraph.ContentType != ContentType.Chapter )
					continue;

				Log.Log( "Kapitel " + ( Paragraph as lannevik.Edit.Paragraph ).Snippets[ 0 ].Value );
				ExportedHtmlPart.Append( Sequencer.Composite( 
																				Paragraph,
																				DirectoryItems,
																				ChapterInfo,
																				null ) ); 
				ChapterInfo = ChapterInfo.NextMainChapter;
			}


			Html.Append( Sequencer.CompositeHeader() ); 
			
			// HTML-Styles
			Log.Log( "Generiere CSS" );
			Html.Append( "<style>\r\n" );
			Html.Append( File.ReadTextFile( SpecialPathes.AutoPath( "html.css" ) ) );
			Html.Append( Sequencer.CompositeFontFace( "", false ) );
			Html.Append( "</style>\r\n" );

			// The tree is included only when the table-of-contents option is set; DirectoryItems
			// is filled either way.
			if ( Vars.settings.Output.TableOfContents )
			{
				Log.Log( "Navigations-Baum" );
				Html.Append( Sequencer.CompositeTree( DirectoryItems ) );
			}

			// include the proper content at last !
			Html.Append( ExportedHtmlPart );
			
      Html.Append( DocumentInfo.Sequences[ "Close" ] );


			// produce outcome and write it to file
			outfile = Main.OutputPathFilename( "html", Vars.settings.HtmlSettings.OutputPath, false );
			// WriteCompactFile writes the assembled text to the html output file, and the fonts
			// are copied into the same folder afterwards.
			WriteCompactFile( outfile, Html );

			Log.Log( "Kopiere Zeichsätze" );
			DocumentInfo.FontHandler.CopyFonts( outfile.DrivePath, 
																					false, 
																					Vars.settings.HtmlSettings.SkipStandardFonts );
		}
	}
}
