using System.CodeDom;
using System.Windows.Forms;
using System;
using System.Threading;

namespace lannevik.Threads
{
	/// <summary>
	/// Counter starts at 0 and rises by one per tick.
	/// </summary>
	public class TickerEventArgs : EventArgs
	{
		public int Counter;

		public TickerEventArgs(int Counter)
		{
			this.Counter = Counter;
		}
	}

	/// <summary>
	/// A Ticker can be used for a simple time-base.
	/// Please Note: The thread ticks not in same time - the interface tells after a time (given in milliseconds)
	/// and append the time-difference. This interface is based on a thread, not on a "real" timer.
	/// </summary>
	public class Ticker
	{
		public delegate void TickerEventHandler(object sender, TickerEventArgs e);

		/// <summary>
		/// Unlike TickerOld, Stop wakes the thread at once through a semaphore instead of waiting
		/// out a sleep slice.
		/// </summary>
		public Ticker(TickerEventHandler Ticker, Control InvokeOn, bool StartImmediately)
		{
			TickerCallback += Ticker;
			this.InvokeOn = InvokeOn;
			Interval = 500;

			if (StartImmediately)
				Start();
		}

		public Ticker(TickerEventHandler Ticker, Control InvokeOn)
			: this(Ticker, InvokeOn, true)
		{
		}

		public void Start()
		{
			if (ticker != null)
				return;

			// Starting a new thread
			lock (this)
			{
				tickers_timeout_semaphore = new Semaphore(0, 1);
				state = TickerStates.Ticking;
			}
			ticker = new Thread(new ThreadStart(TickTick));
			ticker.Start();
		}

		public void Stop(bool Wait)
		{
			if (ticker == null)
				return;

			if (Wait)
				wait_on_stop_semaphore = new Semaphore(0, 1);

			// Signaling a wish to stop to the ticking thread
			state = TickerStates.StoppSignaled;
			// Wakes the wait early.
			tickers_timeout_semaphore.Release();

			if (Wait)
			{
				// Blocks until the thread has left its loop; a hung callback blocks here too.
				// On the thread of InvokeOn, messages are pumped so a pending Invoke can run.
				if (InvokeOn != null && !InvokeOn.InvokeRequired)
				{
					while (!wait_on_stop_semaphore.WaitOne(Interval))
						Application.DoEvents();
				}
				else
					wait_on_stop_semaphore.WaitOne();
				wait_on_stop_semaphore.Dispose();
				wait_on_stop_semaphore = null;
			}

			ticker = null;

		}

		/// <summary>
		/// Time in ms for the next tick
		/// </summary>
		public int Interval { get; set; }

		/// <summary>
		/// Control to use for raise up the tick-event
		/// </summary>
		public Control InvokeOn { get; set; }

		public event TickerEventHandler TickerCallback;

		private void TickTick()
		{
			// Made by Start; kept here so a later Start cannot swap it under this thread.
			var own_semaphore = tickers_timeout_semaphore;
			int ctr = 0;
			// WaitOne times out after Interval ms; Stop's Release ends the wait sooner.
			own_semaphore.WaitOne(Interval);	// after time interval is passed, it returns false
			while (state == TickerStates.Ticking)
			{
				var tea = new TickerEventArgs(ctr);
				try
				{	// The beloved TargetInvocationException will now no longer kill the thread..., is the evil thrown in the callback, it could kill eventually the callback, but not anymore the thread
					if (TickerCallback != null)
					{
						if (InvokeOn != null)
						{
							if (InvokeOn.InvokeRequired)
								InvokeOn.Invoke(TickerCallback, new object[] { this, tea });
							else
								TickerCallback(this, tea);
						}
						else
							TickerCallback(this, tea);
					}
				}
				catch (Exception) { }
				ctr++;
				own_semaphore.WaitOne(Interval);
			}

			if (wait_on_stop_semaphore != null)
				wait_on_stop_semaphore.Release();
			// Released before nulling, so a late Release from Stop still finds a count it can add
			// to.
			own_semaphore.Release();
			lock (this)
			{
				if (tickers_timeout_semaphore == own_semaphore)
				{
					tickers_timeout_semaphore = null;
					state = TickerStates.Stopped;
				}
			}
		}

		private TickerStates state;
		private Thread ticker;
		private Semaphore tickers_timeout_semaphore;
		private Semaphore wait_on_stop_semaphore;
	}
}
