/*
 * Delegate type for methods taking one Int32 value and returning nothing.
 */
using System;

namespace lannevik.Delegates
{
    public delegate void VoidIntDelegate(Int32 Value);
}
