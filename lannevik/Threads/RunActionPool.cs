/*
 * Feeds sets of four arguments through a bounded queue to a fixed number of background threads,
 * each of which runs the same action. Add raises a pending counter, and workers lower it after
 * each call; the event that WaitAllDone blocks on follows that counter.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace lannevik.Threads
{
    /// <summary>
    /// Runs one action for every added set of arguments on MaxThreads worker threads; Add blocks
    /// while MaxQueued sets wait.
    /// </summary>
    public class RunActionPool<T1, T2, T3, T4> : IDisposable
    {
        readonly Action<T1, T2, T3, T4> action;
        readonly BlockingCollection<Tuple<T1, T2, T3, T4>> queue;
        readonly Thread[] workers;
        readonly ManualResetEvent all_done = new ManualResetEvent(true);
        int pending;

        public RunActionPool(Action<T1, T2, T3, T4> Action, int MaxThreads, int MaxQueued)
        {
            action = Action;
            // Values below 1 are raised to 1; Add blocks once this many sets are waiting
            // unstarted.
            queue = new BlockingCollection<Tuple<T1, T2, T3, T4>>(Math.Max(1, MaxQueued));
            workers = new Thread[Math.Max(1, MaxThreads)];
            for (int i = 0; i < workers.Length; i++)
            {
                workers[i] = new Thread(Work) { IsBackground = true };
                workers[i].Start();
            }
        }

        public void Add(T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4)
        {
            // Counting and resetting before the set is queued means a worker can never bring
            // pending to zero and set the event before this reset clears it.
            if (Interlocked.Increment(ref pending) == 1)
                all_done.Reset();
            queue.Add(Tuple.Create(Arg1, Arg2, Arg3, Arg4));
        }

        public void WaitAllDone()
        {
            all_done.WaitOne();
        }

        void Work()
        {
            foreach (var item in queue.GetConsumingEnumerable())
            {
                try
                {
                    action(item.Item1, item.Item2, item.Item3, item.Item4);
                }
                finally
                {
                    if (Interlocked.Decrement(ref pending) == 0)
                        all_done.Set();
                }
            }
        }

        public void Dispose()
        {
            // CompleteAdding lets the workers finish the sets still queued, after which their
            // loops end and Join returns.
            queue.CompleteAdding();
            foreach (var worker in workers)
                worker.Join();
            queue.Dispose();
            all_done.Close();
        }
    }
}
