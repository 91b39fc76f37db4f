using System;
using System.Diagnostics;

namespace lannevik.Sys
{
 /// <summary>
 /// Starting, finding and ending processes. Names are process names without ".exe".
 /// </summary>
 public static class Processes
 {
  public static int CurrentProcessId => Process.GetCurrentProcess().Id;

  public static bool IsProcessRunning(string Name)
  {
   return Process.GetProcessesByName(Name).Length > 0;
  }

  /// <summary>
  /// Ends every process of that name; WaitForExit waits until each has ended.
  /// </summary>
  public static void KillProcess(string Name, bool WaitForExit)
  {
   foreach (Process process in Process.GetProcessesByName(Name))
   {
    try
    {
     process.Kill();
     if (WaitForExit) process.WaitForExit();
    }
    catch (Exception)
    { // already gone or not ours
    }
   }
  }

  /// <summary>
  /// Starts a program with the arguments joined by blanks (quote them where needed); false when
  /// it could not be started. The program's path is written with '\' by the callers: it takes this
  /// system's separator, so that the program's folder is its base folder also where '/' separates.
  /// </summary>
  public static bool RunProcess(string PathFilename, string[] Arguments = null)
  {
   try
   {
    Process.Start(PathFilename.Replace('\\', System.IO.Path.DirectorySeparatorChar), Arguments == null ? "" : string.Join(" ", Arguments));
    return true;
   }
   catch (Exception)
   {
    return false;
   }
  }

  public static void KillCurrentProcess()
  {
   Process.GetCurrentProcess().Kill();
  }
 }
}
