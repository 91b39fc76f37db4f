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
		static object marked_thread;

		public override void Before(MethodInfo MethodUnderTest)
		{
			if (loop != null) return;
			var marked = new ManualResetEvent(false);
			loop = new Thread(() =>
			{
				var thread = typeof(Application).GetNestedType("MWFThread", BindingFlags.NonPublic);
				var current = thread.GetProperty("Current", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
				thread.GetProperty("MessageLoop").SetValue(current, true);
				marked_thread = current;
				marked.Set();
				Thread.Sleep(Timeout.Infinite);
			}) { IsBackground = true };
			loop.Start();
			marked.WaitOne();
		}

		// Once a modal dialog (a file dialog, Optionen) has ended on the program's first thread,
		// Mono counts that thread's loop as ended, though Application.Run goes on: Work runs in
		// that state, the marked thread not counted either.
		public static void AfterModalDialog(Action Work)
		{
			var loop_running = marked_thread.GetType().GetProperty("MessageLoop");
			loop_running.SetValue(marked_thread, false);
			try
			{
				Work();
			}
			finally
			{
				loop_running.SetValue(marked_thread, true);
			}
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
