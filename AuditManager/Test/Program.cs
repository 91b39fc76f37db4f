using System;
using System.Windows.Forms;

namespace Test {
	static class Program {
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]

		static void Main () {
			Application.EnableVisualStyles ();
			// Must precede creating any window, so it comes before the form.
			Application.SetCompatibleTextRenderingDefault (false);
			Application.Run (new AuditManager ());
		}
	}
}
