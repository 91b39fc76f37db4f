using System;
using System.Runtime.InteropServices;

namespace lannevik.Transform
{
    //-------------------------------------------------------------------
    public static class Structure
    {
        //---------------------------------------------------------------
        public static byte[] StructureToArray(this object Value)
        {
            // The size comes from the marshalled layout, which can differ from the managed size
            // because of packing and marshalling attributes.
            int size = Marshal.SizeOf(Value);
            byte[] bytes = new byte[size];

            IntPtr ptr = Marshal.AllocHGlobal(size);
            // Passing false tells the runtime not to release old content at ptr; fresh memory from
            // AllocHGlobal holds none.
            Marshal.StructureToPtr(Value, ptr, false);
            Marshal.Copy(ptr, bytes, 0, size);
            // If StructureToPtr or Copy throws, this free is skipped.
            Marshal.FreeHGlobal(ptr);

            return bytes;
        }
    }
}
