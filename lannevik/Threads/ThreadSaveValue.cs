namespace lannevik.Threads {
    using System;
    using System.Threading;
    using lannevik.Types;

    /// <summary>
    /// Thread save variable
    /// </summary>
	public class ThreadSaveValue {

		/// <summary>
		/// thread save value
		/// </summary>
		internal dynamic thread_save_value;

		/// <summary>
		/// access syncronizer
		/// </summary>
		internal Mutex access;

		/// <summary>
		/// Create an empty value
		/// </summary>
		public ThreadSaveValue() {
            // The mutex starts unowned; the value stays null until it is set.
            access = new Mutex(false);
		}

		/// <summary>
		/// Create a value with a value
		/// </summary>
		/// <param name="Value">Contained value</param>
		public ThreadSaveValue(object Value) {
            access = new Mutex(false);
			thread_save_value = Value;
		}

		/// <summary>
		/// Thread save value object
		/// </summary>
		public dynamic Value {
			get {
				return thread_save_value;
			}
			set {
				// Only writers take the mutex; the getter reads without it, so a read can overlap
				// a write.
				access.WaitOne();
				thread_save_value = value;
				access.ReleaseMutex();
			}
		}

		/// <summary>
		/// Locks the ThreadSaveValue for thread save access
		/// </summary>
		public void Lock() {
			// Lock and Release must be called on the same thread, because a Mutex is owned by the
			// thread that acquired it.
			access.WaitOne();
		}

		/// <summary>
		/// Releases the lock for thread save access
		/// </summary>
		public void Release() {
			access.ReleaseMutex();
		}

		/// <summary>
		/// Gets or sets the value in a unsave way. 
		/// Use when you know it's save to use
		/// </summary>
		public Object UnsafeValue {
			get {
				return thread_save_value;
			}
			set {
				// This bypasses the mutex entirely and is only consistent while the caller holds
				// Lock or no other thread touches the value.
				thread_save_value = value;
			}
		}

    	/// <summary>
    	/// return the string interpratation of the contained value
    	/// </summary>
		public override string ToString() {
			// Throws when no value has been set, since the contained value is still null.
			return thread_save_value.ToString();
		}

	}

}
