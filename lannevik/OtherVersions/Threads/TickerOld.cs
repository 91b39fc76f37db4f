using System;
using System.Windows.Forms;
using System.Threading;

namespace lannevik.Threads
{
	/// <summary>
	/// A Ticker can be used for a simple timebase.
	/// Please Note: The thread ticks not in same time - the interface tells after a time (given in milliseconds)
	/// and append the time-difference. This interface is based on a thread, not on a "real" timer.
	/// </summary>
	public class TickerOld
	{

		public event TickerEventHandler TickerCallback;

		public delegate void TickerEventHandler(object sender, TickerEventArgs e);

		/// <summary>
		/// The constructor starts the thread at once, with no callback attached yet.
		/// </summary>
		public TickerOld()
		{
			Interval = 500;
			SleepTime = 50;

			Start();
		}

		public void Start()
		{
			if (ticker != null)
				return;

			// Starting a new thread
			state = TickerStates.Ticking;
			ticker = new Thread(new ThreadStart(TickTick));
			ticker.Start();
		}

		/// <summary>
		/// With Wait false the thread may still be running after ticker is null, and Start can then
		/// run a second one.
		/// </summary>
		public void Stop(bool Wait)
		{
			if (ticker == null)
				return;

			// Signaling a wish to stop to the ticking thread
			state = TickerStates.StoppSignaled;
			// Polling needs the thread to reach Stopped; a callback that never returns blocks here
			// forever.
			if (Wait)
				do
				{
					if (InvokeOn != null && !InvokeOn.InvokeRequired)
						Application.DoEvents();
					Thread.Sleep(50);
				}
				while (state != TickerStates.Stopped);
			ticker = null;
		}

		/// <summary>
		/// Time in ms to react on the stop-signal
		/// </summary>
		public int SleepTime { get; set; }

		/// <summary>
		/// Time in ms for the next tick
		/// </summary>
		public int Interval { get; set; }

		/// <summary>
		/// Control to use for raise up the tick-event
		/// </summary>
		public Control InvokeOn { get; set; }

		private void TickTick()
		{
			int slp_ctr = 0;
			int ctr = 0;
			while (state == TickerStates.Ticking)
			{
				// Stop is noticed only every SleepTime ms, and ticks come in steps of SleepTime;
				// 500/50 gives a tick after 10 sleeps.
				Thread.Sleep(SleepTime);
				slp_ctr += SleepTime;
				if (slp_ctr >= Interval)
				{
					var tea = new TickerEventArgs(ctr);
					try
					{ // The beloved TargetInvocationException will now no longer kill the thread..., is the evil thrown in the callback, it could kill eventually the callback, but not anymore the thread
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
					// Callback time is not counted, so ticks drift later by its length.
					slp_ctr = 0;
					ctr++;
				}
			}
			state = TickerStates.Stopped;
		}

		private TickerStates state;
		private Thread ticker;
	}
}
