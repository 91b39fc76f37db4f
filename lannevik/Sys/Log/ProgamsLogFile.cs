using System;
using System.IO;
using lannevik.Framework;
using lannevik.Interface;
using lannevik.IO;

namespace lannevik.Sys.Log
{
  /// <summary>
  /// A log file of its own for one occasion, such as a crash: "Logs\&lt;Name&gt;_yyyy-MM-dd_HH.mm.ss.log"
  /// beside the program's log, where the audit manager lists it. Lines are written as the Logger writes them.
  /// </summary>
  public class ProgamsLogFile : IProgammLogFile
  {
    StreamWriter writer;

    public string PathFilename { get; }

    public ProgamsLogFile(string Name)
    {
      PathFilename = Logger.LogPath + Name + "_" + DateTime.Now.ToString("yyyy-MM-dd_HH.mm.ss") + ".log";
      try
      {
        Logger.LogPath.CreateFullPath();
        writer = new StreamWriter(PathFilename, true);
      }
      catch (Exception)
      {
        // A log that cannot be written must not stop the program.
      }
    }

    public void Write(MsgLogLevel MsgLogLevel, string Module, string Text)
    {
      writer?.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + MsgLogLevel + "\t" + Module + "\t" + Text);
    }

    void IProgammLogFile.Write(int MsgLogLevel, string Module, string Text)
    {
      Write((MsgLogLevel)MsgLogLevel, Module, Text);
    }

    public void CloseLogFile()
    {
      writer?.Dispose();
      writer = null;
    }
  }
}
