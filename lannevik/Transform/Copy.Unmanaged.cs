namespace lannevik.Transform
{
    /// <summary>
    /// Copies between arrays, strings and raw memory.
    /// </summary>
    public static partial class Copy
    {
        /// <summary>
        /// Copies all chars of Source to Target.
        /// </summary>
        public static unsafe void CopyChars(string Source, char* Target)
        {
            fixed (char* source = Source)
            {
                CopyChars(source, Target, Source.Length);
            }
        }

        public static unsafe void CopyChars(char* Source, char* Target, int Count)
        {
            System.Buffer.MemoryCopy(Source, Target, (long)Count * sizeof(char), (long)Count * sizeof(char));
        }

        /// <summary>
        /// Copies all bytes of Source to Target.
        /// </summary>
        public static unsafe void CopyBytes(byte[] Source, byte* Target)
        {
            fixed (byte* source = Source)
            {
                System.Buffer.MemoryCopy(source, Target, Source.Length, Source.Length);
            }
        }

        /// <summary>
        /// Writes Value as 4 bytes in machine byte order at Offset.
        /// </summary>
        public static void CopyInt32(byte[] Target, int Offset, int Value)
        {
            UnmanagedTransform.Value<int>(Target, Offset, Value);
        }

        /// <summary>
        /// The 4-byte value at Offset.
        /// </summary>
        public static int CopyInt32(byte[] Source, int Offset)
        {
            return UnmanagedTransform.Value<int>(Source, Offset);
        }

        public static void CopyUnmanaged<T>(T[] Source, int SourceOffset, T[] Target, int TargetOffset, int Count) where T : unmanaged
        {
            System.Array.Copy(Source, SourceOffset, Target, TargetOffset, Count);
        }
    }
}
