/*
 * Stores key–value pairs in two parallel lists whose positions must stay aligned, so every change
 * goes through methods that touch both lists together; reads are by position, not by key.
 */
using System;
using System.Collections.Generic;
using lannevik.Dispatcher;
using lannevik.Types;

namespace lannevik.Structure
{
    public class Cache<K, T>
    {
        private List<K> keys = new List<K>();
        private List<T> values = new List<T>();
        public void Add(K Key, T Value)
        {
            keys.Add(Key);
            values.Add(Value);
        }
        public void RemoveAt(int Index)
        {
            keys.RemoveAt(Index);
            values.RemoveAt(Index);
        }
        /// <summary>
        /// Deletes every entry whose key matches under dynamic ==, so duplicates all go; i--
        /// re-checks the slot an element has just shifted into.
        /// </summary>
        public void Remove(K Key)
        {
            for (int i = 0; i < keys.Count; i++)
                if ((dynamic)keys[i] == (dynamic)Key)
                {
                    RemoveAt(i);
                    i--;
                }
        }
        public K Keys(int Index)
        {
            return keys[Index];
        }
        public void Clear()
        {
            keys.Clear();
            values.Clear();
        }
        public T this[int Index]
        {
            get
            {
                return values[Index];
            }
        }
        public int Count
        {
            get
            {
                return keys.Count;
            }
        }

    }

    
}
