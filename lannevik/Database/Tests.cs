/*
 * Manual scenarios that drive SeOS end to end against files in the temporary folder. Backup stores
 * 10000 records with two typed indexes, writes a compressed backup and restores it into a second
 * file. Storage stores, queries, removes half the records, compacts, reopens the compacted file
 * and queries again. CloningTest compacts a fresh store. Each scenario deletes its files first, so
 * it starts from an empty container, and the query results and timings are not checked.
 */
namespace lannevik.Database
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using lannevik.IO;
    using File = lannevik.IO.File;

    public partial class SeOS
    {
        /// <summary>
        /// Manual test scenarios using files in the temporary folder; running them deletes those files.
        /// </summary>
        public class Tests
        {
            /// <summary>
            /// Both Backup and Storage use this same store file, so running one deletes what the
            /// other left.
            /// </summary>
            private static string seos_path_filename = SpecialPathes.TmpPath + "StorageTests.seos";
            private static string restored_path_filename = SpecialPathes.TmpPath + "StorageTests.restored";
            private static string test_collection_name = "MyTestCollection";

            public static void CloningTest()
            {
                File.Delete(seos_path_filename);
                // The store starts disconnected, so Compact connects and then leaves it
                // disconnected again, and no Disconnect is needed afterwards.
                var seos = new SeOS(seos_path_filename);
                // Compact connects the store itself if it is not connected, here on a file that
                // was just deleted.
                seos.Compact();
            }

            public static void Backup()
            {
                File.Delete(seos_path_filename);
                File.Delete(restored_path_filename);
                Stopwatch sw;
                int i;
                SeOS seos;
                long indentity = 0L;
                TestItem item;
                List<long> list = new List<long>();

                seos = new SeOS(seos_path_filename);

                seos.Connect();
                seos.ListCollectionNames();
                // The collection must exist before AddTypedIndex, which otherwise returns
                // UnknownCollection.
                seos.AddCollection(test_collection_name);

                // With no records yet, building the index adds nothing; each Store fills it. TKey
                // must match the field type, because a failed cast in AddTypedIndexReference is
                // swallowed and the record is left out of that index.
                seos.AddTypedIndex<TestItem, string>(test_collection_name, "Text");
                seos.AddTypedIndex<TestItem, int>(test_collection_name, "Value");

                sw = new Stopwatch();
                Stopwatch sw1 = new Stopwatch();
                Stopwatch sw2 = new Stopwatch();
                sw.Start();
                // Stores 10000 records with both typed indexes, so every store also updates two
                // indexes.
                for (i = 0; i < 10000; i++)
                {
                    item = new TestItem(seos)
                    {
                        Value = i,
                        Text = "Neuer Text:" + i.ToString()
                    };
                    (_, indentity) = seos.Store<TestItem>(test_collection_name, item);
                    list.Add(indentity);
                }
                // In the default Caching mode, stores do not flush, so this is the point where the
                // records reach the file.
                seos.Flush();
                sw.Stop();

                sw.Restart();
                // Backup with compression but without encryption, so "TST" is not used; Restore
                // must be given the same flags.
                seos.Backup(null, seos_path_filename + ".bak", true, false, "TST");
                sw.Stop();

                // This is the only connection, so Disconnect disposes the store and deletes its
                // lock file.
                seos.Disconnect();

                // The restore goes into a separate new file, where the collection and its typed
                // indexes are recreated with their original LUIDs.
                seos = new SeOS(restored_path_filename);
                seos.Connect();
                sw.Restart();
                // The flags match the backup: compressed and not encrypted.
                seos.Restore(null, seos_path_filename + ".bak", true, false, "TST");
                sw.Stop();
                seos.Disconnect();
            }

            public static void Storage()
            {
                File.Delete(seos_path_filename);
                File.Delete(seos_path_filename + ".restored");
                Stopwatch sw;
                int i, key_count;
                SeOS seos;
                long indentity = 0L;
                QueryItem[] search;
                string collectionname;
                TestItem item;
                List<long> list = new List<long>();

                seos = new SeOS(seos_path_filename);

                seos.Connect();
                seos.ListCollectionNames();
                seos.AddCollection(test_collection_name);

                seos.AddTypedIndex<TestItem, string>(test_collection_name, "Text");
                seos.AddTypedIndex<TestItem, int>(test_collection_name, "Value");

                sw = new Stopwatch();
                sw.Start();
                for (i = 0; i < 10000; i++)
                {
                    item = new TestItem(seos)
                    {
                        Value = i,
                        Text = "Neuer Text:" + i.ToString()
                    };
                    (_, indentity) = seos.Store<TestItem>(test_collection_name, item);
                    list.Add(indentity);
                }
                sw.Stop();

                sw.Restart();

                // Value has a typed index, so both clauses go to AskTypedIndex and are combined
                // with AND, starting from all ids. This selects Value 11 through 87, which is 77
                // records.
                search = new QueryItem[]
                {
                    new QueryItem ("Value", 11, QueryCompareType.BiggerEqual),
                    new QueryItem ("Value", 87, QueryCompareType.LessEqual)
                };
                seos.Get<TestItem>(test_collection_name, search);

                sw.Stop();
                // The ids are read again from the key index instead of using the list collected
                // while storing.
                list = seos.GetAllIDs(test_collection_name);

                // Removes the first 5000 ids so that Compact has freed slots to drop.
                for (i = 0; i < 5000; i++)
                {
                    seos.Remove(test_collection_name, list[i]);
                }

                // Both fields have typed indexes. For Text, Contains compares value.ToString() for
                // each remaining candidate.
                search = new QueryItem[]
                    {
                        new QueryItem ("Value", 11, QueryCompareType.BiggerEqual),
                        new QueryItem ("Text","11",QueryCompareType.Contains)
                    };
                seos.Get<TestItem>(test_collection_name, search);

                // The store stays connected after Compact, so it must still be disconnected
                // afterwards.
                seos.Compact();

                seos.Disconnect();

                // Reopening the file shows whether the compacted clone replaced the store on disk.
                seos = new SeOS(seos_path_filename);
                seos.Connect();
                // The test collection is the only one, so element 0 is its name.
                collectionname = seos.ListCollectionNames()[0];

                sw.Restart();
                // Tests is nested in SeOS, so it can call the private OpenCollection. The timing
                // covers opening the storage and both typed indexes.
                seos.OpenCollection(collectionname);
                sw.Stop();

                key_count = seos.Count(collectionname);
                // This overload throws for a collection that is not open. The calls above have
                // opened it.
                key_count = seos.Count(collectionname, search);

                list = seos.GetAllIDs(collectionname);

                // Loops over the filtered count while reading from the list of all ids.
                for (i = 0; i < key_count; i++)
                {
                    item = seos.GetOne<TestItem>(test_collection_name, list[i]).Item2;
                }

                search = new QueryItem[]
                {
                    new QueryItem ("Value", 11, QueryCompareType.BiggerEqual),
                    new QueryItem ("Value", 87, QueryCompareType.LessEqual)
                };
                seos.Get<TestItem>(collectionname, search);

                // Closing here disposes the indexes and the storage, so Disconnect finds no open
                // collection left.
                seos.CloseCollection(collectionname);

                seos.Disconnect();
            }
        }

        /// <summary>
        /// Test record with two fields, Value and Text, which the tests index.
        /// </summary>
        public class TestItem : LUIDRecord
        {
            /// <summary>
            /// All constructors start with these field defaults. The tests overwrite both fields.
            /// </summary>
            public int Value = 11;
            public string Text = "Text";

            public TestItem()
            {
            }

            /// <summary>
            /// Store keeps a nonzero LUID as the storage key instead of taking a new system id.
            /// </summary>
            public TestItem(long Id)
            {
                LUID = Id;
            }

            public TestItem(SeOS SeOS) : base(SeOS)
            {
            }
        }
    }
}
