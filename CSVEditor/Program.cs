/*
 * Starts the program: it hooks a crash logger to the app domain, sets Windows Forms rendering
 * defaults and runs the Main form's message loop.
 */
using CSVEditor.Dialog;
using lannevik.Sys.Log;
using System;
using System.Windows.Forms;

namespace CSVEditor
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            AppDomain domain = AppDomain.CurrentDomain;

            // Attached first so that exceptions thrown while building the form also reach the
            // crash log.
            domain.UnhandledException += new UnhandledExceptionEventHandler(CrashLog.UnhandledExeptionHandler);

            Application.EnableVisualStyles();

            // Must run before any window is created, or Windows Forms throws.
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(new Main());
        }
    }
}
