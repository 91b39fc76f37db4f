/*
 * Reads and writes a control's property by name on the control's own thread. Each method binds a
 * delegate to the property's accessor, named "get_" or "set_" plus the property name, and passes
 * it to Control.Invoke, which runs it on the control's thread and waits for it to return. The
 * generic variants take the delegate type as D, and one also casts the result to T.
 */
using System;
using System.Windows.Forms;

namespace lannevik.Threads
{
    public delegate void SetValueDelegate(object obj);
    public delegate object GetValueDelegate();


    public static class PropertyInvoke
    {
        public static object PropertyGetInvoke(this Control InvokeOnInstance, string PropertyName) {
            // Binding throws ArgumentException when no matching accessor exists; a value-type
            // property cannot bind to an object return.
            Delegate d =Delegate.CreateDelegate(typeof(GetValueDelegate),InvokeOnInstance, "get_"+PropertyName);
            return InvokeOnInstance.Invoke(d);
        }

        public static void PropertySetInvoke(this Control InvokeOnInstance, string PropertyName, object Obj) {
            Delegate d =Delegate.CreateDelegate(typeof(SetValueDelegate),InvokeOnInstance, "set_"+PropertyName);
            InvokeOnInstance.Invoke(d, new object[]{Obj} );     
        }

        public static T PropertyGetInvoke<T, D>(this Control InvokeOnInstance, string PropertyName) {
            Delegate d = Delegate.CreateDelegate(typeof(D), InvokeOnInstance, "get_" + PropertyName);
            // The cast throws InvalidCastException when the returned value is not a T.
            return (T)InvokeOnInstance.Invoke(d);
        }

        public static object PropertyGetInvoke< D>(this Control InvokeOnInstance, string PropertyName) {
            Delegate d =Delegate.CreateDelegate(typeof(D),InvokeOnInstance, "get_"+PropertyName);
            return InvokeOnInstance.Invoke(d);
        }

        public static void PropertySetInvoke<D>(this Control InvokeOnInstance, string PropertyName, object Obj) {
            Delegate d =Delegate.CreateDelegate(typeof(D),InvokeOnInstance, "set_"+PropertyName);
            InvokeOnInstance.Invoke(d, new object[]{Obj} );     
        }


    }
}
