/*
 * Checks that a ThreadLoop runs its action once per Wakeup and calls its end handler after being
 * stopped, that ThreadHandling.Sleep blocks a background thread too, and that SortTyped orders a
 * long list as LINQ's OrderBy does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using lannevik.Generics.Sort;
using lannevik.Threads;
using Xunit;

namespace Tests.Library
{
	// Threads and thread loops.
	public class ThreadTests
	{
		[Fact]
		public void ThreadLoopRunsItsActionOnEachWakeupUntilStopped()
		{
			int runs = 0;
			var ended = new ManualResetEvent(false);
			int id = ThreadLoop.Loop(() => Interlocked.Increment(ref runs), (s, e) => ended.Set(), "test loop");
			ThreadLoop.Wakeup(id);
			// WaitSleeping after each Wakeup lets the action finish before the next wake, so two
			// wakes give exactly two runs.
			ThreadLoop.WaitSleeping(id);
			ThreadLoop.Wakeup(id);
			ThreadLoop.WaitSleeping(id);
			ThreadLoop.StopWaitWaken(id);
			Assert.True(ended.WaitOne(5000));
			Assert.Equal(2, runs);
		}

		[Fact]
		public void SleepAlsoWaitsOnABackgroundThread()
		{
			long elapsed = -1;
			var thread = new Thread(() =>
			{
				var watch = System.Diagnostics.Stopwatch.StartNew();
				ThreadHandling.Sleep(300);
				elapsed = watch.ElapsedMilliseconds;
			}) { IsBackground = true };
			thread.Start();
			Assert.True(thread.Join(5000));
			// Checked against 250 ms, somewhat under the 300 ms asked for, to allow for the
			// timer's granularity.
			Assert.True(elapsed >= 250, "slept " + elapsed + " ms");
		}

		[Fact]
		public void ParallelQuickSortSortsALongList()
		{
			// A fixed seed gives the same 5000 values on every run.
			var random = new Random(7);
			List<int> list = Enumerable.Range(0, 5000).Select(i => random.Next()).ToList();
			List<int> expected = list.OrderBy(i => i).ToList();
			list.SortTyped((a, b) => a.CompareTo(b), false);
			Assert.Equal(expected, list);
		}
	}
}
