/*
 * Packs many numbered byte streams into one backing stream that is cut into fixed-size blocks. The
 * layout is a text label at offset 0 and a marshalled container record at 128, then a chained
 * stream-info table, then a chained management table that lists every data block's owner and
 * offset, and then the data blocks. In memory, the container keeps a map of stream records and a
 * map from each stream id to its ordered list of data blocks, and its public members lock the
 * backing stream. A caller first creates or opens a container, then creates, opens, reads or
 * writes (through MultiStreamsStream), closes and deletes streams; blocks released by deletes or
 * shrinks go to a freed list under a reserved id and are reused before the backing stream grows.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO;

namespace lannevik.IO {

  public class MetronStreamsContainer : IDisposable {
    /// <summary>
    /// Sizes below 1024 are raised to 1024 and then rounded up to a multiple of 1024, so 5000
    /// becomes 5120. The stream-info block starts at the block size, capped at 4096 and at least
    /// 1024. With the default 8192, the stream-info block sits at 4096, the management block at
    /// 12288 and the first data block at 20480.
    /// </summary>
    public void CreateNewContainer(int MetronBlockSize = 8*1024) {
      if (is_disposing) throw new Exception("Container is disposed!");

      if (MetronBlockSize < 1024) MetronBlockSize = 1024;
      MetronBlockSize = ((MetronBlockSize + 1023) / 1024) * 1024;

      long manage1 = MetronBlockSize;
      if (manage1 > 4096) manage1 = 4096;
      if (manage1 < 1024) manage1 = 1024;
      long manage2 = manage1 + MetronBlockSize, data = manage2 + MetronBlockSize;

      container_info = new ContainerInfo() {
        Version = 2,
        MetronBlockSize = ((MetronBlockSize + 1023) / 1024) * 1024,
        FirstStreamInfoBlockOffset = manage1,
        FirstManagementBlockOffset = manage2,
        FirstDataBlockOffset = data
      };

      // With a path, a new file becomes the backing stream; otherwise the stream given to the
      // constructor is used as it is.
      if (container_pathfilename != null) management_stream=File.CreateNewReadWrite(container_pathfilename);

      stream_infos = new Dictionary<short, StreamInfo> ();
      datablocks = new Dictionary<short, List<DataBlockInfoStruct>> ();

      // The container record must exist before this call, because the label embeds its Version.
      StoreFileLabel();
      StoreContainerInfo();
      // The freed-block list is registered as an ordinary stream record, so its blocks are
      // persisted in the same tables as real streams.
      CreateNewFile(FREED_BLOCKS_ID);

      StoreStreamInfos();
      StoreManagementBlocks();

      // Cutting the length to the first data offset matters because CreateNewDataBlock places each
      // new block at the current end of the backing stream.
      management_stream.SetLength(container_info.FirstDataBlockOffset);
    }
    
    /// <summary>
    /// Writes the marshalled 30-byte record at offset 128, directly after the area reserved for the
    /// label.
    /// </summary>
    void StoreContainerInfo () {
      byte[] ba;
      ba=StructToByteArray(container_info.Struct);
      management_stream.Seek(FileInfoTextPlaceholder, SeekOrigin.Begin);
      management_stream.Write(ba, 0, ba.Length);
    }

    /// <summary>
    /// Stores the label as the low byte of each character, followed by 0x1a and one zero byte from
    /// the array's extra slot; it must stay under 128 bytes so it does not reach the container
    /// record.
    /// </summary>
    void StoreFileLabel () {
      int i;
      string fl;
      byte[] a;
      
      fl="MSC - MetronStreamsContainer V"+container_info.Version.ToString();
      a = new byte[fl.Length + 2];
      for (i = 0; i < fl.Length; i++) a[i] = (byte)fl[i];
      a[fl.Length] = 0x1a;
      this.management_stream.Seek(0,SeekOrigin.Begin);
      this.management_stream.Write(a, 0, a.Length);
    }

    /// <summary>
    /// Appends a block at the end of the backing stream: its offset is the old length, and the
    /// length grows by one block size. Because it is added last to the stream's list, its block
    /// index equals the list's previous count.
    /// </summary>
    void CreateNewDataBlock (StreamInfo StreamInfo) {
      List<DataBlockInfoStruct> dba = this.datablocks[StreamInfo.StreamId];
      DataBlockInfoStruct dbi;
      long pos;

      dbi = new DataBlockInfoStruct() {
        StreamId = StreamInfo.StreamId,
        Offset = management_stream.Length
      };
      dba.Add(dbi);
      pos = management_stream.Length + container_info.MetronBlockSize;
      management_stream.SetLength(pos);
    }

    /// <summary>
    /// Copies the struct's marshalled layout through unmanaged memory. With Pack=1 there is no
    /// padding, so DataBlockInfoStruct gives 10 bytes and a long gives 8.
    /// </summary>
    internal static byte[] StructToByteArray<T>(T Data) where T : struct {
      int size = Marshal.SizeOf(typeof(T));
      byte[] ba = new byte[size];
      IntPtr ptr = Marshal.AllocHGlobal(size);
      Marshal.StructureToPtr(Data, ptr, true);
      Marshal.Copy(ptr, ba, 0, size);
      Marshal.FreeHGlobal(ptr);

      return ba;
    }

    /// <summary>
    /// Reverses StructToByteArray; BA must hold at least Marshal.SizeOf(T) bytes, and any extra
    /// bytes are ignored.
    /// </summary>
    protected T StructFromByteArray<T>(byte[] BA) where T : struct {
      int size;

      Type type = typeof(T);

      size = Marshal.SizeOf(type);
      IntPtr pnt = Marshal.AllocHGlobal(size);
      Marshal.Copy(BA, 0, pnt, size);
      T result = (T)Marshal.PtrToStructure(pnt, type);
      Marshal.FreeHGlobal(pnt);
      return result;
    }

    public bool Exists (short StreamID) {
      lock(management_stream) {
        return stream_infos.ContainsKey(StreamID);
      }
    }
    
    /// <summary>
    /// Returns false for an id that is already present; otherwise it adds an empty stream with no
    /// blocks and writes both tables at once.
    /// </summary>
    public bool CreateNewFile (short StreamID) {
      lock (management_stream) {
        return createnewfile(StreamID);
      }
    }
    
    bool createnewfile (short StreamID) {
      if (stream_infos.ContainsKey(StreamID)) return false;

      StreamInfo si = new StreamInfo(this.container_info.MetronBlockSize) {
        StreamId = StreamID,
        CurrentStreamSize = 0
      };
      stream_infos.Add(StreamID, si);
      datablocks.Add(StreamID, new List<DataBlockInfoStruct>());

      StoreStreamInfos();
      StoreManagementBlocks();

      return true;
    }
    
    public MultiStreamsStream OpenFile (short StreamID) {
      lock (management_stream) {
        return openfile(StreamID);
      }
    }

    /// <summary>
    /// Returns null for an unknown id or one that already has an open handle, so each id has at
    /// most one open MultiStreamsStream.
    /// </summary>
    MultiStreamsStream openfile (short StreamID) {
      if (!stream_infos.ContainsKey(StreamID)) return null;
      if (stream_infos[StreamID].Stream != null) return null;

      MultiStreamsStream mss = new MultiStreamsStream(this, stream_infos[StreamID]);
      stream_infos[StreamID].Stream = mss;
      // Capacity is not persisted, so it is rebuilt from the block count: 3 blocks of 8192 give
      // 24576.
      stream_infos[StreamID].AvailableSize = datablocks[StreamID].Count * container_info.MetronBlockSize;

      return mss;
    }

    /// <summary>
    /// Called from MultiStreamsStream.Close after that stream has written its cache; clearing the
    /// handle lets the id be opened again.
    /// </summary>
    internal void CloseFile (short StreamID) {
      lock (management_stream) {
        if (!stream_infos.ContainsKey(StreamID)) return;

        stream_infos[StreamID].Stream = null;
        FlushContainerData();
      }
    }

    /// <summary>
    /// Refuses while the stream is open. Every block moves, in order, to the end of the freed list
    /// and is relabelled; the block contents are left as they are.
    /// </summary>
    public void DeleteFile (short StreamID) {
      lock (management_stream) {
        if (!stream_infos.ContainsKey(StreamID)) return;
        if (stream_infos[StreamID].Stream != null) throw new Exception("Stream is still opened!");

        List<DataBlockInfoStruct> dba = datablocks[StreamID];
        List<DataBlockInfoStruct> freed = datablocks[FREED_BLOCKS_ID];
        while (dba.Count != 0) {
          DataBlockInfoStruct dbi = dba[0];
          dba.RemoveAt(0);
          dbi.StreamId = FREED_BLOCKS_ID;
          freed.Add(dbi);
        }

        stream_infos.Remove(StreamID);
        datablocks.Remove(StreamID);
        FlushContainerData();
      }
    }

    /// <summary>
    /// Loops while NewSize &gt;= AvailableSize, so capacity ends strictly above NewSize. With 8192
    /// blocks, capacity 0 and NewSize 8192, it reserves two blocks (16384). Freed blocks are taken
    /// from the front of the freed list before new ones are appended. Nothing is written to the
    /// tables here.
    /// </summary>
    internal void ExpandAvailableSize (StreamInfo StreamInfo, long NewSize) {
      List<DataBlockInfoStruct> dba = datablocks[StreamInfo.StreamId];
      List<DataBlockInfoStruct> freed = datablocks[FREED_BLOCKS_ID];

      while (NewSize >= StreamInfo.AvailableSize) {
        StreamInfo.AvailableSize += container_info.MetronBlockSize;
        if (freed.Count != 0) {
          DataBlockInfoStruct dbi = freed[0];
          freed.RemoveAt(0);
          dbi.StreamId = StreamInfo.StreamId;
          dba.Add(dbi);
        } else {
          CreateNewDataBlock(StreamInfo);
        }
      }
    }

    internal void ShrinkAvailableSize (StreamInfo StreamInfo, long NewSize) {
      // Rounds up to whole blocks: with 8192-byte blocks, a NewSize of 10000 keeps 2 blocks and a
      // NewSize of 0 keeps none.
      int blockcount = (int)((NewSize + container_info.MetronBlockSize - 1) / container_info.MetronBlockSize);
      List<DataBlockInfoStruct> dba = datablocks[StreamInfo.StreamId];
      List<DataBlockInfoStruct> freed = datablocks[FREED_BLOCKS_ID];

      // Blocks are removed from the end so the remaining indices keep pointing at the same data.
      while (dba.Count > blockcount) {
        StreamInfo.AvailableSize -= container_info.MetronBlockSize;
        DataBlockInfoStruct dbi = dba[dba.Count - 1];
        dba.RemoveAt(dba.Count - 1);
        dbi.StreamId = FREED_BLOCKS_ID;
        freed.Add(dbi);
      }

      // Only the stream-info chain is written here; the changed block lists reach disk with the
      // next FlushContainerData or Dispose.
      StoreStreamInfos();
    }

    /// <summary>
    /// Writes exactly one block size from BA, so BA must be at least that long. It takes no lock
    /// itself; its callers hold the lock on the backing stream.
    /// </summary>
    internal void WriteBlock (StreamInfo StreamInfo, ushort BlockIndex, byte[] BA) {
      long pos = datablocks[StreamInfo.StreamId][BlockIndex].Offset;
      management_stream.Seek(pos, SeekOrigin.Begin);
      management_stream.Write(BA, 0, container_info.MetronBlockSize);
    }

    /// <summary>
    /// Returns a newly allocated block-sized array filled from the block's stored offset.
    /// </summary>
    internal byte[] ReadBlock (StreamInfo StreamInfo, ushort BlockIndex) {
      byte[] bA;
      long pos = datablocks[StreamInfo.StreamId][BlockIndex].Offset;
      management_stream.Seek(pos, SeekOrigin.Begin);
      bA = new byte[container_info.MetronBlockSize];
      management_stream.Read(bA, 0, container_info.MetronBlockSize);
      return bA;
    }

    internal void FlushContainerData () {
      StoreStreamInfos();
      StoreManagementBlocks();
      management_stream.Flush();
    }

    /// <summary>
    /// Collects every block entry from all lists, including the freed list, into one flat list,
    /// then walks the chain that starts at FirstManagementBlockOffset. Each chain block holds an
    /// 8-byte offset of the next block (0 ends the chain) followed by MAX_DATABLOCK_COUNT_PER_BLOCK
    /// entries. Each stream's list order is kept, and the loader relies on that order to restore
    /// block indices.
    /// </summary>
    void StoreManagementBlocks () {
      byte[] bA;
      int i;
      long tpos = container_info.FirstManagementBlockOffset;
      long tpos2 = 0;

      List<DataBlockInfoStruct> l = new List<DataBlockInfoStruct>();
      foreach (short si in datablocks.Keys) {
        foreach (DataBlockInfoStruct dbi in datablocks[si]) l.Add(dbi);
      }

      // The loop goes on through existing links even after the list is empty, so stale entries in
      // later chain blocks are overwritten with empty ones.
      while (l.Count > 0 || tpos != 0) {
        management_stream.Seek(tpos, SeekOrigin.Begin);
        bA = new byte[8];
        management_stream.Read(bA, 0, 8);
        tpos2 = StructFromByteArray<long>(bA);
        // A new chain block is appended and linked only when no next link exists and more entries
        // remain than one block holds; with 8192 blocks, that is more than 818.
        if (tpos2 == 0 && l.Count > container_info.MAX_DATABLOCK_COUNT_PER_BLOCK) {
          tpos2 = management_stream.Length;
          management_stream.SetLength(management_stream.Length + container_info.MetronBlockSize);
          management_stream.Seek(tpos, SeekOrigin.Begin);
          management_stream.Write(StructToByteArray(tpos2), 0, 8);
        }

        i = 0;
        management_stream.Seek(tpos + 8, SeekOrigin.Begin);
        while (i < container_info.MAX_DATABLOCK_COUNT_PER_BLOCK && l.Count != 0) {
          bA = StructToByteArray(l[0]);
          management_stream.Write(bA, 0, DATABLOCKINFO_SIZE);
          l.RemoveAt(0);
          i++;
        }
        // Unused slots are filled with zeroed entries, which the loader skips because their Offset
        // is 0.
        bA = StructToByteArray(new DataBlockInfoStruct());
        while (i < container_info.MAX_DATABLOCK_COUNT_PER_BLOCK) {
          management_stream.Write(bA, 0, DATABLOCKINFO_SIZE);
          i++;
        }
        tpos = tpos2;
        tpos2 = 0;
      }
    }

    /// <summary>
    /// Follows the chain, reading the link and then a full block of entries in sequence. Entries
    /// are grouped by StreamId in the order read, which rebuilds each stream's block indices. This
    /// must run after LoadStreamInfos, because that method uses Dictionary.Add for each stream's
    /// list and would throw on a key created here.
    /// </summary>
    void LoadManagementBlocks () {
      int i;
      long pos;
      long tpos;

      pos = container_info.FirstManagementBlockOffset;
      while (pos != 0) {
        tpos = pos;

        management_stream.Seek(tpos, SeekOrigin.Begin);
        byte[] bA = new byte[8];
        management_stream.Read(bA, 0, 8);
        pos = StructFromByteArray<long>(bA);

        i = 0;
        while (i < container_info.MAX_DATABLOCK_COUNT_PER_BLOCK) {
          i++;
          bA = new byte[DATABLOCKINFO_SIZE];
          management_stream.Read(bA, 0, DATABLOCKINFO_SIZE);
          DataBlockInfoStruct dbi = StructFromByteArray<DataBlockInfoStruct>(bA);

          // Offset 0 marks an empty slot; no data block can start there because the label occupies
          // offset 0.
          if (dbi.Offset != 0) {
            if (!datablocks.ContainsKey(dbi.StreamId)) datablocks.Add(dbi.StreamId, new List<DataBlockInfoStruct>());
            datablocks[dbi.StreamId].Add(dbi);
          }
        }
      }
    }
    
    /// <summary>
    /// Presents one container stream as a seekable Stream with a one-block cache. A byte position
    /// maps to block pos / blocksize and to pos % blocksize within that block. The cached block is
    /// written back when a different block is needed, on Flush and on Close.
    /// </summary>
    public class MultiStreamsStream: Stream {

      public override bool CanSeek { get; } = true;
      public override bool CanRead { get; } = true;
      public override bool CanWrite { get; } = true;
      
      MetronStreamsContainer container;
      StreamInfo stream_info;
      /// <summary>
      /// May lie beyond Length after a Seek; the length changes only through Write or SetLength.
      /// </summary>
      long current_position;

      // cache for read/write
      ushort cache_block_index;
      /// <summary>
      /// Holds the contents of block cache_block_index and is always one block size long.
      /// </summary>
      byte[] cached_block;
      /// <summary>
      /// Set by Write; while it is true, the cache must be written back before it is replaced or
      /// dropped.
      /// </summary>
      bool cache_is_dirty;
      /// <summary>
      /// Forces a load even when the index matches, since cache_block_index starts at 0 before any
      /// block has been read.
      /// </summary>
      bool cache_is_empty=true;

      internal MultiStreamsStream (MetronStreamsContainer MetronStreamsContainer, StreamInfo StreamInfo) {
        this.container=MetronStreamsContainer;
        this.stream_info=StreamInfo;
        this.cached_block=new byte[this.container.container_info.MetronBlockSize];
      }
      
      /// <summary>
      /// Writes the cache first, because CloseFile then persists the tables, flushes the backing
      /// stream and frees the id for reopening.
      /// </summary>
      public override void Close() {
        this.Flush();
        this.container.CloseFile(stream_info.StreamId);
      }
      
      /// <summary>
      /// Takes the container lock before its own, so the block write cannot interleave with other
      /// streams' seeks on the shared backing stream. Only the cached block is written; the tables
      /// are not.
      /// </summary>
      public override void Flush() {
        if (cache_is_dirty) {
          lock (container.management_stream) {
            lock (this) {
              this.container.WriteBlock(this.stream_info, cache_block_index, cached_block);
              cache_is_dirty = false;
              container.management_stream.Flush();
            }
          }
        }
      }
      
      // Throws when Size passes the stream's maximum; a size of exactly MaxBytes is allowed.
      void CheckMaxBytes (long Size) {
        if (Size > stream_info.MaxBytes) throw new Exception("Exceeding the maximum size (" + this.stream_info.MaxBytes.ToString("###,###,###,###,###") + " bytes) of the stream!");
      }

      public override void SetLength (long Length) {
        lock (container.management_stream) {
          if (Length < 0) throw new Exception("Stream length below 0 is not allowed!");
          CheckMaxBytes(Length);

          // Growing only reserves blocks; the new region is not written.
          if (Length > this.stream_info.CurrentStreamSize) {
            this.container.ExpandAvailableSize(this.stream_info, Length);
          } else if (Length < this.stream_info.CurrentStreamSize) {
            this.container.ShrinkAvailableSize(stream_info, Length);
            // If the cached block lies at or beyond the new end, it is dropped unwritten. With
            // 8192 blocks and Length 10000, cached index 1 (starting at 8192) is kept and index 2
            // (starting at 16384) is dropped, matching the 2 blocks ShrinkAvailableSize keeps.
            if ((long)cache_block_index * this.container.container_info.MetronBlockSize >= Length) {
              cache_is_dirty = false;
              cache_is_empty = true;
            }
          }

          this.stream_info.CurrentStreamSize = Length;
        }
      }

      /// <summary>
      /// Accepts any position from 0 to MaxBytes, including past the end, without changing the
      /// length; an unknown origin is treated as Begin.
      /// </summary>
      public override long Seek (long Offset, SeekOrigin Origin) {
        long npos;
        switch (Origin) {
          case SeekOrigin.Begin:
            npos = Offset;
            break;
          case SeekOrigin.Current:
            npos = current_position + Offset;
            break;
          case SeekOrigin.End:
            npos = stream_info.CurrentStreamSize + Offset;
            break;
          default:
            npos = Offset;
            break;
        }

        if (npos < 0) throw new Exception("Stream length below 0 is not allowed!");
        CheckMaxBytes(npos);

        this.current_position = npos;
        return this.current_position;
      }
      
      public override int Read (byte[] ba, int Offset, int Length) {
        ushort b;
        int bi, rc, c;
        long pos;
        int ca = 0;
        
            lock (container.management_stream) {
        c = Length;
        ca = 0;
        rc = Length;

        // Clamps the count to the bytes left before CurrentStreamSize, and returns 0 at or past
        // the end.
        if (current_position + rc > stream_info.CurrentStreamSize) {
          rc = (int)(stream_info.CurrentStreamSize - current_position);
          if (rc <= 0) return 0;
        }

        pos = current_position;
        do {
          // With 8192 blocks, reading 500 bytes from position 8000 copies 192 bytes from block 0
          // at offset 8000, then 308 bytes from block 1 at offset 0.
          b = (ushort)(pos / container.container_info.MetronBlockSize);
          bi = (int)(pos % container.container_info.MetronBlockSize);

          // Before a different block is loaded, a dirty cache is written back so its changes are
          // not lost.
          if (b != cache_block_index || cache_is_empty) {
            if (cache_is_dirty) {
              container.WriteBlock(stream_info, cache_block_index, cached_block);
              cache_is_dirty = false;
            }

            cached_block = container.ReadBlock(stream_info, b);
            cache_block_index = b;
            cache_is_empty = false;
          }

          c = rc;
          // Each pass copies no more than the rest of the current block.
          if (c > (container.container_info.MetronBlockSize - bi)) c=container.container_info.MetronBlockSize - bi;

          Array.Copy(cached_block, bi, ba, Offset + ca, c);
          ca += c;
          pos += c;
          rc-=c;
        } while (rc != 0);
      }

      current_position = pos;

      return ca;
    }

    public override void Write (byte[] ba, int Offset, int Length) {
      lock (container.management_stream) {
        // Checks the end position against MaxBytes and reserves blocks up front, so every block
        // index the loop touches already has a data block.
        CheckMaxBytes(current_position + Length);
        container.ExpandAvailableSize(stream_info, current_position+Length);

        ushort b;
        int bi, rc, c;
        int ca = 0;

        rc = Length;
        long pos = current_position;
        do {
          b = (ushort)(pos / container.container_info.MetronBlockSize);
          bi = (int)(pos % container.container_info.MetronBlockSize);

          if (b != cache_block_index || cache_is_empty) {
            if (cache_is_dirty) {
              container.WriteBlock(stream_info, cache_block_index, cached_block);
              cache_is_dirty = false;
            }

            // The target block is always read before it is modified, so a partial write keeps the
            // bytes around it.
            cached_block = container.ReadBlock(stream_info, b);
            cache_block_index = b;
            cache_is_empty = false;
          }

          c = rc;
          if (c > (container.container_info.MetronBlockSize - bi)) c=container.container_info.MetronBlockSize - bi;

          Array.Copy(ba, Offset+ca, cached_block, bi, c);
          ca += c;
          pos += c;
          rc -= c;
          cache_is_dirty = true;
        } while (rc != 0);

        current_position = pos;
        // Length grows only when the write ends past the old end; overwriting inside the stream
        // leaves it unchanged.
        if (pos > stream_info.CurrentStreamSize) stream_info.CurrentStreamSize = pos;
      }
    }
    
    /// <summary>
    /// Returns the logical size, not the reserved capacity.
    /// </summary>
    public override long Length {
      get { return stream_info.CurrentStreamSize; }
    }

    /// <summary>
    /// The setter goes through Seek, so it applies the same range checks.
    /// </summary>
    public override long Position {
      get { return this.current_position; }
      set { this.Seek(value, SeekOrigin.Begin); }
    }

    /// <summary>
    /// CanTimeout is a get-only auto-property with no initializer, so it returns false; the timeout
    /// values are stored but never read by this class.
    /// </summary>
    public override bool CanTimeout { get; }
    public override int ReadTimeout { get; set; }
    public override int WriteTimeout { get; set; }

  }

  /// <summary>
  /// A per-stream record in which only StreamId and CurrentStreamSize are persisted, through
  /// Struct. A non-null Stream means the id is currently open.
  /// </summary>
  internal class StreamInfo {
      int metron_block_size;
      public short StreamId;

      internal StreamInfo (int MetronBlockSize) {
        this.metron_block_size = MetronBlockSize;
      }

      internal MultiStreamsStream Stream;

      /// <summary>
      /// Reserved capacity in bytes, equal to block count times block size, kept in step by
      /// ExpandAvailableSize, ShrinkAvailableSize and openfile.
      /// </summary>
      internal long AvailableSize;
      public long CurrentStreamSize;

      internal long TotalBytes {
        get {
          return AvailableSize;
        }
      }

      /// <summary>
      /// The limit follows from the ushort block index: with 8192-byte blocks it is 65535 * 8192 =
      /// 536,862,720 bytes.
      /// </summary>
      internal long MaxBytes {
        get {
          return (long)(ushort.MaxValue)* metron_block_size;
        }
      }

      public MetronStreamsContainer.StreamInfoStruct Struct {
        get {
          return new MetronStreamsContainer.StreamInfoStruct() {
            StreamId = this.StreamId,
            CurrentStreamSize = CurrentStreamSize
          };
        }
        set {
          StreamId = value.StreamId;
          CurrentStreamSize = value.CurrentStreamSize;
        }
      }
    }

    /// <summary>
    /// With Pack=1, the on-disk field offsets are 0 for Version, 2 for MetronBlockSize, and 6, 14
    /// and 22 for the three table offsets.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct ContainerInfoStruct { // in bytes = 30
      public short Version; // of container layout
      public int MetronBlockSize; // atomic block size of all operations for streams (header and data)
      public long StreamInfoTableOffset; // first stream info
      public long FirstManagementBlockOffset; // first management block
      public long FirstDataBlockOffset; // first data block
    }

    /// <summary>
    /// The in-memory form of the container record; its Struct maps FirstStreamInfoBlockOffset to
    /// and from StreamInfoTableOffset.
    /// </summary>
    class ContainerInfo {
      public short Version; // of container layout
      public int MetronBlockSize; // atomic block size of all operations for streams (header and data)
      public long FirstStreamInfoBlockOffset; // first stream info
      public long FirstManagementBlockOffset; // first management block
      public long FirstDataBlockOffset; // first data block
      internal ContainerInfoStruct Struct {
        get {
          return new ContainerInfoStruct() {
            MetronBlockSize = this.MetronBlockSize,
            StreamInfoTableOffset = this.FirstStreamInfoBlockOffset,
            FirstManagementBlockOffset = this.FirstManagementBlockOffset,
            FirstDataBlockOffset = this.FirstDataBlockOffset
          };
        }
        set {
          this.MetronBlockSize = value.MetronBlockSize;
          this.FirstStreamInfoBlockOffset = value.StreamInfoTableOffset;
          this.FirstManagementBlockOffset = value.FirstManagementBlockOffset;
          this.FirstDataBlockOffset = value.FirstDataBlockOffset;
        }
      }
      /// <summary>
      /// The first 8 bytes of a chain block hold the next-block link, so with 8192 blocks and
      /// 10-byte entries a block holds (8192 - 8) / 10 = 818 entries.
      /// </summary>
      public int MAX_STREAM_COUNT_PER_BLOCK { get { return (this.MetronBlockSize-8) / STREAMINFOSTRUCT_SIZE; } }
      public int MAX_DATABLOCK_COUNT_PER_BLOCK { get { return (this.MetronBlockSize-8) / DATABLOCKINFO_SIZE; } }
    }

    /// <summary>
    /// Both sizes come from the Pack=1 marshalled layout (short plus long), which is 10 bytes each.
    /// </summary>
    internal static readonly int DATABLOCKINFO_SIZE = Marshal.SizeOf(typeof(DataBlockInfoStruct));
    internal static readonly int STREAMINFOSTRUCT_SIZE = Marshal.SizeOf(typeof(StreamInfoStruct));

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DataBlockInfoStruct {
      public short StreamId;
      public long Offset;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct StreamInfoStruct {
      public short StreamId;
      public long CurrentStreamSize;
    }

    string container_pathfilename;
    Stream management_stream;
    ContainerInfo container_info;
    Dictionary<short, StreamInfo> stream_infos;
    int FileInfoTextPlaceholder=8*16;
    /// <summary>
    /// For each stream id, the position in its list is the block index within that stream, so the
    /// list order must be preserved.
    /// </summary>
    Dictionary<short, List<DataBlockInfoStruct>> datablocks=new Dictionary<short, List<DataBlockInfoStruct>>();
    public delegate Stream OpenFileReadWriteDelegate(string PathFilename);
    OpenFileReadWriteDelegate openfile_callback;
    /// <summary>
    /// -1 marks an empty stream-info slot, and -2 owns the blocks released by deletes and shrinks.
    /// </summary>
    protected const short INVALID_STREAM_ENTRY_ID=-1;
    protected const short FREED_BLOCKS_ID=-2;
    protected const short MAPPING_STREAM_ID=-3;

    /// <summary>
    /// Only stores its arguments; no I/O happens until CreateNewContainer or OpenExistingContainer
    /// is called.
    /// </summary>
    public MetronStreamsContainer (string ContainerPathFilename, OpenFileReadWriteDelegate OpenFileReadWrite) {
      container_pathfilename = ContainerPathFilename;
      openfile_callback = OpenFileReadWrite;
    }

    /// <summary>
    /// The path stays null here, so CreateNewContainer and OpenExistingContainer use this stream
    /// directly instead of opening a file.
    /// </summary>
    public MetronStreamsContainer(Stream Stream) {
      this.management_stream=Stream;
    }

    public string ContainerPathFilename { get { return this.container_pathfilename; } }

    /// <summary>
    /// Writes each open stream's cached block first, then the stream-info and management tables.
    /// </summary>
    public void Flush () {
      foreach (StreamInfo i in stream_infos.Values) {
        if (i.Stream != null) i.Stream.Flush();
      }
      FlushContainerData();
    }

    bool is_disposing;
    /// <summary>
    /// The is_disposing flag makes repeated calls do nothing and makes CreateNewContainer and
    /// OpenExistingContainer throw afterwards. Open streams are closed first so their caches and
    /// handles are settled before the final table write. The backing stream is then closed and both
    /// maps are set to null.
    /// </summary>
    protected virtual void Dispose (bool Dispose) {
      if (this.is_disposing) return;
      this.is_disposing=true;
      
      if (Dispose) {
        foreach (StreamInfo si in stream_infos.Values) {
          if (si.Stream != null) si.Stream.Close();
        }
        StoreStreamInfos();
        StoreManagementBlocks();
        management_stream.Close();
        this.stream_infos = null;
        this.datablocks = null;
      }
    }

    public void Dispose () {
      Dispose(true);
    }

    /// <summary>
    /// The container record is loaded first because every later read depends on its offsets and
    /// block size; stream records must come before management blocks.
    /// </summary>
    public void OpenExistingContainer () {
      if (is_disposing) throw new Exception("Container is disposed!");

      if (container_pathfilename != null) management_stream=File.OpenReadWrite(container_pathfilename);

      stream_infos = new Dictionary<short, StreamInfo> ();
      datablocks = new Dictionary<short, List<DataBlockInfoStruct>> ();

      LoadContainerInfo();
      LoadStreamInfos();
      LoadManagementBlocks();
    }

    /// <summary>
    /// Reads the 30-byte record at offset 128 and applies it through ContainerInfo.Struct.
    /// </summary>
    void LoadContainerInfo () {
      byte[] bA;
      int size = Marshal.SizeOf(typeof(ContainerInfoStruct));
      bA = new byte[size];
      management_stream.Seek(FileInfoTextPlaceholder, SeekOrigin.Begin);
      management_stream.Read(bA, 0, size);
      container_info = new ContainerInfo();
      container_info.Struct = StructFromByteArray<ContainerInfoStruct>(bA);
    }

    /// <summary>
    /// Uses the same chained layout as StoreManagementBlocks: an 8-byte link followed by 10-byte
    /// records, with empty slots marked by id -1. The extension test compares against
    /// MAX_DATABLOCK_COUNT_PER_BLOCK, which equals MAX_STREAM_COUNT_PER_BLOCK while both entry
    /// structs marshal to 10 bytes.
    /// </summary>
    internal void StoreStreamInfos () {
      byte[] bA;
      int i, j;
      long tpos = container_info.FirstStreamInfoBlockOffset;
      long tpos2=0;
      j = 0;

      List<StreamInfoStruct> l=new List<StreamInfoStruct>();
      foreach (short si in stream_infos.Keys) {
        l.Add(stream_infos[si].Struct);
        j++;
      }

      while (l.Count > 0 || tpos!=0) {
        management_stream.Seek(tpos, SeekOrigin.Begin);
        bA = new byte[8];
        management_stream.Read(bA, 0, 8);
        tpos2 = StructFromByteArray<long>(bA);
        if (tpos2 == 0 && l.Count > container_info.MAX_DATABLOCK_COUNT_PER_BLOCK) {
          tpos2 = management_stream.Length;
          management_stream.SetLength(management_stream.Length + container_info.MetronBlockSize);
          management_stream.Seek(tpos, SeekOrigin.Begin);
          management_stream.Write(StructToByteArray(tpos2), 0, 8);
        }

        i = 0;
        management_stream.Seek(tpos+8, SeekOrigin.Begin);
        while (i < container_info.MAX_STREAM_COUNT_PER_BLOCK && l.Count != 0) {
          bA = StructToByteArray(l[0]);
          management_stream.Write(bA, 0, bA.Length);
          l.RemoveAt(0);
          i++;
        }
        bA = StructToByteArray<StreamInfoStruct>(new StreamInfoStruct() { StreamId=INVALID_STREAM_ENTRY_ID } );
        while (i < container_info.MAX_STREAM_COUNT_PER_BLOCK) {
          management_stream.Write(bA, 0, bA.Length);
          i++;
        }
        tpos = tpos2;
        tpos2 = 0;
      }
    }

    /// <summary>
    /// Rebuilds each stream record and gives it an empty block list; AvailableSize stays 0 until
    /// openfile computes it.
    /// </summary>
    void LoadStreamInfos () {
      int i;
      long pos;
      long tpos;

      pos = container_info.FirstStreamInfoBlockOffset;
      while (pos != 0) {
        tpos = pos;

        management_stream.Seek(tpos, SeekOrigin.Begin);
        byte[] bA = new byte[8];
        management_stream.Read(bA, 0, 8);
        pos = StructFromByteArray<long>(bA);

        i = 0;
        while (i < container_info.MAX_STREAM_COUNT_PER_BLOCK) {
          i++;
          bA = new byte[STREAMINFOSTRUCT_SIZE];
          management_stream.Read(bA, 0, STREAMINFOSTRUCT_SIZE);
          StreamInfoStruct si = StructFromByteArray<StreamInfoStruct>(bA);

          if (si.StreamId != INVALID_STREAM_ENTRY_ID) {
            StreamInfo s = new StreamInfo(container_info.MetronBlockSize);
            s.Struct = si;
            stream_infos.Add(si.StreamId, s);
            datablocks.Add(si.StreamId, new List<DataBlockInfoStruct>());
          }
        }
      }

    }

    /// <summary>
    /// Builds a container file in the temporary path and exercises it in four sessions. The first
    /// session writes 512 chunks of 64 KiB (32 MiB) to stream 3, each chunk filled with its index.
    /// The next reads them back and deletes the stream. Another writes 400 chunks of 32 KiB to
    /// stream 8, then deletes and recreates it so freed blocks are reused. The last reopens stream
    /// 8 and reads it in odd-sized chunks that cross block boundaries.
    /// </summary>
    public static void Tests () {
      string pathfile = SpecialPathes.TmpPath + "ContainerTests.musco";
      lannevik.IO.File.Delete(pathfile);

      using (MetronStreamsContainer msc = new MetronStreamsContainer(pathfile, lannevik.IO.File.OpenReadWrite)) {
        msc.CreateNewContainer();
      }

      using (MetronStreamsContainer msc=new MetronStreamsContainer (pathfile, lannevik.IO.File.OpenReadWrite)) {
        msc.OpenExistingContainer();
        short id = 3;
        msc.CreateNewFile(id);
        Stream stream = msc.OpenFile(id);

        byte[] bA = new byte[0x10000];
        for (int i = 0; i < 512; i++) {
          for (int j = 0; j < bA.Length; j++) bA[j] = (byte)i;
          stream.Write(bA, 0, bA.Length);
        }

        stream.Close();
      }

      using (MetronStreamsContainer msc = new MetronStreamsContainer(pathfile, lannevik.IO.File.OpenReadWrite)) {
        msc.OpenExistingContainer();
        short id = 3;

        Stream stream = msc.OpenFile(id);
        byte[] bA = new byte[0x10000];
        for (int i = 0; i < 512; i++) {
          stream.Read(bA, 0, bA.Length);
        }
        stream.Close();
        msc.DeleteFile(id);
      }

      using (MetronStreamsContainer msc = new MetronStreamsContainer(pathfile, lannevik.IO.File.OpenReadWrite)) {
        msc.OpenExistingContainer();
        short id = 8;
        msc.CreateNewFile(id);
        Stream stream = msc.OpenFile(id);

        byte[] bA = new byte[0x8000];
        for (int i = 0; i < 100; i++) {
          for (int j = 0; j < bA.Length; j++) bA[j] = (byte)i;
          for (int x = 0; x < 4; x++) stream.Write(bA, 0, bA.Length);
        }

        stream.Close();

        msc.DeleteFile(id);
        // Recreating the id right after the delete means the following writes draw their blocks
        // from the freed list instead of growing the file.
        msc.CreateNewFile(id);
        stream = msc.OpenFile(id);

        bA = new byte[0x8000];
        for (int i = 0; i < 100; i++) {
          for (int j = 0; j < bA.Length; j++) bA[j] = (byte)i;
          for (int x = 0; x < 4;x++) stream.Write(bA, 0, bA.Length);
        }
      }

      using (MetronStreamsContainer msc = new MetronStreamsContainer(pathfile, lannevik.IO.File.OpenReadWrite)) {
        msc.OpenExistingContainer();
        short id = 8;
        Stream stream = msc.OpenFile(id);

        int rc;
        byte[] bA = new byte[0x8000];
        int j = 0;

        j = 0;
        stream.Seek(0, SeekOrigin.Begin);
        for (int i = 0; i < 20; i++) {
          rc = stream.Read(bA, 0, bA.Length - 1);
          j += rc;
        }
        byte[] bB = new byte[0x8000 * 8];
        j = 0;

        stream.Seek(0, SeekOrigin.Begin);
        for (int i = 0; i < 10; i++) {
          rc = stream.Read(bB, 0, bB.Length - 1);
          j += rc;
        }
      }
    }
    
  }
}
