/*
 * Converts object graphs to a compact byte format and back. Serialize hands the object to a
 * mapping dispatcher that builds a tree of NodeBuffer and ValueBuffer entries. Each entry writes a
 * marker byte, a length-prefixed UTF-8 name and a one-byte type id, and the tree is flattened
 * depth-first through SerializeBuffer. DeserializeFull reads the first marker to pick the root
 * kind, rebuilds the same tree and passes it to an instance dispatcher that uses
 * BytesToInstanceTransformer to create objects. Type ids above the reserved range are assigned per
 * call, so both id caches are cleared at the start of every call and a stream must be read in the
 * order it was written.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using lannevik.Dispatcher;
using lannevik.Generics;
using lannevik.Crypt;

namespace lannevik.Transform
{
	using Enum = System.Enum;
    /// <summary>
    /// Holds per-instance type id caches and lazily created dispatchers, so one instance carries
    /// state across the calls it serves; the nested types supply the wire format, the value
    /// converters and the transformers the dispatchers use.
    /// </summary>
    public class Serializer
    {
        /// <summary>
        /// Ids from 30 upward name types outside the reserved set, and nothing here assigns the ids
        /// between 20 and 30. The first new type in a Serialize call gets 30, the next 31, and so
        /// on.
        /// </summary>
        private const int FIRST_FREE_TYPE_ID = 30;
        /// <summary>
        /// Reserved id for byte[], which has no TypeCode of its own because Type.GetTypeCode gives
        /// Object for it.
        /// </summary>
        private const int BYTE_ARRAY_TYPE_ID = 19;
        /// <summary>
        /// Reserved id written for a null Type, so a node or value without a type still takes one
        /// byte and reads back as null.
        /// </summary>
        private const int NULL_TYPE_ID = 20;

        /// <summary>
        /// Writer side: types already given an id in the current Serialize call; cleared at its
        /// start.
        /// </summary>
        private Dictionary<Type, int> type_to_id_cache = new Dictionary<Type, int>();
        /// <summary>
        /// Reader side: ids already resolved in the current DeserializeFull call; cleared at its
        /// start. An entry may hold null when a written name could not be resolved.
        /// </summary>
        private Dictionary<int, Type> id_to_type_cache = new Dictionary<int, Type>();
        /// <summary>
        /// Static and shared by all instances: resolved type names, so the assembly scan in GetType
        /// runs only once per name that resolves.
        /// </summary>
        static private Dictionary<string, Type> type_cache = new Dictionary<string, Type>();


        /// <summary>
        /// Writes a type as one id byte, followed by a length-prefixed UTF-8 full name only the
        /// first time a non-reserved type appears in the current call. Example: the first enum type
        /// seen yields [30][name length][name bytes], and every later occurrence of it yields only
        /// [30]. DeserializeValuesType relies on the name appearing at that same first occurrence.
        /// </summary>
        public byte[] SerializeValuesType(Type TheType)
        {
            int type_id;
            TypeCode type_code;
            string FullType;

            SerializeBuffer ret_val = new SerializeBuffer();

            if (TheType == null)
                return new byte[] { NULL_TYPE_ID }; // Standartized byte for null type!
            else
            {
                // Enums are kept out of this branch because GetTypeCode returns the code of their
                // underlying integer type; without this check an enum would be written as a plain
                // integer id and lose its enum type.
                if (TheType.BaseType != typeof(Enum))
                {
                    type_code = Type.GetTypeCode(TheType);
                    // TypeCode Boolean through String are 3 to 18, so these types need no name:
                    // the reader rebuilds them from the code alone. For example, int gives
                    // TypeCode.Int32 and is written as the single byte 9.
                    if (type_code >= TypeCode.Boolean && type_code <= TypeCode.String)
                        return new byte[] { (byte)type_code };

                    if (TheType == typeof(byte[]))
                        return new byte[] { BYTE_ARRAY_TYPE_ID };
                }
            }

            // Enums or types without specific reservations
            if (type_to_id_cache.ContainsKey(TheType))
            {
                type_id = type_to_id_cache[TheType];
                return new byte[] { (byte)type_id }; ;
            }

            // New ids follow the count of cached types, so within one call ids run without gaps
            // from 30 upward.
            type_id = type_to_id_cache.Count + FIRST_FREE_TYPE_ID;
            type_to_id_cache.Add(TheType, type_id);

            // our ids are 1 byte long
            ret_val.Add(new byte[] { (byte)type_id });

            // FullName is what GetType resolves on the reading side, first with Type.GetType and
            // then through every loaded assembly.
            FullType = TheType.FullName;
            ret_val.Add(SerializeTextUTF8.Serialize(FullType));
            return ret_val.GetBytes();
        }

        /// <summary>
        /// Reads one id byte at Offset and moves past it, and also past the name when the id is met
        /// for the first time in this call. Returns null for the null id, and also when a written
        /// name cannot be resolved.
        /// </summary>
        public Type DeserializeValuesType(byte[] Data, ref int Offset)
        {
            byte type_id = Data[Offset];
            Offset++;

            Type value_type;
            if (type_id >= (byte)TypeCode.Boolean && type_id <= (byte)TypeCode.String)
            {
                // Rebuilds the type from the TypeCode name, so id 9 becomes "System.Int32";
                // throwOnError true makes an unknown name throw instead of returning null.
                value_type = Type.GetType("System." + ((TypeCode)type_id).ToString(), true);
                return value_type;
            }

            // Checked before the reserved ids and before any name is read, because repeated
            // occurrences of a named type carry only the id byte.
            if (id_to_type_cache.ContainsKey(type_id))
                return id_to_type_cache[type_id];

            if (type_id == BYTE_ARRAY_TYPE_ID)
                return typeof(byte[]);

            if(type_id == NULL_TYPE_ID)
                return null;

            // First occurrence of a non-reserved id: the name follows directly, and the result is
            // cached under the id even when it is null.
            value_type = GetType(SerializeTextUTF8.Deserialize(Data, ref Offset));
            id_to_type_cache.Add(type_id, value_type);
            return value_type;
        }

        /// <summary>
        /// Resolves a type name through the static cache, then Type.GetType, then each assembly
        /// loaded in the current AppDomain in turn. A type from an assembly that is not loaded yet
        /// is not found, and a null result is not cached, so a later call tries the scan again.
        /// </summary>
        public static Type GetType(string TypeName)
        {
            Type TypeDechiphered;
            if (type_cache.ContainsKey(TypeName))
                return type_cache[TypeName];

            // Type.GetType with a name that is not assembly-qualified looks only in the calling
            // assembly and the core library, so other assemblies are reached through the scan
            // below.
            TypeDechiphered = Type.GetType(TypeName);
            if (TypeDechiphered != null)
            {
                type_cache.Add(TypeName, TypeDechiphered);
                return TypeDechiphered;
            }

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                TypeDechiphered = assembly.GetType(TypeName);
                if (TypeDechiphered != null)
                {
                    type_cache.Add(TypeName, TypeDechiphered);
                    return TypeDechiphered;
                }
            }

            return null;
        }

        /// <summary>
        /// The root entry's name is dropped here; DeserializeFull returns it as well.
        /// </summary>
        public object Deserialize(byte[] Data)
        {
            return DeserializeFull<object>(Data).Item2;
        }

        public T Deserialize<T>(byte[] Data)
        {
            return DeserializeFull<T>(Data).Item2;
        }

        /// <summary>
        /// Returns the root entry's name together with the rebuilt object. Data must not be empty,
        /// and its first byte must be the Node or Value marker; any other byte throws.
        /// </summary>
        public (string, T) DeserializeFull<T>(byte[] Data)
        {
            // Ids are local to one stream, so an entry left over from an earlier call could map a
            // reused id to the wrong type.
            id_to_type_cache.Clear();

            // Created on first use and kept for the rest of this instance's lifetime.
            if (ToInstanceDispatcher == null)
                ToInstanceDispatcher = new BytesToInstanceDispatcher(this);

            NodeBuffer node;
            ValueBuffer value;

            int BytePos = 0;
            T TheObject;
            // The root marker decides whether the whole stream is a node tree or one value entry.
            if (Data[BytePos] == (byte)BufferType.Node)
            {
                node = NodeBuffer.Deserialize(Data, ref BytePos, this);
                TheObject = ToInstanceDispatcher.Deserialize<T>(node);
                return (node.Name, TheObject);
            }
            else
            if (Data[BytePos] == (byte)BufferType.Value)
            {
                value = ValueBuffer.Deserialize(Data, ref BytePos, this);
                TheObject = ToInstanceDispatcher.Deserialize<T>(value);
                return (value.Name, TheObject);
            }
            else
                throw new Exception("Invalid data: unknown type!");
        }


        /// <summary>
        /// Maps Data into a buffer tree and flattens it into one array. Data must not be null,
        /// since GetType is called on it. Name becomes the root entry's name, which DeserializeFull
        /// returns first.
        /// </summary>
        public byte[] Serialize(string Name, object Data)
        {
            // Restarts type ids at 30 for this stream so that the first occurrence of each type
            // writes its name again.
            type_to_id_cache.Clear();

            if (ToMappingDispatcher == null)
                ToMappingDispatcher = new BytesToMappingDispatcher(this);

            var t = Data.GetType();
            return ToMappingDispatcher.Serialize(Name, Data).GetBytes();
        }

        /// <summary>
        /// Writes a type as a length-prefixed UTF-8 FullName; this is the payload for values whose
        /// own type is System.Type.
        /// </summary>
        public static byte[] SerializeTypeFullName(Type TheType)
        {
            return SerializeTextUTF8.Serialize(TheType.FullName);
        }
        /// <summary>
        /// Reads from offset 0 and resolves the name with Type.GetType alone, without the assembly
        /// scan that GetType above performs.
        /// </summary>
        public static Type DeserializeTypeFullName(byte[] Data)
        {
            int offset = 0;
            return Type.GetType(SerializeTextUTF8.Deserialize(Data, ref offset));
        }

        public Serializer()
        {
        }

        /// <summary>
        /// Converts between a value and its unmanaged marshalled layout; decimal and ordinary value
        /// types use this path.
        /// </summary>
        public static class Helper
        {
            /// <summary>
            /// Allocates unmanaged memory of Marshal.SizeOf bytes, writes the value's layout there,
            /// copies it into a managed array and frees the memory. For decimal this gives 16
            /// bytes.
            /// </summary>
            internal static byte[] SerializeStructure(object Value)
            {
                int Size = Marshal.SizeOf(Value);
                byte[] arr = new byte[Size];
                IntPtr ptr = Marshal.AllocHGlobal(Size);
                Marshal.StructureToPtr(Value, ptr, false);
                Marshal.Copy(ptr, arr, 0, Size);
                Marshal.FreeHGlobal(ptr);
                return arr;
            }

            /// <summary>
            /// Reverse of SerializeStructure: copies the first Marshal.SizeOf(ValuesType) bytes of
            /// Data into unmanaged memory and reads a boxed instance from it. Data must hold at
            /// least that many bytes, and any bytes beyond them are ignored.
            /// </summary>
            internal static object DeserializeStructure(byte[] Data, Type ValuesType)
            {
                int Size = Marshal.SizeOf(ValuesType);
                IntPtr ptr = Marshal.AllocHGlobal(Size);
                Marshal.Copy(Data, 0, ptr, Size);
                object obj = Marshal.PtrToStructure(ptr, ValuesType);
                Marshal.FreeHGlobal(ptr);
                return obj;
            }
        }


        /// <summary>
        /// Converters keyed by exact type, with fifteen entries; the Font and Enum converters are
        /// not in this table.
        /// </summary>
        public static readonly Dictionary<Type, ISerializer> Serializers = new Dictionary<Type, ISerializer> {
            { typeof(string), new StringSerializer() },
            { typeof(byte[]), new ByteArraySerializer() },
            { typeof(bool), new BoolSerializer() },
            { typeof(byte), new ByteSerializer() },
            { typeof(sbyte), new SByteSerializer() },
            { typeof(Int16), new Int16Serializer() },
            { typeof(UInt16), new UInt16Serializer() },
            { typeof(Int32), new Int32Serializer() },
            { typeof(UInt32), new UInt32Serializer() },
            { typeof(Int64), new Int64Serializer() },
            { typeof(UInt64), new UInt64Serializer() },
            { typeof(float), new FloatSerializer() },
            { typeof(double), new DoubleSerializer() },
            { typeof(decimal), new DecimalSerializer() },
            { typeof(DateTime), new DateTimeSerializer() }
        };

        /// <summary>
        /// Typed form of ISerializer; the non-generic base lets converters for different T share
        /// one dictionary.
        /// </summary>
        public interface ISerializer<T> : ISerializer
        {
            byte[] Serialize(T Value);
            T Deserialize(byte[] Value);
        }


        /// <summary>
        /// BitConverter writes one byte for a bool, and reading it back treats any non-zero byte as
        /// true.
        /// </summary>
        public class BoolSerializer : ISerializer<bool>
        {
            public byte[] Serialize(bool Value)
            {
                return BitConverter.GetBytes(Value);
            }
            public bool Deserialize(byte[] Value)
            {
                return BitConverter.ToBoolean(Value, 0);
            }
        }

        public class ByteSerializer : ISerializer<byte>
        {
            public byte[] Serialize(byte Value)
            {
                return BitConverter.GetBytes((short)Value);
            }
            public byte Deserialize(byte[] Value)
            {
                return Value[0];
            }
        }

        public class SByteSerializer : ISerializer<sbyte>
        {
            public byte[] Serialize(sbyte Value)
            {
                return BitConverter.GetBytes((short)Value);
            }
            public sbyte Deserialize(byte[] Value)
            {
                return (sbyte)Value[0];
            }
        }

        /// <summary>
        /// Identity converter: both directions return the same array instance, so the caller and
        /// the buffer share it.
        /// </summary>
        public class ByteArraySerializer : ISerializer<byte[]>
        {
            public byte[] Serialize(byte[] Value)
            {
                return Value;
            }
            public byte[] Deserialize(byte[] Value)
            {
                return Value;
            }
            public static byte[] Push(byte[] Value)
            {
                return Value;
            }
            public static byte[] Pull(byte[] Value)
            {
                return Value;
            }
        }

        /// <summary>
        /// Stores only Ticks as an 8-byte integer in the machine's byte order, so the restored
        /// DateTime has DateTimeKind.Unspecified whatever Kind the original had.
        /// </summary>
        public class DateTimeSerializer : ISerializer<DateTime>
        {
            public byte[] Serialize(DateTime Value)
            {
                return BitConverter.GetBytes(Value.Ticks);
            }
            public DateTime Deserialize(byte[] Value)
            {
                return new DateTime(BitConverter.ToInt64(Value, 0));
            }
            public static byte[] Push(DateTime Value)
            {
                return BitConverter.GetBytes(Value.Ticks);
            }
            public static DateTime Pull(byte[] Value)
            {
                return new DateTime(BitConverter.ToInt64(Value, 0));
            }
        }

        /// <summary>
        /// Writes an enum as text. The instance Serialize always appends '|' and the type name,
        /// while the static Push can leave the type out when the reader already knows the enum
        /// type.
        /// </summary>
        public class EnumSerializer : ISerializer<Enum>
        {
            public byte[] Serialize(Enum Value)
            {
                return StringSerializer.Push(Value.ToString() + "|" + Value.GetType().ToString());
            }
            public Enum Deserialize(byte[] Value)
            {
                var strings = StringSerializer.Pull(Value).Split('|');
                // Parsing ignores case, and a combined flags value that ToString wrote as "A, B"
                // parses back as well.
                return (Enum)Enum.Parse(Type.GetType(strings[1]), strings[0], true);
            }
            /// <summary>
            /// With ValueOnly true only the member name is written, such as "Red"; otherwise the
            /// text becomes "Red|" followed by the enum's type name.
            /// </summary>
            public static byte[] Push(Enum Value, bool ValueOnly)
            {
                string res_val = Value.ToString();
                if (!ValueOnly)
                    res_val += ("|" + Value.GetType().ToString());
                return StringSerializer.Push(res_val);
            }
            /// <summary>
            /// A null EnumType means the type name is taken from the text after '|', so in that
            /// case the data must have been written with ValueOnly false.
            /// </summary>
            public static Enum Pull(byte[] Value, Type EnumType)
            {
                string the_enum = StringSerializer.Pull(Value);
                if (EnumType == null)
                {
                    var strings = the_enum.Split('|');
                    return (Enum)Enum.Parse(Creator.GetType(strings[1], true), strings[0], true);
                }
                else
                    return (Enum)Enum.Parse(EnumType, the_enum, true);
            }
        }

        public class FloatSerializer : ISerializer<float>
        {
            public byte[] Serialize(float Value)
            {
                return BitConverter.GetBytes(Value);
            }
            public float Deserialize(byte[] Value)
            {
                // A null buffer reads back as 0 instead of throwing.
                if (Value == null)
                    return 0;
                return BitConverter.ToSingle(Value, 0);
            }
        }



        public class DoubleSerializer : ISerializer<double>
        {
            public byte[] Serialize(double Value)
            {
                return BitConverter.GetBytes(Value);
            }
            public double Deserialize(byte[] Value)
            {
                if (Value == null)
                    return 0;
                return BitConverter.ToDouble(Value, 0);
            }
        }
        /// <summary>
        /// Uses the marshalled 16-byte layout, since BitConverter has no overload for decimal.
        /// </summary>
        public class DecimalSerializer : ISerializer<decimal>
        {
            public byte[] Serialize(decimal Value)
            {
                return Helper.SerializeStructure(Value);
            }
            public decimal Deserialize(byte[] Value)
            {
                return Pull(Value);
            }
            public static byte[] Push(decimal Value)
            {
                return Helper.SerializeStructure(Value);
            }
            public static decimal Pull(byte[] Value)
            {
                // A null buffer reads as zero, like the null handling in the float and double
                // converters.
                if (Value == null)
                    return decimal.Zero;
                return (decimal)Helper.DeserializeStructure(Value, typeof(decimal));
            }
        }


        /// <summary>
        /// Stores a font as text from CultureInvariance.ToString and parses it with the Font
        /// TypeConverter under the invariant culture, so reading does not depend on the current
        /// culture's separators.
        /// </summary>
        public class FontSerializer : ISerializer<Font>
        {
            public byte[] Serialize(Font Value)
            {
                return StringSerializer.Push((CultureInvariance.ToString(Value)));
            }
            public Font Deserialize(byte[] Value)
            {
                TypeConverter fontConverter = TypeDescriptor.GetConverter(typeof(Font));
                return (Font)fontConverter.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, StringSerializer.Pull(Value));
            }
            public static byte[] Push(Font Value)
            {
                return StringSerializer.Push(CultureInvariance.ToString(Value));
            }
            public static Font Pull(byte[] Value)
            {
                TypeConverter fontConverter = TypeDescriptor.GetConverter(typeof(Font));
                return (Font)fontConverter.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, StringSerializer.Pull(Value));
            }
        }

        /// <summary>
        /// These integer converters use BitConverter, so the width is fixed by the type (2, 4 or 8
        /// bytes) and the byte order is the machine's.
        /// </summary>
        public class Int16Serializer : ISerializer<Int16>
        {
            public byte[] Serialize(Int16 Value)
            {
                return BitConverter.GetBytes(Value);
            }
            public Int16 Deserialize(byte[] Value)
            {
                return BitConverter.ToInt16(Value, 0);
            }
        }


        public class UInt16Serializer : ISerializer<UInt16>
        {
            public byte[] Serialize(UInt16 Value)
            {
                return BitConverter.GetBytes(Value);
            }
            public UInt16 Deserialize(byte[] Value)
            {
                return BitConverter.ToUInt16(Value, 0);
            }
        }


        public class Int32Serializer : ISerializer<Int32>
        {
            public byte[] Serialize(Int32 Value)
            {
                return BitConverter.GetBytes(Value);
            }
            public Int32 Deserialize(byte[] Value)
            {
                return BitConverter.ToInt32(Value, 0);
            }
        }



        public class UInt32Serializer : ISerializer<UInt32>
        {
            public byte[] Serialize(UInt32 Value)
            {
                return BitConverter.GetBytes(Value);
            }
            public UInt32 Deserialize(byte[] Value)
            {
                return BitConverter.ToUInt32(Value, 0);
            }
        }


        public class Int64Serializer : ISerializer<Int64>
        {
            public byte[] Serialize(Int64 Value)
            {
                return BitConverter.GetBytes(Value);
            }
            public Int64 Deserialize(byte[] Value)
            {
                return BitConverter.ToInt64(Value, 0);
            }
        }


        public class UInt64Serializer : ISerializer<UInt64>
        {
            public byte[] Serialize(UInt64 Value)
            {
                return BitConverter.GetBytes(Value);
            }
            public UInt64 Deserialize(byte[] Value)
            {
                return BitConverter.ToUInt64(Value, 0);
            }
        }


        /// <summary>
        /// Plain UTF-8 with no length prefix; the enclosing ValueBuffer supplies the length, unlike
        /// SerializeTextUTF8, which carries its own prefix.
        /// </summary>
        public class StringSerializer : ISerializer<string>
        {
            public byte[] Serialize(string Value)
            {
                return Encoding.UTF8.GetBytes(Value);
            }
            public string Deserialize(byte[] Value)
            {
                return Encoding.UTF8.GetString(Value);
            }
            public static byte[] Push(string Value)
            {
                return Encoding.UTF8.GetBytes(Value);
            }
            public static string Pull(byte[] Value)
            {
                return Encoding.UTF8.GetString(Value);
            }
        }

        /// <summary>
        /// Marker interface with no members, which lets the Serializers table hold converters for
        /// different types.
        /// </summary>
        public interface ISerializer
        {
        }

        /// <summary>
        /// A tree of byte chunks that is joined only once at the end, so nested entries can be
        /// built separately without copying arrays at every level.
        /// </summary>
        public class SerializeBuffer
        {
            /// <summary>
            /// Child buffers are written after all of this buffer's own chunks, whatever order the
            /// Add calls were made in.
            /// </summary>
            public void Add(SerializeBuffer Buffer)
            {
                NodesSerialized.Add(Buffer);
            }

            public void Add(byte[] BA)
            {
                ValuesBytes.Add(BA);
            }

            /// <summary>
            /// Prepends a chunk, so it is written before every chunk added earlier.
            /// </summary>
            public void Insert(byte[] BA)
            {
                ValuesBytes.Insert(0, BA);
            }

            /// <summary>
            /// Recomputed on every read by walking the whole subtree.
            /// </summary>
            public int Length
            {
                get
                {
                    int length = 0;
                    foreach (byte[] BA in ValuesBytes)
                        length += BA.Length;

                    foreach (SerializeBuffer SB in NodesSerialized)
                        length += SB.Length;

                    return length;
                }
            }

            /// <summary>
            /// Sizes the result from Length, then fills it depth-first: own chunks in order, then
            /// each child recursively. Example: own chunks of 3 and 2 bytes and one child of 4
            /// bytes give a 9-byte array with the child's bytes at offset 5.
            /// </summary>
            public byte[] GetBytes()
            {
                byte[] Ret;
                Ret = new byte[Length];
                int offset = 0;
                GetBytes(Ret, ref offset);
                return Ret;
            }

            /// <summary>
            /// Pos is passed by reference through the recursion, so each child continues where the
            /// one before it stopped.
            /// </summary>
            private void GetBytes(byte[] BA, ref int Pos)
            {
                foreach (byte[] _item in ValuesBytes)
                {
                    //Copy to BA
                    Copy.CopyBytes(_item, 0, BA, Pos, _item.Length);
                    Pos += _item.Length;
                }

                foreach (SerializeBuffer _item in NodesSerialized)
                    _item.GetBytes(BA, ref Pos);
            }

            /// <summary>
            /// Public so that NodeBuffer.Serialize can append child entries to it directly.
            /// </summary>
            public List<SerializeBuffer> NodesSerialized = new List<SerializeBuffer>();
            internal List<byte[]> ValuesBytes = new List<byte[]>();
        }

        /// <summary>
        /// Variable-length integer: seven bits per byte, lowest group first, with the high bit set
        /// on every byte except the last.
        /// </summary>
        public class LengthEncoding
        {
            const int Mask = 127; // 1111111b
            const int Flag = 128; // 10000000b
            /// <summary>
            /// Splits Length into 7-bit groups. Example: 300 &amp; 127 = 44, sent with the flag as
            /// 172; then 300 &gt;&gt; 7 = 2, sent as 2; the result is [172, 2]. Values up to 127
            /// take one byte, up to 16383 two, up to 2097151 three, and larger values four.
            /// </summary>
            public static byte[] Encode(int Length)
            {
                byte[] bytes;
                int value, remains;
                int index = 1;
                // The array size is chosen up front from these limits so the loop below can fill
                // it in place.
                if (Length > Mask)
                {
                    index = 2;
                    if (Length > 16383)
                    {
                        index = 3;
                        if (Length > 2097151)
                        {
                            index = 4;
                        }
                    }
                }

                bytes = new byte[index];
                index = 0;
                remains = Length;
                // The loop runs at least once, so 0 is written as the single byte 0.
                do
                {
                    value = remains & Mask;
                    remains >>= 7;
                    if (remains != 0)
                    {
                        value = Flag | value;
                    }
                    bytes[index++] = (byte)value;
                } while (remains != 0);
                return bytes;
            }

            /// <summary>
            /// Reads bytes from Offset while the flag bit is set and ORs each 7-bit group in,
            /// shifted by 7 bits per position. For [172, 2]: 44, then 2 &lt;&lt; 7 = 256, total
            /// 300. Offset ends just past the last byte read.
            /// </summary>
            public static int Decode(byte[] Data, ref int Offset)
            {
                int Length = 0;
                int value;
                // Counts bytes consumed apart from Offset, so the shift for the first byte is 0.
                int offset = 0;
                int flag;
                do
                {
                    value = Data[offset + Offset];
                    flag = (value & Flag);
                    value &= Mask;
                    value <<= offset * 7;
                    Length |= value;
                    ++offset;
                }
                while (flag == Flag);

                Offset += offset;
                return Length;
            }
        }


        /// <summary>
        /// A fixed 16-bit character count followed by UTF-16 bytes, so "ab" becomes 6 bytes: 2 for
        /// the count and 4 for the characters.
        /// </summary>
        public class SerializeTextUTF16
        {
            public static byte[] Serialize(string Name)
            {
                byte[] BA = new byte[Name.Length * 2 + 2];
                BitConverter.GetBytes((Int16)Name.Length).CopyTo(BA, 0);
                Encoding.Unicode.GetBytes(Name).CopyTo(BA, 2);
                return BA;
            }

            /// <summary>
            /// Reads from position 0 only; the count is in UTF-16 code units, hence len * 2 bytes.
            /// </summary>
            public static string Deserialize(byte[] BA)
            {
                Int16 len = BitConverter.ToInt16(BA, 0);
                return Encoding.Unicode.GetString(BA, 2, len * 2);
            }

            public static int Length(string Name)
            {
                return (2 + 2 * Name.Length);
            }
        }

        /// <summary>
        /// Text carried with a LengthEncoding prefix of its UTF-8 byte count, so it can sit inline
        /// in a stream and be read from any offset.
        /// </summary>
        public class SerializeTextUTF8
        {
            public static byte[] Serialize(string Text)
            {
                // Null and empty share the single byte 0, a zero length, so null comes back as an
                // empty string.
                if (Text == null || Text.Length == 0)
                    return new byte[1]; //length will be 0

                var str = Encoding.UTF8.GetBytes(Text);
                // The prefix counts bytes, not characters: three characters including one two-byte
                // UTF-8 character get the prefix 4.
                var length = LengthEncoding.Encode(str.Length);

                var joined = new byte[length.Length + str.Length];
                length.CopyTo(joined, 0);
                Array.Copy(str, 0, joined, length.Length, str.Length);

                return joined;
            }

            /// <summary>
            /// Reads the prefix, then decodes that many bytes in place through a pinned pointer
            /// instead of copying them into a new array. Offset always ends past the text, also
            /// when the length is 0.
            /// </summary>
            public unsafe static string Deserialize(byte[] BA, ref int Offset)
            {
                var length = LengthEncoding.Decode(BA, ref Offset);
                try
                {
                    if (length == 0)
                        return "";

                    fixed (byte* str_ptr = BA)
                    {
                        return Encoding.UTF8.GetString(str_ptr + Offset, length);
                    }
                }
                finally
                {
                    // Placed in finally so Offset moves past the text on every exit path,
                    // including the early return for an empty text.
                    Offset += length;
                }
            }

            /// <summary>
            /// Round-trips an empty text and one built from 10000 pieces of about 118,890 ASCII
            /// bytes, which needs a three-byte length prefix.
            /// </summary>
            public static void Test()
            {
                string a = "";
                for (int b = 0; b < 10000; b++)
                    a += ("Testname" + b.ToString());

                int c = 0;

                Serialize("");
                Deserialize(Serialize(a), ref c);
            }
        }

        /// <summary>
        /// Marker bytes that start each entry; DeserializeFull and both Deserialize methods check
        /// them to tell a node from a value.
        /// </summary>
        public enum BufferType
        {
            Node = 160,
            Value = 80
        }

        /// <summary>
        /// Part shared by both entry kinds. BufferType defaults to Value and NodeBuffer does not
        /// change it; NodeBuffer.Serialize writes the Node marker itself.
        /// </summary>
        public class BufferAbstract
        {
            public BufferType BufferType = BufferType.Value;
            public string Name;
        }

        /// <summary>
        /// Composite entry holding child values, child nodes and the type of the object it stands
        /// for. Wire layout: Node marker, value count, node count (both LengthEncoding), name, type
        /// id, then all values, then all nodes.
        /// </summary>
        public class NodeBuffer : BufferAbstract
        {
            public Type Type;

            public List<ValueBuffer> Values = new List<ValueBuffer>();
            public List<NodeBuffer> Nodes = new List<NodeBuffer>();

            /// <summary>
            /// Keeps the buffer from the latest Serialize call.
            /// </summary>
            internal SerializeBuffer SerializeBuffer;

            /// <summary>
            /// Header chunks go into this buffer's own list and children into NodesSerialized, so
            /// flattening writes the header before any child, in the order Deserialize reads them.
            /// </summary>
            internal SerializeBuffer Serialize(Serializer Serializer)
            {
                SerializeBuffer ret_val = new SerializeBuffer();

                ret_val.Add(new byte[] { (byte)BufferType.Node });
                // The counts come before the name so the reader knows how many children to read
                // once the type is known.
                ret_val.Add(LengthEncoding.Encode(Values.Count));
                ret_val.Add(LengthEncoding.Encode(Nodes.Count));

                /*
                 Filling with Names
                 */
                if (Name == null)
                    ret_val.Add(SerializeTextUTF8.Serialize(""));
                else
                    ret_val.Add(SerializeTextUTF8.Serialize(Name));

                // The type id follows the name; a new type's name is written here, before any
                // child that could reuse its id.
                ret_val.Add(Serializer.SerializeValuesType(Type));


                foreach (var _value in Values)
                {
                    ret_val.NodesSerialized.Add(_value.Serialize(Serializer));
                }

                foreach (var _node in Nodes)
                {
                    ret_val.NodesSerialized.Add(_node.Serialize(Serializer));
                }

                SerializeBuffer = ret_val;
                return ret_val;
            }

            /// <summary>
            /// Linear search that returns the first child with that name, so later children with
            /// the same name are not reached by name.
            /// </summary>
            public NodeBuffer FindSubNode(string Name)
            {
                foreach (var node in Nodes)
                    if (node.Name == Name)
                        return node;
                return null;
            }

            public ValueBuffer FindValue(string Name)
            {
                foreach (var value in Values)
                    if (value.Name == Name)
                        return value;
                return null;
            }

            /// <summary>
            /// Counts child nodes only, not values.
            /// </summary>
            public int Count
            {
                get
                {
                    return Nodes.Count;
                }
            }

            /// <summary>
            /// Reads one node entry starting at Pos, and its children recursively, leaving Pos just
            /// past the whole subtree. Children are read values first, then nodes, as Serialize
            /// writes them; the Type is read before the children so any id it defines resolves
            /// inside them.
            /// </summary>
            public static NodeBuffer Deserialize(byte[] Bytes, ref int Pos, Serializer LocalSerializer)
            {
                if (Bytes[Pos] != (byte)BufferType.Node)
                    throw new ArgumentException("Type mismatsch!");

                NodeBuffer ret_val = new NodeBuffer();

                Pos++;
                int value_length = LengthEncoding.Decode(Bytes, ref Pos);
                int nodes_length = LengthEncoding.Decode(Bytes, ref Pos);

                ret_val.Name = SerializeTextUTF8.Deserialize(Bytes, ref Pos);
                ret_val.Type = LocalSerializer.DeserializeValuesType(Bytes, ref Pos);

                for (int _index = 0; _index < value_length; _index++)
                {
                    var value = ValueBuffer.Deserialize(Bytes, ref Pos, LocalSerializer);
                    ret_val.Values.Add(value);
                }

                for (int _index = 0; _index < nodes_length; _index++)
                {
                    var node = NodeBuffer.Deserialize(Bytes, ref Pos, LocalSerializer);
                    ret_val.Nodes.Add(node);
                }

                return ret_val;
            }
        }

        /// <summary>
        /// Leaf entry: a type plus an opaque byte payload. Wire layout: Value marker, name, type
        /// id, payload length (LengthEncoding), payload bytes.
        /// </summary>
        public class ValueBuffer : BufferAbstract
        {
            public Type Type;
            public byte[] Buffer;

            internal SerializeBuffer serialized_buffer;

            /// <summary>
            /// Stores the array itself, so later changes the caller makes to it show up when the
            /// entry is serialized.
            /// </summary>
            public void Add(byte[] Bytes)
            {
                Buffer = Bytes;
            }

            /// <summary>
            /// Buffer must be set; its length is written first so the reader copies exactly that
            /// many bytes.
            /// </summary>
            internal SerializeBuffer Serialize(Serializer Serializer)
            {
                SerializeBuffer ret_val = new SerializeBuffer();

                ret_val.Add(new byte[] { (byte)BufferType.Value });
                ret_val.Add(SerializeTextUTF8.Serialize(Name));

                ret_val.Add(Serializer.SerializeValuesType(Type));

                //Provide size of value
                ret_val.Add(LengthEncoding.Encode(Buffer.Length));

                //Finally insert bytes!
                ret_val.Add(Buffer);

                serialized_buffer = ret_val;
                return ret_val;
            }

            /// <summary>
            /// Serializes anew on every call and keeps the result; like any Serialize, this can
            /// assign type ids in the serializer's writer cache.
            /// </summary>
            public int GetLength(Serializer Serializer)
            {
                Serialize(Serializer);
                return serialized_buffer.Length;
            }

            /// <summary>
            /// Reads one value entry from Pos; the payload is copied into a new array and Pos ends
            /// right after it.
            /// </summary>
            public static ValueBuffer Deserialize(byte[] Bytes, ref int Pos, Serializer LocalSerializer)
            {
                if (Bytes[Pos] != (byte)BufferType.Value)
                    throw new ArgumentException("Type mismatsch!");

                ValueBuffer ret_val = new ValueBuffer();

                Pos++;
                ret_val.Name = SerializeTextUTF8.Deserialize(Bytes, ref Pos);
                ret_val.Type = LocalSerializer.DeserializeValuesType(Bytes, ref Pos);

                int length = LengthEncoding.Decode(Bytes, ref Pos);
                ret_val.Buffer = new byte[length];
                Copy.CopyBytes(Bytes, Pos, ret_val.Buffer, 0, length);
                Pos += length;

                return ret_val;
            }
        }

        /// <summary>
        /// Content-based equality for byte arrays, for use as dictionary keys. Equals compares
        /// lengths first and needs both arrays non-null; GetHashCode rejects null explicitly.
        /// </summary>
        public class CompareableBytes : IEqualityComparer<byte[]>
        {
            public bool Equals(byte[] Left, byte[] Right)
            {
                if (Left.Length != Right.Length)
                    return false;

                return Adapter.ArrayCompare.Compare(Left, 0, Right, 0, Left.Length);
            }

            public int GetHashCode(byte[] Bytes)
            {
                if (Bytes == null)
                    throw new ArgumentNullException("Bytes");

                return Hashes.GetHashCode(Bytes, 0, Bytes.Length);
            }
        }

        /// <summary>
        /// Marshalled sizes per type, where 0 marks the variable-length string and byte[].
        /// </summary>
        public static readonly Dictionary<Type, int> SizeOfItem = new Dictionary<Type, int> {
            { typeof(string), 0 },
            { typeof(byte[]), 0 },
            { typeof(bool), Marshal.SizeOf<bool>() },
            { typeof(byte), Marshal.SizeOf<byte>()},
            { typeof(sbyte), Marshal.SizeOf<sbyte>()},
            { typeof(Int16), Marshal.SizeOf<Int16>()},
            { typeof(UInt16), Marshal.SizeOf<UInt16>()},
            { typeof(Int32), Marshal.SizeOf<Int32>()},
            { typeof(UInt32), Marshal.SizeOf<UInt32>()},
            { typeof(Int64), Marshal.SizeOf<Int64>()},
            { typeof(UInt64), Marshal.SizeOf<UInt64>()},
            { typeof(float), Marshal.SizeOf<float>()},
            { typeof(double), Marshal.SizeOf<double>()},
            { typeof(decimal), Marshal.SizeOf<int>() },
            { typeof(DateTime), Marshal.SizeOf<long>() },
        };



        /// <summary>
        /// Read-side dispatcher that DeserializeFull creates on first use; its base class receives
        /// BytesToInstanceTransformer as its transformer type.
        /// </summary>
        internal class BytesToInstanceDispatcher : ClassToInstanceDispatcher<NodeBuffer, ValueBuffer, BytesToInstanceTransformer>
        {
            private Serializer dispatcher_serializer;

            public BytesToInstanceDispatcher(Serializer Serializer)
            {
                dispatcher_serializer = Serializer;
            }

            /// <summary>
            /// Node root: the base TypeDispatcher builds T from the node tree.
            /// </summary>
            public T Deserialize<T>(NodeBuffer Node)
            {
                return TypeDispatcher<T>(Node);
            }

            /// <summary>
            /// Value root: dispatches on the type stored in the entry, then casts the result, and
            /// the cast throws when that result is not a T.
            /// </summary>
            public T Deserialize<T>(ValueBuffer Value)
            {
                object ret;
                ValueTypeDispatcher(Value, Value.Type, out ret);
                return (T)ret;
            }
        }


        /// <summary>
        /// Read-side adapter: answers lookups on NodeBuffer and ValueBuffer and turns payload bytes
        /// back into values. Several converters return a default instance or null for an absent
        /// value instead of failing.
        /// </summary>
        public class BytesToInstanceTransformer : IClassToInstanceTransformer<NodeBuffer, ValueBuffer>, IValueToInstanceTransformer
        {
            /// <summary>
            /// A null or empty name means the node itself.
            /// </summary>
            public NodeBuffer GetNode(NodeBuffer Node, string Name)
            {
                if (String.IsNullOrEmpty(Name))
                    return Node;

                return Node.FindSubNode(Name);
            }

            /// <summary>
            /// Returns null when there are no child nodes; otherwise Index must be within range.
            /// </summary>
            public NodeBuffer GetNode(NodeBuffer Data, int Index)
            {
                if (Data.Nodes.Count == 0)
                    return null;

                return Data.Nodes[Index];
            }

            public Type GetNodeType(NodeBuffer Node)
            {
                return Node.Type;
            }

            public ValueBuffer GetValue(NodeBuffer Data, string Name)
            {
                if (Name == null)
                    return null;

                return Data.FindValue(Name);
            }

            /// <summary>
            /// Number of child nodes of the named sub-node, or of Data itself when Name is null; 0
            /// when the sub-node is missing.
            /// </summary>
            public int GetCount(NodeBuffer Data, string Name)
            {
                NodeBuffer NestedData;
                if (Name == null)
                    NestedData = Data;
                else
                    NestedData = Data.FindSubNode(Name);

                if (NestedData == null)
                    return 0;

                return NestedData.Nodes.Count;
            }

            public Type GetDataType(ValueBuffer Data)
            {
                return Data.Type;
            }

            /// <summary>
            /// A null Name gives Data's own type; a missing sub-node gives null.
            /// </summary>
            public Type GetDataType(NodeBuffer Data, string Name)
            {
                if (Name == null)
                    return Data.Type;

                NodeBuffer NestedData = Data.FindSubNode(Name);
                if (NestedData == null)
                    return null;
                return NestedData.Type;
            }

            public object GetRawData(NodeBuffer Data, string Name)
            {
                ValueBuffer NestedValue = Data.FindValue(Name);
                if (NestedValue == null)
                    return null;
                return NestedValue.Buffer;
            }

            public object GetRawData(ValueBuffer Data)
            {
                return Data.Buffer;
            }

            /// <summary>
            /// Null raw data yields Activator.CreateInstance(DataType), the zero value for a value
            /// type; otherwise the bytes are read with the marshalled layout that MapOrdinary
            /// wrote.
            /// </summary>
            public object ToOrdinary(object RawData, Type DataType)
            {
                if (RawData == null)
                    return Activator.CreateInstance(DataType);

                return Helper.DeserializeStructure(RawData as byte[], DataType);
            }

            public object ToOrdinary(NodeBuffer Data, string Name, Type ValuesType)
            {
                var val = Data.FindValue(Name);
                if (val == null)
                    return Activator.CreateInstance(ValuesType);

                return Helper.DeserializeStructure(val.Buffer, ValuesType);
            }

            public object ToDecimal(object RawData, Type DataType)
            {
                if (RawData == null)
                    return Activator.CreateInstance(DataType);

                return Helper.DeserializeStructure(RawData as byte[], DataType);
            }

            /// <summary>
            /// A missing value gives decimal.Zero directly; present bytes use the 16-byte layout
            /// from MapDecimal.
            /// </summary>
            public object ToDecimal(NodeBuffer Data, string Name, Type ValuesType)
            {
                var val = Data.FindValue(Name);
                if (val == null)
                    return decimal.Zero;

                return DecimalSerializer.Pull(val.Buffer);
            }

            /// <summary>
            /// The bytes are the 8-byte Ticks written by MapDateTime.
            /// </summary>
            public object ToDateTime(object RawData, Type DataType)
            {
                if (RawData == null)
                    return Activator.CreateInstance(DataType);

                return DateTimeSerializer.Pull(RawData as byte[]);
            }

            public object ToDateTime(NodeBuffer Data, string Name, Type ValuesType)
            {
                var val = Data.FindValue(Name);
                if (val == null)
                    return Activator.CreateInstance(ValuesType);

                return DateTimeSerializer.Pull(val.Buffer);
            }

            /// <summary>
            /// Only the absent case yields a value: a present struct payload always throws, and
            /// MapStruct never writes one.
            /// </summary>
            public object ToStruct(object RawData, Type DataType)
            {
                if (RawData == null)
                    return Activator.CreateInstance(DataType);

                throw new Exception("ClassToDispatcher: Unsupported Value type! Type is:" + DataType.ToString());
            }

            public object ToStruct(NodeBuffer Data, string Name, Type ValuesType)
            {
                if (Data.FindValue(Name) == null)
                    return Activator.CreateInstance(ValuesType);

                throw new Exception("ClassToDispatcher: Unsupported Value type! Type is:" + ValuesType.ToString());
            }

            public object InstanceCultureInvariant(object RawData, Type DataType, MethodInfo MI)
            {
                throw new NotSupportedException();
            }

            public object InstanceCultureInvariant(NodeBuffer Data, string Name, Type DataType, MethodInfo MI)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Decodes the whole payload as UTF-8; its length came from the ValueBuffer.
            /// </summary>
            public object ToString(object RawData, Type DataType)
            {
                return StringSerializer.Pull(RawData as byte[]);
            }

            public object ToString(NodeBuffer Data, string Name)
            {
                var val = Data.FindValue(Name);
                if (val == null)
                    return Activator.CreateInstance(typeof(string));

                return StringSerializer.Pull(val.Buffer);
            }

            /// <summary>
            /// Returns the payload array itself.
            /// </summary>
            public object ToByteArray(object RawData, Type DataType)
            {
                return ByteArraySerializer.Pull(RawData as byte[]);
            }

            public object ToByteArray(NodeBuffer Data, string Name)
            {
                var val = Data.FindValue(Name);
                if (val == null)
                    return null;

                return ByteArraySerializer.Pull(val.Buffer);
            }

            /// <summary>
            /// The known DataType is passed on so the name-only text that MapEnum writes parses
            /// without a '|' type suffix; absent data goes to Creator.Create.
            /// </summary>
            public object ToEnum(object RawData, Type DataType)
            {
                if (RawData == null)
                    return Creator.Create(DataType);

                return EnumSerializer.Pull(RawData as byte[], DataType);
            }

            /// <summary>
            /// The payload is the length-prefixed FullName written by MapType.
            /// </summary>
            public object ToType(object RawData, Type DataType)
            {
                if (RawData == null)
                    return null;

                return DeserializeTypeFullName(RawData as byte[]);
            }

            public object ToType(NodeBuffer Data, string Name)
            {
                var val = Data.FindValue(Name);
                if (val == null)
                    return null;

                return DeserializeTypeFullName(val.Buffer);
            }

            public object ToFont(object RawData, Type DataType)
            {
                if (RawData == null)
                    return null;

                return FontSerializer.Pull(RawData as byte[]);
            }

            public object ToFont(NodeBuffer Data, string Name)
            {
                var val = Data.FindValue(Name);

                if (val == null)
                    return null;

                return FontSerializer.Pull(val.Buffer);
            }

            /// <summary>
            /// Always false, and assignments are ignored.
            /// </summary>
            public bool UseCultureInvariant { get => false; set { } }

            public bool UseDataType { get; set; } = true;
        }

        /// <summary>
        /// Both dispatchers are created on first use and reused by later calls on this instance.
        /// </summary>
        private BytesToInstanceDispatcher ToInstanceDispatcher;
        private BytesToMappingDispatcher ToMappingDispatcher;

        /// <summary>
        /// Write-side dispatcher; its base class receives BytesToMappingTransformer as its
        /// transformer type and returns the buffer tree.
        /// </summary>
        public class BytesToMappingDispatcher : ClassToMappingDispatcher<NodeBuffer, ValueBuffer, BytesToMappingTransformer>
        {
            private Serializer dispatcher_serializer;
            public BytesToMappingDispatcher(Serializer Serializer)
            {
                dispatcher_serializer = Serializer;
            }

            /// <summary>
            /// Chooses the root entry kind: a non-abstract class becomes a NodeBuffer unless it is
            /// sealed and DispatchTypes classifies its kind as a value. Structs, abstract types and
            /// such sealed classes become one ValueBuffer. The root gets Name and is then
            /// serialized, which assigns type ids from the writer cache.
            /// </summary>
            internal SerializeBuffer Serialize(string Name, Object Data)
            {
                Type t = Data.GetType();
                if (t.IsClass && !t.IsAbstract && (!t.IsSealed || !DispatchTypes.IsValue(DispatchTypes.Kind(t, UseCultureInvariant))))
                {
                    NodeBuffer local_node = TypeDispatcher<NodeBuffer>(Data);
                    local_node.Name = Name;
                    return local_node.Serialize(dispatcher_serializer);
                }
                else
                {
                    var local_value = TypeDispatcher<ValueBuffer>(Data);
                    local_value.Name = Name;
                    return local_value.Serialize(dispatcher_serializer);
                }
            }
        }

        /// <summary>
        /// Write-side adapter: each Map method wraps a value's bytes in a ValueBuffer tagged with a
        /// type, and AddValue, CreateNode and AddNode assemble the tree. The byte layouts here must
        /// match the To methods of BytesToInstanceTransformer.
        /// </summary>
        public class BytesToMappingTransformer : IClassToMappingTransformer<NodeBuffer, ValueBuffer>, IValueToMappingTransformer<ValueBuffer>
        {
            /// <summary>
            /// Uses the marshalled layout, so the value must be marshallable; ToOrdinary reads it
            /// back with the same layout.
            /// </summary>
            public ValueBuffer MapOrdinary(object OrdinaryValue, Type ValueType)
            {
                ValueBuffer return_value = new ValueBuffer { Type = ValueType };
                return_value.Add(Helper.SerializeStructure(OrdinaryValue));

                return return_value;
            }

            public ValueBuffer MapDecimal(object Value, Type ValueType)
            {
                ValueBuffer return_value = new ValueBuffer { Type = ValueType };
                return_value.Add(DecimalSerializer.Push((decimal)Value));

                return return_value;
            }

            public ValueBuffer MapDateTime(object Value, Type ValueType)
            {
                ValueBuffer return_value = new ValueBuffer { Type = ValueType };
                return_value.Add(DateTimeSerializer.Push((DateTime)Value));

                return return_value;
            }

            /// <summary>
            /// Never produces a struct payload, and ToStruct accepts only an absent value.
            /// </summary>
            public ValueBuffer MapStruct(object Value, Type ValueType)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Invokes MI on the value with no arguments and stores the string it returns as UTF-8.
            /// </summary>
            public ValueBuffer MapCultureInvariant(object ValueTypeData, Type ValueType, MethodInfo MI)
            {
                ValueBuffer return_value = new ValueBuffer { Type = ValueType };
                return_value.Add(StringSerializer.Push(MI.Invoke(ValueTypeData, null) as string));

                return return_value;
            }

            public ValueBuffer MapString(string StringValue)
            {
                ValueBuffer value_buffer = new ValueBuffer { Type = typeof(string) };
                value_buffer.Add(StringSerializer.Push(StringValue));

                return value_buffer;
            }

            /// <summary>
            /// Stores the caller's array without copying it.
            /// </summary>
            public ValueBuffer MapByteArray(byte[] Value)
            {
                ValueBuffer value_buffer = new ValueBuffer { Type = typeof(byte[]) };
                value_buffer.Add(Value);
                return value_buffer;
            }

            /// <summary>
            /// Writes the member name only; the type travels as the ValueBuffer's Type and its id,
            /// and ToEnum parses the name with it.
            /// </summary>
            public ValueBuffer MapEnum(Enum Value, Type ValuesType)
            {
                ValueBuffer value_buffer = new ValueBuffer { Type = ValuesType };
                value_buffer.Add(EnumSerializer.Push(Value,true));

                return value_buffer;
            }

            /// <summary>
            /// The entry's type is System.Type itself, and the payload is the FullName of the
            /// value.
            /// </summary>
            public ValueBuffer MapType(object Value)
            {
                ValueBuffer value_buffer = new ValueBuffer { Type = typeof(Type) };
                value_buffer.Add(SerializeTypeFullName((Type)Value));

                return value_buffer;
            }

            public ValueBuffer MapFont(Font Value, Type ValuesType)
            {
                ValueBuffer value_buffer = new ValueBuffer { Type = ValuesType };
                value_buffer.Add(FontSerializer.Push(Value));

                return value_buffer;
            }

            /// <summary>
            /// Sets the entry's name and appends it, so values keep their insertion order on the
            /// wire.
            /// </summary>
            public void AddValue(NodeBuffer ParentObject, string Name, ValueBuffer Value)
            {
                Value.Name = Name;
                ParentObject.Values.Add(Value as ValueBuffer);
            }

            /// <summary>
            /// The node starts without a name; AddNode, or the root dispatcher for the top node,
            /// sets it.
            /// </summary>
            public NodeBuffer CreateNode(Type Nodetype)
            {
                return new NodeBuffer { Type = Nodetype };
            }

            public void AddNode(NodeBuffer ParentObject, string Nodename, NodeBuffer Value)
            {
                Value.Name = Nodename;
                ParentObject.Nodes.Add(Value as NodeBuffer);
            }

            /// <summary>
            /// Always false, and the setter ignores assignments, as in the read-side transformer.
            /// </summary>
            public bool UseCultureInvariant { get => false; set { } }
        }
    }
}
