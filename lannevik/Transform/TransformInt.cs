/*
 * Small conversions from an int to bool, char, hex strings, bytes, enum values and padded decimal
 * text, mostly thin wrappers over Convert, BitConverter and Enum.
 */
using System;
using lannevik.Types;

namespace lannevik.Transform {
	using Enum = System.Enum;
	using Text = lannevik.Types.Text;
	public static class TransformInt {
		public static bool IntToBool(this int I) {
			return Convert.ToBoolean(I);
		}
		public static char IntToChar(this int I) {
			return Convert.ToChar(I);
		}
		/// <summary>
		/// X4 gives at least four upper-case digits, so 255 becomes 00FF while -1 gives FFFFFFFF.
		/// </summary>
		public static string IntToHex(this int Value) {
			return Value.ToString("X4");
		}
		public static byte[] IntToArray(this int Value) {
			return BitConverter.GetBytes(Value);
		}
		public static T IntToEnum<T>(this int Value) {
			return (T)Enum.ToObject(typeof(T), Value);
		}
		public static object IntToEnum(this int Value, Type EnumType) {
			return Enum.ToObject(EnumType, Value);
		}
		public static string IntToText(this int Value) {
			return Value.IntToText("###,###,###,##0");
		}
		public static string IntToText(this int Value, string format) {
			// Padding to the format's length right-aligns the numbers. The default format is 15
			// characters long.
			return Value.ToString(format).PadLeft(format.Length);
		}
		public static Text IntToHexText(this int Value) {
			byte[] aBytes;
			aBytes = BitConverter.GetBytes(Value);
			// Reversing on little-endian hosts puts the most significant byte first, so the hex
			// pairs read in normal order.
			if (BitConverter.IsLittleEndian) {
				Array.Reverse(aBytes);
			}
			Text Result = new Text();
			for (int iIndex = 0; iIndex < 4; iIndex++) {
				Result.AppendChar(aBytes[iIndex].ByteToHexChars(), 0, 2);
			}
			return Result;
		}
	}
}
