/*
 * Builds an EPUB package in a compile folder. Chapter files, style sheets and fonts go into
 * OEBPS/content, while toc.ncx and content.opf are filled from templates in
 * DocumentInfo.Sequences. Then mimetype, OEBPS and META-INF are zipped into the .epub, which is
 * copied to the output path. AsEpub runs these steps in order: the chapter pass fills
 * DirectoryItems and ImageNames, and the NavPoint tree and the manifest are built from those.
 * CompositeNavPoints writes the NavPoint tree as nested navPoint entries, and
 * WriteChapterToContentOpf and WriteSpineToContentOpf walk the same tree for manifest and spine,
 * using opf_filenames so each file is listed once.
 */
using System;
using System.Collections.Generic;

using System.Threading;
using Ionic.Zip;

using System.Windows.Forms;

using Documenter.Structure;
using lannevik.Types;
using static lannevik.Types.Date;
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
		/// <summary>
		/// Filenames already listed in the current manifest or spine pass; it is cleared before
		/// each pass, so a file that appears under several NavPoints is listed only once.
		/// </summary>
		private List<string> opf_filenames = new List<string>(  );
		public void AsEpub( List<ContentNode> Paragraphs, DocumentInfo DocumentInfo, Logging Log )
		{
			Log.TextPrefix = "EPUB: ";
			Log.Log( "StartExportEpub" );
			// If either reader process is running, both names are ended before the export and
			// Main.RunADE is called at the very end; when neither runs, nothing is started
			// afterwards.
			bool digital_editions = Processes.IsProcessRunning( "DigitalEditions" ) ||
															Processes.IsProcessRunning( "calibre-parallel" );
			if ( digital_editions )
			{
				Processes.KillProcess( "DigitalEditions", false );
				Processes.KillProcess( "calibre-parallel", false );
			}

			Log.Log( "CleanUp" );
			// epubfile points into the compile folder, where the package tree is assembled and the
			// .epub itself is created; the finished file is copied to a separate output path at
			// the end.
			PathFile epubfile = Main.OutputPathFilename( "epub", Vars.settings.EpubSettings.CompilePath, true );
			Directory.CreateFullPath( epubfile.DrivePath );

			PathFile OebpPath = new PathFile( epubfile.DrivePath + "OEBPS", DirectoryItemTypes.Directory );
			Directory.CreateFullPath( OebpPath.DrivePath );
			PathFile ContentPath = new PathFile( OebpPath.DrivePath + "content", DirectoryItemTypes.Directory );
			Directory.CreateFullPath( ContentPath.DrivePath );
			PathFile MetaPath = new PathFile( epubfile.DrivePath + "META-INF", DirectoryItemTypes.Directory );
			Directory.CreateFullPath( MetaPath.DrivePath );

			// All files in the three folders are deleted, so the archive holds nothing from a
			// previous run.
			File.DeleteFiles( OebpPath.DrivePath, "*.*" );
			File.DeleteFiles( MetaPath.DrivePath, "*.*" );
			File.DeleteFiles( ContentPath.DrivePath, "*.*" );

			Log.Log( "ImportSequences" );

			Formats.Epub.Sequencer Sequencer;

			DocumentInfo.Reset( "EPUB", 
													Vars.settings.EpubSettings.FontScaling, 
													Vars.settings.EpubSettings.ImageScaling, 
													"TransscriptHTML" );

			// header-file "mimetype"
			BlockWriter Writer = new BlockWriter( epubfile.DrivePath + "mimetype", 1048576 );
			// The mimetype file uses the 8-bit encoding setting, as do toc.ncx, content.opf and
			// container.xml; generic.css keeps the writer's default.
			Writer.UsedEncoding = EncodingTypes._8bit;
			Writer.OpenMode = OpenModes.Create;
			Writer.OpenWriter();
			Writer.Write( "application/epub+zip" );
			Writer.Close();

			Sequencer = new Formats.Epub.Sequencer( DocumentInfo );
			// RecursiveChapters is true here, and every chapter, the preamble included, is handed
			// over at level 0.
			Sequencer.RecursiveChapters = true;
			Sequencer.MergeImages = false;
			Sequencer.DynamicPage = false;
			Sequencer.PathPrefix = ContentPath.DrivePath;

			List<DirectoryEntry> DirectoryItems = new List<DirectoryEntry>();
			List<string> ImageNames = new List<string>();
			List<int> HeaderNumbers = new List<int>( ); HeaderNumbers.Add( 1 );

			intermediate = new Formats.Intermediate.Sequencer( );
			nav_points = new List<NavPoint>();
			
			ContentNode root = new ContentNode( null, ContentType.Document );
			ChapterInfo firstChapter;
			( root, firstChapter ) = Formats.Prepare.
																					PrepareRootDocument( ContentPath, Paragraphs, DocumentInfo, Log );
			ChapterInfo ChapterInfo = firstChapter;
			if ( root.SubContentNodes.Count != 0 )
			{
				root.Title = "Praeambel";
				ParagraphAsEpub( DocumentInfo, root,
													DirectoryItems, 0, ChapterInfo, ImageNames, nav_points );
			}


			ChapterInfo = ChapterInfo.FirstMainChapter( );
			ChapterInfo.Path = ContentPath.DrivePath; 
			foreach( ContentNode Paragraph in Paragraphs )
			{
				if ( Paragraph.ContentType != ContentType.Chapter )
					continue;

				Log.Log( "Chapter", ( Paragraph as lannevik.Edit.Paragraph ).Snippets[ 0 ].Value );
				ParagraphAsEpub( DocumentInfo, Paragraph,
													DirectoryItems, 0, ChapterInfo, ImageNames, nav_points );
				ChapterInfo = ChapterInfo.NextMainChapter;
			}

			// The nav_points list filled during the chapter pass is emptied and passed to
			// CreateNavPoints together with the finished DirectoryItems; the toc, manifest and
			// spine below all walk that list.
			nav_points.Clear();
			this.CreateNavPoints( nav_points, DirectoryItems );

			File.Copy( SpecialPathes.AutoPath( "epub.css" ), ContentPath.DrivePath + "epub.css" );

			Log.Log( "GenericCss" );
			// This call also returns the font file names through Fonts, which feed the manifest
			// font items further down.
			Text fontface = Sequencer.CompositeFontFace( Vars.settings.DynamicSettings.PathPrefix, false,
																									out List<string> Fonts );
			Writer = new BlockWriter( ContentPath.DrivePath + "generic.css", 1048576 );
			Writer.OpenMode = OpenModes.Create;
			Writer.OpenWriter();
			Writer.Write( fontface );
			Writer.Close();

			// toc.ncx
			Log.Log( "TOC" );
			Writer = new BlockWriter( OebpPath.DrivePath + "toc.ncx", 1048576 );
			Writer.OpenMode = OpenModes.Create;
			Writer.UsedEncoding = EncodingTypes._8bit;
			Writer.OpenWriter();

			// From here on fontface is a scratch buffer: each template is appended to an empty
			// buffer, its placeholders are replaced, and the result is written.
			fontface.Clear();
			fontface.Append( DocumentInfo.Sequences[ "TOC_OPEN" ] );

			fontface.Replace( "%UUID%", 
												Vars.settings.AuthorDocument.DocumentUUID );
			fontface.Replace( "%DOCUMENT_TITLE%",
												Vars.settings.AuthorDocument.DocumentTitle );
			Writer.Write( fontface.ToString() );

			fontface.Clear();
			// Play order numbers start at 1 and run through the whole tree in the order
			// CompositeNavPoints visits it.
			int Index = 1;
			CompositeNavPoints( Writer, DocumentInfo, nav_points, ref Index, "" );

			fontface.Append( DocumentInfo.Sequences[ "TOC_CLOSE" ] );
			Writer.Write( fontface.ToString() );
			Writer.Close();

			// content.opf
			Log.Log( "FileDir" );
			Writer = new BlockWriter( OebpPath.DrivePath + "content.opf", 1048576 );
			Writer.OpenMode = OpenModes.Create;
			Writer.UsedEncoding = EncodingTypes._8bit;
			Writer.OpenWriter();

			fontface.Clear();
			fontface.Append( DocumentInfo.Sequences[ "OPF_OPEN" ] );

			// If any replacement or the date formatting throws, the remaining placeholders stay as
			// they are and the text is still written.
			try
			{
			fontface.Replace( "%UUID%", Vars.settings.AuthorDocument.DocumentUUID );
			fontface.Replace( "%BOOKID%", Vars.settings.AuthorDocument.DoucumentIdentifier );
			fontface.Replace( "%LANGUAGE%", Vars.settings.AuthorDocument.DocumentLanguage );
			fontface.Replace( "%AUTHOR%", Vars.settings.AuthorDocument.AuthorName );
			fontface.Replace( "%AUTHOR%", Vars.settings.AuthorDocument.AuthorName );
			fontface.Replace( "%TITLE%", Vars.settings.AuthorDocument.DocumentTitle );
			fontface.Replace( "%DATE%", Vars.settings.AuthorDocument.ReleaseDate.ToString
																														( lannevik.Types.Date.Formats.GermanFull )  );
			}catch( Exception ) {}

			Writer.Write( fontface.ToString() );

			// Manifest entries follow in this order: toc.ncx with id ncx, the two style sheets,
			// the images, the fonts, then the chapter files.
			Writer.Write( DocumentInfo.Sequences[ "MANIFEST_OPEN" ] );
			fontface.Clear();
			fontface.Append( DocumentInfo.Sequences[ "MANIFEST_TOC" ] );
			fontface.Replace( "%ID%", "ncx" );
			fontface.Replace( "%FILENAME%", "toc.ncx" );
			Writer.Write( fontface.ToString() );

			fontface.Clear();
			fontface.Append( DocumentInfo.Sequences[ "MANIFEST_CSS" ] );
			fontface.Replace( "%ID%", "genericCSS" );
			fontface.Replace( "%FILENAME%", "generic.css" );
			Writer.Write( fontface.ToString() );
			
			fontface.Clear();
			fontface.Append( DocumentInfo.Sequences[ "MANIFEST_CSS" ] );
			fontface.Replace( "%ID%", "uMakro" );
			fontface.Replace( "%FILENAME%", "epub.css" );
			Writer.Write( fontface.ToString() );

			Index = 1;
			// Image ids are numbered from 1 in ImageNames order; the third collected image, for
			// example, gets imagePNG3.
			foreach( string filename in ImageNames )
			{
				fontface.Clear();
				fontface.Append( DocumentInfo.Sequences[ "MANIFEST_PNG" ] );
				fontface.Replace( "%ID%", "imagePNG" + Index );
				fontface.Replace( "%FILENAME%", filename );
				Writer.Write( fontface.ToString() );
				Index++;
			}

			Index = 1;
			foreach( string filename in Fonts )
			{
				fontface.Clear();
				// The extension is set to ttf before listing, so every manifest font item names a
				// .ttf file, whatever extension the name carried.
				PathFile pathfilename = new PathFile( filename, DirectoryItemTypes.File );
				pathfilename.Ext = "ttf";
				fontface.Append( DocumentInfo.Sequences[ "MANIFEST_FONT" ] );
				fontface.Replace( "%ID%", "fontTTF" + Index );
				fontface.Replace( "%FILENAME%", pathfilename.FullName );
				Writer.Write( fontface.ToString() );
				Index++;
			}

			
			Index = 1;
			// The duplicate list is cleared here and again before the spine pass, so manifest and
			// spine list the same files in the same depth-first order.
			opf_filenames.Clear();
			WriteChapterToContentOpf( Writer, DocumentInfo, nav_points, ref Index );
			
			Writer.Write( DocumentInfo.Sequences[ "MANIFEST_CLOSE" ] );


			Writer.Write( DocumentInfo.Sequences[ "SPINE_OPEN" ] );
			Index = 1;
			opf_filenames.Clear();
			WriteSpineToContentOpf( Writer, DocumentInfo, nav_points, ref Index );
			Writer.Write( DocumentInfo.Sequences[ "SPINE_CLOSE" ] );

			fontface.Clear();
			fontface.Append( DocumentInfo.Sequences[ "OPF_CLOSE" ] );
			Writer.Write( fontface.ToString() );

			Writer.Close();

			// META_INF/container.xml
			Log.Log( "Meta" );
			string metafile = Sequencer.CompositeMetaInf().ToString();
			Writer = new BlockWriter( MetaPath.DrivePath + "container.xml", 1048576 );
			Writer.UsedEncoding = EncodingTypes._8bit;
			Writer.OpenMode = OpenModes.Create;
			Writer.OpenWriter();
			Writer.Write( metafile );
			Writer.Close();

			Log.Log( "CopyFonts" );
			DocumentInfo.FontHandler.CopyFonts( ContentPath.DrivePath, 
																					false, 
																					Vars.settings.EpubSettings.SkipStandardFonts );

			// create zip file
			Log.Log( "CreateEpub" );

			// The earlier .epub is deleted first, so the archive is built only from the entries
			// added below.
			File.Delete( epubfile.PathFilename );
			ZipFile ZipFile = new ZipFile( epubfile.PathFilename );
			try
			{
				// The mimetype file goes first, uncompressed and without extra field (readers find
				// "mimetypeapplication/epub+zip" at byte 30), then the OEBPS and META-INF folders;
				// errors are ignored and whatever was added is saved.
				ZipEntry MimeEntry = ZipFile.AddFile( epubfile.DrivePath + "mimetype", "" );
				MimeEntry.CompressionMethod = CompressionMethod.None;
				MimeEntry.EmitTimesInWindowsFormatWhenSaving = false;
				ZipFile.AddDirectory( OebpPath.DrivePath, "OEBPS" );
				ZipFile.AddDirectory( MetaPath.DrivePath, "META-INF" );
			}
			catch( Exception ) {}
			ZipFile.Save();

			PathFile ExportFile = Main.OutputPathFilename( "epub", 
																												Vars.settings.EpubSettings.OutputPath, 
																												false );

			// The packaged file replaces any previous export at the output path; the one-second
			// pause comes before the reader is started again.
			File.Delete( ExportFile.PathFilename );

			File.Copy( epubfile.PathFilename, ExportFile.PathFilename );
			Thread.Sleep( 1000 );

			if ( digital_editions )
			{
				Main.RunADE();
			}
		}

		/// <summary>
		/// Writes each NavPoint as a NAV_POINT_OPEN block with id navPoint-N, play order N, a label
		/// of chapter number and label, its file and an id of L plus the upper-cased topic id,
		/// followed by its subs and NAV_POINT_CLOSE. Index advances before the recursion, so
		/// numbering is depth-first: for A with children A1 and A2, followed by B, the play orders
		/// are 1, 2, 3 and 4. A null topicid throws at ToUpper.
		/// </summary>
		private void CompositeNavPoints( 
																		BlockWriter Writer,
																		DocumentInfo DocumentInfo,
																		List<NavPoint> NavPoints,
																		ref int Index,
																		string Prepend )
		{
			Text text = new Text();
			foreach ( NavPoint NavPoint in NavPoints )
			{
				text.Clear();
				text.Append( DocumentInfo.Sequences[ "NAV_POINT_OPEN" ] );

				text.Replace( "%NAVPOINT%", "navPoint-" + Index );
				text.Replace( "%PLAYORDER%", Index.ToString() );
				text.Replace( "%NAVLABEL%", NavPoint.chapter_no + " " + NavPoint.label );
				text.Replace( "%CONTENTFILENAME%", NavPoint.filename );
				text.Replace( "%ID%", "L" + NavPoint.topicid.ToUpper() );

				// The filled template is split at CRLF, and each line is written again with the
				// base indentation and Prepend in front; Prepend grows by four spaces per nesting
				// level.
				foreach( Text line in text.Split( "\r\n", true,
																	Text.TrimMode.All, 0 ) )
				{
						line.Prepend( "        ", Prepend );
						line.Append( "\r\n" );
						Writer.Write( line.ToString() );
				}

				Index++;

				if ( NavPoint.subs.Count != 0 )
				{
				CompositeNavPoints( Writer, DocumentInfo, NavPoint.subs, ref Index, 
																		Prepend + "    " );
				}

				// The closing sequence gets the same indentation as the opening lines and follows
				// all sub entries, so nested navPoints sit inside their parent.
				Writer.Write( "        " + Prepend );

				Writer.Write( DocumentInfo.Sequences[ "NAV_POINT_CLOSE" ] );
			}
		}

		/// <summary>
		/// Adds one MANIFEST_ITEM per distinct filename, with id BODY plus the filename, in
		/// depth-first order. Sub NavPoints are visited only below the first occurrence of a
		/// filename, so a repeated filename skips its whole subtree.
		/// </summary>
		private void WriteChapterToContentOpf( 																	BlockWriter Writer,
																		DocumentInfo DocumentInfo,
																		List<NavPoint> NavPoints,
																		ref int Index )
		{
			Text text = new Text();
			foreach ( NavPoint NavPoint in NavPoints )
      {
        if ( !opf_filenames.Contains( NavPoint.filename ) )
        {
          opf_filenames.Add( NavPoint.filename );
	        text.Clear();
	        text.Append( DocumentInfo.Sequences[ "MANIFEST_ITEM" ] );
	        text.Replace( "%ID%", "BODY" + NavPoint.filename );
	        text.Replace( "%FILENAME%", NavPoint.filename );
	        Writer.Write( text.ToString() );
	        Index++;
					WriteChapterToContentOpf( Writer, DocumentInfo, NavPoint.subs, ref Index );
				}
			}
		}

		/// <summary>
		/// Writes SPINE_ITEM entries with the same BODY ids and the same depth-first,
		/// first-occurrence rule as the manifest, so each spine entry matches a manifest item and
		/// reading order follows the tree.
		/// </summary>
		private void WriteSpineToContentOpf( 																	BlockWriter Writer,
																		DocumentInfo DocumentInfo,
																		List<NavPoint> NavPoints,
																		ref int Index )
		{
			Text text = new Text();
			foreach ( NavPoint NavPoint in NavPoints )
      {
        if ( !opf_filenames.Contains( NavPoint.filename ) )
        {
          opf_filenames.Add( NavPoint.filename );
	        text.Clear();
	        text.Append( DocumentInfo.Sequences[ "SPINE_ITEM" ] );
	        text.Replace( "%ID%", "BODY" + NavPoint.filename );
	        Writer.Write( text.ToString() );
	        Index++;
					WriteSpineToContentOpf( Writer, DocumentInfo, NavPoint.subs, ref Index );
				}
			}
		}

		/// <summary>
		/// One entry of the navigation tree, holding label, chapter number, target file and topic
		/// id, with its children in subs; subs starts empty, so a leaf needs no further setup.
		/// </summary>
		public class NavPoint
		{
			public NavPoint( string Label, string Filename, string TopicId, string 
																						ChapterNo )
			{
				this.label = Label;
				this.filename = Filename;
				this.topicid = TopicId;
				this.chapter_no = ChapterNo;
			}

			public string filename;
			public string chapter_no;
			public string label = "";
			public string topicid = "";
			public List<NavPoint> subs = new List<NavPoint>();
		}
	}
}
