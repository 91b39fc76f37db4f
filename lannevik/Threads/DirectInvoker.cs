using System;
using System.Reflection;
using System.Windows.Forms;

namespace lannevik.Threads
{
  /// <summary>
  /// Calls a method of a control by name on the control's own thread, from any thread, and waits
  /// until it has run.
  /// </summary>
  public static class DirectInvoker
  {
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>
    /// Calls the method MethodName(Arg) of Obj.
    /// </summary>
    public static void ActionInvoke<T>( Control Obj, string MethodName, T Arg )
    {
      MethodInfo method = Find( Obj.GetType(), MethodName, 1 );

      OnThread( Obj, () => method.Invoke( Obj, new object[] { Arg } ) );
    }

    /// <summary>
    /// The result of the method MethodName() of Obj (a generic one is called for T), or of the
    /// property of that name.
    /// </summary>
    public static T GenericFuncInvoke<T>( Control Obj, string MethodName )
    {
      MethodInfo method = Find( Obj.GetType(), MethodName, 0 );

      if( method.IsGenericMethodDefinition )
        method = method.MakeGenericMethod( typeof( T ) );

      return (T)OnThread( Obj, () => method.Invoke( Obj, null ) );
    }

    static MethodInfo Find( Type Type, string MethodName, int Arguments )
    {
      for( Type t = Type; t != null; t = t.BaseType )
      {
        foreach( MethodInfo m in t.GetMethods( Any | BindingFlags.DeclaredOnly ) )
          if( m.Name == MethodName && m.GetParameters().Length == Arguments )
            return m;

        PropertyInfo p = t.GetProperty( MethodName, Any | BindingFlags.DeclaredOnly );
        if( p != null && Arguments == 0 && p.GetGetMethod( true ) != null )
          return p.GetGetMethod( true );
      }

      throw new MissingMethodException( Type.Name, MethodName );
    }

    static object OnThread( Control Obj, Func<object> Work )
    {
      return Obj.InvokeRequired ? Obj.Invoke( Work ) : Work();
    }
  }

  /// <summary>
  /// The older names of DirectInvoker and GenericInvoker.
  /// </summary>
  public static class Invoker
  {
    public static void ActionInvoke<T>( Control Obj, string MethodName, T Arg )
    {
      DirectInvoker.ActionInvoke( Obj, MethodName, Arg );
    }

    public static void SetInvoke<T>( Control Obj, string PropertyName, T Value )
    {
      GenericInvoker.SetInvoke( Obj, PropertyName, Value );
    }
  }
}
