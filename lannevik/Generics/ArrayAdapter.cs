using System;

namespace lannevik.Generics
{
    public static class ArrayAdapter
    {
        /// <summary>
        /// True when the array holds the item; a null array holds nothing.
        /// </summary>
        public static bool Contains<T>(T[] Array, T Item)
        {
            return Array != null && System.Array.IndexOf(Array, Item) >= 0;
        }
    }
}
