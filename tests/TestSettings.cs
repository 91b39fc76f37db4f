using System;
using System.Linq;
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

	static class ProgressDialogs
	{
		// A progress dialog closes on its own thread after its job (some wait for the owner's thread
		// first): the owner's messages go on, as in the program, until none is open or Seconds pass.
		public static void WaitClosed(int Seconds)
		{
			for (int i = 0; i < Seconds * 20 && Application.OpenForms.OfType<lannevik.Dialog.ProgressDialog>().Any(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
		}
	}
}
