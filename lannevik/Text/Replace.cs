using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace lannevik.Text
{
	/// <summary>
	/// All replacement functions
	/// </summary>
	public static class Replace
	{
		/// <summary>
		/// Replace only the first found string. Allows you to specify an start index
		/// </summary>
		/// <param name="Text"></param>
		/// <param name="SearchFor"></param>
		/// <param name="ReplaceWith"></param>
		/// <param name="StartIndex"></param>
		/// <param name="CaseSensitive"></param>
		/// <returns></returns>
		public static string ReplaceOneString(string Text, string SearchFor, string ReplaceWith, int StartIndex, bool CaseSensitive)
        {
            int index;

            if (CaseSensitive == true)
                index = Text.IndexOf(SearchFor, StartIndex);
            else
                index = Text.IndexOf(SearchFor, StartIndex, StringComparison.OrdinalIgnoreCase);

            if (index < 0)
                return Text;

            return (Edit.Lefttext(Text, index) + ReplaceWith) + Edit.Subtext(Text, index + SearchFor.Length);
        }

		/// <summary>
		/// Replace using regex expressions
		/// </summary>
		/// <param name="Text"></param>
		/// <param name="Pattern"></param>
		/// <param name="ReplaceWith"></param>
		/// <param name="CaseSensitive"></param>
		/// <returns></returns>
		public static string ReplaceAllPattern(string Text, string Pattern, string ReplaceWith, bool CaseSensitive)
		{
			Regex regex;

			if (CaseSensitive)
				regex = new Regex(Pattern, RegexOptions.ExplicitCapture);
			else
				regex = new Regex(Pattern, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);

			return regex.Replace(Text, ReplaceWith);
		}

		/// <summary>
		/// Replace using a dictionary
		/// </summary>
		/// <param name="Text"></param>
		/// <param name="Dict"></param>
		/// <param name="CaseSensitive"></param>
		/// <returns></returns>
		public static string ReplaceAllString(string Text, Dictionary<string, string> Dict, bool CaseSensitive)
		{
			string temp = Text;
			foreach (string key in Dict.Keys)
				temp = ReplaceAllString(temp, key, Dict[key], CaseSensitive);

			return temp;
		}

		/// <summary>
		/// Replaces all occourences
		/// </summary>
        /// <param name="Text">Source Text</param>
        /// <param name="SearchFor">Text to search for</param>
        /// <param name="ReplaceWith">Replacement text</param>
        /// <returns></returns>
		public static string ReplaceAllString(this string Text, string SearchFor, string ReplaceWith, bool CaseSensitive)
        {
			int index;
			int lenSearch = SearchFor.Length;
			int lenReplace = ReplaceWith == null ? 0 : ReplaceWith.Length;
			string temp;

			// If case sensitive use Replace() - it does it much faster .. over 50 times faster
			if (CaseSensitive)
				return Text.Replace(SearchFor, ReplaceWith);

			if (lenSearch == 0)
				return Text;

			temp = Text;
			// Replace ignore case
			index = temp.IndexOf(SearchFor, 0, StringComparison.OrdinalIgnoreCase);
			while (index >= 0)
			{
				temp = Edit.Lefttext(temp, index) + ReplaceWith + Edit.Subtext(temp, index + lenSearch);
				try
				{
					index = temp.IndexOf(SearchFor, index + lenReplace, StringComparison.OrdinalIgnoreCase);
				}
				catch (Exception)
				{
					index = -1;
				}
			}

            return temp;
        }

		/// <summary>
		/// Replace all chars that are given with the given char
		/// </summary>
		/// <param name="Text"></param>
		/// <param name="RelaceThisChars"></param>
		/// <param name="ReplaceWith"></param>
		/// <returns></returns>
		public static string ReplaceAllChar(this string Text, string RelaceThisChars, char ReplaceWith)
		{
			string lower = Text.ToLower();
			StringBuilder sb = new StringBuilder();
			int index;
			char chr;

			for (index = 0; index < lower.Length; index++)
			{
				chr = lower[index];

				if (RelaceThisChars.IndexOf(chr) == -1)
					sb.Append(Text[index]);
				else
					sb.Append(ReplaceWith);
			}

			return sb.ToString();
		}


		/// <summary>
		/// Replace all chars that are given with the given char
		/// </summary>
		/// <param name="Text"></param>
		/// <param name="RelaceThisChars"></param>
		/// <param name="ReplaceWith"></param>
		/// <returns></returns>
		public static string ReplaceAllChar(this string Text, string RelaceThisChars, string ReplaceWith)
		{
			string lower = Text.ToLower();
			TextBuilder sb = new TextBuilder();
			int index;
			char chr;

			for (index = 0; index < lower.Length; index++)
			{
				chr = lower[index];

				if (RelaceThisChars.IndexOf(chr) == -1)
					sb.Append (Text[index]);
				else
					sb.Append (ReplaceWith);
			}

			return sb.ToString ();
		}

		/// <summary>
		/// Replaces any chars found with the chosen character
		/// </summary>
		/// <param name="Text"></param>
		/// <param name="SpecialChar"></param>
		/// <returns></returns>
		public static string ToSpecialChar (this string Text, char SpecialChar)
		{
			TextBuilder sb = new TextBuilder ();
			char c;
			foreach (char ch in Text)
			{
				c = ch;
				if (ch < '0' || ch > '9')
					if (ch < 'A' || ch > 'Z')
						if (ch < 'a' || ch > 'z')
							c = SpecialChar;

				sb.Append(c);
			}

			return sb.ToString();
		}
	}
}
