/*
 * Copies a non-generic collection into a new List<T>; a null collection yields an empty list.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace lannevik.Transform
{
    public static class TransformCollection
    {
        public static List<T> CollectionToList<T>(this ICollection Collection)
        {
            //Tolerant
            List<T> x = new List<T>();
            var slist = Collection as ICollection;
            if (slist == null)
                return x;

            // Each element is cast to T, so an element of another type throws.
            foreach (T item in slist)
                x.Add(item);

            return x;
        }

    }
}
