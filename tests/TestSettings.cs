using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Xunit.Sdk;

// The library keeps process-wide state (the settings store, the program's log, Windows Forms'
// message loop), so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: Tests.ProgramLoop]

namespace Tests
{
	// Each program runs its message loop on its first thread all along (Application.Run in Main),
	// the test host none. Under Mono the end of the last running loop raises ApplicationExit, on
	// which xForm disposes every form alive from threads of its own: inside a test the end of a
	// progress dialog's own loop would be that last one. Before the first test a thread is marked
	// as running the program's loop for the whole run (it takes no window events).
	[AttributeUsage(AttributeTargets.Assembly)]
	sealed class ProgramLoopAttribute : BeforeAfterTestAttribute
	{
		static Thread loop;

		public override void Before(MethodInfo MethodUnderTest)
		{
			if (loop != null) return;
			var marked = new ManualResetEvent(false);
			loop = new Thread(() =>
			{
				var thread = typeof(Application).GetNestedType("MWFThread", BindingFlags.NonPublic);
				var current = thread.GetProperty("Current", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
				thread.GetProperty("MessageLoop").SetValue(current, true);
				marked.Set();
				Thread.Sleep(Timeout.Infinite);
			}) { IsBackground = true };
			loop.Start();
			marked.WaitOne();
		}
	}
}
