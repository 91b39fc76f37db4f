/*
 * Delegate with the event-handler shape, sender and EventArgs, returning nothing.
 */
using System;

namespace lannevik.Delegates
{
    public delegate void VoidEventDelegate(Object Obj, EventArgs e);
}
