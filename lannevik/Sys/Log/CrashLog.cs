using System;
using System.IO;
using System.Windows.Forms;

using lannevik.Framework;
using lannevik.IO;
using lannevik.Dialog;
using lannevik.Actuator;


namespace lannevik.Sys.Log
{
 /// <summary>
 /// Creates a log when a crash occurrs and sends a report.
 /// How-to Use: Somewhere in the Program.cs (for windows applications), register to the
 ///     UnhandledExceptionHandle system exception.
 /// <code>
 /// static void Main()
 /// {
 ///    AppDomain currentDomain = AppDomain.CurrentDomain;
 ///    currentDomain.UnhandledException += new UnhandledExceptionEventHandler(CrashLog.UnhandledExeptionHandler);
 /// (...)
 /// </code>
 /// </summary>
 public static class CrashLog
 {
  /// <summary>
  /// List of accessible objects written to the crash log report.
  /// </summary>
  public static System.Collections.Generic.List<string> AccessibleObjectStack = new System.Collections.Generic.List<string>();
  /// <summary>
  /// Shows the crash log report file and offers the user to pass it on to the audit manager.
  /// Terminates the current process afterwards.
  /// </summary>
  private static void SendReport(String PathFilename, System.Exception e)
  {
   String Bottomtext;
   String[] Commandline;
   DialogResult res = DialogResult.Cancel;
   PathFile filenameCreditsAppExe;
   TextReader RD;

   try
   {
    RD = new StreamReader(PathFilename);
    Bottomtext = "";
    Bottomtext += RD.ReadToEnd();

				// Shows the log text in the dialog. Either Yes or OK counts as consent to pass the
				// report on.
				res = Dialog.OkCancelDialog.ShowDialog(null, "CrashLog", "Title", "Msg", Bottomtext,null, OkClickStyles.YesNo);
    if ((res == System.Windows.Forms.DialogResult.Yes) || (res == System.Windows.Forms.DialogResult.OK))
    {
				 filenameCreditsAppExe = new PathFile(SpecialPathes.ExePathFilenameCMD, DirectoryItemTypes.pathFilename_DIR);
				 // Name is read before it is replaced, so the first argument carries the crashed
				 // program's file name while AuditManager in the same directory is started.
				 Commandline = new String[] { "\"" + filenameCreditsAppExe.Name + "\"", "\""+PathFilename + "\"" };
				 filenameCreditsAppExe.Name =  "AuditManager";
				 Processes.RunProcess(filenameCreditsAppExe.PathFilename, Commandline);
    }
   }
   catch (Exception)
   { }
   

   // Reached on every path, including failures to read the log or show the dialog, so the process
   // never continues after a crash report.
   Processes.KillCurrentProcess();
  }

  /// <summary>
  /// Creates a log report when an exception is thrown and the Thread object is involved.
  /// Automatically executes the SendReport call after the creation of the log report.
  /// </summary>
  public static void ThreadExeptionHandler(object sender, System.Threading.ThreadExceptionEventArgs args)
  {
   // The log file is closed before SendReport so that the dialog reads the complete log.
   ProgamsLogFile logfile = new ProgamsLogFile(CreditsBase.Name + "_CrashLog");
   System.Exception e = args.Exception;

   logfile.Write(MsgLogLevel.Error, "OS:", OS.OSname);
   logfile.Write(MsgLogLevel.Error, "Application:", CreditsBase.Name + " Version " + CreditsBase.Version);
   logfile.Write(MsgLogLevel.Error, "Unhandled Execption", e.Message);
   logfile.Write(MsgLogLevel.Error, "Source: ", e.Source.ToString());
   logfile.Write(MsgLogLevel.Error, "Target: ", e.TargetSite.ToString());
   logfile.Write(MsgLogLevel.Error, "Stack: ", e.StackTrace.ToString());
   GetFullExceptionData(e.Data, logfile);
   logfile.CloseLogFile();
   SendReport(logfile.PathFilename, e);
   Application.Exit();
  }

  /// <summary>
  /// Creates a log report when an exception is unhandled is thrown.
  /// Automatically executes the SendReport call after the creation of the log report.
  /// </summary>
  public static void UnhandledExeptionHandler(object sender, System.UnhandledExceptionEventArgs args)
  {
   ProgamsLogFile logfile = new ProgamsLogFile(CreditsBase.Name + "_CrashLog");
   System.Exception e = (System.Exception)args.ExceptionObject;

   logfile.Write(MsgLogLevel.Error, "OS:", OS.OSname);
   logfile.Write(MsgLogLevel.Error, "Application:", CreditsBase.Name + " Version " + CreditsBase.Version);
   logfile.Write(MsgLogLevel.Error, "Unhandled Execption", e.Message);
   logfile.Write(MsgLogLevel.Error, "Source: ", e.Source.ToString());
   logfile.Write(MsgLogLevel.Error, "Target: ", e.TargetSite.ToString());
   logfile.Write(MsgLogLevel.Error, "Stack: ", e.StackTrace.ToString());
   GetFullExceptionData(e.Data, logfile);
   // Only this handler has the runtime's termination flag to record.
   logfile.Write(MsgLogLevel.Error, "Runtime terminating:", args.IsTerminating.ToString());
   logfile.CloseLogFile();
   SendReport(logfile.PathFilename, e);
   Application.Exit();

  }
  /// <summary>
  /// Overload for code that catches an exception itself and wants the same report and shutdown.
  /// </summary>
  public static void UnhandledExeptionHandler(object sender, System.Exception e)
  {
   ProgamsLogFile logfile = new ProgamsLogFile(CreditsBase.Name + "_CrashLog");

   logfile.Write(MsgLogLevel.Error, "OS:", OS.OSname);
   logfile.Write(MsgLogLevel.Error, "Application:", CreditsBase.Name + " Version " + CreditsBase.Version);
   logfile.Write(MsgLogLevel.Error, "Unhandled Execption", e.Message);
   logfile.Write(MsgLogLevel.Error, "Source: ", e.Source.ToString());
   logfile.Write(MsgLogLevel.Error, "Target: ", e.TargetSite.ToString());
   logfile.Write(MsgLogLevel.Error, "Stack: ", e.StackTrace.ToString());
   GetFullExceptionData(e.Data, logfile);
   logfile.CloseLogFile();
   SendReport(logfile.PathFilename, e);
   Application.Exit();
  }
  /// <summary>
  /// Writes the AccessibleObjectStack entries first, with null written as empty text. Then writes
  /// each entry of the exception's Data as Key::Value.
  /// </summary>
  private static void GetFullExceptionData(System.Collections.IDictionary Data, ProgamsLogFile Logfile)
  {
   // Which accessible object cause the exception.
   foreach (string it in AccessibleObjectStack)
   {
    Logfile.Write(MsgLogLevel.Error, "AccessibleObjectStack: ", it!=null? it : "");
   }

   // Getting extra data of the current execption.
   foreach (System.Collections.DictionaryEntry field in Data)
   {
    Logfile.Write(MsgLogLevel.Error, "Data: ",field.Key.ToString()+"::"+ field.Value.ToString() );
   }
  }
 }
}
