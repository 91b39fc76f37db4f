using System.Collections.Generic;

namespace lannevik.Generic.Adapter
{
	public static class ListAccess
	{
		/// <summary>
		/// Index of the first item equal to Value, or -1.
		/// </summary>
		public static int Find<T> (IList<T> List, T Value)
		{
			for (int i = 0; i < List.Count; i++)
				if (Equals (List [i], Value))
					return i;
			return -1;
		}

		/// <summary>
		/// Index of the first item whose member Fieldname equals Value, or -1.
		/// </summary>
		public static int Find<T> (IList<T> List, string Fieldname, object Value)
		{
			return lannevik.Generics.ListAccess.Find (List, Fieldname, Value);
		}

		/// <summary>
		/// A new list with the items of First followed by those of Second.
		/// </summary>
		public static List<T> Merge<T> (List<T> First, List<T> Second)
		{
			List<T> merged = new List<T> (First);
			merged.AddRange (Second);
			return merged;
		}
	}
}
