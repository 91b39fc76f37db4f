/*
 * Extensions formatting a double with a default pattern of "0.00", or rounding it and writing it
 * in the invariant culture so the decimal separator is always a period.
 */
using System;
using System.Globalization;

namespace lannevik.Transform
{
    public static class TransformDouble
    {
        static string DefaultFormat = "0.00";
        public static string DoubleToText(this double D, string Format)
        {
            try
            {
                return D.ToString(Format);
            }
            catch (Exception)
            {
                return "";
            }
        }
        public static string DoubleToText(this double D)
        {
            return DoubleToText(D, DefaultFormat);
        }
        public static string DoubleToInvariant(this double D, int Decimals)
        {
            try
            {
                // Math.Round rounds halves to even, so 0.125 with 2 decimals gives 0.12. Decimals
                // outside 0 to 15 throw, which the catch turns into empty text.
                D = Math.Round(D, Decimals);
                // Trailing zeros are not kept, so 1.50 is written as "1.5".
                return Convert.ToString(D, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return "";
            }
        }
        public static string DoubleToInvariant(this double D)
        {
            return DoubleToInvariant(D, 2);
        }
    }
}
