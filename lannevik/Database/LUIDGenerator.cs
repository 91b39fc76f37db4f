namespace lannevik.Database
{
    /// <summary>
    /// LUID - Local Unique ID
    /// Generate numbers guranteed to be increasing (but may not be sequential depending on pre-request strategy)
    /// </summary>
    public class LUIDGenerator
    {
        /// <summary>
        /// Delegate to get current id. Pass in current value, use it and update it.
        /// Bump up by default 1024 (some unique number), the mechanism will start utilising these 
        /// LUIDs when called
        /// </summary>
        /// <param name="CounterName"></param>
        /// <returns></returns>
        public delegate long GetCurrentIdDelegate(string CounterName);
        /// <summary>
        /// Receives the upper bound of the reserved block. A later Get returns it, so numbers after
        /// a restart start above every number reserved before.
        /// </summary>
        public delegate void PutCurrentIdDelegate(string CounterName, long Value);
        /// <summary>
        /// Create a local "unique" id generator (unique over a given context)
        /// Examples: 
        /// Unique process ID - UniqueProcessID;
        /// Unique ID created at startup.
        /// The delegate must be set up as described 
        /// </summary>
        /// <param name="CounterName"></param>
        /// <param name="GetCurrentIdCallback"></param>
        /// <param name="PutCurrentIdCallback"></param>
        public LUIDGenerator(string CounterName, GetCurrentIdDelegate GetCurrentIdCallback, PutCurrentIdDelegate PutCurrentIdCallback)
        {
            this.counter_name = CounterName;
            this.PutCurrentId = PutCurrentIdCallback;
            this.GetCurrentId = GetCurrentIdCallback;
            // The field initializer is overwritten here by whatever the callback returns.
            this.current_luid = this.GetCurrentId(CounterName); // get the last saved from whence ever callback points to
        }

        /// <summary>
        /// Generator data (should be presisted and fed into constructor after restart)
        /// We start the current at 10 as there is no such thing as LUID=0 or NULL
        /// </summary>
        string counter_name = null;   // name that NextId() was constructed with
        long current_luid = 10;     // presist ring-fenced luid up to this point
        /// <summary>
        /// Numbers up to this bound may be issued without calling PutCurrentId. It starts at 0, so
        /// the first NextId always saves a block when the current value is 0 or more.
        /// </summary>
        long stored_luid = 0;     // presist ring-fenced luid up to this point


        internal PutCurrentIdDelegate PutCurrentId;
        internal GetCurrentIdDelegate GetCurrentId;

        /// <summary>
        /// Generate the next record ID, and verify that ramp up protection is adhered to.
        /// </summary>
        /// <returns></returns>
        public long NextId(int Quantity= 10)  // how many to allocate in one update (if needed)
        {
            // PutCurrentId runs inside the lock, so callers wait on the callback.
            lock (this)
            {
                // Quantity must be positive or the loop never ends. Example: current 1000, stored
                // 0, Quantity 10: stored becomes 1010 and is saved, and 1001 is returned. The next
                // save happens when 1010 is reached.
                if (current_luid >= stored_luid)  // need a new ramp up to protect ourselves in case of a process restart
                {
                    while (current_luid >= stored_luid)   // in case we must "skip" some slots - do a while
                        stored_luid += Quantity;
                    // Saved before any number from the block is returned.
                    this.PutCurrentId(this.counter_name, stored_luid);
                    
                }
                // The result never exceeds stored_luid, because current was below it.
                return ++current_luid;
            }
        }

        /// <summary>
        /// Pre request last id to be returned will be GreaterOrEqual to the last id that NextId() returned.
        /// This functionality allows Ids to be issued in "pockets" so that we do not have to update a table 
        /// in an on-line transact manner. Thus highly efficient mtx transaction -> no writing in the table,
        /// rare as need occurs update rather then one by one (which may be a potential deadlock location as
        /// they get issues per mtx transaction).
        /// We can get several pockets ahead by calling this mulitple times to bump it up to the next position.
        /// Example until server powered off and power back on again the first LUID issued after that may be
        /// in a future slot position giving it backward compatible position and time range, with LUID = 1000
        /// and 1232 pre-requested, it will start at 2232 hence be "in the future".
        /// </summary>
        public void PreRequestIDs(int QuantityWanted=1024)
        {
            lock (this)
            {
                // Example: current 1000, stored 1010, request 1024: 2034 is saved, and after a
                // restart the first number is 2035.
                this.stored_luid += QuantityWanted;   // ring fence some news area
                this.PutCurrentId(this.counter_name, stored_luid);
            }
        }
        /// <summary>
        /// For testing only
        /// </summary>
        public long CurrentUID  
        {
            get
            {
                return this.current_luid;
            }
            // Saves stored_luid, not the new value. A value at or above stored makes the next
            // NextId reserve new blocks above it.
            set   // for testing only - set in new pocket if pop-ed
            {
                lock (this)
                {
                    this.current_luid = value;
                    this.PutCurrentId(this.counter_name, stored_luid);
                }
            }
        }
    }
}
