/*
 * A row and column pair with value equality, packed into one 64-bit key with Row in the high 32
 * bits and Column in the low ones. For example, Row 1 and Column 2 give 4294967298. The uint casts
 * keep the bits of negative values, and SetIndex(long) unpacks the same layout.
 */
namespace lannevik.Types
{
  public class GridIndex
  {
    public GridIndex(int Row, int Column)
    {
      SetIndex(Row, Column);
    }

    public int Row
    {
      get;
      set;
    }

    public int Column
    {
      get;
      set;
    }

    public static ulong GetIndex(int Row, int Column)
    {
      return ((ulong)((uint)Row) << 32) | ((ulong)((uint)Column));
    }

    public void SetIndex(int Row, int Columns)
    {
      this.Row = Row;
      this.Column = Columns;
    }

    public void SetIndex(long RowColumn)
    {
      Row = (int)(((ulong)RowColumn) >> 32);
      Column = (int)(((ulong)RowColumn) & (uint.MaxValue));
    }

    public override bool Equals(object obj)
    {
      var other = obj as GridIndex;
      return (other != null) && (other.Row == Row) && (other.Column == Column);
    }

    public override int GetHashCode()
    {
      return GetIndex(Row, Column).GetHashCode();
    }
  }
}
