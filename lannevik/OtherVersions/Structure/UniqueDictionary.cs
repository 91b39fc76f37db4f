using System;
using System.Collections.Generic;
using System.Linq;

namespace lannevik.Structure
{
    /// <summary>
    /// Add-item will remove any existing matching item
    /// Returns dictionary vales by T0 key
    /// </summary>
    /// <typeparam name="T0"></typeparam>
    /// <typeparam name="T1"></typeparam>
    public abstract class UniqueDictionary<T0, T1>
    {
        /// <summary>
        /// All access goes through this class, so every key maps to a single value and the latest
        /// Add wins.
        /// </summary>
        private Dictionary<T0, T1> dict = new Dictionary<T0, T1>();

        /// <summary>
        /// Adds lastest entry by Key; Removes any existing item with a matching Key.
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        public void Add(T0 Key, T1 Value)
        {
            // Removing first lets Add replace an existing entry instead of throwing on a duplicate
            // key.
            if (dict.Keys.Contains(Key))
            {
                dict.Remove(Key);
            }
            dict.Add(Key, Value);
        }

        /// <summary>
        /// Removes any existing item with a matching Key.
        /// </summary>
        /// <param name="Key"></param>
        public void Remove(T0 Key)
        {
            // A missing key is ignored rather than reported.
            if (dict.Keys.Contains(Key))
            {
                dict.Remove(Key);
            }
        }

        public virtual T1 this[T0 Key]
        {
            get
            {
                // A missing key returns default(T1), for example null or 0, so a stored default
                // and an absent key look the same.
                if (dict.Keys.Contains(Key))
                {
                    return dict[Key];
                }
                else
                {
                    return default;
                }
            }
            // Setting goes through Add, so assignment replaces any existing entry.
            set
            {
                Add(Key, value);
            }
        }
    }
}
