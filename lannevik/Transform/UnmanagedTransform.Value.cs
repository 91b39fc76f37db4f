namespace lannevik.Transform
{
    /// <summary>
    /// Unmanaged values read from and written into byte arrays in machine byte order.
    /// </summary>
    public static partial class UnmanagedTransform
    {
        /// <summary>
        /// The value stored at Offset.
        /// </summary>
        public static unsafe T Value<T>(byte[] Bytes, int Offset) where T : unmanaged
        {
            CheckRange(Bytes, Offset, sizeof(T));
            fixed (byte* pb = &Bytes[Offset])
            {
                return *(T*)pb;
            }
        }

        /// <summary>
        /// The value stored at Offset; Offset moves behind it.
        /// </summary>
        public static unsafe T Value<T>(byte[] Bytes, ref int Offset) where T : unmanaged
        {
            T result = Value<T>(Bytes, Offset);
            Offset += sizeof(T);
            return result;
        }

        /// <summary>
        /// Writes Data at Offset.
        /// </summary>
        public static unsafe void Value<T>(byte[] Bytes, int Offset, T Data) where T : unmanaged
        {
            CheckRange(Bytes, Offset, sizeof(T));
            fixed (byte* pb = &Bytes[Offset])
            {
                *(T*)pb = Data;
            }
        }

        /// <summary>
        /// Writes Data at Offset; Offset moves behind it.
        /// </summary>
        public static unsafe void Value<T>(byte[] Bytes, ref int Offset, T Data) where T : unmanaged
        {
            Value<T>(Bytes, Offset, Data);
            Offset += sizeof(T);
        }

        private static void CheckRange(byte[] Bytes, int Offset, int Size)
        {
            if (Bytes == null)
                throw new System.ArgumentNullException("Bytes");
            if (Offset < 0 || Offset > Bytes.Length - Size)
                throw new System.ArgumentOutOfRangeException("Offset", "The value lies outside the buffer.");
        }
    }
}
