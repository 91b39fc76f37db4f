/*
 * Extension methods that convert a long to a char, a hex string, its BitConverter bytes or an enum
 * value.
 */
using System;
using System.Text;

namespace lannevik.Transform
{
    using Enum = System.Enum;
    //-------------------------------------------------------------------
    public static class TransformLong
    {
        //-------------------------------------------------------------------
        public static char LongToChar(this long I)
        {
            // Values outside the char range throw OverflowException.
            return Convert.ToChar(I);
        }
        //-------------------------------------------------------------------
        public static string LongToHex(this long Value)
        {
            // Gives at least four uppercase hex digits: 255 becomes 00FF and 70000 becomes 11170.
            return Value.ToString("X4");
        }
        //---------------------------------------------------------------
        public static byte[] LongToArray(this long Value)
        {
            return BitConverter.GetBytes(Value);
        }
        //---------------------------------------------------------------
        public static T LongToEnum<T>(this long Value)
        {
            // Enum.ToObject accepts values that no member is defined for.
            return (T)Enum.ToObject(typeof(T), Value);
        }
    }
}
