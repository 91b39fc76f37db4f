using System;
using lannevik.Transform;
using lannevik.Actuator;

namespace lannevik.Database
{
  /// <summary>
  /// Marks who accessed an item and when. Equality compares user and timestamp; ordering compares
  /// only the timestamp.
  /// </summary>
  public class AccessIndicator
  {
    public DateTime Timestamp;
    public string WhoID;
    public AccessIds AccessId;

    public bool IsSame(DateTime Timestamp, string MeUID)
    {
      // Timestamps must match exactly, including ticks.
      return (WhoID == MeUID && this.Timestamp.CompareTo(Timestamp) == 0);
    }//fun

    public bool IsSame(AccessIndicator Indicator)
    {
      return (IsSame(Indicator.Timestamp, Indicator.WhoID)); //<--- calls the original function
    }//fun

    public static bool operator ==(AccessIndicator Left, AccessIndicator Right)
    {
      // Two nulls are equal; a null and a non-null are not.
      if (ReferenceEquals(Left, Right)) return true;
      if (ReferenceEquals(Left, null) || ReferenceEquals(Right, null)) return false;
      return (Left.WhoID == Right.WhoID && Left.Timestamp.CompareTo(Right.Timestamp) == 0);
    }

    public static bool operator !=(AccessIndicator Left, AccessIndicator Right)
    {
      //Tell it to just call the == operator overload that we wrote, we dont want to write the same code twice
      return (!(Left == Right));
    }

    /// <summary>
    /// Ordering ignores WhoID, so two indicators can be neither &lt; nor &gt; and still be !=.
    /// </summary>
    public static bool operator <(AccessIndicator Left, AccessIndicator Right)
    {
      return (Left.Timestamp.CompareTo(Right.Timestamp) < 0);
    }

    public static bool operator >(AccessIndicator Left, AccessIndicator Right)
    {
      return (Left.Timestamp.CompareTo(Right.Timestamp) > 0);
    }

    public static bool operator <=(AccessIndicator Left, AccessIndicator Right)
    {
      return (Left.Timestamp.CompareTo(Right.Timestamp) <= 0);
    }

    public static bool operator >=(AccessIndicator Left, AccessIndicator Right)
    {
      return (Left.Timestamp.CompareTo(Right.Timestamp) >= 0);
    }

    /// <summary>
    /// Equals and GetHashCode keep reference identity, so == and Equals can disagree.
    /// </summary>
    public override bool Equals(object Obj)
    {
      return( base.Equals(Obj)); 
    }

    public override int GetHashCode()
    {
      return(base.GetHashCode());
    }
  }
}
