/*
 * Writes the multi-file HTML export. Earlier generated files are removed from the output folder,
 * the preamble and each top-level chapter are written as their own pages, and then the navigation
 * tree, a start page, fonts and style sheets are added. AsHtml drives the run, and HtmlParagraph
 * writes one page per call. The DirectoryItems list handed to every page composition is read
 * afterwards for both index_tree.html and index.html, so those two are written only after all
 * pages.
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
using lannevik.Sys;
using lannevik.Dialog;


namespace Documenter
{
	partial class Export
	{
		public void AsHtml( List<ContentNode> Paragraphs, DocumentInfo DocumentInfo, Logging Log )
		{
			Log.TextPrefix = "HTML: ";

			Log.Log( "StartExport", "HTML" );

			Log.Log( "CleanUp" );
			PathFile outfile = Main.OutputPathFilename( "html", Vars.settings.HtmlSettings.OutputPath, false );
			Directory.CreateFullPath( outfile.DrivePath );

			// Only png, html, css and ttf files are cleared; other files in the folder stay.
			File.DeleteFiles( outfile.DrivePath, "*.png" );
			File.DeleteFiles( outfile.DrivePath, "*.html" );
			File.DeleteFiles( outfile.DrivePath, "*.css" );
			File.DeleteFiles( outfile.DrivePath, "*.ttf" );

			Log.Log( "ImportSequences" );

			Formats.HTML.Sequencer Sequencer;
			string NavTree;

			Sequencer = new Formats.HTML.Sequencer( DocumentInfo );
			DocumentInfo.Reset( "HTML", 
													Vars.settings.HtmlSettings.FontScaling, 
													Vars.settings.HtmlSettings.ImageScaling,
													"TransscriptHTML" );

			List<DirectoryEntry> DirectoryItems = new List<DirectoryEntry>();
			List<int> HeaderNumbers = new List<int>( ); HeaderNumbers.Add( 1 );

			intermediate = new Formats.Intermediate.Sequencer( );

			( ContentNode root, ChapterInfo firstChapter ) = Formats.Prepare.
																					PrepareRootDocument( outfile, Paragraphs, DocumentInfo, Log );
			ChapterInfo ChapterInfo = firstChapter;
			if ( root.SubContentNodes.Count != 0 )
			{
				root.Title = "Praeambel";
				HtmlParagraph( DocumentInfo, root,
													DirectoryItems, 0, ChapterInfo, nav_points );
			}


			// Each chapter node in Paragraphs uses the current ChapterInfo and then advances to
			// NextMainChapter; non-chapter nodes are skipped and do not advance it.
			ChapterInfo = ChapterInfo.FirstMainChapter( );
			ChapterInfo.Path = outfile.DrivePath; 
			foreach( ContentNode Paragraph in Paragraphs )
			{
				if ( Paragraph.ContentType != ContentType.Chapter )
					continue;

				Log.Log( "Chapter", ( Paragraph as lannevik.Edit.Paragraph ).Snippets[ 0 ].Value );
				HtmlParagraph( DocumentInfo, Paragraph,
													DirectoryItems, 0, ChapterInfo, nav_points );
				ChapterInfo = ChapterInfo.NextMainChapter;
			}


			Log.Log( "Navigation" );
			// The tree page and the start page are both composed from the same DirectoryItems
			// list, one as navigation tree and one as directory.
			NavTree = Sequencer.CompositeTree( DirectoryItems );
			BlockWriter Writer = new BlockWriter( outfile.DrivePath + "index_tree.html", 1048576 );
			Writer.OpenMode = OpenModes.Create;
			Writer.OpenWriter();
			Writer.Write( NavTree );
			Writer.Close();

			Log.Log( "StartPage" );
			NavTree = Sequencer.CompositeDirectory( DirectoryItems );
			Writer = new BlockWriter( outfile.DrivePath + "index.html", 1048576 );
			Writer.OpenMode = OpenModes.Create;
			Writer.OpenWriter();
			Writer.Write( NavTree );
			Writer.Close();

			Log.Log( "CopyFonts" );
			DocumentInfo.FontHandler.CopyFonts( outfile.DrivePath, 
																					false, 
																					Vars.settings.HtmlSettings.SkipStandardFonts ); 

			// The three fixed style sheets are copied from the program's auto path; generic.css
			// with the font-face rules is generated next, with an empty path prefix.
			File.Copy( SpecialPathes.AutoPath( "layout.css" ), outfile.DrivePath + "layout.css" );
			File.Copy( SpecialPathes.AutoPath( "html.css" ), outfile.DrivePath + "html.css" );
			File.Copy( SpecialPathes.AutoPath( "documenter.css" ), outfile.DrivePath + "documenter.css" );

			Log.Log( "GenericCss" );
			Text FontFace = Sequencer.CompositeFontFace( "", false );
			Writer = new BlockWriter( outfile.DrivePath + "generic.css", 1048576 );
			Writer.OpenMode = OpenModes.Create;
			Writer.OpenWriter();
			Writer.Write( FontFace );
			Writer.Close();
		}

		/// <summary>
		/// Writes one node as a single page named from its TopicId. No image list is passed and no
		/// sub chapters are visited here, so the page holds exactly what one Composite call
		/// produces for this node.
		/// </summary>
		private void HtmlParagraph( 
																DocumentInfo DocumentInfo,
																ContentNode Paragraph,
																List<DirectoryEntry> DirectoryItems,
																int Level,
																ChapterInfo ChapterInfo,
																List<NavPoint> NavPoints )
		{
			Formats.HTML.Sequencer Sequencer;

			Sequencer = new Formats.HTML.Sequencer( DocumentInfo );

			ChapterInfo.Filename = Formats.Prepare.ValidHtmlFilename( Paragraph.TopicId ) + ".html";

			Text html = Sequencer.Composite( 
																			Paragraph,
																			DirectoryItems,
																			ChapterInfo,
																			null ); 
			BlockWriter Writer = new BlockWriter( ChapterInfo.PathFilename, 1048576 );
			Writer.OpenMode = OpenModes.Create;
			Writer.OpenWriter();
			Writer.Write( html );
			Writer.Close();
		}
	}
}
