/*
 * Keeps a separate last-in, first-out list of objects for each thread, in one shared dictionary
 * keyed by Thread. Pushing creates the thread's list on first use. Popping removes the newest item
 * and drops the list once it is empty, so a thread whose stack is empty holds no entry.
 */
using System.Collections.Generic;
using System.Threading;

namespace lannevik.Universal
{
    /// <summary>
    /// Each thread has its own list, with the newest item at index 0. The shared dictionary is guarded
    /// by a lock.
    /// </summary>
    public static class Stack
    {
        static Dictionary<Thread, List<object>> stack_list = new Dictionary<Thread, List<object>>();

        public static void PushToStack(this object Value)
        {
            var t = Thread.CurrentThread;
            lock (stack_list)
            {
                if (!stack_list.ContainsKey(t))
                    stack_list.Add(t, new List<object>());
                stack_list[t].Insert(0, Value);
            }
        }

        /// <summary>
        /// Popping on a thread with no entry throws KeyNotFoundException from the dictionary
        /// indexer.
        /// </summary>
        public static void PopFromStack(out object Value)
        {
            var t = Thread.CurrentThread;
            lock (stack_list)
            {
                Value = stack_list[t][0];
                stack_list[t].RemoveAt(0);
                if (stack_list[t].Count == 0)
                    stack_list.Remove(t);
            }
        }
        public static object PopFromStack()
        {
            var t = Thread.CurrentThread;
            lock (stack_list)
            {
                object o = stack_list[t][0];
                stack_list[t].RemoveAt(0);
                if (stack_list[t].Count == 0)
                    stack_list.Remove(t);
                return o;
            }
        }
    }
}
