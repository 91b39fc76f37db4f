/*
 * Two-way map between items and integers, where string items match regardless of case.
 * SecondaryValues maps the item, lower-cased if it is a string, to its number. PrimaryKeys maps
 * the number back to the item as given, and Keys lists the items through ContainsLowerList. Add
 * and the indexer setter fill all three, and Remove clears all three.
 */
using System.Collections.Generic;

namespace lannevik.Universal
{
    public class ItemIndexMapper<P> where P : class
    {
        public Dictionary<int, P> PrimaryKeys = new Dictionary<int, P>();
        public Dictionary<P, int> SecondaryValues = new Dictionary<P, int>();
        public ContainsLowerList<P> Keys = new ContainsLowerList<P>();

        public int Count => PrimaryKeys.Count;

        public P GetPrimary(int Secondary)
            => PrimaryKeys[Secondary];

        public int GetSecondary(P Primary)
        {
            if (typeof(P) == typeof(string))
                return SecondaryValues[(Primary as string).ToLower() as P];
            return SecondaryValues[Primary];
        }

        /// <summary>
        /// After Add("Foo", 3), SecondaryValues holds "foo" → 3 and PrimaryKeys holds 3 → "Foo". So
        /// this[“FOO”] gives 3 and GetPrimary(3) gives "Foo".
        /// </summary>
        public int this[P Primary]
        {
            get
            {
                if (typeof(P) == typeof(string))
                    return (SecondaryValues[(Primary as string).ToLower() as P]);
                return (SecondaryValues[Primary]);
            }
            set 
            {
                if (typeof(P) == typeof(string))
                    SecondaryValues.Add((Primary as string).ToLower() as P, value);
                else
                    SecondaryValues.Add(Primary, value);
                // SecondaryValues is written first, so a number already present throws here only
                // after SecondaryValues has taken the new item.
                PrimaryKeys.Add(value, Primary);
                Keys.Add(Primary);
			}
        }

        public new void Add(P Primary, int Secondary)
        {
            if (typeof(P) == typeof(string))
                SecondaryValues.Add((Primary as string).ToLower() as P, Secondary);
            else
                SecondaryValues.Add(Primary, Secondary);
            PrimaryKeys.Add(Secondary, Primary);
            Keys.Add(Primary);
        }

        /// <summary>
        /// The number is looked up first, so an unknown item throws KeyNotFoundException before
        /// anything is removed.
        /// </summary>
        protected void Remove(P Primary)
        {
            int l;
			if (typeof(P) == typeof(string))
			{
                string s = (Primary as string).ToLower();
                l = SecondaryValues[s as P];
                PrimaryKeys.Remove(l);
                SecondaryValues.Remove(s as P);
                Keys.Remove(s as P);

            }
            else
			{
                l = SecondaryValues[Primary];
                PrimaryKeys.Remove(l);
                SecondaryValues.Remove(Primary);
                Keys.Remove(Primary);
            }

        }
    }
}
