/*
 * Reads raw bytes, integers and text lines from a file, FTP, WebDAV, in-memory or MongoDB source
 * through one stream. Each constructor records the source kind and its target. OpenReader then
 * opens the matching stream, sets length and is_open, and picks the text encoding from
 * UsedEncoding. The read methods call OpenReader themselves while the reader is not open. WebDAV
 * reads restart a 30-second watch whose expiry closes the stream.
 */
using System;
using System.IO;
using lannevik.Threads;
using lannevik.Transform;
using lannevik.Universal;
using lannevik.IO.Ftp;
using lannevik.Database;
using lannevik.Web;

namespace lannevik.IO.Block
{
  public class BlockReader : BlockDevice
  {
    private Stream stream;
    private byte[] buffer;
    /// <summary>
    /// Created only by the WebDAV constructor; Close and Read touch it only when web_dav is set.
    /// </summary>
    private TimeoutWatch timeout_watch;
    public BlockReader(string Filename) {
      base.path_filename = Filename;
      base.DeviceType = StreamTypes.File;
      // Only this constructor preallocates the buffer; ReadLine allocates the same 1MB size itself
      // when it is null.
      buffer = new byte[1048576];
    }
    public BlockReader(string Filename, FtpClient Ftp) {
      base.path_filename = Filename;
      base.DeviceType = StreamTypes.Ftp;
      base.ftp = Ftp;
    }
    /// <summary>
    /// The stream is supplied already open, so OpenReader only reports success for this source.
    /// </summary>
    public BlockReader(Stream Stream) {
      stream = Stream;
      DeviceType = StreamTypes.MemoryStream;
    }
    public BlockReader(string Filename, WebDav WebDav) {
      path_filename = Filename;
      DeviceType = StreamTypes.WebDav;
      web_dav = WebDav;
      timeout_watch = new TimeoutWatch();
      timeout_watch.TimeoutSeconds = 30;
      timeout_watch.TimeoutEventHandler += TimeoutHandler;
    }
    public BlockReader(string UsedName, Mongo2x Database) {
      path_filename = UsedName;
      database = Database;
      DeviceType = StreamTypes.MongoDB;
      length = 0;
    }
    public void Close() {
      if (is_open) {
        // WebDAV close failures are swallowed so is_open still clears; for other sources a
        // throwing Close propagates and leaves is_open set.
        if (web_dav!=null) {
          try {
            timeout_watch.Stop();
            web_dav.CloseDownloadStream();
            stream.Close();
          } catch (Exception) {
          }
          is_open = false;
        }
        else {
          stream.Close();
          is_open = false;
        }
      }
    }
    public Stream Stream {
      get { return stream; }
    }

    public bool OpenReader() {
      bool r = false;
      try {
        switch (base.DeviceType) {
          case StreamTypes.File:
            // Any other FileSharing value leaves stream unassigned here, so the open fails.
            switch (FileSharing) {
              case FileShare.Read:
                stream = File.OpenRead(path_filename);
                break;
              case FileShare.ReadWrite:
                stream = File.OpenReadWrite(path_filename);
                break;
            }
            // A preset length is kept for files, while FTP and MongoDB always take the stream's
            // length.
            if (length==0) length = stream.Length;
            break;
          case StreamTypes.Ftp:
            stream = base.ftp.OpenRead(path_filename);
            if (stream != null)
              length = stream.Length;
            break;
          case StreamTypes.WebDav:
            Result<Stream> rs = web_dav.GetDownloadStream(path_filename);
            // WebDAV is the only source whose success also depends on a reported status.
            r = rs.Status;
            stream = rs.Value;
            break;
          case StreamTypes.MemoryStream:
            r = true;
            break;
          case StreamTypes.MongoDB:
            try {
              stream = database.OpenRead(path_filename);
              length = stream.Length;
            }
            catch (Exception) {
              stream = null;
              r = false;
            }
            break;
        }
        // stream=null if not opened properly
        r = stream != null && (r || base.DeviceType != StreamTypes.WebDav);
        is_open = r;

      }
      catch (Exception) {
        // An exception leaves r false and is_open as it was, yet the encoding below is still set.
        ;
      }
      used_encoding = TransformEncodingType.GetEncoding(UsedEncoding);
      return r;
    }
    private void TimeoutHandler() {
      try {
        stream.Close();
      }
      catch (Exception) {
      }
    }
    /// <summary>
    /// A null buffer is replaced by a new one of size read, which the caller gets back through ref;
    /// the return is the byte count actually read.
    /// </summary>
    public int Read(ref byte[] buffer, int read) {
      if (buffer == null) buffer = new byte[read];
      if (!is_open) OpenReader();
      if (web_dav != null)
        // web connections need to be reset before timeout
        timeout_watch.Restart();
      return stream.Read(buffer, 0, read);
    }
    public byte ReadByte() {
      if (!is_open) OpenReader();
      // At end of stream ReadByte returns -1, which the cast turns into 0xFF.
      return (byte)stream.ReadByte();
    }
    public Int16 ReadInt16() {
      if (!is_open) OpenReader();
      // remember, BitConverter.ToUInt16() processes little endian bytes only
      byte[] b = new byte[2];
      stream.Read(b, 0, 2);
      return BitConverter.ToInt16(b, 0);
    }
    public int ReadInt32() {
      if (!is_open) OpenReader();
      // remember, BitConverter.ToUInt16() processes little endian bytes only
      byte[] b = new byte[4];
      stream.Read(b, 0, 4);
      return BitConverter.ToInt32(b, 0);
    }
    public long ReadInt64() {
      if (!is_open) OpenReader();
      // remember, BitConverter.ToUInt16() processes little endian bytes only
      byte[] b = new byte[8];
      stream.Read(b, 0, 8);
      return BitConverter.ToInt64(b, 0);
    }

    public string ReadLine() {
      // read single line of characters into a 1MB buffer
      int position = 0;
      byte chr = 26;  // don't test!  use do-loop!
      const int one_megabyte = 1024 * 1024;

      if (buffer == null) buffer = new byte[one_megabyte];
      if (!is_open) OpenReader();
      do {
        // Each byte is stored, including the stop byte; the loop ends after CR, LF or 0x1A, at end
        // of stream, or when the 1MB buffer is full.
        if (stream.Position < stream.Length) {
          chr = (byte)stream.ReadByte();
          buffer[position] = chr;
          position++;
        }
      } while (!(stream.Position >= stream.Length 
                || position >= one_megabyte
                || chr == 0x0D || chr == 0x0A || chr == 0x1A));
      // test for line <LF>
      if (position == 0) return null;
      // test for DOS <CR><LF> or UNIX <LF> 
      if (chr == 0x0D || chr == 0x0A) {
        // Drops the stored CR or LF from the returned text; a 0x1A stop byte is kept in the text.
        position--;
        int next = stream.ReadByte();
        // Consumes the LF after a CR so "<CR><LF>" counts as one break; any other byte is stepped
        // back so the next line starts with it.
        if (next >= 0 && !(chr == 0x0D && next == 0x0A)) stream.Seek(-1, SeekOrigin.Current);
      }
      // Example: bytes "ab", CR, LF, "c" return "ab", consume the LF and leave the stream at "c".
      return used_encoding.GetString(buffer, 0, position);
    }
  }
}
