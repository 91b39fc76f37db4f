using System;

namespace lannevik.Text
{
	public static class Edit
	{
		#region some small functions

		/// <summary>
		/// One trailing delimiter is cut first, so "a/b/" with "/" gives "b".
		/// </summary>
		public static string GetLastPart(string Text, string Delemiter)
		{
			int idx;
			var del_len = Delemiter.Length;
			string fnm = Text;
			idx = fnm.Length;
			// When the text is shorter than the delimiter the trailing check is skipped.
			if (idx >= del_len && Subtext(fnm, idx - del_len) == Delemiter)
				fnm = Lefttext(fnm, idx - del_len);

			idx = fnm.LastIndexOf(Delemiter);
			if (idx >= 0)
				fnm = Subtext(fnm, idx + del_len);

			return fnm;
		}

		public static bool IsNotEmpty(this string Text)
		{
			if (Text == null)
				return false;
			return Text.Length > 0;
		}

		public static bool IsEmpty(this string Text)
		{
			if (Text == null)
				return true;
			return Text.Length == 0;
		}

		public static bool Contains(this string Text, string Match)
		{
			if (IsEmpty(Text) || IsEmpty(Match))
				return false;

			// Resolves to string.Contains; empty Text or Match is false here.
			return Text.Contains(Match);
		}

		public static string Subtext(this string Text, int Start, int Len)
		{
			if (Text == null)
				return "";
			var tlen = Text.Length;
			// A start past the end gives "" rather than throwing; a negative start or length still
			// throws.
			if (Start >= tlen)
				return "";
			var rlen = tlen - Start;
			if (Len > rlen)
				Len = rlen;
			return Text.Substring(Start, Len);
		}

		public static string Subtext(this string Text, int Start)
		{
			if (Text == null)
				return "";
			var len = Text.Length;
			if (Start >= len)
				return "";
			return Text.Substring(Start);
		}

		/// <summary>
		/// Returns the index of the Multiple-th hit of Find from Start, or -1; Multiple below 1
		/// counts as 1.
		/// </summary>
		public static int IndexN(this string Text, char Find, int Start, int Multiple)
		{
			int tc;

			var ctr = 0;
			if (Multiple < 1)
				Multiple = 1;
			for (tc = Start; tc < Text.Length; tc++)
			{
				if (Text[tc] == Find)
				{
					ctr++;
					if (ctr == Multiple)
						return tc;
				}
			}
			return -1;
		}

		/// <summary>
		/// Splits on the first delimiter in array order that is found, not on the earliest position
		/// in the text.
		/// </summary>
		public static string SplitOnce(this string Text, string[] Delimiters, bool DefaultOrder, out string Right, out string Delimiter)
		{
			foreach (var di in Delimiters)
			{
				Delimiter = di;
				if (Text.Contains(di))
					return SplitOnce(Text, di, DefaultOrder, out Right);
			}
			Delimiter = null;
			Right = "";
			return Text;
		}

		public static string SplitOnce(this string Text, string Delimiter, bool DefaultOrder, out string Right)
		{
			Right = "";
			if (IsEmpty(Text))
				return Text;

			var idx = Text.IndexOf(Delimiter);
			if (idx == -1)
				return Text;
			// With DefaultOrder false, the text before the delimiter goes to Right and the text
			// after it is returned.
			if (DefaultOrder)
			{
				Right = Subtext(Text, idx + Delimiter.Length);
				return Lefttext(Text, idx);
			}
			Right = Lefttext(Text, idx);
			return Subtext(Text, idx + Delimiter.Length);
		}

		public static string SplitOnceRight(this string Text, string Delimiter)
		{
			return SplitOnceRight(Text, Delimiter, true, false);
		}

		public static string SplitOnceRight(this string Text, string Delimiter, bool FromLeft, bool Empty)
		{
			if (IsEmpty(Text))
				return Text;
			int idx;
			if (FromLeft)
				idx = Text.IndexOf(Delimiter);
			else
				idx = Text.LastIndexOf(Delimiter);

			if (idx == -1)
			{
				// Empty chooses "" or the whole text when the delimiter is not found.
				if (Empty)
					return "";
				else
					return Text;
			}
			return Subtext(Text, idx + Delimiter.Length);
		}

		public static string SplitOnceLeft(this string Text, string Delimiter)
		{
			return SplitOnceLeft(Text, Delimiter, true, false);
		}

		public static string SplitOnceLeft(this string Text, string Delimiter, bool FromLeft, bool Empty)
		{
			if (IsEmpty(Text))
				return Text;
			int idx;
			if (FromLeft)
				idx = Text.IndexOf(Delimiter);
			else
				idx = Text.LastIndexOf(Delimiter);

			if (idx == -1)
			{
				if (Empty)
					return "";
				else
					return Text;
			}
			return Lefttext(Text, idx);
		}

		/// <summary>
		///	Gets the index of the last uppercase character in a string
		/// </summary>
		public static int LastUppercaseIndex(this string Value)
		{
			if (Value == null || Value.Length == 0)
				return -1;

			var i = Value.Length - 1;
			for (; i >= 0; i--)
				if (Char.IsUpper(Value[i]))
					break;

			// Returns -1 when there is no uppercase letter, since the loop ends at -1.
			return i;
		}

		/// <summary>
		/// 
		///   Counts the Amount of a given Character in a given String
		///   
		/// <example>
		///   sometext.CharCount('a');
		/// </example>
		/// </summary>
		public static int CharCount(this string str, char chr)
		{
			if (str == null) return 0;
			if (str.Length == 0) return 0;

			int iResult = 0;
			for (int i = 0; i < str.Length; i++)
				if (str[i] == chr) iResult++;

			return iResult;
		}

		/// <summary>
		/// A negative len gives a start past the end, so the result is "".
		/// </summary>
		public static string Righttext(this string str, int len)
		{
			if (len >= str.Length)
				return str;
			return Subtext(str, str.Length - len, len);
		}

		public static string Lefttext(this string str, int len)
		{
			if (len >= str.Length)
				return str;
			return str.Substring(0, len);
		}

		/// <summary>
		/// Return a left padded string for long.
		/// </summary>
		/// <param name="format">Format picture, its length gives the width</param>
		/// <returns>Returning left padded string</returns>
		public static string PadLeftInteger(this long Value, string format)
		{
			// Width is the length of the format string; a longer result is not cut.
			return Value.ToString(format).PadLeft(format.Length);
		}

		/// <summary>
		/// Return a left padded string for ulong.
		/// </summary>
		/// <param name="format">Format picture, its length gives the width</param>
		/// <returns>Returning left padded string</returns>
		public static string PadLeftInteger(this ulong Value, string format)
		{
			return Value.ToString(format).PadLeft(format.Length);
		}

		/// <summary>
		/// 
		/// Changes the lenght of a string to a spechial count of chars
		/// You need to define a string, which will be the string
		/// and the count of chars the string shoud be at the end.
		/// </summary>
		public static string PadRight(this string Value, int len)
		{
			if (Value.Length <= len)
				return Value.PadRight(len);

			return Value.Substring(0, len);
		}
		#endregion
	}
}
