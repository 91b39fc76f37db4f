using System;

namespace lannevik.Generics
{
    public static class ArrayConverter
    {
        /// <summary>
        /// Create an array of target type with values from a Source array.
        /// Type must have a parameterless constructor.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="S"></typeparam>
        /// <param name="Source">Type S[]</param>
        /// <returns>Type T[]</returns>
        public static T[] ArrayToArray<T, S>(this S[] Source) where T : class where S : class
        {
            int z;
            // A null source gives a length of 0, so an empty T[] is returned rather than null.
            int L = Source?.Length ?? 0;

            T[] target = new T[L];
            if (Source == null)
            {
                return target;
            }

            for (z = 0; z < L; z++)
            {
                // Null elements stay null at the same index, so the target lines up with the
                // source, for example [a, null, b] becomes [a', null, b'].
                if (Source[z] != null)
                {
                    // Each non-null element is turned into a new T built from its values.
                    target[z] = Creator.Create<T>(Source[z]);
                }
                else
                {
                    target[z] = null;
                }
            }
            return target;
        }
    }
}
