using System;
using System.Collections.Generic;

namespace lannevik.Text
{
	public static class Csv
    {

		/// <summary>
		/// Predictes the splitchar - TAB, Semicolon, Comma and Pipe(|) are supportet atm. TAB or Pipes are predictet
		/// when non are found Semicolon or Comma are compared - the more usage the one founded else Semicolon.
		/// </summary>
		public static char ResearchDelemiter(this string Text, out bool AdditionalSeperatorLine)
		{
			// A sep= header names the delimiter as the character after it, when it starts the
			// text.
			var ptr = Text.IndexOf("sep=");
			if (ptr == 0 && Text.Length > 4)
			{
				AdditionalSeperatorLine = true;
				return Text[ptr + 4];
			}

			AdditionalSeperatorLine = false;

			var ctr_tabs = 0;
			var ctr_semicolons = 0;
			var ctr_colons = 0;
			var ctr_pipes = 0;
			for (ptr = 0; ptr < Text.Length; ptr++)
			{
				if (Text[ptr] == TextConstant.TAB)
					ctr_tabs++;
				if (Text[ptr] == ';')
					ctr_semicolons++;
				if (Text[ptr] == ',')
					ctr_colons++;
				if (Text[ptr] == '|')
					ctr_pipes++;
			}
			// Any tab wins, then any pipe; only comma against semicolon is decided by count, with
			// ties going to semicolon.
			if (ctr_tabs > 0)
				return TextConstant.TAB;

			if (ctr_pipes > 0)
				return '|';

			if (ctr_colons > ctr_semicolons)
				return ',';

			return ';';
		}

		/// <param name="EncloseMode">All, None, Minimal</param>
		public static string BuildCsvLine(this string[] Parts, char SplittingChar, char EncloseChar, EncloseMode EncloseMode)
		{
			return BuildCsvLine(new List<string>(Parts), SplittingChar, EncloseChar, EncloseMode);
		}

		/// <param name="EncloseMode">All, None, Minimal</param>
		public static string BuildCsvLine(this List<string> Parts, char SplittingChar, char EncloseChar, EncloseMode EncloseMode)
		{
			string csv_line = "", part;
			// ToString never gives null here, so the ?? has no effect.
			var enclose_char_text = (EncloseChar.ToString() ?? "");
			var double_char_text = new string(EncloseChar, 2);

			for (int i = 0; i < Parts.Count; i++)
			{
				part = Parts[i];
				// A null part throws here.
				var pt_empty = (part.Length == 0);
				var pt_number = false;
				var enclose = (EncloseMode == EncloseMode.All);
				if (!pt_empty)
				{
					var d = 0.0;
					pt_number = Double.TryParse(part, out d);
					enclose = enclose || (part.IndexOf(SplittingChar) != -1);
					enclose = enclose || (part.IndexOf(EncloseChar) != -1);
					enclose = enclose || (part.IndexOf(TextConstant.LF) != -1);
				}
				// Numbers and empty parts stay bare unless the mode is All; Minimal encloses only
				// parts with a separator, quote or LF.
				if (enclose ||
						(!pt_empty && !pt_number && (EncloseMode != EncloseMode.Minimal)))
				{
					// Inner enclose chars are doubled; for example a"b becomes "a""b".
					part = part.Replace(enclose_char_text, double_char_text);
					part = enclose_char_text + part + enclose_char_text;
				}
				// The separator goes only between parts, so n parts give n-1 separators.
				if (i != 0)
					csv_line += SplittingChar;
				csv_line += part;
			}
			return csv_line;
		}

		public static string BuildCsvText(this List<string> Rows, string RowsEnd)
		{
            // The row end goes only between rows, none after the last.
            var tlb = new TextBuilder();
			for (int i = 0; i < Rows.Count; i++)
			{
				tlb.Append(Rows[i]);
				if (i < Rows.Count - 1)
					tlb.Append(RowsEnd);
			}

			return tlb.ToString();
		}

		public static bool IsValidSplitChar(this char SplitChar)
		{
			// The valid set is read from the enum member names.
			var chars = Transform.Enumeration<SplitChars>.ToCharArray();
			var yes = false;
			for (int i = 0; i < chars.Length; i++)
				yes = yes || (chars[i] == SplitChar);

			return yes;
		}

		public static bool IsValidEncloseChar(this char EncloseChar)
		{
			var chars = Transform.Enumeration<EncloseChars>.ToCharArray();
			var yes = false;
			for (int i = 0; i < chars.Length; i++)
				yes = yes || (chars[i] == EncloseChar);

			return yes;
		}

		public static bool IsValidCommentChar(this char CommentChar)
		{
			var chars = Transform.Enumeration<CommentChars>.ToCharArray();
			var yes = false;
			for (int i = 0; i < chars.Length; i++)
				yes = yes || (chars[i] == CommentChar);

			return yes;
		}

		/// <summary>
		/// Parses one record and stops at the first line break outside quotes, returning what came
		/// before.
		/// </summary>
		public static List<string> Dissect(this string Text, char SplittingChar, char EnclosingChar)
		{
			char chr;
			bool inQuotes, quoteJustOpened;
			int ptr;

			var parts = new List<string>();
			// Empty or null input gives a single empty field, not an empty list.
			if (Text.IsEmpty())
			{
				parts.Add("");
				return parts;
			}

			ptr = 0;
			inQuotes = false;
			quoteJustOpened = false;
			var field = new System.Text.StringBuilder(128 * 1024);
			while (ptr < Text.Length)
			{
				chr = Text[ptr];
				ptr++;

				if (chr == EnclosingChar)
				{
					// Each enclose char flips the quoted state; quoteJustOpened marks that the quote just
					// opened.
					inQuotes = !inQuotes;
					if (inQuotes)
					{
						quoteJustOpened = true;
						continue;
					}
					else if (quoteJustOpened)
					{
						if (chr == EnclosingChar)
						{
							if (ptr == Text.Length)
							{
								parts.Add(field.ToString());
								return parts;
							}
							else
							{
								// A closing quote followed by a line break is dropped, so the
								// break can end the record.
								if (Text[ptr] == TextConstant.CR || Text[ptr] == TextConstant.LF)
								{
									quoteJustOpened = false;
									continue;
								}
								// Quote then separator ends the field and the separator is
								// skipped.
								if (Text[ptr] == SplittingChar)
								{
									parts.Add(field.ToString());
									field.Clear();
									ptr++;
									quoteJustOpened = false;
									continue;
								}
								else if (Text[ptr] == SplittingChar)
								{
									field.Append(EnclosingChar);
									ptr++;
									quoteJustOpened = false;
									inQuotes = true;
									continue;
								}
							}
						}
						quoteJustOpened = false;
					}
				}

				if (chr == SplittingChar)
				{
					if (inQuotes)
						field.Append(chr);
					else
					{
						parts.Add(field.ToString());
						field.Clear();
					}
				}
				else
				{
					switch (chr)
					{
						// CR is always dropped, both inside and outside quotes.
						case TextConstant.CR:
							continue;

						case TextConstant.LF:
							if (inQuotes)
							{
								// An LF inside quotes is stored as CRLF.
								field.Append(TextConstant.CRLF);
								continue;
							}
							else
							{
								parts.Add(field.ToString());
								field.Clear();
							}
							return parts;

						// EOF ends parsing; an empty field collected before it is not added.
						case TextConstant.EOF:
							if (field.Length > 0)
								parts.Add(field.ToString());

							return parts;
					}
					field.Append(chr);
				}
			}

			// A trailing separator yields a final empty field; "a;" gives ["a", ""].
			if (Text[Text.Length - 1] == SplittingChar || (field.Length > 0))
				parts.Add(field.ToString());

			return parts;
		}

		/// <summary>
		/// Dissect the given Text into Lines.
		/// The char of indentifying a linegap are ByteValues TextConstants.CR, TextConstants.LF and TextConstants.EOF
		/// Keep in mind, that every seen TextConstants.CR will be followed of TextConstants.LF combining them both to on linegap
		/// </summary>
		/// <returns>List of single lines as strings</returns>
		public static List<string> Dissect(this string MultipleLines)
		{
			// Splits on CR, LF or EOF outside double quotes; CRLF counts as one break.
			var lines = new List<string>();

			bool inQuotes = false;
			int lineStart = 0;
			int i;
			char tc = '\0';
			for (i = 0; i < MultipleLines.Length; i++)
			{
				tc = MultipleLines[i];
				if (tc == TextConstant.DOUBLESIGN)
					inQuotes = !inQuotes;

				if (!inQuotes)
				{
					if ((tc == TextConstant.CR) || (tc == TextConstant.LF) || (tc == TextConstant.EOF))
					{
						var text = MultipleLines.Subtext(lineStart, i - lineStart);
						lines.Add(text);
						lineStart = i + 1;

						// Skips the LF after a CR so CRLF does not add an empty line.
						if ((tc == TextConstant.CR) && (lineStart < MultipleLines.Length))
							if (MultipleLines[lineStart] == TextConstant.LF)
							{
								i++;
								lineStart++;
							}
					}
				}
			}
			// The text after the last break becomes a line only if it is not empty.
			if (lineStart < i)
			{
				var txt = MultipleLines.Subtext(lineStart, i - lineStart);
				lines.Add(txt);
			}
			return lines;
		}
	}

}
