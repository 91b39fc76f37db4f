/*
 * Gathers static helpers over System.Threading: wrappers for starting, suspending, resuming,
 * joining and aborting a Thread, for sleeping and for Monitor locks. Most of them swallow any
 * exception, so callers see only a return value or nothing. It also keeps a registry of one-shot
 * semaphores keyed by an integer id. RegisterId creates one, ReleaseId signals it, and WaitId
 * blocks on it and then drops it, so RegisterId must come first. ThreadLoop uses Sleep and Kill
 * from here for its polling waits and forced stops.
 */
using lannevik.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace lannevik.Threads
{
    //---------------------------------------------------
    // Do not remove! Functions used externaly!
    //---------------------------------------------------
    public class ThreadHandling
    {
        internal const int max = 100;
        /// <summary>
        /// Each semaphore starts at zero with a maximum of one. One ReleaseId is therefore
        /// remembered until WaitId consumes it, and a second release before that is lost.
        /// </summary>
        private static xDictionary<long, System.Threading.Semaphore> wait_id_list = new xDictionary<long, System.Threading.Semaphore>();
        //---------------------------------------------------
        public static System.Threading.Thread CurrentThread
        {
            get { return System.Threading.Thread.CurrentThread; }
        }
        //---------------------------------------------------
        public static System.Threading.Thread Start(System.Threading.Thread Thread)
        {
            Thread.Start();
            return Thread;
        }
        //---------------------------------------------------
        public static void Suspend(System.Threading.Thread Thread)
        {
            try
            {
                // Any exception is swallowed, so the caller cannot tell whether the thread was
                // suspended.
                Thread.Suspend();
            }
            catch (Exception)
            {

            }
        }
        //---------------------------------------------------
        public static void Resume(System.Threading.Thread Thread)
        {
            try
            {
                Thread.Resume();
            }
            catch (Exception)
            {

            }
        }
        //---------------------------------------------------
        public static void WaitEnd(System.Threading.Thread Thread)
        {
            try
            {
                Thread.Join();
            }
            catch (Exception)
            {
            }
        }
        //---------------------------------------------------
        public static bool WaitTimeToEnd(System.Threading.Thread Thread, int Milliseconds)
        {
            try
            {
                // True if the thread ended within the time. Timeout and any exception both give
                // false, so they look alike to the caller.
                return Thread.Join(Milliseconds);
            }
            catch (Exception)
            {
                return false;
            }
        }
        //---------------------------------------------------
        public static bool WaitTimeToEndOrKill(System.Threading.Thread Thread, int Milliseconds)
        {
            try
            {
                // A thread still running after the wait, or one whose join throws, is aborted. The
                // result still reports whether it ended on its own.
                bool ended = Thread.Join(Milliseconds);
                if (!ended)
                    Kill(Thread);
                return ended;
            }
            catch (Exception)
            {
                Kill(Thread);
                return false;
            }
        }
        //---------------------------------------------------
        public static void Kill(System.Threading.Thread Thread)
        {
            try
            {
                Thread.Abort();
            }
            catch (Exception)
            {
            }
        }
        //---------------------------------------------------
        public static void Sleep(int Milliseconds)
        {
            try
            {
                // Sleeps only when the thread state, ignoring the Background flag, is exactly
                // Running. With any other flag set, such as AbortRequested or StopRequested, it
                // returns at once, and the polling loops built on it then spin without pausing.
                if ((System.Threading.Thread.CurrentThread.ThreadState & ~System.Threading.ThreadState.Background) == System.Threading.ThreadState.Running)
                    System.Threading.Thread.Sleep(Milliseconds);
            }
            catch (Exception)
            {
            }
        }
        //---------------------------------------------------
        public static bool TryLock(object LockOn)
        {
            bool Obtained = false;
            try
            {
                // Waits up to 50 ms for the monitor. Obtained stays false on timeout or error, and
                // the caller must call ExitLock only after a true result.
                System.Threading.Monitor.TryEnter(LockOn, 50, ref Obtained);
                return Obtained;
            }
            catch (Exception)
            {
                return false;
            }
        }
        //---------------------------------------------------
        public static bool Lock(object LockOn)
        {
            bool lockTaken = false;
            try
            {
                // TryEnter without a timeout returns at once, giving false when another thread
                // holds the monitor; it does not wait.
                System.Threading.Monitor.TryEnter(LockOn, ref lockTaken);
                return lockTaken;
            }
            catch (Exception)
            {
                return false;
            }
        }
        //---------------------------------------------------
        public static void ExitLock(object LockOn)
        {
            try
            {
                // Exiting a monitor that the current thread does not hold throws, and that
                // exception is swallowed here.
                System.Threading.Monitor.Exit(LockOn);
            }
            catch (Exception)
            {
            }
        }
        //---------------------------------------------------
        public static void RegisterId(int Id)
        {
            System.Threading.Semaphore stinky = new System.Threading.Semaphore(0, 1);
            wait_id_list.Add(Id, stinky);
        }
        //---------------------------------------------------
        public static void RemoveId(int Id)
        {
            if (wait_id_list.ContainsKey(Id))
            {
                try
                {
                    wait_id_list.Remove(Id);
                }
                catch (Exception)
                {
                }
            }
        }
        //---------------------------------------------------
        public static void WaitId(int Id)
        {
            // Blocks until ReleaseId signals this id, or returns at once if the id was already
            // released. The entry is then removed, so each registration serves one wait.
            wait_id_list[(long)Id].WaitOne();
            wait_id_list.Remove(Id);
        }
        //---------------------------------------------------
        public static void ReleaseId(int Id)
        {
            if (wait_id_list.ContainsKey(Id))
            {
                try
                {
                    // Releasing twice with no WaitId in between exceeds the maximum of one; the
                    // resulting exception is swallowed.
                    wait_id_list[(long)Id].Release();
                }
                catch (Exception)
                {
                }
            }
        }
    }
    //---------------------------------------------------
}
