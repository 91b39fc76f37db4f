/*
 * Event arguments that carry a single integer Counter value to handlers.
 */
using System;

namespace lannevik.Threads
{
    public class TickerEventArgs : EventArgs
    {
        public int Counter;

        public TickerEventArgs(int Counter)
        {
            this.Counter = Counter;
        }
    }
}
