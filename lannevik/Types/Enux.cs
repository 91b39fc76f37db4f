using System.Collections.Generic;

namespace lannevik.Types
{
  public class Enux : Dictionary<long, string>
  {
    ////////////////////////////////////////////////////////////////////////////
    // Flag Enum Extension Items
    // 
    public long Value;

    // Extented Enum Binary OR
    public static Enux operator |(Enux Left, Enux Right)
    {
      // The result holds only the combined Value; neither operand's dictionary entries are copied.
      return new Enux() { Value = Left.Value | Right.Value };
    }
  }

  public class Flags
  {
    private long flags;
    public int this[int Flags]  // Byte/int, als Int
    {
      get { return (int)(flags & Flags); }
      // The setter sets the indexer's bits for a nonzero value and clears them for zero.
      set { if (value != 0) flags |= Flags; else flags &= ~Flags; }
    }
    public long this[long Flags] // Long, als Long
    {
      get { return flags & Flags; }
      set { if (value != 0) flags |= Flags; else flags &= ~Flags; }
    }
    public void Set(Flags Flags)
    {
      flags |= Flags.flags;
    }
  }

}
