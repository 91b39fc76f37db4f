/*
 * Dictionary that caches its keys as a list and an array and adds missing keys on read. Add,
 * Update and Remove clear the cache, so the next KeysList call rebuilds both from Keys.
 */
using System.Collections.Generic;

namespace lannevik.Types
{
	public class ExtendedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		public List<TKey> KeysList
		{
			get
			{
				if (key_list != null)
					return key_list;

				key_list = new List<TKey>();
				foreach (var key in Keys)
					key_list.Add(key);
				key_array = key_list.ToArray();

				return key_list;
			}
		}

		public TKey[] KeysArray
		{
			get
			{
				// key_array is only rebuilt together with key_list, so a live list implies a
				// matching array.
				if (key_list != null)
					return key_array;

				key_array = this.KeysList.ToArray();

				return key_array;
			}
		}

		public void Add(TKey Key, TValue Value)
		{
			base.Add(Key, Value);
			key_list = null;
		}

		public void Update(TKey Key, TValue Value)
		{
			if (this.ContainsKey(Key))
				base[Key] = Value;
			else
				this.Add(Key, Value);
			key_list = null;
		}

		public TValue GetOrDefault(TKey Key, TValue Value)
		{
			if (this.ContainsKey(Key))
				return this[Key];
			else
			{
				this.Add(Key, Value);
				return Value;
			}
		}

		public bool Remove(TKey Key)
		{
			key_list = null;
			return base.Remove(Key);
		}

		public new TValue this[TKey Key]
		{
			get
			{
				// Reading a missing key inserts default(TValue), so lookups grow the dictionary.
				if (!this.ContainsKey(Key))
					this.Add(Key, default(TValue));
				return base[Key];
			}
		}

		private List<TKey> key_list;
		private TKey[] key_array;
	}
}
