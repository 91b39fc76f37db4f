/*
 * Extension helpers for Dictionary<K,V> that check ContainsKey first, so none of them throws for a
 * missing or duplicate key.
 */
using System.Collections.Generic;

namespace lannevik.Generics
{
    public static class Dictionary
    {
        public static void Update<K,V>(this Dictionary<K,V> Dict, K Key, V Value)
        {
            if (Dict.ContainsKey(Key))
            {
                Dict[Key] = Value;
            } 
            else
            {
                Dict.Add(Key, Value);
            }
        }

        public static V GetValue<K, V>(this Dictionary<K, V> Dict, K Key)
        {
            // Reading an absent key adds it with default; for example, an int-valued dictionary
            // stores and returns 0 for that key.
            if (! Dict.ContainsKey(Key))
            {
                Dict.Add(Key, default);
            }
            return Dict[Key];
        }

        public static void AddIfNotExists<K, V>(this Dictionary<K, V> Dict, K Key, V Value)
        {
            if (Dict.ContainsKey(Key))
            {
                return;
            }

            Dict.Add(Key, Value);
        }
    }
}
