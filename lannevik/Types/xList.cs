/*
 * List subclass with forgiving operations. Remove and RemoveAt ignore absent items and indexes at
 * or past Count, reads outside the range return default(T), and writes past the end pad with
 * default(T). Update replaces an entry or appends one, matched by equality or by a field through
 * ListAccess. IndexedGrid stores a growable grid as a list of rows.
 */
using System.Collections.Generic;
using lannevik.Generics;

namespace lannevik.Types
{
  [System.Serializable()]
  public class xList<T> : List<T>
  {
    public void Update(T Item)
    {
      // An item already present moves to the end, e.g. [a, b, c] after Update(a) is [b, c, a].
      if (Contains(Item)) Remove(Item);
      Add(Item);
    }
    public new void Remove(T Item)
    {
      if (Contains(Item)) base.Remove(Item);
    }
    public new void RemoveAt(int Index)
    {
      if (Index < Count) base.RemoveAt(Index);
    }

    public void Remove(string Fieldname, object Compare)
    {
      var item = ListAccess.Get(this, Fieldname, Compare);
      if (item != null) Remove(item);
    }
    public void Update(string Fieldname, object Compare, T Value)
    {
      var i = ListAccess.Find(this, Fieldname, Compare);
      if (i < 0) Add(Value);
      else 
      {
        // Inserting and then removing the following slot replaces in place, e.g. [x, y, z] with a
        // match at 1 becomes [x, v, z].
        Insert(i, Value);
        RemoveAt(i + 1);
      }
    }
    public new T this[int Index] 
    {
      get
      {
        if (Index < 0 || Index >= Count) return default(T);
        return base[Index];
      }
      set
      {
        while (Index >= Count) Add(default(T));
        // Example: setting index 5 on a two-item list first appends four defaults.
        base[Index] = value;
      }
    }
  }

  public class IndexedGrid<T> : xList<xList<T>>
  {
    public T this[int Row, int Column]
    {
      get
      {
        if (Row >= Count) return default(T);
        // The row's own indexer returns default(T) for a column past its end.
        return this[Row][Column];
      }
      set
      {
        while (Row >= Count) Add(new xList<T>());
        this[Row][Column] = value;
      }
    }

    public int RowCount { get { return Count; } }
    
    public int ColumnCount 
    {
      get
      {
        var c = 0;
        for (var i = 0; i < Count; i++)
          c = c.Major(this[i].Count);
        return c;
      }
    }
  }

}
