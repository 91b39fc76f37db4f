/*
 * Stores strings in lower case and lower-cases the argument before searching, so Contains ignores
 * case for string elements. Other element types pass through unchanged.
 */
using System.Collections.Generic;


namespace lannevik.Universal
{
    public class ContainsLowerList<T> : List<T> where T : class
    {
        /// <summary>
        /// These members hide List&lt;T&gt;'s members instead of overriding them, so calls made
        /// through a List&lt;T&gt; reference skip the lowering.
        /// </summary>
        public bool Contains(T Item)
        {
            if (typeof(T) == typeof(string))
                return base.Contains((Item as string).ToLower() as T);
            return base.Contains(Item);
        }

        public new void Add(T Item)
        {
            if (typeof(T) == typeof(string))
                base.Add((Item as string).ToLower() as T);
            else
                base.Add(Item);
        }

        new public T this[int Index]
        {
            get { return base[Index]; }
            set
            {
                if (typeof(T) == typeof(string))
                    base[Index] = (value as string).ToLower() as T;
                else
                    base[Index] = value;
            }
        }
    }
}
