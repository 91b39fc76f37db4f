namespace lannevik.IO.Ftp.Sys {
  /// <summary>
  /// The text encoding an FTP connection uses for file names and listings (see Client.ForcedEncoding).
  /// </summary>
  public enum ForcedEncoding {
    None = 0,
    Utf8,
    Ascii,
    Latin1
  }
}
