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
      // The setter only ORs in the indexer's bits and ignores the assigned value, so bits are
      // never cleared.
      set { flags |= Flags; }
    }
    public long this[long Flags] // Long, als Long
    {
      get { return flags & Flags; }
      set { flags |= Flags; }
    }
    public void Set(Flags Flags)
    {
      flags |= Flags.flags;
    }
  }

}
