using System;

namespace lannevik.IO.Ftp.Sys {
  /// <summary>
  /// How Client.GetListing lists: ForceList always uses LIST, even where the server offers MLSD.
  /// </summary>
  [Flags]
  public enum FtpListOption {
    None = 0,
    ForceList = 1,
    Modified = 2,
    Size = 4
  }
}
