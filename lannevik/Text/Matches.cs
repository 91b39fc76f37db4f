using System;
using System.Text.RegularExpressions;

namespace lannevik.Text
{
	using lannevik.Crypt;
	using lannevik.Enum;
	using lannevik.x86;

	/// <summary>
	/// All pattern matching functions
	/// </summary>
	public static class Matches
	{
		/// <summary>
		/// Match order and character match functions
		/// </summary>
		/// <param name="Text">Text to check </param>
		/// <param name="SearchFor">Text to search for</param>
		/// <param name="MatchOrder">Match order - Full, Left, Right or Part of both strings</param>
		/// <param name="CaseSensitive">Case sensitive or not</param>
		/// <returns>True if a match is found using the given search parameters</returns>
		public static bool MatchesString(this string Text, string SearchFor, MatchOrder MatchOrder, bool CaseSensitive)
		{
			// if the search is too long there can be no match
			int len;
			int textLen = Text.Length;

			if (textLen < (len = SearchFor.Length))
				return false;

			string text = Text;
			string search = SearchFor;

			if (CaseSensitive == false)
			{
				text = Text.ToLower();
				search = SearchFor.ToLower();
			}

			if (MatchOrder == lannevik.Enum.MatchOrder.Full)
				return text == search;
			else if (MatchOrder == lannevik.Enum.MatchOrder.Left)
				return text.Substring(0, len) == search;
			else if (MatchOrder == lannevik.Enum.MatchOrder.Right)
				return text.Substring(textLen - len) == search;
			else if (MatchOrder == lannevik.Enum.MatchOrder.Part)
				return text.Contains(search);

			return false;
		}

		/// <summary>
		/// Check if text matches the given pattern
		/// </summary>
		/// <param name="Text">Text to check</param>
		/// <param name="Pattern">Regex expression </param>
		/// <returns>True the pattern match</returns>
		public static bool MatchesPattern(this string Text, Regex Pattern)
		{
			return Pattern.IsMatch(Text);
		}
		
		/// <summary>
		/// Match in the last brace
		/// </summary>
		/// <param name="Text">Text</param>
		/// <param name="Pattern">Pattern</param>
		/// <returns>Parameter found or null </returns>
		public static string MatchPattern (this string Text, Regex Pattern)
		{
			Match m = Pattern.Match(Text);

			if (m.Success == false)
				return null;

			return m.Groups[ m.Groups.Count - 1].ToString();
		}

		/// <summary>
		/// Match and returns a string automatically parsed for common pattern types...
		/// If the pattern has 'a..z' the last char array will be returned .. <c>abc def</c> will give <c>def</c>
		/// </summary>
		/// <param name="Text"></param>
		/// <param name="Pattern"></param>
		/// <returns></returns>
		public static string MatchPattern(this string Text, string Pattern)
		{
			Regex r = new Regex(Pattern);
			Match m = r.Match(Text);

			if (m.Success == false)
				return null;

			return m.Groups[m.Groups.Count - 1].ToString();
		}

		public static string MatchPatternMinimum(this string Text, string Pattern)
		{
			Regex r = new Regex( Pattern);
			Match m = r.Match(Text);

			if (m.Success == false)
				return null;

			return m.Groups[0].ToString();
		}

		/// <summary>
		/// Check if text matches a given pattern
		/// </summary>
		/// <param name="Text"></param>
		/// <param name="Pattern"></param>
		/// <param name="CaseSensitive"></param>
		/// <returns></returns>
		public static bool MatchesPattern(string Text, string Pattern, bool CaseSensitive)
		{
			Regex regex;

			// Parse regex options or not and case sensitive or not
			if (CaseSensitive)
				regex = new Regex(Pattern, RegexOptions.ExplicitCapture);
			else
				regex = new Regex(Pattern, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);

			return regex.IsMatch(Text);
		}

		/// <summary>
		/// Check if all the given parameters matches inside the Text
		/// </summary>
		/// <param name="Text">Text to check</param>
		/// <param name="SearchForAll">The search parameters</param>
		/// <returns>True for a match</returns>
		public static bool MatchesAll (this string[] Text, string[] SearchForAll)
		{
			return MatchesAll(Text, SearchForAll, true);
		}

		/// <summary>
		/// Check if all the given parameters matches inside the Text
		/// </summary>
		/// <param name="Text">Text to check</param>
		/// <param name="SearchForAll">The search parameters</param>
		/// 
		/// <returns>True for a match</returns>
		public static bool MatchesAll (this string[] Text, string[] SearchForAll, bool CaseSensitive)
		{
			if (CaseSensitive == false)
			{
				SearchForAll = (string[])SearchForAll.Clone();
				Text = (string[])Text.Clone();

				for (int i=0; i < SearchForAll.Length; i++)
					SearchForAll[i] = SearchForAll[i].ToLower();

				for (int i=0; i < Text.Length; i++)
					Text[i] = Text[i].ToLower();
			}

			bool r;
			bool[] vals = new bool[SearchForAll.Length];

			for (int i=0; i < vals.Length; vals[i++] = false);
			
			for (int i=0; i < SearchForAll.Length; i++)
			{
				string str = SearchForAll[i];
				r = false;

				foreach (string target in Text)
					r = r || target.Contains(str);

				vals[i] = r;
			}
	
			r = true;
			foreach (bool val in vals)
				r &= val;

			return r;
		}

		/// <summary>
		/// Check if all the given parameters matches inside the Text
		/// </summary>
		/// <param name="Text"></param>
		/// <param name="SearchFor"></param>
		/// <returns></returns>
		public static bool MatchesAll (this string[] Text, string SearchFor)
		{
			string[] search = SearchFor.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);

			return MatchesAll(Text, search);
		}

		/// <summary>
		/// Check if none the chars in the list are in the given text
		/// </summary>
		/// <param name="SearchIn"></param>
		/// <param name="CharListSearchFor"></param>
		/// <returns></returns>
		public static bool MatchesNone (this string SearchIn, string CharListSearchFor)
		{
			return MatchesOne (SearchIn, CharListSearchFor) == false;
		}

		/// <summary>
		/// Checks if any one of the chars from the list exists in the given text
		/// </summary>
		/// <param name="SearchIn"></param>
		/// <param name="CharListSearchFor"></param>
		/// <returns></returns>
		public static bool MatchesOne (this string SearchIn, string CharListSearchFor)
		{
			foreach (char c in CharListSearchFor)
				if ( SearchIn.IndexOf(c) != -1)
					return true;

			return false;
		}
		
		/// <summary>
		/// Checks if any one of the chars from the list exists in the given text
		/// </summary>
		/// <param name="SearchIn"></param>
		/// <param name="SerachFor"></param>
		/// <returns></returns>
		public static bool MatchesOne (this string SearchIn, char[] SerachFor)
		{
			foreach (char c in SerachFor)
				if ( SearchIn.IndexOf(c) != -1)
					return true;

			return false;
		}

		/// <summary>
		/// Check if a char exists in a given string
		/// </summary>
		/// <param name="SearchIn"></param>
		/// <param name="CharSearchFor"></param>
		/// <returns></returns>
		public static bool MatchesOne(this string SearchIn, char CharSearchFor)
		{
			return (SearchIn.IndexOf(CharSearchFor) != -1);
		}

		/// <summary>
		/// Check if the a char is not in the given string
		/// </summary>
		/// <param name="SearchIn"></param>
		/// <param name="Text"></param>
		/// <returns></returns>
		public static bool MatchesNotOne(this string SearchIn, char Text)
		{
			return (SearchIn.IndexOf(Text) == -1);
		}

		/// <summary>
		/// Checks if any one of the strings from the list exists in the given text
		/// </summary>
		/// <param name="SearchFor"></param>
		/// <param name="SearchIn"></param>
		/// <param name="CaseSensitive">Set to false to ignore case</param>
		/// <returns></returns>
		public static bool MatchesOne (this string SearchFor, string[] SearchIn, bool CaseSensitive)
		{
			return (SearchIn.MatchesOne (SearchFor, CaseSensitive));		
		}

		/// <summary>
		/// Checks if any one of the strings from the list exists in the given text
		/// </summary>
		/// <param name="SearchIn"></param>
		/// <param name="SearchFor"></param>
		/// <param name="CaseSensitive">Set to false to ignore case</param>
		/// <returns></returns>
		public static bool MatchesOne (this string[] SearchIn, string SearchFor, bool CaseSensitive)
		{
			if (CaseSensitive == false)
			{
				string lcase = SearchFor.ToLower();
				foreach (string s in SearchIn)
					if (s.ToLower() == lcase)
						return true;

				return false;
			}

			foreach (string s in SearchIn)
				if (s == SearchFor)
					return true;

			return false;
		}

		/// <summary>
		/// Uses c++ method for placeholder conditions..
		/// Cannot do this in C#.. as this uses '@'
		/// </summary>
		/// <param name="PathFilename"></param>
		/// <param name="Placeholder"></param>
		/// <returns></returns>
		public static bool PlaceholderMatches (this string PathFilename, string Placeholder)
		{
			return UnsafeFixes.StrMatch(PathFilename.ToCharArray(), Placeholder.ToCharArray());
		}
	}
}
