/*
 * Reads a byte array into a new instance of T by walking T's public fields and decoding each one
 * from a running offset. GetStructure creates and boxes the instance, then passes the position and
 * the last field size by reference to GetValue. GetValue picks a decoder from the field type's
 * full name and advances the offset. Multi-byte numbers go through BitConverter, so they follow
 * the machine's byte order. Strings carry a 4-byte length prefix, and field types without a case
 * decode to null and consume one byte.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Drawing;

namespace lannevik.Transform
{
    // The returned object can be a value type or a struct.
    public class ArrayToNet<T>
    {
        /// <summary>
        /// Instance form of Get; each call starts again at offset zero because GetStructure keeps
        /// the position in locals.
        /// </summary>
        public T As(byte[] Data)
        {
            return GetStructure(Data);
        }
        public static T Get(byte[] Data)
        {
            var Conv = new ArrayToNet<T>();
            return Conv.GetStructure(Data);
        }
        T GetStructure(byte[] Data)
        {
            int Pos = 0, Size = 0;
            T Value;
            var Type = typeof(T);
            // Fields are written into this boxed copy, so for a struct T the unboxing below
            // returns the changed value; setting fields on an unboxed struct would change only a
            // copy.
            object Boxed = Activator.CreateInstance(Type);
            object Vale;
            // The bytes in Data must follow the order GetFields returns, which reflection does not
            // guarantee to be declaration order.
            foreach (FieldInfo FI in Type.GetFields())
            {
                Vale = GetValue(Data, Boxed, FI, ref Pos, ref Size);
                FI.SetValue(Boxed, Vale);
            }
            Value = (T) Boxed;
            return Value;
        }
        object GetValue(byte[] Data, object obj, FieldInfo FI, ref int pos, ref int size)
        {
            object Value = null;
            // Cases match the type's full name as a string, so an enum or nested struct field
            // falls to the default case.
            switch (FI.FieldType.ToString())
            {
                case "System.Boolean":
                    size = 1;
                    Value = BitConverter.ToBoolean(Data, pos);
                     break;
                case "System.UInt16":
                        size = 2;
                    Value = BitConverter.ToUInt16(Data, pos);
                    break;
                case "System.Int16":
                        size = 2;
                        Value = BitConverter.ToInt16(Data, pos);
                        break;
                case "System.UInt32":
                        size = 4;
                    Value = BitConverter.ToUInt32(Data, pos);
                    break;
                case "System.Int32":
                        size = 4;
                        Value = BitConverter.ToInt32(Data, pos);
                        break;
                case "System.Long":
                case "System.Int64":
                        size = 8;
                        Value = BitConverter.ToInt64 (Data, pos);
                    break;
                case "System.ULong":
                case "System.UInt64":
                        size = 8;
                    Value = BitConverter.ToUInt64 (Data, pos);
                    break;
                case "System.Byte":
                    size = 1;
                    Value = Data[pos];
                    break;
                case "System.Byte[]":
                    // The byte count comes from the array already in the new instance, which T's
                    // constructor allocates; a struct has none, so its field's MarshalAs SizeConst gives it.
                    System.Array FV = (System.Array)FI.GetValue(obj);
                    // For example, a field initialised as new byte[6] takes the next 6 bytes of
                    // Data.
                    size = FV != null ? FV.Length
                        : ((MarshalAsAttribute)Attribute.GetCustomAttribute(FI, typeof(MarshalAsAttribute))).SizeConst;
                    byte[] Array = new byte[size];
                    System.Array.Copy(Data, pos, Array, 0, size);
                    Value = Array;
                     break;
                case "System.Char":
                    size = 2;
                    Value = BitConverter.ToChar(Data, pos);
                    break;
                case "System.Single":
                    size = 4;
                    Value = BitConverter.ToSingle(Data, pos);
                break;
                case "System.Double":
                    size = 8;
                    Value = BitConverter.ToDouble(Data, pos);
                break;
                case "System.Decimal":
                    size = 16;
                    Value = TransformByteArray.ArrayToDecimal(Data, pos);
                break;
                case "System.String":
                    // For example, a prefix of 3 followed by three UTF-8 bytes consumes 7 bytes: 4
                    // here and size at the end.
                    size = TransformByteArray.ArrayToInt32(Data, pos);
                    pos += 4;
                    Value = TransformByteArray.ArrayToString(Data, pos, size, Types.EncodingTypes.UTF8);
                break;
                default: 
                    // Consuming one byte keeps the offset moving past field types that have no
                    // decoder.
                    size = 1;
                    Value = null;
                     break;
            }
            // Every case ends here, so the next field starts directly after this one.
            pos += size;
            return Value;
        }
    }   
}
