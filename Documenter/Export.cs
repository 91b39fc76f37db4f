/*
 * Holds the shared state of the export class. The constructor stores the document, builds the
 * rich-text formats and creates the two RichTextBox controls that AsRichText uses, while each
 * export method resets intermediate, and the EPUB export also resets nav_points. ParagraphAsEpub
 * writes one EPUB page, and CreateNavPoints turns the finished directory tree into nav points for
 * the EPUB table of contents and package file.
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


namespace Documenter
{
	partial class Export
	{
		public Export( Documenter.Structure.V3.Document Document )
		{
			document = Document;
			export_formats = this.StandardExportFormats();
			merged = new RichTextBox();
			source = new RichTextBox();
		}

		Documenter.Structure.V3.Document document;

		private Dictionary<string, ExportFormat>
																		export_formats;
		/// <summary>
		/// Builds formats for p, em and h0 to h9, all derived from 11 pt Arial.
		/// </summary>
		private Dictionary<string, ExportFormat> StandardExportFormats()
		{
			Dictionary<string, ExportFormat> Formats = new Dictionary<string, ExportFormat>(  );
			// The same base object serves as p, and em and the headlines are derived from it.
			ExportFormat ExportFormat = new ExportFormat( "Arial", 11 );
			Formats.Add( "p", ExportFormat );
			Formats.Add( "em", ExportFormat.Emphase(  ) );
			// Ten headline formats, h0 to h9, are looked up by tree level in AsRichText.
			for ( int i = 0; i < 10; i++ )
				Formats.Add( "h" + i, ExportFormat.Headline( i ) );
			return Formats;
		}

    private Formats.Intermediate.Sequencer intermediate;
    /// <summary>
    /// merged accumulates the combined rich text, and source is the scratch box whose RTF is pasted
    /// into it.
    /// </summary>
    private RichTextBox merged, source;

		/// <summary>
		/// Writes one EPUB chapter file and returns its html; sub-chapters are handled by the
		/// recursive sequencer, not here.
		/// </summary>
		private Text ParagraphAsEpub( 
																DocumentInfo DocumentInfo,
																ContentNode Paragraph,
																List<DirectoryEntry> DirectoryItems,
																int Level,
																ChapterInfo ChapterInfo,
																List<string> ImageNames,
																List<NavPoint> NavPoints )
		{
			Formats.Epub.Sequencer Sequencer;

			Sequencer = new Formats.Epub.Sequencer( DocumentInfo );
			Sequencer.RecursiveChapters = true;
			Sequencer.MergeImages = false;
			Sequencer.DynamicPage = false;
			Sequencer.PathPrefix = ChapterInfo.Path;

			ChapterInfo.Filename = Formats.Prepare.ValidHtmlFilename( Paragraph.TopicId ) + ".html";

			// The file is opened before composing and closed after the html is written.
			BlockWriter BF = new BlockWriter( ChapterInfo.PathFilename, 1048576 );
			BF.OpenMode = OpenModes.Create;
			BF.OpenWriter();
			Text html = Sequencer.Composite( 
																			Paragraph,
																			DirectoryItems,
																			ChapterInfo,
																			ImageNames ); 

			// Composite appended this chapter's entry last; outside the root, its level is
			// overwritten with the depth passed in.
			if ( ChapterInfo.ChapterType != ChapterTypes.RootChapter )
				DirectoryItems[ DirectoryItems.Count - 1 ].level = Level;

			ChapterInfo NextSubChapter = ChapterInfo.NextLevel;

			BF.Write( html );
			BF.Close();
			return html;
		}

		List<NavPoint> nav_points;

		/// <summary>
		/// Mirrors the directory tree into nav points, keeping the same nesting and order.
		/// </summary>
		private void CreateNavPoints( List<NavPoint> NavPoints,
																List<DirectoryEntry> DirectoryEntries )
		{
			foreach( DirectoryEntry DirectoryEntry in DirectoryEntries )
			{
				// The entry's subchapter number becomes the chapter number shown before the nav
				// label.
				NavPoint NavPoint = new NavPoint( DirectoryEntry.title, DirectoryEntry.filename,
																DirectoryEntry.topicid,
																DirectoryEntry.subchapter_number );
				NavPoints.Add( NavPoint );
				// Only entries with children recurse, so that leaf nav points keep empty subs
				// lists.
				if ( DirectoryEntry.SubDirectoryItems.Count != 0 )
					this.CreateNavPoints( NavPoint.subs, DirectoryEntry.SubDirectoryItems );
			}
		}
	}
}
