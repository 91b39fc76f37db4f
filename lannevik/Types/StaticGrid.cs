/*
 * A sparse grid keeping values in a dictionary keyed by GridIndex. Each access builds a new key,
 * so lookups rely on GridIndex's value equality and hash.
 */
using System.Collections.Generic;
using lannevik.Generics;

namespace lannevik.Types
{
  public class StaticGrid<T>
  {
    Dictionary<GridIndex, T> grid = new Dictionary<GridIndex, T>();

    public T this[int Row, int Column]
    {
      get
      {
        return Dictionary.GetValue(grid, new GridIndex(Row, Column));
      }
      set
      {
        Dictionary.Update(grid, new GridIndex(Row, Column), value);
      }
    }
  }
}
