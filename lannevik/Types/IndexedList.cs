/*
 * List whose indexer reads past the end as default(T) and pads with defaults when writing there.
 */
using System;
using lannevik.Transform;
using System.Collections.Generic;

namespace lannevik.Types
{
	public class IndexedList<T> : List<T>
	{
		public new T this[int Index]
		{
			get
			{
				if (Index >= Count)
					return default(T);

				return (T)base[Index];
			}
			set
			{
				// Setting index 2 on an empty list adds three defaults, then overwrites the last.
				while (Index >= Count)
					base.Add(default(T));

				base[Index] = value;
			}
		}

		public List<ItemType> AsList<ItemType>()
		{
			var _l = new List<ItemType>();
			foreach (dynamic i in this)
				_l.Add(i);
			return _l;
		}

	}
}
