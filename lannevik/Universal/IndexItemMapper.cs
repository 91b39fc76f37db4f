/*
 * Two-way map between array indices and items: the array gives the item at an index, and the
 * dictionary gives the index of an item.
 */
using System.Collections.Generic;

namespace lannevik.Universal
{
    public class IndexItemMapper<S> where S : class
    {
        private S[] secondary;
        private Dictionary<S, int> primary = new Dictionary<S, int>();

        public IndexItemMapper(int Capacity)
        {
            secondary = new S[Capacity];
        }
        public int Count => primary.Count;
        public int GetPrimary(S Secondary)
            => primary[Secondary];
        public S GetSecondary(int Primary)
            => secondary[Primary];
        public S this[int Primary]
        {
            get { return secondary[Primary]; }
            // Assigning an item that is already stored throws from Dictionary.Add, and so does a
            // null item. Count counts only assigned items.
            set 
            {
                secondary[Primary] = value;
                primary.Add(value, Primary);
            }
        }
    }
}
