using System;
using System.Threading;

namespace lannevik.Sys.Threads
{
 /// <summary>
 /// Provides a class to query the current application information: check if it is already running
 /// as well as the mutex release.
 /// </summary>
 public class RuntimeInfo
 {
  /// <summary>
  /// The runtime unique mutex object.
  /// </summary>
  private static Mutex mutex = new Mutex(false, Framework.CreditsBase.GUID);

  /// <summary>
  /// Checks if the current application is the only instance running on the system.
  /// </summary>
  public static bool IsUniqueApplicaionInstance
  {
   get
   {
    // A zero timeout tries the named mutex without blocking. Any exception counts as not unique.
    try { return mutex.WaitOne( 0 , false); }
    catch (Exception) { return false; };
   }
  }

  /// <summary>
  /// Release and dispose are tried separately, so a failed release still lets the handle be
  /// disposed.
  /// </summary>
  public static void ReleaseUniqueMutex()
  {
   try
   {
    mutex.ReleaseMutex();
   }
   catch
   { }
   try
   {
    mutex.Dispose();
   }
   catch
   { }
  }
 }

}
