namespace lannevik.Threads {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Threading;
    using lannevik.Dispatcher;
    using lannevik.Types;
    using lannevik.Generics;
    using lannevik.Crypt;
    using Microsoft.Win32;

    /// <summary>
    /// Class for a leveled concurrent pipeline.
    /// </summary>
    public class Pipeline {

        /// <summary>
        /// Keep the worker pools
        /// </summary>
        List<PipelineWorkerPool> worker_pools = new List<PipelineWorkerPool>();

        /// <summary>
        /// Cancellation token
        /// </summary>
        System.Threading.CancellationTokenSource pipeline_cancelation = new System.Threading.CancellationTokenSource();

        /// <summary>
        /// Init a new pipeline for operations
        /// </summary>
        public Pipeline() 
        {
            
        }

        /// <summary>
        /// Stop the pipeline and free all resources
        /// </summary>
        public void Truncate()
        {
            // Cancel first so that linked pool tokens see the stop before the pools are torn down.
            pipeline_cancelation.Cancel();

            // Reset the pipeline
            if (worker_pools != null)
            {
                try
                {
                    // Traverse the pools
                    for (int pool = 0; pool < worker_pools.Count; pool++)
                    {
                        // Stop the threads
                        if (worker_pools[pool] != null)
                        {
                            // Truncate
                            worker_pools[pool].Truncate();
                        }
                    }
                    // Failures from a pool while truncating are ignored so that clearing and
                    // dropping the list still happen.
                    worker_pools.Clear();
                }
                catch (Exception)
                {
                }
            }
            // After this every other member throws, because the pool list is gone; the pipeline
            // cannot be reused.
            worker_pools = null;
        }

        /// <summary>
        /// Insert a new stage into the pipeline
        /// </summary>
        /// <param name="CallBack">Call back method to call within the thread, this is normally a wrapper for the actual call back method</param>
        /// <param name="MaxPipelined">Maximum pipelined objects ahead of the worker</param>
        /// <param name="MaxWorkerThreads">Maximum worker threads for the insertion pool</param>
        /// <param name="Identifier">A Unique identifier for the thread pool member</param>
        public void Insert(Action<PipelineWorkerPool,object> CallBack, int MaxPipelined, int MaxWorkerThreads, string Identifier ) 
        {
            // The next worker pool
            PipelineWorkerPool next_worker_pool = null;
            // Stages are prepended, so the newly inserted stage feeds the stage inserted before
            // it.
            if (worker_pools.Count > 0)
            {
                next_worker_pool = worker_pools[0];
            }

            // Create pool and insert it to the front of the queue
            PipelineWorkerPool new_worker_pool = new PipelineWorkerPool(CallBack, next_worker_pool, MaxPipelined, MaxWorkerThreads, Identifier, pipeline_cancelation.Token);
            // The stage inserted last becomes the entry point that Add and Take use.
            worker_pools.Insert(0, new_worker_pool);
        }

        /// <summary>
        /// Test for working
        /// </summary>
        public bool Working
        {
            get
            {
                // Check if the pipeline and the minors are working
                bool test = false;
                // True while any pool has queued objects or busy workers.
                for (int pool_count = 0; pool_count < worker_pools.Count; pool_count++)
                {
                    // Check minor
                    test = test || worker_pools[pool_count].Working;
                }
                return test;
            }
        }

        /// <summary>
        /// Wait until a task is finished on all pools
        /// </summary>
        public void WaitWorking()
        {
            // Polls every 100 ms and does not pump messages, so calling this on the UI thread
            // freezes the UI.
            while (Working)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Wait until a task is finished on the first worker pool of this pipeline.
        /// The observation is from the top level pool to consider it's success
        /// </summary>
        public void WaitIsEmpty()
        {
            // Traverse pools and stop waiting when an pools is idle
            for (int pool_count = 0; pool_count < worker_pools.Count; pool_count++)
            {
                // Waits on each pool in turn, from the entry stage down to the last.
                worker_pools[pool_count].WaitIsEmpty();
            }
        }

        /// <summary>
        /// Enqueu a pipelined object to the pipeline
        /// </summary>
        /// <param name="Obj">Pipeline object</param>
        public void Add(object Obj)
        {
            // Throws when no stage has been inserted, because index 0 is read unchecked.
            worker_pools[0].Add(Obj);
        }

        /// <summary>
        /// Take an object from the pipeline
        /// </summary>
        public PipelineQueueObject  Take()
        {
            // Takes from the entry stage without running its workers, and returns null when that
            // stage is empty or stopped.
            return worker_pools[0].Take();
        }

        /// <summary>
        /// Return the number of pipelined objects in all pools
        /// </summary>
        /// <returns></returns>
        public int PipelineCounter()
        {
            int pool_count;
            int number_count = 0;
            for (pool_count = 0; pool_count < worker_pools.Count; pool_count++ )
            {
                // Counts only queued objects, not objects a worker is currently processing.
                number_count += worker_pools[pool_count].PipelineCounter();
            }
            return number_count;
        }

    }

    /// <summary>
    /// Simplified interface for DataQueue
    /// </summary>
    public class DataQueue
    {
    }

    /// <summary>
    /// Type bound specialized interface for DataQueue
    /// </summary>
    public class DataQueue<T> : DataQueue
    {

        private List<T> pipelined; // Keep pipelined values

        /// <summary>
        /// Main instance methods to protect concurrent access
        /// </summary>
        private Semaphore fill;

        /// <summary>
        /// Counter for unnecessary waiting requests
        /// </summary>
        private int pushed_counter;

        /// <summary>
        /// Indicator for threads in the queue to cancel. Introduced to allow busy waiting threads to urgingly wake up for termination
        /// </summary>
        private bool cancel;

        /// <summary>
        /// Prepare a new pipeline class instance
        /// </summary>
        /// <param name="MaxPipelined">Maximum pipelined objects</param>
        public DataQueue(int MaxPipelined = 10000)
        {
            // Create the main instance properties of this pipeline class instance
            pipelined = new List<T>();
            // Holds MaxPipelined + 1 slots, so up to 10001 adds go through before Add blocks with
            // the default of 10000.
            fill = new Semaphore(MaxPipelined + 1, MaxPipelined + 1);

        }

        /// <summary>
        /// Add a specific value
        /// </summary>
        /// <param name="obj">Reference to an object is added to the Queue</param>
        public bool Add(T obj)
        {

            // Check for cancellation
            if (cancel)
            {
                // Checked before blocking so that a cancelled queue refuses work at once.
                return false;
            }

            // Don't feed if the pipeline is full
            fill.WaitOne();

            // Check for cancellation
            if (cancel)
            {
                // Checked again after waking, because ReleaseThreads frees blocked adders only
                // to make them leave.
                return false;
            }

            // One of the add threads are served
            lock (pipelined)
            { // Guearantee that only one thread per time execute within this lock

                // Save pipelined data
                pipelined.Add(obj);
            }

            // Release a take thread
            return true;
        }

        /// <summary>
        /// Take a value
        /// </summary>
        /// <returns>object</returns>
        public object Take()
        {

            // Cancel unnecessary waiting
            if (cancel)
            {

                // Return with a default value for the type
                return default(T);
            }

            // The taken object
            object object_take;

            // Take never waits for data; an empty or cancelled queue returns the default value at
            // once.
            lock (pipelined)
            {
                // Cancel unnecessary waiting
                if (cancel)
                {
                    // Return with a default value for the type
                    return default(T);
                }

                // Never return if there's nothing too take
                if (pipelined.Count == 0)
                {
                    // Return with default value
                    return default(T);
                }

                // GArantied to be protected if we reach here

                // Return a pipelined object
                object_take = pipelined[0];
                // Removing the head keeps order first in, first out; items pushed to the front
                // come out first.
                pipelined.RemoveAt(0);

            }

            // Release a fill thread if we hadn'n any outstanding take request that releases a fill
            lock (pipelined)
            {
                if (pushed_counter == 0)
                {
                    // Pushed items never took a fill slot, so only taking an added item frees one;
                    // pushed_counter is changed under the lock.
                    fill.Release();
                }
                else
                {
                    // One Pusher was serviced
                    pushed_counter--;
                }
            }

            // Return the object enqued
            return object_take;
        }

        /// <summary>
        /// Type bound invoke the take method
        /// </summary>
        public OT Take<OT>()
        {
            // With nothing taken the default value is cast, which throws for value types where T
            // is a reference type.
            return (OT)Take();
        }

        /// <summary>
        /// Emergency Push
        /// </summary>
        public void Push(T obj)
        {

            // Count one Pusher serviced
            lock (pipelined)
            {
                // Pushed items bypass the fill limit and jump to the head of the queue.
                pipelined.Insert(0, obj);
                pushed_counter++;
            }
        }

        /// <summary>
        /// Last in - First out
        /// </summary>
        public object Pop()
        {
            // Same as Take: returns the head, which is only the newest item when it was pushed.
            return Take();
        }

        /// <summary>
        /// Return true if the pipeline is empty
        /// </summary>
        /// <returns>True if the pipeline is empty</returns>
        public bool IsEmpty()
        {
            // Test for empty
            bool test;

            lock (pipelined)
            {
                // The lock keeps the count consistent with concurrent adds and takes.
                test = pipelined.Count == 0;
            }

            return test;
        }

        /// <summary>
        /// Return the number of pipelined objects
        /// </summary>
        /// <returns>Number of pipelined objects</returns>
        public int PipelineCounter()
        {
            // Get counter
            int Count;

            lock (pipelined)
            {
                Count = pipelined.Count;
            }
            return Count;
        }

        /// <summary>
        /// Release all threads
        /// </summary>
        public void ReleaseThreads()
        {

            // Cancel all wait threads
            cancel = true;

            // Release semaphore waites
            try
            {
                // Frees every blocked adder by filling the semaphore up to its maximum.
                while (true)
                {
                    fill.Release();
                }
            }
            catch (Exception e)
            {
            }

            // Release monitor waites
            // Release ordinary threads waiting on the ".Enter" with a signal
            try
            {
                // Called without holding the lock on pipelined, so it throws and the exception is
                // swallowed.
                Monitor.PulseAll(pipelined);
            }
            catch (Exception e)
            {
            }
        }

    }

    /// <summary>
    /// Flag class to ferry the ordering meta information for the pipiline interface
    /// </summary>
    public class PipelineQueueObject {
        /// <summary>
        /// Creat a new meta data object for pipelining
        /// </summary>
        public PipelineQueueObject()
        {
            // is_no is left at 0 in both constructors.
            this.is_first = false;
            this.is_last = false;
        }

        /// <summary>
        /// Create a new metadata object for pipelining
        /// </summary>
        /// <param name="IsFirst"></param>
        /// <param name="IsLast"></param>
        public PipelineQueueObject(bool IsFirst, bool IsLast)
        {
            // The flags mark the first and last objects of a stream so a stage can tell where a
            // run begins and ends.
            this.is_first = IsFirst;
            this.is_last = IsLast;
        }
        
        /// <summary>
        /// thead counter
        /// </summary>
        public int is_no;

        /// <summary>
        /// Flag telling if this is the very first object
        /// </summary>
        public bool is_first;

        /// <summary>
        /// Flag telling if this is the very last object
        /// </summary>
        public bool is_last;

    }

    /// <summary>
    /// Thread save shorthand for any worket pool class
    /// </summary>
    public class PipelineWorkerPoolBase {

        /// <summary>
        /// Pipeline queue
        /// </summary>
        protected List<object> pipelined_objects = new List<object>();

        /// <summary>
        /// Storage for counting the number of pipelined objects
        /// </summary>
        protected int pipelined_counter;

        /// <summary>
        /// Sema phore that limits the queue filling
        /// </summary>
        protected Semaphore fill_limiter;

        /// <summary>
        /// Sema phore that limits the serving of available workers
        /// </summary>
        protected Semaphore workers_counter;

        /// <summary>
        /// Storage for worker threads
        /// </summary>
        protected List<Thread> workers = new List<Thread>();

        /// <summary>
        /// Number of worker threads
        /// </summary>
        protected int workers_count = 0;

        /// <summary>
        /// Running flag of the worker pool
        /// </summary>
        public bool go = false;

        /// <summary>
        /// Pipeline cancelation
        /// </summary>
        protected System.Threading.CancellationTokenSource worker_pool_cancel;

        /// <summary>
        /// Status waitable for the worker pool
        /// </summary>
        protected EventWaitHandle is_empty_handle = new EventWaitHandle(true, EventResetMode.ManualReset);
        
        /// <summary>
        /// Test for working
        /// </summary>
        public bool Working
        {
            get
            {
                // Counts busy workers plus queued objects; zero means the pool is idle.
                return workers_count + pipelined_counter != 0;
            }
        }

        /// <summary>
        /// Wait until this worker pool becomes idle
        /// </summary>
        public void WaitIsEmpty()
        {
                // The handle is reset by Add and set once the last worker goes idle with an empty
                // queue or on Truncate.
                is_empty_handle.WaitOne();
        }


        /// <summary>
        /// Return the number of pipelined objects
        /// </summary>
        public int PipelineCounter()
        {
            // Get counter
            Monitor.Enter(pipelined_objects);
            // Read under the same lock as Add, Take and Worker so the count is current.
            int Count = pipelined_counter;
            Monitor.Exit(pipelined_objects);
            return Count;
        }

        /// <summary>
        /// Stop worker task in a consistent way. Worker might indeed be in muliptle stages, there is no sound sequence of using this method
        /// </summary>
        public void Truncate()
        {
            Monitor.Enter(pipelined_objects);
            go = false;
          
            // Queued jobs are dropped rather than processed; fill slots are released to unblock
            // the blocked adders, which then see go false.
            if (pipelined_counter > 0) {
                // Empty the jobs
                pipelined_objects.Clear();
                pipelined_counter = 0;

                // Skip the limiter up to its maximum for unblocking
                try
                {
                    while (true)
                    {
                        fill_limiter.Release();
                    }
                }
                catch (Exception e)
                {
                }
            }
            Monitor.Exit(pipelined_objects);

            // Traverse all the threads
            for (int thread_no = 0; thread_no < workers.Count; thread_no++)
            {
                Thread thread = workers[thread_no];
                try
                {
                    // Aborted threads are skipped; the others are woken, joined and aborted when
                    // needed.
                    if (thread.ThreadState != ThreadState.Aborted)
                    {

                        // Release a waiting for thread
                        if (thread.ThreadState == ThreadState.Suspended || thread.ThreadState == ThreadState.WaitSleepJoin)
                        {
                            try
                            {
                                // Wakes one blocked worker so that it sees go false and leaves its
                                // loop.
                                workers_counter.Release();

                            }
                            catch (Exception e)
                            {
                            }
                        }

                        // Force abort if join failed
                        if (!thread.Join(1000))
                        {
                            // Workers still busy after one second are aborted, including those
                            // inside a callback.
                            thread.Abort();
                        }
                    }
                }
                catch (Exception e)
                {

                }

            }
            // Forced to zero so Working reports idle after a stop.
            workers_count = 0;

            // Signal the empty state
            is_empty_handle.Set();
        }

        /// <summary>
        /// Add an object to the worker queue
        /// </summary>
        /// <param name="Obj">Added object</param>
        /// <returns>True if the object was pipelined</returns>
        public bool Add(object Obj)
        {
            // A failure anywhere, including a disposed semaphore, reports false instead of
            // throwing.
            try { 
                // Wait for an opening in the queue
                fill_limiter.WaitOne();

                // If stopped exit
                if (!go)
                {
                    // The fill slot taken above is not returned on this path.
                    return false;
                }

                // Counter and list change together under the lock so Working and PipelineCounter
                // never see them apart.
                Monitor.Enter(pipelined_objects);

                // Increment Counter
                pipelined_counter++;

                // Save pipelined data
                pipelined_objects.Add(Obj);

                // Release busy waiting
                is_empty_handle.Reset();

                // The worker is signalled only after the object is queued, so a woken worker
                // always finds an item.
                Monitor.Exit(pipelined_objects);

                // Release a worker thread
                workers_counter.Release();

                // Returning true means queued, not processed.
                return true;
            } catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes an item directly without a worker; the worker semaphore keeps its count, so a
        /// worker that wakes for that item later finds the list shorter.
        /// </summary>
        public PipelineQueueObject Take()
        {
            Monitor.Enter(pipelined_objects);

            // Test for thread exit
            if (!go || pipelined_objects.Count == 0)
            {
                Monitor.Exit(pipelined_objects);
                // Null covers both a stopped pool and an empty queue.
                return null;
            }
            // Move FIFO
            PipelineQueueObject next_pipeline_step = (PipelineQueueObject)pipelined_objects[0];

            pipelined_objects.RemoveAt(0);

            // Returns the fill slot that Add took for this object.
            fill_limiter.Release();
            pipelined_counter--; 

            Monitor.Exit(pipelined_objects);

            return next_pipeline_step;
        }

    }
    
    /// <summary>
    /// Class to encapsulate a single pipeline stage
    /// </summary>
    public class PipelineWorkerPool : PipelineWorkerPoolBase { 

        /// <summary>
        /// Call back delegate / lamba for pipelined processing
        /// </summary>
        public Action<PipelineWorkerPool, object> worker_callback;

        /// <summary>
        /// Next member of the pipeline
        /// </summary>
        public dynamic next_member;

        /// <summary>
        /// Create a pipeline class and instantiate the thread pool
        /// </summary>
        /// <param name="CallBack">Call back method to call within the thread, this is normally a wrapper for the actual call back method</param>
        /// <param name="NextMember">Next worker pool of the pipeline</param>
        /// <param name="MaxPipelined">Maximum pipelined objects ahead of the worker</param>
        /// <param name="MaxWorkerThreads">Maximum worker threads for the insertion pool</param>
        /// <param name="Identifier">A Unique identifier for the thread pool member</param>
        /// <param name="CancellationToken">token for coorporative cancellation</param>
        public PipelineWorkerPool(Action<PipelineWorkerPool, object> CallBack, PipelineWorkerPoolBase NextMember, int MaxPipelined, int MaxWorkerThreads, string Identifier, System.Threading.CancellationToken CancellationToken) {

            // Flag to indicate running
            go = true;

            // Cancellation token for cancel of jobs within the pipeline
            worker_pool_cancel = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(CancellationToken);

            // Init counter
            pipelined_counter = 0;

            // Save parameters
            next_member = NextMember;
            // The callback receives the next stage, which is null for the last stage.
            worker_callback = CallBack;

            // Create the main instance properties of this pipeline class instance
            int max_pipelined = GenericMajorMinor.Major(MaxPipelined, 1);
            // GenericMajorMinor.Major is given at least 1 here, so a limit of 0 or below does not
            // make a semaphore that never allows an add.
            fill_limiter = new Semaphore(max_pipelined, max_pipelined);

            // Create the workers semaphore with max_pipelined states
            workers_counter = new Semaphore(0, max_pipelined);

            // Store the number of threads in the thread pool
            workers_count = MaxWorkerThreads;

            // Create the worker threads
            for (int thread_count = 0; thread_count < MaxWorkerThreads; thread_count++)
            {
                // Wrap the Worker method with a thread
                Thread worker_thread = new Thread(this.Worker);
                // The threads are kept so Truncate can join or abort them.
                workers.Add(worker_thread);

                // Init the thread and start it
                worker_thread.Start();
            }
        }
    
        /// <summary>
        /// Main method for the worker threads
        /// </summary>
        public void Worker()
        {

            do
            {

                // Inform that this worker is idle
                Monitor.Enter(pipelined_objects);
                // workers_count starts at the thread count, and each worker counts itself idle
                // before its first wait.
                workers_count--;
                // Signals empty only when no worker is busy and nothing is queued.
                if (workers_count == 0 && pipelined_objects.Count == 0) {
                    // It's safe for busy waiters to assume an empty statem now
                    is_empty_handle.Set();
                }
                Monitor.Exit(pipelined_objects);

                // Wait for processing object to be aquaried
                try
                {
                    // Each release from Add wakes exactly one worker for one queued object.
                    workers_counter.WaitOne();
                }
                catch (Exception e)
                {
                }

                // In case of pipeliine stop leave the thread
                if (!go)
                {
                    // A stopped pool exits here without touching the queue.
                    break;
                }

                // Fetch the work
                Monitor.Enter(pipelined_objects);
                // An item is present because Add queues before releasing the worker, unless Take
                // or Truncate removed it first.
                if (pipelined_objects.Count == 0)
                {
                    workers_count++;
                    Monitor.Exit(pipelined_objects);
                    continue;
                }
                object work = pipelined_objects[0];
                pipelined_objects.RemoveAt(0);
                // Release space for new queue operations
                fill_limiter.Release();
                // The fill slot is returned only once the item was removed here.
                pipelined_counter--;

                // Indicate that the worker awakes
                workers_count++;
                Monitor.Exit(pipelined_objects);

                // Work on the task
                try
                {
                    // The callback runs outside the lock; its exceptions are swallowed so one bad
                    // item does not end the worker.
                    worker_callback(next_member, work);
                }
                catch (Exception e)
                {
                }

            } while (go);

        }
    
    }
    
}
