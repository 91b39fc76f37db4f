/*
 * Extensions converting a char to a byte, an Int32 code, a string, hex text or an enum member.
 */
using System;
using lannevik.Generics;

namespace lannevik.Transform
{
    using Enum = System.Enum;
    public static class TransformCharacter
    {
        // Provided here to compliment numbers conversions.
        public static byte CharToByte(this char Value)
        {
            // Convert.ToByte throws OverflowException for chars above 255.
            return Convert.ToByte(Value);
        }
        public static Int32 CharToInt32(this char Value)
        {
            return Convert.ToInt32(Value);
        }
        public static string CharToString(this char Value)
        {
            return Value.ToString() ?? "";
        }
        public static string CharToHex(this char Value)
        {
            // X2 sets only a minimum width, so a code such as 0x20AC gives four digits.
            return Convert.ToInt32(Value).ToString("X2");
        }

        // This routine is only useful where an enumeration has a char representation
        public static EnumName CharToEnum<EnumName>(this char Value)
        {
            var Array = Enumeration<EnumName>.ToCharArray();
            for (int I = 0; I < Array.Length; ++I)
            {
                if (Array[I] == Value)
                    return (EnumName)Enum.GetValues(typeof(EnumName)).GetValue(I);
            }

            return (EnumName) Enum.GetValues(typeof(EnumName)).GetValue(0);
        }
    }
}
