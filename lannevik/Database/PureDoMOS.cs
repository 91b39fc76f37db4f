/*
 * Stores serialized objects as documents in one random-access file and keeps in-memory indexes
 * over them. The file holds a header text at 0, a two-byte closed marker at 256, the id counters
 * and layout values at 1024, a table of 64-byte collection slots at CollectionsIndexStart, and
 * document pages from DataStart on. DomosNode and DomosItem turn an object tree into the binary
 * payload and back. Each payload is written after a 20-byte StorageInfo header into a page sized
 * by CalculateContainerSize, and invalidated pages are remembered in a LeakPositionMapper for
 * reuse. Connect must come first, because it opens the stream and rebuilds the indexes by scanning
 * every page. Public operations lock INVALID_FLAG, page I/O locks the static READ_WRITE_LOCK, and
 * Disconnect writes the closed marker.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Reflection;
using lannevik.Interface;
using lannevik.Transform;
using lannevik.Universal;
using lannevik.Generics;
using lannevik.Threads;
using lannevik.Sys.Log;
using lannevik.Framework;
using lannevik.Types;
using lannevik.Xml;
using lannevik.IO;
using lannevik.Dispatcher;

namespace lannevik.Database
{
    using Text = lannevik.Types.Text;
    using Enum = System.Enum;
    /// <summary><c>PureDoMOS</c>
    /// 
    /// Dispatcher Implementation für die Serialisierung eine Klasse nach <c>DoMOS</c> 
    /// <c>PureDoMOS</c> versucht einen möglichst effizienten Umgang mit den Datumsstrukturen und findet genau dort Grenzen, 
    /// wo keine Strukturen vorhanden sind.
    /// 
    /// </summary>
    public class PureDoMOS : System.IDisposable
    {
        /// <summary>
        /// The status calls return when they succeeded.
        /// </summary>
        public const CommonStatus Success = CommonStatus.Success;

        #region Firming
        /// <summary>
        /// Constants that fix where things live in the file and which ids are reserved.
        /// CollectionsIndexStart and DataStart come from WorkingData instead, because those are
        /// stored inside the WORK_PLACE block and read back on open.
        /// </summary>
        public static class Firming
        {
            /***************************************************************
             * Offset der RegularyClosed Flag
             ***************************************************************/
            public const long REGUALRY_CLOSED_MARKER_OFFSET = 256;
            /// <summary>
            /// The two-byte value that the RegularyClosed setter writes at
            /// REGUALRY_CLOSED_MARKER_OFFSET on a regular close. Opening writes zeros there, so any
            /// value other than this one reads back as "not closed regularly".
            /// </summary>
            public const short REGUALRY_CLOSED = 4112;

            /***************************************************************
             * Offset für die NextId und NextUserId Flag
             ***************************************************************/
            public const long WORK_PLACE = 1024;
            /// <summary>
            /// ReadWorkingData and WriteWorkingData always move this whole block, although only the
            /// first 46 bytes carry values. With the default layout the block spans 1024 to 2047
            /// and ends exactly where the collection index table starts at 2048.
            /// </summary>
            public const int WORK_SIZE = 1024;


            /***************************************************************
             * EmptyId, ist nicht vorhanden, oder nicht relevant
             ***************************************************************/
            public const long EMPTY_ID = 0;
            /// <summary>
            /// Id of the internal collection whose documents are the CollectionRecord of every
            /// other collection, each stored under that collection's own id. Listings,
            /// CollectionExists, backups and clones skip it, and UpdateDocument does not
            /// search-index it.
            /// </summary>
            public const long COLLECTIONS_COLLECTION_ID = 1;
            /// <summary>
            /// OpenIndexe stops handling a table slot whose key equals this id, so neither a
            /// position nor a counter is read for it.
            /// </summary>
            public const long LEAKS_INDEX_ID = 2;

            /// <summary>
            /// Size of one slot in the on-disk collection table: 8-byte collection id, 8-byte
            /// record position, 4-byte document counter, the rest zero. With 128 slots the table
            /// takes 64 * 128 = 8192 bytes, so from 2048 it ends at 10240, the default DataStart.
            /// </summary>
            internal const int COLLECTION_INDEX_ITEM_SIZE = 64;

            /***************************************************************
             * WORKING_VERSION ist die Version die hier implementiert ist
             ***************************************************************/
            internal static System.Version WORKING_VERSION = new System.Version(1, 1, 0, 0);

            /***************************************************************
             * ID_STRING 
             ***************************************************************/
            internal static string ID_STRING = "DoMOS - (C) lannevik - Dipl.-Ing. Max Mustermann"
                                             + "\r\n" + "Version: " + WORKING_VERSION.ToString() + 38.ToString();

            /// <summary>
            /// Key of collection 1 in collectionname_collectionid. ListCollections and
            /// CollectionExists filter this name out, so callers never see the internal collection.
            /// </summary>
            public static string COLLECTIONS_COLLECTION_NAME = "COLLECTIONS_COLLECTION";
            /***************************************************************
             * Default Extensions
             ***************************************************************/
            internal static string DEFAULT_EXTENSION = ".domos";

        }
        #endregion

        #region WorkingData
        /// <summary>
        /// Layout values for a new file, which ReadWorkingData overwrites from the file being
        /// opened. Because the class is static, the values are process-wide: every instance uses
        /// whatever was written or read last.
        /// </summary>
        internal static class WorkingData
        {
            /// <summary>
            /// Initial id ceiling of a new database. The constructor copies it into next_id_start,
            /// and the first NextId call raises it before handing out an id.
            /// </summary>
            public static long NextIdStart = 100;
            /// <summary>
            /// Major and minor of WORKING_VERSION, stored in the working-data block.
            /// VersionToString reports them after a file has been read.
            /// </summary>
            public static short Version = (short)Firming.WORKING_VERSION.Major;
            public static short SubVersion = (short)Firming.WORKING_VERSION.Minor;
            /// <summary>
            /// File offset of the collection slot table. StoreIndexe writes the whole table here,
            /// and OpenIndexe reads it back from here.
            /// </summary>
            public static long CollectionsIndexStart = 2048;
            /// <summary>
            /// Number of slots in the table, and so the most collections the on-disk table can
            /// describe, collection 1 included.
            /// </summary>
            public static short MaxCollectionsIndexes = 128;
            /// <summary>
            /// First page position. GetNewWritePosition never returns less, and the page scans in
            /// RecreateIndexe and RebuildIndexeNow start here.
            /// </summary>
            public static long DataStart = 10240;
            /// <summary>
            /// Step to which page sizes are rounded in CalculateContainerSize. EMPTY_SPACE is four
            /// times this (2048 bytes) and serves as the zero padding source.
            /// </summary>
            public static int Granularity = 512;
            /// <summary>
            /// Minimum slack left in a freshly sized page. When rounding leaves less than this,
            /// CalculateContainerSize adds it on top.
            /// </summary>
            public static int Reserved = 256;
            /// <summary>
            /// Initial ceiling of the separate user-id sequence handed out by NextUserId.
            /// </summary>
            public static long NextUserIdStart = 1L;
        }
        #endregion
        #region CollectionRecord
        /// <summary>
        /// Description of one collection, persisted as a document in collection 1. UID is the
        /// collection id. IndexFieldnameAndTypes names the indexed fields and their types, and
        /// OpenIndexe and AddIndex build one value-to-ids mapper per entry from it.
        /// </summary>
        public class CollectionRecord
        {
            public long UID;
            public string Name;
            /// <summary>
            /// Field types here choose the mapper key type in CreateValueMultiIdMapper, so only
            /// types it supports can be indexed.
            /// </summary>
            public Dictionary<string, Type> IndexFieldnameAndTypes = new Dictionary<string, Type>();
            public CollectionRecord() { }
        }
        #endregion

        #region FieldNameAndType
        /// <summary>
        /// Field name and type pair that AddIndex receives. Its type decides which
        /// ValueMultiIdMapper is created.
        /// </summary>
        public class FieldNameAndType
        {
            public string Name;
            public System.Type Type;

            public FieldNameAndType(string Name, System.Type Type)
            {
                this.Name = Name;
                this.Type = Type;
            }

            public FieldNameAndType(KeyValuePair<string, System.Type> Item)
            {
                Name = Item.Key;
                Type = Item.Value;
            }

            /// <summary>
            /// Copies the dictionary into an array in the dictionary's enumeration order. An empty
            /// dictionary gives an empty array. AddCollection(CollectionRecord) takes this copy
            /// before it clears the record's own dictionary.
            /// </summary>
            internal static FieldNameAndType[] FieldNameAndTypes(Dictionary<string, System.Type> Data)
            {
                int i;
                FieldNameAndType[] ret = new FieldNameAndType[Data.Count];

                i = 0;
                foreach (KeyValuePair<string, System.Type> item in Data)
                {
                    ret[i] = new FieldNameAndType(item);
                    i++;
                }
                return ret;
            }
        }
        #endregion

        #region Indexe
        /// <summary>
        /// In-memory indexes of one open database. InitCollectionsIndexe creates this object,
        /// OpenIndexe and the page scans fill it, CloseIndexe disposes its mappers, and Disconnect
        /// drops it.
        /// </summary>
        internal class DomosIndexe
        {
            private PureDoMOS domos;

            /// <summary>
            /// Free pages by size. InitCollectionsIndexe assigns it, not the constructor, and
            /// CloseIndexe disposes it unconditionally.
            /// </summary>
            public LeakPositionMapper leaks;
            
            /// <summary>
            /// Collection name to collection id, used by every name-based public overload.
            /// </summary>
            public Dictionary<string, long> collectionname_collectionid = new Dictionary<string, long>();
            /// <summary>
            /// Collection id to CollectionRecord. Flush and StoreIndexe walk this map, so its
            /// enumeration order decides each collection's slot in the file table.
            /// </summary>
            public Dictionary<long, CollectionRecord> collectionid_collectiondata = new Dictionary<long, CollectionRecord>();
            /// <summary>
            /// Per collection: document id to page position, page size and collection. Every
            /// document read goes through this map.
            /// </summary>
            public Dictionary<long, DocumentIdPositionMapper> collectionid_documentposition_indexe = new Dictionary<long, DocumentIdPositionMapper>();
            /// <summary>
            /// Per collection: indexed field name to a ValueMultiIdMapper. It is held as the
            /// non-generic KeyMapper so that different key types can sit in one dictionary.
            /// </summary>
            public Dictionary<long, Dictionary<string, KeyMapper>> search_indexe = new Dictionary<long, Dictionary<string, KeyMapper>>();

            public DomosIndexe(PureDoMOS domos)
            {
                this.domos = domos;
            }
        }
        #endregion
        #region DocumentIdPositionMapper
        /// <summary>
        /// Document id to page location inside one collection. The map is filled by the page scans
        /// and by StoreDocument and UpdateDocument.
        /// </summary>
        public class DocumentIdPositionMapper : KeyMapper<long, DocumentIndexItem> { }
        #endregion
        #region CollectionIdCollectionDataMapper
        public class CollectionIdCollectionDataMapper : KeyMapper<long, CollectionRecord> { }
        #endregion
        #region CollectionIdFieldnameMapper
        public class CollectionIdFieldnameMapper<FT> : KeyMapper<long, FT> { }
        #endregion
        #region ValueIdMapper
        public class ValueIdMapper<VT> : KeyMapper<VT, long> { }
        #endregion
        #region ValueMultiIdMapper
        /// <summary>
        /// Search index of one field: each distinct field value maps to the ids of the documents
        /// that hold it.
        /// </summary>
        public class ValueMultiIdMapper<VT> : KeyMapper<VT, List<long>> { }
        #endregion
        #region LeakPositionMapper
        /// <summary>
        /// Invalidated pages grouped by page size. RemoveData and the page scans add to it, and
        /// StoreDocument and UpdateDocument take pages from it in Refill mode.
        /// </summary>
        public class LeakPositionMapper : KeyMapper<Int32, List<long>>
        {
            /// <summary>
            /// Records a freed page. A new size gets a one-element list. For a known size, the
            /// offset is appended unless it is already listed, so the same page is never listed
            /// twice.
            /// </summary>
            public void AddLeak(long Offset, int PageSize)
            { 
                List<long> offsets;

                if (!this.ContainsKey(PageSize))
                {
                    offsets = new List<long>();

                    offsets.Add(Offset);
                    this.Add(PageSize, offsets);
                }
                else
                {
                    offsets = this[PageSize];

                    // aus Sicherheitsgründen auch offsets sichern
                    offsets = ListClone.Clone(offsets);

                    if (!offsets.Contains(Offset))
                    {
                        offsets.Add(Offset);
                        this[PageSize] = offsets;
                    }

                }
            }

            /// <summary>
            /// Takes a reused page out of the free list. An unknown size or offset leaves the map
            /// unchanged.
            /// </summary>
            public void RemoveLeak(long Offset, int PageSize)
            {
                if (!this.ContainsKey(PageSize))
                {
                    return;
                }
 
                var offsets = this[PageSize];

                // aus Sicherheitsgründen auch offsets sichern
                offsets = ListClone.Clone(offsets);

                if (offsets.Contains(Offset))
                {
                    offsets.Remove(Offset);

                    // A size whose list becomes empty is removed entirely, because FindLeak reads
                    // element 0 of the list for any size it returns.
                    if(offsets.Count > 0)
                    {
                        this[PageSize] = offsets;
                    }
                    else
                    {
                        this.Remove(PageSize);
                    }
                }
            }

            /// <summary>
            /// Sucht Bereich wie angegeben, oder grpßer
            /// </summary>
            public (long Position, int PageSize) FindLeak(int PageSize)
            {
                int i;

                // Keeps every size at least as large as requested. The pick is the first one in
                // the dictionary's enumeration order, not necessarily the smallest: with 1024
                // listed before 768, a request for 600 gets a 1024 page.
                var its = Keys
                          .AsQueryable()
                          .Where(p => p >= PageSize);

                // (0, 0) means no free page is big enough. Callers test the returned capacity for
                // 0 before using the offset.
                if (its.Count() == 0)
                {
                    return (0L, 0);
                }
                i = its.First();
                // Returns the first offset listed for that size, together with the size, which
                // callers adopt as the new page size.
                return (this[i][0], i);
            }

        }
        #endregion

        #region KeyMapper
        /// <summary>
        /// Non-generic base so that mappers with different key and value types can be stored
        /// together and disposed through one call.
        /// </summary>
        public abstract class KeyMapper
        {
            public abstract void Dispose();
        }
        /// <summary>
        /// Thin wrapper over a private Dictionary. The IQueryable members each build a new
        /// queryable over it, so LINQ can run directly on the mapper.
        /// </summary>
        public class KeyMapper<TKey, TValue> : KeyMapper, System.Linq.IQueryable, System.Collections.IEnumerable
        {
            private Dictionary<TKey, TValue> dict = new Dictionary<TKey, TValue>();
            /// <summary>
            /// Drops the dictionary. Any later member call then fails with a
            /// NullReferenceException, so a mapper must not be used after CloseIndexe or the
            /// RemoveValueIdMapper methods have disposed it.
            /// </summary>
            public override void Dispose()
            {
                if (this.dict != null)
                {
                    this.dict = null;
                }
            }

            /// <summary>
            /// Throws ArgumentException on a duplicate key, which is why callers test ContainsKey
            /// first or catch.
            /// </summary>
            public void Add(TKey Key, TValue Value)
            {
                dict.Add(Key, Value);
            }

            public void Remove(TKey Key)
            {
                dict.Remove(Key);
            }

            public void Clear()
            {
                dict.Clear();
            }

            /// <summary>
            /// Reading a missing key throws KeyNotFoundException, while setting adds or replaces
            /// the entry.
            /// </summary>
            public TValue this[TKey Key]
            {
                get { return dict[Key]; }
                set { dict[Key] = value; }
            }

            /// <summary>
            /// Live views of the dictionary, so they must not be enumerated while entries are added
            /// or removed.
            /// </summary>
            public Dictionary<TKey, TValue>.KeyCollection Keys { get { return dict.Keys; } }
            public Dictionary<TKey, TValue>.ValueCollection Values { get { return dict.Values; } }

            public bool ContainsKey(TKey Key)
            {
                return dict.ContainsKey(Key);
            }

            /// <summary>
            /// Yields boxed KeyValuePair&lt;TKey, TValue&gt; items from the underlying dictionary.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return dict.GetEnumerator();
            }

            /// <summary>
            /// Queryable over key/value pairs, evaluated in memory by LINQ to Objects.
            /// </summary>
            public IQueryable<KeyValuePair<TKey, TValue>> AsQueryable()
            {
                return System.Linq.Queryable.AsQueryable(dict);
            }

            /// <summary>
            /// Expression, ElementType and Provider satisfy IQueryable by delegating to a fresh
            /// queryable over the same dictionary on each call.
            /// </summary>
            public System.Linq.Expressions.Expression Expression
            {
                get
                {
                    return System.Linq.Queryable.AsQueryable(dict).Expression;
                }
             }
            
            public Type ElementType
            {
                get
                {
                    return System.Linq.Queryable.AsQueryable(dict).ElementType;
                }
            }
            
            public IQueryProvider Provider
            {
                get
                {
                    return System.Linq.Queryable.AsQueryable(dict).Provider;
                }
            }

            /// <summary>
            /// Lazy in-memory filter over the key/value pairs. The predicate runs only when the
            /// result is enumerated.
            /// </summary>
            public IEnumerable<KeyValuePair<TKey, TValue>> Where(Func<KeyValuePair<TKey, TValue>, bool> Predicate)
            {
                return System.Linq.Enumerable.Where(dict, Predicate);
            }
        }
        #endregion
        #region DocumentIndexItem
        /// <summary>
        /// Where one document lives. position is the offset of its StorageInfo header, and
        /// page_size is the whole page length, header and padding included.
        /// </summary>
        public class DocumentIndexItem
        {
            public long position;
            public int page_size;
            public long collection_id;

            public DocumentIndexItem() { }
            public DocumentIndexItem(long Position, int PageSize, long CollectionId)
            {
                position = Position;
                page_size = PageSize;
                collection_id = CollectionId;
            }
        }
        #endregion

        #region StorageInfo
        /// <summary>
        /// 20-byte header written in front of every payload: flags (4), page_size (4),
        /// collection_id (8), data_size (4), in that order.
        /// </summary>
        public class StorageInfo
        {
            internal int GRANULARITY = 128;
            internal int RESERVED_BUFFER_SIZE = 64;

            /// <summary>
            /// 4 + 4 + 8 + 4 bytes. Every page-size and padding calculation subtracts this from the
            /// page length.
            /// </summary>
            internal const Int32 STORAGE_INFO_SIZE = 20;

            public Int32 flags;
            public Int32 page_size;
            public Int64 collection_id;
            public Int32 data_size;

            public StorageInfo() { }
            /// <summary>
            /// Header for a payload of DocumentSize bytes. Pass 0 as CurrentSize for a new page, or
            /// the existing page size to check whether the payload still fits in place.
            /// </summary>
            public StorageInfo(long CollectionId, Int32 DocumentSize, Int32 CurrentSize)
            {
                flags = (int)StorageFlags.Stored;
                page_size = CalculateContainerSize(DocumentSize, CurrentSize);
                data_size = DocumentSize;
                collection_id = CollectionId;
            }


            /// <summary>
            /// Decides the page length for a payload. Steps 2 and 3 always give at least
            /// DocumentSize plus Reserved, so the 20-byte header fits as long as Reserved is at
            /// least 20.
            /// </summary>
            public static int CalculateContainerSize(Int32 DocumentSize, Int32 CurrentSize)
            {
                /***********************************************************************
                 * 1. Geht der Datensatz direkt in die bereitstehende Page
                 *    return contributed "Page-Size"
                 ***********************************************************************/
                if (DocumentSize + STORAGE_INFO_SIZE < CurrentSize)
                {
                    // Example: payload 300 with an existing page of 512 gives 320 < 512, so the
                    // page is kept at 512. This branch is the only one that can return a size not
                    // larger than CurrentSize.
                    return CurrentSize;
                }

                // Example with granularity 512: payload 1000 gives (1512 / 512) * 512 = 1024, and
                // payload 700 gives 1212 / 512 = 2, so also 1024. The result is always strictly
                // larger than the payload.
                int granularity = WorkingData.Granularity;

                /***********************************************************************
                 * 2. wenn nicht, dann sollte ein Vielfaches der granularity reichen.
                 *    aber auch hier sind wir nicht sicher, aber wir wollen auch 
                 *    verschwendung so gering wie möglich halten.
                 ***********************************************************************/

                int ret = ((DocumentSize + granularity) / granularity) * granularity;

                /***********************************************************************
                 * 3. nur wenn die Gruppengröße genau passt, haben wir einen Nachteil
                 *    und machen ein großes Reserved Buffer...
                 ***********************************************************************/
                if (ret - DocumentSize < WorkingData.Reserved)
                {
                    // Example: 1024 - 1000 = 24 < 256, so the page grows to 1280. For payload 700
                    // the slack is 324, so it stays at 1024.
                    ret += WorkingData.Reserved;
                }

                return ret;
            }

            /// <summary>
            /// Writes at the current stream position in BitConverter's byte order and advances by
            /// 20 bytes. Callers set Position first and then write the payload directly after.
            /// </summary>
            public void WriteToStream(System.IO.Stream Stream)
            {
                int i = 0;
                byte[] b = new byte[STORAGE_INFO_SIZE];

                System.Buffer.BlockCopy(System.BitConverter.GetBytes(flags), 0, b, i, 4);
                i += 4;
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(page_size), 0, b, i, 4);
                i += 4;
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(collection_id), 0, b, i, 8);
                i += 8;
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(data_size), 0, b, i, 4);

                // One write for the whole header keeps the four fields contiguous, matching the
                // offsets ReadFromStream expects.
                Stream.Write(b, 0, b.Length);
            }

            /// <summary>
            /// Reads the 20 bytes at the current position in the same field order. The stream is
            /// left at the first payload byte for ArrayBuffer.ReadFromStream.
            /// </summary>
            public void ReadFromStream(System.IO.Stream Stream)
            {
                int i = 0;
                byte[] b = new byte[STORAGE_INFO_SIZE];

                Stream.Read(b, 0, b.Length);
                flags = System.BitConverter.ToInt32(b, i); i += 4;
                page_size = System.BitConverter.ToInt32(b, i); i += 4;
                collection_id = System.BitConverter.ToInt64(b, i); i += 8;
                data_size = System.BitConverter.ToInt32(b, i);
            }

        }
        #endregion

        #region Structured
        /// <summary>
        /// Small sample class holding a text and an int.
        /// </summary>
        public class Structured
        {
            public string Text = "Texte";
            public int i = 77;

            public Structured() { }
        }
        #endregion
        #region TC
        /// <summary>
        /// Sample class with a string, a list, a list of objects and a dictionary.
        /// </summary>
        public class TC
        {
            public string Text = "Texte";
            public List<string> Simple = new List<string>();
            public List<Structured> Structured = new List<Structured>();

            public Dictionary<string, string> Dict = new Dictionary<string, string>();

            /// <summary>
            /// Fills three entries of each member: i = 0, 1, 2 gives "Key 0" -&gt; "Data 0", "Key
            /// 1" -&gt; "Data 1", "Key 2" -&gt; "Data 4", because the data uses i * i.
            /// </summary>
            public TC()
            {
                for (int i = 0; i < 3; i++)
                {
                    Dict.Add("Key " + i.ToString(), "Data " + (i * i).ToString());
                    Simple.Add("Key " + i.ToString());
                    Structured.Add(new Structured() { Text = "Data " + (i * i).ToString() });
                }
            }

        }
        #endregion

        #region Enums

        #region ConnectModes
        /// <summary>
        /// Connect compares the mode against each value singly. CreateNewIfNotExists, or any value
        /// not matched, does no existence check and just opens or creates the file.
        /// </summary>
        public enum ConnectModes
        {
            OpenExisting = 1,
            CreateNewIfNotExists = 2,
            OverrideExisting = 4,
            NewRequired = 8
        }
        #endregion
        #region WriteModes
        /// <summary>
        /// Save flushes after every page write, header flag change and working-data write. Turbo
        /// skips the page-level flushes in OverwriteData, WriteNewData and RemoveData.
        /// </summary>
        public enum WriteModes
        {
            Save = 1,
            Turbo = 2
        }
        #endregion
        #region StorageModes
        /// <summary>
        /// Refill makes StoreDocument and UpdateDocument reuse free pages. Leaking makes RemoveData
        /// stop recording freed pages. Append writes new pages at the end but still records freed
        /// pages.
        /// </summary>
        public enum StorageModes
        {
            Leaking,
            Append,
            Refill,
        }
        #endregion

        #region BackupType
        /// <summary>
        /// Chooses between RestoreBinary/BackupBinary and RestoreXML/BackupXML.
        /// </summary>
        public enum BackupType
        {
            XML = 0,
            Binary = 1
        }
        #endregion

        #region StorageFlags
        /// <summary>
        /// Page scans treat a page as live only when flags equals Stored exactly. RemoveData
        /// overwrites the flags with the int 1, which equals Invalid.
        /// </summary>
        public enum StorageFlags
        {
            Invalid = 0x0001,
            Stored = 0x0010
        }
        #endregion
        #region DocumentFlags
        /// <summary>
        /// ActiveStatusFlags is both bits together, the value 3.
        /// </summary>
        public enum DocumentFlags
        {
            Active = 0x0001,
            Deleted = 0x0002,

            ActiveStatusFlags = Active | Deleted
        }
        #endregion
        #region ItemTypes
        /// <summary>
        /// Type tags written in front of every serialized value. Most are TypeCode numbers.
        /// ByteArray reuses TypeCode.Empty (0), Enum and Type lie outside the TypeCode range, and
        /// -1 tags a node header.
        /// </summary>
        public class ItemTypes
        {
            public const int DocumentNode = -1;

            public const int Byte = (int)TypeCode.Byte;
            public const int ByteArray = (int)TypeCode.Empty;

            public const int Enum = 0x00400000;
            public const int Type = 0x00400001;

            public const int Bool = (int)TypeCode.Boolean;
            public const int Char = (int)TypeCode.Char;

            public const int ShortInt = (int)TypeCode.Int16;
            public const int Integer = (int)TypeCode.Int32;
            public const int Long = (int)TypeCode.Int64;

            public const int UnsignedShortInt = (int)TypeCode.UInt16;
            public const int UnsignedInteger = (int)TypeCode.UInt32;
            public const int UnsignedLong = (int)TypeCode.UInt64;

            public const int Single = (int)TypeCode.Single;
            public const int Double = (int)TypeCode.Double;
            public const int Decimal = (int)TypeCode.Decimal;

            public const int String = (int)TypeCode.String;

            public const int DateTime = (int)TypeCode.DateTime;

            /// <summary>
            /// Used only for error text. Tags without a case, including Enum and Type, come out as
            /// "Unknown".
            /// </summary>
            public static string ToString(int Type)
            {
                switch (Type)
                {
                    // ---- ----
                    case DocumentNode: return "DocumentNode";
                    // ---- ----
                    case Byte: return "Byte";
                    case Bool: return "Bool";
                    case Char: return "Char";
                    case ShortInt: return "ShortInt";
                    case Integer: return "Integer";
                    case Long: return "Long";
                    case UnsignedShortInt: return "UnsignedShortInt";
                    case UnsignedInteger: return "UnsignedInteger";
                    case UnsignedLong: return "UnsignedLong";
                    case Single: return "Single";
                    case Double: return "Double";
                    case Decimal: return "Decimal";
                    case DateTime: return "DateTime";
                    case String: return "String";
                    case ByteArray: return "ByteArray";
                    default: return "Unknown";
                }
            }
        }
        #endregion

        #endregion

        #region BinaryItem
        [System.Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct BinaryItem
        {
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int Type;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)]
            public short FieldnameLength;

            /// <summary>
            /// Array <c>Fieldname</c> mit einem Eintrag zeigt auf den String in genau diesem Speicherbereich
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Fieldname;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int ValueSize;

            /// <summary>
            /// Array <c>Value</c> mit einem Eintrag zeigt auf den String in genau diesem Speicherbereich
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] Value;

        }
        #endregion
        #region BinaryNode
        [System.Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct BinaryNode
        {
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int Type;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)]
            public short FieldnameLength;

            /// <summary>
            /// Array <c>Fieldname</c> mit einem Eintrag zeigt auf den String in genau diesem Speicherbereich
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] Fieldname;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int DocumentsCount;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int ItemsCount;
        }
        #endregion

        #region DomosNode
        /// <summary>
        /// Tree of named sub-documents and named values. It implements the transformer interfaces
        /// so that ClassToMappingDispatcher can build it from any object and
        /// ClassToInstanceDispatcher can turn it back into a typed instance.
        /// </summary>
        public class DomosNode : IClassToInstanceTransformer<DomosNode, DomosItem>,
                                 IValueToInstanceTransformer,
                                 IClassToMappingTransformer<DomosNode, DomosItem>,
                                 IValueToMappingTransformer<DomosItem>
        {
            public string Name;
            public Dictionary<string, DomosNode> Documents = new Dictionary<string, DomosNode>();
            public Dictionary<string, DomosItem> Items = new Dictionary<string, DomosItem>();

            public DomosNode() { }
            public DomosNode(string Name) { this.Name = Name; }
            /// <summary>
            /// Lets the dispatcher map Data into a temporary node, then takes over its two
            /// dictionaries, so this node's children are the mapped members.
            /// </summary>
            public DomosNode(string Name, object Data)
            {
                DomosNode tcpd = new ClassToMappingDispatcher<DomosNode, DomosItem, DomosNode>(this).TypeDispatcher<DomosNode>(Data);
                this.Name = Name;
                this.Documents = tcpd.Documents;
                this.Items = tcpd.Items;
            }

            #region IMappingFunctions<DomosNode> Member

            /// <summary>
            /// Dispatcher callback: names the value, then adds it to the parent. A second value
            /// with the same name throws from Dictionary.Add.
            /// </summary>
            public void AddValue(DomosNode ParentObject, string Name, DomosItem Value)
            {
                Value.Name = Name;
                ParentObject.AddItem(Value);
            }

            /// <summary>
            /// NodeType is ignored. Every nested object becomes a plain DomosNode, and only its
            /// contents carry type information.
            /// </summary>
            public DomosNode CreateNode(System.Type NodeType)
            {
                return new DomosNode();
            }

            public void AddNode(DomosNode ParentObject, string Nodename, DomosNode Value)
            {
                Value.Name = Nodename;
                ParentObject.AddDocument(Value);
            }

            /// <summary>
            /// The Map methods only box the value. The on-disk type tag is chosen later in
            /// DomosItem.GetBinaryRepresentation from the runtime type.
            /// </summary>
            public DomosItem MapOrdinary(object PrimitiveValue, Type Type)
            {
                return new DomosItem() { Value = PrimitiveValue };
            }

            public DomosItem MapDecimal(object Value, Type Type)
            {
                return new DomosItem() { Value = Value };
            }

            public DomosItem MapDateTime(object Value, Type ValueType)
            {
                return new DomosItem() { Value = Value };
            }

            public DomosItem MapTimeSpan(object Value, Type ValueType)
            {
                throw new System.Exception("Implementierung in DoMOS fehlt noch!");
            }

            public DomosItem MapStruct(object Value, Type ValueType)
            {
                return new DomosItem() { Value = Value };
            }

            public DomosItem MapCultureInvariant(object ValueTypeData, Type ValueType, MethodInfo MI)
            {
                throw new System.Exception("In DoMOS not allowed!");
            }

            public DomosItem MapString(string StringValue)
            {
                return new DomosItem() { Value = StringValue };
            }

            public DomosItem MapByteArray(byte[] Value)
            {
                return new DomosItem() { Value = Value };
            }

            public DomosItem MapEnum(Enum Value, Type Type)
            {
                return new DomosItem() { Value = Value };
            }

            public DomosItem MapDateTime(DateTime Value, Type Type)
            {
                return new DomosItem() { Value = Value };
            }

            public DomosItem MapType(object Value)
            {
                return new DomosItem() { Value = Value };
            }
            /// <summary>
            /// A Font is stored as its culture-invariant string, and ToFont parses that string
            /// back.
            /// </summary>
            public DomosItem MapFont(Font Value, Type ValueType)
            {
                return new DomosItem() { Value = CultureInvariance.ToString(Value) };
            }

            /// <summary>
            /// Appends this node and its whole subtree depth-first: header, then every child node,
            /// then every value. PutBinary reads in the same order. Header size is 14 + 2 * name
            /// length, so a name of "Doc" gives 20 bytes.
            /// </summary>
            protected unsafe void GetBinary(ArrayBuffer ArrayBuffer)
            {
                // A null name is stored as empty, because Name.Length is needed for the header
                // size and the name length field.
                if (Name == null) { Name = ""; }

                byte[] bt = new byte[sizeof(int) +
                                    sizeof(int) +
                                    sizeof(int) +
                                    sizeof(short) +
                                    (Name.Length << 1)];

                ArrayBuffer.Add(bt);
                // Pins the header array and writes, in order: the tag -1 (ItemTypes.DocumentNode),
                // the child node count, the value count, the name length in chars, and then the
                // name as UTF-16 chars.
                fixed (byte* pb = bt)
                {
                    byte* pt = pb;
                    *((int*)pt) = -1; pt += 4;
                    *((int*)pt) = this.Documents.Count; pt += 4;
                    *((int*)pt) = this.Items.Count; pt += 4;
                    *((short*)pt) = (short)this.Name.Length; pt += 2;
                    lannevik.Transform.Copy.CopyChars(this.Name, (char*)pt);
                }
                // The enumeration order of Documents and Items decides the order of the children
                // in the stream.
                foreach (DomosNode nd in this.Documents.Values)
                {
                    nd.GetBinary(ArrayBuffer);
                }
                foreach (DomosItem it in this.Items.Values)
                {
                    it.GetBinary(ArrayBuffer);
                }
            }

            /// <summary>
            /// Rebuilds this node from the layout written by GetBinary and returns the offset just
            /// past the whole subtree, so the parent's loop continues from there.
            /// </summary>
            protected int PutBinary(byte[] Bytes, int Offset)
            {
                // The node tag is read past without being compared.
                int col = BitConverter.ToInt32(Bytes, Offset); Offset += 4;
                int i;
                int doc_cnt = BitConverter.ToInt32(Bytes, Offset); Offset += 4;
                int itm_cnt = BitConverter.ToInt32(Bytes, Offset); Offset += 4;
                int fn_len;

                // The stored length counts chars, and shifting it left by one gives bytes: a
                // 3-char name takes 6 bytes.
                fn_len = BitConverter.ToInt16(Bytes, Offset) << 1; Offset += 2;
                Name = System.Text.Encoding.Unicode.GetString(Bytes, Offset, fn_len); Offset += fn_len;

                i = 0;
                // Children come back in stored order. Two children with the same name make
                // Dictionary.Add throw.
                while (i < doc_cnt)
                {
                    DomosNode dn = new DomosNode();
                    Offset = dn.PutBinary(Bytes, Offset);
                    Documents.Add(dn.Name, dn);
                    i++;
                }
                i = 0;
                while (i < itm_cnt)
                {
                    DomosItem item = new DomosItem();
                    Offset = item.PutBinary(Bytes, Offset);
                    Items.Add(item.Name, item);
                    i++;
                }

                return Offset;
            }

            #endregion

            #region IInstanceFunctions<DomosNode> Member

            /// <summary>
            /// A null name returns the node itself. An unknown name returns null rather than
            /// throwing.
            /// </summary>
            public DomosNode GetNode(DomosNode Data, string Name)
            {
                if (Name == null) { return Data; }
                if (!Data.Documents.ContainsKey(Name)) { return null; }
                return Data.Documents[Name];
            }

            /// <summary>
            /// Index access throws unconditionally, because children are only addressable by name.
            /// </summary>
            public DomosNode GetNode(DomosNode Data, int Index)
            {
                throw new System.Exception("DoMOS is using Dictionary<..> to hold data!");
            }

            public Type GetNodeType(DomosNode Node)
            {
                throw new System.Exception("In DoMOS not needed!");
            }

            /// <summary>
            /// Returns null for a null or unknown name.
            /// </summary>
            public DomosItem GetValue(DomosNode Data, string Name)
            {
                if (Name == null) { return null; }
                if (!Data.Items.ContainsKey(Name)) { return null; }
                return Data.Items[Name];
            }

            /// <summary>
            /// Count of a named child: its sub-document count if it has any, otherwise its value
            /// count. An unknown name throws KeyNotFoundException.
            /// </summary>
            public int GetCount(DomosNode Data, string Name)
            {
                DomosNode dn = Data.Documents[Name];
                if (dn.Documents.Count > 0) { return dn.Documents.Count; } else { return dn.Items.Count; }
            }

            public Type GetDataType(DomosItem Data)
            {
                throw new System.Exception("Nicht implementiert für 'normale' Datenbank; in Datenbanken sind allgemein alle Datums vom gleichen Typ!");
            }


            /// <summary>
            /// Values were restored as typed objects by DomosItem.PutBinary, so most To methods
            /// below return the raw object unchanged.
            /// </summary>
            public object GetRawData(DomosItem Item)
            {
                return Item.Value;
            }

            public object ToOrdinary(object RawData, Type DataType)
            {
                return RawData;
            }

            public object ToDecimal(object RawData, Type DataType)
            {
                return RawData;
            }

            public object ToDateTime(object RawData, Type DataType)
            {
                return RawData;
            }

            public object ToStruct(object RawData, Type DataType)
            {
                throw new System.Exception("Currently not implemented!");
            }

            public object InstanceCultureInvariant(Object RawData, Type DataType, MethodInfo MI)
            {
                throw new System.Exception("In DoMOS not allowed!");
            }

            public object ToString(object RawData, Type DataType)
            {
                return RawData;
            }

            public object ToByteArray(object RawData, Type DataType)
            {
                return RawData;
            }


            /// <summary>
            /// Accepts an enum instance (returned as is), a string "TypeName:Value" (the type is
            /// resolved first), a bare name parsed against DataType, or a boxed int. The int form
            /// is what an enum value becomes when DomosItem.PutBinary fails to parse it and returns
            /// 0.
            /// </summary>
            public Object ToEnum(Object RawData, System.Type DataType)
            {
                Object obj = RawData;
                string[] splitstrings;

                System.Type objType = obj.GetType();
                if (objType.BaseType == typeof(Enum))
                {
                    return obj;
                }

                // Example: "Red" with DataType set to an enum that has a member Red parses
                // directly against DataType. Only text with a colon names its own type.
                if (objType == typeof(string))
                {
                    splitstrings = (obj as string).Split(':');
                    if (splitstrings.Length > 1)
                    {
                        objType = Creator.GetType(splitstrings[0], true);
                        return Enum.Parse(objType, splitstrings[1]);
                    }
                    else
                    {
                        return Enum.Parse(DataType, splitstrings[0]);
                    }
                }

                // Unboxing with (int) needs a boxed Int32 exactly. Any other boxed numeric type
                // throws InvalidCastException here.
                obj = TransformInt.IntToEnum((int)obj, DataType);
                return obj;
            }

            public object ToType(object RawData, Type DataType)
            {
                return RawData;
            }

            /// <summary>
            /// Parses the invariant-culture string produced by MapFont.
            /// </summary>
            public object ToFont(object RawData, Type DataType)
            {
                string rd = (RawData as string);
                return System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertFromString(null,
                                                                                                                        System.Globalization.CultureInfo.InvariantCulture,
                                                                                                                        rd);
            }


            /// <summary>
            /// Both flags always read false, and setting them has no effect.
            /// </summary>
            public bool UseDataType { get { return false; } set { return; } }

            public bool UseCultureInvariant { get { return false; } set { return; } }

            #endregion

            #region IClassToInstanceTransformer<DomosNode> Member

            /// <summary>
            /// Keyed by the value's name, so adding the same name twice throws.
            /// </summary>
            public void AddItem(DomosItem Value)
            {
                Items.Add(Value.Name, Value);
            }

            /// <summary>
            /// Maps a single value through the dispatcher and adds it under Name. A duplicate name
            /// throws from Dictionary.Add.
            /// </summary>
            public void AddValue(string Name, object Data)
            {
                DomosItem value = new ClassToMappingDispatcher<DomosNode, DomosItem, DomosNode>(this).TypeDispatcher<DomosItem>(Data);
                value.Name = Name;


                this.Items.Add(Name, value);
            }

            public void AddDocument(DomosNode Data)
            {
                this.Documents.Add(Data.Name, Data);
            }

            /// <summary>
            /// Maps Data into a fresh node named Name, takes over the mapped dictionaries, and adds
            /// the node as a child. A duplicate name throws.
            /// </summary>
            public void AddDocument(string Name, object Data)
            {
                DomosNode document, newdoc;
                ClassToMappingDispatcher<DomosNode, DomosItem, DomosNode> ctmd = new ClassToMappingDispatcher<DomosNode, DomosItem, DomosNode>(this);

                newdoc = new DomosNode() { Name = Name };
                document = ctmd.TypeDispatcher<DomosNode>(Data);
                newdoc.Name = Name;
                newdoc.Documents = document.Documents;
                newdoc.Items = document.Items;
                this.Documents.Add(Name, newdoc);
            } 
            #endregion

            #region IToInstanceTransformer<DomosNode> Member

            /// <summary>
            /// Rebuilds a T from this node. The dispatcher reads the tree through GetNode, GetValue
            /// and the To methods above.
            /// </summary>
            public T GetInstance<T>()
            {
                return new ClassToInstanceDispatcher<DomosNode, DomosItem, DomosNode>(this).TypeDispatcher<T>(this);
            }

            #endregion
        }
        #endregion
        #region DomosItem
        /// <summary>
        /// Named leaf value with its binary encoding: a 10-byte header (type tag 4, value length 4,
        /// name length 2), then the name as UTF-16, then the value bytes.
        /// </summary>
        public class DomosItem
        {
            public string Name;
            public object Value;

            /// <summary>
            /// Holds the runtime class of a Type object, so that GetBinaryRepresentation can
            /// recognise a Value that is itself a Type and tag it ItemTypes.Type.
            /// </summary>
            private static System.Type microsofts_shit_type = typeof(System.Type).GetType();

            /// <summary>
            /// Example: name "Age" with an int value gives 4 + 4 + 2 + 6 + 4 = 20 bytes. A null
            /// Name makes Name.Length throw.
            /// </summary>
            public unsafe void GetBinary(ArrayBuffer ArrayBuffer)
            {
                byte[] bt;
                byte[] it;
                int Type = GetBinaryRepresentation(out bt);

                // Values up to 256 bytes go into the same array right after the name. Larger
                // values get a header-and-name array and are then added as their own chunk.
                if(bt.Length <= 256)
                {
                    it = new byte[sizeof(int) +
                                  sizeof(int) +
                                  sizeof(short) +
                                  (this.Name.Length << 1) +
                                  bt.Length];
                }
                else
                {
                    it = new byte[sizeof(int) +
                                  sizeof(int) +
                                  sizeof(short) + 
                                  (this.Name.Length << 1)];
                }

                ArrayBuffer.Add(it);

                fixed (byte* pb = it)
                {
                    byte* pt = pb;

                    *((int*)pt) = Type; pt += 4;
                    *((int*)pt) = bt.Length; pt += 4;
                    *((short*)pt) = (short)this.Name.Length; pt += 2;

                    lannevik.Transform.Copy.CopyChars(this.Name, (char*)pt);
                    // Moves past the name before copying, so the value starts at header + 2 * name
                    // length, where PutBinary looks for it.
                    if(bt.Length <= 256)
                    {
                        pt += (this.Name.Length << 1);
                        lannevik.Transform.Copy.CopyBytes(bt, pt);
                    }
                    else
                    {
                        // The large value follows the header chunk directly. PutBinary reads it
                        // right after the name in both cases, using the length from the header.
                        ArrayBuffer.Add(bt);

                    }
                }
            }

            /// <summary>
            /// Picks the tag and bytes from the runtime type. A null Value throws at GetType.
            /// Primitive types outside the eleven listed (sbyte, IntPtr, UIntPtr) and any other
            /// unlisted type end in the exception.
            /// </summary>
            unsafe int GetBinaryRepresentation(out byte[] Bytes)
            {
                Type type = Value.GetType();
                if (type.IsPrimitive)
                {
                    if (Value is byte) { Bytes = BitConverter.GetBytes((byte)Value); return ItemTypes.Byte; }
                    if (Value is bool) { Bytes = BitConverter.GetBytes((bool)Value); return ItemTypes.Bool; }
                    if (Value is char) { Bytes = BitConverter.GetBytes((char)Value); return ItemTypes.Char; }
                    if (Value is short) { Bytes = BitConverter.GetBytes((short)Value); return ItemTypes.ShortInt; }
                    if (Value is ushort) { Bytes = BitConverter.GetBytes((ushort)Value); return ItemTypes.UnsignedShortInt; }
                    if (Value is int) { Bytes = BitConverter.GetBytes((int)Value); return ItemTypes.Integer; }
                    if (Value is uint) { Bytes = BitConverter.GetBytes((uint)Value); return ItemTypes.UnsignedInteger; }
                    if (Value is long) { Bytes = BitConverter.GetBytes((long)Value); return ItemTypes.Long; }
                    if (Value is ulong) { Bytes = BitConverter.GetBytes((ulong)Value); return ItemTypes.UnsignedLong; }
                    if (Value is float) { Bytes = BitConverter.GetBytes((float)Value); return ItemTypes.Single; }
                    if (Value is double) { Bytes = BitConverter.GetBytes((double)Value); return ItemTypes.Double; }
                    throw new System.Exception("No known binary representation for this type: " + type.ToString());
                }
                else
                {
                    if (type == typeof(string))
                    {
                        // Strings are stored as UTF-16 without a terminator. Their length comes
                        // only from the header's value size.
                        Bytes = System.Text.Encoding.Unicode.GetBytes((string)Value);
                        return ItemTypes.String;
                    }
                    else if (Value is decimal)
                    {
                        // The 16 bytes of the decimal are copied raw from memory, and PutBinary
                        // reads them back the same way.
                        Bytes = new byte[16];
                        fixed (byte* pi = Bytes)
                        {
                            *((decimal*)pi) = (decimal)Value;
                        }
                        return ItemTypes.Decimal;
                    }
                    else if (Value is DateTime)
                    {
                        // Only the ticks are stored, so the DateTime's Kind is not kept. PutBinary
                        // rebuilds with new DateTime(ticks), whose Kind is Unspecified.
                        Bytes = BitConverter.GetBytes(((DateTime)Value).Ticks);
                        return ItemTypes.DateTime;
                    }
                    else
                    {
                        System.Type BaseType = type.BaseType;
                        // Enum types have System.Enum as their base type and are stored as
                        // "AssemblyQualifiedName:MemberName" text.
                        if (BaseType == typeof(Enum)) { return BinaryItemRepresentation(Value as Enum, type, out Bytes); }
                        // Runtime Type objects match either test and are stored by FullName.
                        if (BaseType == typeof(System.Reflection.TypeInfo) || type == microsofts_shit_type) { return BinaryItemRepresentation(Value as Type, out Bytes); }
                        // Among arrays only byte[] is handled. Any other array type reaches the
                        // exception below.
                        if (BaseType == typeof(Array))
                        {
                            if (type == typeof(byte[])) { return BinaryArrayRepresentation(Value as byte[], out Bytes); }
                        }
                    }
                    throw new System.Exception("No known binary representation for this type: " + type.ToString());
                }
            }

            /// <summary>
            /// Macht aus dem <c>string</c>-Inhalt Unicode
            /// </summary>
            public unsafe int BinaryStringRepresentation(string Data, out byte[] Bytes)
            {
                // Two bytes per char, copied as raw UTF-16 code units: "ab" becomes 4 bytes.
                int len = Data.Length << 1;
                Bytes = new byte[len];

                fixed (byte* pb = Bytes)
                {
                    char* pc = (char*)pb;

                    fixed (char* chs = Data) { Copy.CopyChars(chs, pc, Data.Length); }
                }
                return ItemTypes.String;
            }

            /// <summary>
            /// Writes "AssemblyQualifiedName:Name" as UTF-16. PutBinaryEnum splits the text at ':'
            /// and parses the member back.
            /// </summary>
            public unsafe int BinaryItemRepresentation(Enum Data, Type EnumType, out byte[] Bytes)
            {
                string tmp;

                // Data.ToString() gives the member name, a comma list for combined flags, or
                // digits for an undefined value, and Enum.Parse accepts each of these forms.
                tmp = EnumType.AssemblyQualifiedName + ":" + Data.ToString();
                int len = tmp.Length << 1;
                Bytes = new byte[len];

                fixed (byte* pb = Bytes)
                {
                    char* pc = (char*)pb;
                    fixed (char* chs = tmp) { Copy.CopyChars(chs, pc, tmp.Length); }
                }
                return (ItemTypes.Enum);
            }

            public unsafe int BinaryItemRepresentation(Type Data, out byte[] Bytes)
            {
                string tmp;
                // Only FullName is stored. On load, System.Type.GetType with a name that has no
                // assembly part searches only the calling assembly and the core library, and
                // otherwise returns null.
                tmp = Data.FullName;
                int len = tmp.Length << 1;
                Bytes = new byte[len];

                fixed (byte* pb = Bytes)
                {
                    char* pc = (char*)pb;
                    fixed (char* chs = tmp) { Copy.CopyChars(chs, pc, tmp.Length); }
                }
                return ItemTypes.Type;
            }

            /// <summary>
            /// Writes a 4-byte length prefix, then the bytes: a 3-byte array becomes 7 bytes, and 7
            /// is what the item header records as value size.
            /// </summary>
            public int BinaryArrayRepresentation(byte[] Data, out byte[] Bytes)
            {
                Bytes = new byte[Data.Length + 4];
                Copy.CopyInt32(Bytes, 0, Data.Length);
                Copy.CopyUnmanaged<byte>(Data, 0, Bytes, 4, Data.Length);
                return (ItemTypes.ByteArray);
            }




            #region PutBinary
            /// <summary>
            /// Reads one item written by GetBinary and returns the offset past its value. Example:
            /// for "Age" starting at 0, the name occupies 10 to 15, the int starts at 16, and the
            /// call returns 20.
            /// </summary>
            internal int PutBinary(byte[] Bytes, int Offset)
            {
                int Type = BitConverter.ToInt32(Bytes, Offset); Offset += 4;
                int ValSiz = BitConverter.ToInt32(Bytes, Offset); Offset += 4;
                // The stored count is in chars, and shifting it left by one gives the byte length
                // of the name.
                int fnl = BitConverter.ToInt16(Bytes, Offset) << 1; Offset += 2;
                Name = System.Text.Encoding.Unicode.GetString(Bytes, Offset, fnl); Offset += fnl;
                // Rejects a negative size or one running past the buffer before any value is
                // decoded.
                if (ValSiz < 0 || ValSiz > Bytes.Length - Offset)
                {
                    throw new System.ArgumentOutOfRangeException(nameof(Bytes), "Value size exceeds the available data.");
                }
                // The decoded value replaces Value. The name was already taken from the same
                // record above.
                this.Value = PutBinary(Type, Bytes, Offset, ValSiz);
                Offset += ValSiz;

                return Offset;
            }

            /// <summary>
            /// Fixed-width types read their own width from Offset and ignore Size. Only string,
            /// Enum, Type and ByteArray use Size.
            /// </summary>
            public unsafe object PutBinary(int Type, byte[] Bytes, int Offset, int Size)
            {
                object ret;

                switch (Type)
                {
                    case ItemTypes.String: return System.Text.Encoding.Unicode.GetString(Bytes, Offset, Size);
                    case ItemTypes.Byte: return Bytes[Offset];
                    case ItemTypes.Bool: return BitConverter.ToBoolean(Bytes, Offset);
                    case ItemTypes.Char: return BitConverter.ToChar(Bytes, Offset);
                    case ItemTypes.ShortInt: return BitConverter.ToInt16(Bytes, Offset);
                    case ItemTypes.UnsignedShortInt: return BitConverter.ToUInt16(Bytes, Offset);
                    case ItemTypes.Integer: return BitConverter.ToInt32(Bytes, Offset);
                    case ItemTypes.UnsignedInteger: return BitConverter.ToUInt32(Bytes, Offset);
                    case ItemTypes.Long: return BitConverter.ToInt64(Bytes, Offset);
                    case ItemTypes.UnsignedLong: return BitConverter.ToUInt64(Bytes, Offset);
                    case ItemTypes.Single: return BitConverter.ToSingle(Bytes, Offset);
                    case ItemTypes.Double: return BitConverter.ToDouble(Bytes, Offset);
                    case ItemTypes.Decimal:
                        // The decimal is read through a raw pointer, which has no array bounds
                        // check, so the 16 bytes are checked against the buffer here first.
                        if (Offset < 0 || Bytes.Length - Offset < sizeof(decimal))
                        {
                            throw new System.ArgumentOutOfRangeException(nameof(Offset), "Decimal value exceeds the available data.");
                        }
                        fixed (byte* pb = Bytes) { return *((decimal*)(pb + Offset)); }
                    case ItemTypes.DateTime: return new DateTime(BitConverter.ToInt64(Bytes, Offset));
                    // Any failure while resolving or parsing the enum yields a boxed 0 instead of
                    // an exception, and DomosNode.ToEnum turns that int into the target enum.
                    case ItemTypes.Enum:
                        try
                        {
                            ret = PutBinaryEnum(Bytes, Offset, Size);
                        }
                        catch
                        {
                            ret = 0;
                        }
                        return ret;
                    case ItemTypes.Type: return PutBinaryType(Bytes, Offset, Size);
                    case ItemTypes.ByteArray: return PutBinaryArray(Bytes, Offset, Size);
                }

                // An unknown tag ends decoding, and the message uses ItemTypes.ToString, which
                // says "Unknown" for unlisted tags.
                throw new System.Exception("No known transformation for this type: " + ItemTypes.ToString(Type));
            }
            /// <summary>
            /// The type name is resolved with System.Type.GetType. A null result makes Enum.Parse
            /// throw, and the caller catches that and returns 0.
            /// </summary>
            private object PutBinaryEnum(byte[] Bytes, int Offset, int Size)
            {
                string[] type_value = System.Text.Encoding.Unicode.GetString(Bytes, Offset, Size).Split(':');
                return Enum.Parse(System.Type.GetType(type_value[0]), type_value[1]);
            }

            /// <summary>
            /// Returns null when the stored FullName cannot be resolved.
            /// </summary>
            private object PutBinaryType(byte[] Bytes, int Offset, int Size)
            {
                string str = System.Text.Encoding.Unicode.GetString(Bytes, Offset, Size);
                return System.Type.GetType(str);
            }

            /// <summary>
            /// Checks that the 4-byte prefix fits, then that the prefix is within Size - 4. With
            /// Size 7, a prefix of 3 is accepted and a prefix of 5 throws.
            /// </summary>
            private object PutBinaryArray(byte[] Bytes, int Offset, int Size)
            {
                if (Offset < 0 || Size < 4 || Size > Bytes.Length - Offset)
                {
                    throw new System.ArgumentOutOfRangeException(nameof(Size), "Array value exceeds the available data.");
                }
                int len = Copy.CopyInt32(Bytes, Offset);
                if (len < 0 || len > Size - 4)
                {
                    throw new System.ArgumentOutOfRangeException(nameof(Size), "Array length exceeds the value size.");
                }
                byte[] data = new byte[len];
                Copy.CopyUnmanaged<byte>(Bytes, Offset + 4, data, 0, len);
                return data;
            }
            #endregion

            public DomosItem() { }
            public DomosItem(string Name, object Value)
            {
                this.Name = Name;
                this.Value = Value;
            }
            /// <summary>
            /// Throws when Value is null, because ToString and GetType are called on it.
            /// </summary>
            public override string ToString()
            {
                return this.Value.ToString() + "[" + this.Value.GetType().ToString() + "];";
            }
        }
        #endregion

        /// <summary>
        /// Gate with a single slot. Connect waits on it, and ConnectFailed and Disconnect release
        /// it. Trace: A connects (requests 1, slot taken), B blocks in WaitOne (requests 2), A
        /// disconnects (requests 1, slot released, file stays open), B gets "already connected", B
        /// disconnects (requests 0, file closed, slot released).
        /// </summary>
        private readonly System.Threading.Semaphore connection_used = new System.Threading.Semaphore(1, 1);

        /// <summary>
        /// Status: verbunden mit einer Datenbank, ja, nein
        /// </summary>
        private bool is_connected = false;

        /// <summary>
        /// Name des Modules, welches als erstes DB-Initialisiert
        /// </summary>
        private string module_name = null;

        /// <summary>
        /// Info: Wieviele Requests
        /// </summary>
        private int connection_requests = 0;

        /// <summary>
        /// <c>0</c> = schließen nach beendeten Requests wenn möglich, <c>1</c> = immer, <c>-1</c> interner Wert für Schließen
        /// </summary>
        private int hold_connection = 0;

        /// <summary>
        /// Info: <c>Dispose</c> wurde aufgerufen und läuft...
        /// </summary>
        private bool is_disposing = false;

        #region Datenbank
        /// <summary>
        /// Datenbankdateiname der geöffneten oder zu öffnenden Datenbank
        /// </summary>
        string db_name = null;

        /// <summary>
        /// Pfad zur Datenbankdatei
        /// </summary>
        string db_path = null;

        /// <summary>
        /// Komplettpfad mit Dateiname
        /// </summary>
        string db_path_filename = null;

        /// <summary>
        /// der Inhalt von <c>PureDoMOS.Database</c>
        /// </summary>
        Stream db_stream = null;
        #endregion

        #region Indexierung
        /// <summary>
        /// Verwaltung der Indexe für Schnellen Zugriff auf bekannte Datumsstrukturen in der DB
        /// </summary>
        DomosIndexe indexe = null;

        /// <summary>
        /// Initialisiert ist <c>false</c>
        /// </summary>
        bool index_valid = false;
        #endregion

        /// <summary>
        /// Aktuelle ID, nächste mit Db-Hit wird zu <c>current_id</c> nach prebook
        /// </summary>
        long current_id = 0;

        /// <summary>
        /// Aktuelle UserID, nächste mit Db-Hit wird zu <c>current_userid</c> nach prebook
        /// </summary>
        long current_userid = 0;

        /// <summary>
        /// Nächste gebuchte ID und UserID dieser Datenbank. Jede Datenbank hat ihre eigenen; <c>WorkingData</c>
        /// hält die Startwerte einer neuen Datenbank.
        /// </summary>
        long next_id_start = WorkingData.NextIdStart;
        long next_userid_start = WorkingData.NextUserIdStart;

        /// <summary>
        /// Schreibzugriffsart
        /// <c>Save</c> schreibt nach jeder Aktion im Hintergrund
        /// <c>Turbo</c> erfordert ein gezieltes <c>Flush</c> der Zugriffe auf die Datenbank
        /// </summary>
        WriteModes write_mode = WriteModes.Save;

        /// <summary>
        /// Speicherzugriffsart
        /// <c>Leaking</c>legt Daten an der aktuellen Stelle im Stream ab
        /// <c>Append</c>hängt Datensätze an den Stream
        /// <c>Refill</c>füllt leer gewordenen Bereichen mit Datensätzen
        /// </summary>
        StorageModes storage_mode = StorageModes.Refill;

        /// <summary>
        /// Stored document count per collection id. Each change is written straight into the
        /// counter field of that collection's slot at the offset in collection_counters_offsets.
        /// </summary>
        Dictionary<long, int> counters = new Dictionary<long, int>();
        /// <summary>
        /// Absolute file offset of each collection's 4-byte counter, that is slot start + 16.
        /// StoreIndexe and OpenIndexe set it.
        /// </summary>
        Dictionary<long, long> collection_counters_offsets = new Dictionary<long, long>();

        /// <summary>
        /// Guards changes to the id ceilings and the working-data write that persists them.
        /// </summary>
        private object id_lock = new object();

        // FOR BACKUP and RESTORE
        static public readonly string SchemataCollectionName = "SCHEMATA";


        #region INVALID_FLAG
        /// <summary>
        /// Kennzeichnung u Validität eines Blocks
        /// </summary>
        byte[] INVALID_FLAG = new byte[4];
        /// <summary>
        /// Ein Leerblock zum Auffüllen des bisherigen Blocks
        /// </summary>
        byte[] EMPTY_SPACE = new byte[WorkingData.Granularity << 2];
        #endregion

        /// <summary>
        /// Stores the int 1 in INVALID_FLAG, the same value as StorageFlags.Invalid, so RemoveData
        /// can mark a page free by overwriting its first four header bytes. HoldConnected true
        /// becomes hold_connection 1, which keeps the file open across Disconnect calls.
        /// </summary>
        public PureDoMOS(string PathFilename, bool HoldConnected = false)
        {
            hold_connection = TransformBool.BoolToInt(HoldConnected);
            PreparePathNames(PathFilename);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(1), 0, INVALID_FLAG, 0, 4);
        }

        public string Database { get { return db_path_filename; } }

        public string Name { get { return db_name; } }

        #region privates

        /// <summary>
        /// Increment the recordcount for CollectionId in the DB
        /// </summary>
        /// <param name="CollectionId"></param>
        void IncCounter(long CollectionId)
        {
            // Both counter helpers need the collection to be present in counters and
            // collection_counters_offsets, otherwise they throw KeyNotFoundException.
            SetCounter(CollectionId, counters[CollectionId] + 1);
        }
        /// <summary>
        /// decrement the recordcount for CollectionId in the DB
        /// </summary>
        /// <param name="CollectionId"></param>
        void DecCounter(long CollectionId)
        {
            SetCounter(CollectionId, counters[CollectionId] - 1);
        }

        /// <summary>
        /// set the recordcount for CollectionId in the DB
        /// </summary>
        /// <param name="CollectionId"></param>
        void SetCounter(long CollectionId, int Count)
        {
            // Updates memory and the on-disk counter at once. This moves db_stream.Position, so
            // every caller sets the position again before its next read or write.
            counters[CollectionId] = Count;

            long pos = collection_counters_offsets[CollectionId];
            db_stream.Position = pos;
            byte[] b = new byte[4];

            lannevik.Transform.UnmanagedTransform.Value<int>(b, 0, Count);
            db_stream.Write(b, 0, b.Length);
        }

        /// <summary>
        /// Returns every collection name except the internal one, in dictionary order.
        /// </summary>
        public List<string> ListCollections()
        {
            var ret = new List<string>();
            foreach (string CollectionName in indexe.collectionname_collectionid.Keys)
            {
                if (CollectionName != Firming.COLLECTIONS_COLLECTION_NAME)
                {
                    ret.Add(CollectionName);
                }
            }
            return ret;
        }

        /// <summary>
        /// The internal collection name is reported as not existing.
        /// </summary>
        public bool CollectionExists(string CollectionName)
        {
            foreach (string cname in indexe.collectionname_collectionid.Keys)
            {
                if (cname != Firming.COLLECTIONS_COLLECTION_NAME)
                {
                    if(cname == CollectionName) 
                    {
                        return true; 
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// <c>StoreIndexe()</c> schreibt die Indexes der Collections in die Datenbank
        /// </summary>
        internal void StoreIndexe()
        {
            // Rebuilds the whole slot table in memory and writes it in one piece. Slots of dropped
            // collections therefore become zero, and OpenIndexe stops at the first zero key.
            int left_index, right_index;
            long position;
            // 64 * 128 = 8192 bytes, all zero to start with, so unused slots read back as empty.
            byte[] b = new byte[Firming.COLLECTION_INDEX_ITEM_SIZE * WorkingData.MaxCollectionsIndexes];
            db_stream.Position = WorkingData.CollectionsIndexStart;

            /** *****************************************************************
             * wir ignorieren derzeit, das die COLLECTIONS_COLLECTION als Document in der Datenbank liegt!
             * Prüfungen, dazu wäre dann auch als einziges einen Indexprüfung erforderlich...
             * *****************************************************************/

            DocumentIdPositionMapper dp = indexe.collectionid_documentposition_indexe[1L];


            left_index = 0;

            foreach (long key in indexe.collectionid_collectiondata.Keys)
            {
                // Slot n starts at n * 64 in the order of collectionid_collectiondata. Collection
                // 1 is registered first by InitCollectionsIndexe and lands in slot 0.
                right_index = left_index * Firming.COLLECTION_INDEX_ITEM_SIZE;

                lannevik.Transform.UnmanagedTransform.Value<long>(b, ref right_index, key);

                // The record of collection X is found in collection 1's position map under id X. A
                // collection without such an entry throws KeyNotFoundException here.
                position = dp[key].position;

                lannevik.Transform.UnmanagedTransform.Value<long>(b, ref right_index, position);

                // Zusätzliche Informationen
                if (!counters.ContainsKey(key))
                {
                    counters.Add(key, 0);
                }

                if (collection_counters_offsets.ContainsKey(key))
                {
                    // right_index now points past id and position, so this records slot start +
                    // 16: for slot 1 that is 2048 + 80 = 2128.
                    collection_counters_offsets[key] = right_index + WorkingData.CollectionsIndexStart;
                }
                else
                {
                    collection_counters_offsets.Add(key, right_index + WorkingData.CollectionsIndexStart);
                }

                lannevik.Transform.UnmanagedTransform.Value<int>(b, ref right_index, counters[key]);
                left_index++;
            }
            db_stream.Position = WorkingData.CollectionsIndexStart;
            // Writes all 8192 bytes, including the zero slots after the last collection.
            db_stream.Write(b, 0, b.Length);

            db_stream.Flush();
        }
        /// <summary>
        /// initialisiert Map zum Suchen in der Datenbank für alle Collections
        /// </summary>
        internal void OpenIndexe()
        {
            // Loads the slot table: counters, counter offsets and, for every collection except 1,
            // its CollectionRecord with empty position and search maps. Document positions are
            // filled afterwards by the page scan in RecreateIndexe or RebuildIndexeNow.
            counters = new Dictionary<long, int>();
            collection_counters_offsets = new Dictionary<long, long>();

            int left_index, right_index;
            long key;
            byte[] b = new byte[Firming.COLLECTION_INDEX_ITEM_SIZE * WorkingData.MaxCollectionsIndexes];

            db_stream.Position = WorkingData.CollectionsIndexStart;
            db_stream.Read(b, 0, b.Length);

            for (left_index = 0; left_index < WorkingData.MaxCollectionsIndexes; left_index++)
            {
                // The literal 64 matches COLLECTION_INDEX_ITEM_SIZE.
                right_index = left_index * 64;

                key = lannevik.Transform.UnmanagedTransform.Value<long>(b, ref right_index);



                // Slots are filled from the start, so the first zero key marks the end of the
                // table.
                if (key == 0) { break; } // weil sonst kommt es zu Lesefehlern

                if (key != Firming.LEAKS_INDEX_ID)
                {
                    long position = lannevik.Transform.UnmanagedTransform.Value<long>(b, ref right_index);
                    collection_counters_offsets.Add(key, right_index + WorkingData.CollectionsIndexStart);
                    // These stored counts are reset to 0 by both callers and recounted during the
                    // page scan.
                    counters.Add(key, lannevik.Transform.UnmanagedTransform.Value<int>(b, ref right_index));

                    if (key != Firming.COLLECTIONS_COLLECTION_ID)
                    {
                        // The record is read by its file position, because collection 1's position
                        // map is still empty at this point.
                        CollectionRecord cd = ReadDocument(position).GetInstance<CollectionRecord>();

                        indexe.collectionid_collectiondata.Add(key, cd);
                        indexe.collectionname_collectionid.Add(cd.Name, key);
                        indexe.collectionid_documentposition_indexe.Add(key, new DocumentIdPositionMapper());
                        indexe.search_indexe.Add(key, new Dictionary<string, KeyMapper>());
                        // Search-Index anlegen!
                        foreach (var item in cd.IndexFieldnameAndTypes)
                        {
                            // Creates one empty value-to-ids mapper per indexed field. The page
                            // scan fills it afterwards.
                            indexe.search_indexe[key].Add(item.Key, CreateValueMultiIdMapper(key, item.Key, item.Value));
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Alle <c>IDispose</c> in den <c>DocumentIdPositionMapper</c> (auch <c>Dictionary<long, DocumentIndexItem></c>)
        /// und <c>ValueMultiIdMapper</c> wegräumen
        /// </summary>
        internal void CloseIndexe()
        {
            // Disposes every position map and search mapper. After this the old indexe must not be
            // used, and Disconnect sets it to null.
            foreach (DocumentIdPositionMapper dp in indexe.collectionid_documentposition_indexe.Values)
            {
                dp.Dispose();
            }

            foreach (var item in indexe.search_indexe.Values)
            {
                foreach (var ps in item.Values)
                {
                    ps.Dispose();
                }
            }

            // leaks must already have been assigned by InitCollectionsIndexe, or this throws.
            indexe.leaks.Dispose();
        }


        /// <summary>
        /// Disposes a collection's position map. The caller still removes the dictionary entry
        /// itself.
        /// </summary>
        void RemoveValueIdMapper(long CollectionId)
        {
            object o = indexe.collectionid_documentposition_indexe[CollectionId];
            ((dynamic)o).Dispose();
        }

        void RemoveValueMultiIdMapper(long CollectionId, string Fieldname)
        {
            RemoveValueIdMapper(CollectionId, Fieldname);
        }


        /// <summary>
        /// Disposes the mapper of one field and removes it from the collection's search index.
        /// </summary>
        void RemoveValueIdMapper(long CollectionId, string Fieldname)
        {
            object o = indexe.search_indexe[CollectionId][Fieldname];
            ((dynamic)o).Dispose();
            indexe.search_indexe[CollectionId].Remove(Fieldname);
        }

        /// <summary>
        /// Chooses the mapper key type from the field type's TypeCode. An enum field gets its
        /// underlying type's code, so an int-based enum gets ValueMultiIdMapper&lt;int&gt;.
        /// </summary>
        internal KeyMapper CreateValueMultiIdMapper(long CollectionId, string Fieldname, System.Type FieldType)
        {
            TypeCode tc = Type.GetTypeCode(FieldType);

            switch (tc)
            {
                case TypeCode.Boolean: return new ValueMultiIdMapper<bool>();
                case TypeCode.Byte: return new ValueMultiIdMapper<byte>();
                case TypeCode.SByte: return new ValueMultiIdMapper<sbyte>();
                case TypeCode.Char: return new ValueMultiIdMapper<char>();
                case TypeCode.Int16: return new ValueMultiIdMapper<short>();
                case TypeCode.UInt16: return new ValueMultiIdMapper<ushort>();
                case TypeCode.Int32: return new ValueMultiIdMapper<int>();
                case TypeCode.UInt32: return new ValueMultiIdMapper<uint>();
                case TypeCode.Int64: return new ValueMultiIdMapper<long>();
                case TypeCode.Single: return new ValueMultiIdMapper<float>();
                case TypeCode.Double: return new ValueMultiIdMapper<double>();
                case TypeCode.Decimal: return new ValueMultiIdMapper<decimal>();
                case TypeCode.DateTime: return new ValueMultiIdMapper<DateTime>();
                case TypeCode.String: return new ValueMultiIdMapper<string>();

                // Any other TypeCode, including UInt64 and Object, throws. Nullable fields report
                // Object, so they cannot be indexed.
                default: throw new System.Exception("Type not supportet: " + FieldType.ToString());
            }
        }

        /// <summary>
        /// New pages are always appended. After CreateNewDatabase the table ends at 10240 =
        /// DataStart, so the first page lands exactly there.
        /// </summary>
        long GetNewWritePosition()
        {
            if (db_stream.Length < WorkingData.DataStart)
            {
                return WorkingData.DataStart;
            }
            return db_stream.Length;
        }

        #endregion 

        #region öffnen und schließen
        public Universal.CommonStatus Connect(string ModuleName, ConnectModes ConnectMode = ConnectModes.CreateNewIfNotExists)
        {
            Logger.Write(MsgLogLevel.Debug, "PureDoMOS", "Connect initiated: " + ModuleName + " / " + ConnectMode.ToString());
            // The semaphore object doubles as the monitor for the request counter, independently
            // of its wait count.
            lock (this.connection_used)
            {
                this.connection_requests++;
            }
            // Blocks until no other connection holds the slot, or until a Disconnect with pending
            // requests releases it.
            this.connection_used.WaitOne();
            this.module_name = ModuleName;

            // On this path the slot acquired by WaitOne stays taken. The matching Disconnect call
            // releases it.
            if (is_connected) 
            {
                Logger.Write(MsgLogLevel.Normal, "PureDoMOS", "Already connected!");
                return CommonStatus.CommandSucceeded; 
            }

            try
            {
                // Each early return goes through ConnectFailed, which undoes the request count and
                // the slot.
                switch (ConnectMode)
                {
                    case ConnectModes.OpenExisting:
                        if (!lannevik.IO.File.FileExists(db_path_filename)) { return ConnectFailed(lannevik.Universal.CommonStatus.FileNotFound); }
                        break;
                    case ConnectModes.NewRequired:
                        if (lannevik.IO.File.FileExists(db_path_filename)) { return ConnectFailed(lannevik.Universal.CommonStatus.FileExists); }
                        break;
                    case ConnectModes.OverrideExisting:
                        // Deletes the file so that the open below creates a new, empty file, which
                        // is then initialised.
                        if (lannevik.IO.File.FileExists(db_path_filename) && lannevik.IO.File.Delete(db_path_filename) == false) { return ConnectFailed(lannevik.Universal.CommonStatus.DeleteFailed); }
                        break;
                }

                lannevik.IO.Directory.CreateFullPath(this.db_path);
                int Try = 0;
                // Up to 13 open attempts: Try reaches 13 on the 13th failure. The 12 pauses of 250
                // ms in between give about 3 seconds.
                do
                {
                    try
                    {
                        this.db_stream = System.IO.File.Open(this.db_path_filename, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
                    }
                    catch (System.Exception)
                    {
                        Try++;
                        Logger.Write(MsgLogLevel.Debug, "PureDoMOS", "Try connect domos (" + this.db_path_filename + ") : " + Try.ToString() + " times.");
                        if (Try > 12) { return ConnectFailed(CommonStatus.OperatingSystemError); }
                        ThreadHandling.Sleep(250);
                    }
                } while (this.db_stream == null);

                // A file shorter than 1024 bytes is treated as new and is initialised from
                // position 0.
                if (this.db_stream.Length < 1024)
                {
                    CreateNewDatabase();
                }
                else
                {
                    OpenExisitingDatabase();
                }
                this.is_connected = true;
                return CommonStatus.CommandSucceeded;

            }
            catch (System.Exception ex)
            {
                // Also releases the slot, because the exception may come from initialisation after
                // the file was opened.
                ConnectFailed(CommonStatus.OperatingSystemError);
                Logger.WriteExeption("Connect", ex);
                return CommonStatus.OperatingSystemError;
            }
        }

        /// <summary>
        /// A failed <c>Connect</c> withdraws its request and frees the connection again
        /// </summary>
        CommonStatus ConnectFailed(CommonStatus Status)
        {
            lock (this.connection_used)
            {
                this.connection_requests--;
            }
            this.connection_used.Release();
            return Status;
        }

        /// <summary>
        /// Closes only when this is the last request and no hold is active. RegularyClose decides
        /// whether the closed marker is written. Any exception yields DatabaseInconsistent.
        /// </summary>
        public Universal.CommonStatus Disconnect(Universal.CommonStatus RegularyClose = Universal.CommonStatus.Succeeded)
        {
            try
            {
                // INVALID_FLAG doubles as the instance-wide monitor that most public operations
                // take.
                lock (this.INVALID_FLAG)
                {
                    if (this.is_connected == false) { return CommonStatus.CommandSucceeded; }

                    lock (this.connection_used)
                    {
                        // vorsicht: "..()" wirft keine exception, wenn im release zu viel aufgerufen wird!
                        this.connection_requests--;
                        // With requests pending or a hold active, the slot is released and the
                        // file stays open.
                        if (this.connection_requests > 0 || this.hold_connection == 1)
                        {
                            Logger.Write(MsgLogLevel.Debug, "PureDoMOS", "Disconnect rejected: " + this.connection_requests.ToString() + " more connection requests!");
                            this.connection_used.Release();
                            return CommonStatus.CommandSucceeded;
                        }
                    }

                    // is_connected is cleared first, then pending records and the slot table are
                    // written by Flush, and only then are the mappers disposed.
                    this.is_connected = false;
                    Flush();

                    CloseIndexe();

                    // The marker is written and flushed before the stream is closed, so an
                    // interrupted close leaves it unset.
                    this.RegularyClosed = RegularyClose == CommonStatus.Succeeded;

                    db_stream.Close();
                    Logger.Write(MsgLogLevel.Debug, "PureDoMOS", "Diconnected - stream closed: " + this.module_name);

                    indexe = null;
                    // With hold_connection at -1, set by ReleaseConnection, the final release is
                    // skipped.
                    if (hold_connection == 0)
                    {
                        this.connection_used.Release();
                    }

                    return CommonStatus.CommandSucceeded;
                }
            }
            catch (System.Exception)
            {
                return CommonStatus.DatabaseInconsistent;
            }
        }

        /// <summary>
        /// Rewrites every CollectionRecord as a document of collection 1, collection 1's own record
        /// included, then the slot table. This needs an open connection, because indexe is null
        /// otherwise.
        /// </summary>
        public void Flush()
        {
            lock (this.INVALID_FLAG)
            {
                foreach (var item in indexe.collectionid_collectiondata)
                {
                    DomosDocument dd = new DomosDocument(item.Value.Name, item.Value, item.Key);
                    this.UpdateDocument(Firming.COLLECTIONS_COLLECTION_ID, dd);
                }

                StoreIndexe();

            }
        }
        public bool IsConnected { get { return is_connected; } }



        #region ist verschachtelt und verschachtelt und verschachtelt
        /// <summary>
        /// Acts only on a hold set in the constructor. The value -1 lets Disconnect pass its hold
        /// check and skip its final release, and the hold is cleared afterwards.
        /// </summary>
        public void ReleaseConnection()
        {
            // Achtung: es ist nicht gedacht, das andere Module sich bewegen...
            if (this.hold_connection != 1)
            {
                Logger.Write(MsgLogLevel.Debug, "PureDoMOS", "ReleaseConnection: holding database opened!");
                return;
            }

            Logger.Write(MsgLogLevel.Debug, "PureDoMOS", "Diconnecting");

            hold_connection = -1;
            Disconnect();
            hold_connection = 0;
        }


        /// <summary>
        /// Order matters: header text at 0, closed marker cleared, working data at 1024, in-memory
        /// indexes, a placeholder entry for collection 1, then the slot table.
        /// </summary>
        void CreateNewDatabase()
        {
            Logger.Write(MsgLogLevel.Debug, "CreateNewDatabase", "Initiatializing new database");
            this.current_id = next_id_start;
            this.current_userid = next_userid_start;

            // The header text starts at position 0, because the stream has just been opened or
            // created.
            byte[] b = System.Text.Encoding.UTF8.GetBytes(Firming.ID_STRING);
            db_stream.Write(b, 0, b.Length);
            db_stream.Flush();


            // Cleared at once, so a crash before Disconnect leaves the file marked as not
            // regularly closed.
            this.RegularyClosed = false;
            WriteWorkingData();
            InitCollectionsIndexe();
            // StoreIndexe looks up collection 1's record in this map under id 1, so an entry must
            // exist before the first table write.
            if (!indexe.collectionid_documentposition_indexe[1L].ContainsKey(1L))
            {
                indexe.collectionid_documentposition_indexe[1L].Add(1L, new DocumentIndexItem(0L, 0, 1L));
            }

            StoreIndexe();
            this.index_valid = true;
        } // ready


        /// <summary>
        /// Clears the closed marker, loads layout and id ceilings into WorkingData and the id
        /// fields, then rebuilds every in-memory index by scanning all pages.
        /// </summary>
        void OpenExisitingDatabase()
        {
            Logger.Write(MsgLogLevel.Normal, "OpenExisitingDatabase", "Open existing database");

            this.RegularyClosed = false;
            ReadWorkingData();
            InitCollectionsIndexe();
            // A Stored page whose collection id is missing from the slot table makes the scan
            // throw, and Connect reports that as OperatingSystemError.
            RecreateIndexe();
            this.index_valid = true;
        } // ready


        #endregion

        /// <summary>
        /// <c>Dispose</c>-Implementierung für <c>IDispose</c>
        /// Bei Bedarf wird die Datenbankverbindung geschlossen und das <c>Stream</c>-Objekt freigegeben
        /// </summary>
        public void Dispose()
        {
            // Runs only once. Disconnect still honours the request count and any hold, so the file
            // may stay open afterwards.
            lock (this.INVALID_FLAG)
            {
                if (this.is_disposing) { return; }
                this.is_disposing = true;
                if (this.is_connected == false) { return; }

                Disconnect();

            }
        } // ready
        #endregion

        #region Speicheroperationen
        // Problem; ein Datenbankstream kann nie parallel benutzt werden,
        // Lösung: synchronize access mit diesem Objekt
        protected static object READ_WRITE_LOCK = new object();

        /// <summary>
        /// <c>OverwriteData</c> ersetzt an der angegebenen Position den Datensatz durch die neuen Daten
        /// </summary>
        DocumentIndexItem OverwriteData(long CollectionId, StorageInfo Storage, ArrayBuffer Buffer, long Position)
        {
            // READ_WRITE_LOCK is static, so page reads and writes of all instances in the process
            // are serialized. This method writes header and payload at Position and zero-pads the
            // rest of the page. It leaves the counter unchanged.
            lock (READ_WRITE_LOCK)
            {
                long pos = Position;

                db_stream.Position = pos;
                Storage.WriteToStream(db_stream);
                Buffer.WriteToStream(db_stream);


                // Example: a 1024-byte page with a 300-byte payload leaves 1024 - 300 - 20 = 704
                // zero bytes, written in one chunk of at most 2048.
                int anz = Storage.page_size - Buffer.Size - StorageInfo.STORAGE_INFO_SIZE;
                while (anz > 0)
                {
                    int chunk = Math.Min(anz, EMPTY_SPACE.Length);
                    db_stream.Write(EMPTY_SPACE, 0, chunk);
                    anz -= chunk;
                }
                // In Turbo mode the write may stay buffered until a later flush.
                if (write_mode != WriteModes.Turbo)
                {
                    db_stream.Flush();
                }

                return new DocumentIndexItem(pos, Storage.page_size, CollectionId);
            }
        }


        /// <summary>
        /// <c>WriteNewData</c> legt einen neuen Datensatz am Ende der Datenbank an
        /// </summary>
        DocumentIndexItem WriteNewData(long CollectionId, StorageInfo Storage, ArrayBuffer Buffer)
        {
            // Appends a new page at the end of the file. The collection counter goes up first and
            // is written at once.
            lock (READ_WRITE_LOCK)
            {
                IncCounter(CollectionId);

                long position = GetNewWritePosition();

                db_stream.Position = position;

                Storage.WriteToStream(db_stream);
                Buffer.WriteToStream(db_stream);

                // Example: a 700-byte payload in a 1024-byte page leaves 1024 - 700 - 20 = 304
                // bytes, taken from EMPTY_SPACE.
                int size = Storage.page_size - Buffer.Size - StorageInfo.STORAGE_INFO_SIZE;
                db_stream.Write(EMPTY_SPACE, 0, size);
                if (write_mode != WriteModes.Turbo)
                {
                    db_stream.Flush();
                }

                return new DocumentIndexItem(position, Storage.page_size, CollectionId);

            }
        }

        /// <summary>
        /// Flushes records and the slot table when leaving any mode other than Save, so switching
        /// back from Turbo persists the buffered state.
        /// </summary>
        public WriteModes WriteMode
        {
            get { return write_mode; }
            set
            {
                lock (this.INVALID_FLAG)
                {
                    if (this.write_mode != WriteModes.Save) { Flush(); }
                    this.write_mode = value;
                }
            }
        }
        public StorageModes StorageMode { get { return storage_mode; } set { storage_mode = value; } }

        /// <summary>
        /// Returns the raw payload of a document for the binary backup. The header's collection id
        /// must match, or the read throws.
        /// </summary>
        byte[] ReadDocumentBinary(long CollectionId, long DocId)
        {
            lock (READ_WRITE_LOCK)
            {

                StorageInfo dri = new StorageInfo();

                DocumentIdPositionMapper dp = indexe.collectionid_documentposition_indexe[CollectionId];
                db_stream.Position = dp[DocId].position;

                dri.ReadFromStream(db_stream);

                if (dri.collection_id != CollectionId)
                {
                    throw new System.Exception("Document collection failed!");
                }

                return ArrayBuffer.ReadFromStream(db_stream);
            }
        }


        /// <summary>
        /// Reads through the position map and checks both the header's collection id and the
        /// decoded document id, so a stale map entry throws instead of returning the wrong
        /// document. The flags are not checked, so invalidated pages can still be read.
        /// </summary>
        DomosDocument ReadDocument(long CollectionId, long DocId)
        {
            lock (READ_WRITE_LOCK)
            {
                StorageInfo dri = new StorageInfo();
                DomosDocument dd;

                DocumentIdPositionMapper dp = indexe.collectionid_documentposition_indexe[CollectionId];
                db_stream.Position = dp[DocId].position;

                dri.ReadFromStream(db_stream);

                if (dri.collection_id != CollectionId)
                {
                    throw new System.Exception("Document collection failed!");
                }

                dd = new DomosDocument();
                dd.PutBinary(ArrayBuffer.ReadFromStream(db_stream), 0);

                // The id is known only after the payload has been decoded.
                if (dd.Id != DocId)
                {
                    throw new System.Exception("Document id failed!");
                }

                return dd;
            } // ready

        }

        /// <summary>
        /// Reads a page by file position with no collection or id check. It is used while the
        /// position maps are still being built.
        /// </summary>
        DomosDocument ReadDocument(long Position)
        {
            lock (READ_WRITE_LOCK)
            {
                DomosDocument dd;

                db_stream.Position = Position;

                StorageInfo dri = new StorageInfo();
                dri.ReadFromStream(db_stream);

                dd = new DomosDocument();
                dd.PutBinary(ArrayBuffer.ReadFromStream(db_stream), 0);

                return dd;
            } // ready
        }

        #region RemoveData
        /// <summary>
        /// <c>RemoveData</c> setzt einfach das <c>INVALID_FLAG</c>
        /// </summary>
        bool RemoveData(long CollectionId, DocumentIndexItem DII)
        {
            // Marks the page free by overwriting its first four bytes (the flags) with 1. The
            // payload stays in place. Any exception gives false, keeping the steps already done,
            // such as the counter decrement.
            lock (READ_WRITE_LOCK)
            {
                try
                {
                    DecCounter(CollectionId);

                    db_stream.Position = DII.position;
                    db_stream.Write(this.INVALID_FLAG, 0, this.INVALID_FLAG.Length);
                    if (write_mode != WriteModes.Turbo)
                    {
                        db_stream.Flush();
                    }

                    // Only Refill and Append record the freed page. In Leaking mode it is never
                    // reused.
                    if (storage_mode != StorageModes.Leaking)
                    {
                        indexe.leaks.AddLeak(DII.position, DII.page_size);
                    }

                    return true;
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
        } // ready
        #endregion

        /// <summary>
        /// Two bytes at offset 256. The getter compares them with REGUALRY_CLOSED, and the setter
        /// writes that value for true or zeros for false, flushing at once.
        /// </summary>
        bool RegularyClosed
        {
            get
            {
                lock (this.INVALID_FLAG)
                {
                    byte[] bytes = new byte[2];
                    // Reading moves the stream position, so callers must set it again before
                    // further page I/O.
                    db_stream.Position = Firming.REGUALRY_CLOSED_MARKER_OFFSET;
                    db_stream.Read(bytes, 0, bytes.Length);
                    short RC = Transform.UnmanagedTransform.Value<short>(bytes, 0);

                    return RC == Firming.REGUALRY_CLOSED;
                } // ready
            }
            set
            {
                byte[] bytes = new byte[2];
                if (value == true)
                {
                    Transform.UnmanagedTransform.Value<short>(bytes, 0, Firming.REGUALRY_CLOSED);
                }
                lock (INVALID_FLAG)
                {
                    db_stream.Position = Firming.REGUALRY_CLOSED_MARKER_OFFSET;
                    db_stream.Write(bytes, 0, bytes.Length);
                    db_stream.Flush();
                }
            }
        }



        // Working-Data Serializer 

        internal void ReadWorkingData()
        {
            // Reads the 46-byte layout in the same field order WriteWorkingData uses, replacing
            // the static WorkingData values and this instance's id ceilings.
            byte[] buff = new byte[Firming.WORK_SIZE];
            int ofs = 0;

            db_stream.Position = Firming.WORK_PLACE;
            db_stream.Read(buff, 0, Firming.WORK_SIZE);

            next_id_start = UnmanagedTransform.Value<Int64>(buff, ref ofs);
            WorkingData.Version = UnmanagedTransform.Value<Int16>(buff, ref ofs);
            WorkingData.SubVersion = UnmanagedTransform.Value<Int16>(buff, ref ofs);
            WorkingData.CollectionsIndexStart = UnmanagedTransform.Value<Int64>(buff, ref ofs);
            WorkingData.MaxCollectionsIndexes = UnmanagedTransform.Value<Int16>(buff, ref ofs);
            WorkingData.DataStart = UnmanagedTransform.Value<Int64>(buff, ref ofs);
            WorkingData.Granularity = UnmanagedTransform.Value<Int32>(buff, ref ofs);
            WorkingData.Reserved = UnmanagedTransform.Value<Int32>(buff, ref ofs);
            next_userid_start = UnmanagedTransform.Value<Int64>(buff, ref ofs);

            // Ids handed out after reopening start above the stored ceiling. Example: ceiling 110,
            // so current_id 110, and the next NextId raises the ceiling to 120 and returns 111.
            current_id = next_id_start;
            current_userid = next_userid_start;
        }

        /// <summary>
        /// Serializes the id ceilings and layout values into a zeroed 1024-byte block and writes it
        /// at WORK_PLACE with a flush. The inline comments give each field's size and running
        /// offset.
        /// </summary>
        public void WriteWorkingData()
        {
            byte[] buff = new byte[Firming.WORK_SIZE];
            int ofs = 0;


            UnmanagedTransform.Value<Int64>(buff, ref ofs, next_id_start); // 8
            UnmanagedTransform.Value<Int16>(buff, ref ofs, WorkingData.Version); // 2 10
            UnmanagedTransform.Value<Int16>(buff, ref ofs, WorkingData.SubVersion); // 2 12
            UnmanagedTransform.Value<Int64>(buff, ref ofs, WorkingData.CollectionsIndexStart); // 8 20
            UnmanagedTransform.Value<Int16>(buff, ref ofs, WorkingData.MaxCollectionsIndexes); // 2 22
            UnmanagedTransform.Value<Int64>(buff, ref ofs, WorkingData.DataStart); // 8 30
            UnmanagedTransform.Value<Int32>(buff, ref ofs, WorkingData.Granularity); // 4 34
            UnmanagedTransform.Value<Int32>(buff, ref ofs, WorkingData.Reserved); // 4 38
            UnmanagedTransform.Value<Int64>(buff, ref ofs, next_userid_start); // 8 46


            db_stream.Position = Firming.WORK_PLACE;
            db_stream.Write(buff, 0, buff.Length);
            db_stream.Flush();
        }


        /// <summary>
        /// Reads the static values, so it reports the version of the file read or created last.
        /// </summary>
        public string VersionToString()
        {
            return PureDoMOS.WorkingData.Version.ToString() + "." + PureDoMOS.WorkingData.SubVersion.ToString();
        }


        #endregion

        #region Datenbank-Größe maßnahmen von Reorganisation bis Backup
        /// <summary>
        /// <c>RemoveIndex</c> entfernt einen Indexer ohne Daten zu schmälern
        /// </summary>
        public void RemoveIndex(string CollectionName, params string[] Fieldnames)
        {
            // GetCollectionId creates the collection when the name is unknown, so this never fails
            // on a missing name.
            RemoveIndex(GetCollectionId(CollectionName), Fieldnames);
        }
        /// <summary>
        /// <c>RemoveIndex</c> entfernt einen Indexer ohne Daten zu schmälern
        /// </summary>
        public void RemoveIndex(long CollectionId, params string[] Fieldnames)
        {
            // Negative ids are ignored.
            if (CollectionId < 0) { return; }
            lock (INVALID_FLAG)
            {

                // Switching to Save flushes first when the mode was Turbo.
                this.WriteMode = WriteModes.Save;

                // Daten vorbereiten
                CollectionRecord crd = indexe.collectionid_collectiondata[CollectionId];

                foreach (var Fieldname in Fieldnames)
                {
                    // Unindexed names are skipped. For each indexed one, the field is removed from
                    // the record, the record is rewritten in collection 1, and the mapper is
                    // disposed. Stored documents stay untouched.
                    if (indexe.collectionid_collectiondata[CollectionId].IndexFieldnameAndTypes.ContainsKey(Fieldname))
                    {
                        // Änderung im CollectionRecord
                        crd.IndexFieldnameAndTypes.Remove(Fieldname);
                        DomosDocument dd = new DomosDocument("", crd, CollectionId);
                        this.UpdateDocument(Firming.COLLECTIONS_COLLECTION_ID, dd);

                        RemoveValueMultiIdMapper(CollectionId, Fieldname);
                    }
                }
                // Index in Datei schreiben
                StoreIndexe();
            }
        }

        /// <summary>
        /// Datenbank Pfade auseinander nehmen...
        /// </summary>
        void PreparePathNames(string PathFilename)
        {
            // Example: a path "dir\store.domos" gives db_path "dir", db_name "store", and the full
            // string as db_path_filename.
            this.db_path = System.IO.Path.GetDirectoryName(PathFilename);
            Text d_name = (Text)System.IO.Path.GetFileNameWithoutExtension(PathFilename);
            this.db_name = d_name.ToString();
            this.db_path_filename = PathFilename;
        }

        /// <summary>
        /// With no queries it returns every id in the collection. Otherwise it intersects the
        /// per-query lists in the order of the first one: [5, 7, 9] and [7, 9, 11] give [7, 9]. It
        /// stops early once the result is empty.
        /// </summary>
        internal List<long> QueryIndex(long CollectionId, QueryItem[] IndexedQueries)
        {
            int i;
            List<long> ret = new List<long>();
            List<long> tmp;

            if (IndexedQueries.Length == 0)
            {
                foreach (long id in indexe.collectionid_documentposition_indexe[CollectionId].Keys)
                {
                    ret.Add(id);
                }
                return ret;
            }

            for (i = 0; i < IndexedQueries.Length; i++)
            {
                tmp = QueryIndex(CollectionId, IndexedQueries[i]);
                if (i == 0)
                {
                    ret = ListClone.Clone(tmp);
                }
                else
                {
                    // Removes in place. j advances only when an id is kept, so no element is
                    // skipped.
                    int j = 0;
                    while (j < ret.Count)
                    {
                        if (!tmp.Contains(ret[j]))
                        {
                            ret.RemoveAt(j);
                        }
                        else
                        {
                            j++;
                        }
                    }
                }
                if (ret.Count == 0) { break; }

            }
            return ListClone.Clone(ret);
        }


        /// <summary>
        /// Picks the mapper key type from the indexed field's declared type. The field must be
        /// indexed, or the lookup throws KeyNotFoundException.
        /// </summary>
        internal List<long> QueryIndex(long CollectionId, QueryItem Query)
        {
            TypeCode tc = Type.GetTypeCode(indexe.collectionid_collectiondata[CollectionId].IndexFieldnameAndTypes[Query.ColumnName]);
            switch (tc)
            {
                // Alle numerischen, logischen Klassen; enum hier auch
                case TypeCode.Boolean: return QueryIndex<bool>(CollectionId, Query);
                case TypeCode.Char: return QueryIndex<char>(CollectionId, Query);
                case TypeCode.SByte: return QueryIndex<sbyte>(CollectionId, Query);
                case TypeCode.Byte: return QueryIndex<byte>(CollectionId, Query);
                case TypeCode.Int16: return QueryIndex<short>(CollectionId, Query);
                case TypeCode.UInt16: return QueryIndex<ushort>(CollectionId, Query);
                case TypeCode.Int32: return QueryIndex<int>(CollectionId, Query);
                case TypeCode.UInt32: return QueryIndex<uint>(CollectionId, Query);
                case TypeCode.Int64: return QueryIndex<long>(CollectionId, Query);
                case TypeCode.UInt64: return QueryIndex<UInt64>(CollectionId, Query);
                case TypeCode.Single: return QueryIndex<float>(CollectionId, Query);
                case TypeCode.Double: return QueryIndex<double>(CollectionId, Query);
                case TypeCode.Decimal: return QueryIndex<decimal>(CollectionId, Query);
                case TypeCode.DateTime: return QueryIndex<DateTime>(CollectionId, Query);


                // Zeichenketten
                case TypeCode.String: return QueryIndex<string>(CollectionId, Query);
                default: throw new System.Exception("Not supported type!");
            }
        }
        /// <summary>
        /// Equal is a direct dictionary lookup. The other comparisons scan every key and call
        /// CompareTo(Query.Value), which for built-in types throws unless Query.Value has exactly
        /// the key's type. For example, int keys against a boxed long throw ArgumentException.
        /// </summary>
        internal List<long> QueryIndex<T>(long CollectionId, QueryItem Query)
        {
            ValueMultiIdMapper<T> sc = indexe.search_indexe[CollectionId][Query.ColumnName] as ValueMultiIdMapper<T>;

            var keys = sc.Keys.AsQueryable();
            IQueryable<T> matches = null;
            switch (Query.CompareType)
            {
                case QueryCompareType.Equal:

                    // dynamic binds Query.Value's runtime type to the mapper's key type for this
                    // lookup.
                    if (sc.ContainsKey((dynamic)Query.Value))
                    {
                        return sc[(dynamic)Query.Value];
                    }
                    else
                    {
                        return new List<long>();
                    }

                case QueryCompareType.Less: matches = keys.Where(p => (p as IComparable).CompareTo(Query.Value) < 0); break;
                case QueryCompareType.LessOrEqual: matches = keys.Where(p => (p as IComparable).CompareTo(Query.Value) <= 0); break;
                case QueryCompareType.GreaterOrEqual: matches = keys.Where(p => (p as IComparable).CompareTo(Query.Value) >= 0); break;
                case QueryCompareType.Greater: matches = keys.Where(p => (p as IComparable).CompareTo(Query.Value) > 0); break;
                // Like is a substring test and needs string keys and a string value.
                case QueryCompareType.Like: matches = keys.Where(p => (p as string).Contains(Query.Value as string)); break;
                case QueryCompareType.NotEqual: matches = keys.Where(p => (p as IComparable).CompareTo(Query.Value) != 0); break;
            }
            var ret = new List<long>();
            foreach (T key in matches)
            {
                ret.AddRange(sc[key]);
            }
            return ret;
        }
        /// <summary>
        /// Variant over an object-keyed mapper. Comparisons cast Value to int, so Value must be a
        /// boxed Int32. The ids found are sorted and de-duplicated by TrimIdList.
        /// </summary>
        internal List<long> QueryIndex(ValueMultiIdMapper<object> MultiIdMapper, object Value, QueryItem Query)
        {
            IQueryable<KeyValuePair<object, List<long>>> matches = null;

            switch (Query.CompareType)
            {
                case QueryCompareType.Equal: matches = MultiIdMapper.AsQueryable().Where((p) => (p.Key as IComparable).CompareTo((int)Value) == 0); break;
                case QueryCompareType.Greater: matches = MultiIdMapper.AsQueryable().Where((p) => (p.Key as IComparable).CompareTo((int)Value) > 0); break;
                case QueryCompareType.GreaterOrEqual: matches = MultiIdMapper.AsQueryable().Where((p) => (p.Key as IComparable).CompareTo((int)Value) >= 0); break;
                case QueryCompareType.Less: matches = MultiIdMapper.AsQueryable().Where((p) => (p.Key as IComparable).CompareTo((int)Value) < 0); break;
                case QueryCompareType.LessOrEqual: matches = MultiIdMapper.AsQueryable().Where((p) => (p.Key as IComparable).CompareTo((int)Value) <= 0); break;
                case QueryCompareType.Like: matches = MultiIdMapper.AsQueryable().Where((p) => (p.Key as string).Contains(Value as string)); break;
            }
            List<long> ret = new List<long>();

            foreach (KeyValuePair<object, List<long>> ids_a in matches)
            {
                foreach (long id in ids_a.Value)
                {
                    ret.Add(id);
                }
            }
            return TrimIdList(ret);
        }

        /// <summary>
        /// Sorts ascending, then removes adjacent duplicates from the same list, which is also
        /// returned. [3, 1, 3, 2] becomes [1, 2, 3, 3]; the pair at indexes 2 and 3 matches, one is
        /// removed, and [1, 2, 3] is left.
        /// </summary>
        internal List<long> TrimIdList(List<long> Ids)
        {
            Generics.Sort.QuickSort.SortTyped<long>(Ids, BasicComparers.LongAscending, false);

            int p2;
            int p1 = 1;
            p2 = 0;
            while (p1 < Ids.Count)
            {
                // On a match only the earlier element is removed. p1 then points to the next
                // unchecked element, so the pointers are not advanced.
                if (Ids[p2] == Ids[p1])
                {
                    Ids.RemoveAt(p2);
                }
                else
                {
                    p1++;
                    p2++;
                }
            }

            return Ids;
        }

        /// <summary>
        /// Reads the document first, because its field values are needed to find its search
        /// entries. The read still works after RemoveData, because ReadDocument does not check the
        /// flags.
        /// </summary>
        public void RemoveDocumentFromIndex(long CollectionId, long DocId)
        {
            lock (INVALID_FLAG)
            {

                DomosDocument dd = this.ReadDocument(CollectionId, DocId);

                this.RemoveDocumentFromSearchIndex(CollectionId, dd);

                // After this the document id is gone from the position map, so reads by id fail
                // with KeyNotFoundException.
                indexe.collectionid_documentposition_indexe[CollectionId].Remove(DocId);
            }
        }

        /// <summary>
        /// For each indexed field, removes the document id from the list of its current value and
        /// drops the value when the list becomes empty. Errors, such as a missing value or a type
        /// mismatch, skip just that field.
        /// </summary>
        private void RemoveDocumentFromSearchIndex(long CollectionId, DomosDocument Doc)
        {
            lock (INVALID_FLAG)
            {
                if (indexe.search_indexe.ContainsKey(CollectionId))
                {
                    Dictionary<string, KeyMapper> search = indexe.search_indexe[CollectionId];

                    foreach (string Fieldname in search.Keys)
                    {
                        // The value comes from the stored document, so it must be the version that
                        // was indexed, not an updated one.
                        dynamic key = Doc.GetFieldValue(Fieldname);
                        try
                        {
                            dynamic si = search[Fieldname];
                            List<long> ids = ListClone.Clone<long>(si[key]);

                            if (ids.Contains(Doc.Id))
                            {
                                ids.Remove(Doc.Id);
                                if (ids.Count > 0)
                                {
                                    si[key] = ids;
                                }
                                else
                                {
                                    si.Remove(key);
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            // Ignored
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces indexe with a fresh set holding only collection 1 and an empty free-page map.
        /// </summary>
        void InitCollectionsIndexe()
        {
            counters = new Dictionary<long, int>();
            counters.Add(Firming.COLLECTIONS_COLLECTION_ID, 0);

            collection_counters_offsets = new Dictionary<long, long>();
            // Slot start + 16 of slot 0 (2048 + 16 = 2064), matching what StoreIndexe computes for
            // collection 1 as long as it stays first in collectionid_collectiondata.
            collection_counters_offsets.Add(Firming.COLLECTIONS_COLLECTION_ID, WorkingData.CollectionsIndexStart + 16);

            CollectionRecord ccd = new CollectionRecord() { Name = Firming.COLLECTIONS_COLLECTION_NAME, UID = Firming.COLLECTIONS_COLLECTION_ID };

            indexe = new DomosIndexe(this);

            this.indexe.collectionname_collectionid.Add(Firming.COLLECTIONS_COLLECTION_NAME, Firming.COLLECTIONS_COLLECTION_ID);
            this.indexe.collectionid_documentposition_indexe.Add(Firming.COLLECTIONS_COLLECTION_ID, new DocumentIdPositionMapper());
            this.indexe.collectionid_collectiondata.Add(Firming.COLLECTIONS_COLLECTION_ID, ccd);

            indexe.leaks = new LeakPositionMapper();

        }



        /// <summary>
        /// Splits the queries into those on indexed fields, answered by QueryIndex, and the rest,
        /// checked against each read document. It also hands out the collection's position map.
        /// </summary>
        void SeparateIndexedQueries(out DocumentIdPositionMapper CollectionDokumentIndex, out QueryItem[] IndexedQueries, out QueryItem[] NotIndexedQueries, long CollectionId, params QueryItem[] Queries)
        {
            // Until the index has been built, every query is treated as unindexed and an empty
            // placeholder map is returned.
            if (!this.index_valid)
            {
                IndexedQueries = new QueryItem[0];
                NotIndexedQueries = Queries;
                CollectionDokumentIndex = new DocumentIdPositionMapper();
                return;
            }

            // A null query array counts as "no conditions", which later matches every document.
            if (Queries == null) { Queries = new QueryItem[0]; }

            List<QueryItem> list_indexed;
            List<QueryItem> list_otherone;

            CollectionRecord cd;

            list_indexed = new List<QueryItem>();
            list_otherone = new List<QueryItem>();

            cd = indexe.collectionid_collectiondata[CollectionId];
            foreach (QueryItem qi in Queries)
            {
                if (cd.IndexFieldnameAndTypes.ContainsKey(qi.ColumnName))
                {
                    list_indexed.Add(qi);
                }
                else
                {
                    list_otherone.Add(qi);
                }
            }

            CollectionDokumentIndex = indexe.collectionid_documentposition_indexe[CollectionId];
            IndexedQueries = list_indexed.ToArray();
            NotIndexedQueries = list_otherone.ToArray();
        }

        #endregion

        #region Collections im Allgemeinen

        /// <summary>
        /// Erstellt die neue Collection
        /// </summary>
        public long AddCollection(string CollectionName)
        {
            // Collections share the document id sequence through NextId. An existing name returns
            // its id without any write. Search indexes are created only when AddIndex runs.
            lock (this.INVALID_FLAG)
            {
                this.WriteMode = WriteModes.Save;

                if (indexe.collectionname_collectionid.ContainsKey(CollectionName))
                {
                    return indexe.collectionname_collectionid[CollectionName];
                }

                var uid = NextId();

                CollectionRecord ccd = new CollectionRecord() { Name = CollectionName, UID = uid };

                indexe.collectionname_collectionid.Add(CollectionName, uid);
                indexe.collectionid_documentposition_indexe.Add(uid, new DocumentIdPositionMapper());
                indexe.collectionid_collectiondata.Add(uid, ccd);

                DomosDocument dd = new DomosDocument(CollectionName, ccd, uid);
                // The record is stored in collection 1 under the new collection's id, which is
                // where StoreIndexe looks it up.
                StoreDocument(Firming.COLLECTIONS_COLLECTION_ID, dd);
                StoreIndexe();
                IncCounter(Firming.COLLECTIONS_COLLECTION_ID);
                return uid;
            }
        } // ready

        /// <summary>
        /// <c>AddCollection</c> gibt die Möglichkeit eine Collection direkt komplett anzulegen...
        /// Das ist vorallem dann wichtig, wenn bereits mit Indexes gerechnet wird...!
        /// </summary>
        long AddCollection(CollectionRecord Collection)
        {
            // Recreates a collection under its original UID, with its index definitions, for clone
            // and restore. UID 1 is skipped, because the internal collection always exists.
            if (Collection.UID == Firming.COLLECTIONS_COLLECTION_ID) { return Firming.COLLECTIONS_COLLECTION_ID; }

            lock (INVALID_FLAG)
            {
                this.WriteMode = WriteModes.Save;

                if (!indexe.collectionname_collectionid.ContainsKey(Collection.Name))
                {
                    indexe.collectionname_collectionid.Add(Collection.Name, Collection.UID);
                }
                if (!indexe.collectionid_documentposition_indexe.ContainsKey(Collection.UID))
                {
                    indexe.collectionid_documentposition_indexe.Add(Collection.UID, new DocumentIdPositionMapper());
                }

                DomosDocument dd;

                // The field list is copied before the record's dictionary is cleared, so AddIndex
                // finds the fields missing and builds and fills their mappers.
                FieldNameAndType[] fnts = FieldNameAndType.FieldNameAndTypes(Collection.IndexFieldnameAndTypes);


                // If the UID is already registered, the existing in-memory record is kept, and
                // AddIndex skips fields it already indexes.
                if (!indexe.collectionid_collectiondata.ContainsKey(Collection.UID))
                {
                    Collection.IndexFieldnameAndTypes.Clear();
                    indexe.collectionid_collectiondata.Add(Collection.UID, Collection);
                }
                dd = new DomosDocument(Collection.Name, Collection, Collection.UID);
                StoreDocument(Firming.COLLECTIONS_COLLECTION_ID, dd);
                StoreIndexe();
                IncCounter(Firming.COLLECTIONS_COLLECTION_ID);
                AddIndex(Collection.UID, fnts);

                return Collection.UID;
            }
        } // ready

        /// <summary>
        /// With CreateIfNotExists false, an unknown name throws KeyNotFoundException from the
        /// indexer below.
        /// </summary>
        public long GetCollectionId(string CollectionName, bool CreateIfNotExists = true)
        {
            lock (this.INVALID_FLAG)
            {
                if (!indexe.collectionname_collectionid.ContainsKey(CollectionName))
                {
                    if (CreateIfNotExists) { return AddCollection(CollectionName); }
                }
                return indexe.collectionname_collectionid[CollectionName];
            }
        }

        /// <summary>
        /// Dropping an unknown name counts as success.
        /// </summary>
        public CommonStatus DropCollection(string CollectionName)
        {
            if (!indexe.collectionname_collectionid.Keys.Contains(CollectionName))
            {
                return CommonStatus.CommandSucceeded;
            }
            return DropCollection(CollectionName, indexe.collectionname_collectionid[CollectionName]);
        } // ready

        /// <summary>
        /// Order: remove indexes (rewrites the record), invalidate every page, clear and dispose
        /// the position map, forget the in-memory entries and counters, then rewrite the slot table
        /// without this collection.
        /// </summary>
        CommonStatus DropCollection(string CollectionName, long CollectionId)
        {

            lock (this.INVALID_FLAG)
            {
                this.WriteMode = WriteModes.Save;
                // ---

                // Indexierung freigeben
                CollectionRecord dbc = indexe.collectionid_collectiondata[CollectionId];
                // Keys are copied with ToArray, because RemoveIndex removes entries from this same
                // dictionary while looping.
                this.RemoveIndex(CollectionId, dbc.IndexFieldnameAndTypes.Keys.ToArray());

                // Data löschen vorbereiten
                DocumentIdPositionMapper dp = indexe.collectionid_documentposition_indexe[CollectionId];

                foreach (DocumentIndexItem dii in dp.Values)
                {
                    RemoveData(CollectionId, dii);
                }
                dp.Clear();
                this.RemoveValueIdMapper(CollectionId);

                indexe.collectionid_documentposition_indexe.Remove(CollectionId);
                indexe.collectionid_collectiondata.Remove(CollectionId);
                indexe.collectionname_collectionid.Remove(CollectionName);
                this.counters.Remove(CollectionId);
                this.collection_counters_offsets.Remove(CollectionId);

                this.StoreIndexe();
                return CommonStatus.CommandSucceeded;
            }
        } // ready


        #endregion

        #region Index

        /// <summary>
        /// Neue Succesindexierung
        /// </summary>
        public void AddIndex(string CollectionName, params FieldNameAndType[] Fields)
        {
            // Resolves or creates the collection by name, then indexes it by id.
            AddIndex(GetCollectionId(CollectionName), Fields);
        }
        /// <summary>
        /// Neue Succesindexierung
        /// </summary>
        public void AddIndex(long CollectionId, params FieldNameAndType[] Fields)
        {
            // Only fields not indexed yet get a mapper. The record is rewritten and the table
            // stored, and then every existing document is read to fill the new mappers.
            CollectionRecord cc;
            List<FieldNameAndType> Fielles = new List<FieldNameAndType>();

            lock (INVALID_FLAG)
            {
                this.WriteMode = WriteModes.Save;

                // Und los gehts
                cc = indexe.collectionid_collectiondata[CollectionId];

                foreach (FieldNameAndType Field in Fields)
                {
                    // Re-adding an indexed field is ignored, so its type cannot be changed this
                    // way.
                    if (!cc.IndexFieldnameAndTypes.ContainsKey(Field.Name))
                    {
                        Fielles.Add(Field);
                        cc.IndexFieldnameAndTypes.Add(Field.Name, Field.Type);
                        if (!indexe.search_indexe.ContainsKey(CollectionId))
                        {
                            indexe.search_indexe.Add(CollectionId, new Dictionary<string, KeyMapper>());
                        }
                        indexe.search_indexe[CollectionId].Add(Field.Name, CreateValueMultiIdMapper(CollectionId, Field.Name, Field.Type));
                    }
                }
                DomosDocument dd = new DomosDocument("", cc, CollectionId);
                this.UpdateDocument(Firming.COLLECTIONS_COLLECTION_ID, dd);

                this.StoreIndexe();
                // Only the newly added fields are filled, so existing mappers get no duplicate
                // ids.
                UpdateIndex(CollectionId, Fielles);
            }
        }

        /// <summary>
        /// Reads every document of the collection by position. The cost grows with the collection
        /// size.
        /// </summary>
        void UpdateIndex(long CollectionId, List<FieldNameAndType> Fields)
        {
            foreach (DocumentIndexItem dii in indexe.collectionid_documentposition_indexe[CollectionId].Values)
            {
                UpdateDocumentsIndex(CollectionId, ReadDocument(dii.position), Fields);
            }
        }

        /// <summary>
        /// Copies all indexed fields of the collection into a list and indexes the document under
        /// each.
        /// </summary>
        void AddDocumentToSearchIndex(long CollectionId, DomosDocument Doc)
        {
            List<FieldNameAndType> nfandt = new List<FieldNameAndType>();

            foreach (KeyValuePair<string, Type> key_val in indexe.collectionid_collectiondata[CollectionId].IndexFieldnameAndTypes)
            {
                nfandt.Add(new FieldNameAndType(key_val.Key, key_val.Value));
            }

            UpdateDocumentsIndex(CollectionId, Doc, nfandt);
        }

        /// <summary>
        /// Adds Doc.Id to the id list of each field's current value, creating the list on first
        /// use. Every error is swallowed, so a document whose value is null or of another type is
        /// left out of that field's index.
        /// </summary>
        void UpdateDocumentsIndex(long CollectionId, DomosDocument Doc, List<FieldNameAndType> Fields)
        {
            foreach (var FieldNameAndType in Fields)
            {
                dynamic key = Doc.GetFieldValue(FieldNameAndType.Name);

                try
                {
                    dynamic si = indexe.search_indexe[CollectionId][FieldNameAndType.Name];
                    if (!si.ContainsKey(key))
                    {
                        List<long> ids = new List<long>();
                        ids.Add(Doc.Id);
                        try
                        {
                            si.Add(key, ids);
                        }
                        catch (System.Exception)
                        {
                            // Ignored
                        }

                    }
                    else
                    {
                        // The id list is cloned, extended and stored back through the indexer, and
                        // unchanged when the id is already present.
                        List<long> ids = ListClone.Clone<long>(si[key]);

                        if (!ids.Contains(Doc.Id))
                        {
                            ids.Add(Doc.Id);
                            try
                            {
                                si[key] = ids;
                            }
                            catch (System.Exception)
                            {
                                // Ignored
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Ignored
                }
            }
        }


        #endregion

        #region eigentliche Datenabfragen

        /// <summary>
        /// Returns a new list of the ids in dictionary order. An unknown name throws
        /// KeyNotFoundException.
        /// </summary>
        public List<long> ListIDs(string CollectionName) { return ListIDs(indexe.collectionname_collectionid[CollectionName]); }
        public List<long> ListIDs(long CollectionId)
        {
            lock (INVALID_FLAG)
            {
                DocumentIdPositionMapper dp = indexe.collectionid_documentposition_indexe[CollectionId];
                List<long> ret = new List<long>();
                foreach (long key in dp.Keys)
                {
                    ret.Add(key);
                }
                return ret;
            }
        }
        /// <summary>
        /// Reads every document of the collection and returns the first whose Name matches, or null
        /// when none does.
        /// </summary>
        public DomosDocument Load(string CollectionName, string DocName)
        {
            var list = Load(indexe.collectionname_collectionid[CollectionName]);
            foreach (var one in list)
            {
                if (one.Name == DocName) { return one; }
            }
            return null;
        }

        public DomosDocument Load(string CollectionName, long DocId) { return Load(indexe.collectionname_collectionid[CollectionName], DocId); }
        /// <summary>
        /// Takes no instance lock. Page access is still serialized by READ_WRITE_LOCK inside
        /// ReadDocument.
        /// </summary>
        public DomosDocument Load(long CollectionId, long DocId)
        {
            return ReadDocument(CollectionId, DocId);
        }

        public List<DomosDocument> Load(string CollectionName) { return Load(indexe.collectionname_collectionid[CollectionName]); }
        /// <summary>
        /// Reads every document in position-map order. The first unreadable one throws out of the
        /// method.
        /// </summary>
        public List<DomosDocument> Load(long CollectionId)
        {
            lock (INVALID_FLAG)
            {
                DocumentIdPositionMapper dp = indexe.collectionid_documentposition_indexe[CollectionId];
                DomosDocument DD;
                List<DomosDocument> rDocs = new List<DomosDocument>();
                foreach (long key in dp.Keys)
                {
                    DD = ReadDocument(CollectionId, key);
                    rDocs.Add(DD);
                }
                return rDocs;
            } // ready
        }

        /// <summary>
        /// All conditions must hold (AND). A null or empty query list matches, null entries are
        /// skipped, and an error while reading a field counts as no match.
        /// </summary>
        public bool QueryCompare(DomosDocument Doc, params QueryItem[] Queries)
        {
            if (Queries == null || Queries.Length == 0) { return true; }

            object DocValue;
            foreach (QueryItem SearchItem in Queries)
            {
                if (SearchItem != null)
                {
                    try
                    {
                        DocValue = Doc.GetFieldValue(SearchItem.ColumnName);
                        if (!QueryCompare(DocValue, SearchItem)) { return false; }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks one value against every query. A range query on a value that is not IComparable
        /// is skipped rather than failing.
        /// </summary>
        public bool QueryCompare(object Value, params QueryItem[] Queries)
        {
            if (Queries == null) { return true; }

            bool sts = true;
            foreach (QueryItem Query in Queries)
            {
                if (Query != null)
                {
                    switch (Query.CompareType)
                    {
                        // Equals compares type and value: a boxed int 5 does not equal a boxed
                        // long 5.
                        case QueryCompareType.Equal: sts = Value.Equals(Query.Value); break;
                        case QueryCompareType.Greater: if (Value is IComparable) { sts = (Value as IComparable).CompareTo(Query.Value) > 0; } else { continue; } break;
                        case QueryCompareType.GreaterOrEqual: if (Value is IComparable) { sts = (Value as IComparable).CompareTo(Query.Value) >= 0; } else { continue; } break;
                        case QueryCompareType.Less: if (Value is IComparable) { sts = (Value as IComparable).CompareTo(Query.Value) < 0; } else { continue; } break;
                        case QueryCompareType.LessOrEqual: if (Value is IComparable) { sts = (Value as IComparable).CompareTo(Query.Value) <= 0; } else { continue; } break;
                        // Compares string forms: the value 12345 matches the query value 23.
                        case QueryCompareType.Like: sts = Value.ToString().Contains(Query.Value.ToString()); break;
                        case QueryCompareType.NotEqual: sts = !Value.Equals(Query.Value); break;

                    }
                    if (!sts) { return false; }
                }
            }
            return true;
        }

        #endregion

        #region Versprechungen = Erstellungen

        /// <summary>
        /// Opens the file itself, without Connect or the slot gate. It rebuilds the indexes, then
        /// closes through Disconnect with the resulting status.
        /// </summary>
        public CommonStatus RebuildIndexe()
        {
            db_stream = System.IO.File.Open(this.db_path_filename, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
            this.is_connected = true;

            ReadWorkingData();
            CommonStatus Status;
            try
            {
                Status = RebuildIndexeNow();
            }
            catch (Exception)
            {
                Status = CommonStatus.DatabaseInconsistent;
            }
            Disconnect(Status);
            return Status;
        }

        /// <summary>
        /// Disposes the old mappers, rebuilds the slot data, zeroes every counter on disk, then
        /// walks the pages from DataStart. Live pages are registered and counted, others become
        /// free pages. A duplicate document id makes Add throw.
        /// </summary>
        CommonStatus RebuildIndexeNow()
        {
            lock (this.INVALID_FLAG)
            {
                StorageInfo DRI;
                long position;
                DomosDocument dd;
                DocumentIdPositionMapper dp;


                // CloseIndexe needs the current indexe to exist.
                this.CloseIndexe();

                indexe = new DomosIndexe(this);

                // Replaces the DomosIndexe created just before.
                InitCollectionsIndexe();

                this.OpenIndexe();

                // Keys are copied with ToList, because SetCounter changes the dictionary's values
                // during the loop.
                foreach (long CollectionId in counters.Keys.ToList<long>())
                {
                    SetCounter(CollectionId, 0);
                }

                DRI = new StorageInfo();

                dd = new DomosDocument();
                position = WorkingData.DataStart;

                while (position < this.db_stream.Length)
                {
                    db_stream.Seek(position, SeekOrigin.Begin);
                    DRI.ReadFromStream(db_stream);


                    // Only pages whose flags equal Stored exactly count as live.
                    if (DRI.flags == (int)StorageFlags.Stored)
                    {
                        long CollectionId = DRI.collection_id;

                        dd.PutBinary(ArrayBuffer.ReadFromStream(db_stream), 0);

                        dp = indexe.collectionid_documentposition_indexe[CollectionId];

                        if (CollectionId == Firming.COLLECTIONS_COLLECTION_ID)
                        {
                            counters[CollectionId]++;
                            dp.Add(dd.Id, new DocumentIndexItem(position, DRI.page_size, CollectionId));
                            // nix mit Id-Zählen; Id ist bereits im Document enthalten!
                        }
                        else
                        {
                            counters[CollectionId]++;
                            dp.Add(dd.Id, new DocumentIndexItem(position, DRI.page_size, CollectionId));
                            AddDocumentToSearchIndex(CollectionId, dd);
                        }
                    } // Datensatz Inaktiv, dann zur Leakliste hinzufügen
                    else
                    {
                        indexe.leaks.AddLeak(position, DRI.page_size);
                    }
                    // Pages follow each other without gaps: a 1024-byte page at 10240 is followed
                    // by the next header at 11264.
                    position += DRI.page_size;
                }

                this.index_valid = true;
                return CommonStatus.CommandSucceeded;
            }
        }

        /// <summary>
        /// Same page walk, used on Connect: the first page seen for an id stays in the map, and
        /// later pages with the same id are left out of the position map.
        /// </summary>
        CommonStatus RecreateIndexe()
        {
            lock (INVALID_FLAG)
            {
                StorageInfo DRI;
                long position;
                long CollectionId;
                DomosDocument dd;
                DocumentIdPositionMapper dp;


                // Reads the slot table into the indexes that OpenExisitingDatabase has just
                // created.
                this.OpenIndexe();

                foreach (long Id in counters.Keys.ToList<long>())
                {
                    this.SetCounter(Id, 0);
                }

                DRI = new StorageInfo();

                position = WorkingData.DataStart; // Anfang Daten

                while (position < this.db_stream.Length)
                {
                    db_stream.Seek(position, SeekOrigin.Begin);
                    DRI.ReadFromStream(db_stream);


                    // Only the flags value Stored marks a live page. Pages invalidated by
                    // RemoveData are turned into free pages below.
                    if (DRI.flags == (int)StorageFlags.Stored)
                    {
                        CollectionId = DRI.collection_id;
                        dd = new DomosDocument(null, ArrayBuffer.ReadFromStream(db_stream));


                        // A collection id missing from the slot table throws KeyNotFoundException
                        // here.
                        dp = indexe.collectionid_documentposition_indexe[CollectionId];

                        if (CollectionId == Firming.COLLECTIONS_COLLECTION_ID)
                        {
                            // nachträgliche Anlage, weil kein Exepcion
                            if (!dp.ContainsKey(dd.Id))
                            {
                                counters[CollectionId]++;
                                dp.Add(dd.Id, new DocumentIndexItem(position, DRI.page_size, CollectionId));
                            }
                        }
                        else
                        {
                            // In every other collection the counter goes up for every live page,
                            // while the position map keeps the first page per id.
                            counters[CollectionId]++;

                            // nachträgliche Anlage, weil kein Exepcion
                            if (!dp.ContainsKey(dd.Id))
                            {
                                dp.Add(dd.Id, new DocumentIndexItem(position, DRI.page_size, CollectionId));
                            }

                            AddDocumentToSearchIndex(CollectionId, dd);
                        }
                    } // Datensatz Inaktiv, dann zur Leakliste hinzufügen
                    else
                    {
                        // Freed pages become reusable, keyed by their recorded size.
                        indexe.leaks.AddLeak(position, DRI.page_size);
                    }
                    position += DRI.page_size;
                }

                this.index_valid = true;
                return CommonStatus.CommandSucceeded;
            }
        }



        #endregion

        #region Datensätze öffentlich - privat
        /// <summary>
        /// Keeps restored ids from being handed out again. Example: ceiling 110, restoring id 500
        /// sets current_id and the ceiling to 500, and the next NextId raises the ceiling to 510
        /// and returns 501.
        /// </summary>
        private void ReserveId(long Id)
        {
            if (Id <= this.current_id) { return; }
            this.current_id = Id;
            lock (id_lock)
            {
                if (next_id_start < Id)
                {
                    next_id_start = Id;
                    WriteWorkingData();
                }
            }
        }

        /// <summary>
        /// Ids come in blocks: the ceiling is raised and persisted before the block is used.
        /// Example: current 100, ceiling 100, so the ceiling becomes 110 and 101 is returned; 102
        /// to 110 need no write, and 111 raises the ceiling to 120.
        /// </summary>
        private long NextId(int QuantityWanted = 10)
        {
            if (this.current_id >= next_id_start)
            {
                lock (id_lock)
                {
                    next_id_start += QuantityWanted;
                    WriteWorkingData();
                }
            }
            current_id++;
            return current_id;
        }
        /// <summary>
        /// <c>PreRequestIDs</c> fordert Ids
        /// </summary>
        public void PreRequestIDs(int QuantityWanted = 1024)
        {
            // Raises the ceiling ahead of time, so the next QuantityWanted ids are handed out
            // without writing working data.
            lock (id_lock)
            {
                next_id_start += QuantityWanted;
                WriteWorkingData();
            }
        }
        /// <summary>
        /// Separate sequence with the same block scheme. On a new database current 1 and ceiling 1
        /// give a ceiling of 11 and return 2.
        /// </summary>
        public long NextUserId(int QuantityWanted = 10)
        {
            if (this.current_userid >= next_userid_start)
            {
                lock (id_lock)
                {
                    next_userid_start += QuantityWanted;
                    WriteWorkingData();
                }
            }
            current_userid++;
            return current_userid;
        }



        /// <summary>
        /// The collection must already exist, otherwise the name lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public void Store(string CollectionName, DomosDocument Doc)
        {
            StoreDocument(indexe.collectionname_collectionid[CollectionName], Doc);
        }

        public CommonStatus StoreDocument(long CollectionId, DomosDocument Doc)
        {
            // A document with id 0 gets the next id before it is written.
            if (Doc.Id == 0)
            {
                Doc.Id = NextId();
            }

            try
            {
                DocumentIdPositionMapper dp = indexe.collectionid_documentposition_indexe[CollectionId];

                // Any exception, including this duplicate-id case, ends in the catch below and
                // returns DeleteFailed.
                if (dp.ContainsKey(Doc.Id))
                {
                    throw new System.Exception("Document already exists");                    
                }


                int LeakCapacity;
                long LeakOffset;

                DocumentIndexItem dii;

                ArrayBuffer ByteArray = Doc.GetBinary();

                // CurrentSize 0 makes the page size come from rounding: a 700-byte payload gets a
                // 1024-byte page.
                StorageInfo StorageIndexed = new StorageInfo(CollectionId, ByteArray.Size, 0);

                if (storage_mode == StorageModes.Refill)
                {
                    /***********************************************************************************
                     * hier ist unser Improvement; sollte also eine Page frei sein, nutze diese und
                     * schreibe auch über diese Page bis dessen Ende hinaus...
                     ***********************************************************************************/

                    (LeakOffset, LeakCapacity) = indexe.leaks.FindLeak(StorageIndexed.page_size);

                    // The free page is taken whole: needing 1024 and finding 1280, the page stays
                    // 1280 and the remainder is zero-padded.
                    if (LeakCapacity != 0)
                    {
                        StorageIndexed.page_size = LeakCapacity;
                        dii = OverwriteData(CollectionId, StorageIndexed, ByteArray, LeakOffset);
                        IncCounter(CollectionId);

                        indexe.leaks.RemoveLeak(LeakOffset, LeakCapacity);
                    }
                    else
                    {
                        dii = WriteNewData(CollectionId, StorageIndexed, ByteArray);
                    }
                }
                else
                {
                    dii = WriteNewData(CollectionId, StorageIndexed, ByteArray);
                }

                // Registered in the position map and search index only after the page write
                // succeeded.
                dp.Add(Doc.Id, dii);
                AddDocumentToSearchIndex(CollectionId, Doc);

                return CommonStatus.CommandSucceeded;
            }
            catch (Exception)
            {
                return CommonStatus.DeleteFailed;
            }
        }

        public void UpdateDocument(string CollectionName, DomosDocument Doc)
        {
            UpdateDocument(indexe.collectionname_collectionid[CollectionName], Doc);
        }

        /// <summary>
        /// Replaces a stored document, in place when it fits and elsewhere otherwise, or inserts it
        /// when its id is unknown. Old, when given, spares a read for removing the previous search
        /// entries. Collection 1 gets no search indexing.
        /// </summary>
        public CommonStatus UpdateDocument(long CollectionId, DomosDocument Doc, DomosDocument Old = null)
        {
            // An id of 0 always takes the insert path, because no stored document has id 0.
            if (Doc.Id == 0) { Doc.Id = NextId(); }
            lock (INVALID_FLAG)
            {
                try
                {
                    int LeakCapacity;
                    long LeakOffset;

                    DocumentIndexItem dii;

                    ArrayBuffer ByteArray = Doc.GetBinary();
                    DocumentIdPositionMapper dp;


                    dp = indexe.collectionid_documentposition_indexe[CollectionId];

                    if (dp.ContainsKey(Doc.Id))
                    {
                        // Bereits enthalten? Dann Update anstelle Neuanlage
                        dii = dp[Doc.Id];

                        if (CollectionId != 1)
                        {
                            // The previous field values must be removed before the new ones are
                            // added, or the id would stay listed under stale values.
                            RemoveDocumentFromSearchIndex(CollectionId, Old ?? ReadDocument(CollectionId, Doc.Id));
                        }

                        // Example with an existing 1024-byte page: a 900-byte payload needs 920 <
                        // 1024, so 1024 comes back. A 1100-byte payload needs 1120, so rounding
                        // gives 1536.
                        var StorageInfo = new StorageInfo(CollectionId, ByteArray.Size, dii.page_size);

                        // Rounding always gives at least payload + Reserved, which exceeds the old
                        // page whenever the payload did not fit, so this branch runs exactly when
                        // the payload fits in place.
                        if (StorageInfo.page_size <= dii.page_size)
                        {
                            /***************************************************************
                            * Regulär "nur" an alter Stelle überschreiben
                            ***************************************************************/
                            StorageInfo.page_size = dii.page_size;
                            dii = OverwriteData(CollectionId, StorageInfo, ByteArray, dii.position);
                        }
                        else
                        {
                            /***************************************************************
                            * Umwirtschaften...
                            * alt: als inaktiv kennzeichnen, neu einlagern oder an aktueller Position
                            ***************************************************************/

                            RemoveData(CollectionId, dii);

                            // The old page is invalidated and its counter lowered first. In Refill
                            // mode it may then be found as a free page itself if it is big enough.
                            if (storage_mode == StorageModes.Refill)
                            {
                                (LeakOffset, LeakCapacity) = indexe.leaks.FindLeak(StorageInfo.page_size);
                                if (LeakCapacity != 0)
                                {
                                    StorageInfo.page_size = LeakCapacity;

                                    // The old index item is changed before OverwriteData returns a
                                    // new item for the chosen page.
                                    dii.page_size = LeakCapacity;
                                    dii.position = LeakOffset;

                                    dii = OverwriteData(CollectionId, StorageInfo, ByteArray, dii.position);
                                    IncCounter(CollectionId);
                                    indexe.leaks.RemoveLeak(LeakOffset, LeakCapacity);
                                }
                                else
                                {
                                    dii = WriteNewData(CollectionId, StorageInfo, ByteArray);
                                }
                            }
                            else
                            {
                                dii = WriteNewData(CollectionId, StorageInfo, ByteArray);
                            }
                            // Only the relocation path changes the map. In place, position and
                            // size stay the same.
                            dp[Doc.Id] = dii;
                        }

                        if (CollectionId != 1)
                        {
                            AddDocumentToSearchIndex(CollectionId, Doc);
                        }

                        return CommonStatus.CommandSucceeded;
                    }
                    else
                    {
                        // Unknown id: the same placement rules as StoreDocument, with a page sized
                        // from scratch.
                        var StorageInfo = new StorageInfo(CollectionId, ByteArray.Size, 0);

                        if (storage_mode == StorageModes.Refill)
                        {
                            (LeakOffset, LeakCapacity) = indexe.leaks.FindLeak(StorageInfo.page_size);
                            if (LeakCapacity != 0)
                            {
                                StorageInfo.page_size = LeakCapacity;
                                dii = OverwriteData(CollectionId, StorageInfo, ByteArray, LeakOffset);
                                IncCounter(CollectionId);

                                indexe.leaks.RemoveLeak(LeakOffset, LeakCapacity);
                            }
                            else
                            {
                                dii = WriteNewData(CollectionId, StorageInfo, ByteArray);
                            }
                        }
                        else
                        {
                            dii = WriteNewData(CollectionId, StorageInfo, ByteArray);
                        }

                        dp.Add(Doc.Id, dii);
                        AddDocumentToSearchIndex(CollectionId, Doc);

                        return CommonStatus.CommandSucceeded;
                    }
                }
                catch (Exception)
                {
                    // Any exception during update or insert gives DatabaseInconsistent, with
                    // whatever was written up to that point kept.
                    return CommonStatus.DatabaseInconsistent;
                }
            }
        }

        /// <summary>
        /// Achtung: Daten werden nicht gelesen. 
        /// </summary>
        public void RemoveDocument(string CollectionName, long DocId)
        {
            // An unknown name or id throws KeyNotFoundException.
            RemoveDocument(indexe.collectionname_collectionid[CollectionName], DocId);
        }

        /// <summary>
        /// Achtung: Daten werden nicht gelesen. 
        /// </summary>
        public void RemoveDocument(long CollectionId, long DocId)
        {
            lock (INVALID_FLAG)
            {
                // The location is taken before RemoveDocumentFromIndex drops the id from the map,
                // because RemoveData still needs it.
                DocumentIndexItem dii = indexe.collectionid_documentposition_indexe[CollectionId][DocId];

                this.RemoveDocumentFromIndex(CollectionId, DocId);
                this.RemoveData(CollectionId, dii);
            }
        }
        #endregion

        #region Backup
        /// <summary>
        /// Runs the backup through a second instance connected to the same file, and returns that
        /// instance's Connect status unchanged when it fails.
        /// </summary>
        public CommonStatus BackupDatabase(ILogging Log, string TargetPathFilename, BackupType BackupType, bool Compressed = false, bool Encrypted = false, string Keycode = null)
        {
            if (Log != null) { Log.Log("Initializing"); }
            PureDoMOS other = new PureDoMOS(this.db_path_filename, false);
            CommonStatus Sts = other.Connect("BackupDatabase", ConnectModes.OpenExisting);
            if (Sts != CommonStatus.CommandSucceeded) { return Sts; }
            if (BackupType == BackupType.Binary)
            {
                Sts = other.BackupBinary(Log, TargetPathFilename, Compressed, Encrypted, Keycode);
            }
            else
            {
                Sts = other.BackupXML(Log, TargetPathFilename, Compressed, Encrypted, Keycode);
            }

            other.Disconnect();

            if (Log != null)
            {
                Log.SetDetailsEnabled(1L);
            }
            return Sts;
        }

        /// <summary>
        /// Binary format: signature text, byte 26, collection count, length-prefixed record
        /// documents, total document count, then per collection its id, document count and
        /// length-prefixed payloads.
        /// </summary>
        CommonStatus BackupBinary(ILogging Log, string TargetPathFilename, bool Compressed, bool Encrypted, string Keycode)
        {
            int anz;
            long count_all;
            long count;
            long position;
            byte[] data;
            List<long> records;
            CommonStatus Sts;


            lannevik.IO.File.Delete(TargetPathFilename);
            Stream strm = lannevik.IO.File.OpenWriteOnly(TargetPathFilename, true, false);
            // The streams are stacked so that data passes compression first and encryption second
            // before reaching the file, which RestoreBinary undoes in reverse.
            strm = new lannevik.IO.AsyncWriteStream(strm, 128, false);
            // Encryption is the outer layer of the file, as the restore reads it (decrypt, then
            // decompress).
            if (Encrypted)
            {
                strm = new lannevik.IO.EncryptStream(strm, Keycode);
                strm = new lannevik.IO.AsyncWriteStream(strm, 128, false);
            }
            if (Compressed)
            {
                strm = new lannevik.IO.CompressStream(strm);
                strm = new lannevik.IO.AsyncWriteStream(strm, 128, false);
            }

            System.IO.BinaryWriter bw = new lannevik.IO.BinaryWriter(strm);

            count_all = 0;
            count = 0;

            try
            {
                ((lannevik.IO.BinaryWriter)bw).Write((Text)"DoMOS_Backup\r\n");
                // Byte 26 ends the signature. RestoreBinary reads chars until it meets this value.
                bw.Write((byte)26);

                if (Log != null) { Log.Log("WritingCollectionsSummary"); }

                // Minus 1 leaves out collection 1, so the count equals the number of records
                // written below.
                anz = indexe.collectionname_collectionid.Count - 1;
                bw.Write(anz);
                foreach (string k in indexe.collectionname_collectionid.Keys)
                {
                    position = indexe.collectionname_collectionid[k];

                    if (position != Firming.COLLECTIONS_COLLECTION_ID)
                    {
                        // position here holds a collection id, under which that collection's
                        // record is stored in collection 1.
                        data = ReadDocumentBinary(Firming.COLLECTIONS_COLLECTION_ID, position);
                        bw.Write(data.Length);
                        bw.Write(data);
                        count_all += CountDocuments(position);
                    }
                }
                // RestoreBinary reads this total and discards it.
                bw.Write(count_all);

                if (Log != null) { Log.Log("WritingDocuments: ", count_all.ToString("###,###,###,###")); }

                foreach (var cloName in indexe.collectionname_collectionid.Keys)
                {
                    var cloID = indexe.collectionname_collectionid[cloName];

                    if (cloID != Firming.COLLECTIONS_COLLECTION_ID)
                    {
                        // An empty query list returns every document id of the collection.
                        records = QueryIndex(cloID, new QueryItem[0]);
                        if (Log != null) { Log.Log("WritingCollection", cloName + "[" + records.Count.ToString("###,###,###,###") + "]"); }

                        bw.Write(cloID);                                // Id
                        bw.Write(records.Count);                        // Recordcount

                        foreach (long doc_id in records)
                        {
                            data = ReadDocumentBinary(cloID, doc_id);
                            bw.Write(data.Length);
                            bw.Write(data);
                            count++;

                            if (Log != null)
                            {
                                Log.Progress(count, count_all);
                            }
                        }
                        if (Log != null)
                        {
                            Log.Progress(count, count_all);
                        }
                    }
                }
                // Closing the writer flushes the stream stack. The finally block closes the outer
                // stream again.
                bw.Close();
                Sts = CommonStatus.CommandSucceeded;
            }
            catch (Exception)
            {
                // Any write error returns at once, and the finally block still closes the stream.
                return CommonStatus.OperatingSystemError;
            }
            finally
            {
                try
                {
                    strm?.Close();
                }
                catch (Exception)
                {
                    Sts = CommonStatus.OperatingSystemError;
                }
            }

            if (Sts == CommonStatus.CommandSucceeded)
            {
                if (Log != null) { Log.Log("BackupDone"); }
            }
            else if (Log != null)
            {
                Log.Log("BackupFailed");
            }
            return Sts;

        }

        /// <summary>
        /// XML form: a DoMOS_Backup root with a timestamp, a CollectionsSummary of all records,
        /// then Collections with one Collection element (Name, Id, Count) per user collection,
        /// holding Document nodes.
        /// </summary>
        CommonStatus BackupXML(ILogging Log, string TargetPathFilename, bool Compressed, bool Encrypted, string Keycode)
        {
            long count_all;
            long count;
            long position;
            DomosDocument dd;
            List<long> records;
            CommonStatus Sts;

            lannevik.IO.File.Delete(TargetPathFilename);

            Stream strm = lannevik.IO.File.OpenWriteOnly(TargetPathFilename, true, false);
            strm = new lannevik.IO.AsyncWriteStream(strm, 128, false);
            // Encryption is the outer layer of the file, as the restore reads it (decrypt, then
            // decompress).
            if (Encrypted)
            {
                strm = new lannevik.IO.EncryptStream(strm, Keycode);
                strm = new lannevik.IO.AsyncWriteStream(strm, 128, false);
            }
            if (Compressed)
            {
                strm = new lannevik.IO.CompressStream(strm);
                strm = new lannevik.IO.AsyncWriteStream(strm, 128, false);
            }

            StreamWriter sw = new StreamWriter(strm);

            // This instance is replaced inside the try by a composer bound to the stream writer.
            XmlComposer comp = new XmlComposer();

            try
            {
                XmlNode data_set, collections, record, summary, document;

                comp = new XmlComposer(sw);
                data_set = new XmlNode("DoMOS_Backup", TimeStamp.Now.ToString(TimeStamp.Formats.Long));
                comp.ComposeOpening(data_set);

                if (Log != null) { Log.Log("WritingCollectionsSummary"); }

                // The summary includes collection 1's record. RestoreXML passes it to
                // AddCollection, which skips UID 1.
                summary = new XmlNode("CollectionsSummary", indexe.collectionid_collectiondata, true);
                summary.AddAttribute("Count", indexe.collectionid_collectiondata.Values.Count.ToString());
                comp.ComposeNode(summary);

                sw.Flush();

                count_all = 0;
                count = 0;

                foreach (string key in indexe.collectionname_collectionid.Keys)
                {
                    position = indexe.collectionname_collectionid[key];
                    if (position != Firming.COLLECTIONS_COLLECTION_ID)
                    {
                        count_all += CountDocuments(position);
                    }
                }

                if (Log != null) { Log.Log("WritingDocuments: ", count_all.ToString("###,###,###,###")); }

                collections = new XmlNode("Collections", null);
                // Count excludes collection 1 and drives RestoreXML's collection loop.
                collections.AddAttribute("Count", (indexe.collectionname_collectionid.Keys.Count - 1).ToString());
                comp.ComposeOpening(collections);

                foreach (string key in indexe.collectionname_collectionid.Keys)
                {
                    position = indexe.collectionname_collectionid[key];

                    if (position != Firming.COLLECTIONS_COLLECTION_ID)
                    {
                        // Documents are read one by one, written as nodes, and counted for
                        // progress.
                        records = QueryIndex(position, new QueryItem[0]);

                        if (Log != null) { Log.Log("WritingCollection", key + "[" + records.Count.ToString("###,###,###,###") + "]"); }

                        record = new XmlNode("Collection", null);

                        record.AddAttribute("Name", key);
                        record.AddAttribute("Id", position.ToString());
                        record.AddAttribute("Count", records.Count.ToString());

                        comp.ComposeOpening(record);

                        foreach (long id in records)
                        {
                            dd = ReadDocument(position, id);
                            document = new XmlNode("Document", dd, true);
                            comp.ComposeNode(document);
                            count++;

                            if (Log != null)
                            {
                                Log.Progress(count, count_all);
                            }
                        }

                        comp.ComposeClosing(record);
                        if (Log != null)
                        {
                            Log.Progress(count, count_all);
                        }
                    }
                }
                comp.ComposeClosing(collections);
                comp.ComposeClosing(data_set);
                sw.Close();
                Sts = CommonStatus.CommandSucceeded;
            }
            catch (Exception)
            {
                return CommonStatus.OperatingSystemError;
            }
            finally
            {
                try
                {
                    strm?.Close();
                }
                catch (Exception)
                {
                    Sts = CommonStatus.OperatingSystemError;
                }
            }

            if (Sts == CommonStatus.CommandSucceeded)
            {
                if (Log != null) { Log.Log("BackupDone"); }
            }
            else if (Log != null)
            {
                Log.Log("BackupFailed");
            }
            return Sts;

        }
        #endregion

        #region Optimierung
        /// <summary>
        /// Overwrites the target file, recreates every collection under its original UID with its
        /// indexes, then copies each document with its existing id. The target is disconnected even
        /// when copying fails.
        /// </summary>
        public CommonStatus  CloneRun(ILogging Log, string TargetPathFilename)
        {
            PureDoMOS domos = new PureDoMOS(TargetPathFilename, false);
            domos.Connect("CloneRun", ConnectModes.OverrideExisting);

            try
            {
                // baue die Collections auf...
                foreach (string Name in indexe.collectionname_collectionid.Keys)
                {
                    long key = indexe.collectionname_collectionid[Name];
                    CollectionRecord cd = indexe.collectionid_collectiondata[key];
                    // Collection 1 is passed too, and AddCollection skips it.
                    domos.AddCollection(cd);
                }

                // Lade Alle Daten aus den Collections
                foreach (string Name in indexe.collectionname_collectionid.Keys)
                {
                    long key = indexe.collectionname_collectionid[Name];
                    if (key != Firming.COLLECTIONS_COLLECTION_ID)
                    {
                        List<long> records = QueryIndex(key, new QueryItem[0]);
                        foreach (long Id in records)
                        {
                            DomosDocument dd = ReadDocument(key, Id);
                            // Ids are kept, so document ids stay the same in the copy.
                            domos.StoreDocument(key, dd);
                        }
                    }
                }
            }
            finally
            {
                domos.Disconnect();
            }

            return CommonStatus.CommandSucceeded;
        }

        /// <summary>
        /// Runs the clone from a second instance opened on this file.
        /// </summary>
        public CommonStatus CloneDatabase(ILogging Log, string TargetPathFilename)
        {
            PureDoMOS domos = new PureDoMOS(this.db_path_filename, false);
            domos.Connect("CloneDatabase", ConnectModes.OpenExisting);
            CommonStatus sts = domos.CloneRun(Log, TargetPathFilename);

            domos.Disconnect();

            return sts;
        }

        /// <summary>
        /// Clones to "&lt;name&gt;-clone.tmp", renames the original to "&lt;name&gt;-temp.tmp",
        /// renames the clone to the original name, then deletes the temp file. If cloning fails,
        /// nothing is renamed, and success is returned either way.
        /// </summary>
        public CommonStatus Compress(ILogging Log)
        {
            string OriginalPath = this.db_path_filename;
            string OriginalFilename;
            string CloneFilename;
            string TempFilename;
            string Directoty;

            OriginalFilename = System.IO.Path.GetFileName(OriginalPath);
            // Example: "store.domos" gives "store-clone.tmp" and "store-temp.tmp" in the same
            // directory.
            CloneFilename = System.IO.Path.GetFileNameWithoutExtension(OriginalPath) + "-clone.tmp";
            TempFilename = System.IO.Path.GetFileNameWithoutExtension(OriginalPath) + "-temp.tmp";

            Directoty = System.IO.Path.GetDirectoryName(OriginalPath) + "\\";

            if (CloneDatabase(Log, Directoty + CloneFilename) == CommonStatus.CommandSucceeded)
            {
                RenameDatabase(Directoty, OriginalFilename, TempFilename);
                RenameDatabase(Directoty, CloneFilename, OriginalFilename);
                RemoveDatabase(Directoty, TempFilename);
            }

            return CommonStatus.CommandSucceeded;
        }
        #endregion

        #region RemoveDatabase
        /// <summary>
        /// Deletes this database's file and its companion files.
        /// </summary>
        public void RemoveDatabase()
        {
            RemoveDatabase(this.db_path, System.IO.Path.GetFileName(this.db_path_filename));
        } // ready

        /// <summary>
        /// Besides the file itself, every file in the directory whose name starts with
        /// "&lt;stem&gt;." is deleted. For "store.domos" that includes "store.bak" but not
        /// "store-clone.tmp".
        /// </summary>
        void RemoveDatabase(string Path, string SourceFilename)
        {
            lannevik.IO.File.Delete(System.IO.Path.Combine(Path, SourceFilename));

            string DirName = Path;
            string Prefix = System.IO.Path.GetFileNameWithoutExtension(SourceFilename) + ".";

            (CommonStatus CmdSts, xList<DirectoryItem> Content) LstItms = lannevik.IO.Directory.ListDirectoryItems(DirName);

            List<DirectoryItem> list = LstItms.Content;
            foreach (lannevik.IO.DirectoryItem di in list)
            {
                if (di.Name.StartsWith(Prefix))
                {
                    lannevik.IO.File.Delete(di.PathFilename);
                }
            }
        } // ready
        #endregion

        #region Rename
        /// <summary>
        /// Renames the main file, then every companion "&lt;source stem&gt;.&lt;rest&gt;" to
        /// "&lt;target stem&gt;.&lt;rest&gt;".
        /// </summary>
        void RenameDatabase(string Path, string SourceFilename, string TargetFilename)
        {
            lannevik.IO.File.Rename(Path + SourceFilename, TargetFilename);
            Text AddName = new Text(System.IO.Path.GetFileNameWithoutExtension(TargetFilename));
            Text SrcParts = (Text)System.IO.Path.GetFileNameWithoutExtension(SourceFilename);

            Text newFilename;
            string DirName = Path;

            (CommonStatus CmdSts, xList<DirectoryItem> Content) LstItms = lannevik.IO.Directory.ListDirectoryItems(DirName);

            List<DirectoryItem> lst = LstItms.Content;

            foreach (lannevik.IO.DirectoryItem di in lst)
            {
                if (!di.Name.StartsWith(SrcParts.ToString() + ".")) { continue; }
                newFilename = new Text(di.Name);
                // Example: source stem "store-clone", file "store-clone.x": cutting the stem
                // length leaves ".x", and prepending the target stem "store" gives "store.x".
                newFilename.TruncateFront(SrcParts.Length);
                newFilename.Prepend(AddName);
                lannevik.IO.File.Rename(DirName, di.Name, newFilename);
            }
        } // ready
        #endregion

        #region Restore
        /// <summary>
        /// Restores into a second instance on this path opened with OverrideExisting, which deletes
        /// and recreates the file first.
        /// </summary>
        public CommonStatus RestoreDatabase(ILogging Log, string SourcePathFilename, BackupType BackupType, bool IsCompressed = false, bool IsEncrypted = false, string Keycode = null)
        {
            if (Log != null) { Log.Log("Initializing"); }
            PureDoMOS other = new PureDoMOS(this.db_path_filename, false);
            other.Connect("RestoreDatabase", ConnectModes.OverrideExisting);

            CommonStatus Sts;
            if (BackupType == BackupType.Binary)
            {
                Sts = other.RestoreBinary(Log, SourcePathFilename, IsCompressed, IsEncrypted, Keycode);
            }
            else
            {
                Sts = other.RestoreXML(Log, SourcePathFilename, IsCompressed, IsEncrypted, Keycode);
            }
            other.Disconnect();

            return Sts;
        }

        /// <summary>
        /// Reads the format written by BackupBinary: signature, collection records, then documents
        /// per collection. Collections are recreated with their UIDs and documents stored with
        /// their original ids.
        /// </summary>
        public CommonStatus RestoreBinary(ILogging Log, string SourcePathFilename, bool IsCompressed, bool IsEncrypted, string Keycode)
        {
            char c;
            int cnt, len, i;
            long docs, count, CollectionId;
            Stream strm;
            byte[] data;

            Dictionary<long, CollectionRecord> sched;

            CommonStatus sts = CommonStatus.CommandSucceeded;
            strm = lannevik.IO.File.OpenRead(SourcePathFilename);

            // Read layers wrap in reverse order of the backup: decrypt first, then decompress.
            strm = new lannevik.IO.AsyncReadStream(strm, 128, 8192);
            if (IsEncrypted)
            {
                strm = new lannevik.IO.DecryptStream(strm, Keycode);
                strm = new lannevik.IO.AsyncReadStream(strm, 128, 8192);
            }
            if (IsCompressed)
            {
                strm = new lannevik.IO.DecompressStream(strm);
                strm = new lannevik.IO.AsyncReadStream(strm, 128, 8192);
            }

            string s0, sig = "";

            System.IO.BinaryReader br = new lannevik.IO.BinaryReader(strm);
            // Collects chars up to byte 26 and then checks only that the text starts with the
            // signature.
            do
            {
                c = br.ReadChar();
                if (c != 26)
                {
                    sig += c.ToString();
                }
            } while (c != 26);

            if (sig.StartsWith("DoMOS_Backup") == false)
            {
                return CommonStatus.DeviceCorrupted;
            }

            sched = new Dictionary<long, CollectionRecord>();
            try
            {
                if (Log != null) { Log.Log("RestoringCollectionsSummary"); }

                // The same count drives the record loop and the collection loop below, because the
                // backup wrote one block per recorded collection.
                cnt = br.ReadInt32();
                for (i = 0; i < cnt; i++)
                {

                    len = br.ReadInt32();
                    data = br.ReadBytes(len);
                    DomosDocument dd = new DomosDocument(); 
                    dd.PutBinary(data, 0);
                    CollectionRecord cd = dd.GetInstance<CollectionRecord>();
                    AddCollection(cd);
                    sched.Add(cd.UID, cd);
                }

                // The total document count is read past.
                br.ReadInt64();

                count = 0;

                for (long cntCollections = 0L; cntCollections < cnt; cntCollections++)
                {
                    CollectionId = br.ReadInt64();
                    docs = br.ReadInt32();

                    // The collection id must have appeared in the summary, or KeyNotFoundException
                    // turns into DeviceError.
                    s0 = sched[CollectionId].Name;
                    if (Log != null) { Log.Log("RestoringCollection", s0); }

                    // Turbo and Append speed up bulk loading: no flush per page and no free-page
                    // search. These settings stay in force after the restore.
                    this.WriteMode = WriteModes.Turbo;
                    this.StorageMode = StorageModes.Append;
                    for (long c0 = 0; c0 < docs; c0++)
                    {
                        len = br.ReadInt32();
                        data = br.ReadBytes(len);
                        DomosDocument dd = new DomosDocument(); 
                        dd.PutBinary(data, 0);
                        // The id ceiling is raised before storing, so later NextId calls never
                        // reuse a restored id.
                        ReserveId(dd.Id);
                        sts = StoreDocument(CollectionId, dd);
                        if (sts != CommonStatus.CommandSucceeded)
                        {
                            return sts;
                        }
                        count++;
                        if (Log != null)
                        {
                            Log.Progress(c0, docs);
                        }
                    }
                    // Persists records and the slot table after each collection, because Turbo
                    // skipped the page-level flushes.
                    this.Flush();
                }

            }
            catch (Exception)
            {
                return CommonStatus.DeviceError;
            }
            finally
            {
                br.Close();
            }
            return sts;

        }

        /// <summary>
        /// Reads the XML form written by BackupXML in the same order: root, summary, Collections,
        /// then each Collection element with its documents.
        /// </summary>
        public CommonStatus RestoreXML(ILogging Log, string SourcePathFilename, bool IsCompressed, bool IsEncrypted, string Keycode)
        {
            int cnt;
            long count, CollectionId, col_cnt;
            string name;
            Stream strm;

            CommonStatus sts = CommonStatus.CommandSucceeded;
            strm = lannevik.IO.File.OpenRead(SourcePathFilename);
            strm = new lannevik.IO.AsyncReadStream(strm, 128, 8192);
            if (IsEncrypted)
            {
                strm = new lannevik.IO.DecryptStream(strm, Keycode);
                strm = new lannevik.IO.AsyncReadStream(strm, 128, 8192);
            }
            if (IsCompressed)
            {
                strm = new lannevik.IO.DecompressStream(strm);
                strm = new lannevik.IO.AsyncReadStream(strm, 128, 8192);
            }

            LineReader lr = new LineReader(strm, '\0', true);
            XmlParser par = new XmlParser(lr, XmlParserMode.Saver);
            XmlNode dset = par.ParseOpening();

            if (dset.Name != "DoMOS_Backup")
            {
                return CommonStatus.DeviceCorrupted;
            }

            try
            {
                if (Log != null) { Log.Log("RestoringCollectionsSummary"); }

                // The summary becomes a dictionary of records, and each one is recreated with its
                // UID and index definitions.
                Dictionary<long, CollectionRecord> dict = par.ParseNode().ToInstance<Dictionary<long, CollectionRecord>>();
                foreach (CollectionRecord ccd in dict.Values)
                {
                    AddCollection(ccd);
                }

                // The Count attribute of the Collections element gives the number of Collection
                // elements to read.
                col_cnt = System.Convert.ToInt32(par.ParseOpening()["Count"], 10);

                count = 0;
                for (long cntCollections = 0; cntCollections < col_cnt; cntCollections++)
                {
                    XmlNode record = par.ParseOpening();
                    cnt = System.Convert.ToInt32(record["Count"], 10);
                    CollectionId = System.Convert.ToInt64(record["Id"], 10);
                    name = record["Name"];

                    if (Log != null) { Log.Log("RestoringCollection", name); }

                    this.WriteMode = WriteModes.Turbo;
                    this.StorageMode = StorageModes.Append;
                    for (int SetsInCollection = 0; SetsInCollection < cnt; SetsInCollection++)
                    {
                        // Each Document node becomes a DomosDocument with its stored id.
                        DomosDocument dd = par.ParseNode().ToInstance<DomosDocument>();
                        ReserveId(dd.Id);
                        sts = StoreDocument(CollectionId, dd);
                        if (sts != CommonStatus.CommandSucceeded)
                        {
                            return sts;
                        }
                        count++;
                        if (Log != null)
                        {
                            Log.Progress(SetsInCollection, cnt);
                        }
                    }
                    this.Flush();

                    // Consumes the closing tag of the current Collection element before the next
                    // one.
                    par.ParseClosing();

                }

            }
            catch (Exception)
            {
                return CommonStatus.DeviceError;
            }
            finally
            {
                lr.Close();
            }
            return sts;
        }
        #endregion

        #region Fachfunktionen
        #region Collection Content Statistik

        /// <summary>
        /// An unknown name creates the collection, which then counts 0.
        /// </summary>
        public int CountDocuments(string CollectionName)
        {
            return CountDocuments(GetCollectionId(CollectionName));
        }

        /// <summary>
        /// Answers from the in-memory counter without reading pages. An unknown id throws
        /// KeyNotFoundException.
        /// </summary>
        public int CountDocuments(long CollectionId)
        {
            lock (INVALID_FLAG)
            {
                return counters[CollectionId];
            }
        }

        /// <summary>
        /// Counts EQUAL 
        /// </summary>
        public int CountEqual(string Collection, string Fieldname, object Find)
        {
            return CountEqual(GetCollectionId(Collection), Fieldname, Find);
        }
        /// <summary>
        /// Counts EQUAL
        /// </summary>
        public int CountEqual(long CollectionID, string Fieldname, object Find)
        {
            return CountDocuments(CollectionID, new QueryItem(Fieldname, Find, QueryCompareType.Equal));
        }

        /// <summary>
        /// Count Documents in Collection matching where clause
        /// </summary>
        public int CountDocuments(long CollectionId, params QueryItem[] WhereClauses)
        {
            DocumentIdPositionMapper CollectionDokumentIndex = null;
            QueryItem[] IndexedQueries = null;
            QueryItem[] NotIndexedQueries = null;
            DomosDocument dd;


            // With no conditions every id counts and no document is read.
            SeparateIndexedQueries(out CollectionDokumentIndex, out IndexedQueries, out NotIndexedQueries, CollectionId, WhereClauses);

            int count = 0;
            lock (INVALID_FLAG)
            {

                List<long> item_ids = QueryIndex(CollectionId, IndexedQueries);
                foreach (long id in item_ids)
                {
                    if (NotIndexedQueries.Length > 0)
                    {
                        dd = ReadDocument(CollectionId, id);
                        if (!QueryCompare(dd, NotIndexedQueries)) { continue; }
                    }
                    count++;
                }
            }
            return count;
        } // ready
        #endregion

        #region Load Documents

        /// <summary>
        /// All overloads go to the id-based GetAll. Name-based ones create an unknown collection
        /// through GetCollectionId.
        /// </summary>
        public (CommonStatus Status, List<T> DataItems) GetAll<T>(string Collection)
        {
            return this.GetAll<T>(null, Collection, null, SortOrder.Ascending, null);
        }
        public  (CommonStatus Status, List<T> DataItems) GetAll<T>(long CollectionId)
        {
            return this.GetAll<T>(null, CollectionId, null, SortOrder.Ascending, null);
        }

        public (CommonStatus Status, List<T> DataItems)  GetAll<T>(string Collection, string Fieldname, object Find)
        {
            return this.GetAll<T>(Collection, new QueryItem(Fieldname, Find, QueryCompareType.Equal));
        }

        public (CommonStatus Status, List<T> DataItems) GetAll<T>(string Collection, params QueryItem[] WhereClauses)
        {
            return this.GetAll<T>(null, Collection, null, SortOrder.Ascending, WhereClauses);            
        }

        public (CommonStatus Status, List<T> DataItems)  GetAll<T>(long CollectionId, params QueryItem[] WhereClauses)
        {
            return this.GetAll<T>(null, CollectionId, null, SortOrder.Ascending, WhereClauses);            
        }

        public List<T> GetAll<T>(Func<T, bool> Callback, string Collection)
        {
            return this.GetAll<T>(Callback, Collection, null);
        }


        public List<T> GetAll<T>(Func<T, bool> Callback, string Collection, params QueryItem[] WhereClauses)
        {
            return this.GetAll<T>(Callback, Collection, null, SortOrder.Ascending, WhereClauses).DataItems;
        }

        public (CommonStatus Status, List<T> DataItems) GetAll<T>(
            Func<T, bool> Callback, 
            string Collection,
            string[] SortByColumn, SortOrder SortOrder, 
            params QueryItem[] WhereClauses)
        {
            return this.GetAll<T>(Callback, GetCollectionId(Collection), SortByColumn, SortOrder, WhereClauses);
        }

        /// <summary>
        /// Reads each candidate, filters it, and turns it into T. A document that fails to read or
        /// convert is skipped and the status becomes DatabaseMayBeCorrupt.
        /// </summary>
        public (CommonStatus Status, List<T> DataItems) GetAll<T>(Func<T, bool> Callback, long CollectionId, string[] SortByColumn, SortOrder SortOrder, params QueryItem[] WhereClauses)
        {
            lock (this.INVALID_FLAG)
            {


                T item;

                List<T> list;
                DomosDocument dd;

                CommonStatus Status;
                QueryItem[] IndexedQueries;
                QueryItem[] NotIndexedQueries;
                DocumentIdPositionMapper CollectionDokumentIndex;

                SeparateIndexedQueries(out CollectionDokumentIndex, out IndexedQueries, out NotIndexedQueries, CollectionId, WhereClauses);


                Status = CommonStatus.CommandSucceeded;

                list = new List<T>();

                // Results follow the order of QueryIndex: the position map's order without
                // conditions, or the order of the first indexed list.
                foreach (long id in QueryIndex(CollectionId, IndexedQueries))
                {
                    try
                    {
                        dd = ReadDocument(CollectionId, id);
                        if (!QueryCompare(dd, NotIndexedQueries)) { continue; }

                        item = dd.GetInstance<T>();
                        list.Add(item);
                        // A callback returning false stops the scan. The list so far, including
                        // the item just passed, is returned with InProgress.
                        if(Callback != null && Callback.Invoke(item) == false)
                        {
                            return (CommonStatus.InProgress, list);
                        }
                    }
                    catch (Exception)
                    {
                        Status = CommonStatus.DatabaseMayBeCorrupt;
                    }
                }
                return (Status, list);
            }
        }



        /// <summary>
        /// Looks for a field named "UID" equal to the string given.
        /// </summary>
        public (CommonStatus Status, T DataItem) GetOne<T>(string Collection, string UID)
        {
            return this.GetOne<T>(Collection, new QueryItem("UID", UID, QueryCompareType.Equal));
        }

        public (CommonStatus Status, T DataItem) GetOne<T>(string Collection, string Fieldname, object Find)
        {
            return this.GetOne<T>(GetCollectionId(Collection), Fieldname, Find);
        }

        public (CommonStatus Status, T DataItem) GetOne<T>(long CollectionId, string UID)
        {
            return this.GetOne<T>(CollectionId, new QueryItem("UID", UID, QueryCompareType.Equal));
        }


        public (CommonStatus Status, T DataItem) GetOne<T>(long CollectionId, string Fieldname, object Find)
        {
            return this.GetOne<T>(null, CollectionId, null, SortOrder.Ascending, new QueryItem(Fieldname, Find, QueryCompareType.Equal));
        }

        public (CommonStatus Status, T DataItem) GetOne<T>(string Collection, params QueryItem[] WhereClauses)
        {
            return this.GetOne<T>(null, Collection, WhereClauses);
        }

        public (CommonStatus Status, T DataItem) GetOne<T>(long CollectionId, params QueryItem[] WhereClauses)
        {
            return this.GetOne<T>(null, CollectionId, null, SortOrder.Ascending, WhereClauses);
        }

        public (CommonStatus Status, T DataItem) GetOne<T>(Func<T, bool> Callback, string Collection)
        {
            return this.GetOne<T>(Callback, Collection, null);
        }

        public (CommonStatus Status, T DataItem)  GetOne<T>(Func<T, bool> Callback, string Collection, params QueryItem[] WhereClauses)
        {
            return this.GetOne<T>(Callback, Collection, null, SortOrder.Ascending, WhereClauses);
        }

        public (CommonStatus Status, T DataItem) GetOne<T>(Func<T, bool> Callback, string CollectionName, 
            string[] SortByColumn, SortOrder SortOrder,
            params QueryItem[] WhereClauses)
        {
            return this.GetOne<T>(Callback, GetCollectionId(CollectionName), SortByColumn, SortOrder, WhereClauses);
        }


        /// <summary>
        /// Returns the first matching document as T, and default(T) when none matches. After each
        /// candidate that does not match, the callback is called with item, which is still
        /// default(T), and false from it stops with InProgress.
        /// </summary>
        public (CommonStatus Status, T DataItem) GetOne<T>(Func<T, bool> Callback, long CollectionId, 
            string[] SortByColumn, SortOrder SortOrder,
            params QueryItem[] WhereClauses)
        {
            lock (this.INVALID_FLAG)
            {
                T item;
                DomosDocument dd;

                CommonStatus Status;
                QueryItem[] IndexedQueries;
                QueryItem[] NotIndexedQueries;
                DocumentIdPositionMapper CollectionDokumentIndex;

                SeparateIndexedQueries(out CollectionDokumentIndex, out IndexedQueries, out NotIndexedQueries, CollectionId, WhereClauses);

                item = default(T);
                Status = CommonStatus.CommandSucceeded;

                foreach (long Id in QueryIndex(CollectionId, IndexedQueries))
                {
                    try
                    {
                        dd = ReadDocument(CollectionId, Id);
                        // The callback sees the match, but its result does not change the return.
                        if (QueryCompare(dd, NotIndexedQueries))
                        {
                            item = dd.GetInstance<T>();
                            if(Callback != null)
                            { 
                                Callback.Invoke(item); 
                            }
                            return (Status, item);
                        }                        
                    }
                    catch (Exception)
                    {
                        Status = CommonStatus.DatabaseMayBeCorrupt;
                    }
                    if (Callback != null)
                    {
                        if (Callback.Invoke(item) == false)
                        {
                            return (CommonStatus.InProgress, item);
                        }
                    }

                }
                return (Status, default(T));
            }
        }

        #endregion
        #region Clear
        /// <summary>
        /// T is not used; clearing works by collection name.
        /// </summary>
        public CommonStatus Clear<T>(string Collection)
        {
            return this.Clear(Collection);
        }

        public CommonStatus Clear(string Collection)
        {
            if (!indexe.collectionname_collectionid.ContainsKey(Collection)) { return CommonStatus.CommandSucceeded; }
            return Clear(indexe.collectionname_collectionid[Collection]);
        }

        /// <summary>
        /// Takes a snapshot of the ids, then for each id still mapped invalidates its page and
        /// removes its index entries. Ids that vanished meanwhile set DatabaseMayBeCorrupt, and an
        /// exception gives DatabaseInconsistent.
        /// </summary>
        public CommonStatus Clear(long CollectionId)
        {
            List<long> ids;
            DocumentIdPositionMapper dp;
            DocumentIndexItem dii;

            CommonStatus Status = CommonStatus.CommandSucceeded;
            lock (INVALID_FLAG)
            {

                try
                {
                    ids = ListIDs(CollectionId);
                    dp = indexe.collectionid_documentposition_indexe[CollectionId];
                    while (ids.Count > 0)
                    {
                        if (dp.ContainsKey(ids[0]))
                        {
                            dii = dp[ids[0]];
                            // The page is invalidated before the index removal. That is safe,
                            // because RemoveDocumentFromIndex reads the document without checking
                            // its flags.
                            RemoveData(CollectionId, dii);
                            RemoveDocumentFromIndex(CollectionId, ids[0]);
                        }
                        else
                        {
                            Status = CommonStatus.DatabaseMayBeCorrupt;
                        }
                        ids.RemoveAt(0);
                    }
                    return Status;
                }
                catch (Exception)
                {
                    return CommonStatus.DatabaseInconsistent;
                }
            }
        }
        #endregion
        #region Remove

        /// <summary>
        /// Removes documents whose "UID" field equals UID. T is not used.
        /// </summary>
        public CommonStatus RemoveId<T>(string Collection, string UID)
        {
            return Remove(GetCollectionId(Collection), new QueryItem("UID", UID, QueryCompareType.Equal));
        }

        public CommonStatus RemoveId(long CollectionId, string UID) 
        {
            return Remove(CollectionId, new QueryItem("UID", UID, QueryCompareType.Equal));
        }

        /// <summary>
        /// Data must be a RecordBase, otherwise the cast gives null and reading UID throws
        /// NullReferenceException.
        /// </summary>
        public CommonStatus RemoveId(string Collection, object Data) 
        {
            return Remove(GetCollectionId(Collection), new QueryItem("UID", (Data as RecordBase).UID, QueryCompareType.Equal));
        }

        public CommonStatus RemoveEqual<T>(string Collection, string Fieldname, object Find)
        {
            return RemoveEqual(Collection, Fieldname, Find);
        }

        public CommonStatus RemoveEqual(string Collection, string Fieldname, object Find)
        {
            return RemoveEqual(GetCollectionId(Collection), Fieldname, Find);
        }

        /// <summary>
        /// Refuses a null value or an empty field name before building an equality condition.
        /// </summary>
        public CommonStatus RemoveEqual(long CollectionId, string Fieldname, object Find)
        {
            if (Find == null) { throw new System.Exception("DoMOS - RemoveEqual: Find must not be NULL"); }
            if (Fieldname == null || Fieldname.Length == 0) { throw new System.Exception("DoMOS - RemoveEqual: Fieldname must not be NULL"); }
            QueryItem qi = new QueryItem(Fieldname, Find, QueryCompareType.Equal);
            return Remove(CollectionId, qi);
        }

        public CommonStatus RemoveLike(string Collection, string Fieldname, object Find)
        {
            if (Find == null) { throw new System.Exception("DoMOS - RemoveLike: Find must not be NULL"); }
            if (Fieldname == null || Fieldname.Length == 0) { throw new System.Exception("DoMOS - RemoveLike: Fieldname must not be NULL"); }
            QueryItem qi = new QueryItem(Fieldname, Find, QueryCompareType.Like);
            return Remove(GetCollectionId(Collection), qi);
        }

        public CommonStatus RemoveLike(long CollectionId, string Fieldname, object Find)
        {
            if (Find == null) { throw new System.Exception("DoMOS - RemoveLike: Find must not be NULL"); }
            if (Fieldname == null || Fieldname.Length == 0) { throw new System.Exception("DoMOS - RemoveLike: Fieldname must not be NULL"); }
            QueryItem qi = new QueryItem(Fieldname, Find, QueryCompareType.Like);
            return Remove(CollectionId, qi);
        }

        public CommonStatus Remove<T>(string Collection, params QueryItem[] WhereClauses)
        {
            return Remove(GetCollectionId(Collection), WhereClauses);
        }

        /// <summary>
        /// Removes every document matching all conditions. With no conditions at all, every
        /// document of the collection is removed. A failure on one document sets
        /// DatabaseMayBeCorrupt and moves on.
        /// </summary>
        public CommonStatus Remove(long CollectionId, params QueryItem[] WhereClauses)
        {
            DomosDocument dd;
            CommonStatus Status = CommonStatus.CommandSucceeded;
            lock (INVALID_FLAG)
            {

                QueryItem[] IndexedQueries;
                QueryItem[] NotIndexedQueries;
                DocumentIdPositionMapper CollectionDokumentIndex;

                SeparateIndexedQueries(out CollectionDokumentIndex, out IndexedQueries, out NotIndexedQueries, CollectionId, WhereClauses);


                foreach (long Id in QueryIndex(CollectionId, IndexedQueries))
                {
                    try
                    {
                        // Documents are read only when some conditions cannot be answered from an
                        // index.
                        if (NotIndexedQueries.Length > 0)
                        {
                            dd = ReadDocument(CollectionId, Id);
                            if (!QueryCompare(dd, NotIndexedQueries)) { continue; }
                        }
                        // RemoveDocument clears the search entries and the position map entry,
                        // then invalidates the page.
                        this.RemoveDocument(CollectionId, Id);
                    }
                    catch (Exception)
                    {
                        Status = CommonStatus.DatabaseMayBeCorrupt;
                    }
                }

                return Status;
            }
        }

        #endregion
        #region Store

        /// <summary>
        /// Name-based overloads create the collection when it is missing.
        /// </summary>
        public CommonStatus Store<T>(string CollectionName, T Item)
        {
            return Store(GetCollectionId(CollectionName), Item);
        }
        public CommonStatus Store(string CollectionName, object Item)
        {
            return Store(GetCollectionId(CollectionName), Item);
        }
        public CommonStatus Store<T>(long CollectionId, object Item)
        {
            return Store(CollectionId, Item);
        }

        /// <summary>
        /// The item is mapped into a new document with id 0, so StoreDocument assigns a fresh id.
        /// </summary>
        public CommonStatus Store(long CollectionId, object Item)
        {
            lock (INVALID_FLAG)
            {
                DomosDocument dd = new DomosDocument(null, Item);
                return StoreDocument(CollectionId, dd);
            }
        }

        /// <summary>
        /// Stores each item as its own document and keeps going after failures, reporting
        /// DatabaseMayBeCorrupt if any store failed.
        /// </summary>
        public CommonStatus Store<T>(long CollectionId, List<T> Items)
        {
            lock (INVALID_FLAG)
            {
                DomosDocument dd;
                CommonStatus sts = CommonStatus.CommandSucceeded;

                foreach (var item in Items)
                {
                    dd = new DomosDocument(null, item);
                    if (StoreDocument(CollectionId, dd) != CommonStatus.CommandSucceeded)
                    {
                        sts = CommonStatus.DatabaseMayBeCorrupt;
                    }
                }
                return sts;
            } // ready
        }
        #endregion
        #region Update
        /// <summary>
        /// Updates the document whose "UID" field equals the item's UID.
        /// </summary>
        public CommonStatus UpdateId<T>(string Collection, T Item) where T : RecordBase
        {
            return UpdateId(Collection, Item, Item.UID);
        }
        public CommonStatus UpdateId<T>(long CollectionId, T Item) where T : RecordBase
        {
            return UpdateId(CollectionId, Item, Item.UID);
        }
        public CommonStatus UpdateId<T>(string Collection, List<T> Items) where T : RecordBase
        {
            CommonStatus Sts = CommonStatus.CommandSucceeded;
            foreach (var Item in Items)
            {
                if (UpdateId(Collection, Item, Item.UID) != CommonStatus.CommandSucceeded) { Sts = CommonStatus.DatabaseMayBeCorrupt; }
            }

            return Sts;
        }

        public CommonStatus UpdateId<T>(string Collection, T Item, string UID) 
        {
            return Update(Collection, Item, new QueryItem("UID", UID, QueryCompareType.Equal));
        }


        public CommonStatus UpdateId<T>(long CollectionId, T Item, string UID) 
        {
            return Update(CollectionId, Item, new QueryItem("UID", UID, QueryCompareType.Equal));
        }

        public CommonStatus Update<T>(string CollectionName, T Item, params QueryItem[] WhereClauses)
        {
            return Update(GetCollectionId(CollectionName), Item, WhereClauses);
        }

        /// <summary>
        /// An empty condition list means a plain insert. Otherwise the first matching document is
        /// replaced, keeping its id, and with no match the item is inserted under a new id.
        /// </summary>
        public CommonStatus Update<T>(long CollectionId, T Item, params QueryItem[] WhereClauses)
        {
            if (WhereClauses == null || WhereClauses.Length == 0) { return this.Store(CollectionId, Item); }

            lock (INVALID_FLAG)
            {

                bool has_query = false;
                foreach (QueryItem qi in WhereClauses)
                {
                    has_query |= (qi != null);
                }
                // A list made only of null entries throws instead of matching everything.
                if (!has_query) { throw new System.Exception("Queries are all EMPTY!!!!"); }

                DomosDocument oldDD, dd;
                DocumentIdPositionMapper CollectionDokumentIndex = null;
                QueryItem[] IndexedQueries = null;
                QueryItem[] NotIndexedQueries = null;

                SeparateIndexedQueries(out CollectionDokumentIndex, out IndexedQueries, out NotIndexedQueries, CollectionId, WhereClauses);

                oldDD = null;
                // Stops at the first candidate that passes the unindexed conditions. A read error
                // returns DatabaseInconsistent before anything is written.
                foreach (long Id in QueryIndex(CollectionId, IndexedQueries))
                {
                    try
                    {
                        oldDD = ReadDocument(CollectionId, Id);
                        if (QueryCompare(oldDD, NotIndexedQueries)) { break; }
                        oldDD = null;
                    } 
                    catch (Exception)
                    {
                        return CommonStatus.DatabaseInconsistent;
                    }
                }

                // The new document takes the old id, so UpdateDocument overwrites the stored one
                // instead of inserting.
                dd = new DomosDocument(null, Item);
                if (oldDD != null)
                {
                    dd.Id = oldDD.Id;
                }

                // Passing oldDD lets UpdateDocument remove the old search entries without reading
                // the document again.
                return UpdateDocument(CollectionId, dd, oldDD);
            } // ready
        }

        #endregion

        #endregion

    }
}
