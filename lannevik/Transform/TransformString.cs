/*
 * Parses and converts strings into Text objects, colours, numbers, enums, byte arrays, Base64 and
 * XML-escaped text, and also turns an int into Roman numerals. The numeric parsers come in pairs.
 * The ...Exception variants let Convert's errors propagate, while StringToInt32, StringToFloat and
 * StringToDecimal return zero on any failure, so a real zero and bad input look the same. The
 * ToTypeof overloads that take a type return null both for an unknown type and for a failed
 * conversion. Overloads without a base or encoding pass base 10 or a default encoding type to the
 * fuller overload.
 */
using System;
using System.Drawing;
using System.Text;
using lannevik.Types;
using lannevik.Generics;

namespace lannevik.Transform {
	using Text = lannevik.Types.Text;
	using Enum = System.Enum;
	public static class TransformString {
		public static Text ToText(this string Text) {
			return new Text(Text);
		}
		public static Color ToColor(this string Color) {
			int R, G, B;
			var Length = Color.Length;
			// Only the last six characters are read, so "#FF8000" and "FF8000" give the same
			// colour; shorter input throws. The colour is opaque.
			R = ((Color.Substring((Length - 6), 2).HexStringToByte()) << 16);
			G = ((Color.Substring((Length - 4), 2).HexStringToByte()) << 8);
			B = ((Color.Substring((Length - 2), 2).HexStringToByte()));
			// R | G | B packs the three bytes into an int with a zero alpha byte, which the outer
			// FromArgb replaces.
			return System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(R | G | B));
		}
		public static T ToTypeof<T>(this string Text) {
			var Result = (T)Convert.ChangeType(Text, typeof(T));
			return Result;
		}
		public static object ToTypeof(this string str, string type) {
			// Type.GetType resolves a name outside the calling assembly and the core library only
			// when it is assembly-qualified, and returns null otherwise.
			Type conv = Type.GetType(type);
			if (conv == null) { return null; }
			try {
				var Result = Convert.ChangeType(str, conv);
				return Result;
			} catch (Exception) {
				return null;
			}
		}
		public static object ToTypeof(this string str, Type type) {
			if (type == null) { return null; }
			try {
				return Convert.ChangeType(str, type);
			} catch (Exception) {
				return null;
			}
		}
		public static int StringToInt32Exception(this string Str, int Base) {
			return Convert.ToInt32(Str, Base);
		}
		public static int StringToInt32Exception(this string Str) {
			return Str.StringToInt32Exception(10);
		}
		/// <summary>
		/// Convert.ToInt32 accepts only bases 2, 8, 10 and 16, so any other base also lands in the
		/// catch and yields 0.
		/// </summary>
		public static int StringToInt32(this string Str, int Base) {
			int Result;
			try {
				Result = Convert.ToInt32(Str, Base);
			} catch {
				Result = 0;
			}
			return Result;
		}
		public static int StringToInt32(this string Str) {
			return Str.StringToInt32(10);
		}
		public static long StringToInt64Exception(this string Str, int Base) {
			return Convert.ToInt64(Str, Base);
		}
		public static long StringToInt64Exception(this string Str) {
			return Str.StringToInt64Exception(10);
		}
		public static long StringToInt64(this string Str, int Base) {
			return Convert.ToInt64(Str.Trim(), Base);
		}
		public static long StringToInt64(this string str) {
			return str.StringToInt64(10);
		}
		/// <summary>
		/// Parses the text as a double using the current culture, then narrows it to float.
		/// </summary>
		public static float StringToFloat(this string str) {
			try {
				return (float)Convert.ToDouble(str);
			} catch {
				return 0f;
			}
		}
		public static decimal StringToDecimal(this string str) {
			decimal Result;
			try {
				Result = Convert.ToDecimal(str);
			} catch {
				Result = 0m;
			}
			return Result;
		}
		public static string StringToBase64(this string Str) {
			return ByteOrderMark.GetEncoding(EncodingTypes.UTF8, false).GetBytes(Str).ArrayToCleanBase64();
		}
		public static string StringToCleanBase64(this string Str) {
			// Same as StringToBase64, but every '/' is turned into '_'.
			return ByteOrderMark.GetEncoding(EncodingTypes.UTF8, false).GetBytes(Str).ArrayToCleanBase64().Replace('/', '_');
		}
		public static string StringToXmlText(this string Str) {
			if (Str == null) {
				return null;
			}
			var Sb = new StringBuilder();
			for (var i = 0; i < Str.Length; ++i) {
				var ch = Str[i];
				// Control characters other than CR, LF and tab are dropped rather than escaped.
				if (ch < 32) {
					switch (ch) {
						case '\r':
							// &ret;, &lf;, &tab; and &circ; are not among XML's five predefined
							// entities, so the reading side must map them back.
							Sb.Append("&ret;");
							break;
						case '\n':
							Sb.Append("&lf;");
							break;
						case '\t':
							Sb.Append("&tab;");
							break;
					}
					continue;
				}
				switch (ch) {
					case '&':
						Sb.Append("&amp;");
						break;
					case '\'':
						Sb.Append("&apos;");
						break;
					case '>':
						Sb.Append("&gt;");
						break;
					case '<':
						Sb.Append("&lt;");
						break;
					case '"':
						Sb.Append("&quot;");
						break;
					case '^':
						Sb.Append("&circ;");
						break;
					default:
						Sb.Append(ch);
						break;
				}
			}
			return Sb.ToString();
		}
		public static byte[] StringToArray(this string Text) {
			return Text.StringToArray(lannevik.Transform.TransformEncodingType.ExtendedAscii);
		}
		public static byte[] StringToArray(this string Text, Encoding Encoding) {
			return Encoding.GetBytes(Text);
		}
		public static byte[] StringToArray(this string Text, EncodingTypes EncodingType) {
			return Text.StringToArray(ByteOrderMark.GetEncoding(EncodingType, false));
		}
		public static EnumName StringToEnum<EnumName>(this string Value) {
			// Enum.Parse is case-sensitive here. It also accepts numeric strings and
			// comma-separated names, and throws on an unknown name.
			return (EnumName)Enum.Parse(typeof(EnumName), Value);
		}
		public static Enum StringToEnum(this string Value, Type EnumType) {
			return (Enum)Enum.Parse(EnumType, Value);
		}
		/// <summary>
		/// Uses greedy subtraction, where each pass takes the largest table value not above what
		/// remains. For example, 1994 gives M (leaving 994), CM (94), XC (4) and IV, so MCMXCIV.
		/// Zero or negative input returns an empty string.
		/// </summary>
		public static string ToRoman(this int Value) {
			var Values = new int[] { 1, 4, 5, 9, 10, 40, 50, 90, 100, 400, 500, 900, 1000 };
			var NumerlaEncoding = new string[] { "I", "IV", "V", "IX", "X", "XL", "L", "XC", "C", "CD", "D", "CM", "M" };
			var Result = new StringBuilder();
			while (Value > 0) {
				for (var LoopIndex = Values.Length - 1; LoopIndex >= 0; LoopIndex--) {
					if ((Value / Values[LoopIndex]) >= 1) {
						Value -= Values[LoopIndex];
						Result.Append(NumerlaEncoding[LoopIndex]);
						break;
					}
				}
			}
			return Result.ToString();
		}
	}
}
