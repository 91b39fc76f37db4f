/*
 * Produces the TeX export and, optionally, a PDF. Each chapter is written to its own .tex file in
 * a compile folder, and then a font declaration file, a main file built from the collected
 * DirectoryItems and a copied macro file are added. The TeX compiler is run in that folder, and
 * mainfile.pdf is copied to the output path. AsTex drives these steps, and TexParagraph writes one
 * chapter file, named through ValidTexFilename.
 */
using System;
using System.Collections.Generic;

using System.Threading;

using System.Windows.Forms;

using Documenter.Structure;
using lannevik.Types;
using Formats = lannevik.Types.Formats;

using lannevik.IO;
using lannevik.IO.Block;
using lannevik.Edit;
using lannevik.Dialog;


namespace Documenter
{
  partial class Export
  {
		public void AsTex( List<ContentNode> Paragraphs, DocumentInfo DocumentInfo, Logging Log, 
																											bool RunTwice )
		{
			Log.TextPrefix = "TeX: ";
			Log.Log( "StartExportTex" );

			Log.Log( "CleanUp" );
			PathFile OutProtoFile = Main.OutputPathFilename( "tex", 
																												Vars.settings.TexSettings.CompilePath, true );
			Directory.CreateFullPath( OutProtoFile.DrivePath );

			// Old images, TeX sources and PDFs are cleared from the compile folder, so no file
			// from a previous run is left among the new ones.
			File.DeleteFiles( OutProtoFile.DrivePath, "*.png" );
			File.DeleteFiles( OutProtoFile.DrivePath, "*.tex" );
			File.DeleteFiles( OutProtoFile.DrivePath, "*.pdf" );

			Log.Log( "ImportSequences" );

			DocumentInfo.Reset( "TeX", 
													Vars.settings.TexSettings.FontScaling, 
													Vars.settings.TexSettings.ImageScaling, 
													"TransscriptTeX" );

			List<DirectoryEntry> DirectoryItems = new List<DirectoryEntry>();
			List<string> ImageNames = new List<string>();
			List<int> HeaderNumbers = new List<int>( ); HeaderNumbers.Add( 1 );

			intermediate = new Formats.Intermediate.Sequencer();

			( ContentNode root, ChapterInfo firstChapter ) = Formats.Prepare.
																					PrepareRootDocument( OutProtoFile, Paragraphs, DocumentInfo, Log );
			ChapterInfo ChapterInfo = firstChapter;
			if ( root.SubContentNodes.Count != 0 )
			{
				root.Title = "Praeambel";
				TexParagraph( DocumentInfo, root,
													DirectoryItems, 0, ChapterInfo, ImageNames );
			}

			ChapterInfo = ChapterInfo.FirstMainChapter( );
			ChapterInfo.Path = OutProtoFile.DrivePath; 
			foreach( ContentNode Paragraph in Paragraphs )
			{
				if ( Paragraph.ContentType != ContentType.Chapter )
					continue;

				Log.Log( "Chapter", ( Paragraph as lannevik.Edit.Paragraph ).Snippets[ 0 ].Value );
				// Every top-level chapter, the preamble included, is written at level 0; sub
				// chapters get no separate call here.
				TexParagraph( DocumentInfo, Paragraph,
													DirectoryItems, 0, ChapterInfo, ImageNames );
				ChapterInfo = ChapterInfo.NextMainChapter;
			}
			
			GC.Collect();
			GC.WaitForPendingFinalizers();

			Formats.TeX.Sequencer Sequencer = 
				new Formats.TeX.Sequencer( DocumentInfo )
				{
					PathPrefix = OutProtoFile.DrivePath
				};

			// tex-file with font-declaration
			Log.Log( "GenericTex" );
			Text fontface = Sequencer.CompositeFontFace();
			BlockWriter Writer = new BlockWriter( OutProtoFile.DrivePath + "generic.tex", 1048576 );
			Writer.OpenMode = OpenModes.Create;
			Writer.OpenWriter();
			Writer.Write( fontface );
			Writer.Close();

			// write main tex file
			Text Summery = Sequencer.Composite( DirectoryItems );

			Writer = new BlockWriter( OutProtoFile.DrivePath + "mainfile.tex", 1048576 );
			Writer.OpenMode = OpenModes.Create;
			Writer.OpenWriter();
			Writer.Write( Summery );
			Writer.Close();

			// include build-in tex file
			File.Delete( OutProtoFile.DrivePath + "uMakro.tex" );
			File.Copy( SpecialPathes.AutoPath( "uMakro.tex" ), 
																	OutProtoFile.DrivePath + "uMakro.tex" );

			// The compiler runs only when "PDF via XeTeX" is selected; the pdf copy below runs
			// either way.
			if ( ( Vars.settings.Output.OutputTypes & (long) OutputTypes.TEX2PDF ) != 0 )
			{
				// The loop body runs once, or a second time when RunTwice is set, logged as
				// StartExportTex2nd. Trace: count 0 runs and becomes 1; with RunTwice, 1 < 2 runs
				// again; count 2 ends the loop.
				int count = 0;
				do
				{
					if ( count != 0 )
						Log.Log( "StartExportTex2nd" );

					// nonstopmode keeps the compiler from halting for input on errors; the file
					// name is relative and resolves against the working directory set below.
					string cmdargs = " -interaction=nonstopmode ";
					cmdargs += "\"" + "mainfile.tex" + "\"";
					try
					{
						using( System.Diagnostics.Process Process = new System.Diagnostics.Process() )
						{
							Process.StartInfo.FileName = Vars.options.ExePathes.TEX;
							// The separator follows the system, so the compiler also starts under Mono.
							Process.StartInfo.WorkingDirectory = OutProtoFile.DrivePath.Replace( '\\', System.IO.Path.DirectorySeparatorChar );
							Process.StartInfo.Arguments = cmdargs;
							Process.StartInfo.CreateNoWindow = true;
							Process.StartInfo.UseShellExecute = false;
							Process.StartInfo.RedirectStandardOutput = true;
							// Both output streams go into the log through
							// CaptureProcessOutputEvent. The asynchronous reads can start only
							// after Start, and a failure to start the process is swallowed, so the
							// export continues.
							Process.OutputDataReceived += Log.CaptureProcessOutputEvent;
							Process.StartInfo.RedirectStandardError = true;
							Process.ErrorDataReceived += Log.CaptureProcessOutputEvent;
							Process.Start();
							Process.BeginOutputReadLine( );
							Process.BeginErrorReadLine( );
							Process.WaitForExit( 60000 ); // timeout of 60 seconds
						}
					}
					catch( Exception ) {}

					count++;
				} while( RunTwice && count < 2 );
			}

			GC.Collect();
			GC.WaitForPendingFinalizers();

			PathFile OutFile = Main.OutputPathFilename( "tex", Vars.settings.TexSettings.
																													OutputPath, false );
			// The output name comes from the TeX output settings with its extension switched to
			// pdf.
			OutFile.Ext = "pdf";
			Directory.CreateFullPath( OutFile.DrivePath );
			File.Delete( OutFile.PathFilename );
			File.Copy( OutProtoFile.DrivePath + "mainfile.pdf", OutFile.PathFilename );
			Thread.Sleep( 1000 );
		}

		/// <summary>
		/// Writes one chapter to a .tex file named from ChapterInfo.Prefix plus the node title
		/// through ValidTexFilename. The file is opened before Composite runs and closed after
		/// writing, and the shared ImageNames list is passed on to each composition.
		/// </summary>
		private void TexParagraph( 
																DocumentInfo DocumentInfo,
																ContentNode Paragraph,
																List<DirectoryEntry> DirectoryItems,
																int Level,
																ChapterInfo ChapterInfo,
																List<string> ImageNames )
		{
			Formats.TeX.Sequencer Sequencer;

			Sequencer = new Formats.TeX.Sequencer( DocumentInfo );
			Sequencer.PathPrefix = ChapterInfo.Path;

			ChapterInfo.Filename = this.ValidTexFilename( ChapterInfo.Prefix + Paragraph.Title )
																		+ ".tex";

			BlockWriter Writer = new BlockWriter( ChapterInfo.PathFilename, 1048576 );
			Writer.OpenMode = OpenModes.Create;
			Writer.OpenWriter();
			Text tex = Sequencer.Composite(
																			Paragraph,
																			DirectoryItems,
																			ChapterInfo,
																			ImageNames );
			Writer.Write( tex );
			Writer.Close();
		}


		/// <summary>
		/// Lower-cases the name, replaces umlauts and ß with two-letter spellings and passes the
		/// result to Classes.ToUnderscore. Example: Größe becomes größe, then groesse, before
		/// ToUnderscore.
		/// </summary>
		public string ValidTexFilename( string Filename )
		{
			Text FilenameText = Filename.ToLower();
			FilenameText.Replace( "ä", "ae" );
			FilenameText.Replace( "Ä", "Ae" );
			FilenameText.Replace( "ü", "ue" );
			FilenameText.Replace( "Ü", "Ue" );
			FilenameText.Replace( "ö", "oe" );
			FilenameText.Replace( "Ö", "Oe" );
			FilenameText.Replace( "ß", "ss" );
			return Classes.ToUnderscore( FilenameText );
		}
	}
}
