/*
 * Writes the dynamic HTML export into one output folder. Earlier generated files are cleared
 * first, then every chapter node becomes its own HTML page. The collected DirectoryEntry tree is
 * turned into the navigation page, written alongside generic.css, the fonts, title.html and
 * titlepage.html. AsDynamic drives the run and calls DynamicParagraph for the root preamble and
 * for each top-level chapter, and DynamicParagraph recurses into sub chapters. All calls share the
 * DirectoryItems tree, which each page composition extends and the navigation writer reads at the
 * end, and the ImageNames list handed to every composition.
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
		public void AsDynamic( List<ContentNode> Paragraphs, DocumentInfo DocumentInfo, Logging Log )
		{
			Log.TextPrefix = "Dynamic HTMl: ";

			Log.Log( "StartExport", "Dynamic" );
			Log.TextPrefix = "Dynamic HTML: ";

			Log.Log( "CleanUp" );
			PathFile outfile = Main.OutputPathFilename( "", Vars.settings.DynamicSettings.OutputPath, false );
			Directory.CreateFullPath( outfile.DrivePath );

			// Only files with these five extensions are removed; anything else already in the
			// output folder stays.
			File.DeleteFiles( outfile.DrivePath, "*.png" );
			File.DeleteFiles( outfile.DrivePath, "*.html" );
			File.DeleteFiles( outfile.DrivePath, "*.css" );
			File.DeleteFiles( outfile.DrivePath, "*.ttf" );
			File.DeleteFiles( outfile.DrivePath, "*.woff" );

			Log.Log( "ImportSequences" );

			DocumentInfo.Reset( "DYNAMIC", 
													Vars.settings.DynamicSettings.FontScaling, 
													Vars.settings.DynamicSettings.ImageScaling, 
													"TransscriptHTML" );

			List<DirectoryEntry> DirectoryItems = new List<DirectoryEntry>( );
			List<string> ImageNames = new List<string>( );
			List<int> HeaderNumbers = new List<int>( ); HeaderNumbers.Add( 1 );

			intermediate = new Formats.Intermediate.Sequencer( );

			// writing css
			File.Copy( SpecialPathes.AutoPath( "dynamic.css" ), outfile.DrivePath + "dynamic.css" );

			( ContentNode root, ChapterInfo firstChapter ) = Formats.Prepare.
																					PrepareRootDocument( outfile, Paragraphs, DocumentInfo, Log );
			ChapterInfo ChapterInfo = firstChapter;
			// The root node gets a page of its own only when it holds sub nodes; it is titled
			// Praeambel and written at level 0, before any chapter.
			if ( root.SubContentNodes.Count != 0 )
			{
				root.Title = "Praeambel";
				DynamicParagraph( DocumentInfo, root,
													DirectoryItems, 0, ChapterInfo, ImageNames );
			}


			// Top-level chapters are paired with ChapterInfo entries by position: each chapter
			// node uses the current entry and then advances to NextMainChapter, while non-chapter
			// nodes are skipped without advancing.
			ChapterInfo = ChapterInfo.FirstMainChapter( );
			ChapterInfo.Path = outfile.DrivePath; 
			foreach( ContentNode Paragraph in Paragraphs )
			{
				if ( Paragraph.ContentType != ContentType.Chapter )
					continue;

				// The cast assumes every chapter node is a Paragraph with at least one snippet;
				// the first snippet's value only serves as the log label.
				Log.Log( "Chapter", ( Paragraph as lannevik.Edit.Paragraph ).Snippets[ 0 ].Value );
				// Top-level chapters enter at level 1, so their sub chapters become level 2, 3 and
				// so on.
				DynamicParagraph( DocumentInfo, Paragraph,
													DirectoryItems, 1, ChapterInfo, ImageNames );
				ChapterInfo = ChapterInfo.NextMainChapter;
			}


			Formats.HTML.Sequencer Writer = 
				new Formats.HTML.Sequencer( DocumentInfo )
				{
					RecursiveChapters = false,
					MergeImages = false,
					ExportType = Formats.ExportTypes.Dynamic,
					PathPrefix = outfile.DrivePath
				};

			// ttf-Fonts
			Log.Log( "CopyFonts" );
			DocumentInfo.FontHandler.CopyFonts( outfile.DrivePath, 
																					false, 
																					Vars.settings.DynamicSettings.SkipStandardFonts ); 

			// generic.css
			Log.Log( "GenericCss" );
			Text fontface = Writer.CompositeFontFace( Vars.settings.DynamicSettings.PathPrefix, false );
			BlockWriter CssWriter = new BlockWriter( outfile.DrivePath + "generic.css", 1048576 );
			CssWriter.OpenMode = OpenModes.Create;
			CssWriter.OpenWriter();
			CssWriter.Write( fontface );
			CssWriter.Close();


			// tree.html
			Log.Log( "Navigation" );
			// CompositeTree reads the DirectoryItems tree that the page compositions built up, so
			// it has to run after every page is written.
			string Tree = Writer.CompositeTree( DirectoryItems );
			BlockWriter NavWriter = new BlockWriter( ChapterInfo.Path + "index_tree.html", 1048576 );
			NavWriter.OpenMode = OpenModes.Create;
			NavWriter.OpenWriter();
			NavWriter.Write( Tree );
			NavWriter.Close();

			// title.html
			Log.Log( "Title" );
			// fontface is reused for the title markup; its font-face text is already in
			// generic.css, so overwriting it loses nothing.
			fontface = Writer.CompositeTitle();
			BlockWriter TitleWriter = new BlockWriter( ChapterInfo.Path + "title.html", 1048576 );
			TitleWriter.OpenMode = OpenModes.Create;
			TitleWriter.OpenWriter();
			TitleWriter.Write( fontface );
			TitleWriter.Close();
			
			// titlepage.html
			Log.Log( "TitlePage" );
			fontface = Writer.CompositeTitlePage();
			BlockWriter TitlePageWriter = new BlockWriter( ChapterInfo.Path + "titlepage.html", 1048576 );
			TitlePageWriter.OpenMode = OpenModes.Create;
			TitlePageWriter.OpenWriter();
			TitlePageWriter.Write( fontface );
			TitlePageWriter.Close();
		}

		/// <summary>
		/// Writes one node as a single HTML page and then recurses into its chapter-typed sub
		/// nodes, each of which gets its own file named from its TopicId; other sub nodes are not
		/// visited here.
		/// </summary>
		private void DynamicParagraph( 
																DocumentInfo DocumentInfo,
																ContentNode Paragraph,
																List<DirectoryEntry> DirectoryItems,
																int Level,
																ChapterInfo ChapterInfo,
																List<string> ImageNames )
		{
			Formats.HTML.Sequencer Sequencer;

			Sequencer = new Formats.HTML.Sequencer( DocumentInfo );
			Sequencer.RecursiveChapters = false;
			Sequencer.MergeImages = false;
			Sequencer.ExportType = Formats.ExportTypes.Dynamic;
			Sequencer.PathPrefix = ChapterInfo.Path;

			// The page is named after the node's TopicId, passed through ValidHtmlFilename, with
			// .html appended.
			ChapterInfo.Filename = Formats.Prepare.ValidHtmlFilename( Paragraph.TopicId ) + ".html";

			Text Html = Sequencer.Composite( 
																			Paragraph,
																			DirectoryItems,
																			ChapterInfo,
																			ImageNames ); 
			// The last item of DirectoryItems is taken to be this node's entry; its level is
			// overwritten with Level, except for the root chapter, whose entry keeps its level.
			if ( ChapterInfo.ChapterType != ChapterTypes.RootChapter )
				DirectoryItems[ DirectoryItems.Count - 1 ].level = Level;

			BlockWriter Writer = new BlockWriter( ChapterInfo.PathFilename, 1048576 );
			Writer.OpenMode = OpenModes.Create;
			Writer.OpenWriter();
			Writer.Write( Html );
			Writer.Close();

			// NextLevel gives the ChapterInfo for the first sub chapter, and NextSubChapter
			// advances after each chapter-typed sub node, keeping entries and sub chapters paired
			// by position. Their directory entries go into this node's SubDirectoryItems, which
			// nests the navigation tree.
			ChapterInfo NextSubChapter = ChapterInfo.NextLevel;
			foreach( ContentNode subParagraph in Paragraph.SubContentNodes )
			{
				if ( subParagraph.ContentType == ContentType.Chapter )
				{
					DynamicParagraph( DocumentInfo, subParagraph,
															DirectoryItems[ DirectoryItems.Count - 1].SubDirectoryItems,
															Level + 1, NextSubChapter, ImageNames );
					NextSubChapter = NextSubChapter.NextSubChapter;
				}
			}
		}
	}
}
