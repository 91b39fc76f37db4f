namespace lannevik.Threads {
    using System;
    using System.Windows.Forms;
    using System.Threading;
    using lannevik.Dispatcher;
    using lannevik.Types;
    using lannevik.Generics;
    using lannevik.Crypt;
    using Microsoft.Win32;

    /// <summary>
    /// Thread save Bool
    /// </summary>
	public class ThreadSaveBool : ThreadSaveValue {

		/// <summary>
		/// Create a true value
		/// </summary>
		public ThreadSaveBool() : base(true) {
		}

		/// <summary>
		/// Create a thread save bool
		/// </summary>
		/// <param name="Status">status value</param>
		public ThreadSaveBool(bool Status) : base(Status) {
		}

		/// <summary>
		/// Cast to int
		/// </summary>
		/// <param name="Left"></param>
		/// <returns>1 = true, 0 = false</returns>
		public static implicit operator int(ThreadSaveBool Left) {
			// A true value converts to 1 and false to 0, so the wrapper can be summed or stored as
			// a flag count.
			if (Left.Value) {
				return 1; 
			} else {
				return 0;
			}
		}

		/// <summary>
		/// Cast to bool
		/// </summary>
		/// <param name="Left"></param>
		/// <returns>bool value</returns>
		public static implicit operator bool(ThreadSaveBool Left) {  
			// The getter does not take the mutex, so this reads whatever value was last written.
			return Left.Value;
		}

		/// <summary>
		/// Get a hash code based on the bool value
		/// </summary>
		public override int GetHashCode() {
			// The hash is taken from the text of the contained value, so two wrappers holding the
			// same bool hash alike.
			return Hashes.GetHashCode(thread_save_value.ToString());
		}

		/// <summary>
		/// Call object.equals
		/// </summary>
		public override bool Equals(object Right) {
			// Equality through object compares references, unlike the == operator below which
			// compares the contained values.
			return base.Equals(Right);
		}

		/// <summary>
		/// Check for equality
		/// </summary>
		/// <param name="Left"></param>
		/// <param name="Right"></param>
		/// <returns>Comparision result</returns>
		public static bool operator == (ThreadSaveBool Left, ThreadSaveBool Right) {
			// A null wrapper equals only another null wrapper; otherwise the contained values
			// are compared.
			if (ReferenceEquals(Left, null) || ReferenceEquals(Right, null)) {
				return ReferenceEquals(Left, Right);
			}
			return Left.Value == Right.Value;
		}

		/// <summary>
		/// Check for inequality
		/// </summary>
		/// <param name="Left"></param>
		/// <param name="Right"></param>
		/// <returns>Comparision result</returns>
		public static bool operator != (ThreadSaveBool Left, ThreadSaveBool Right) {
			return !(Left == Right);
		}

	}

}
