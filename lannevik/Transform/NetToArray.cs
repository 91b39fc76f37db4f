/*
 * Turns an object into bytes by reading, through reflection, the public fields of T. It
 * concatenates an encoding of each field in the order GetFields returns them. GetStructure walks
 * the fields into a MemoryStream, and GetValue picks each encoding from the field type's full
 * name. Numeric, bool and char fields get fixed-size BitConverter bytes and byte arrays are
 * written as they are. Strings get an encoded length written before the string bytes. Field names
 * are read but not written, so a reader must know T's layout.
 */
using System;
using System.Reflection;
using System.Text;
using System.IO;
using lannevik.Types;
//-------------------------------------------------------------------
namespace lannevik.Transform
{
    //-------------------------------------------------------------------
    public class NetToArray<T>
    {
        //---------------------------------------------------------------
        public byte[] As(object Obj)
        {
            return GetStructure(Obj);
        }
        //---------------------------------------------------------------
        public static byte[] Get(object Obj)
        {
            NetToArray<T> nta = new NetToArray<T>();
            return nta.As(Obj);
        }
        //------------------------------------------------------------------
        private byte[] GetStructure(object Obj)
        {
            string FieldName;
            object FieldValue;
            byte[] FieldBytes;
            byte[] FieldPrefix;
            MemoryStream MS = new MemoryStream();

            // Obj must be a T, or derived from one, for GetValue to read each field from it.
            foreach (FieldInfo Info in typeof(T).GetFields())
            {
                FieldName = Info.Name;
                FieldValue = Info.GetValue(Obj);
                FieldBytes = GetValue(FieldValue, Info, out FieldPrefix);
                if (FieldPrefix != null)
                {
                    MS.Write(FieldPrefix, 0, FieldPrefix.Length);
                }
                MS.Write(FieldBytes, 0, FieldBytes.Length);
            }
            // Rewinds the stream and copies all of it into an array of exactly its length.
            MS.Flush();
            MS.Seek(0, SeekOrigin.Begin);
            FieldBytes = new byte[MS.Length];
            MS.Read(FieldBytes, 0, (int)MS.Length);
            return FieldBytes;
        }
        //---------------------------------------------------------------
        private byte[] GetValue(object Value, FieldInfo FI, out byte[] Prefix)
        {
            byte[] Result = null;
            Prefix = null;
            // Cases match FieldType.ToString(), the full type name, so enums, nested structures
            // and other types fall to the default.
            switch (FI.FieldType.ToString())
            {
                //************************************
                case "System.Boolean":
                    Result = BitConverter.GetBytes((Boolean)Value);
                    break;
                case "System.UInt16":
                    Result = BitConverter.GetBytes((UInt16)Value);
                    break;
                case "System.Int16":
                    Result = BitConverter.GetBytes((Int16)Value);
                    break;
                case "System.UInt":
                case "System.UInt32":
                    Result = BitConverter.GetBytes((UInt32)Value);
                    break;
                case "System.Int":
                case "System.Int32":
                    // BitConverter writes in the machine's byte order; an Int32 field of 5 becomes
                    // four bytes with 5 in the low-order one.
                    Result = BitConverter.GetBytes((Int32)Value);
                    break;
                case "System.Long":
                case "System.Int64":
                    Result = BitConverter.GetBytes((Int64)Value);
                    break;
                case "System.ULong":
                case "System.UInt64":
                    Result = BitConverter.GetBytes((UInt64)Value);
                    break;
                case "System.Byte":
                    Result = new byte[] { (byte)Value };
                    break;
                case "System.Byte[]":
                    // Written without a length, so a reader cannot find where it ends unless the
                    // size is known.
                    Result = (byte[])Value;
                    break;
                case "System.Char":
                    // A char takes two bytes.
                    Result = BitConverter.GetBytes((char)Value);
                    break;
                case "System.Single":
                    Result = BitConverter.GetBytes((Single)Value);
                    break;
                case "System.Double":
                    Result = BitConverter.GetBytes((Double)Value);
                    break;
                case "System.Decimal":
                    Result = TransformDecicmal.DecimalToArray((Decimal)Value);
                    break;
                case "System.String":
                    Result = TransformString.StringToArray((string)Value, EncodingTypes.Ansi);
                    // The length counts the encoded bytes, not the characters, as produced by
                    // TransformString for the Ansi encoding.
                    Prefix = TransformInt.IntToArray(Result.Length);
                    break;
                default:
                    // Any other type writes a single zero byte, whatever its value.
                    Result = new byte[1];
                    Result[0] = (byte)0;
                    break;
            }
            return Result;
        }
    }
}
