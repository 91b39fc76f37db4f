using System;
using System.Collections;

namespace lannevik.Generics
{
    public static class ListCompare
    {
        /// <summary>
        /// Compares two lists item by item, as ArrayCompare does for arrays.
        /// </summary>
        public static bool Compare(object Left, object Right)
        {
            if (Left == null && Right == null)
            {
                return true;
            }
            if (Left == null || Right == null)
            {
                return false;
            }

            IList l = (IList)Left, r = (IList)Right;
            if (l.Count != r.Count)
            {
                return false;
            }
            for (int z = 0; z < l.Count; z++)
            {
                if (!Fields.CompareValue(l[z], r[z]))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public static class ListClone
    {
        /// <summary>
        /// A new list of the same type holding the same items, so the copy does not share the source collection.
        /// </summary>
        public static object Clone(object Source)
        {
            if (Source == null)
            {
                return null;
            }
            IList copy = (IList)Activator.CreateInstance(Source.GetType());
            foreach (object item in (IList)Source)
            {
                copy.Add(item);
            }
            return copy;
        }

        /// <summary>
        /// A new list holding the same items.
        /// </summary>
        public static System.Collections.Generic.List<T> Clone<T>(System.Collections.Generic.List<T> Source)
        {
            return Source == null ? null : new System.Collections.Generic.List<T>(Source);
        }
    }

    public static class DictionaryClone
    {
        /// <summary>
        /// A new dictionary of the same type holding the same pairs.
        /// </summary>
        public static object Clone(object Source)
        {
            if (Source == null)
            {
                return null;
            }
            IDictionary copy = (IDictionary)Activator.CreateInstance(Source.GetType());
            foreach (DictionaryEntry item in (IDictionary)Source)
            {
                copy.Add(item.Key, item.Value);
            }
            return copy;
        }
    }
}
