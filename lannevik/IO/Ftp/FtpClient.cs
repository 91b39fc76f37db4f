/*
 * Wraps a Sys.Client connection with directory listing, file and folder operations, and chunked
 * transfers that report progress. Listing parses each raw line by trying the ParserRegex patterns
 * in order. The last pattern that matched is cached, so later lines try it first, and the matches
 * become DirectoryItem entries sorted by name. UpdateDateTime measures the offset between server
 * file times and the local clock and stores it in time_diff. ListDirectoryItems adds time_diff to
 * every file time, so UpdateDateTime has to run first for that correction to apply.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using lannevik.Generics.Sort;
using lannevik.IO.Ftp.Sys;
using lannevik.Types;
using lannevik.Web;

namespace lannevik.IO.Ftp {
  using Text = lannevik.Types.Text;
  public class FtpClient {
    ConnectionInfo connection_info;

    bool connected;
    Sys.Client client;

    int
      time_tollerance,
      time_diff;

    Match regex_match;

    List<string> ParserRegex;
    string matching_regex;
    ForcedEncoding forced_encoding;

    byte[] buffer;

    /// <summary>
    /// An empty Port becomes 21. With Connect false, the client is created without connecting, and
    /// Connected stays false until Connect succeeds.
    /// </summary>
    public FtpClient(string Host, string Username, string Password, string Port, ForcedEncoding ForcedEncoding,
                     bool Secure, bool UseProxy, bool Connect = true) {
      if (Port.IsEmpty())
        Port = "21";

      connection_info = new ConnectionInfo(Username, Password, Host, Port, Secure, UseProxy);
      forced_encoding = ForcedEncoding;
      time_tollerance = 2;

      time_diff = 0;

      // GetMatchingRegex tries these patterns in this order, so an earlier pattern wins when
      // several fit a line. Each defines the name and dir groups, and most also define size and
      // timestamp, which ListDirectoryItems reads.
      ParserRegex = new List<string>();

      // Linux with Time
      ParserRegex.Add(@"(?<dir>[\-d]){1}(.){9}\s+([0-9]+)\s+([\w]+)\s+([\w]+)\s+(?<size>[0-9]+)" +
                      @"\s+(?<timestamp>([\w]+\s+\d{2}\s+\d{2}:\d{2}))" +
                      @"\s+(?<name>(.+))");

      // Linux with other Dates
      ParserRegex.Add(@"(?<dir>[\-d])(?<permission>([\-r][\-w][\-xs]){3})" +
                      @"(\s+)" +
                      @"(?<N>[\d]+)(\s+)" +
                      @"(?<FTP>[^\s]+)(\s+)" +
                      @"(?<WP>[^\s]+)(\s+)" +
                      @"(?<size>[\d\.]+)(\s+)" +
                      @"(?<timestamp>\w+\s+\d+\s+\d{2}:\d{2})(\s+)" +
                      @"(?<name>.+)");

      // Linux with Date and year
      ParserRegex.Add(@"(?<dir>[\-d])(?<permission>([\-r][\-w][\-xs]){3})" +
                      @"(\s+)" +
                      @"(?<N>[\d]+)(\s+)" +
                      @"(?<FTP>[^\s]+)(\s+)" +
                      @"(?<WP>[^\s]+)(\s+)" +
                      @"(?<size>[\d\.]+)(\s+)" +
                      @"(?<timestamp>\w+\s+\d+\s+\d{4})(\s+)" +
                      @"(?<name>.+)");

      // machine listing facts
      ParserRegex.Add(@"modify=(?<timestamp>[0-9]*);perm(.*?);((size=?)?(?<size>[0-9]*);)?type=(?<dir>.).*; (?<name>.*)");

      ParserRegex.Add(@"(?<dir>[\-d])(?<permission>([\-r][\-w][\-xs]){3})\s+\d+\s+\w+\s+\w+\s+(?<size>\d+)\s+(?<timestamp>\w+\s+\d+\s+\d{4})\s+(?<name>.+)");
      ParserRegex.Add(@"(?<dir>[\-d])(?<permission>([\-r][\-w][\-xs]){3})\s+\d+\s+\d+\s+(?<size>\d+)\s+(?<timestamp>\w+\s+\d+\s+\d{4})\s+(?<name>.+)");
      ParserRegex.Add(@"(?<dir>[\-d])(?<permission>([\-r][\-w][\-xs]){3})\s+\d+\s+\d+\s+(?<size>\d+)\s+(?<timestamp>\w+\s+\d+\s+\d{1,2}:\d{2})\s+(?<name>.+)");
      ParserRegex.Add(@"(?<dir>[\-d])(?<permission>([\-r][\-w][\-xs]){3})\s+\d+\s+\w+\s+\w+\s+(?<size>\d+)\s+(?<timestamp>\w+\s+\d+\s+\d{1,2}:\d{2})\s+(?<name>.+)");

      ParserRegex.Add(@"(?<dir>[\-d])(?<permission>([\-r][\-w][\-xs]){3})(\s+)(?<size>(\d+))(\s+)(?<ctbit>(\w+\s\w+))(\s+)(?<size2>(\d+))\s+(?<timestamp>\w+\s+\d+\s+\d{2}:\d{2})\s+(?<name>.+)");
      // Here dir matches a bracketed word such as <DIR>, or nothing for a file, in which case size
      // holds the file length.
      ParserRegex.Add(@"(?<timestamp>\d{2}\-\d{2}\-\d{2}\s+\d{2}:\d{2}[Aa|Pp][mM])\s+(?<dir>\<\w+\>){0,1}(?<size>\d+){0,1}\s+(?<name>.+)");
      ParserRegex.Add(@"modify=(?<date>[0-9]*).*type=(?<dir>[\-d]).*; (?<name>.*)");

      matching_regex = null;

      buffer = new byte[32 * 1024 * 1024];

      client = new Sys.Client(connection_info);
      client.ForcedEncoding = forced_encoding;
      if (Connect)
        connected = client.Connect();
    }

    public bool Connect() {
      connected = client.Connect();
      return connected;
    }
    public bool Connected { get { return connected; } }

    /// <summary>
    /// Returns the first successful match, or null. The cached pattern is tried first; if it fails,
    /// the cache is cleared and the whole list is scanned, that pattern included. Whichever pattern
    /// matches becomes the new cache.
    /// </summary>
    public Match GetMatchingRegex(string line) {
      Match match;
      Regex rex;

      if (matching_regex != null) {
        rex = new Regex(matching_regex);
        match = rex.Match(line);
        if (match.Success)
          return match;

        matching_regex = null;
      }

      foreach (string pattern in ParserRegex) {
        rex = new Regex(pattern);
        match = rex.Match(line);
        if (match.Success) {
          matching_regex = pattern;
          return match;
        }
      }

      return null;
    }

    /// <summary>
    /// Turns backslashes into slashes and drops one trailing slash, so "a\b/" becomes "a/b". The
    /// input must not be empty, since an empty string would be indexed at -1.
    /// </summary>
    private string PreparePathFilename(string PathFilename) {
      string rv = PathFilename.Replace('\\', '/');
      if (rv[rv.Length - 1] == '/')
        rv = rv.Lefttext(rv.Length - 1);

      return rv;
    }
    /// <summary>
    /// The comparison uses dynamic binding, so it works for any element whose Name value has a
    /// CompareTo.
    /// </summary>
    private int ComparerNameAscending(dynamic Left, dynamic Right) { return Left.Name.CompareTo(Right.Name); }

    public List<DirectoryItem> ListDirectoryItems(string PathName) {
      DirectoryItem item;

      List<DirectoryItem> rv = new List<DirectoryItem>();
      string year, path_filename;
      int i;

      TimeStamp tm_lte = TimeStamp.Now;
      // Upper limit for listing times, now plus the tolerance, used to correct dates that carry
      // no year.
      tm_lte.Add(0, 0, 0, 0, 0, time_tollerance);
      // Holds the current year padded with spaces, for insertion into timestamps that carry only a
      // time of day.
      year = " " + Date.Now.Year.ToString() + " ";

      path_filename = PreparePathFilename(PathName);

      foreach (string line in client.GetListing(path_filename, FtpListOption.ForceList | FtpListOption.Modified | FtpListOption.Size)) {
        regex_match = GetMatchingRegex(line);

        if (regex_match == null)
          continue;

        // path_filename is reused in turn for the entry name, the dir group and the timestamp.
        path_filename = regex_match.Groups["name"].Value;

        if (path_filename == "." || path_filename == "..")
          continue;

        item = new DirectoryItem();
        item.Name = (Text)path_filename;
        // Path keeps PathName exactly as the caller gave it, not the normalised form used to fetch
        // the listing.
        item.Path = (Text)PathName;

        path_filename = regex_match.Groups["dir"].Value;
        // Directory is the default type; only files get a size and a time.
        item.ItemType = DirectoryItemTypes.Directory;

        // Anything other than "d" or "<DIR>" counts as a file, including symbolic links.
        if (path_filename != "d" && !string.Equals(path_filename, "<DIR>", StringComparison.OrdinalIgnoreCase)) {
          item.ItemType = DirectoryItemTypes.File;
          long.TryParse(regex_match.Groups["size"].Value, out item.Size);
          path_filename = regex_match.Groups["timestamp"].Value;
          // In a timestamp of three letters, two digits and then hh:mm, the colon is at index 9,
          // so the hour starts at i - 2 = 7 and the year goes in front of it. No colon (i = -1)
          // means the year is already present and the text is parsed as it is. A colon past index
          // 10 goes to the direct parse with no year correction.
          i = path_filename.IndexOf(":");

          if (i <= 10) {
            if (i >= 0)
              path_filename = path_filename.Lefttext(i - 2) + year + path_filename.Subtext(i - 2);

            try { item.Time = new TimeStamp(DateTime.Parse(path_filename)); }
            catch (Exception) { item.Time = new TimeStamp(path_filename); }

            // A yearless entry that lands later than now plus the tolerance must come from an
            // earlier year, so Sub steps it back until it is no later than tm_lte.
            while (item.Time.CompareTo(tm_lte) > 0)
              item.Time.Sub(1, 0, 0, 0, 0, 0);
          }
          else
            item.Time = new TimeStamp(DateTime.Parse(path_filename));

          // shift by the server time difference
          item.Time.Seconds += time_diff;
        }

        rv.Add(item);
      }

      QuickSort.SortTyped<DirectoryItem>(rv, ComparerNameAscending, false);

      return rv;
    }

    public bool DeleteFile(string PathFilename) { return client.DeleteFile(PathFilename); }
    public bool DeleteDir(string Pathname) { return client.DeleteDirectory(Pathname); }
    public bool CreateDir(string Pathname) { return client.CreateDirectory(Pathname); }

    /// <summary>
    /// Creates each level in turn from the root: "a/b/c" tries "\a", then "\a\b", then "\a\b\c".
    /// Only the last CreateDirectory result is returned, so a parent that already exists does not
    /// make the call fail, and an empty path returns false.
    /// </summary>
    public bool CreateFullPath(string Pathname) {
      string[] dirs = Pathname.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
      bool rv = false;
      string dir = "";

      for (int i = 0; i < dirs.Length; i++) {
        dir = dir + "\\" + dirs[i];
        rv = client.CreateDirectory(dir);
      }

      return rv;
    }

    /// <summary>
    /// Any exception while opening, whatever its cause, counts as the file not existing.
    /// </summary>
    public bool FileExists(string PathFilename) {
      bool rv = true;

      try { this.OpenRead(PathFilename).Close(); }
      catch (Exception) { rv = false; }

      return rv;
    }

    public bool PathExists(string Pathname) { return client.DirectoryExists(Pathname); }

    public DateTime GetDateTime(string PathFilename) { return client.GetModifiedTime(PathFilename); }
    /// <summary>
    /// Creates an empty file on the server, reads its modified time, and takes the difference in
    /// seconds from the local time read just before. It then subtracts now_utc.Seconds -
    /// now_utc.ToUTC().Seconds: a server 3600 s behind, with that difference also 3600, gives 0.
    /// time_diff is reset first, so any failure leaves it at 0, and the file is deleted both before
    /// and after.
    /// </summary>
    public void UpdateDateTime() {
      DateTime now;
      string temp = "datetimediff.tmp";

      time_diff = 0;
      DeleteFile(temp);

      now = DateTime.Now;
      TimeStamp now_utc = TimeStamp.Now;

      try {
        client.OpenWrite(temp).Close();
        time_diff = Convert.ToInt32(now.Subtract(client.GetModifiedTime(temp)).TotalSeconds);
        time_diff -= (int)(now_utc.Seconds - now_utc.ToUTC().Seconds);
      }
      catch (Exception) { }
      finally { DeleteFile(temp); }
    }

    public Stream OpenRead(string PathFilename) { return client.OpenRead(PathFilename); }
    /// <summary>
    /// Writes normalise the path through PreparePathFilename, while OpenRead passes it unchanged.
    /// </summary>
    public Stream OpenWrite(string PathFilename) {
      return client.OpenWrite(PreparePathFilename(PathFilename));
    }

    /// <summary>
    /// Copies in 8 KB chunks and reports bytes so far and the total when the length is known and a
    /// callback is given. Any exception closes whichever streams were opened and returns false
    /// instead of throwing.
    /// </summary>
    public bool Download(string Source, string PathFilename, Action<int, int> ProgressCallback) {
      int readed;
      int received;
      byte[] buffer;
      Stream source = null;
      Stream target = null;

      received = 0;

      try {
        buffer = new byte[8192];
        source = this.OpenRead(Source);
        target = File.OpenWriteOnly(PathFilename, false, false);

        while ((readed = source.Read(buffer, 0, 8192)) > 0) {
          target.Write(buffer, 0, readed);
          received += readed;

          if (source.Length > 0 && ProgressCallback != null)
            ProgressCallback(received, (int)source.Length);
        }

        target.Close();
        source.Close();
      }
      catch (Exception) {
        if (target != null)
          target.Close();

        if (source != null)
          source.Close();

        return false;
      }

      return true;
    }
    /// <summary>
    /// Runs the same loop as Download in the other direction. The target path goes through
    /// OpenWrite, so it is normalised.
    /// </summary>
    public bool Upload(string SourcePathFilename, string TargetPathFilename, Action<int, int> ProgressCallback) {
      int readed;
      int sended;
      byte[] buffer;
      Stream source = null;
      Stream target = null;

      sended = 0;

      try {
        buffer = new byte[8192];
        source = File.OpenRead(SourcePathFilename);
        target = this.OpenWrite(TargetPathFilename);

        while ((readed = source.Read(buffer, 0, 8192)) > 0) {
          target.Write(buffer, 0, readed);
          sended += readed;

          if (source.Length > 0 && ProgressCallback != null)
            ProgressCallback(sended, (int)source.Length);
        }

        target.Close();
        source.Close();
      }
      catch (Exception) {
        if (target != null)
          target.Close();

        if (source != null)
          source.Close();

        return false;
      }

      return true;
    }
  }
}
