using lannevik.Framework;

namespace lannevik.Sys.Log
{
  /// <summary>
  /// A program's log by LogLevel, written into the program's day log (Logger).
  /// </summary>
  public class Logfile
  {
    readonly string app;
    readonly bool verbose;

    /// <summary>
    /// Verbose: whether LogLevel.Verbose lines are written too.
    /// </summary>
    public Logfile(string App, bool Verbose)
    {
      app = App;
      verbose = Verbose;
    }

    public void Write(LogLevel Level, string Area, string Text)
    {
      if (Level == LogLevel.Verbose && !verbose) return;
      MsgLogLevel level = Level == LogLevel.Fatal ? MsgLogLevel.Fatal : Level == LogLevel.Error ? MsgLogLevel.Error
        : Level == LogLevel.Warning ? MsgLogLevel.Warning : Level == LogLevel.Info ? MsgLogLevel.Info : MsgLogLevel.Detail;
      Logger.Write(level, app + "." + Area, Text);
    }
  }
}
