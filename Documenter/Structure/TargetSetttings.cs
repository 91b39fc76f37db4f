/*
 * Holds target-wide settings: a string-to-string sequence map, a path to predefined sequences, and
 * flags for showing the logo, directory, table list and figure list.
 */
using System.Collections.Generic;

namespace Documenter.Structure
{
	/// <summary>
	/// Universelle Targeteinstellungen.
	/// </summary>
	public class TargetSetttings
	{
		public Dictionary<string, string> Sequences = new Dictionary<string, string>();

		public string PredefinedSequencesPathFilename;

		public bool ShowLogo;
		public bool ShowDirectory;
		public bool ShowTableList;
		public bool ShowFigureList;
	}
}
