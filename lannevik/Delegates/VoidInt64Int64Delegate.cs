/*
 * Delegate type for methods taking two Int64 values and returning nothing.
 */
using System;

namespace lannevik.Delegates
{
    public delegate void VoidInt64Int64Delegate(System.Int64 Value, System.Int64 Value2);
}
