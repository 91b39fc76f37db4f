/*
 * Bounded FIFO list shared between threads: Add blocks once MaxPipelined + 1 items are waiting,
 * and Take returns null rather than waiting when empty. Push puts an item back at the front
 * without using a slot, so taking that item again gives no slot back.
 */
using System.Collections.Generic;
using System.Threading;

namespace lannevik.Threads
{
	public class PipelineDataPool
	{
		public PipelineDataPool(int MaxPipelined)
		{
			pipelined = new List<object>();
			fill = new Semaphore(MaxPipelined + 1, MaxPipelined + 1);
		}

		public void Add(object obj)
		{
			fill.WaitOne();
			Monitor.Enter(pipelined);
			pipelined.Add(obj);
			Monitor.Exit(pipelined);
		}

		public object Take()
		{
			Monitor.Enter(pipelined);
			if (pipelined.Count == 0)
			{
				Monitor.Exit(pipelined);
				return null;
			}
			var obj = pipelined[0];
			pipelined.RemoveAt(0);
			// Pushed items sit at the front, so the next Takes remove them first and only count
			// pushed_counter down.
			if (pushed_counter == 0)
			{
				Monitor.Exit(pipelined);
				fill.Release();
				return obj;
			}
			pushed_counter--;
			Monitor.Exit(pipelined);
			return obj;
		}

		public void Push(object obj)
		{
			Monitor.Enter(pipelined);
			pipelined.Insert(0, obj);
			pushed_counter++;
			Monitor.Exit(pipelined);

		}
		public object Pop()
		{
			return Take();
		}

		public bool IsEmpty()
		{
			Monitor.Enter(pipelined);
			bool yes = pipelined.Count > 0;
			Monitor.Exit(pipelined);
			return yes;
		}

		public int PipelineCounter()
		{
			Monitor.Enter(pipelined);
			var value = pipelined.Count;
			Monitor.Exit(pipelined);
			return value;
		}

		private List<object> pipelined;

		Semaphore fill;

		int pushed_counter;
	}
}
