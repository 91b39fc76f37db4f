/*
 * Extensions that render a byte as a character or as two uppercase hex digits. ByteToHexText and
 * ByteToHexChars compute the digits by hand from the high and low nibbles instead of using string
 * formatting.
 */
using System;
using System.Linq;
using lannevik.Types;

namespace lannevik.Transform
{
	using Text = lannevik.Types.Text;
    public static class TransformByte
    {
        public static char ByteToChar(this byte Value)
        {
            // Maps the byte to the char with the same code, 0 to 255.
            return Convert.ToChar(Value);
        }
        public static string ByteToHexString(this byte Value)
        {            
            return Convert.ToInt32(Value).ToString("X2");
        }
        public static Text ByteToHexText(this byte Byte)
        {
            Int32 R;
            Text TB = new Text();
            R = Byte >> 4; // retain left
            // For 0xAB the high nibble is 10, which is over 9, so 10 + 'A' - 10 gives 'A'; the low
            // nibble 11 then gives 'B'.
            if (R <= 9)
                TB.Append((char)(R + '0'));
            else
                TB.Append((char)(R + ('A') - 10));
            R = Byte & 0xF; // retain right
            if (R <= 9)
                TB.Append((char)(R + '0'));
            else
                TB.Append((char)(R + ('A') - 10));
            return TB;
        }
        public static char[] ByteToHexChars(this byte Byte)
        {
            Int32 R;
            var CA = new char [2];
            R = Byte >> 4; // retain left
            // Same nibble-to-digit rule as ByteToHexText, written into a two-element array.
            if (R <= 9)
                CA[0] = (char) (R + '0');
            else
                CA[0] = (char)(R + ('A') - 10);
            R = Byte & 0xF; // retain right
            if (R <= 9)
                CA[1] = (char) (R + '0');
            else
                CA[1] = (char) (R + ('A') - 10);
            return CA;
        }
    }
}
