using System.Collections.Generic;

namespace lannevik.Generics
{
	/// <summary>
	/// Looks up list items by the value of a named public field or property.
	/// </summary>
	public static class ListAccess
	{
		/// <summary>
		/// The first item whose member Fieldname equals Compare, or default(T) when there is none.
		/// </summary>
		public static T Get<T>(IList<T> List, string Fieldname, object Compare)
		{
			int i = Find(List, Fieldname, Compare);
			return i < 0 ? default(T) : List[i];
		}

		/// <summary>
		/// Index of the first item whose member Fieldname equals Compare, or -1.
		/// </summary>
		public static int Find<T>(IList<T> List, string Fieldname, object Compare)
		{
			for (int i = 0; i < List.Count; i++)
				if (Fields.CompareValue(Fields.GetFieldValue(List[i], Fieldname), Compare))
					return i;
			return -1;
		}
	}
}
