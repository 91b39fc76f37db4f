using System;
using System.Collections.Generic;

namespace lannevik.Generic.Adapter
{
	public static class Array
	{
		public static bool Contains<T> (this T[] Array, T Value)
		{
			foreach (T val in Array)
				if (val.Equals (Value))
					return true;

			return false;
		}
	}

	public static class ListConverter
	{
		/// <summary>
		/// Convert a strongly typed list to an object list
		/// </summary>
		/// <typeparam name="ListItemType"></typeparam>
		/// <param name="SourceList"></param>
		/// <returns></returns>
		public static List<object> ToObjectList<ListItemType>(this List<ListItemType> SourceList)
		{
			List<object> list = new List<object>();

			if (SourceList == null)
				return list;

			foreach (ListItemType lt in SourceList)
				list.Add(lt);

			return list;
		}
	
		/// <summary>
		/// Convert an object list into a strongly typed list
		/// </summary>
		/// <typeparam name="ListItemType"></typeparam>
		/// <param name="SourceList"></param>
		/// <returns></returns>
		public static List<ListItemType> FromObjectList<ListItemType>(this List<object> SourceList)
		{
			List<ListItemType> list = new List<ListItemType>();

			if (SourceList == null)
				return list;

			foreach (object ltype in SourceList)
				list.Add((ListItemType)ltype);

			return list;
		}

        /// <summary>
        /// Convert a linked list into a list
        /// </summary>
        /// <typeparam name="ListItemType"></typeparam>
        /// <param name="SourceList"></param>
        /// <returns></returns>
        public static List<ListItemType> ListAsList<ListItemType>(this LinkedList<ListItemType> SourceList)
        {
            List<ListItemType> list = new List<ListItemType>();

            if (SourceList == null)
                return list;

            foreach (ListItemType lt in SourceList)
                list.Add(lt);

            return list;
        }

        /// <summary>
        /// Convert a list into a linked list
        /// </summary>
        /// <typeparam name="ListItemType"></typeparam>
        /// <param name="SourceList"></param>
        /// <returns></returns>
        public static LinkedList<ListItemType> ListAsList<ListItemType>(this List<ListItemType> SourceList)
        {
            LinkedList<ListItemType> list = new LinkedList<ListItemType>();

            if (SourceList == null)
                return list;

            foreach (ListItemType lt in SourceList)
                list.AddLast(lt);

            return list;
        }
	}

	/// <summary>
	/// Thread parameters passed as an object to allow for multiple Type parameters and simplifying the thread invoker
	/// </summary>
	public class ThreadingParameters
	{
		public object[] parms;

		public ThreadingParameters (params object[] Parameters)
		{
			parms = Parameters;
		}

		public ThreadingParameters(object Obj)
		{
			parms = Obj is ThreadingParameters ? ((ThreadingParameters)Obj).parms : new object[] { Obj };
		}

		public object this [int Index]
		{
			get
			{
				return parms[Index];
			}
		}
	}
}
