/*
 * Delegate with the event-handler shape, sender and EventArgs, that returns a string.
 */
using System;

namespace lannevik.Delegates
{
    public delegate string StringEventDelegate(Object Obj, EventArgs e);
}
