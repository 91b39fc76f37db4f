/*
 * Helpers that turn strings into other types, map EncodingTypes values to Encoding objects, read
 * strings from bytes or memory streams and write integers as Roman numerals. The generic
 * conversion lets ChangeType's exception escape, while the two non-generic ones return null
 * instead.
 */
using System;
using System.Text;
using System.IO;

namespace lannevik.Text
{
	public static class Convert
	{
		public static T ToTypeof<T>(string Text)
		{
			return (T)System.Convert.ChangeType(Text, typeof(T));
		}

		public static object ToTypeof(string str, string type)
		{
			// An unknown type name gives null; Type.GetType needs a namespace-qualified name.
			if (System.Type.GetType(type) == null)
				return null;

			try
			{
				return System.Convert.ChangeType(str, Type.GetType(type));
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static object ToTypeof(string str, Type type)
		{
			if (type == null)
				return null;

			try
			{
				return System.Convert.ChangeType(str, type);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Method to get an Encoding-Object from an EncodingType of the "EncodingTypes" enumeration.
		/// </summary>
		/// <param name="EncodingType">From enumeration "EncodingTypes"</param>
		/// <returns>Encoding-Object from the EncodingType</returns>
		public static System.Text.Encoding GetEncoding(EncodingTypes EncodingType)
		{
			switch (EncodingType)
			{
				// Unknown is treated like ANSI and gets the system default encoding.
				case EncodingTypes.ANSI:
				case EncodingTypes.Unknown:
					return System.Text.Encoding.Default;
				case EncodingTypes.ASCII:
					return System.Text.Encoding.ASCII;
				case EncodingTypes.ExtendedASCII:
					return lannevik.Transform.TransformEncodingType.ExtendedAscii;
				case EncodingTypes.UTF16BE:
					// The second argument false means no byte order mark in the preamble.
					return new System.Text.UnicodeEncoding(true, false);
				case EncodingTypes.UTF16LE:
					return new System.Text.UnicodeEncoding(false, false);
				case EncodingTypes.UTF8:
					return System.Text.Encoding.UTF8;
				default:
					return lannevik.Transform.TransformEncodingType.ExtendedAscii;
			}
		}

		/// <summary>
		/// Reads a zero-terminated string out of a byte array.
		/// </summary>
		public static string FromCString(byte[] Data, Int32 Offset, Int32 Length)
		{
			var txt = lannevik.Transform.TransformArray.ArrayToText(Data, Offset, Length, lannevik.Transform.TransformEncodingType.ExtendedAscii);
			// The text is cut before the first NUL; without one, the whole decoded text is
			// returned.
			var idx = txt.IndexOfChar('\0');
			if (idx == -1)
				return txt;

			return txt.Lefttext(idx);
		}

		public static string FromMemoryStream(System.IO.MemoryStream MemStream)
		{
			// Reading starts at the stream's current position, so a freshly written stream must be
			// rewound first.
			var stream = new StreamReader(MemStream);
			return stream.ReadToEnd();
		}

		public static string ToRoman(this int Value)
		{
			System.Text.StringBuilder sb;

			int[] decima = new[] { 1, 4, 5, 9, 10, 40, 50, 90, 100, 400, 500, 900, 1000 };
			string[] roman = new[] { "I", "IV", "V", "IX", "X", "XL", "L", "XC", "C", "CD", "D", "CM", "M" };

			sb = new System.Text.StringBuilder();
			// Each pass subtracts the largest table value not above Value: 1994 gives M, CM, XC,
			// IV, so MCMXCIV. Zero or negative input yields an empty string.
			while (Value > 0)
			{
				for (int i = decima.Length - 1; i >= 0; i--)
				{
					if (Value / decima[i] >= 1)
					{
						Value -= decima[i];
						sb.Append(roman[i]);
						break;
					}
				}
			}
			return sb.ToString();
		}
	}
}
