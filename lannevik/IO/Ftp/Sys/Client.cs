using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using lannevik.Web;
using Fluent = FluentFTP;

namespace lannevik.IO.Ftp.Sys {
  /// <summary>
  /// The FTP engine under FtpClient: one control connection per instance, its work handed on to
  /// FluentFTP. Paths may use backslashes; they are sent with slashes. The bool calls report
  /// failure as false; the stream and listing calls throw, as their callers catch.
  /// </summary>
  public class Client {
    Fluent.FtpClient ftp;
    ForcedEncoding forced_encoding;

    public Client(ConnectionInfo ConnectionInfo) {
      string user = ConnectionInfo.Username;
      // No user name logs in anonymously.
      if (user == null || user == "")
        user = "anonymous";

      ftp = new Fluent.FtpClient(ConnectionInfo.host, user, ConnectionInfo.Password ?? "", ConnectionInfo.port == 0 ? 21 : ConnectionInfo.port);
      if (ConnectionInfo.secure)
        ftp.Config.EncryptionMode = Fluent.FtpEncryptionMode.Explicit;
    }

    /// <summary>
    /// None leaves the choice to the server (UTF-8 when it offers it, else ASCII); any other value
    /// is used for names and listings whatever the server says.
    /// </summary>
    public ForcedEncoding ForcedEncoding {
      get { return forced_encoding; }
      set {
        forced_encoding = value;
        switch (value) {
          case ForcedEncoding.Utf8: ftp.Encoding = new UTF8Encoding(false); break;
          case ForcedEncoding.Ascii: ftp.Encoding = Encoding.ASCII; break;
          case ForcedEncoding.Latin1: ftp.Encoding = Encoding.GetEncoding("iso-8859-1"); break;
        }
      }
    }

    private static string ServerPath(string Path) { return Path.Replace('\\', '/'); }

    public bool Connect() {
      try {
        if (!ftp.IsConnected)
          ftp.Connect();
        return ftp.IsAuthenticated;
      }
      catch (Exception) {
        return false;
      }
    }

    /// <summary>
    /// The raw lines of the server's listing of Path, for the caller to parse: LIST with ForceList
    /// or when the server lacks MLST/MLSD, else MLSD. Every line carries size and time already, so
    /// Modified and Size ask for nothing more.
    /// </summary>
    public List<string> GetListing(string Path, FtpListOption Options) {
      string command = "LIST";
      if ((Options & FtpListOption.ForceList) == 0 && ftp.HasFeature(Fluent.FtpCapability.MLST))
        command = "MLSD";

      Path = ServerPath(Path);
      if (Path != "")
        command += " " + Path;

      return ftp.ExecuteDownloadText(command);
    }

    public bool DeleteFile(string PathFilename) {
      try {
        ftp.DeleteFile(ServerPath(PathFilename));
        return true;
      }
      catch (Exception) {
        return false;
      }
    }
    /// <summary>
    /// Removes an empty directory (RMD); a directory with content stays and gives false.
    /// </summary>
    public bool DeleteDirectory(string Pathname) {
      try { return ftp.Execute("RMD " + ServerPath(Pathname)).Success; }
      catch (Exception) { return false; }
    }
    /// <summary>
    /// False when the directory exists already or cannot be made (its parent missing).
    /// </summary>
    public bool CreateDirectory(string Pathname) {
      try { return ftp.CreateDirectory(ServerPath(Pathname), false); }
      catch (Exception) { return false; }
    }
    public bool DirectoryExists(string Pathname) {
      try { return ftp.DirectoryExists(ServerPath(Pathname)); }
      catch (Exception) { return false; }
    }

    /// <summary>
    /// The time as the server gives it (MDTM: UTC), DateTime.MinValue when it gives none.
    /// </summary>
    public DateTime GetModifiedTime(string PathFilename) { return ftp.GetModifiedTime(ServerPath(PathFilename)); }

    /// <summary>
    /// Binary transfer; the read stream's Length is the file size. Closing the stream ends the
    /// transfer; the next call can only start after that.
    /// </summary>
    public Stream OpenRead(string PathFilename) { return ftp.OpenRead(ServerPath(PathFilename), Fluent.FtpDataType.Binary, 0, true); }
    public Stream OpenWrite(string PathFilename) { return ftp.OpenWrite(ServerPath(PathFilename), Fluent.FtpDataType.Binary, true); }
  }
}
