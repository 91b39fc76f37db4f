/*
 * Exports the document as a compiled HTML Help file. Each chapter is rendered into its own page in
 * a compile folder by ParagraphAsChm, which also fills a nested list of directory entries. Once
 * all pages are written, that tree drives the project file's [FILES], [MAP] and [ALIAS] sections
 * and the toc.hhc contents file, so it must be complete before these files are written. The
 * configured workshop compiler then runs in the compile folder, and the resulting mainfile.chm is
 * copied to the output path. The static strings hold the fixed fragments of the hhp and hhc
 * formats.
 */
using System;
using System.Collections.Generic;

using System.Threading;
using Ionic.Zip;

using System.Windows.Forms;

using Documenter.Structure;
using lannevik.Types;
using Formats = lannevik.Types.Formats;

using lannevik.IO;
using lannevik.IO.Block;
using lannevik.Edit;
using lannevik.StringExtensions;
using lannevik.Sys;
using lannevik.Dialog;


namespace Documenter
{
  partial class Export
  {
		/// <summary>
		/// The project options; compatibility and language stay fixed whatever the document
		/// language.
		/// </summary>
		private static readonly string hhp_base =
			"[OPTIONS]\r\n" +
			"Compatibility=1.1 or later\r\n" +
			"Display compile progress=Yes\r\n" +
			"Language=0x407 Deutsch (Deutschland)\r\n" +
			"Contents file=toc.hhc\r\n";

		/// <summary>
		/// Section headers begin with blank lines so that each section starts after the last line
		/// of the one before it.
		/// </summary>
		private static readonly string hhp_files = "\n\n[FILES]\n";

		private static readonly string hhp_alias = "\n\n[ALIAS]\n";

		private static readonly string hhp_map = "\n\n[MAP]\n";

		/// <summary>
		/// This section is written last with nothing after it, so it stays empty in the project
		/// file.
		/// </summary>
		private static readonly string hhp_infotypes = "\n[INFOTYPES]\n";

		/// <summary>
		/// Head of the sitemap file; CompositeDirectory writes the nested lists between this text
		/// and hhc_close.
		/// </summary>
		private static readonly string hhc_open =
			"<!DOCTYPE HTML PUBLIC \"-//IETF//DTD HTML//EN\">\r\n" +
			"<HTML>\r\n" +
			"<HEAD>\r\n" +
			"<meta name=\"GENERATOR\" content=\"Microsoft&reg; HTML Help Workshop 4.1\">\r\n" +
			"<!-- Sitemap 1.0 -->\r\n" +
			"</HEAD><BODY>\r\n" +
			"<OBJECT type=\"text/site properties\">\r\n" +
			"<param name=\"ImageType\" value=\"Folder\">\r\n" +
			"</OBJECT>\r\n";

		private static readonly string hhc_close = "</BODY></HTML>\r\n";

		private static readonly string hhc_base_open = "<UL>\r\n";
		private static readonly string hhc_base_close = "</UL>\r\n";

		/// <summary>
		/// Entry template in which the words Titel and Filename are placeholders; the LI is left
		/// open so that child lists nest inside it until hhc_mask_close.
		/// </summary>
		private static readonly string hhc_mask_open =
			"<LI> <OBJECT type=\"text/sitemap\">\r\n" +
			"\t<param name=\"Name\" value=\"Titel\">\r\n" +
			"\t<param name=\"Local\" value=\"Filename\">\r\n" +
			"\t</OBJECT>\r\n";
		private static readonly string hhc_mask_close = "</LI>\r\n";


		/// <summary>
		/// Writes the HTML Help project (pages, hhp, hhc), compiles it with the configured workshop
		/// compiler and copies the chm to the output.
		/// </summary>
		public void AsChm( List<ContentNode> Paragraphs, DocumentInfo DocumentInfo, Logging Log )
		{
			Log.TextPrefix = "CHM: ";
			Log.Log( "StartExportChm" );
			// A running viewer is closed so that it releases the chm file, and is reopened after
			// the copy.
			bool to_register = Processes.IsProcessRunning( "hh" );
			if ( to_register )
			{
				Processes.KillProcess( "hh", false );
			}

			Log.Log( "CleanUp" );
			// Every intermediate file, and the compiled mainfile.chm, lives in the DrivePath of
			// this compile-folder name.
			PathFile OutProtoFile = Main.OutputPathFilename( "chm", 
																												Vars.settings.ChmSettings. 
																													CompilePath, true );
			Directory.CreateFullPath( OutProtoFile.DrivePath );

			// Generated types from earlier runs are removed before anything new is written.
			File.DeleteFiles( OutProtoFile.DrivePath, "*.png" );
			File.DeleteFiles( OutProtoFile.DrivePath, "*.html" );
			File.DeleteFiles( OutProtoFile.DrivePath, "*.ttf" );
			File.DeleteFiles( OutProtoFile.DrivePath, "*.toc" );
			File.DeleteFiles( OutProtoFile.DrivePath, "*.hhp" );
			File.DeleteFiles( OutProtoFile.DrivePath, "*.css" );

			Log.Log( "ImportSequences" );

			// Selects the CHM sequences and the CHM font and image scaling; this must happen
			// before any page is composed.
			DocumentInfo.Reset( "CHM", 
													Vars.settings.ChmSettings.FontScaling, 
													Vars.settings.ChmSettings.ImageScaling, 
													"TransscriptHTML" );

			// DirectoryItems becomes the chapter tree filled during composition, and ImageNames
			// gathers the image files that are listed in [FILES].
			List<DirectoryEntry> DirectoryItems = new List<DirectoryEntry>();
			List<string> ImageNames = new List<string>();
			List<int> HeaderNumbers = new List<int>( ); HeaderNumbers.Add( 1 );

			// A fresh intermediate sequencer is created for every export run.
			intermediate = new Formats.Intermediate.Sequencer( );
			
			( ContentNode root, ChapterInfo firstChapter ) = Formats.Prepare.
																					PrepareRootDocument( OutProtoFile, Paragraphs, DocumentInfo, Log );
			ChapterInfo ChapterInfo = firstChapter;
			if ( root.SubContentNodes.Count != 0 )
			{
				root.Title = "Praeambel";
				ParagraphAsChm( DocumentInfo, root,
													DirectoryItems, 0, ChapterInfo, ImageNames );
			}


			// The main-chapter path is set after the preamble is written, so chapter pages also
			// land in the compile folder.
			ChapterInfo = ChapterInfo.FirstMainChapter( );
			ChapterInfo.Path = OutProtoFile.DrivePath; 
			// ChapterInfo advances only on chapter paragraphs, keeping the chapter chain in step
			// with them.
			foreach( ContentNode Paragraph in Paragraphs )
			{
				if ( Paragraph.ContentType != ContentType.Chapter )
					continue;

				Log.Log( "Chapter", ( Paragraph as lannevik.Edit.Paragraph ).Snippets[ 0 ].Value );
				ParagraphAsChm( DocumentInfo, Paragraph,
													DirectoryItems, 0, ChapterInfo, ImageNames );
				ChapterInfo = ChapterInfo.NextMainChapter;
			}
			

			// This writer is used here only to build the font-face CSS.
			Formats.HTML.Sequencer Writer = 
				new Formats.HTML.Sequencer( DocumentInfo )
				{
					RecursiveChapters = false,
					ExportType = Formats.ExportTypes.CHM,
					MergeImages = false
				};
			

			// ttf-Fonts
			Log.Log( "CopyFonts" );
			// The true flag differs from the HTML exports, and generic.css below also gets the
			// local path.
			DocumentInfo.FontHandler.CopyFonts( OutProtoFile.DrivePath, 
																					true, 
																					Vars.settings.ChmSettings.SkipStandardFonts );

			// chm.css
			File.Copy( SpecialPathes.AutoPath( "chm.css" ), OutProtoFile.DrivePath + "chm.css" );

			// generic.css
			Log.Log( "GenericCss" );
			Text fontface = Writer.CompositeFontFace( OutProtoFile.DrivePath, true );
			BlockWriter BW = new BlockWriter( OutProtoFile.DrivePath + "generic.css", 1048576 );
			BW.OpenMode = OpenModes.Create;
			BW.OpenWriter();
			BW.Write( fontface );
			BW.Close();


			// write *.hhp
			Log.Log( "ProjectFile" );
			BW = new BlockWriter( OutProtoFile.DrivePath + "mainfile.hhp", 1048576 );
			BW.OpenMode = OpenModes.Create;
			BW.OpenWriter();
			BW.Write( hhp_base );
			// The compiled name is fixed, and the copy at the end reads this same mainfile.chm
			// from the compile folder.
			BW.Write( "Compiled file=mainfile.chm\n" );
			BW.Write( "Title=" + Vars.settings.AuthorDocument.DocumentTitle + "\n" );

			BW.Write( hhp_files );
			// Only top-level file names are listed; sub-chapter pages are not added to [FILES].
			foreach( DirectoryEntry DItem in DirectoryItems )
			{
				BW.Write( DItem.filename + "\n" );
			}
			// Image files follow the pages in the [FILES] list.
			foreach( string ImageName in ImageNames )
			{
				BW.Write( ImageName + "\n" );
			}

			// Counter only increments here; the map ids come from HelpTopicId.
			int Counter = 1000;
			BW.Write( hhp_map );
			// WriteMap defines a numeric id for each topic id, and the aliases below then bind
			// each topic id to its page.
			this.WriteMap( BW, DirectoryItems, ref Counter );

			BW.Write( hhp_alias );
			this.WriteAliases( BW, DirectoryItems );

			BW.Write( hhp_infotypes );

			BW.Close();

			Log.Log( "TOC" );
			BW = new BlockWriter( OutProtoFile.DrivePath + "toc.hhc", 1048576 );
			BW.OpenMode = OpenModes.Create;
			// The contents file is written in UTF-16, unlike the project file.
			BW.UsedEncoding = EncodingTypes.UTF16;
			BW.OpenWriter();
			BW.Write( hhc_open );
			// Writes the nested lists for the whole directory tree between the head and the
			// closing tags.
			this.CompositeDirectory( BW, DirectoryItems );
			BW.Write( hhc_close );
			BW.Close();


			Log.Log( "RunHHC" );
			// From here on, log lines are tagged as compiler output.
			Log.TextPrefix = "HHW: ";
			try
			{
				using( System.Diagnostics.Process Process = new System.Diagnostics.Process() )
				{
					Process.StartInfo.FileName = Vars.options.ExePathes.HHW;
					// The separator follows the system, so the compiler also starts under Mono.
					Process.StartInfo.WorkingDirectory = OutProtoFile.DrivePath.Replace( '\\', System.IO.Path.DirectorySeparatorChar );
					// The bare project name resolves because the working directory is the compile
					// folder.
					Process.StartInfo.Arguments = "mainfile.hhp";
					Process.StartInfo.CreateNoWindow = true;
					// Shell execution is off because the output and error streams are redirected.
					Process.StartInfo.UseShellExecute = false;
					Process.StartInfo.RedirectStandardOutput = true;
					Process.OutputDataReceived += Log.CaptureProcessOutputEvent;
					Process.StartInfo.RedirectStandardError = true;
					Process.ErrorDataReceived += Log.CaptureProcessOutputEvent;
					Process.Start();
					// Asynchronous reading has to start after Start; only then are the output
					// events raised into the log.
					Process.BeginOutputReadLine( );
					Process.BeginErrorReadLine( );
					// Output and errors go to the log; the copy below runs even when the compile
					// failed or timed out.
					Process.WaitForExit( 60000 ); // timeout of 60 seconds
				}
			}
			catch( Exception ) {}; // this might fail in Wine

			// The final name comes from the output-path setting rather than the compile path.
			PathFile OutFile = Main.OutputPathFilename( "chm", Vars.settings.ChmSettings.
																													OutputPath, false );
			File.Delete( OutFile.PathFilename );

			File.Copy( OutProtoFile.DrivePath + "mainfile.chm", OutFile.PathFilename );
			// The one-second pause comes before the viewer is restarted.
			Thread.Sleep( 1000 );

			if ( to_register )
			{
				// The viewer is restarted only if it was running when the export began.
				Main.RunCHM();
			}
		}

		/// <summary>
		/// Same scheme as DynamicParagraph, but for the CHM export type and without the tree level
		/// offset.
		/// </summary>
		private void ParagraphAsChm( 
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
			Sequencer.ExportType = Formats.ExportTypes.CHM;
			Sequencer.PathPrefix = ChapterInfo.Path;

			// The file name comes from the topic id and is set before Composite, so the directory
			// entry recorded there points at this page.
			ChapterInfo.Filename = Formats.Prepare.ValidHtmlFilename( Paragraph.TopicId ) + ".html";

			Text Html = Sequencer.Composite( 
																			Paragraph,
																			DirectoryItems,
																			ChapterInfo,
																			ImageNames ); 

			// Composite appended this chapter's entry last; its level becomes the real depth,
			// which is 0 for main chapters and 1, 2 and so on below them.
			if ( ChapterInfo.ChapterType != ChapterTypes.RootChapter )
				DirectoryItems[ DirectoryItems.Count - 1 ].level = Level;

			// chapter
			BlockWriter Writer = new BlockWriter( ChapterInfo.PathFilename, 1048576 );
			Writer.OpenMode = OpenModes.Create;
			Writer.OpenWriter();
			Writer.Write( Html );
			Writer.Close();

			// NextLevel starts the chain of sub-chapter infos, and each sub-chapter takes the next
			// link.
			ChapterInfo NextSubChapter = ChapterInfo.NextLevel;
			foreach( ContentNode subParagraph in Paragraph.SubContentNodes )
			{
				if ( subParagraph.ContentType == ContentType.Chapter )
				{
					// Children go into the SubDirectoryItems of the entry just appended; for
					// example, a chapter with two sub-chapters yields one entry with two nested
					// entries.
					ParagraphAsChm( DocumentInfo, subParagraph,
															DirectoryItems[ DirectoryItems.Count - 1].SubDirectoryItems,
															Level + 1, NextSubChapter, ImageNames );
					NextSubChapter = NextSubChapter.NextSubChapter;
				}
			}
		}

		// writes all the chapter into the HHC file
		private void CompositeDirectory( BlockWriter Writer,
																			List<DirectoryEntry> directory_items )
		{
			// An empty list writes nothing, so leaf entries get no empty UL.
			if ( directory_items.Count == 0 )
				return;

			Writer.Write( hhc_base_open );

			string mask;
			foreach( DirectoryEntry DItem in directory_items )
			{
				mask = hhc_mask_open;
				// Plain text replacement of the mask words, so a title containing "Filename" would
				// be changed by the next replace.
				mask = mask.Replace( "Titel", DItem.title );
				mask = mask.Replace( "Filename", DItem.filename );
				Writer.Write( mask );

				// Children are written before the LI is closed, which nests them inside their
				// parent.
				this.CompositeDirectory( Writer, DItem.SubDirectoryItems );

				Writer.Write( hhc_mask_close );
			}

			Writer.Write( hhc_base_close );
		}

		// writes all the chapter into the HHP file
		private void WriteAliases( BlockWriter Writer,
																	List<DirectoryEntry> directory_items )
		{
			foreach( DirectoryEntry DItem in directory_items )
			{
				// Entries without a topic id get no alias, but their children are still visited.
				if ( lannevik.StringExtensions.Edit.IsNotEmpty( DItem.topicid ) )
				{
					Writer.Write( DItem.topicid + "=" + DItem.filename + "\n" );
				}

				this.WriteAliases( Writer, DItem.SubDirectoryItems );
			}
		}

		private void WriteMap( BlockWriter Writer,
																	List<DirectoryEntry> directory_items,
																	ref int Counter )
		{
			string HelpId;

			foreach( DirectoryEntry DItem in directory_items )
			{
				if ( lannevik.StringExtensions.Edit.IsNotEmpty( DItem.topicid ) )
				{
					// HelpTopicId turns the topic id into the numeric value written into the
					// #define.
					HelpId = Interaction.HelpTopicId( DItem.topicid );
					Writer.Write( "#define " + DItem.topicid + " " + HelpId + "\n" );
				}

				// Counter rises once per entry at every depth, but its value is never written.
				Counter++;
				this.WriteMap( Writer, DItem.SubDirectoryItems, ref Counter );
			}
		}
	}
}
