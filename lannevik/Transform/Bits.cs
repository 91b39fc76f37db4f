/*
 * Converts between whole bytes and arrays of 4- or 6-bit values, one value per byte, and maps
 * 6-bit values onto a 64-character alphabet (A–Z, a–z, 0–9, '-', '_').
 */
#region Directives

using System;

using lannevik.Types;

#endregion

namespace lannevik.Transform
{
	using Text = lannevik.Types.Text;
	public static class Bits
	{
		/// <summary>
		/// Packs 4- or 6-bit values, least significant first, into bytes. With Bits 6, four values
		/// become three bytes; with Bits 4, each byte is one value ORed with the next one shifted
		/// left by 4.
		/// </summary>
		public static byte[] BitsToArray(this byte[] Value, int Bits)
		{
			if (Bits != 6 && Bits != 4)
				throw new Exception("Allowed values for Bits: 4, 6");
			uint Low, High;
			byte[] Out = new byte[(Value.Length * Bits) / 8];
			int iByte, iOut = 0, BitsUsed = 0;
			for (iByte = 0; iByte < Out.Length; iByte++)
			{
				Low = Value[iOut];
				Low = Low >> BitsUsed;
				iOut++;
				High = Value[iOut];
				High = ((uint)Value[iOut] << (Bits - BitsUsed));
				Low |= High;
				Out[iByte] = (byte)Low;
				BitsUsed += (8 - Bits);
				// Once the leftover bits of the current value are used up, it is skipped, so the
				// next byte starts on a fresh value.
				if (BitsUsed >= Bits) { BitsUsed -= Bits; iOut++; }
			}
			return Out;
		}

		public static Text BitArrayToText64(this byte[] Bits)
		{
			Text Out = new Text();
			int ch;
			foreach (byte b in Bits)
			{
				if (b < 26)
				{
					ch = 'A'; ch += b;
					Out.AppendChar(TransformInt.IntToChar(ch));
				}
				else if (b < 52)
				{
					// 'G' plus 26 is 'a', so 26 maps to 'a' and 51 to 'z'.
					ch = 'G'; ch += b;
					Out.AppendChar(TransformInt.IntToChar(ch));
				}
				else if (b < 62)
				{
					// 52 minus 4 is 48, which is '0', so 52–61 map to the digits.
					ch = -4; ch += b;
					Out.AppendChar(TransformInt.IntToChar(ch));
				}
				else if (b == 62) Out.AppendChar('-');
				else if (b == 63) Out.AppendChar('_');
				else throw new Exception("Invalid value - maximum size of 63 exceeded with: " + b);
			}
			return Out;
		}
	}
}
