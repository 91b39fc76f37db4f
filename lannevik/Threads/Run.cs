/*
 * Starts a delegate on a long-running task as soon as its wrapper is constructed, and lets the
 * caller wait for it or collect its value later. Run owns the task. Run<T> keeps the function's
 * return value in a field that the task writes. The RunAction classes and Runner's Func overloads
 * bind their arguments into a parameterless closure before handing it to Start. Every derived
 * constructor calls Start, so task is set before any caller can reach Wait, IsRunning or Result.
 */
using System;
using System.Threading.Tasks;

namespace lannevik.Threads
{
  /// <summary>
  /// A piece of work running on a thread of its own, started on creation. Wait blocks until it
  /// has ended (whether it failed or not).
  /// </summary>
  public class Run
  {
    protected Task task;

    /// <summary>
    /// LongRunning asks the scheduler for a thread of its own instead of a pool thread, so blocking
    /// work does not hold up the pool.
    /// </summary>
    protected void Start( Action Work )
    {
      task = Task.Factory.StartNew( Work, TaskCreationOptions.LongRunning );
    }

    /// <summary>
    /// Waiting on the handle only blocks; unlike Result, it does not rethrow an exception that the
    /// work raised.
    /// </summary>
    public void Wait()
    {
      ( (IAsyncResult)task ).AsyncWaitHandle.WaitOne();
    }

    public bool IsRunning => !task.IsCompleted;
  }

  /// <summary>
  /// A running function; Result waits for its value (and throws what the function threw).
  /// </summary>
  public class Run<T> : Run
  {
    T result;

    public Run( Func<T> Function )
    {
      // The field is assigned only if Function returns, so result keeps default(T) when it throws.
      Start( () => result = Function() );
    }

    public T Result
    {
      get
      {
        // GetResult blocks until the task has ended and rethrows the function's own exception
        // rather than an AggregateException; once it returns, the task has finished writing
        // result.
        task.GetAwaiter().GetResult();
        return result;
      }
    }
  }

  public class RunAction : Run
  {
    public RunAction( Action Action ) { Start( Action ); }
  }

  public class RunAction<T1> : Run
  {
    public RunAction( Action<T1> Action, T1 P1 ) { Start( () => Action( P1 ) ); }
  }

  public class RunAction<T1, T2> : Run
  {
    public RunAction( Action<T1, T2> Action, T1 P1, T2 P2 ) { Start( () => Action( P1, P2 ) ); }
  }

  public class RunAction<T1, T2, T3> : Run
  {
    public RunAction( Action<T1, T2, T3> Action, T1 P1, T2 P2, T3 P3 ) { Start( () => Action( P1, P2, P3 ) ); }
  }

  /// <summary>
  /// Starts actions and functions on threads of their own.
  /// </summary>
  public static class Runner
  {
    public static Run Action( Action Action ) => new RunAction( Action );
    public static Run Action<T1>( Action<T1> Action, T1 P1 ) => new RunAction<T1>( Action, P1 );
    public static Run Action<T1, T2>( Action<T1, T2> Action, T1 P1, T2 P2 ) => new RunAction<T1, T2>( Action, P1, P2 );
    public static Run Action<T1, T2, T3>( Action<T1, T2, T3> Action, T1 P1, T2 P2, T3 P3 ) => new RunAction<T1, T2, T3>( Action, P1, P2, P3 );

    public static Run<TResult> Func<TResult>( Func<TResult> Function ) => new Run<TResult>( Function );
    /// <summary>
    /// Arguments are captured when Func is called, so later reassignments of the caller's variables
    /// do not reach the function; a reference-type argument still shares its object.
    /// </summary>
    public static Run<TResult> Func<T1, TResult>( Func<T1, TResult> Function, T1 P1 ) => new Run<TResult>( () => Function( P1 ) );
    public static Run<TResult> Func<T1, T2, TResult>( Func<T1, T2, TResult> Function, T1 P1, T2 P2 ) => new Run<TResult>( () => Function( P1, P2 ) );
    public static Run<TResult> Func<T1, T2, T3, TResult>( Func<T1, T2, T3, TResult> Function, T1 P1, T2 P2, T3 P3 ) => new Run<TResult>( () => Function( P1, P2, P3 ) );
    public static Run<TResult> Func<T1, T2, T3, T4, TResult>( Func<T1, T2, T3, T4, TResult> Function, T1 P1, T2 P2, T3 P3, T4 P4 ) => new Run<TResult>( () => Function( P1, P2, P3, P4 ) );
    public static Run<TResult> Func<T1, T2, T3, T4, T5, TResult>( Func<T1, T2, T3, T4, T5, TResult> Function, T1 P1, T2 P2, T3 P3, T4 P4, T5 P5 ) => new Run<TResult>( () => Function( P1, P2, P3, P4, P5 ) );
    public static Run<TResult> Func<T1, T2, T3, T4, T5, T6, TResult>( Func<T1, T2, T3, T4, T5, T6, TResult> Function, T1 P1, T2 P2, T3 P3, T4 P4, T5 P5, T6 P6 ) => new Run<TResult>( () => Function( P1, P2, P3, P4, P5, P6 ) );
  }
}
