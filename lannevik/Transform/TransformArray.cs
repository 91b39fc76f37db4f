/*
 * Converts byte arrays to strings, Text, Base64, hexadecimal, images, numbers and arrays of small
 * bit groups, and compares arrays byte by byte. The string and Text overloads funnel into the
 * Offset/Length overload taking a System.Text.Encoding, mapping EncodingTypes values through
 * TransformEncodingType.GetEncoding; overloads given no encoding use
 * TransformEncodingType.ExtendedAscii.
 */
using System;
using System.Drawing;
using lannevik.Types;

namespace lannevik.Transform
{
	using Text = lannevik.Types.Text;
	public static class TransformArray
	{
		public static string ArrayToString(this byte[] Data)
		{
			return TransformArray.ArrayToString(Data, lannevik.Transform.TransformEncodingType.ExtendedAscii);
		}

		public static string ArrayToString(this byte[] Data, System.Text.Encoding Encoding)
		{
			return Encoding.GetString(Data);
		}

		public static string ArrayToString(this byte[] Data, int Offset, int Length, System.Text.Encoding Encoding)
		{
			return Encoding.GetString(Data, Offset, Length);
		}

		public static string ArrayToString(this byte[] Data, int Offset, int Length)
		{
			return TransformArray.ArrayToString(Data, Offset, Length, lannevik.Transform.TransformEncodingType.ExtendedAscii);
		}

		public static string ArrayToString(this byte[] Data, int Offset, int Length, EncodingTypes EncodingType)
		{
			return TransformArray.ArrayToString(Data, Offset, Length, TransformEncodingType.GetEncoding(EncodingType));
		}

		public static string ArrayToString(this byte[] Data, EncodingTypes EncodingType)
		{
			return TransformArray.ArrayToString(Data, 0, Data.Length, TransformEncodingType.GetEncoding(EncodingType));
		}

		public static Text ArrayToText(this byte[] Data, int Offset, int Length, System.Text.Encoding Encoding)
		{
			// The cast relies on a conversion from string to Text declared on Text.
			return (Text)Encoding.GetString(Data, Offset, Length);
		}

		public static Text ArrayToText(this byte[] Data, int Offset, int Length, EncodingTypes EncodingType)
		{
			return TransformArray.ArrayToText(Data, Offset, Length, TransformEncodingType.GetEncoding(EncodingType));
		}

		public static Text ArrayToText(this byte[] Data, EncodingTypes EncodingType)
		{
			return TransformArray.ArrayToText(Data, 0, Data.Length, TransformEncodingType.GetEncoding(EncodingType));
		}

		public static string ConvertFromBase64String(byte[] binary)
        {
			// Decodes binary as text through the ExtendedASCII encoding.
			return TransformEncodingType.GetEncoding(EncodingTypes.ExtendedASCII).GetString(binary);
        }
		/// <summary>
		/// Compares Left to Right, returns if they are bit equal
		/// </summary>
		/// <param name="Left"></param>
		/// <param name="Right"></param>
		/// <returns></returns>
		public static bool Compare(this byte[] Left, byte[] Right)
		{
			// Two null arrays count as equal and one null as unequal; otherwise the lengths and
			// every byte must match, stopping at the first difference.
			if(Left==null && Right==null)
				return true;
			if(Left==null || Right==null)
				return false;
			if(Left.Length!=Right.Length)
				return false;
			for(int i=0;i<Left.Length;i++)
			{
				if(Left[i]!=Right[i])
					return false;
			}
			return true;
		}

		public static string ArrayToBase64(this byte[] Value)
        {
			// InsertLineBreaks breaks the output every 76 characters.
			return Convert.ToBase64String(Value, Base64FormattingOptions.InsertLineBreaks);
        }

		public static string ArrayToCleanBase64(this byte[] binary)
        {
			// Only '/' is replaced, by '_'; '+' and '=' padding remain, so decoding needs the
			// reverse replacement before Convert.FromBase64String.
			return Convert.ToBase64String(binary).Replace('/', '_');
		}

		
		private static byte LowCharToByte(char Ch)
		{
			// Maps '0' to '9' onto 0 to 9 and uppercase letters from 'A' on to 10 and up, e.g. 'C'
			// gives 67 - 65 + 10 = 12; lowercase letters do not map to 10 to 15.
			return (byte)((Ch <= '9') ? (Ch - 48) : ((Ch - 65) + 10));
		}

		/// <summary>
		/// Converts an array into a hexadecimal string
		/// </summary>
		/// <param name="Value"></param>
		/// <returns></returns>
		public static Text ArrayToHexText(this byte[] Value)
		{
			Text t=new Text((Value.Length<1));
			for(int i=0;i<Value.Length;i++)
			{
				// Each byte's ByteToHexText form is appended in array order.
				t.AppendText(Value[i].ByteToHexText());
			}
			return t;
		}

		public static string ArrayToHexString(this byte[] Value)
		{
			System.Text.StringBuilder sb=new System.Text.StringBuilder();
			for(int i=0;i<Value.Length;i++)
			{
				sb.Append(Value[i].ByteToHexString());
			}
			return sb.ToString();
		}

		/// <summary>
		/// Converts an array into an image
		/// </summary>
		/// <param name="Image"></param>
		/// <returns></returns>
		public static Image ArrayToImage(this byte[] Image)
		{
			// Null or empty input gives null, and a decoded object that is not an Image also gives
			// null through the as cast.
			if(Image==null || Image.Length==0) return null;
			ImageConverter ic=new ImageConverter();
			return ic.ConvertFrom(Image) as Image;
		}

		public static bool ArrayToBoolean(this byte[] Value,int Index)
		{
			return BitConverter.ToBoolean(Value,Index);
		}
		
		public static int ArrayToInt32(this byte[] Value,int Index)
		{
			// BitConverter reads bytes in the machine's byte order, so data written on a system of
			// the other endianness decodes differently.
			return BitConverter.ToInt32(Value,Index);
		}

		public static decimal ArrayToDecimal(this byte[] Value, int Index)
		{
			// Reads 16 bytes from Index as four Int32 values: the low, middle and high words of
			// the 96-bit integer, then the flags word holding scale and sign, the layout
			// decimal(int[]) expects. For example, Index 0 reads bytes 0-3, 4-7, 8-11 and 12-15.
			int[] bits=new int[4];
			for(int i=0;i<4;i++)
			{
				bits[i]=Value.ArrayToInt32(Index + i * 4);
			}
			return new decimal(bits);
		}

		/// <summary>
		/// Converts a byte array into an array of "Bits" bit numbers.
		/// </summary>
		/// <param name="Value"></param>
		/// <param name="Bits">Allowed values: 4,6 (n bits number => 0-(2 pow n)-1</param>
		/// <returns></returns>
		public static byte[] ArrayToBits(this byte[] Value,int Bits)
		{
			// Splits the bytes into groups of Bits bits, least significant bits first, each stored
			// in its own byte.
			if(Bits!=6 && Bits!=4)
				throw new Exception("Allowed values for Bits: 4, 6");
			uint temp,bits2;
			// Bits=6 gives 0x3F and Bits=4 gives 0x0F.
			byte mask=(byte)(0xff>>(8-Bits));
			// Rounds up so trailing bits form one last zero-padded group; e.g. 1 byte with Bits=6
			// gives (8+5)/6 = 2 results, the second holding the top 2 bits. Empty input gives an
			// empty array.
			byte[] result=new byte[((Value.Length*8)+Bits-1)/Bits];
			int ri=0;
			int vi=0;
			int bI=0;
			for(ri=0;ri<result.Length;ri++)
			{
				temp=Value[vi];
				// When the group crosses into the next byte, that byte is placed above the current
				// one and vi moves to it; on the last byte there is no next byte, so the missing
				// high bits stay zero.
				if((bI+Bits)>8 && vi<Value.Length-1)
				{
					vi += 1;
					bits2 = ((uint)Value[vi]) << 8;
					temp |= bits2;
				}
				// bI is the bit position of the group within the current byte; shifting down by it
				// and masking keeps exactly Bits bits.
				temp = (byte)(temp >> bI);
				result[ri] = (byte)(temp & mask);
				bI += Bits;
				// Once bI reaches 8 it wraps into the next byte; vi already advanced in the
				// crossing case, so it advances here only when the group ended exactly on a byte
				// boundary. Example Bits=4, Value {0xAB}: results 0x0B then 0x0A.
				if(bI>=8)
				{
					bI -= 8;
					if(bI==0)
						vi++;
				}
			}
			return result;
		}
	}
}
