/*
 * Swaps a value between two alternatives and throws when it matches neither.
 */
using System;
namespace lannevik.Generic
{
	public static class Toggling
	{
		public static T Toggle<T>(this T Result,T First,T Second)
		{
			// Example: 1.Toggle(1, 2) returns 2.
			if(Result.Equals(First))
				return Second;
			else if(Result.Equals(Second))
				return First;
			else
			throw new Exception("Toggle: invalid Values!");
		}
	}
}
