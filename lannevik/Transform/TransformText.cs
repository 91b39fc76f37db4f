using System;
using System.Text;

using lannevik.Types;

namespace lannevik.Transform
{
	using Text = lannevik.Types.Text;
	public static class TransformText
	{
		public static byte[] TextToArray(this Text Text) { return Text.TextToArray(Encoding.UTF8); }
		/// <summary>
		/// Encodes just the first Length characters of CharArray.
		/// </summary>
		public static byte[] TextToArray(this Text Text, Encoding Encoding) { return Encoding.GetBytes(Text.CharArray, 0, Text.Length); }
		public static byte[] TextToArray(this Text Text, EncodingTypes EncodingType) { return Text.TextToArray(ByteOrderMark.GetEncoding(EncodingType, false)); }
		/// <summary>
		/// Inverse of BitArrayToText64: one 0-63 value per character, e.g. '0' (48) + 4 = 52 and
		/// 'a' (97) - 71 = 26.
		/// </summary>
		public static byte[] Text64ToBitArray(this Text Text)
		{
			int iText, tmp;
			byte[] byTemp = new byte[Text.Length];
			for (iText = 0; iText < Text.Length; iText++)
			{
				char ch = Text[iText];
				// '-' sorts below '9' and '_' below 'z', so both must be tested before the ranges.
				if (ch == '_') byTemp[iText] = 63;
				else if (ch == '-') byTemp[iText] = 62;
				else if (ch <= '9')
				{
					tmp = 4; tmp += ch;
					byTemp[iText] = (byte)tmp;
				}
				else if (ch <= 'Z')
				{
					tmp = -65; tmp += ch;
					byTemp[iText] = (byte)tmp;
				}
				else if (ch <= 'z')
				{
					tmp = -71; tmp += ch;
					byTemp[iText] = (byte)tmp;
				}
				else throw new Exception("Invalid value - maximum size of 63 exceeded with: " + ch);
			}
			return byTemp;
		}

		/// <summary>
		/// Convert a Text to an Integer. Throws if the 'Str' contains characters which are not part of
		/// that specific numerical base.
		/// </summary>
		/// <param name="Str">Input Text.</param>
		/// <param name="Base">Defines the base for the input String: 2, 8, 10, 16</param>
		/// <returns>Returns an Integer.</returns>
		public static int TextToInt32Exception(this Text Str, int Base) { return Convert.ToInt32((string)Str, Base); }
		/// <summary>
		/// Uses base 10 and throws on malformed text, unlike TextToInt32.
		/// </summary>
		public static int TextToInt32Exception(this Text Str) { return TransformText.TextToInt32Exception(Str, 10); }
		/// <summary>
		/// Any failure, including a base other than 2, 8, 10 or 16, returns 0, so a parsed "0"
		/// looks the same.
		/// </summary>
		public static int TextToInt32(this Text Str, int Base)
		{
			try { return Convert.ToInt32((string)Str, Base); }
			catch (Exception) { return 0; }
		}
		public static int TextToInt32(this Text Str) { return TransformText.TextToInt32(Str, 10); }

		/// <summary>
		/// Convert a Text to an Integer. The 'Str' may contain numbers and characters which are not part of
		/// that specific numerical base.
		/// </summary>
		/// <param name="Str">Input String which may contain characters not conforming with the associated base.</param>
		/// <param name="Base">Defines the base for the input String: 2, 8, 10, 16</param>
		/// <returns>Returns 0, if the conversion fails.</returns>
		public static long TextToInt64(this Text Str, int Base)
		{
			try { return Convert.ToInt64((string)Str, Base); }
			catch (Exception) { return 0; }
		}

		/// <summary>
		/// Convert a Text to an Integer. The 'Str' may contain numbers and characters which are not part of the Base 10.
		/// </summary>
		/// <param name="Str">Input String which may contain characters not conforming with the associated base.</param>
		/// <returns>Returns 0, if the conversion fails.</returns>
		public static long TextToInt64(this Text Str) { return TextToInt64(Str, 10); }
	}
}
