/*
 * Wraps a private Dictionary so that Add overwrites an existing key instead of throwing and Remove
 * ignores absent keys. The indexer's getter returns default(T1) for a missing key, while its
 * setter goes through Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace lannevik.Structure
{
 /// <summary>
 /// Dictionary where adding an existing key replaces its value.
 /// </summary>
 /// <typeparam name="T0"></typeparam>
 /// <typeparam name="T1"></typeparam>
 public abstract class UniqueDictionary<T0, T1>
 {
  private Dictionary<T0, T1> dict = new Dictionary<T0, T1>();

  public void Add(T0 Key, T1 Value)
  {
   if (dict.Keys.Contains(Key))
   { dict.Remove(Key); }
   dict.Add(Key, Value);
  }
  public void Remove(T0 Key)
  {
   if (dict.Keys.Contains(Key))
   { dict.Remove(Key); }
  }


  public virtual T1 this[T0 Key]
   {
    get
    {
     if (dict.Keys.Contains(Key))
     {
      return dict[Key];
     }
     else
     {
      return default;
     }
    }
    set
    {
     Add(Key, value);
    }
 }

 }
}
