/*
 * Extensions formatting a decimal as text, with two decimals by default, and packing it into 16
 * bytes.
 */
using System;

namespace lannevik.Transform
{
    public static class TransformDecicmal
    {
        static string DefaultFormat = "0.00";
        public static string DecimalToText(this decimal D, string Format)
        {
            try
            {
                return D.ToString(Format);
            }
            catch (Exception)
            {
                // An invalid format string gives empty text instead of an exception.
                return "";
            }
        }
        public static string DecimalToText(this decimal D)
        {
            return DecimalToText(D, DefaultFormat);
        }
        public static byte[] DecimalToArray(this decimal Value)
        {
            byte[] ByteArrayValue = new byte[16];
            // GetBits gives four ints: the low, middle and high parts of the 96-bit integer, then
            // the sign and scale word. Each int is copied as 4 bytes in that order.
            int[] IA = decimal.GetBits(Value);
            for (int CN = 0; CN < 4; ++CN)
            {
                Array.Copy(TransformInt.IntToArray(IA[CN]), 0, ByteArrayValue, CN * 4, 4);
            }
            return ByteArrayValue;
        }
    }
}
