/*
 * Starts the application: routes the app domain's unhandled exceptions to CrashLog, enables visual
 * styles and runs the Main form on an STA thread until it closes.
 */
using System;
using System.Windows.Forms;
using lannevik.Sys.Log;

namespace RegularResults
{
  static class Program
  {
    /// <summary>
    /// Der Haupteinstiegspunkt für die Anwendung.
    /// </summary>
    [STAThread]
    static void Main()
    {
      AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CrashLog.UnhandledExeptionHandler);  


      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new Main());
    }
  }
}
