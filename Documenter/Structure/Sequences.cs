/*
 * Maps marker keys to Sequence entries read from a table in phrases.sqlite.
 */
using lannevik.Database;
using lannevik.IO;
using lannevik.Types;
using System.Collections.Generic;

namespace Documenter.Structure
{
	/// <summary>
	/// Verwaltung von Markercodes.
	/// </summary>
	public class Sequences : Dictionary<string, Sequence>
	{
		/// <summary>
		/// This indexer returns the phrase rather than the Sequence, and an empty string for an
		/// unknown key instead of throwing.
		/// </summary>
		public string this[string Key]
		{
			get
			{
				if (ContainsKey(Key))
					return base[Key].Phrase;
				return "";
			}
		}

		public void Import(string SequncesListName)
		{
			List<Sequence> data;
			using (var pod = new DataPod<Sequence>(SpecialPathes.AutoPath("phrases.sqlite"), SequncesListName))
				data = pod.GetAll();

			foreach (Sequence sequence in data)
			{
				// Later rows with a duplicate key replace earlier ones. A repeated Import merges
				// into the existing entries and does not clear them.
				if (ContainsKey(sequence.Key))
					Remove(sequence.Key);
				Add(sequence.Key, sequence);
			}
		}
	}
}
