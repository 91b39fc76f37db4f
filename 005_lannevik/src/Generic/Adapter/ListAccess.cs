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
	}
}
