/*
 * Maps each supported fixed-size numeric type to its byte count, and lists the external file
 * extension names.
 */
using System;


namespace lannevik.Database  
{
    public class Helper
    {
        public static int SizeOf(Type PrimitiveType)
        {
            if (PrimitiveType == typeof(byte)) return 1;
            if (PrimitiveType == typeof(SByte)) return 1;
            if (PrimitiveType == typeof(Int16)) return 2;
            if (PrimitiveType == typeof(UInt16)) return 2;
            if (PrimitiveType == typeof(Int32)) return 4;
            if (PrimitiveType == typeof(UInt32)) return 4;
            if (PrimitiveType == typeof(Int64)) return 8;
            if (PrimitiveType == typeof(UInt64)) return 8;
            if (PrimitiveType == typeof(float)) return 4;
            if (PrimitiveType == typeof(double)) return 8;
            // Any other type, including bool, char and decimal, is rejected rather than given a
            // size.
            throw new Exception("Not a primitive type: " + PrimitiveType.ToString());
        }
    }

    internal enum ExternalFileExtensions
    {
        dip,
        tlog
    }
}
