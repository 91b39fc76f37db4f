using System.Runtime.CompilerServices;
using lannevik.Framework;
using lannevik.Sys.Log;

namespace lannevik.Threads
{
  /// <summary>
  /// Debug trace of where a call passed.
  /// </summary>
  public static class LOG
  {
    /// <summary>
    /// Writes the caller's file, line and member to the log at debug level.
    /// </summary>
    public static void TrackLine( [CallerFilePath] string File = "", [CallerLineNumber] int Line = 0, [CallerMemberName] string Member = "" )
    {
      Logger.Write( MsgLogLevel.Debug, "LOG", File + "(" + Line + "): " + Member );
    }
  }
}
