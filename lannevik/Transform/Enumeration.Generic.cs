/*
 * Generic helpers that list an enum type's values, names and numeric or char forms through
 * System.Enum and Convert, and step to the next declared value.
 */
using System;
using System.Linq;

using lannevik.Types;

namespace lannevik.Transform
{
	using Enum = System.Enum;
	public static class Enumeration<T>
	{
		public static T[] Items() { return (T[])Enum.GetValues(typeof(T)); }
		/// <summary>
		/// Converts through Int32 before widening, so a value outside the Int32 range throws
		/// instead of being returned as a long.
		/// </summary>
		public static long ToInt(T Value) { return Convert.ToInt32(Value); }
		public static long ToInt64(T Value) { return Convert.ToInt64(Value); }
		public static char ToChar(T Value) { return Convert.ToChar(Value); }
		public static char[] ToCharArray()
		{
			int iValue, Count;
			char[] Output;
			T[] Values = (T[])Enum.GetValues(typeof(T));
			Count = Values.Length;
			Output = new char[Count];
			for (iValue = 0; iValue < Count; iValue++) Output[iValue] = Convert.ToChar(Values[iValue]);
			return Output;
		}
		public static int[] ToIntArray()
		{
			int iValue, Count;
			int[] Output;
			T[] Values = (T[])Enum.GetValues(typeof(T));
			Count = Values.Length;
			Output = new int[Count];
			for (iValue = 0; iValue < Count; iValue++) Output[iValue] = Convert.ToInt32(Values[iValue]);
			return Output;
		}
		public static long[] ToInt64Array()
		{
			int iValue, Count;
			long[] Output;
			T[] Values = (T[])Enum.GetValues(typeof(T));
			Count = Values.Length;
			Output = new long[Count];
			for (iValue = 0; iValue < Count; iValue++) Output[iValue] = Convert.ToInt64(Values[iValue]);
			return Output;
		}
		public static string[] ToStringArray() { return Enum.GetNames(typeof(T)); }
		/// <summary>
		/// Finds the position of the value's name in the name list and returns the value at the
		/// following position. After the last item it wraps to the first. A value with no defined
		/// name matches nothing and returns default(T).
		/// </summary>
		public static T Next(T Value)
		{
			int iValue;
			string Next = Enum.GetName(typeof(T), Value);
			var Names = Enum.GetNames(typeof(T)).ToArray();
			var Items = (T[])Enum.GetValues(typeof(T));
			var Values = Enum.GetValues(typeof(T));
			for (iValue = 0; iValue < Names.Length; iValue++)
			{
				if (Names[iValue] == Next)
				{
					iValue++;
					if (iValue >= Names.Length) iValue = 0;
					Next = Names[iValue];
					return Items[iValue];
				}
			}
			return default(T);
		}
	}
}
