/*
 * Null tests and comparisons; Selfsame uses object ==, so it tests reference identity, and boxed
 * equal numbers compare unequal.
 */
using System;

namespace lannevik.Generic
{
	public static class ObjectTypes
	{
		public static bool IsNull(this object Object)
		{
			return Object==null;
		}
		public static bool IsNotNull(this object Object)
		{
			return Object!=null;
		}
		
		public static bool Selfsame(this object Left,object Right)
		{
			return Left==Right;
		}
		public static bool NotSelfsame(this object Left,object Right)
		{
			return  Left!=Right;
		}
	}
}
