using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace lannevik.Threads
{
    /// <summary>
    /// Reads and writes properties and calls methods by name on the control's own thread, from any
    /// thread; each call blocks until the control's thread has run it.
    /// </summary>
    public static class GenericInvoker
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static object GetInvoke(Control Obj, string PropertyName)
            => OnThread(Obj, () => Property(Obj.GetType(), PropertyName).GetValue(Obj, null));

        public static T GetInvoke<T>(Control Obj, string PropertyName)
            => (T)GetInvoke(Obj, PropertyName);

        public static void SetInvoke<T>(Control Obj, string PropertyName, T Value)
            => OnThread(Obj, () => { Property(Obj.GetType(), PropertyName).SetValue(Obj, Value, null); return null; });

        public static void GenericActionInvoker<T1, T2>(Control Obj, string MethodName, T1 Arg1, T2 Arg2)
            => Call(Obj, Obj.GetType(), Obj, MethodName, Arg1, Arg2);

        public static void GenericActionInvoker<T1, T2, T3, T4>(Control Obj, string MethodName, T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4)
            => Call(Obj, Obj.GetType(), Obj, MethodName, Arg1, Arg2, Arg3, Arg4);

        /// <summary>
        /// Calls a static method of Type on the thread of Obj.
        /// </summary>
        public static void GenericActionInvoker(Control Obj, Type Type, string MethodName, object[] Args)
            => Call(Obj, Type, null, MethodName, Args);

        public static TResult GenericFunctionInvoker<T1, TResult>(Control Obj, string MethodName, T1 Arg1)
            => (TResult)Call(Obj, Obj.GetType(), Obj, MethodName, Arg1);

        static object Call(Control Obj, Type Type, object Target, string MethodName, params object[] Args)
        {
            // The first method of that name whose parameters take the arguments (SetValue(long, long)
            // beside SetValue(int, int)).
            for (Type t = Type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Any | BindingFlags.DeclaredOnly))
                    if (m.Name == MethodName && m.GetParameters().Length == Args.Length
                        && m.GetParameters().Select((p, i) => Args[i] == null || p.ParameterType.IsInstanceOfType(Args[i])).All(ok => ok))
                        return OnThread(Obj, () => m.Invoke(Target, Args));
            throw new MissingMethodException(Type.Name, MethodName);
        }

        static PropertyInfo Property(Type Type, string PropertyName)
        {
            // The most derived declaration, so a property hidden with "new" is not ambiguous.
            for (Type t = Type; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(PropertyName, Any | BindingFlags.DeclaredOnly);
                if (p != null)
                    return p;
            }
            throw new MissingMemberException(Type.Name, PropertyName);
        }

        static object OnThread(Control Obj, Func<object> Work)
            => Obj.InvokeRequired ? Obj.Invoke(Work) : Work();
    }
}
