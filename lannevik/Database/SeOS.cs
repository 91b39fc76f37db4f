/*
 * Runs an object store inside one container file of named streams. Connect waits for a lock file,
 * opens or creates the container, and loads the collection list and the states index that holds
 * both LUID counters; Disconnect counts connections down, and the last one disposes everything.
 * Collections open on demand into WorkingCollection entries, each holding a Storage of serialized
 * records keyed by LUID plus its value and typed indexes. Store, Update and Remove keep those
 * indexes in step with storage, and queries narrow ids by value indexes, then typed indexes, then
 * by loading records. Locks nest collections_list outside a collection's WorkingCollection, and
 * Backup, Restore, Clone and Compact copy whole stores through the same record paths.
 */
namespace lannevik.Database
{
    using lannevik.Database.PersistentIndex;
    using lannevik.Generics;
    using lannevik.Interface;
    using lannevik.IO;
    using lannevik.Threads;
    using lannevik.Transform;
    using lannevik.Types;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using File = lannevik.IO.File;
    using BinaryReader = lannevik.IO.BinaryReader;
    using BinaryWriter = lannevik.IO.BinaryWriter;

    public partial class SeOS : IDisposable
    {
        /// <summary>
        /// Save flushes the container after each stored or updated record, after an index build and
        /// after an index rename. Caching leaves flushing to Flush, which Disconnect also calls
        /// while other connections remain.
        /// </summary>
        public StorageModes storage_mode = StorageModes.Caching;

        #region definitions of inner use

        /// <summary>
        /// Names used inside the container. The two counter names are keys inside the states index,
        /// not streams. Per-collection streams are named by the collection LUID plus one of the
        /// extensions below.
        /// </summary>
        internal static class Firm
        {
            public static readonly string COLLECTIONS_LIST = "CollectionsList";
            public static readonly string SEOS_STATES_INDEX = "SeOS_States";
            public static readonly string LAST_SYSTEM_LUID = "SeOS_Sytem_LUID";
            public static readonly string LAST_USER_LUID = "SeOS_User_LUID";
            /// <summary>
            /// A collection with LUID 42 uses the streams 42.collection, 42.index and 42.leak, and
            /// an index with LUID 57 in that collection uses 42-57.valueindex.
            /// </summary>
            internal static readonly string COLLECTIONS_EXTENSION = ".collection";
            internal static readonly string LEAK_EXTENSION = ".leak";
            internal static readonly string INDEX_EXTENSION = ".index";
            internal static readonly string VALUE_INDEX_EXTENSION = ".valueindex";
        }

        #endregion definitions of inner use

        /// <summary>
        /// Set by Dispose so that later Dispose and Disconnect calls return at once; Connect clears
        /// it again after a successful open.
        /// </summary>
        private bool disposing = false;               // flag: disposing in progress
        /// <summary>
        /// Stream on the lock file, held open for as long as the store is connected and closed
        /// again by Dispose or a failed Connect.
        /// </summary>
        private Stream lck = null;
        /// <summary>
        /// Connection count. Connect opens the store only when it is zero and otherwise just
        /// increments it; Disconnect disposes the store when it drops back to zero.
        /// </summary>
        private int counter = 0;
        /// <summary>
        /// Read by Compact to decide whether it must connect first and whether to reconnect after
        /// replacing the file.
        /// </summary>
        private bool connected = false;
        private IProgammLogFile log;                  // optional logging object
        /// <summary>
        /// Block size used only when a new container file is created, here or in a clone or a
        /// compaction copy.
        /// </summary>
        private int metron_blocksize;
        private string seos_path_filename;            // SeOS path and filename
        private string lock_path_filename;
        private NamedMetronStreamsContainer metron_container; // container for storing the index sets
        /// <summary>
        /// Maps each collection name to its CollectionInfo. It is also the lock object that guards
        /// working_collections and the collection metadata.
        /// </summary>
        private KeyObjectIndex<string> collections_list;                         // List of all collection
        private KeyObjectIndex<string> seos_states;                            // stores system and user UIDs
        /// <summary>
        /// Collections opened in this session, by name. An entry exists from OpenCollection until
        /// CloseCollection removes it; RenameCollection re-keys it.
        /// </summary>
        private Dictionary<string, WorkingCollection> working_collections = new Dictionary<string, WorkingCollection>();
        /// <summary>
        /// One serializer shared by all collections. Store and Update lock it while serializing;
        /// the read paths use it without that lock.
        /// </summary>
        private Serializer serializer = new Serializer();

        /// <summary>
        /// Only records the settings and derives the lock file name, for example data.seos gives
        /// data.seos.lck. Nothing is opened until Connect.
        /// </summary>
        public SeOS(string PathFilename, IProgammLogFile Logging = null, int MetronBlockSize = 0x2000)
        {
            metron_blocksize = MetronBlockSize;
            seos_path_filename = PathFilename;
            lock_path_filename = seos_path_filename + ".lck";
            log = Logging;
        }

        #region Dispose

        /// <summary>
        /// Closes every open collection, then the state index, the collection list, the container
        /// and the lock file. A second call returns at once because of the disposing flag.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                if (disposing)
                {
                    return;
                }

                disposing = true;

                // The names are copied first because CloseCollection removes entries from
                // working_collections, which would break an enumeration over the dictionary
                // itself.
                var list = new List<string>();

                foreach (var item in working_collections.Keys)
                {
                    list.Add(item);
                }

                foreach (var item in list)
                {
                    this.CloseCollection(item);
                }

                // The two system indexes are disposed before the container whose streams they were
                // opened on.
                seos_states.Dispose();
                collections_list.Dispose();
                metron_container.Dispose();
                // The lock file is released only after the container is closed, so that no other
                // process opens it while it is still being written. A store disposed directly, not
                // through Disconnect, is then connected again by the next Connect.
                counter = 0;
                connected = false;
                lck.Close();
                File.Delete(lock_path_filename);
            }
        }

        #endregion Dispose

        #region Connect and Disconnect

        /// <summary>
        /// Opens the store on the first call and only counts the later ones. DebugInfo is prefixed
        /// to the names of the two system indexes. The method returns Failure, after closing the
        /// container and the lock stream, when the container or the system indexes cannot be
        /// loaded; the lock-file wait itself never gives up.
        /// </summary>
        public ExecState Connect(string DebugInfo = null)
        {
            lock (this)
            {
                // Already connected: the open state is shared, and only the count goes up.
                if (counter != 0)
                {
                    counter++;
                    return ExecState.Ok;
                }
                lck = null;
                // Waits without limit until the lock file opens, trying again every 300 ms; there
                // is no timeout that ends this loop.
                do
                {
                    try
                    {
                        // Any exception from opening counts as the lock being unavailable; the
                        // loop retries instead of failing.
                        lck = File.OpenOrCreateReadWrite(lock_path_filename);
                    }
                    catch (Exception)
                    {
                        ThreadHandling.Sleep(300);
                    }
                } while (lck == null);
                // OpenOrCreateReadWrite is handed to the container as the function it uses to open
                // its file.
                metron_container = new NamedMetronStreamsContainer(seos_path_filename, File.OpenOrCreateReadWrite);

                Stream persistance_stream;

                try
                {
                    if (File.FileExists(seos_path_filename))
                    {
                        metron_container.OpenExistingContainer();
                    }
                    else
                    {
                        // metron_blocksize is used only here, when no container file exists yet.
                        metron_container.CreateNewContainer(metron_blocksize);
                    }

                    // The system streams are opened with the true flag, as a collection's three
                    // streams are. Value index streams are opened with false, after an explicit
                    // CreateNewFile.
                    persistance_stream = metron_container.OpenFile(Firm.COLLECTIONS_LIST, true);
                    collections_list = new KeyObjectIndex<string>(DebugInfo + Firm.COLLECTIONS_LIST, persistance_stream);
                    persistance_stream = metron_container.OpenFile(Firm.SEOS_STATES_INDEX, true);
                    seos_states = new KeyObjectIndex<string>(DebugInfo + Firm.SEOS_STATES_INDEX, persistance_stream);
                    // Both counters read and write their last value through GetCurrentUid and
                    // PutCurrentUid, so they live in the states index and are persisted with the
                    // container.
                    system_luid = new LUIDGenerator(Firm.LAST_SYSTEM_LUID, GetCurrentUid, PutCurrentUid);
                    user_luid = new LUIDGenerator(Firm.LAST_USER_LUID, GetCurrentUid, PutCurrentUid);
                    // Clears the flag a previous Dispose left set, so a store that was disposed
                    // and then connected again can be disposed again.
                    disposing = false;
                    connected = true;
                    // Counted only once connected, so a failed Connect is tried again by the next one.
                    counter++;
                    return ExecState.Ok;
                }
                catch (Exception)
                {
                    connected = false;
                    metron_container.Dispose();
                    lck.Close();
                    return ExecState.Failure;
                }
            }
        }

        /// <summary>
        /// Decrements the connection count. While other connections remain it only flushes; the
        /// last one disposes everything, which closes the lock stream and deletes the lock file.
        /// </summary>
        public void Disconnect()
        {
            lock (this)
            {
                if (disposing)
                {
                    return;
                }

                counter--;

                if (counter != 0)
                {
                    Flush();
                    return;
                }

                // Dispose also releases the lock file.
                Dispose();
            }
        }

        #endregion Connect and Disconnect

        #region Counter of Collection components

        internal LUIDGenerator system_luid;
        private LUIDGenerator user_luid;

        /// <summary>
        /// Reads a LUID counter from the states index. A counter not stored yet is created with the
        /// value 10, and 10 is returned.
        /// </summary>
        public long GetCurrentUid(string CounterName)
        {
            if (seos_states.ContainsKey(CounterName))
            {
                var uid = seos_states[CounterName].GetType();
                // The cast unboxes the stored object, so the stored value must be a long. Both
                // writers here, the initial 10L and PutCurrentUid, store a long.
                return (long)seos_states[CounterName];
            }
            seos_states.Add(CounterName, 10L);
            return 10L;
        }

        /// <summary>
        /// Handed to LUIDGenerator as its writer. Assigning through the indexer overwrites the
        /// stored counter.
        /// </summary>
        public void PutCurrentUid(string CounterName, long UID)
        {
            seos_states[CounterName] = UID;
        }

        #endregion Counter of Collection components

        #region Count collection

        /// <summary>
        /// Opens the collection if needed and returns the number of keys in its storage key index,
        /// without loading any record.
        /// </summary>
        public int Count(string CollectionName)
        {
            lock (collections_list)
            {
                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }
                return (working_collections[CollectionName].storage.key_index as PagingIndex<long, byte[]>).Count;
            }
        }

        #endregion Count collection

        #region Count equal records

        /// <summary>
        /// Shorthand for a single Equal clause on Fieldname, passed through the filtered Count.
        /// </summary>
        public int CountEqual(string CollectionName, string Fieldname, object Find)
        {
            return Count(CollectionName, new QueryItem(Fieldname, Find, QueryCompareType.Equal));
        }

        #endregion Count equal records

        #region Count filtered

        /// <summary>
        /// Counts the records that match all clauses. Indexed clauses narrow the ids through the
        /// value indexes, typed clauses narrow them further, and records are loaded and compared
        /// only when unindexed clauses remain. With no indexed clause, QueryIndex starts from every
        /// id.
        /// </summary>
        public int Count(string CollectionName, params QueryItem[] WhereClauses)
        {
            WorkingCollection working;
            lock (collections_list)
            {
                // This overload reads the entry without calling OpenCollection, so the collection
                // must already be open.
                working = working_collections[CollectionName];
            }
            lock (working)
            {
                var (indexed, typed, unindexed) = SeparateQueries(working, WhereClauses);
                var allidx = QueryIndex(working, indexed);
                if (typed.Length > 0)
                {
                    allidx = AskTypedIndex(working, typed, allidx);
                }
                // Without unindexed clauses the index result is the answer, and no record is
                // deserialized.
                if (unindexed.Length == 0)
                {
                    return allidx.Count;
                }
                var resultcount = 0;
                foreach (var key in allidx)
                {
                    // Each remaining candidate is loaded and deserialized as object, so the
                    // unindexed clauses are compared against the record's actual field values.
                    var data = working.storage.Load(key);
                    var value = serializer.Deserialize<object>(data);
                    if (QueryCompare(value, unindexed))
                    {
                        resultcount++;
                    }
                }
                return resultcount;
            }
        }

        #endregion Count filtered

        #region Index handling

        /// <summary>
        /// Registers a value index with a given LUID and creates its empty file without filling it.
        /// Used by Restore and Clone, which store the records afterwards so the index is filled as
        /// they come in. An index that the collection already has is kept.
        /// </summary>
        private ExecState AddIndex(string CollectionName, string FieldName, long LUID)
        {
            CollectionInfo collection_info;
            IndexInfo fieldinfo;
            WorkingCollection working;
            lock (collections_list)
            {
                // No existence check here: Restore and Clone call this only after they have added
                // and opened the collection.
                collection_info = collections_list[CollectionName] as CollectionInfo;
                if (collection_info.IndexInfos.Contains(FieldName))
                {
                    return ExecState.Ok;
                }
                fieldinfo = new IndexInfo { Fieldname = FieldName, LUID = LUID };
                collection_info.IndexInfos.Add(fieldinfo);
                // The changed info is assigned back under its name, so the list entry holds the
                // new index definition.
                collections_list[CollectionName] = collection_info;

                working = working_collections[CollectionName];
            }
            lock (working)
            {
                Stream stream;
                ObjectValuesListIndex<long> index;

                // The file name joins the collection LUID and the index LUID, which is the same
                // name OpenCollection later derives to reopen the index.
                var filename = collection_info.LUID.ToString() + "-" + fieldinfo.LUID.ToString() + Firm.VALUE_INDEX_EXTENSION;
                metron_container.CreateNewFile(filename);
                stream = metron_container.OpenFile(filename, false);
                index = new ObjectValuesListIndex<long>(filename, stream);
                // The index is registered under the definition's LUID, the key that OpenCollection
                // and the index lookups use.
                working.indexe.Add(fieldinfo.LUID, index);
            }
            return ExecState.Ok;
        }

        /// <summary>
        /// Adds a value index on FieldName and fills it from every record already stored, reading
        /// each record as TCollection. An unknown name gives UnknownCollection, and an index that
        /// already exists gives Ok without any change. The new index gets a fresh system LUID,
        /// which names its file.
        /// </summary>
        public ExecState AddIndex<TCollection>(string CollectionName, string FieldName)
        {
            CollectionInfo collection_info;
            IndexInfo fieldinfo;
            WorkingCollection working;
            lock (collections_list)
            {
                if (!collections_list.ContainsKey(CollectionName))
                {
                    return ExecState.UnknownCollection;
                }

                collection_info = collections_list[CollectionName] as CollectionInfo;

                if (collection_info.IndexInfos.Contains(FieldName))
                {
                    return ExecState.Ok;
                }

                // The collection is opened before the definition is added, so OpenCollection does
                // not try to open a value index file that is only created below.
                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }

                // The index LUID is drawn from the same system counter that numbers collections
                // and records.
                fieldinfo = new IndexInfo { Fieldname = FieldName, LUID = system_luid.NextId() };
                collection_info.IndexInfos.Add(fieldinfo);
                // The collection list entry holds the new definition before the index file exists
                // or is built.
                collections_list[CollectionName] = collection_info;

                working = working_collections[CollectionName];
            }
            lock (working)
            {
                Stream stream;
                ObjectValuesListIndex<long> index;

                var filename = collection_info.LUID.ToString() + "-" + fieldinfo.LUID.ToString() + Firm.VALUE_INDEX_EXTENSION;
                metron_container.CreateNewFile(filename);
                stream = metron_container.OpenFile(filename, false);
                index = new ObjectValuesListIndex<long>(filename, stream);
                working.indexe.Add(fieldinfo.LUID, index);
                // The build runs under the collection lock, which the name-based Store, Update and
                // Remove paths also take.
                BuildIndex<TCollection>(working, fieldinfo, index);
                // In Save mode the container is flushed once, after the whole build, not once per
                // record.
                if (storage_mode == StorageModes.Save)
                {
                    metron_container.Flush();
                }
            }
            return ExecState.Ok;
        }

        /// <summary>
        /// Files each record's field value under the record's storage id. The records are loaded
        /// one by one through GetOne as TCollection, in key index order.
        /// </summary>
        private void BuildIndex<TCollection>(WorkingCollection Working, IndexInfo FI, ObjectValuesListIndex<long> Index)
        {
            foreach (var uid in GetAllIDs(Working))
            {
                var o = GetOne<TCollection>(Working, uid).Item2;
                var value = Fields.GetFieldValue(o, FI.Fieldname);
                Index.Add(value, uid);
            }
        }

        /// <summary>
        /// Disposes the value index on FieldName and drops its definition from the collection info.
        /// When no such index exists, it returns Ok.
        /// </summary>
        public ExecState RemoveIndex<TCollection>(string CollectionName, string FieldName) where TCollection : LUIDRecordBase
        {
            CollectionInfo collection_info;
            WorkingCollection working;
            lock (collections_list)
            {
                if (!collections_list.ContainsKey(CollectionName))
                {
                    return ExecState.UnknownCollection;
                }
                collection_info = collections_list[CollectionName] as CollectionInfo;
                if (!collection_info.IndexInfos.Contains("Fieldname", FieldName))
                {
                    return ExecState.Ok;
                }
                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }

                working = working_collections[CollectionName];
            }
            lock (working)
            {
                ObjectValuesListIndex<long> index;
                // The loop stops after the first match, so the enumeration does not go on over the
                // list it has just changed.
                foreach (var item in collection_info.IndexInfos)
                {
                    if (item.Fieldname == FieldName)
                    {
                        index = working.indexe[item.LUID];
                        working.indexe.Remove(item.LUID);
                        index.Dispose();
                        var fieldinfo = collection_info.IndexInfos.Get("Fieldname", FieldName);
                        collection_info.IndexInfos.Remove(fieldinfo);
                        break;
                    }
                }
            }
            return ExecState.Ok;
        }

        /// <summary>
        /// Restore and Clone counterpart of AddTypedIndex. It registers a typed index with a known
        /// LUID and key type and creates its empty file without filling it; a definition already
        /// present is kept.
        /// </summary>
        private ExecState AddTypedIndex(string CollectionName, string FieldName, long LUID, Type KeyType)
        {
            CollectionInfo collection_info;
            IndexInfo fieldinfo;
            WorkingCollection working;
            lock (collections_list)
            {
                collection_info = collections_list[CollectionName] as CollectionInfo;
                if (collection_info.TypedIndexInfos.Contains(FieldName))
                {
                    return ExecState.Ok;
                }
                fieldinfo = new IndexInfo { Fieldname = FieldName, Fieldtype = KeyType, LUID = LUID };
                collection_info.TypedIndexInfos.Add(fieldinfo);
                collections_list[CollectionName] = collection_info;

                working = working_collections[CollectionName];
            }
            lock (working)
            {
                Stream stream;
                ITypedKeyValueIndex index;

                var filename = collection_info.LUID.ToString() + "-" + fieldinfo.LUID.ToString() + Firm.VALUE_INDEX_EXTENSION;
                metron_container.CreateNewFile(filename);
                stream = metron_container.OpenFile(filename, false);
                // The key type is known only at runtime here, so the index is built through
                // Creator.Create over the open generic type and used through ITypedKeyValueIndex.
                // Its stream is assigned afterwards.
                index = Creator.Create(typeof(TypedKeyValueListIndex<,>), KeyType, typeof(long)) as ITypedKeyValueIndex;
                index.PersistentStream = stream;
                working.typed_indexe.Add(fieldinfo.LUID, index);
            }
            return ExecState.Ok;
        }

        /// <summary>
        /// Adds a typed index whose keys are the field's values as TKey and fills it from the
        /// existing records. The key type is stored in the definition so that OpenCollection can
        /// recreate the index with the right generic type later.
        /// </summary>
        public ExecState AddTypedIndex<TCollection, TKey>(string CollectionName, string FieldName)
        {
            CollectionInfo collection_info;
            IndexInfo fieldinfo;
            WorkingCollection working;
            lock (collections_list)
            {
                if (!collections_list.ContainsKey(CollectionName))
                {
                    return ExecState.UnknownCollection;
                }

                collection_info = collections_list[CollectionName] as CollectionInfo;

                if (collection_info.TypedIndexInfos.Contains("Fieldname", FieldName))
                {
                    return ExecState.Ok;
                }

                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }

                fieldinfo = new IndexInfo { Fieldname = FieldName, Fieldtype = typeof(TKey), LUID = system_luid.NextId() };
                collection_info.TypedIndexInfos.Add(fieldinfo);
                collections_list[CollectionName] = collection_info;

                working = working_collections[CollectionName];
            }
            lock (working)
            {
                Stream stream;

                var filename = collection_info.LUID.ToString() + "-" + fieldinfo.LUID.ToString() + Firm.VALUE_INDEX_EXTENSION;
                metron_container.CreateNewFile(filename);
                stream = metron_container.OpenFile(filename, false);
                TypedKeyValueListIndex<TKey, long> index = new TypedKeyValueListIndex<TKey, long>(filename, stream);
                working.typed_indexe.Add(fieldinfo.LUID, index);
                BuildTypedIndex<TCollection, TKey>(working, fieldinfo, index);
                if (storage_mode == StorageModes.Save)
                {
                    metron_container.Flush();
                }
            }
            return ExecState.Ok;
        }

        /// <summary>
        /// Unlike AddTypedIndexReference, nothing here catches errors. A field that cannot be cast
        /// to TKey, such as null when TKey is a value type, throws out of AddTypedIndex.
        /// </summary>
        private void BuildTypedIndex<TCollection, TKey>(WorkingCollection Working, IndexInfo FI, KeyValuesListIndex<TKey, long> Index)
        {
            foreach (var uid in GetAllIDs(Working))
            {
                var o = GetOne<TCollection>(Working, uid).Item2;
                var value = (TKey)Fields.GetFieldValue(o, FI.Fieldname);
                Index.Add(value, uid);
            }
        }

        /// <summary>
        /// Takes the record's current field values and removes the record's LUID under each of
        /// them. A null value uses an empty byte array, the same key that AddIndexReference files
        /// nulls under.
        /// </summary>
        private void RemoveIndexReferenz(WorkingCollection Working, object Data)
        {
            var collection_info = collections_list[Working.CollectionName] as CollectionInfo;
            foreach (var item in collection_info.IndexInfos)
            {
                var value = Fields.GetFieldValue(Data, item.Fieldname);
                if (value == null)
                {
                    value = new byte[0];
                }
                Working.indexe[item.LUID].Remove(value, (Data as LUIDRecordBase).LUID);
            }
        }

        /// <summary>
        /// Removes by id alone. Each value index is asked for the key it holds the id under, and
        /// that key is deserialized and removed. Update and Remove use this because the old record
        /// is no longer at hand when they run.
        /// </summary>
        private void RemoveIndexReferenz(WorkingCollection Working, long DataLUID)
        {
            var collection_info = collections_list[Working.CollectionName] as CollectionInfo;
            foreach (var item in collection_info.IndexInfos)
            {
                var index = Working.indexe[item.LUID];
                var data = index.GetKey(DataLUID);
                // The key from GetKey goes through the serializer before it is handed to Remove.
                var value = serializer.Deserialize<object>(data);
                index.Remove(value, DataLUID);
            }
        }

        /// <summary>
        /// A null field falls back to the field type's default, the same kind of fallback
        /// TypedKeyValueListIndex.Add applies to a null key.
        /// </summary>
        private void RemoveTypedIndexReferenz(WorkingCollection Working, object Data)
        {
            var collection_info = collections_list[Working.CollectionName] as CollectionInfo;
            foreach (var item in collection_info.TypedIndexInfos)
            {
                var value = Fields.GetFieldValue(Data, item.Fieldname);
                if (value == null)
                {
                    value = Creator.Default(item.Fieldtype);
                }
                Working.typed_indexe[item.LUID].Remove(value, (Data as LUIDRecordBase).LUID);
            }
        }

        /// <summary>
        /// The old key is looked up through the index's reverse map. An id missing from that map
        /// makes GetKey throw, which the Remove and Update callers turn into Failure.
        /// </summary>
        private void RemoveTypedIndexReferenz(WorkingCollection Working, long DataLUID)
        {
            var collection_info = collections_list[Working.CollectionName] as CollectionInfo;
            foreach (var item in collection_info.TypedIndexInfos)
            {
                var index = Working.typed_indexe[item.LUID];
                var value = index.GetKey(DataLUID);
                if (value == null)
                {
                    value = Creator.Default(item.Fieldtype);
                }
                index.Remove(value, DataLUID);
            }
        }

        /// <summary>
        /// Lists the field names of the value indexes first, then those of the typed indexes. An
        /// unknown collection gives UnknownCollection with an empty list.
        /// </summary>
        public (ExecState, List<string>) GetIndexe(string CollectionName)
        {
            WorkingCollection working;
            lock (collections_list)
            {
                if (!collections_list.Keys.Contains(CollectionName))
                {
                    return (ExecState.UnknownCollection, new List<string>());
                }

                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }
                working = working_collections[CollectionName];
            }
            return GetIndexe(working);
        }

        private (ExecState, List<string>) GetIndexe(WorkingCollection working)
        {
            lock (working)
            {
                var collection_info = collections_list[working.CollectionName] as CollectionInfo;
                var list = new List<string>();
                foreach (var item in collection_info.IndexInfos)
                {
                    list.Add(item.Fieldname);
                }
                foreach (var item in collection_info.TypedIndexInfos)
                {
                    list.Add(item.Fieldname);
                }
                return (ExecState.Ok, list);
            }
        }

        /// <summary>
        /// Renames an index definition in place, searching value indexes first and typed ones
        /// second. The index file keeps its LUID-based name and its entries are not rebuilt, so
        /// existing entries still hold the values read from the old field.
        /// </summary>
        public ExecState RenameIndex(string CollectionName, string From, string To)
        {
            if (!collections_list.Keys.Contains(CollectionName))
            {
                return ExecState.UnknownCollection;
            }
            var collection_info = collections_list[CollectionName] as CollectionInfo;

            if (collection_info.IndexInfos.Contains(From))
            {
                if (collection_info.IndexInfos.Contains(To))
                {
                    return ExecState.IndexAlreadyExists;
                }
                foreach (var item in collection_info.IndexInfos)
                {
                    if (item.Fieldname == From)
                    {
                        item.Fieldname = To;
                    }
                }
                if (storage_mode == StorageModes.Save)
                {
                    metron_container.Flush();
                }
                return ExecState.Ok;
            }
            if (!collection_info.TypedIndexInfos.Contains(From))
            {
                return ExecState.UnknownFieldname;
            }
            if (collection_info.TypedIndexInfos.Contains(To))
            {
                return ExecState.IndexAlreadyExists;
            }
            foreach (var item in collection_info.TypedIndexInfos)
            {
                if (item.Fieldname == From)
                {
                    item.Fieldname = To;
                }
            }
            if (storage_mode == StorageModes.Save)
            {
                metron_container.Flush();
            }
            return ExecState.Ok;
        }

        /// <summary>
        /// Finds the value index for a field, or returns null when the field has none, which
        /// QueryIndex&lt;TKey&gt; turns into an empty result.
        /// </summary>
        private ObjectValuesListIndex<long> GetIndex(WorkingCollection Working, string Fieldname)
        {
            var collection_info = collections_list[Working.CollectionName] as CollectionInfo;
            foreach (var item in collection_info.IndexInfos)
            {
                if (item.Fieldname == Fieldname)
                {
                    return Working.indexe[item.LUID];
                }
            }
            return null;
        }

        /// <summary>
        /// The as cast yields null when the stored index was built for a key type other than TKey.
        /// </summary>
        private TypedKeyValueListIndex<TKey, long> GetTypedIndex<TKey>(WorkingCollection Working, string Fieldname)
        {
            var collection_info = collections_list[Working.CollectionName] as CollectionInfo;
            foreach (var item in collection_info.TypedIndexInfos)
            {
                if (item.Fieldname == Fieldname)
                {
                    return Working.typed_indexe[item.LUID] as TypedKeyValueListIndex<TKey, long>;
                }
            }
            return null;
        }

        /// <summary>
        /// Files the record under its current field value in each value index. Null values go under
        /// an empty byte array so that the record is still listed. Data must be a LUIDRecordBase,
        /// because its own LUID is the id that gets filed.
        /// </summary>
        private void AddIndexReference(WorkingCollection Working, object Data)
        {
            var collection_info = collections_list[Working.CollectionName] as CollectionInfo;
            foreach (var item in collection_info.IndexInfos)
            {
                var value = Fields.GetFieldValue(Data, item.Fieldname);
                if (value == null)
                {
                    value = new byte[0];
                }
                Working.indexe[item.LUID].Add(value, (Data as LUIDRecordBase).LUID);
            }
        }

        /// <summary>
        /// A failure on one index is swallowed and the loop goes on with the next, so a record can
        /// be present in some typed indexes and missing from others.
        /// </summary>
        private void AddTypedIndexReference(WorkingCollection Working, object Data)
        {
            var collection_info = collections_list[Working.CollectionName] as CollectionInfo;
            foreach (var item in collection_info.TypedIndexInfos)
            {
                try
                {
                    var value = Fields.GetFieldValue(Data, item.Fieldname);
                    var index = Working.typed_indexe[item.LUID] as ITypedKeyValueIndex;
                    // The interface Add casts the key and the LUID to the index's types; a field
                    // of another type throws here and is caught below.
                    index.Add(value, (Data as LUIDRecordBase).LUID);
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion Index handling

        #region System Backup and Restore

        /// <summary>
        /// Opens the store at SeOSPathFilename, writes the backup and disconnects. An exception
        /// from connecting or writing becomes Failure.
        /// </summary>
        public static ExecState Backup(ILogging Logging, string SeOSPathFilename, string BackupPathFilename, bool Compress = true, bool Encrypted = false, string KeyCode = null)
        {
            try
            {
                var source = new SeOS(SeOSPathFilename);
                source.Connect();
                source.Backup(Logging, BackupPathFilename, Compress, Encrypted, KeyCode);
                source.Disconnect();
                return ExecState.Ok;
            }
            catch (Exception)
            {
                return ExecState.Failure;
            }
        }

        /// <summary>
        /// Builds the stream chain outward: the file, then encryption, then compression, each
        /// wrapped for asynchronous writing, so data is compressed before it is encrypted. Restore
        /// builds the mirror chain and needs the same Compress, Encrypted and KeyCode values.
        /// </summary>
        public void Backup(ILogging Logging, string BackupPathFilename, bool Compress = true, bool Encrypted = false, string KeyCode = null)
        {
            Stream stream;

            stream = File.OpenOrCreateReadWrite(BackupPathFilename);
            // Truncates an existing backup file, so a shorter backup leaves no old bytes at its
            // end.
            stream.SetLength(0);

            if (Encrypted)
            {
                if (KeyCode == null)
                {
                    // A null key becomes the empty string, as it does in Restore, so both sides
                    // derive the same key.
                    KeyCode = "";
                }
                stream = new EncryptStream(stream, KeyCode);
                stream = new AsyncWriteStream(stream);
            }
            if (Compress)
            {
                stream = new CompressStream(stream);
                stream = new AsyncWriteStream(stream);
            }

            var binwriter = new BinaryWriter(stream);

            Backup(Logging, binwriter);
            binwriter.Close();
            stream.Close();
        }

        /// <summary>
        /// Writes the backup format in this order: a header text, a zero byte, both LUID counters
        /// as uint, and the number of collections. For each collection it then writes the
        /// length-prefixed serialized info and its record count. A second pass writes, per
        /// collection, a record count followed by length-prefixed records, each serialized with its
        /// id as the name. Restore reads the fields in exactly this order.
        /// </summary>
        private void Backup(ILogging Log, BinaryWriter Writer)
        {
            int i, count_content;
            int totalcount = 0;
            int read;
            List<string> list;
            CollectionInfo collectioninfo;
            WorkingCollection working;
            List<long> uid_list;
            object obj;
            byte[] data;
            Text string_builder = new Text();

            if (Log != null)
            {
                Log.Log((Text)"Database.MsgGetCollections");
            }

            // The header carries the assembly's major version. Restore skips it up to the zero
            // byte and does not check it.
            Writer.Write((Text)("SeOS-Backup " + Assembly.GetAssembly(typeof(SeOS)).GetName().Version.Major.ToString()));
            // Ends the header text for Restore, which reads single bytes until it meets this zero.
            Writer.Write((byte)0);
            // The counters are cut to 32 bits, so a counter of 2^32 + 10 would be written as 10;
            // Restore reads them back as uint.
            Writer.Write((uint)system_luid.CurrentUID);
            Writer.Write((uint)user_luid.CurrentUID);

            lock (collections_list)
            {
                // The name list is taken once and used for both passes, so the infos and the
                // record blocks come out in the same collection order.
                list = ListCollectionNames();
                Writer.Write(list.Count);
                if (Log != null)
                {
                    Log.Log((Text)"Database.MsgCollectionsCount", (Text)list.Count.ToString());
                }
                foreach (var item in list)
                {
                    collectioninfo = collections_list[item] as CollectionInfo;
                    // The collection name goes in as the serialized name, but Restore takes the
                    // name from the CollectionInfo itself.
                    data = serializer.Serialize(item, collectioninfo);
                    Writer.Write(data.Length);
                    Writer.Write(data);

                    // Count opens the collection if needed. The totals feed the percentages logged
                    // in the second pass.
                    count_content = Count(item);
                    Writer.Write(count_content);
                    totalcount += count_content;
                }

                if (Log != null)
                {
                    Log.Log((Text)"Database.MsgDocumenstCount", (Text)totalcount.ToString("###,###,###,###,###,##0"));
                }

                // The second pass writes the records in the same collection order as the infos
                // above, which Restore relies on when it pairs record blocks with infos.
                foreach (var name in list)
                {
                    OpenCollection(name);
                    working = working_collections[name];
                    lock (working)
                    {
                        collectioninfo = collections_list[name] as CollectionInfo;
                        // GetAllIDs(name) locks collections_list again. This thread already holds
                        // it, and C# lock is re-entrant, so it does not block.
                        uid_list = GetAllIDs(name);
                        // The ids are sorted by stream position so the storage is read front to
                        // back.
                        SortIds(working, uid_list);
                        count_content = uid_list.Count;
                        Writer.Write(count_content);
                        if (Log != null)
                        {
                            Log.Log((Text)"Database.MsgWorkingOnCollection", (Text)(name + " [" + count_content.ToString("###,###,###,###,###,##0") + "]"));
                        }
                        read = 0;
                        i = 0;
                        foreach (var UID in uid_list)
                        {
                            obj = GetObject(working, UID);
                            // The id text goes in as the serialized name, and Restore parses it
                            // back as the record's storage key.
                            data = serializer.Serialize(UID.ToString(), obj);
                            Writer.Write(data.Length);
                            Writer.Write(data);
                            i++;
                            read++;
                            // A status line is logged every 101 records, when read first exceeds
                            // 100. The percentage is this collection's share of all records, so
                            // 300 of 1,200 gives 25.
                            if (Log != null && totalcount > 0 && read > 100)
                            {
                                string_builder.Clear();
                                string_builder.AppendString((count_content * 100 / totalcount).ToString() + "% total - " + name + " [" + i.ToString("###,###,###,###,###,##0") + " / " + uid_list.Count.ToString("###,###,###,###,###,##0") + "] ");
                                if (Log != null)
                                {
                                    Log.Status((Text)string_builder.ToString());
                                }
                                if (Log != null)
                                {
                                    Log.Progress(count_content, totalcount);
                                }
                                read = 0;
                            }
                        }
                    }
                }
            }
            if (Log != null)
            {
                Log.SetDetailsEnabled(1L);
            }
        }

        public static void Clone(string SourcePathFilename, string TargetPathFilename)
        {
            var source = new SeOS(SourcePathFilename);
            source.Connect();
            source.Clone(TargetPathFilename);
            source.Disconnect();
        }

        /// <summary>
        /// The target is created with this store's logger and block size and is disconnected once
        /// the copy is done.
        /// </summary>
        public void Clone(string TargetPathFilename)
        {
            var target = new SeOS(TargetPathFilename, log, metron_blocksize);
            target.Connect();
            Clone(target);
            target.Disconnect();
        }

        /// <summary>
        /// Copies the counters, collections, index definitions with their original LUIDs, and all
        /// records into another connected store. Records keep their ids. Writing into a fresh file
        /// leaves out all freed space, which is what Compact relies on. A record that cannot be
        /// copied makes it throw after the others are copied.
        /// </summary>
        private void Clone(SeOS TmpSeOS)
        {
            lock (collections_list)
            {
                // The counters are copied first, so ids the clone draws from now on, such as its
                // new collection LUIDs, continue from the source's counters.
                TmpSeOS.system_luid.CurrentUID = system_luid.CurrentUID;
                TmpSeOS.user_luid.CurrentUID = user_luid.CurrentUID;

                CollectionInfo collectioninfo;
                WorkingCollection working, tmpworking;
                List<long> uids;
                object obj;
                bool complete = true;

                foreach (var name in ListCollectionNames())
                {
                    OpenCollection(name);
                    working = working_collections[name];
                    lock (working)
                    {
                        collectioninfo = collections_list[name] as CollectionInfo;
                        // The clone's collection gets a new LUID from its own counter; only the
                        // index definitions keep their LUIDs.
                        TmpSeOS.AddCollection(name);
                        TmpSeOS.OpenCollection(name);
                        GetCollection(name);
                        foreach (var item in collectioninfo.IndexInfos)
                        {
                            // The index definitions are created empty with the source LUIDs, so
                            // the clone's index files combine those LUIDs with the clone's new
                            // collection LUID.
                            TmpSeOS.AddIndex(name, item.Fieldname, item.LUID);
                        }

                        foreach (var item in collectioninfo.TypedIndexInfos)
                        {
                            TmpSeOS.AddTypedIndex(name, item.Fieldname, item.LUID, item.Fieldtype);
                        }

                        uids = GetAllIDs(name);
                        SortIds(working, uids);
                        tmpworking = TmpSeOS.working_collections[name];
                        foreach (var uid in uids)
                        {
                            try
                            {
                                obj = GetObject(working, uid);
                                // Each record is stored through the private Store, which fills the
                                // clone's indexes as it goes; that is why the empty indexes were
                                // set up first.
                                complete &= TmpSeOS.Store(tmpworking, uid, obj).Item1 == ExecState.Ok;
                            }
                            catch (Exception)
                            {
                                complete = false;
                            }
                        }
                    }
                }
                // Compact must not replace the store with a clone that lacks records.
                if (!complete)
                {
                    throw new Exception("Not all records could be copied!");
                }
            }
        }

        public static void Compact(string PathFilename, bool UseTempPath = false)
        {
            var source = new SeOS(PathFilename);
            source.Connect();
            source.Compact(UseTempPath);
            source.Disconnect();
        }

        /// <summary>
        /// Rewrites the store into a temporary clone and replaces the file with it, which drops
        /// freed regions. A failed clone returns Failure and leaves the original file in place. A
        /// store that was connected on entry is connected again at the end.
        /// </summary>
        public ExecState Compact(bool UseTempPath = false)
        {
            try
            {
                bool started_as_connected = connected;
                // Connecting here adds a connection, which the Disconnect below releases.
                if (!connected) { Connect(); }

                string clone_pathfilename;
                var localname = Path.GetFileName(seos_path_filename);

                // temporary file is in choice temp or beside the db file
                if (UseTempPath)
                {
                    clone_pathfilename = Path.GetTempPath() + localname + ".tmp";
                }
                else
                {
                    clone_pathfilename = seos_path_filename + ".tmp";
                }

                // Any leftover temporary file is deleted first, so the clone's Connect creates a
                // fresh container.
                File.Delete(clone_pathfilename);

                var clone = new SeOS(clone_pathfilename, log, metron_blocksize);
                if (clone == null)
                {
                    log?.Write(2, "SeOS → Compact", ": Failed on creating temporary database: " + clone_pathfilename);
                    return ExecState.Failure;
                }

                // Connecting creates the temporary container together with its own lock file next
                // to it.
                clone.Connect();

                try
                {
                    // eigentliche Arbeit wird gemacht!
                    Clone(clone);
                }
                catch (Exception)
                {
                    log?.Write(1, "SeOS → Compact", ": Failed cloning in temporary database: " + clone_pathfilename);
                    return ExecState.Failure;
                }
                finally
                {
                    // The finally block disconnects the clone even when cloning fails, which
                    // releases its lock file.
                    clone.Disconnect();
                }

                // When this is the last connection, disconnecting closes the container and
                // releases the lock file before the file is deleted.
                Disconnect();

                // From this point the original file is gone. With UseTempPath the clone is copied
                // back and then deleted; otherwise it is renamed.
                File.Delete(seos_path_filename);
                if (UseTempPath)
                {
                    File.Copy(clone_pathfilename, seos_path_filename);
                    File.Delete(clone_pathfilename);
                }
                else
                {
                    File.Rename(clone_pathfilename, localname);
                }
                if (started_as_connected)
                {
                    return Connect(seos_path_filename);
                }

                return ExecState.Ok;
            }
            catch (Exception)
            {
                return ExecState.Failure;
            }
        }

        public static void Restore(ILogging Log, string SeOSPathFilename, string BackupPathFilename, bool Compress = true, bool Encrypted = false, string KeyCode = null)
        {
            var source = new SeOS(SeOSPathFilename);
            source.Connect();
            source.Restore(Log, BackupPathFilename, Compress, Encrypted, KeyCode);
            source.Disconnect();
        }

        /// <summary>
        /// Builds the read chain as the mirror of Backup, with decryption innermost and
        /// decompression outermost, each behind an asynchronous reader. Any exception becomes
        /// Failure, and records restored up to that point stay in the store.
        /// </summary>
        public ExecState Restore(ILogging Log, string BackupPathFilename, bool Compress = true, bool Encryted = false, string KeyCode = null)
        {
            try
            {
                Stream stream = File.OpenRead(BackupPathFilename);

                if (Encryted)
                {
                    if (KeyCode == null)
                    {
                        KeyCode = "";
                    }
                    stream = new AsyncReadStream(stream);
                    stream = new DecryptStream(stream, KeyCode);
                }
                if (Compress)
                {
                    stream = new AsyncReadStream(stream);
                    stream = new DecompressStream(stream);
                }

                var binreader = new BinaryReader(stream);
                Restore(Log, binreader);

                binreader.Close();
                stream.Close();

                return ExecState.Ok;
            }
            catch (Exception)
            {
                return ExecState.Failure;
            }
        }

        /// <summary>
        /// Reads the Backup format into this store. The counters overwrite the current ones. Each
        /// collection is added under its backup LUID and its index definitions are recreated empty,
        /// and then the records are written so the indexes fill as they arrive. A collection that
        /// already exists keeps its own LUID and data, since AddCollection only reports it.
        /// </summary>
        private void Restore(ILogging Log, BinaryReader Reader)
        {
            int i, read, count_documents, count_of_collections, count_of_content;
            int totalcount = 0;
            char c;
            string name;
            CollectionInfo collectioninfo;
            WorkingCollection working;
            object obj;
            List<CollectionInfo> collection_info_list = new List<CollectionInfo>();
            if (Log != null)
            {
                Log.Log((Text)"Database.MsgInitialize");
            }

            name = "";
            // Skips the header text byte by byte up to its zero byte, at most 128 bytes; the text
            // itself is not checked.
            for (i = 0; i < 128; i++)
            {
                c = Convert.ToChar(Reader.ReadByte());
                if (c == 0)
                {
                    break;
                }
                else
                {
                    name += c.ToString();
                }
            }

            lock (collections_list)
            {
                // The current counters are replaced by the backup's values.
                system_luid.CurrentUID = Reader.ReadUInt32();
                user_luid.CurrentUID = Reader.ReadUInt32();

                totalcount = 0;
                // Here read holds the number of collection infos that follow.
                read = Reader.ReadInt32();
                for (i = 0; i < read; i++)
                {
                    // This is the byte length of the next serialized collection info.
                    count_of_collections = Reader.ReadInt32();
                    var data = Reader.ReadBytes(count_of_collections);
                    (name, obj) = serializer.DeserializeFull<object>(data);
                    collectioninfo = obj as CollectionInfo;
                    collection_info_list.Add(collectioninfo);
                    // Only the record counts are summed here; the records themselves follow after
                    // all infos.
                    totalcount += Reader.ReadInt32();
                    // The backup's collection LUID is kept, so the stream names line up with the
                    // index LUIDs restored with it.
                    AddCollection(collectioninfo.CollectionName, collectioninfo.LUID);
                    OpenCollection(collectioninfo.CollectionName);
                    foreach (var item in collectioninfo.IndexInfos)
                    {
                        AddIndex(collectioninfo.CollectionName, item.Fieldname, item.LUID);
                    }
                    foreach (var item in collectioninfo.TypedIndexInfos)
                    {
                        AddTypedIndex(collectioninfo.CollectionName, item.Fieldname, item.LUID, item.Fieldtype);
                    }
                }

                // The record blocks come in the same order as the infos, so the list read above
                // drives the second pass.
                foreach (var info in collection_info_list)
                {
                    working = working_collections[info.CollectionName];
                    lock (working)
                    {
                        if (Log != null)
                        {
                            Log.Log((Text)"Database.MsgRestoringCollection", (Text)info.CollectionName);
                        }
                        // The record count that Backup's second pass wrote for this collection.
                        count_documents = Reader.ReadInt32();
                        for (count_of_content = 0; count_of_content < count_documents; count_of_content++)
                        {
                            read = Reader.ReadInt32();
                            var data = Reader.ReadBytes(read);
                            (name, obj) = serializer.DeserializeFull<object>(data);
                            // The record id was written as text and is parsed as int, so ids above
                            // int.MaxValue throw here. A record the collection already holds is
                            // replaced together with its index entries.
                            var luid = int.Parse(name);
                            if (working.storage.key_index.ContainsKey(luid))
                            {
                                Update<object>(working, luid, obj);
                            }
                            else
                            {
                                Store(working, luid, obj);
                            }
                            if (Log != null)
                            {
                                name = info.CollectionName + " [" + count_of_content.ToString() + "] ";
                                if (totalcount > 0)
                                {
                                    Log.Progress(count_of_content, count_documents);
                                    // A collection of 500 documents out of 2,000 in total logs "25
                                    // % total".
                                    name = (count_documents * 100 / totalcount).ToString() + " % total - " + name;
                                }
                                Log.Status((Text)name);
                            }
                        }
                    }

                    if (Log != null)
                    {
                        Log.Log((Text)"Database.DocumentsRestored", (Text)count_documents.ToString());
                        Log.Status((Text)"");
                    }
                }
            }
        }

        #endregion System Backup and Restore

        #region Sort

        /// <summary>
        /// Reorders Ids in place by each record's position in the collection stream, so that
        /// loading them reads the stream front to back; callers then iterate the same list.
        /// </summary>
        private void SortIds(WorkingCollection Working, List<long> Ids)
        {
            var list = new List<StorageItem<long>>();
            foreach (var item in Ids)
            {
                // Each id is mapped to its StorageItem, whose position is the sort key.
                list.Add(Working.storage.key_index[item] as StorageItem<long>);
            }
            lannevik.Generics.Sort.QuickSort.SortTyped<StorageItem<long>>(list, StorageItem<long>.ComparePosition, false);
            Ids.Clear();
            foreach (var item in list)
            {
                Ids.Add(item.Key);
            }
        }

        /// <summary>
        /// Starts from all ids and applies each typed clause in turn, each one filtering the
        /// previous result, so the clauses are combined with AND.
        /// </summary>
        private List<long> AskTypedIndex(WorkingCollection Working, QueryItem[] IndexedQueries)
        {
            var result = GetAllIDs(Working);
            for (int i = 0; i < IndexedQueries.Length; i++)
            {
                result = AskTypedIndex(Working, IndexedQueries[i], result);
            }
            return result;
        }

        /// <summary>
        /// The same chain, but starting from ids the value indexes have already narrowed.
        /// </summary>
        private List<long> AskTypedIndex(WorkingCollection Working, QueryItem[] IndexedQueries, List<long> Ids)
        {
            var result = Ids;
            for (int i = 0; i < IndexedQueries.Length; i++)
            {
                result = AskTypedIndex(Working, IndexedQueries[i], result);
            }
            return result;
        }

        /// <summary>
        /// Dispatches on the runtime type of the clause value to the generic filter. The clause
        /// value's type must equal the index key type, because GetTypedIndex&lt;TKey&gt; finds the
        /// index only for that key type; an int clause against a long-keyed index finds no index.
        /// Types outside the listed codes throw.
        /// </summary>
        private List<long> AskTypedIndex(WorkingCollection Working, QueryItem Query, List<long> Ids)
        {
            var TKeyType = Query.Value.GetType();
            var typecode = Type.GetTypeCode(TKeyType);
            switch (typecode)
            {
                case TypeCode.Boolean:
                    {
                        return AskTypedIndex<bool>(Working, Query, Ids);
                    }
                case TypeCode.Char:
                    {
                        return AskTypedIndex<char>(Working, Query, Ids);
                    }
                case TypeCode.SByte:
                    {
                        return AskTypedIndex<sbyte>(Working, Query, Ids);
                    }
                case TypeCode.Byte:
                    {
                        return AskTypedIndex<byte>(Working, Query, Ids);
                    }
                case TypeCode.Int16:
                    {
                        return AskTypedIndex<short>(Working, Query, Ids);
                    }
                case TypeCode.UInt16:
                    {
                        return AskTypedIndex<ushort>(Working, Query, Ids);
                    }
                case TypeCode.Int32:
                    {
                        return AskTypedIndex<int>(Working, Query, Ids);
                    }
                case TypeCode.UInt32:
                    {
                        return AskTypedIndex<uint>(Working, Query, Ids);
                    }
                case TypeCode.Int64:
                    {
                        return AskTypedIndex<long>(Working, Query, Ids);
                    }
                case TypeCode.UInt64:
                    {
                        return AskTypedIndex<ulong>(Working, Query, Ids);
                    }
                case TypeCode.Single:
                    {
                        return AskTypedIndex<float>(Working, Query, Ids);
                    }
                case TypeCode.Double:
                    {
                        return AskTypedIndex<double>(Working, Query, Ids);
                    }
                case TypeCode.Decimal:
                    {
                        return AskTypedIndex<decimal>(Working, Query, Ids);
                    }
                case TypeCode.DateTime:
                    {
                        return AskTypedIndex<DateTime>(Working, Query, Ids);
                    }
                case TypeCode.String:
                    {
                        return AskTypedIndex<string>(Working, Query, Ids);
                    }
                default:
                    throw new Exception("Type not supported!");
            }
        }

        /// <summary>
        /// Keeps the ids whose indexed key satisfies the clause. Each key is read per id from the
        /// reverse map rather than by scanning the keys, and the result keeps the order of Ids.
        /// </summary>
        internal List<long> AskTypedIndex<TKey>(WorkingCollection Working, QueryItem Query, List<long> Ids) where TKey : IComparable
        {
            bool adding = false;
            var result = new List<long>();
            // uid aus Query.colname erfragen
            TypedKeyValueListIndex<TKey, long> index = GetTypedIndex<TKey>(Working, Query.ColumnName);
            TKey value;
            foreach (var uid in Ids)
            {
                // A record whose field could not be indexed (AddTypedIndexReference) matches no clause.
                if (!index.ReversIndex.TryGetValue(uid, out value))
                {
                    continue;
                }
                switch (Query.CompareType)
                {
                    case QueryCompareType.Equal:
                        adding = value.Equals(Query.Value);
                        break;

                    case QueryCompareType.Unequal:
                        adding = !value.Equals(Query.Value);
                        break;

                    case QueryCompareType.Less:
                        adding = value.CompareTo(Query.Value) < 0;
                        break;

                    case QueryCompareType.LessEqual:
                        adding = value.CompareTo(Query.Value) <= 0;
                        break;

                    case QueryCompareType.Bigger:
                        adding = value.CompareTo(Query.Value) > 0;
                        break;

                    case QueryCompareType.BiggerEqual:
                        adding = value.CompareTo(Query.Value) >= 0;
                        break;

                    case QueryCompareType.Contains:
                        // Contains compares text forms, so for non-string keys it matches digits:
                        // a key of 1234 contains a clause value of 23.
                        adding = value.ToString().Contains(Query.Value.ToString());
                        break;

                    case QueryCompareType.NotContains:
                        adding = !value.ToString().Contains(Query.Value.ToString());
                        break;

                    case QueryCompareType.Start:
                        // Start and End cast both sides to string. For any other key type the cast
                        // yields null and the call throws.
                        adding = (value as String).StartsWith(Query.Value as String);
                        break;

                    case QueryCompareType.End:
                        adding = (value as String).EndsWith(Query.Value as String);
                        break;
                }

                if (adding)
                {
                    result.Add(uid);
                }
            }
            return result;
        }

        /// <summary>
        /// Splits the clauses by the field they name. Clauses on a value-indexed field go to
        /// indexed, then clauses on a typed-indexed field go to typed, and the rest go to
        /// unindexed. A field with both kinds of index lands only in indexed, because matched
        /// clauses are removed from the working list.
        /// </summary>
        private (QueryItem[] indexed, QueryItem[] typed, QueryItem[] unindexed) SeparateQueries(WorkingCollection Working, params QueryItem[] Queries)
        {
            int i;
            List<QueryItem> indexed = new List<QueryItem>();
            List<QueryItem> typed = new List<QueryItem>();
            // Works on a copy, so the caller's array is not changed.
            List<QueryItem> qu = Queries.ToList();

            var collection_info = collections_list[Working.CollectionName] as CollectionInfo;

            foreach (var item in collection_info.IndexInfos)
            {
                i = 0;
                while (i < qu.Count)
                {
                    if (item.Fieldname == qu[i].ColumnName)
                    {
                        indexed.Add(qu[i]);
                        // Removing without advancing i makes sure the next clause, which now sits
                        // at i, is not skipped.
                        qu.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }

            foreach (var item in collection_info.TypedIndexInfos)
            {
                i = 0;
                while (i < qu.Count)
                {
                    if (item.Fieldname == qu[i].ColumnName)
                    {
                        typed.Add(qu[i]);
                        qu.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
            return (indexed.ToArray(), typed.ToArray(), qu.ToArray());
        }

        #endregion Sort

        #region Collection

        #region Get one record by query

        /// <summary>
        /// Loads one record by storage id. A missing id or a load error gives Failure with
        /// default(T).
        /// </summary>
        public (ExecState, T) GetOne<T>(string CollectionName, long UID)
        {
            WorkingCollection working;
            lock (collections_list)
            {
                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }
                working = working_collections[CollectionName];
            }
            return GetOne<T>(working, UID);
        }

        private (ExecState, T) GetOne<T>(WorkingCollection Working, long UID)
        {
            try
            {
                byte[] data = Working.storage.Load(UID);
                T value = serializer.Deserialize<T>(data);
                return (ExecState.Ok, value);
            }
            catch (Exception)
            {
                return (ExecState.Failure, default(T));
            }
        }

        /// <summary>
        /// Only the raw load runs under the collection lock; deserializing happens after the lock
        /// is released.
        /// </summary>
        private object GetObject(WorkingCollection Working, long UID)
        {
            byte[] data;
            lock (Working)
            {
                data = Working.storage.Load(UID);
            }
            return serializer.Deserialize<object>(data);
        }

        public List<long> GetAllIDs(string CollectionName)
        {
            WorkingCollection working;
            lock (collections_list)
            {
                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }
                working = working_collections[CollectionName];
            }
            return GetAllIDs(working);
        }

        /// <summary>
        /// The ids come in the key index's own order, not stream order; SortIds puts them in stream
        /// order where that is needed.
        /// </summary>
        internal List<long> GetAllIDs(WorkingCollection Working)
        {
            List<long> ids;
            lock (Working)
            {
                ids = (Working.storage.key_index as PagingIndex<long, byte[]>).Keys;
            }
            return ids;
        }

        /// <summary>
        /// Returns the ids of records that match all clauses, in stream order: value indexes first,
        /// then typed indexes, then load and compare for the rest. With no indexed clause, the
        /// typed step starts from all ids, so an empty clause list returns every record.
        /// </summary>
        private List<long> GetIDs(WorkingCollection Working, params QueryItem[] WhereClauses)
        {
            var result = new List<long>();

            var (indexed, typed, unindexed) = SeparateQueries(Working, WhereClauses);
            List<long> allidx;

            lock (Working)
            {
                if (indexed.Length > 0)
                {
                    allidx = QueryIndex(Working, indexed);
                    if (typed.Length > 0)
                    {
                        allidx = AskTypedIndex(Working, typed, allidx);
                    }
                }
                else
                {
                    allidx = AskTypedIndex(Working, typed);
                }

                // Sorting puts the ids in stream order, so the loads below move forward through
                // the file and the results come back in that order.
                SortIds(Working, allidx);

                foreach (var key in allidx)
                {
                    var data = Working.storage.Load(key);
                    var value = serializer.Deserialize<object>(data);
                    if (QueryCompare(value, unindexed))
                    {
                        result.Add(key);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the full query and reports NotFound, Ok for exactly one match, or FoundMultiple
        /// together with the first match in stream order.
        /// </summary>
        public (ExecState, T) GetOne<T>(string CollectionName, params QueryItem[] WhereClauses)
        {
            WorkingCollection working;
            lock (collections_list)
            {
                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }
                working = working_collections[CollectionName];
            }

            lock (working)
            {
                var (state, list, uids) = Get<T>(working, WhereClauses);
                if (list.Count == 1)
                {
                    return (state, list[0]);
                }

                if (list.Count == 0)
                {
                    return (ExecState.NotFound, default(T));
                }
                return (ExecState.FoundMultiple, list[0]);
            }
        }

        #endregion Get one record by query

        #region Get all records filter by query

        /// <summary>
        /// Returns all records that match the clauses as T, in stream order; an empty clause list
        /// returns the whole collection.
        /// </summary>
        public (ExecState, List<T>) Get<T>(string CollectionName, params QueryItem[] WhereClauses)
        {
            WorkingCollection working;
            lock (collections_list)
            {
                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }
                working = working_collections[CollectionName];
            }

            lock (working)
            {
                var (state, list, uid) = Get<T>(working, WhereClauses);
                return (state, list);
            }
        }

        /// <summary>
        /// Filters the same way as GetIDs, and also returns the matching ids at the same positions
        /// as the records. The cast to T throws for a stored record of another type.
        /// </summary>
        private (ExecState, List<T>, List<long>) Get<T>(WorkingCollection Working, params QueryItem[] WhereClauses)
        {
            List<T> list = new List<T>();
            var result = new List<long>();

            var (indexed, typed, unindexed) = SeparateQueries(Working, WhereClauses);
            List<long> allidx;

            if (indexed.Length > 0)
            {
                allidx = QueryIndex(Working, indexed);
                if (typed.Length > 0)
                {
                    allidx = AskTypedIndex(Working, typed, allidx);
                }
            }
            else
            {
                allidx = AskTypedIndex(Working, typed);
            }

            // The results come back in stream order, not in id order.
            SortIds(Working, allidx);

            foreach (var key in allidx)
            {
                var data = Working.storage.Load(key);
                var value = serializer.Deserialize<object>(data);
                if (QueryCompare(value, unindexed))
                {
                    list.Add((T)value);
                    result.Add(key);
                }
            }

            return (ExecState.Ok, list, result);
        }

        #endregion Get all records filter by query

        #region Remove record

        public ExecState Remove<T>(string CollectionName, RecordBase Data) where T : RecordBase
        {
            WorkingCollection working;
            lock (collections_list)
            {
                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }
                working = working_collections[CollectionName];
            }
            WorkingCollection WC = working;
            lock (WC)
            {
                return Remove<T>(working, Data);
            }
        }

        /// <summary>
        /// Finds the record through an Equal clause on its UID field and removes it only when
        /// exactly one record matches; with several matches nothing is removed.
        /// </summary>
        private ExecState Remove<T>(WorkingCollection Working, RecordBase Data) where T : RecordBase
        {
            // UID is queried as a record field. A collection with a value index on UID, as
            // AddUidCollection sets up, answers from that index; otherwise every record is loaded
            // and compared.
            var query = new QueryItem("UID", Data.UID, QueryCompareType.Equal);
            var (status, list, uids) = Get<T>(Working, query);
            if (list.Count == 0)
            {
                return ExecState.NotFound;
            }
            if (list.Count == 1)
            {
                // uids holds the storage id of each match, which the id-based Remove needs.
                return Remove(Working, uids[0]);
            }
            return ExecState.FoundMultiple;
        }

        public void Remove<T>(string CollectionName, LUIDRecord Data)
        {
            Remove(CollectionName, Data.LUID);
        }

        public void Remove(string CollectionName, LUIDRecord Data)
        {
            Remove(CollectionName, (Data as LUIDRecordBase).LUID);
        }

        public void Remove<T>(string CollectionName, long UID)
        {
            Remove(CollectionName, UID);
        }

        public void Remove(string CollectionName, long UID)
        {
            if (!working_collections.ContainsKey(CollectionName))
            {
                OpenCollection(CollectionName);
            }
            var working = working_collections[CollectionName];
            lock (working)
            {
                Remove(working, UID);
            }
        }

        /// <summary>
        /// Index entries are removed first, so a failure there leaves the stored record in place.
        /// Any exception, such as an id missing from a typed index's reverse map, gives Failure.
        /// </summary>
        private ExecState Remove(WorkingCollection Working, long UID)
        {
            try
            {
                RemoveIndexReferenz(Working, UID);
                RemoveTypedIndexReferenz(Working, UID);
                Working.storage.Remove(UID);
                return ExecState.Ok;
            }
            catch (Exception)
            {
                return ExecState.Failure;
            }
        }

        public void Remove(string CollectionName, params QueryItem[] Queries)
        {
            WorkingCollection working;
            lock (collections_list)
            {
                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }
                working = working_collections[CollectionName];
            }

            WorkingCollection WC = working;
            lock (WC)
            {
                Remove(working, Queries);
            }
        }

        /// <summary>
        /// All matching ids are collected first and removed afterwards, so the removals do not run
        /// while the query is still reading the indexes.
        /// </summary>
        private void Remove(WorkingCollection Working, params QueryItem[] Queries)
        {
            var all = GetIDs(Working, Queries);
            foreach (var item in all)
            {
                Remove(Working, item);
            }
        }

        #endregion Remove record

        #region Store record

        /// <summary>
        /// Goes through the string-UID path, where the storage key comes from the record's LUID or
        /// from a new system LUID.
        /// </summary>
        public (ExecState, long) Store<TCollection>(string CollectionName, RecordBase Data)
        {
            return Store<TCollection>(CollectionName, Data.UID, Data);
        }

        public (ExecState, long) Store<TCollection>(string CollectionName, string UID, object Data)
        {
            WorkingCollection working;
            lock (collections_list)
            {
                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }
                working = working_collections[CollectionName];
            }

            return Store(working, UID, Data);
        }

        /// <summary>
        /// The string UID is ignored. A record with its own LUID is stored under it, as its index
        /// references are; any other gets a new system LUID as the storage key.
        /// </summary>
        private (ExecState, long) Store(WorkingCollection Working, string UID, object Data)
        {
            byte[] bdata;
            // The serializer is locked because the same instance serves every collection.
            lock (serializer)
            {
                bdata = serializer.Serialize(null, Data);
            }
            long identity;
            try
            {
                // A record with LUID 57 is stored under 57. An object that is not a
                // LUIDRecordBase, or a record with LUID 0, gets the next system id, which is
                // returned to the caller.
                identity = Data is LUIDRecordBase record && record.LUID != 0 ? record.LUID : system_luid.NextId();
                // Storage is written before the indexes. An exception while adding index
                // references returns Failure with the record already stored.
                Working.storage.Store(identity, bdata);

                AddIndexReference(Working, Data);
                AddTypedIndexReference(Working, Data);

                if (storage_mode == StorageModes.Save)
                {
                    metron_container.Flush();
                }
            }
            catch (Exception)
            {
                return (ExecState.Failure, 0);
            }
            return (ExecState.Ok, identity);
        }

        /// <summary>
        /// A record without a LUID is given one, set on the record itself, before it is stored
        /// under it, so the caller's object carries its new id.
        /// </summary>
        public (ExecState, long) Store<TCollection>(string CollectionName, LUIDRecord Data)
        {
            if (Data.LUID == 0)
            {
                Data.LUID = system_luid.NextId();
            }
            return Store<TCollection>(CollectionName, Data.LUID, Data);
        }

        /// <summary>
        /// An id of 0 is replaced by a new system LUID, which the result returns; Data itself is
        /// not changed.
        /// </summary>
        public (ExecState, long) Store<TCollection>(string CollectionName, long LUID, object Data)
        {
            if (LUID == 0)
            {
                LUID = system_luid.NextId();
            }

            WorkingCollection working;
            lock (collections_list)
            {
                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }
                working = working_collections[CollectionName];
            }

            WorkingCollection WC = working;
            lock (WC)
            {
                return Store(working, LUID, Data);
            }
        }

        /// <summary>
        /// Stores under the given id, overwriting any record stored there, and adds index
        /// references without removing any. Restore switches to Update for ids that already exist,
        /// because Update removes the old entries first.
        /// </summary>
        private (ExecState, long) Store(WorkingCollection Working, long LUID, object Data)
        {
            byte[] bdata;
            lock (serializer)
            {
                bdata = serializer.Serialize(null, Data);
            }
            try
            {
                Working.storage.Store(LUID, bdata);

                AddIndexReference(Working, Data);
                AddTypedIndexReference(Working, Data);

                // In Save mode each stored record is flushed at once; in Caching mode it stays
                // buffered until a later flush.
                if (storage_mode == StorageModes.Save)
                {
                    metron_container.Flush();
                }
            }
            catch (Exception)
            {
                return (ExecState.Failure, 0);
            }
            return (ExecState.Ok, LUID);
        }

        #endregion Store record

        #region Update record

        public ExecState Update<T>(string CollectionName, string UID, object Data) where T : RecordBase
        {
            WorkingCollection working;
            lock (collections_list)
            {
                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }
                working = working_collections[CollectionName];
            }

            WorkingCollection WC = working;
            lock (WC)
            {
                return Update<T>(working, UID, Data);
            }
        }

        /// <summary>
        /// Looks the record up by an Equal clause on its UID field. No match stores it as new, one
        /// match overwrites it under that match's storage id, and several matches give
        /// FoundMultiple.
        /// </summary>
        private ExecState Update<T>(WorkingCollection Working, string UID, object Data) where T : RecordBase
        {
            // Get record(s) for depicted ID
            var query = new QueryItem("UID", UID, QueryCompareType.Equal);
            var (status, list, uids) = Get<T>(Working, query);

            // Ideally there should be only one record!
            if (list.Count == 0)
            {
                // No such record yet: it is stored as new, under its own LUID or a newly drawn
                // one.
                return Store(Working, UID, Data).Item1;
            }
            else if (list.Count == 1)
            {
                return Update<T>(Working, uids[0], Data);
            }
            else
            {
                return ExecState.FoundMultiple;
            }
        }

        /// <summary>
        /// A record without a LUID gets one first, so updating a new record stores it under a fresh
        /// id.
        /// </summary>
        public ExecState Update<T>(string CollectionName, LUIDRecord Data)
        {
            if (Data.LUID == 0)
            {
                Data.LUID = system_luid.NextId();
            }
            return Update<T>(CollectionName, Data.LUID, Data);
        }

        public ExecState Update<T>(string CollectionName, long LUID, object Data)
        {
            WorkingCollection working;
            lock (collections_list)
            {
                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }
                working = working_collections[CollectionName];
            }

            WorkingCollection WC = working;
            lock (WC)
            {
                return Update<T>(working, LUID, Data);
            }
        }

        /// <summary>
        /// Removes the old index entries, found by id, then overwrites storage and adds entries for
        /// the new content. If the removal fails, nothing is written and Failure is returned; a
        /// failure in the storage write itself throws.
        /// </summary>
        private ExecState Update<T>(WorkingCollection Working, long LUID, object Data)
        {
            byte[] bdata;
            lock (serializer)
            {
                bdata = serializer.Serialize(null, Data);
            }
            try
            {
                RemoveIndexReferenz(Working, LUID);
                RemoveTypedIndexReferenz(Working, LUID);
            }
            catch (Exception)
            {
                return ExecState.Failure;
            }

            // Storage.Store keeps the record's region when the new data fits in its page size.
            Working.storage.Store(LUID, bdata);
            AddIndexReference(Working, Data);
            AddTypedIndexReference(Working, Data);
            if (storage_mode == StorageModes.Save)
            {
                metron_container.Flush();
            }

            return ExecState.Ok;
        }

        #endregion Update record

        #region Compare with query items

        /// <summary>
        /// All clauses must match (AND). A null array or null items count as a match; a null field
        /// value throws for every compare type. Start and End work only for strings, as in
        /// AskTypedIndex.
        /// </summary>
        public bool QueryCompare(object Value, params QueryItem[] Queries)
        {
            if (Queries == null)
                return true;

            bool Match = true;
            foreach (QueryItem qi in Queries)
            {
                if (!Match)
                {
                    break;  // Wenn nicht alle Filterelemente zutreffen, braucht man nicht weitermachen
                }
                if (qi != null)
                {
                    object DataValue = Fields.GetFieldValue(Value, qi.ColumnName);

                    switch (qi.CompareType)
                    {
                        case QueryCompareType.Equal:
                            {
                                // Equals on boxed values also requires the same type, so an int
                                // field of 5 does not match a long clause value of 5.
                                Match = DataValue.Equals(qi.Value);
                                break;
                            }

                        case QueryCompareType.Unequal:
                            {
                                Match = !DataValue.Equals(qi.Value);
                                break;
                            }

                        case QueryCompareType.Bigger:
                            {
                                // Ordering compares need a field value that implements
                                // IComparable. An int field compared with a long clause value
                                // makes Int32.CompareTo throw.
                                Match = (DataValue as IComparable).CompareTo(qi.Value) > 0;
                                break;
                            }

                        case QueryCompareType.BiggerEqual:
                            {
                                Match = (DataValue as IComparable).CompareTo(qi.Value) >= 0;
                                break;
                            }

                        case QueryCompareType.Less:
                            {
                                Match = (DataValue as IComparable).CompareTo(qi.Value) < 0;
                                break;
                            }

                        case QueryCompareType.LessEqual:
                            {
                                Match = (DataValue as IComparable).CompareTo(qi.Value) <= 0;
                                break;
                            }

                        case QueryCompareType.Contains:
                            {
                                Match = DataValue.ToString().Contains(qi.Value.ToString());  // Nur wenn es ein String ist, macht Sinn, da sonst immer true
                                break;
                            }

                        case QueryCompareType.NotContains:
                            {
                                Match = !(DataValue.ToString().Contains(qi.Value.ToString()));   // Nur wenn es ein String ist, macht Sinn, da sonst immer false
                                break;
                            }

                        case QueryCompareType.Start:
                            {
                                Match = (DataValue as String).StartsWith(qi.Value as String);
                                break;
                            }

                        case QueryCompareType.End:
                            {
                                Match = (DataValue as String).EndsWith(qi.Value as String);
                                break;
                            }
                    }

                    if (!Match)
                    {
                        return false;
                    }
                }
            }
            return Match;
        }

        #endregion Compare with query items

        #region Query index

        /// <summary>
        /// Intersects the id lists of all indexed clauses. The first clause's list is kept, and
        /// each further clause removes the ids it does not contain: {3,5,8} and {5,8,9} leave
        /// {5,8}. An empty running result stops the loop early.
        /// </summary>
        internal List<long> QueryIndex(WorkingCollection Working, QueryItem[] IndexedQueries)
        {
            if (IndexedQueries.Length == 0)
            {
                // No indexed clause: start from every id, so the later filters see the whole
                // collection.
                return GetAllIDs(Working);
            }

            int i, e;
            List<long> match;
            // The first clause's list becomes the running result and is filtered in place.
            List<long> query = QueryIndex(Working, IndexedQueries[0]);
            match = query;

            for (i = 1; i < IndexedQueries.Length; i++)
            {
                query = QueryIndex(Working, IndexedQueries[i]);
                e = 0;
                while (e < match.Count)
                {
                    // List.Contains scans the other clause's result, so each step costs about the
                    // product of the two list lengths.
                    if (!query.Contains(match[e]))
                    {
                        match.RemoveAt(e);
                    }
                    else
                    {
                        e++;
                    }
                }
                if (match.Count == 0)
                {
                    break;
                }
            }

            return match;
        }

        /// <summary>
        /// Picks the generic comparison by the runtime type of the clause value. A null clause
        /// value throws here, before any type is picked.
        /// </summary>
        internal List<long> QueryIndex(WorkingCollection Working, QueryItem Query)
        {
            Type type = Query.Value.GetType();
            var typecode = Type.GetTypeCode(type);
            switch (typecode)
            {
                case TypeCode.Boolean:
                    {
                        return QueryIndex<bool>(Working, Query);
                    }
                case TypeCode.Char:
                    {
                        return QueryIndex<char>(Working, Query);
                    }
                case TypeCode.SByte:
                    {
                        return QueryIndex<sbyte>(Working, Query);
                    }
                case TypeCode.Byte:
                    {
                        return QueryIndex<byte>(Working, Query);
                    }
                case TypeCode.Int16:
                    {
                        return QueryIndex<short>(Working, Query);
                    }
                case TypeCode.UInt16:
                    {
                        return QueryIndex<ushort>(Working, Query);
                    }
                case TypeCode.Int32:
                    {
                        return QueryIndex<int>(Working, Query);
                    }
                case TypeCode.UInt32:
                    {
                        return QueryIndex<uint>(Working, Query);
                    }
                case TypeCode.Int64:
                    {
                        return QueryIndex<long>(Working, Query);
                    }
                case TypeCode.UInt64:
                    {
                        return QueryIndex<ulong>(Working, Query);
                    }
                case TypeCode.Single:
                    {
                        return QueryIndex<float>(Working, Query);
                    }
                case TypeCode.Double:
                    {
                        return QueryIndex<double>(Working, Query);
                    }
                case TypeCode.Decimal:
                    {
                        return QueryIndex<decimal>(Working, Query);
                    }
                case TypeCode.DateTime:
                    {
                        return QueryIndex<DateTime>(Working, Query);
                    }
                case TypeCode.String:
                    {
                        return QueryIndex<string>(Working, Query);
                    }
                default:
                    throw new Exception("Not supported type!");
            }
        }

        /// <summary>
        /// Walks every key of the value index and adds the ids of each key that satisfies the
        /// clause, so the cost grows with the number of distinct values rather than with the number
        /// of records.
        /// </summary>
        internal List<long> QueryIndex<TKey>(WorkingCollection Working, QueryItem Query) where TKey : IComparable
        {
            var result = new List<long>();
            var index = GetIndex(Working, Query.ColumnName);

            // Wenn die Abfrage sich auf ein Feld bezieht, das
            // nicht indexiert ist, dann wird eine leere Liste zurückgegeben.
            if (index == null)
                return new List<long>();

            // Den Index durchschnüffeln
            // key's sind hier die DatenWerte (wie beim KeyObjektIndex optimiert)
            // value's sind die Referenz-IDs auf die eigentlichen Daten (immer als List<long>)
            foreach (object key in index.Keys)
            {
                // Abhängig vom Abfrage-Vergleichstyp prüfen, ob key zutrifft
                try
                {
                    switch (Query.CompareType)
                    {
                        case QueryCompareType.Equal:
                            {
                                // The cast to TKey is where keys of another type fail, such as the
                                // empty byte arrays AddIndexReference files for null fields.
                                if (((TKey)key).CompareTo(Query.Value) == 0)
                                {
                                    result.AddRange(index[key]);
                                }
                                break;
                            }

                        case QueryCompareType.Unequal:
                            {
                                if (((TKey)key).CompareTo(Query.Value) != 0)
                                {
                                    result.AddRange(index[key]);
                                }
                                break;
                            }

                        case QueryCompareType.Less:
                            {
                                if (((TKey)key).CompareTo(Query.Value) < 0)
                                {
                                    result.AddRange(index[key]);
                                }
                                break;
                            }

                        case QueryCompareType.LessEqual:
                            {
                                if (((TKey)key).CompareTo(Query.Value) <= 0)
                                {
                                    result.AddRange(index[key]);
                                }
                                break;
                            }

                        case QueryCompareType.Bigger:
                            {
                                if (((TKey)key).CompareTo(Query.Value) > 0)
                                {
                                    result.AddRange(index[key]);
                                }
                                break;
                            }

                        case QueryCompareType.BiggerEqual:
                            {
                                if (((TKey)key).CompareTo(Query.Value) >= 0)
                                {
                                    result.AddRange(index[key]);
                                }
                                break;
                            }

                        case QueryCompareType.Contains:
                            {
                                // Wenn, dann ist das eine String-Suche
                                if (key.ToString().Contains(Query.Value as string))
                                {
                                    result.AddRange(index[key]);
                                }
                                break;
                            }

                        case QueryCompareType.NotContains:
                            {
                                // Wenn, dann ist das eine String-Suche
                                if (!key.ToString().Contains(Query.Value as string))
                                {
                                    result.AddRange(index[key]);
                                }
                                break;
                            }

                        case QueryCompareType.Start:
                            {
                                // Wenn, dann ist das eine String-Suche
                                if ((key as string).StartsWith(Query.Value as string))
                                {
                                    result.AddRange(index[key]);
                                }
                                break;
                            }

                        case QueryCompareType.End:
                            {
                                // Wenn, dann ist das eine String-Suche
                                if ((key as string).EndsWith(Query.Value as string))
                                {
                                    result.AddRange(index[key]);
                                }
                                break;
                            }
                    }
                }
                catch (Exception)
                {
                    // Hier kann ein Fehler durch inkompatible Typen entstehen, dies ignorieren wir aber,
                    // da wir damit auch gleichzeitig Null-Werte ausschliessen
                }
            }
            return result;
        }

        #endregion Query index

        #region Business logic

        /// <summary>
        /// Flushes the whole container. Disconnect calls it while other connections remain, and
        /// DropCollection calls it after deleting streams.
        /// </summary>
        public void Flush()
        {
            metron_container.Flush();
        }

        /// <summary>
        /// Switching into Save flushes first, so data written in Caching mode is not left pending
        /// once each write starts flushing on its own.
        /// </summary>
        public StorageModes StorageMode
        {
            get
            {
                return storage_mode;
            }
            set
            {
                if (storage_mode != StorageModes.Save && value == StorageModes.Save)
                {
                    // wenn umschalten von caching, dann flushen, um auf sicheren Seite zu stehen.
                    metron_container.Flush();
                }
                storage_mode = value;
            }
        }

        /// <summary>
        /// This is a system internal Collection needing a special addtion as allways
        /// </summary>
        private ExecState AddUidCollection(string CollectionName)
        {
            ExecState state = AddCollection(CollectionName);
            // The UID index is added after the collection, because AddIndex returns
            // UnknownCollection for a name not yet in the list. The status of the first step is
            // what gets returned.
            this.AddIndex<string>(CollectionName, "UID");
            return state;
        }

        /// <summary>
        /// Creates only the list entry, with a new system LUID; no stream is opened until
        /// OpenCollection.
        /// </summary>
        public ExecState AddCollection(string CollectionName)
        {
            return AddCollection(CollectionName, system_luid.NextId());
        }

        /// <summary>
        /// A name already listed gives CollectionAlreadyExists and keeps its LUID. Restore uses
        /// this overload to keep the backup's collection LUIDs.
        /// </summary>
        private ExecState AddCollection(string CollectionName, long LUID)
        {
            lock (collections_list)
            {
                if (collections_list.ContainsKey(CollectionName))
                {
                    return ExecState.CollectionAlreadyExists;
                }

                var collection_info = new CollectionInfo { CollectionName = CollectionName, LUID = LUID };
                // The new info starts with empty index lists; indexes are added later through
                // AddIndex or AddTypedIndex.
                collections_list.Add(CollectionName, collection_info);
                return ExecState.Ok;
            }
        }

        /// <summary>
        /// Copies the names under the list lock, so callers can iterate them while collections are
        /// added or renamed.
        /// </summary>
        public List<string> ListCollectionNames()
        {
            var list = new List<string>();

            lock (collections_list)
            {
                foreach (var item in collections_list.Keys)
                {
                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// Only the name key changes; files stay under the collection LUID. A collection already
        /// open moves its working entry to the new name.
        /// </summary>
        public ExecState RenameCollection(string From, string To)
        {
            lock (collections_list)
            {
                if (!collections_list.ContainsKey(From))
                {
                    return ExecState.UnknownCollection;
                }
                if (collections_list.ContainsKey(To))
                {
                    return ExecState.CollectionAlreadyExists;
                }
                try
                {
                    // Alt in Memo löschen, neu aufbauen mit neuem Wert
                    CollectionInfo ci = collections_list[From] as CollectionInfo;
                    // The key is changed by removing and re-adding the entry. The info's own name
                    // is updated in between so the stored entry and its key agree.
                    collections_list.Remove(From);
                    ci.CollectionName = To;
                    collections_list.Add(To, ci);
                    if (working_collections.TryGetValue(From, out var working))
                    {
                        working_collections.Remove(From);
                        working.CollectionName = To;
                        working_collections.Add(To, working);
                    }

                    // Flushed in every storage mode.
                    metron_container.Flush();
                    return ExecState.Ok;
                }
                catch (Exception)
                {
                    return ExecState.Failure;
                }
            }
        }

        /// <summary>
        /// Builds the working entry for a listed collection. Its three streams, named by the
        /// collection LUID, feed a Storage, and each value and typed index is reopened from its
        /// LUID-based file. A collection already open gives Ok, an unknown name gives
        /// UnknownCollection, and any exception gives Failure.
        /// </summary>
        private ExecState OpenCollection(string CollectionName)
        {
            try
            {
                string filename_suffix, filename;
                WorkingCollection wc;
                CollectionInfo ci;
                ObjectValuesListIndex<long> index;
                ITypedKeyValueIndex tindex;
                Stream stream;
                lock (collections_list)
                {
                    if (!collections_list.ContainsKey(CollectionName))
                    {
                        return ExecState.UnknownCollection;
                    }
                    if (working_collections.ContainsKey(CollectionName))
                    {
                        return ExecState.Ok;
                    }
                    ci = collections_list[CollectionName] as CollectionInfo;
                }

                filename_suffix = ci.LUID.ToString();

                wc = new WorkingCollection()
                {
                    CollectionName = CollectionName,
                    collection_stream = metron_container.OpenFile(filename_suffix + Firm.COLLECTIONS_EXTENSION, true),
                    index_stream = metron_container.OpenFile(filename_suffix + Firm.INDEX_EXTENSION, true),
                    leaks_stream = metron_container.OpenFile(filename_suffix + Firm.LEAK_EXTENSION, true)
                };

                // The new entry is locked while it is filled, so another thread that finds it in
                // working_collections waits on it until its indexes are open.
                lock (wc)
                {
                    wc.storage = new Storage<long>(CollectionName, wc.collection_stream, wc.index_stream, wc.leaks_stream);
                    working_collections.Add(CollectionName, wc);

                    // Alle Index-Dateien und -Objekte öffnen
                    foreach (var item in ci.IndexInfos)
                    {
                        filename = filename_suffix + "-" + item.LUID.ToString() + Firm.VALUE_INDEX_EXTENSION;
                        stream = metron_container.OpenFile(filename, false);
                        index = new ObjectValuesListIndex<long>(filename, stream);
                        wc.indexe.Add(item.LUID, index);
                    }
                    foreach (var item in ci.TypedIndexInfos)
                    {
                        filename = filename_suffix + "-" + item.LUID.ToString() + Firm.VALUE_INDEX_EXTENSION;
                        stream = metron_container.OpenFile(filename, false);
                        // Typed indexes are recreated from the stored key type through
                        // Creator.Create, as in the private AddTypedIndex, and get their stream
                        // afterwards.
                        tindex = Creator.Create(typeof(TypedKeyValueListIndex<,>), item.Fieldtype, typeof(long)) as ITypedKeyValueIndex;
                        tindex.PersistentStream = stream;
                        wc.typed_indexe.Add(item.LUID, tindex);
                    }
                }
                return ExecState.Ok;
            }
            catch (Exception)
            {
                return ExecState.Failure;
            }
        }

        private ExecState CloseCollection(string CollectionName)
        {
            if (!working_collections.ContainsKey(CollectionName))
            {
                return ExecState.UnknownCollection;
            }
            var working = working_collections[CollectionName];
            return CloseCollection(working);
        }

        /// <summary>
        /// Disposes the indexes and the storage, then drops the entry, so the next access reopens
        /// the collection from the container.
        /// </summary>
        private ExecState CloseCollection(WorkingCollection Working)
        {
            try
            {
                lock (Working)
                {
                    foreach (var item in Working.indexe.Values)
                    {
                        item.Dispose();
                    }
                    foreach (var item in Working.typed_indexe.Values)
                    {
                        item.Dispose();
                    }
                    Working.indexe = null;
                    Working.storage.Dispose();
                    lock (collections_list)
                    {
                        working_collections.Remove(Working.CollectionName);
                    }
                    return ExecState.Ok;
                }
            }
            catch (Exception)
            {
                return ExecState.Failure;
            }
        }

        /// <summary>
        /// Returns a handle bound to the open working entry; an unknown name gives
        /// UnknownCollection and a null handle.
        /// </summary>
        public (ExecState Status, Collection Collection) GetCollection(string CollectionName)
        {
            WorkingCollection working;
            lock (collections_list)
            {
                if (!collections_list.ContainsKey(CollectionName))
                {
                    return (ExecState.UnknownCollection, null);
                }

                if (!working_collections.ContainsKey(CollectionName))
                {
                    OpenCollection(CollectionName);
                }

                working = working_collections[CollectionName];
            }
            return (ExecState.Ok, new Collection { seos = this, working = working });
        }

        /// <summary>
        /// Creates the collection when the name is unknown, then opens it. A failed creation
        /// throws.
        /// </summary>
        public Collection UseCollection(string CollectionName)
        {
            WorkingCollection working;
            lock (collections_list)
            {
                if (!collections_list.ContainsKey(CollectionName) && AddCollection(CollectionName) != ExecState.Ok)
                {
                    throw new Exception("Adding collection failed!");
                }
                OpenCollection(CollectionName);
                working = working_collections[CollectionName];
            }
            return new Collection { seos = this, working = working };
        }

        /// <summary>
        /// Works only on a collection that is already open; a name that is not open gives
        /// UnknownCollection even when the collection exists.
        /// </summary>
        public ExecState ClearCollection(string CollectionName)
        {
            WorkingCollection working;
            lock (collections_list)
            {
                if (!working_collections.ContainsKey(CollectionName))
                {
                    return ExecState.UnknownCollection;
                }
                working = working_collections[CollectionName];
            }
            return ClearCollection(working);
        }

        /// <summary>
        /// Empties the storage stream and key index, and the value and typed indexes with it.
        /// </summary>
        private ExecState ClearCollection(WorkingCollection Working)
        {
            lock (Working)
            {
                Working.storage.Clear();
                foreach (var index in Working.indexe.Values)
                {
                    index.Clear();
                }
                foreach (var index in Working.typed_indexe.Values)
                {
                    index.Clear();
                }
            }
            return ExecState.Ok;
        }

        /// <summary>
        /// Closes the collection, deletes its three storage streams, removes its list entry and
        /// flushes. Any exception becomes Failure.
        /// </summary>
        public ExecState DropCollection(string CollectionName)
        {
            try
            {
                lock (collections_list)
                {
                    if (!collections_list.ContainsKey(CollectionName))
                    {
                        return ExecState.UnknownCollection;
                    }
                    // Closed first, so no storage over the deleted streams is left in
                    // working_collections.
                    CloseCollection(CollectionName);
                    var luid = (collections_list[CollectionName] as CollectionInfo).LUID;
                    metron_container.DeleteFile(luid.ToString() + Firm.COLLECTIONS_EXTENSION);
                    metron_container.DeleteFile(luid.ToString() + Firm.INDEX_EXTENSION);
                    metron_container.DeleteFile(luid.ToString() + Firm.LEAK_EXTENSION);
                    // The list entry is removed last, after the streams are deleted, and the flush
                    // writes the change out.
                    collections_list.Remove(CollectionName);
                    Flush();
                }
                return ExecState.Ok;
            }
            catch (Exception)
            {
                return ExecState.Failure;
            }
        }

        /// <summary>
        /// A handle from GetCollection or UseCollection. It calls the private per-collection
        /// methods directly on its working entry, without the name lookup and without the
        /// collection lock that the name-based methods take.
        /// </summary>
        public class Collection
        {
            internal SeOS seos;
            internal WorkingCollection working;

            #region Store

            /// <summary>
            /// Gives the record a LUID when it has none, writing it back to the record, and stores
            /// it under that LUID.
            /// </summary>
            public (ExecState, long) Store<T>(LUIDRecord Data)
            {
                if (Data.LUID == 0)
                {
                    Data.LUID = seos.system_luid.NextId();
                }

                return seos.Store(working, Data.LUID, Data);
            }

            /// <summary>
            /// An id of 0 is replaced by a new system LUID, which the returned tuple carries.
            /// </summary>
            public (ExecState, long) Store<T>(long UID, object Data)
            {
                if (UID == 0)
                {
                    UID = seos.system_luid.NextId();
                }

                return seos.Store(working, UID, Data);
            }

            #endregion Store

            #region Update

            public ExecState Update<T>(LUIDRecord Data)
            {
                // Overwrites by LUID. With a typed index present, an id that is not stored yet
                // makes the removal step throw, so Failure is returned and nothing is written.
                return seos.Update<T>(working, Data.LUID, Data);
            }

            public ExecState Update<T>(long UID, object Data)
            {
                return seos.Update<T>(working, UID, Data);
            }

            #endregion Update

            #region Get One

            public (ExecState, T) GetOne<T>(long UID)
            {
                return seos.GetOne<T>(working, UID);
            }

            #endregion Get One

            #region Remove / Clear

            public List<long> GetAllIDs()
            {
                return seos.GetAllIDs(working);
            }

            public void Remove(LUIDRecord Data)
            {
                seos.Remove(working, Data.LUID);
            }

            public void Remove(long UID)
            {
                seos.Remove(working, UID);
            }

            /// <summary>
            /// Removes every record that matches all clauses; an empty clause list removes every
            /// record.
            /// </summary>
            public void Remove(params QueryItem[] Queries)
            {
                seos.Remove(working, Queries);
            }

            public void Clear()
            {
                seos.ClearCollection(working);
            }

            #endregion Remove / Clear

            #region Filter

            public (ExecState, List<string>) GetIndexe()
            {
                return seos.GetIndexe(working);
            }

            /// <summary>
            /// Returns the matching records together with their storage ids, at the same positions.
            /// </summary>
            public (ExecState, List<T>, List<long>) Get<T>(params QueryItem[] Queries)
            {
                return seos.Get<T>(working, Queries);
            }

            #endregion Filter

            #region Index

            /// <summary>
            /// Goes through the name-based AddIndex, which takes both locks.
            /// </summary>
            public ExecState AddIndex<TCollection>(string Fieldname)
            {
                return seos.AddIndex<TCollection>(working.CollectionName, Fieldname);
            }

            public ExecState AddTypedIndex<TCollection, TField>(string Fieldname)
            {
                return seos.AddTypedIndex<TCollection, TField>(working.CollectionName, Fieldname);
            }

            #endregion Index
        }

        #endregion Business logic

        #endregion Collection
    }
}
