/*
 * Extension shorthands for null tests and reference identity. Selfsame compares references only,
 * so two separately boxed ints holding 5 are not selfsame.
 */
namespace lannevik.Generics;

using System;
using System.Runtime.CompilerServices;

public static class ObjectTypes
{
    public static bool IsNull(this object Object)
    {
        return Object == null;
    }

    public static bool IsNotNull(this object Object)
    {
        return Object != null;
    }

    public static bool Selfsame(this object Left, object Right)
    {
        return Object.ReferenceEquals(Left, Right);
    }

    public static bool NotSelfsame(this object Left, object Right)
    {
        return !Object.ReferenceEquals(Left, Right);
    }
}
