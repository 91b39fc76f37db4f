/*
 * Runs a parameterless Action over and over on one dedicated thread, one pass per wakeup.
 * Per-thread state lives in a LoopItem stored in the static loops map under the thread's managed
 * id. Wakeup raises the item's waken count, and after each pass the thread body lowers it, raises
 * ticket and sets signal. So waken is the number of requested passes not yet finished, and ticket
 * counts finished passes. The Wait members poll or block on those fields from other threads. Stop
 * clears go and wakes the thread, which ends its loop and raises ThreadEnded; an id of 0 is
 * ignored by Wakeup, DroppWaken, Stop, StopWaitWaken and WaitEnd.
 */
using lannevik.Types;
using System;

namespace lannevik.Threads
{
    //---------------------------------------------------
    // This Loop method should be used only whenout parameters
    // use QueueLoop for Threads with parameters
    //---------------------------------------------------
    public class ThreadLoop
    {
        //-----------------------------------------------
        internal const int max = 100;
        //---------------------------------------------------
        private static readonly xDictionary<long, LoopItem> loops = new xDictionary<long, LoopItem>();

        //---------------------------------------------------
        private static void AddThread(System.Threading.Thread Thread, Action Action, EventHandler ThreadEndedHandler, string LoopIdentifier)
        {
            var Item = new LoopItem
            {
                Thread = Thread,
                action = Action,
                ThreadEnded = ThreadEndedHandler,
                Identifier = LoopIdentifier
            };

            // A thread id may be reused after an earlier loop ended, so its entry is replaced.
            loops[(long)Thread.ManagedThreadId] = Item;
        }
        //---------------------------------------------------
        public static int Loop(Action Action, EventHandler LoopEndedHandler, string ThreadIdentifier)
        {
            //---------------------------------------
            var Thread = new System.Threading.Thread(new ThreadLoop().Loop);
            // The item is stored before Start so the new thread finds it when it looks itself up.
            // ManagedThreadId is already assigned on an unstarted Thread.
            AddThread(Thread, Action, LoopEndedHandler, ThreadIdentifier);
            Thread.Start();
            return Thread.ManagedThreadId;
        }
        //---------------------------------------------------
        private void Loop()
        {
            int id = System.Threading.Thread.CurrentThread.ManagedThreadId;
            var MyLoopItem = loops[(long)id];
            do
            {
                // The semaphore is released when waken goes from 0 to 1, and again after each pass
                // while passes remain, rather than once per Wakeup call.
                MyLoopItem.semaphore.WaitOne();
                if (MyLoopItem.go)
                {
                    try
                    {
	                    // Exceptions from the action are swallowed, so one failing pass does not
	                    // end the thread.
	                    MyLoopItem.action.Invoke();
                    }
                    catch(Exception)
                    {

                    }

                    // Example: three Wakeup calls while idle raise waken to 1, 2 and 3 with a
                    // single release. After the passes waken falls to 2 and then 1, re-releasing
                    // each time, and at 0 there is no release, so exactly three passes run.
                    lock (MyLoopItem)
                    {
                        MyLoopItem.waken--;
                        MyLoopItem.ticket++;
                        if (MyLoopItem.waken > 0)
                        {
                            MyLoopItem.semaphore.Release();
                        }
                    }
                }
                else
                {
                    // A stop wakeup still counts as a finished pass, so WaitForTicket callers see
                    // ticket move.
                    MyLoopItem.ticket++;
                }
                // Set after every pass, stopping or not; WaitForSignal blocks on it.
                MyLoopItem.signal.Set();

            } while (MyLoopItem.go);

            // Cleared so that waiters polling for waken to reach 0 return once the thread has
            // stopped.
            MyLoopItem.waken = 0;
            if (loops[(long)id].ThreadEnded != null)
            {
                // The handler gets the thread id as its sender.
                loops[(long)id].ThreadEnded.Invoke(id, new EventArgs());
            }
        }
        //---------------------------------------------------
        //---------------------------------------------------
        // If no Thread is waiting for Wakeup this call
        // Signals the ThreadLoop to Loop once
        public static void Wakeup(int ThreadId)
        {
            if (ThreadId == 0)
                return;

            try
            {
                LoopItem MyLoopItem = loops[(long)ThreadId];
                lock (MyLoopItem)
                {
                    // Only the first pending pass releases the semaphore. Later calls just add to
                    // waken, and the worker releases again for them after each pass.
                    MyLoopItem.waken++;
                    if (MyLoopItem.waken == 1)
                    {
                        MyLoopItem.semaphore.Release();
                    }
                }
            }
            catch (System.Threading.SemaphoreFullException)
            {
                return;
            }
        }
        //---------------------------------------------------
        public static void DroppWaken(int ThreadId, int Count)
        {
            if (ThreadId == 0)
                return;

            try
            {
                LoopItem MyLoopItem = loops[(long)ThreadId];
                lock (MyLoopItem)
                {
                    // Lowers waken by Count minus one without touching the semaphore; for example,
                    // Count 3 with waken 5 leaves 3.
                    MyLoopItem.waken -= Count - 1;
                }
            }
            catch (System.Threading.SemaphoreFullException)
            {
                return;
            }
        }
        //------------------------------------------------------------------
        public static void WaitForTicket(int ThreadId)
        {
            int LocalTicket;
            LoopItem MyLoopItem = loops[(long)ThreadId];
            // The ticket and the pending passes are read together with the wakeup so that the
            // pass this call triggers is what reaches the target.
            lock (MyLoopItem)
            {
                LocalTicket = MyLoopItem.ticket + MyLoopItem.waken;
                Wakeup(ThreadId);
            }
            // Example: ticket 10 and waken 2 give LocalTicket 12. The wakeup makes waken 3, and
            // the wait ends once ticket reaches 13 or waken drops to 0.
            while (LocalTicket >= MyLoopItem.ticket && MyLoopItem.waken != 0)
            {
                ThreadHandling.Sleep(10);
            }
        }
        //------------------------------------------------------------------
        // Waits for next Loop end by Thread that will be newly started
        public static void WaitForSignal(int ThreadId)
        {
            LoopItem MyLoopItem = loops[(long)ThreadId];
            MyLoopItem.signal.Reset();
            Wakeup(ThreadId);
            // AutoResetEvent: cleared before the wakeup so a signal left by an earlier pass does not satisfy this wait.
            MyLoopItem.signal.WaitOne();
        }
        //------------------------------------------------------------------
        // Waits For the amount of Milliseconds it takes to Start the Thread
        // and End it. So the Thread is definitely Sleeping
        public static void WaitSleeping(int ThreadId, int Milliseconds = 50)
        {
            LoopItem MyLoopItem = loops[(long)ThreadId];
            // Polls until no requested passes remain, pausing through ThreadHandling.Sleep between
            // checks.
            while ((MyLoopItem.waken != 0))
            {
                ThreadHandling.Sleep(Milliseconds);
            }
        }
        //------------------------------------------------------------------
        // if number of actions exceeds Max then wait
        public static void WaitMaxOutstanding(int ThreadId, int MaxOutstanding, int Milliseconds = 50)
        {
            LoopItem MyLoopItem = loops[(long)ThreadId];
            // Example: MaxOutstanding 5 with waken 7 returns once the thread has finished two
            // passes, provided no new Wakeups arrive.
            while (MyLoopItem.waken > MaxOutstanding)
            {
                ThreadHandling.Sleep(Milliseconds);
            }
        }
        //------------------------------------------------------------------
        public static int Outstanding(int ThreadId)
        {
            LoopItem MyLoopItem = loops[(long)ThreadId];
            // A snapshot of waken, which other threads may change right after it is read.
            return MyLoopItem.waken;
        }

        //------------------------------------------------------------------
        public static void Stop(int ThreadId)
        {
            if (ThreadId == 0)
                return;

            try
            {
                // Passes still pending are not run; the thread leaves its loop at the end of the
                // current or next pass.
                loops[(long)ThreadId].go = false;
                Wakeup(ThreadId);
            }
            catch (Exception)
            {
                // If setting the flag or waking fails, the thread is aborted instead.
                ThreadHandling.Kill(loops[(long)ThreadId].Thread);
            }
        }
        //---------------------------------------------------
        public static void StopWaitWaken(int ThreadId)
        {
            if (ThreadId == 0)
                return;

            try
            {
                LoopItem MyLoopItem = loops[(long)ThreadId];
                // Unlike Stop, waits until every requested pass has run before clearing go.
                while (MyLoopItem.waken != 0)
                {
                    ThreadHandling.Sleep(50);
                }
                MyLoopItem.go = false;
                Wakeup(ThreadId);
            }
            catch (Exception)
            {
                ThreadHandling.Kill(loops[(long)ThreadId].Thread);
            }
        }
        //---------------------------------------------------

        public static void WaitEnd(int ThreadId)
        {
            if (ThreadId == 0)
                return;

            try
            {
                ThreadHandling.WaitEnd(loops[(long)ThreadId].Thread);
            }
            catch (Exception)
            {
                ThreadHandling.Kill(loops[(long)ThreadId].Thread);
            }
        }
        //---------------------------------------------------
        public static void StopAll()
        {
            // Each stored id is stopped in turn without waiting for its thread to end.
            foreach (long LoopId in loops.Keys)
            {
                ThreadLoop.Stop((int)LoopId);
            }
        }
        //---------------------------------------------------
        private class LoopItem
        {
            public System.Threading.Thread Thread;
            public string Identifier;

            /// <summary>
            /// Counts finished passes and is read without a lock by WaitForTicket.
            /// </summary>
            public volatile int ticket;
            public Action action;

            public EventHandler ThreadEnded;
            /// <summary>
            /// Requested passes not yet finished. It is changed under a lock on the item but read
            /// without one by the polling waits.
            /// </summary>
            public volatile int waken;
            public bool go = true;
            /// <summary>
            /// Starts empty with room for max releases. A release beyond that throws
            /// SemaphoreFullException, which Wakeup catches.
            /// </summary>
            public System.Threading.Semaphore semaphore = new System.Threading.Semaphore(0, max);
            public System.Threading.AutoResetEvent signal = new System.Threading.AutoResetEvent(false);
        }
    }
}
