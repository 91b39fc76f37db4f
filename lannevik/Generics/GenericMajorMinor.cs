/*
 * Extension methods that pick the larger or smaller of two values using the default comparer of T.
 */
using System.Collections.Generic;

namespace lannevik.Generics
{
    public static class GenericMajorMinor
    {
        public static T Major<T>(this T Left, T Right)
        {
            // Ties go to Right in both methods.
            if (Comparer<T>.Default.Compare(Left, Right) <= 0)
                return Right;
            else
                return Left;
        }

        public static T Minor<T>(this T Left, T Right)
        {
            if (Comparer<T>.Default.Compare(Right, Left) <= 0)
                return Right;
            else
                return Left;
        }
    }
}
