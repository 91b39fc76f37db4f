using System.Threading;

namespace lannevik.Threads
{
  /// <summary>
  /// An int counter that several threads may change. Lock and Release hold it for a sequence of
  /// calls (UnsafeValue reads it without locking). ++ counts up by one; the counter reads as its
  /// value wherever an int is expected.
  /// </summary>
  public class ThreadSaveCounter
  {
    int value;
    readonly object sync = new object();

    public ThreadSaveCounter() { }

    public ThreadSaveCounter( int Start ) { value = Start; }

    public int Value
    {
      get { lock( sync ) return value; }
      set { lock( sync ) this.value = value; }
    }

    public int UnsafeValue => value;

    /// <summary>
    /// Adds Count and gives the new value.
    /// </summary>
    public int Add( int Count )
    {
      lock( sync ) return value += Count;
    }

    public void Lock() { Monitor.Enter( sync ); }

    public void Release() { Monitor.Exit( sync ); }

    public static ThreadSaveCounter operator ++( ThreadSaveCounter Counter )
    {
      Counter.Add( 1 );
      return Counter;
    }

    public static implicit operator int( ThreadSaveCounter Counter ) => Counter.Value;
  }
}
