/*
 * Dictionary subclass that adds positional access to keys and lenient lookups. A cached key list
 * and array are built on demand from Keys and dropped, by nulling key_list, whenever a key is
 * added or removed through this class. The int indexer and GetValue read that cache. Calls made
 * through a plain Dictionary reference reach the base members and skip the invalidation.
 */
using System.Collections.Generic;

namespace lannevik.Types
{
  public class xDictionary<TKey, TValue> : Dictionary<TKey, TValue>
  {
    private List<TKey> key_list;
    private TKey[] key_array;

    //////////////////////////////////////////////////////////////////////////
    // once a key list is created it needs to be invalidated after every dict access :( 
    //////////////////////////////////////////////////////////////////////////
    public List<TKey> KeysList
    {
      get
      {
        if (key_list != null) return key_list;
        key_list = new List<TKey>();
        foreach (TKey item in Keys)
        {
          key_list.Add(item);
        }
        // The array is rebuilt together with the list, so a non-null key_list means key_array
        // matches it.
        key_array = key_list.ToArray();
        return key_list;
      }
    }

    public TKey[] KeysArray
    {
      get
      {
        // That pairing is why key_list is tested here instead of key_array.
        if (key_list != null) return key_array;

        key_array = KeysList.ToArray();
        return key_array;
      }
    }

    //////////////////////////////////////////////////////////////////////////
    public void Add(TKey Key, TValue Value)
    {
      base.Add(Key, Value);
      key_list = null; //invalidate
    }

    public TValue GetOrAdd(TKey Key, TValue Value)
    {
      if (ContainsKey(Key))
        return this[Key];
      Add(Key, Value);
      key_list = null; //invalidate
      return Value;
    }
    
    public void Update(TKey Key, TValue Value)
    {
      // The new key indexer is used, and it only invalidates when the key is new.
      if (ContainsKey(Key)) this[Key] = Value;
      else Add(Key, Value);
      key_list = null; //invalidate
    }

    public TValue GetOrGivenDefault(TKey Key, TValue Value)
    {
      if (ContainsKey(Key))
        return this[Key];
      Add(Key, Value);
      return Value;
    }

    public bool Remove(TKey Key)
    {
      // Invalidates even when the key is absent, which just forces a rebuild.
      key_list = null; //invalidate
      return base.Remove(Key);
    }

    public new void Clear()
    {
      base.Clear();
      key_list = null; //invalidate
    }

    public TKey this[int Index] { 
      get { return KeysArray[Index]; } 
    }

    public new TValue this[TKey Key]
    {
      get
      {
        // we dont want KeyNotFoundExceptions
        if (!ContainsKey(Key))
        {
          // base.Add avoids recursing into this class's Add; the inserted default gives the cache
          // a new key, hence the invalidation.
          base.Add(Key, default(TValue));
          key_list = null; //invalidate
        }
        return base[Key];
      }
      set
      {
        // Overwriting an existing key keeps the key set, so the cache stays valid.
        if (!ContainsKey(Key)) key_list = null; //invalidate
        base[Key] = value;
      } 
    }
    public TValue GetValue(int Index)
    {
      // Looks up the key at that position, then its value; with keys [a, b], GetValue(1) returns
      // the value of b.
      return this[this[Index]];
    }

    public Text FlatValuesToText()
    {
      var result = new Text();
      foreach (TValue val in Values)
      {
        result.Concat(" ,",true,true,val == null ? "" : val.ToString());
      }
      return result;
    }
  }
}
