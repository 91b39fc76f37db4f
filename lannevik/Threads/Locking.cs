namespace lannevik.Threads {
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
	using lannevik.Generics;
    using lannevik.Crypt;
	using lannevik.Dispatcher;
	
    /// <summary>
    /// Threads syncronizer
    /// </summary>
	public class Locking {

        /// <summary>
        /// Global syncronizer
        /// </summary>
        private readonly Mutex global_synchronization_mutex;

        /// <summary>
        /// Local syncronizer
        /// </summary>
        private Mutex local_synchronization_mutex;

        /// <summary>
        /// Local flag to check if it's racing in the process to be the single instance
        /// </summary>
        private Mutex local_unique_instance_mutex;

        /// <summary>
        /// Flag to determine if it's the surviving unique instance
        /// </summary>
        private bool is_unique_instance;

		/// <summary>
		/// Keep the information for all outstanding joining threads
		/// </summary>
		static private Lifo<Thread> joining_threads = new Lifo<Thread>();
		
	    /// <summary>
	    /// Creates a local and global waitables based on he given Id
	    /// </summary>
	    /// <param name="Id">mutex identifier</param>
	    public Locking(string Id) {
	        // Both fields are filled through the local name, so the global and local mutexes share
	        // one name and open the same kernel object.
	        CreateLocalMutex( out global_synchronization_mutex, Id);
	        CreateLocalMutex( out local_synchronization_mutex, Id);
	    } 

	    /// <summary>
        /// Do a thread save bool wait until it's set to the given value
	    /// </summary>
	    /// <param name="WaitFor">Bool value to wait for</param>
	    /// <param name="Value">Required value</param>
		static public void Join(ref bool WaitFor, bool Value) {
			// The argument is passed by ref, so each pass rereads the caller's variable; pumping
			// messages lets UI handlers change it while this waits.
			while (WaitFor != Value) {
				Application.DoEvents();
                Thread.Sleep( 50) ;
			}
		}

		/// <summary>
		/// Do a thread save wait until an reference value is null
		/// </summary>
		/// <param name="WaitForNull">Reference value to wait for</param>
		static public void JoinNull<T>(ref T WaitForNull) {


			// Sleeping 50 ms between message pumps keeps the loop from spinning the CPU while the
			// UI stays responsive.
			while (WaitForNull != null) {
                Thread.Sleep( 50) ;
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Thread save wait for a value to reach a specified state
		/// </summary>
		static public void JoinState<T>(ref T WaitFor, T Value) {
			// Throws if the watched value becomes null, because Equals is called on it.
			while (!WaitFor.Equals(Value)) {
                Thread.Sleep( 50) ;
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Thread safe wait until the WaitFor value state differs from the Value
		/// </summary>
		/// <param name="WaitFor">Value to wait for</param>
		/// <param name="Value">Value to compare against</param>
		static public void JoinInvertState<T,V>(ref T WaitFor, V Value) {
			// Loops while the value still equals the given one, and returns at the first
			// difference.
			while (WaitFor.Equals(Value))
			{
                Thread.Sleep( 50) ;
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Join a prpperty value with a required result
		/// </summary>
		static public void JoinProperty<T>(System.Windows.Forms.Control Obj, string PropertyName, T Value) {
			try {
				T Result;
				// The property is read again on every pass; any failure during the read ends the
				// wait silently through the empty catch.
				while (!(Result = GenericInvoker.GetInvoke<T>(Obj, PropertyName)).Equals(Value)) {
					Thread.Sleep(50);
					Application.DoEvents();
				}				
			} catch (Exception) {}
		}

		/// <summary>
		/// Thread save joining of an thread
		/// </summary>
		/// <param name="WaitFor">Thread to join with</param>
		static public void JoinThread(Thread WaitFor) {
			try {
				// No sleep here, so this loop runs at full CPU until the thread ends; a null
				// thread ends the wait at once through the catch.
				while (WaitFor.IsAlive) {
					Application.DoEvents();
				}
			} catch (Exception) {
			}
		}
		
		/// <summary>
		/// Suspend the current thread for resumption by some other thread later
		/// </summary>
		static public void Suspend() {
			// The thread is recorded before it suspends so that Resume can find it afterwards.
			lock (joining_threads) {
				joining_threads.Push(Thread.CurrentThread);
			}
			Thread.CurrentThread.Suspend();
		}

	    /// <summary>
	    /// Resume all suspended threads
	    /// </summary>
		static public void Resume() {
			lock (joining_threads) {
				while (joining_threads.Count > 0) {
					// Threads resume in reverse order of suspension, because the store is last in,
					// first out.
					Thread joining_thread = joining_threads.Pop();
					while (joining_thread.IsAlive && (joining_thread.ThreadState & ThreadState.Suspended) == 0) {
						Thread.Sleep(1);
					}
					if (joining_thread.IsAlive) {
						joining_thread.Resume();
					}
				}
			}	
		}
	
	    /// <summary>
	    /// Get assembly id
	    /// </summary>
		private static string GUID 
		{
		    get { 
				// Throws when the executing assembly carries no Guid attribute, since element 0 is
				// read unchecked.
				return ( (GuidAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), true)[0]).Value;
			}
	    }

        /// <summary>
        /// Try to create a unique local Mutex waitablie
        /// </summary>
        /// <param name="LocalMutex">Sotrage for the waitable if it is</param>
        /// <param name="Id">Mutex id to use</param>
        /// <returns>True if a unique instance could be found</returns>
	    private bool CreateLocalMutex(out Mutex LocalMutex, string Id) {
	        try {
	            bool created_new;
	            // The name scopes the mutex to the session; the 8 digit hex hash keeps distinct
	            // identifiers distinct under one assembly guid.
	            string dispatch_guid = "Local\\" + GUID.ToString() + "_" + Hashes.GetHashCode(Id).ToString( "X8");
	            // Opens the existing mutex when another process created it first; whether it was
	            // new is ignored here.
	            LocalMutex = new Mutex(false, dispatch_guid, out created_new);
	            return true;
			} catch (Exception) {
	            LocalMutex = null;
			}		
			return false;
		}
	
        /// <summary>
        /// Create a global waitable based on the current file name
        /// </summary>
        /// <param name="Id">file identifier</param>
        /// <returns>global waitable object</returns>
	    private Mutex CreateGlobalMutex(string Id) {
	        try {
                // The Global prefix shares the mutex across all sessions on the machine.
                string dispatch_guid = "Global\\" + GUID.ToString() + "_" + Hashes.GetHashCode(Id).ToString( "X8");
	            bool created_new;           
	            return new Mutex(false, dispatch_guid, out created_new);
			} catch (Exception) {
			}			
			return null;
		}

        /// <summary>
        /// Wait for the local waitable
        /// </summary>
        /// <returns>True if the waitable is set within the test interval, false otherwise</returns>
		public bool WaitForLocalMutex() {
		    if (local_synchronization_mutex == null) {
		        return false;
		    }
		    try {
		        // Gives up after 5 seconds; an abandoned mutex left by a dead owner raises an
		        // exception, which also reports false.
		        if (!local_synchronization_mutex.WaitOne(5000, false)) {
		            return false;
		        }                
            } catch(Exception) {
                return false;
            }
            return true;
		}

        /// <summary>
        /// Release the local waitable
        /// </summary>
		public void ReleaseLocalMutex() {
		    try {
		        if (local_synchronization_mutex != null) {
		            // Releasing without owning the mutex throws, and that exception is swallowed.
		            local_synchronization_mutex.ReleaseMutex();
		        }                
            } catch( Exception) {
            }
		}
		
        /// <summary>
        /// Create a local race and report on the result
        /// </summary>
        /// <param name="Id">Waitable identifier</param>
        /// <returns>True if this instance is the unique run</returns>
		public bool LocalUniqueInstance(string Id) {
			if (local_unique_instance_mutex == null) {
	            string dispatch_guid = "Local\\" + GUID.ToString() + "_" + Hashes.GetHashCode(Id).ToString( "X8");
	            // Asks for initial ownership; is_unique_instance is true only when this call
	            // created the named mutex.
	            local_unique_instance_mutex = new Mutex(true, dispatch_guid, out is_unique_instance);
	            if (is_unique_instance) {
	                // Ownership is released at once; the mutex is kept open so later instances
	                // still find it by name.
	                local_unique_instance_mutex.ReleaseMutex();
	            }
	            return is_unique_instance;
	        } else {
	            // Later calls return the cached result, whatever Id they pass.
	            return is_unique_instance;
	        }
		}
		
	}
	
}
