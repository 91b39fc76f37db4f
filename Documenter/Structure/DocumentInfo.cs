/*
 * Keeps the state of one output run: an id counter, a link table keyed by string, sequences, fonts
 * and a character transcript. Reset prepares a run. It zeroes the counter, reloads sequences from
 * the named list, clears the fonts, stores the scaling factors as doubles and imports the
 * transcript table.
 */
using lannevik;
using lannevik.Database;
using lannevik.IO;
using lannevik.Types;
using lannevik.Types.Formats;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Documenter.Structure
{
	public class DocumentInfo
	{
		public int id_counter;

		public Dictionary<string, LinkInfo> links = new Dictionary<string, LinkInfo>();

		public Sequences Sequences = new Sequences();
		internal FontHandler FontHandler = new FontHandler();
		internal CharacterTranscript Transcript = new CharacterTranscript();

		internal double font_scaling;
		internal double image_scaling;

		public void Reset(string SequencesListName, decimal FontScaling, decimal ImageScaling, string TranscriptTableName)
		{
			// Reset leaves the links dictionary as it is; only the counter, sequences, fonts,
			// scaling and transcript are reinitialised.
			id_counter = 0;
			Sequences.Import(SequencesListName);
			FontHandler.Clear();
			font_scaling = (double)FontScaling;
			image_scaling = (double)ImageScaling;
			Transcript.ImportSQLite("phrases.sqlite", TranscriptTableName);
		}
	}
}
