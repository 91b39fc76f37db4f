/*
 * Wraps a Semaphore and keeps its own InUse count of slots taken, so Available and InUse can be
 * read at any time. WaitOne raises InUse after acquiring a slot. Release gives a slot back only
 * while InUse is above zero, so an extra Release is ignored instead of exceeding the maximum.
 */
using System;

namespace lannevik.Threads
{
    //------------------------------------------------------------------
    public class xSemaphore : IDisposable
    //------------------------------------------------------------------
    {
        private System.Threading.Semaphore stinky;
        private bool disposing = false;
        //---------------------------------------------------
        public xSemaphore(int InitialAvailableCount, int MaximumCount)
        {
            // Example: initial 2 and maximum 5 give InUse 3 and Available 2.
            this.InUse = MaximumCount - InitialAvailableCount;
            this.Maximum = MaximumCount;
            this.stinky = new System.Threading.Semaphore(InitialAvailableCount, MaximumCount);
        }
        //------------------------------------------------------------------
        public void Dispose()
        {
            // A second Dispose returns at once.
            if (this.disposing)
                return;
            this.disposing = true;
            this.stinky.Dispose();
        }
        //---------------------------------------------------
        public void Release()
        {
            // The inner semaphore object serves as the lock for InUse. Any exception from Release,
            // such as after Dispose, is swallowed.
            lock (this.stinky)
            {
                try
                {
                    if (this.InUse > 0)
                    {
                        this.stinky.Release();
                        this.InUse--;
                    }
                    return;
                }
                catch (Exception)
                {
                    return;
                }
            }
        }
        //---------------------------------------------------
        public void WaitOne()
        {
            // Blocks without holding the lock so Release can run meanwhile; InUse is raised only
            // afterwards.
            this.stinky.WaitOne();
            lock (this.stinky)
                this.InUse++;
        }
        //------------------------------------------------------------------
        public void WaitOne(int MilliSeconds)
        {
            // InUse is raised under the lock, and only when the wait acquires a slot before the
            // timeout.
            if (this.stinky.WaitOne(MilliSeconds))
                lock (this.stinky)
                    this.InUse++;
        }
        //------------------------------------------------------------------
        [System.ComponentModel.DefaultValue(0)]
        public int InUse { get; private set; }
        //------------------------------------------------------------------
        public int Available
        {
            // Computed from two values without the lock, so it may be briefly stale.
            get { return (this.Maximum - this.InUse); }
        }
        //------------------------------------------------------------------
        [System.ComponentModel.DefaultValue(0)]
        public int Maximum { get; private set; }
    }
}
