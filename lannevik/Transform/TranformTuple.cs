/*
 * Extension methods that unpack a two-item Tuple into out variables or a value tuple.
 */
using System;

namespace lannevik.Transform
{
  public static class TranformTuple
  {
    public static void TupleTo<T0, T1>(this Tuple<T0, T1> Tuple, out T0 I0, out T1 I1)
    {
      I0 = Tuple.Item1;
      I1 = Tuple.Item2;
    }

    /// <summary>
    /// For Tuple&lt;object, object&gt; this non-generic overload is preferred over the generic one.
    /// </summary>
    public static void TupleTo(this Tuple<object, object> Tuple, out object I0, out object I1)
    {
      I0 = Tuple.Item1;
      I1 = Tuple.Item2;
    }

    public static (object, object) TupleTo(this Tuple<object, object> Tuple)
    {
      return (Tuple.Item1, Tuple.Item2);
    }
  }
}
