/*
 * Two-way map kept as a pair of dictionaries, one from left to right and one back, so lookups work
 * in either direction. Add and the remove methods change both maps, so values on each side must be
 * unique.
 */
using System.Collections.Generic;

namespace lannevik.Types
{
  public class BiDictionary<T1, T2>
  {
    private IDictionary<T1, T2> left_hand = new Dictionary<T1, T2>();
    private IDictionary<T2, T1> right_hand = new Dictionary<T2, T1>();

    public BiDictionary() { }

    public BiDictionary(Dictionary<T1, T2> Dict)
    {
      foreach (KeyValuePair<T1, T2> pair in Dict)
      {
        Add(pair);
      }
    }

    public T2 this[T1 Left] { get { return Get(Left); } }

    public void Add(KeyValuePair<T1, T2> Pair)
    {
      Add(Pair.Key, Pair.Value);
    }

    public void Add(T1 Left, T2 Right)
    {
      // A key already present on either side makes Dictionary.Add throw ArgumentException.
      left_hand.Add(Left, Right);
      right_hand.Add(Right, Left);
    }

    public T2 Get(T1 Left)
    {
      return left_hand[Left];
    }

    public T1 BiGet(T2 Right)
    {
      return right_hand[Right];
    }

    public void Remove(T1 Left)
    {
      // The right value is read before the left entry goes, because it is the reverse map's key; a
      // missing key throws KeyNotFoundException.
      right_hand.Remove(left_hand[Left]);
      left_hand.Remove(Left);
    }

    public void BiRemove(T2 Right)
    {
      left_hand.Remove(right_hand[Right]);
      right_hand.Remove(Right);
    }

    public int Count { get{return left_hand.Count;} }

    public void Clear()
    {
      left_hand.Clear();
      right_hand.Clear();
    }
  }
}
