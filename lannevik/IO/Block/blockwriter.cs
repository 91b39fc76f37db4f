/*
 * Writes bytes, integers and encoded text to a memory, file, FTP, WebDAV or MongoDB destination
 * through one stream. Constructors record the destination and defaults: create-new mode, and a BOM
 * for all but MongoDB. OpenWriter opens the matching stream, resets length and sets the encoding
 * from UsedEncoding. Write overloads open the stream themselves while it is not open, but only
 * single-byte and byte-array writes add to length. Flush and Close act only while open, and Close
 * ends a WebDAV upload through the WebDAV client.
 */
using System;
using System.IO;
using System.Collections.Generic;
using lannevik.Types;
using lannevik.Transform;
using lannevik.Threads;
using lannevik.Universal;
using lannevik.Web;
using lannevik.IO.Ftp;
using lannevik.Database;

namespace lannevik.IO.Block
{
  using Text = lannevik.Types.Text;
  public class BlockWriter : BlockDevice
  {
    private Stream stream;
    /// <summary>
    /// Passed to File.OpenWrite, so it takes effect only for file destinations.
    /// </summary>
    private bool write_through;

    public BlockWriter() {
      DeviceType = StreamTypes.MemoryStream;
      length = 0;
      write_through = true;
      OpenMode = OpenModes.CreateNew;
      WriteBOM = true;
    }
 
    public BlockWriter(string PathFilename, long RatedSize) {
      path_filename = PathFilename;
      DeviceType = StreamTypes.File;
      length = 0;
      // Write-through is chosen only for rated sizes of at least 1024 * 10480 = 10,731,520 bytes.
      write_through = RatedSize >= 1024 * 10480;
      OpenMode = OpenModes.CreateNew;
      WriteBOM = true;
    }
    public BlockWriter(string PathFilename, FtpClient Ftp, long RatedSize) {
      path_filename = PathFilename;
      DeviceType = StreamTypes.Ftp;
      length = 0;
      write_through = RatedSize >= 1024 * 10480;
      OpenMode = OpenModes.CreateNew;
      ftp = Ftp;
      WriteBOM = true;

    }
    public BlockWriter(string PathFilename, WebDav WebDav, long Length) {
      path_filename = PathFilename;
      DeviceType = StreamTypes.WebDav;
      length = 0;
      // ContentLength is the declared upload size handed to GetUploadStream, while length starts
      // at zero and counts bytes written.
      ContentLength = Length;
      write_through = true;
      OpenMode = OpenModes.CreateNew;
      web_dav = WebDav;
      WriteBOM = true;
    }
    public BlockWriter(string UsedName, Mongo2x Database) {
      path_filename = UsedName;
      database = Database;
      DeviceType = StreamTypes.MongoDB;
      length = 0;
      OpenMode = OpenModes.CreateNew;
      WriteBOM = false;  
    }
    public bool Close() {
      if (is_open) {
        // is_open clears before closing, so a failed close still leaves the writer closed and a
        // second Close returns true.
        is_open = false;

        if (web_dav != null) {
          // The result of CloseUploadStream is returned and the stream field is not closed on this
          // path.
          return web_dav.CloseUploadStream();
        }
        else {
          try {
            stream.Close();
          }
          catch (Exception) {
            return false;
          }
        }
      }
      return true;
    }
    public bool Flush() {
      if (is_open) {
        try {
          stream.Flush();
        }
        catch (Exception) {
          return false;
        }
      }
      return true;
    }
    public bool OpenWriter() {
      bool r = false;
      length = 0;

      switch (DeviceType) {
        case StreamTypes.MemoryStream:
          stream = new MemoryStream();
          r = true;
          break;

        case StreamTypes.File:
          // A failed create-new open is caught and reported as false, but the append branch below
          // is not wrapped, so its failures reach the caller.
          if (OpenMode == OpenModes.CreateNew) {
            try {
              stream = File.OpenWrite(path_filename, write_through);
              // Truncates any existing file so a new write never leaves old trailing bytes.
              stream.SetLength(0);
              r = true;
            }
            catch (Exception) {
              r = false;
            }
          }
          // Append mode positions the stream at the end of the existing file before writing.
          if (OpenMode == OpenModes.Append) {
            stream = File.OpenWrite(path_filename, write_through);
            stream.Seek(0, SeekOrigin.End);
            r = true;
          }
          break;
        case StreamTypes.Ftp:
          try {
            stream = ftp.OpenWrite(path_filename);
            r = true;
          }
          catch (Exception) {
            stream = null;
            r = false;
          }
          break;
        case StreamTypes.WebDav:
          stream = web_dav.GetUploadStream(path_filename, ContentLength);
          r = stream!=null;  
          break;
        case StreamTypes.MongoDB:
          try {
            stream = database.OpenWrite(path_filename);
            r = true;
          }
          catch (Exception) {
            stream = null;
            r = false;
          }
          break;
      }
      // stream=null if not opened properly
      if (stream == null) r = false;
      // used_encoding is set only when the open succeeds, and the text writes depend on it.
      if (r) used_encoding = TransformEncodingType.GetEncoding(UsedEncoding);
      is_open = r;
      return r;
    }
    /// <summary>
    /// Writes nothing for encodings other than the three Unicode ones; it neither opens the stream
    /// nor adds to length, so call it after OpenWriter.
    /// </summary>
    public void WriteUtfByteOrder() {
      if (!WriteBOM) return;
      byte[] buffer = null;
      // UTF-8 with BOM - <EF><BB><BF> 
      if (UsedEncoding == EncodingTypes.unicode_ansi) {
        buffer = new byte[] { 0xEF, 0xBB, 0xBF };
      }
      // UTF-16LE with BOM - <FF><FE> 
      if (UsedEncoding == EncodingTypes.unicode_16_le) {
        buffer = new byte[] { 0xff, 0xfe };
      }
      // UTF-16BE with BOM - <FE><FF> 
      if (UsedEncoding == EncodingTypes.unicode_16_be) {
        buffer = new byte[] { 0xfe, 0xff };
      }
      if (buffer != null) stream.Write(buffer, 0, buffer.Length);
    }
    public void Write(byte buffer) {
      if (!is_open) OpenWriter();
      stream.WriteByte(buffer);
      length++;
    }
    public void Write(byte[] buffer, int write) {
      if (!is_open) OpenWriter();
      stream.Write(buffer, 0, write);
      length += write;
    }
    public void Write(byte[] buffer, int Offset, int Length) {
      if (!is_open) OpenWriter();
      stream.Write(buffer, Offset, Length);
      length += Length;
    }

    /// <summary>
    /// Writes the first write bytes of the 8-byte BitConverter form, so write must be 0 to 8, and
    /// length is not updated.
    /// </summary>
    public void Write(long buffer, int write) {
      if (!is_open) OpenWriter();
      byte[] b = BitConverter.GetBytes(buffer);
      stream.Write(b, 0, write);
    }

    /// <summary>
    /// Encodes with used_encoding from OpenWriter; text writes do not add to length.
    /// </summary>
    public void Write(string str) {
      if (!is_open) OpenWriter();
      byte[] b = used_encoding.GetBytes(str);
      stream.Write(b, 0, b.Length);
    }
    /// <summary>
    /// Strings are written in list order with no separator added.
    /// </summary>
    public void Write(List<String> str_list) {
      foreach (string str in str_list) {
        Write(str);
      }
    }
    public void Write(Text Text) {
      if (!is_open) OpenWriter();
      // Only the Length characters of Text.Value starting at Offset are encoded.
      byte[] b = used_encoding.GetBytes(Text.Value, Text.Offset, Text.Length);
      stream.Write(b, 0, b.Length);
    }
    public Stream Stream {
      get { return stream; }
    }
    /// <summary>
    /// Read only for file destinations: CreateNew truncates the file and Append seeks to its end.
    /// </summary>
    public OpenModes OpenMode;
    public bool WriteBOM;
    public long ContentLength;
  }
}
