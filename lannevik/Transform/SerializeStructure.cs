using System;
using System.Runtime.InteropServices;

namespace lannevik.Transform
{
    /// <summary>
    /// Versin 1.0.1
    /// 1.0.1: Korrektur der falschen Length von gefülltem Array.
    /// Serialize Structure in byte[].
    /// </summary>
    /// <example>
    /// var pici = new pict();
    /// var array1 = pici.StructureToArray();
    /// </example>
    public static class SerializeStructure
    {
        /// <summary>
        /// Serialize an object as byte array.
        /// </summary>
        /// <param name="Value">What object?</param>
        /// <returns>Serialized instance.</returns>
        public static byte[] StructureToArray(this object Value)
        {
            // SizeOf gives the unmanaged marshalled size, which can differ from the managed
            // layout.
            int len = Marshal.SizeOf(Value);

            byte[] arr = new byte[len];

            IntPtr ptr = Marshal.AllocHGlobal(len);

            // false skips destroying old contents, since the freshly allocated block holds no
            // structure yet.
            Marshal.StructureToPtr(Value, ptr, false);

            Marshal.Copy(ptr, arr, 0, len);

            // Freed only on success; if StructureToPtr or Copy throws, the unmanaged block stays
            // allocated.
            Marshal.FreeHGlobal(ptr);

            return arr;
        }
    }

}
