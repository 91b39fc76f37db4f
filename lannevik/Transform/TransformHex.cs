/*
 * Parses hexadecimal strings and Text into chars, bytes, longs, strings, byte arrays and images.
 * Several parsers return 0 on failure instead of throwing.
 */
using System;
using System.Text;
using System.Drawing;

using lannevik.Types;

namespace lannevik.Transform
{
	using Text = lannevik.Types.Text;
	public static class TransformHex
	{
		public static char HexToChar(this string Value) { return (char)Convert.ToUInt16(Value, 16); }

		/// <summary>
		/// Any parse failure gives 0, so invalid input cannot be told apart from "00".
		/// </summary>
		public static byte HexStringToByte(this string Str) { try { return Convert.ToByte(Str.Trim(), 16); } catch (Exception) { return 0; } }
		public static byte HexTextToByte(this Text Text) { try { return Convert.ToByte((string)Text, 16); } catch (Exception) { return 0; } }

		/// <summary>
		/// Convert a string with characters that are not part of the Base 16.
		/// </summary>
		/// <param name="Str">Input String which may contain characters not conforming with the Base 16.</param>
		/// <returns>Returns 0, if the conversion fails.</returns>
		public static long HexToInt64(this string Str)
		{
			long Out = 0;
			try { Out = Convert.ToInt64(Str.Trim(), 16); }
			catch (Exception) { Out = 0; }
			return Out;
		}

		public static string HexToString(this string HexText)
		{
			int i;
			string Out = "";
			// Each pair of hex digits becomes one char. The input length must be even, or the last
			// Substring throws.
			for (i = 0; i < HexText.Length; i += 2) Out += HexToChar(HexText.Substring(i, 2)).ToString();
			return Out;
		}

		public static string HexUtf8ToText(this string HexText) { return TransformByteArray.ArrayToString(HexToArray(HexText), Encoding.UTF8); }

		public static byte[] HexToArray(this string HexText)
		{
			int iByte;
			// Each two-character slice is parsed as one base-16 byte. The length must be even,
			// because an odd final slice runs past the end.
			byte[] byOut = new byte[HexText.Length / 2];
			for (iByte = 0; iByte < HexText.Length; iByte += 2) byOut[iByte / 2] = (byte)TransformString.StringToInt64(HexText.Substring(iByte, 2), 16);
			return byOut;
		}

		private static byte HighCharToByte(char Ch)
		{ if (Ch <= '9') return (byte)((Ch - '0') << 4); else return (byte)((Ch - 'A' + 10) << 4); }
		private static byte LowCharToByte(char Ch)
		{ if (Ch <= '9') return (byte)(Ch - '0'); else return (byte)(Ch - 'A' + 10); }
		/// <summary>
		/// Decodes pairs of upper-case hex digits by hand through the nibble helpers below.
		/// </summary>
		public static byte[] HexToArray(this Text HexText)
		{
			byte ByteCharacter;
			byte[] Output = new byte[HexText.Length / 2];
			for (int i = 0; i < HexText.Length; i++)
			{
				ByteCharacter = HighCharToByte(HexText[i]);
				// i is advanced a second time inside the loop, so it is odd here and i / 2 is the
				// index of the pair: i = 1 writes byte 0.
				i++;
				ByteCharacter |= LowCharToByte(HexText[i]);
				Output[i / 2] = ByteCharacter;
			}
			return Output;
		}

		/// <summary>
		/// This function will convert a Hexadecimal string into a Image object.
		/// </summary>
		public static Image HexToImage(this string Text)
		{
			if (Text == null || Text.Length == 0) return null;
			// Hex text wrapped over several lines has its CRLF pairs removed before the digits are
			// parsed.
			if (Text.Contains("\n")) Text = Text.ReplaceAllString("\r\n", "", true);
			return TransformByteArray.ArrayToImage(HexToArray(Text));
		}
	}
}
