/*
 * Holds an event handler delegate, reflection method info and an event together.
 */
using System;
using System.Reflection;

namespace lannevik.Universal
{
    public class FunctionHolder
    {
        public EventHandler EventHandler;
        public MethodInfo MethodInfo;
        public event EventHandler EVE;
    }
}
