/*
 * Flips Result between First and Second, and throws when it equals neither.
 */
namespace lannevik.Generics;

using System;

public static class Toggling
{
    public static T Toggle<T>(this T Result, T First, T Second)
    {
        if (Result.Equals(First))
            return Second;
        if (Result.Equals(Second))
            return First;
        throw new Exception("Toggle: invalid Values!");
    }
}
