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
			// Wakes the wait early; this throws if the thread has not yet made the semaphore.
			tickers_timeout_semaphore.Release();

			if (Wait)
			{
				// Blocks until the thread has left its loop; a hung callback blocks here too.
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
			state = TickerStates.Ticking;
			// Made on the ticker thread, so Stop called right after Start can find it still null.
			tickers_timeout_semaphore = new Semaphore(0, 1);
			int ctr = 0;
			// WaitOne times out after Interval ms; Stop's Release ends the wait sooner.
			tickers_timeout_semaphore.WaitOne(Interval);	// after time interval is passed, it returns false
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
				tickers_timeout_semaphore.WaitOne(Interval);
			}

			if (wait_on_stop_semaphore != null)
				wait_on_stop_semaphore.Release();
			// Released before nulling, so a late Release from Stop still finds a count it can add
			// to.
			tickers_timeout_semaphore.Release();
			tickers_timeout_semaphore = null;

			state = TickerStates.Stopped;
		}

		private TickerStates state;
		private Thread ticker;
		private Semaphore tickers_timeout_semaphore;
		private Semaphore wait_on_stop_semaphore;
	}
}
