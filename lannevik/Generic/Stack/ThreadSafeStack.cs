/*
 * Two list-based collections guarded by locks: ThreadSafeFifo appends at the end and removes from
 * the front, while ThreadSafeStack inserts and removes at the front. Each changes its length
 * counter inside the same critical section as the list.
 */
using System.Collections.Generic;
using System.Threading;

using System.Collections;

namespace lannevik.Generic.Stack
{
	public class ThreadSafeFifo<T>
	{
		List<T> stack=new List<T>();
		int length = 0;

		public int Push(T Item)
		{
			lock (stack)
			{
				stack.Add(Item);
				length++;
			}
			return length;
		}

		public T Pop() 
		{
			T Item;
			lock (stack)
			{
				// Pop on an empty queue throws ArgumentOutOfRangeException; the lock statement
				// still releases the lock.
				Item = stack[0];
				stack.RemoveAt(0);
				length--;
			}
			return Item;
		}

		public int Count { get { return length; } }
	}

	/// <summary>
	/// Threadsafe last-in-first-out stack
	/// </summary>
	public class ThreadSafeStack<T>
	{
		List<T> stack= new List<T>();
		int length = 0;

		/// <summary>
		/// 1-1 semaphore
		/// </summary>
		Semaphore semaphore=new Semaphore(1,1);
		public int Push(T Item)
		{
			semaphore.WaitOne();
			// Inserting at index 0 shifts every existing item, so each push costs time
			// proportional to Count.
			stack.Insert(0,Item);
			length++;
			semaphore.Release();
			return length;
		}

		public T Pop()
		{
			// Popping an empty stack throws ArgumentOutOfRangeException; the finally block still
			// releases the semaphore.
			semaphore.WaitOne();
			T Item;
			try
			{
				Item = stack[0];
				stack.RemoveAt(0);
				length--;
			}
			finally
			{
				semaphore.Release();
			}
			return Item;
		}

		public int Count { get { return length; } }
	}
}
