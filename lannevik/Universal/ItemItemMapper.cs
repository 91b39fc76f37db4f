/*
 * Two-way map between two item types, where strings on either side match regardless of case.
 * SecondaryValues maps the lower-cased primary to the secondary as given. PrimaryKeys maps the
 * lower-cased secondary to the primary as given. Keys and Values keep lower-cased lists of both
 * sides.
 */
using System.Collections.Generic;

namespace lannevik.Universal
{
    public class ItemItemMapper<P,S> where P : class where S : class 
    {
        public Dictionary<S, P> PrimaryKeys = new Dictionary<S, P>();
        public Dictionary<P, S> SecondaryValues = new Dictionary<P, S>();
        public ContainsLowerList<P> Keys = new ContainsLowerList<P>();
        public ContainsLowerList<S> Values = new ContainsLowerList<S>();

        public int Count => PrimaryKeys.Count;

        /// <summary>
        /// Add("Key", "Val") stores "key" → "Val" and "val" → "Key", so GetPrimary("VAL") returns
        /// "Key" and GetSecondary("KEY") returns "Val".
        /// </summary>
        public void Add(P Primary, S Secondary)
        {
            if(typeof(P) == typeof(string))
                SecondaryValues.Add((Primary as string).ToLower() as P, Secondary);
            else
                SecondaryValues.Add(Primary, Secondary);
            // A duplicate secondary throws here, after SecondaryValues has already taken the new
            // entry.
            if(typeof(S) == typeof(string))
                PrimaryKeys.Add((Secondary as string).ToLower() as S, Primary);
            else
                PrimaryKeys.Add(Secondary, Primary);
            Keys.Add(Primary);
            Values.Add(Secondary);
        }

        public P GetPrimary(S Secondary)
        {
            if (typeof(S) == typeof(string))
                return (PrimaryKeys[(Secondary as string).ToLower() as S]);
            return (PrimaryKeys[Secondary]);
        }

        public S GetSecondary(P Primary)
        {
            if (typeof(P) == typeof(string))
                return SecondaryValues[(Primary as string).ToLower() as P];
            return SecondaryValues[Primary];
        }

        public S this[P Primary]
        {
            get
            {
                if (typeof(P) == typeof(string))
                    return (SecondaryValues[(Primary as string).ToLower() as P]);
                return (SecondaryValues[Primary]);
            }
            // Assignment adds instead of replacing, so setting a key that is already present
            // throws from Dictionary.Add.
            set
            {
                if (typeof(P) == typeof(string))
                    SecondaryValues.Add((Primary as string).ToLower() as P, value);
                else
                    SecondaryValues.Add(Primary, value);
                if (typeof(S) == typeof(string))
                    PrimaryKeys.Add((value as string).ToLower() as S, Primary);
                else
                    PrimaryKeys.Add(value, Primary);
                Keys.Add(Primary);
                Values.Add(value);
            }
        }
    }
}
