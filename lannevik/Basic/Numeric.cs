/*
 * Generic numeric helpers, mostly extension methods: absolute value through dynamic dispatch, a
 * zero comparison, swapping, ordering a pair, and clamping or range testing. The range methods use
 * Comparer<T>.Default, so they accept any comparable type.
 */
using System.Collections.Generic;
using lannevik.Generics;
using lannevik.Types;

namespace lannevik.Basic
{
  public static class Numeric
  {
    public static T Abs<T>(this T Value)
    {
      dynamic value = Value;
      // With dynamic, the < and unary minus are resolved at runtime, so a T without those
      // operators compiles but throws RuntimeBinderException when called.
      if (value < 0)
        return -value;
      return Value;
    }
    //
    public static int AutoIncDec(dynamic Value)
    {
      return GenericComparers.Compare(0, Value);
    }
    //
    public static void Swap<T>(ref T Left, ref T Right)
    {
      var x = Left;
      Left = Right;
      Right = x;
    }
    //
    public static void SwapMinMax<T>(ref T Left, ref T Right)
    {
      // Afterwards Left ≤ Right; equal values are left in place, e.g. (5, 3) becomes (3, 5).
      var lower = Comparer<T>.Default.Compare(Left, Right) <= 0;
      if (!lower) Swap(ref Left, ref Right);
    }
    //
    public static T MinMax<T>(this T Value, T Left, T Right)
    { 
      return Value.Major(Left).Minor(Right);
    }

    // Interval Check : returns the value if within the Interval - else the nearest value on the boarders
    public static T Interval<T>(this T Value, T Min, T Max)
    {
      // Clamps to the bounds, e.g. Interval(12, 0, 10) gives 10 and Interval(-3, 0, 10) gives 0.
      if (Comparer<T>.Default.Compare(Value, Min) < 0) return Min;
      if (Comparer<T>.Default.Compare(Value, Max) > 0) return Max;
      return Value;
    }
    // Interval Check
    public static bool InInterval<T>(this T Value, T Min, T Max)
    {
      // Both bounds are inclusive, so 10 lies within 0..10.
      if (Comparer<T>.Default.Compare(Value, Min) < 0) return false;
      if (Comparer<T>.Default.Compare(Value, Max) > 0) return false;
      return true;
    }
  }
}
