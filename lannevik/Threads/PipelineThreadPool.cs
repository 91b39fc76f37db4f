using System;
using System.Collections.Generic;
using System.Threading;

namespace lannevik.Threads
{

	/// <summary>
	/// Worker stage: Add queues items and MaxWorkerThreads threads pass each one to the callback
	/// with the next stage.
	/// </summary>
	public class PipelineThreadPool
	{

		public int Flags;

		public PipelineThreadPool(PipelineCallbackDelegate CallBack, PipelineThreadPool NextMember, int MaxPipelined, int MaxWorkerThreads)
		{
			go = true;

			pipelined_counter = 0;
			Flags = 0;

			next_member = NextMember;

			pipelined = new List<object>();
			callback = CallBack;

			// Starts signalled so that WaitIsEmpty returns at once before any Add.
			is_empty_handle = new EventWaitHandle(true, EventResetMode.ManualReset);

			fill = new Semaphore(MaxPipelined + 1, MaxPipelined + 1);
			// Work tokens start at zero so workers block until Add releases one.
			work = new Semaphore(0, MaxPipelined + 1);

			// Counted as busy at start; each worker lowers it when it begins waiting.
			workers_count = MaxWorkerThreads;
			workers = new List<Thread>();
			for (int i = 0; i < MaxWorkerThreads; i++)
			{
				Thread worker = new Thread(Worker);
				workers.Add(worker);
				workers[i].Start();
			}
		}

		/// <summary>
		/// Call to safelystop the threads, leaving the loop through aware each thread to leave the loop
		/// </summary>
		public void Truncate()
		{
			// One null per worker wakes each thread; go is set first so any item taken now ends
			// that worker.
			go = false;
			for (int i = 0; i < workers.Count; i++)
				Add(null);
			for (int i = 0; i < workers.Count; i++)
				workers[i].Join(); // Wait for the thread to go "home"
		}

		public void Worker()
		{
			for (; ; )
			{
				Monitor.Enter(pipelined);
				// The last idle worker on an empty queue signals empty.
				workers_count--;
				if ((workers_count == 0) && (pipelined.Count == 0))
					is_empty_handle.Set();
				Monitor.Exit(pipelined);
				work.WaitOne();   // Wait for a work package
				// The slot is freed as soon as a token is taken, before the item is removed.
				fill.Release();
				Monitor.Enter(pipelined);
				object obj = pipelined[0];
				pipelined.RemoveAt(0);
				workers_count++;
				Monitor.Exit(pipelined);
				if (!go || (obj == null))
					break;
				// The callback runs outside the lock, so several items are handled at once.
				callback(next_member, obj);
				lock (pipelined) { pipelined_counter--; }
			}
			// Any worker leaving resets both counts to zero, so Working is false while other
			// workers may still run.
			workers_count = 0;
			pipelined_counter = 0;
		}


		public void Add(object Obj)
		{
			// Blocks while MaxPipelined + 1 items wait.
			fill.WaitOne();   // Wait for a free place in the input
			Monitor.Enter(pipelined);
			pipelined_counter++;
			pipelined.Add(Obj);
			// Reset under the lock so a worker cannot signal empty between it and the Add.
			is_empty_handle.Reset();
			Monitor.Exit(pipelined);
			work.Release();
		}

		public bool Working
		{
			get { return (workers_count + pipelined_counter) != 0; }
		}

		public void WaitIsEmpty()
		{
			is_empty_handle.WaitOne();
		}

		public PipelineDataObject Take()
		{
			// Takes a work token without waiting, then removes under the lock, so the token
			// count keeps matching the queue.
			if (!work.WaitOne(0))
				return null;
			object obj;
			lock (pipelined)
			{
				obj = pipelined[0];
				pipelined.RemoveAt(0);
				pipelined_counter--;
			}
			fill.Release();
			return (PipelineDataObject)obj;
		}

		public int PipelineCounter()
		{
			Monitor.Enter(pipelined);
			var value = pipelined_counter;
			Monitor.Exit(pipelined);
			return value;
		}

		private List<object> pipelined;

		private Semaphore fill; // Counting semaphore for input places is empty
		private Semaphore work; // Counting semaphore for tokens

		private int workers_count;
		private List<Thread> workers;

		private PipelineCallbackDelegate callback;

		private EventWaitHandle is_empty_handle;

		private int pipelined_counter;

		private PipelineThreadPool next_member;

		public bool go; // Programm still active
	}
}
