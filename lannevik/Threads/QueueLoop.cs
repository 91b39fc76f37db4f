/*
 * Runs a caller's Action<T> on a dedicated ThreadLoop thread and feeds it values one at a time
 * from a bounded DataQueue<T>. Loop builds the instance and starts the thread through
 * ThreadLoop.Loop, with DoIt as the per-pass action. It then records the instance in the static
 * queue_loops map under the returned thread id. Add puts a value into that instance's queue and
 * wakes the thread, so each added value asks for one more pass of DoIt. The other static members
 * hand the same id straight to ThreadLoop, which keeps the wake counts and the stop state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace lannevik.Threads
{
    //---------------------------------------------------
    public abstract class QueueLoop
    {
        //-----------------------------------------------
        protected QueueLoop()
        {
        }
    }
    //---------------------------------------------------
    public class QueueLoop<T> : QueueLoop
    {
        //-----------------------------------------------
        private int id;
        /// <summary>
        /// Bounded by the MaxQueued given to Loop. Add writes to it on caller threads and DoIt
        /// reads from it on the loop thread.
        /// </summary>
        private DataQueue<T> queue;
        private Action<T> action;

        //-----------------------------------------------
        private QueueLoop(Action<T> Action, int MaxQueued)
        {
            action = Action;
            queue = new DataQueue<T>(MaxQueued);
        }
        //-----------------------------------------------
        public static int Loop(Action<T> Action, EventHandler LoopEndedHandler, string ThreadIdentifier, int MaxQueued = ThreadLoop.max)
        {
            var Loop = new QueueLoop<T>(Action, MaxQueued);

            Loop.id = ThreadLoop.Loop(Loop.DoIt, LoopEndedHandler, ThreadIdentifier);
            // Add finds the loop through this entry. Callers get the id only from this return
            // value, so they cannot call Add before the entry exists.
            lock (queue_loops)
                queue_loops[Loop.id] = Loop;

            return Loop.id;
        }
        //-----------------------------------------------
        private void DoIt()
        {
            T Value;

            // Runs once per pass of the ThreadLoop thread. Add wakes the thread once per value, so
            // one pass normally consumes the value that triggered it. An exception from Pop or
            // from the action is swallowed by ThreadLoop's pass loop.
            Value = (T)queue.Pop();
            action.Invoke(Value);
        }
        //-----------------------------------------------
        public static void Add(int ThreadId, T Value)
        {
            QueueLoop Target;
            // The id must come from Loop with the same T; an instance registered with another T
            // makes the as-cast below yield null.
            lock (queue_loops)
                Target = queue_loops[ThreadId];
            (Target as QueueLoop<T>).queue.Add(Value);
            Wakeup(ThreadId);
        }
        //---------------------------------------------------
        public static void Wakeup(int ThreadId)
        {
            // The id from Loop is the managed thread id that ThreadLoop keys its state on, so
            // these members forward it unchanged.
            ThreadLoop.Wakeup(ThreadId);
        }
        //---------------------------------------------------
        public static void DroppWaken(int ThreadId, int Count)
        {
            ThreadLoop.DroppWaken(ThreadId, Count);
        }
        //---------------------------------------------------
        public static void WaitForTicket(int ThreadId)
        {
            ThreadLoop.WaitForTicket(ThreadId);
        }
        //---------------------------------------------------
        public static void WaitForSignal(int ThreadId)
        {

        }
        //---------------------------------------------------
        public static void WaitSleeping(int ThreadId, int Milliseconds = 50)
        {
            ThreadLoop.WaitSleeping(ThreadId, Milliseconds);
        }
        //---------------------------------------------------
        public static void WaitMaxOutstanding(int ThreadId, int MaxOutstanding, int Milliseconds = 50)
        {
            ThreadLoop.WaitMaxOutstanding(ThreadId, MaxOutstanding, Milliseconds);
        }
        //---------------------------------------------------
        public static int Outstanding(int ThreadId)
        {
            return ThreadLoop.Outstanding(ThreadId);
        }
        //---------------------------------------------------
        public static void Stop(int ThreadId)
        {
            ThreadLoop.Stop(ThreadId);
        }
        //---------------------------------------------------
        //---------------------------------------------------
        public static void StopWaitWaken(int ThreadId)
        {
            ThreadLoop.StopWaitWaken(ThreadId);
        }
        //---------------------------------------------------
        public static void WaitEnd(int ThreadId)
        {
            ThreadLoop.WaitEnd(ThreadId);
        }
        //---------------------------------------------------
        public static void StopAll()
        {
            ThreadLoop.StopAll();
        }
        //-----------------------------------------------
        static Dictionary<int, QueueLoop> queue_loops = new Dictionary<int, QueueLoop>();
    }
    //---------------------------------------------------
}
