/*
 * Holds the options and the outcome of one find-or-replace operation. Callers fill in the search
 * text, replacement and matching rules, and the search code reports back through WasSuccessfull.
 */
using lannevik.Basic;
using lannevik.IO;
using lannevik.Types;
using lannevik.Universal;


namespace lannevik.Structure.SearchAndReplace {
	/// <summary> Search and replace information </summary>
	public class SearchAndReplaceInfos {
		public string Find;
		public string Replacement;
		public Modes Mode;
		public StartPointTypes StartPointType;	// Start on Cursor or Selection where / - also Top, Bottom, Beginning of document, ...
		/// <summary>
		/// Searches match whole words only unless a caller changes this.
		/// </summary>
		public MatchTypes MatchType = MatchTypes.WholeWord;
		public bool CaseSensitive;
		public bool IsRegularExpression;
		public bool IsFirstCall;				// = false: Go to next possible place and do same
		public bool WasSuccessfull;
	}
}
