using System;

namespace lannevik.IO
{
  /// <summary>file size const (local or lan)
  // C# constant fields are implicitly static 
  // constant: compile type constant values
  // "static readonly"(read/write only in "Static constructor"): not support in C++ and other language so not recommend~0
  /// </summary>
  public class Const
  {
    /// <summary>
    /// ushort.MaxValue is promoted to int before the addition, so 65535 + 1 gives 65536 instead of
    /// wrapping to 0. Public consts are copied into calling assemblies at compile time, so changing
    /// this value means rebuilding those callers too.
    /// </summary>
    public const Int32 STR_MAX_LENGTH = ushort.MaxValue + 1; // 65536 byte for C/C++ string 
    /// <summary>
    /// 1024 * 1024 = 1048576 bytes, which is 16 times STR_MAX_LENGTH.
    /// </summary>
    public const Int32 STR_BUFFER_SIZE = 1024 * 1024;        // 1MB for C/C++ string buffer

    // buffer size for IO stream file copy into T[]
    /// <summary>local file buffer array tiny, larger sizes reduce latency esp. on SMB files.</summary>
    public const Int32 BUFFERD_SIZE_BORDERLINE = 1024 * 10480;  // localBufferSizeBorderline 10.2MB
    /// <summary>copy size (bytes) fo local file</summary>
    public const Int32 LOCAL_COPY_BUFFER_SIZE = 1024 * 1024;   // localCopyBufferSize
    /// <summary>4k buffer size for WebDAV streams</summary>
    public const Int32 WEBDAV_BUFFER_SIZE = 4096;            // webdavBufferSize
    /// <summary>8k is a commonly used buffer size with streams that will be copied to the network</summary>
    public const Int32 NET_COPY_BUFFER_SIZE = 8192;          // networkCopyBufferSize
    /// <summary>32MB, buffer size of IO Stream of "FILE.COPY(..)"</summary>
    public const Int32 STREAM_BUFFER_SIZE = 1024 * 1024 * 32;// 33554432        

    /// <summary>UTF-8 BOM, head of ".UTF8"</summary>
    public static byte[] UTF8_BOM = { 0xEF, 0xBB, 0xBF };
    /// <summary>Unicode Little Endian BOM</summary>
    public static byte[] UTF16LE_BOM = { 0xFF, 0xFE };
    /// <summary>Unicode Big Endian BOM</summary>
    public static byte[] UTF16BE_BOM = { 0XFE, 0XFF };

    /// <summary>layout version of the persisted program data (Framework.PersistenceData)</summary>
    public const Int32 PersistenceVersion = 1;

    /// <summary>salt bytes (placeholder)</summary>
    public static byte[] RfcArr = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
  }
}
