/*
 * Compares two arrays element by element using reflection. Two nulls count as equal, and exactly
 * one null counts as unequal. Arrays of different lengths are unequal. Otherwise each index is
 * read with GetValue and the pair is passed to Fields.CompareValue, stopping at the first
 * mismatch.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace lannevik.Generics
{
    public static class ArrayCompare
    {
        public static bool Compare(object Left, object Right)
        {
            int z, L, R;
            object l, r;

            // Both null is tested first, so the next check only has to catch the case where
            // exactly one side is null.
            bool isEqual = (Left == null && Right == null);
            if (isEqual)
            {
                return true;
            }

            isEqual = (Left != null && Right != null);
            if (!isEqual)
            {
                return false;
            }

            Type ArrayType = Left.GetType();
            Type ItemType = ArrayType.GetElementType();

            // Length comes from Left's type and is read from both objects, so Right is expected to
            // be an instance of that same array type.
            L = (int)ArrayType.GetProperty("Length").GetValue(Left, null);
            R = (int)ArrayType.GetProperty("Length").GetValue(Right, null);

            PropertyInfo TypeItems = ArrayType.GetProperty("Item");

            // For example, lengths 3 and 4 return false here before any element is read.
            if (L != R)
            {
                return false;
            }

            isEqual = true;
            // This is the single-int overload of GetValue, so elements are fetched by one index
            // and come back boxed as object.
            MethodInfo GetValue = ArrayType.GetMethod("GetValue", new Type[] { typeof(int) });
            for (z = 0; z < L; z++)
            {
                l = GetValue.Invoke(Left, new object[] { z });
                r = GetValue.Invoke(Right, new object[] { z });

                // The break ends the loop at the first false. Two empty arrays (L = 0) skip the
                // loop and return true.
                isEqual = isEqual && Fields.CompareValue(l,r);
                if (!isEqual)
                {
                    break;
                }
            }
            return isEqual;
        }
    }
}
