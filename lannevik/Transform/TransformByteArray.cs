/*
 * Conversions from byte arrays to structs, strings, Text, Base64, hex, images, numbers and packed
 * bit groups. The string and Text overloads pass their arguments on, filling in a default encoding
 * or offset and length, until an Encoding decodes the bytes.
 */
using System;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;

using lannevik.Types;

namespace lannevik.Transform
{
	using Text = lannevik.Types.Text;
	public static class TransformByteArray
	{
		/// <summary>
		/// Copies the first Marshal.SizeOf(T) bytes of BA into unmanaged memory and marshals them
		/// into a T. BA must hold at least that many bytes. The buffer is freed only after
		/// PtrToStructure has made the managed copy.
		/// </summary>
		public static T ByteArrayToStruct<T>(byte[] BA) where T : struct
		{
			Type Type = typeof(T);
			T Structure = (T)Activator.CreateInstance(Type);
			int Bytes = Marshal.SizeOf(Type);
			IntPtr Memory = Marshal.AllocHGlobal(Bytes);
			Marshal.Copy(BA, 0, Memory, Bytes);
			T FileHeader = (T)Marshal.PtrToStructure(Memory, Type);
			Marshal.FreeHGlobal(Memory);
			return FileHeader;
		}

		public static string ArrayToString(byte[] Data) { return Data.ArrayToString(lannevik.Transform.TransformEncodingType.ExtendedAscii); }
		public static string ArrayToString(byte[] Data, Encoding Encoding) { return Encoding.GetString(Data); }
		public static string ArrayToString(byte[] Data, int Offset, int Length, Encoding Encoding) { return Encoding.GetString(Data, Offset, Length); }
		public static string ArrayToString(byte[] Data, int Offset, int Length) { return Data.ArrayToString(Offset, Length, lannevik.Transform.TransformEncodingType.ExtendedAscii); }
		public static string ArrayToString(byte[] Data, int Offset, int Length, EncodingTypes EncodingType) { return Data.ArrayToString(Offset, Length, ByteOrderMark.GetEncoding(EncodingType, false)); }
		public static string ArrayToString(byte[] Data, EncodingTypes EncodingType) { return Data.ArrayToString(0, Data.Length, ByteOrderMark.GetEncoding(EncodingType, false)); }

		public static Text ArrayToText(byte[] Data, int Offset, int Length, Encoding Encoding) { return (Text)Encoding.GetString(Data, Offset, Length); }
		public static Text ArrayToText(byte[] Data, int Offset, int Length, EncodingTypes EncodingType) { return Data.ArrayToText(Offset, Length, ByteOrderMark.GetEncoding(EncodingType, false)); }
		public static Text ArrayToText(byte[] Data, EncodingTypes EncodingType) { return Data.ArrayToText(0, Data.Length, ByteOrderMark.GetEncoding(EncodingType, false)); }
		public static Text ArrayToText(byte[] Data) { return Data.ArrayToText(0, Data.Length, Encoding.UTF8); }

		/// <summary>
		/// This method converts a byte array into a String, using the Microsoft ASCII encoding.
		/// </summary>
		/// <param name="binary">byte array to be converted</param>
		public static string ConvertFromBase64String(byte[] binary) { return ByteOrderMark.GetEncoding(EncodingTypes.Ascii_MicrosoftOrEBCDIC, false).GetString(binary); }

		/// <summary>
		/// Two null arrays count as equal and a null array never equals a non-null one. Otherwise
		/// the lengths must match and then every byte.
		/// </summary>
		public static bool Compare(byte[] Left, byte[] Right)
		{
			if (Left == null) return Right == null;
			if (Right == null) return false;
			if (Left.Length != Right.Length) return false;
			for (int iArray = 0; iArray < Left.Length; iArray++) if (Left[iArray] != Right[iArray]) return false;
			return true;
		}

		/// <summary>
		/// InsertLineBreaks breaks the Base64 output into lines of 76 characters.
		/// </summary>
		public static string ArrayToBase64(byte[] Value) { return Convert.ToBase64String(Value, System.Base64FormattingOptions.InsertLineBreaks); }
		/// <summary>
		/// Only '/' is replaced. '+' and '=' padding stay as they are.
		/// </summary>
		public static string ArrayToCleanBase64(byte[] binary) { return Convert.ToBase64String(binary).Replace('/', '_'); }

		/// <summary>
		/// Maps '0'–'9' to 0–9 and the upper-case letters 'A'–'F' to 10–15.
		/// </summary>
		private static byte LowCharToByte(char Ch)
		{ if (Ch <= '9') return (byte)(Ch - '0'); else return (byte)(Ch - 'A' + 10); }

		public static Text ArrayToHexText(byte[] Value)
		{
			int iValue;
			Text Output = new Text((Value.Length < 1));
			// Each byte adds its own hex form in array order.
			for (iValue = 0; iValue < Value.Length; iValue++) Output.AppendText(Value[iValue].ByteToHexText());
			return Output;
		}

		public static string ArrayToHexString(byte[] Value)
		{
			int iValue;
			StringBuilder Output = new StringBuilder();
			for (iValue = 0; iValue < Value.Length; iValue++) Output.Append(Value[iValue].ByteToHexString());
			return Output.ToString();
		}

		public static Image ArrayToImage(byte[] Image)
		{
			// Null or empty input returns null without using the converter.
			if (Image == null || Image.Length == 0) return null;
			ImageConverter IC = new ImageConverter();
			// The bytes must hold an encoded image. The 'as' cast yields null if the converter
			// returns something other than an Image.
			return IC.ConvertFrom(Image) as Image;
		}

		public static bool ArrayToBoolean(byte[] Value, int Index) { return System.BitConverter.ToBoolean(Value, Index); }
		public static Int32 ArrayToInt32(byte[] Value, int Index) { return BitConverter.ToInt32(Value, Index); }
		/// <summary>
		/// Reads 16 bytes from Index as four Int32 values in platform byte order. The
		/// Decimal(int[]) constructor takes them as the low, middle and high words of the 96-bit
		/// integer, then the sign and scale flags.
		/// </summary>
		public static Decimal ArrayToDecimal(byte[] Value, int Index)
		{
			int iArray;
			int[] Parts = new int[4];
			for (iArray = 0; iArray < 4; iArray++) Parts[iArray] = Value.ArrayToInt32(Index + iArray * 4);
			return new Decimal(Parts);
		}

		/// <summary>
		/// Splits bytes into 4- or 6-bit values, least significant bits first, one per output byte.
		/// The count is rounded up. For example, 3 bytes at Bits 6 give 4 values, and 1 byte gives
		/// 2, the second holding the top 2 bits.
		/// </summary>
		public static byte[] ArrayToBits(byte[] Value, int Bits)
		{
			if (Bits != 6 && Bits != 4) throw new Exception("Allowed values for Bits: 4, 6");
			uint Low, High;
			// Mask of the low Bits bits: 63 for 6 and 15 for 4.
			byte TestValue = (byte)(255 >> (8 - Bits));
			byte[] Out = new byte[((Value.Length * 8) + Bits - 1) / Bits];
			int iByte, iValue = 0, BitsUsed = 0;
			for (iByte = 0; iByte < Out.Length; iByte++)
			{
				Low = Value[iValue];
				// A value that crosses into the next byte borrows that byte's bits. On the last
				// input byte there is no next byte, so the missing high bits stay zero.
				if ((BitsUsed + Bits > 8) && iValue < Value.Length - 1)
				{
					iValue++;
					High = (uint)Value[iValue] << 8;
					Low |= High;
				}
				Low = (byte)(Low >> BitsUsed);
				Out[iByte] = (byte)(Low & TestValue);
				BitsUsed += Bits;
				// Moves to the next input byte only when a value ends exactly on a byte boundary.
				// When a value crosses a boundary, the borrowing step above has already advanced.
				if (BitsUsed >= 8) { BitsUsed -= 8; if (BitsUsed == 0) iValue++; }
			}
			return Out;
		}
	}
}
