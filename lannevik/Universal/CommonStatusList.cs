/*
 * Keeps one process-wide map from an object's hash code to a CommonStatus. Add fills it, Remove
 * clears single entries, and the CommonStatusIs extensions read it. Objects with equal hash codes
 * share one entry.
 */
using System.Collections.Generic;
using static System.Collections.Specialized.BitVector32;

namespace lannevik.Universal
{
    public static class CommonStatusList
    {
        static Dictionary<int, CommonStatus> dictionary = new Dictionary<int, CommonStatus>();

        /// <summary>
        /// For an int the hash code is the value itself, so Add(5, s) stores under key 5. Adding
        /// the same key twice throws from Dictionary.Add.
        /// </summary>
        public static void Add(int Obj, CommonStatus Status)
            => dictionary.Add(Obj.GetHashCode(), Status);

        public static void Add(object Obj, CommonStatus Status)
            => dictionary.Add(Obj.GetHashCode(), Status);

        /// <summary>
        /// Removing an absent key does nothing.
        /// </summary>
        public static void Remove(int Obj)
        {
            int l = Obj.GetHashCode();
            if (dictionary.ContainsKey(l))
                dictionary.Remove(l);
        }

        public static void Remove(object Obj)
        {
            int l = Obj.GetHashCode();
            if (dictionary.ContainsKey(l))
                dictionary.Remove(l);
        }
        public static CommonStatus CommonStatusIs(this int Obj)
        {
            int l = Obj.GetHashCode();
            if (dictionary.ContainsKey(l))
                return dictionary[l];
            // Unknown objects report CommonStatus.NotFound instead of throwing.
            return CommonStatus.NotFound;
        }
        public static CommonStatus CommonStatusIs(this object Obj)
        {
            int l = Obj.GetHashCode();
            if (dictionary.ContainsKey(l))
                return dictionary[l];
            return CommonStatus.NotFound;
        }
    }
}
