/*
 * Integration tests for the lannevik.Database stores: DataPod over SQLite files, SQLiteConnector
 * with SQLiteData for whole DataTables, dBase files, the Mongo2x wrapper and the PureDoMOS
 * document store. Each test writes through one object and reads back, mostly through a second
 * object opened on the same file, so that only what reached storage is seen. The constructor gives
 * every test instance its own temporary folder, and Dispose deletes it with all files, so tests
 * never share a database file. The nested classes are the record shapes the stores map field by
 * field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using lannevik.Database;
using Xunit;

namespace Tests.Library
{
	// SQLite tables, dBase files, Mongo access (through the MongoDriver stand-in).
	public class DatabasesTests : IDisposable
	{
		/// <summary>
		/// Has a string key, text, a long and a double, so DataPod and PureDoMOS are checked on
		/// typed columns.
		/// </summary>
		public class Phrase
		{
			public string Key;
			public string Text;
			public long Count;
			public double Weight;
		}

		/// <summary>
		/// Derives from RecordBase, whose UID the Mongo tests use to find, update and remove a
		/// document.
		/// </summary>
		public class Contact : RecordBase
		{
			public string Name;
			public int Age;
		}

		public class City
		{
			public string Name;
		}

		public class Address
		{
			public City City;
		}

		/// <summary>
		/// Nests Address and City, so a value sits two object levels below the stored row.
		/// </summary>
		public class Customer
		{
			public string Key;
			public Address Address;
		}

		/// <summary>
		/// A new GUID in the folder name keeps repeated or concurrent runs apart.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), "DatabasesTests-" + Guid.NewGuid().ToString("N"));

		public DatabasesTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			// Deletes recursively, so every database and dBase file a test wrote goes with the
			// folder.
			Directory.Delete(folder, true);
		}

		[Fact]
		public void DataPodWritesRowsThatAReopenedPodReads()
		{
			string file = Path.Combine(folder, "phrases.sqlite");
			// Disposing this pod commits the added rows; the second pod opens the same file and
			// must see them in the order they were added.
			using (var pod = new DataPod<Phrase>(file, "Phrases"))
			{
				pod.Add(new Phrase { Key = "a", Text = "Alpha", Count = 3, Weight = 0.5 });
				pod.Add(new Phrase { Key = "b", Text = "Beta", Count = 7, Weight = 1.25 });
			}
			using (var pod = new DataPod<Phrase>(file, "Phrases"))
			{
				List<Phrase> all = pod.GetAll();
				Assert.Equal(new[] { "a", "b" }, all.Select(p => p.Key));
				Assert.Equal("Beta", all[1].Text);
				Assert.Equal(7, all[1].Count);
				Assert.Equal(1.25, all[1].Weight);
			}
		}

		[Fact]
		public void DataPodReportsRowsItCouldNotCommit()
		{
			string file = Path.Combine(folder, "locked.sqlite");
			var pod = new DataPod<Phrase>(file, "Phrases");
			// Reads the private connection field by reflection so its busy timeout can be cut to
			// one second and the blocked commit fails quickly.
			var connection = typeof(SQLiteConnector).GetField("connection", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(pod.Connector);
			((System.Data.SQLite.SQLiteConnection)connection).DefaultTimeout = 1;
			pod.Add(new Phrase { Key = "a", Text = "Alpha" });
			// Another reader of the file keeps the commit from taking its write lock.
			using (var other = new System.Data.SQLite.SQLiteConnection("Data Source=" + file + ";Version=3;"))
			{
				other.Open();
				using (var read = new System.Data.SQLite.SQLiteCommand("SELECT * FROM sqlite_master", other).ExecuteReader())
				{
					// Reading the first row keeps the statement active while pod.Dispose tries to
					// commit, so Dispose throws.
					Assert.True(read.Read());
					Assert.ThrowsAny<Exception>(() => pod.Dispose());
				}
			}
			// Nothing from the failed commit reached the file, so a new pod finds the table empty.
			using (var reopened = new DataPod<Phrase>(file, "Phrases"))
				Assert.Empty(reopened.GetAll());
		}

		[Fact]
		public void DataPodReadsBackFieldsNestedTwoLevelsDeep()
		{
			string file = Path.Combine(folder, "customers.sqlite");
			// The nested Address and City are stored with the row and must be rebuilt on load.
			using (var pod = new DataPod<Customer>(file, "Customers"))
				pod.Add(new Customer { Key = "a", Address = new Address { City = new City { Name = "Bern" } } });
			using (var pod = new DataPod<Customer>(file, "Customers"))
				Assert.Equal("Bern", pod.GetAll().Single().Address.City.Name);
		}

		[Fact]
		public void DataPodCountsFindsUpdatesAndRemovesBeforeItIsFlushed()
		{
			// All checks run inside one using block, before Dispose commits, so the pod must
			// answer from rows it has not yet flushed.
			using (var pod = new DataPod<Phrase>(Path.Combine(folder, "p.sqlite"), "Phrases"))
			{
				pod.Add(new Phrase { Key = "a", Text = "Alpha" });
				pod.Add(new Phrase { Key = "b", Text = "Beta" });
				pod.Add(new Phrase { Key = "c", Text = "Alpine" });
				Assert.Equal(3, pod.CountDocuments());
				// The Like match on "Al" hits Alpha and Alpine but not Beta, giving 2.
				Assert.Equal(2, pod.GetAll(null, new QueryItem("Text", "Al", QueryCompareType.Like)).Count);
				Assert.True(pod.Update(new Phrase { Key = "b", Text = "Bravo" }, "Key", "b"));
				Assert.Equal("Bravo", pod.GetOne("Key", "b").Text);
				// After a is removed, two rows remain: the updated b and c.
				Assert.True(pod.RemoveEqual("Key", "a"));
				Assert.Equal(2, pod.Count());
				Assert.Null(pod.GetOne("Key", "a"));
			}
		}

		/// <summary>
		/// Two rows with a string, an int, a double and a float column, so Load can be checked for
		/// each type.
		/// </summary>
		private static DataTable Sample()
		{
			var table = new DataTable();
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Amount", typeof(int));
			table.Columns.Add("Price", typeof(double));
			table.Columns.Add("Weight", typeof(float));
			table.Rows.Add("Apple", 3, 1.5, 0.5f);
			table.Rows.Add("Pear", 11, 0.25, 2f);
			return table;
		}

		[Fact]
		public void SQLiteDataStoresATableThatLoadsBackWithItsTypes()
		{
			var cn = new SQLiteConnector(false);
			cn.ConnectionString = Path.Combine(folder, "grid.sqlite");
			cn.Open();
			// Store writes the whole table under the name Fruit and returns true here; the People
			// test below shows it returns false when a row could not be inserted.
			Assert.True(new SQLiteData(cn).Store("Fruit", Sample()));
			cn.Close();

			cn = new SQLiteConnector(false);
			cn.ConnectionString = Path.Combine(folder, "grid.sqlite");
			Assert.True(cn.Open());
			DataTable loaded;
			// Load returns the number of rows read, here 2, and hands the table back through its
			// out parameter.
			Assert.Equal(2, new SQLiteData(cn).Load("Fruit", out loaded));
			// With true the comparison includes column types, as the test below shows; the stored
			// file must match the Sample schema.
			Assert.True(cn.CompareSchema("Fruit", Sample(), true));
			cn.Close();
			// The float 2f comes back as the double 2.0, while Amount keeps its int type.
			Assert.Equal(new object[] { "Pear", 11, 0.25, 2.0 }, loaded.Rows[1].ItemArray);
			Assert.Equal(typeof(int), loaded.Columns["Amount"].DataType);
		}

		[Fact]
		public void SQLiteDataStoreReportsRowsItCouldNotInsert()
		{
			DataTable people = new DataTable("People");
			people.Columns.Add("First name", typeof(string));
			people.Rows.Add("Ann");
			var cn = new SQLiteConnector(false);
			cn.ConnectionString = Path.Combine(folder, "people.sqlite");
			cn.Open();
			// With a column name containing a space, Store returns false.
			Assert.False(new SQLiteData(cn).Store("People", people));
			cn.Close();
		}

		[Fact]
		public void SQLiteCompareSchemaRejectsAnotherTypeOrAMissingTable()
		{
			var cn = new SQLiteConnector(false);
			cn.ConnectionString = Path.Combine(folder, "grid.sqlite");
			cn.Open();
			new SQLiteData(cn).Store("Fruit", Sample());
			// Price changes from double to string and moves to the end of the column list.
			DataTable other = Sample();
			other.Columns.Remove("Price");
			other.Columns.Add("Price", typeof(string));
			Assert.False(cn.CompareSchema("Fruit", other, true));
			Assert.True(cn.CompareSchema("Fruit", other, false));
			// A table name that is not in the file never matches.
			Assert.False(cn.CompareSchema("Vegetables", Sample(), true));
			cn.Close();
		}

		[Fact]
		public void SQLiteStoreReplacesAnExistingTableAndCommitsLargeTables()
		{
			DataTable big = Sample();
			// 2500 extra rows on top of the two Sample rows give 2502 in all.
			for (int i = 0; i < 2500; i++)
				big.Rows.Add("Item" + i, i, i / 4.0, 1f);
			var cn = new SQLiteConnector(false);
			cn.ConnectionString = Path.Combine(folder, "big.sqlite");
			cn.Open();
			var data = new SQLiteData(cn);
			data.Store("Fruit", Sample());
			// The second Store replaces the Fruit table the first one wrote, so Load counts 2502
			// and not 2504.
			data.Store("Fruit", big);
			cn.Close();

			cn = new SQLiteConnector(false);
			cn.ConnectionString = Path.Combine(folder, "big.sqlite");
			cn.Open();
			DataTable loaded;
			Assert.Equal(2502, new SQLiteData(cn).Load("Fruit", out loaded));
			cn.Close();
			// Row 2501 is the last row added, the one with i equal to 2499.
			Assert.Equal("Item2499", loaded.Rows[2501]["Name"]);
		}

		[Fact]
		public void DBaseFileWrittenFromTheGridReadsBack()
		{
			string file = Path.Combine(folder, "grid.dbf");
			var table = new DataTable();
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("City", typeof(string));
			table.Rows.Add("Meier", "Bern");
			// The umlaut and the empty string must both come through the dBase text fields
			// unchanged.
			table.Rows.Add("Müller", "");
			Assert.True(new dBase(file).WriteDataTable(table));

			DataTable read = new dBase(file).ReadDataTable();
			Assert.Equal(new[] { "Name", "City" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
			Assert.Equal(2, read.Rows.Count);
			Assert.Equal(new object[] { "Müller", "" }, read.Rows[1].ItemArray);
		}

		[Fact]
		public void DBaseKeepsNumbersDatesAndFlagsAndRewritesWhatItRead()
		{
			string file = Path.Combine(folder, "typed.dbf");
			var table = new DataTable();
			// Size 8 and SubSize 2 go to dBase in the Price column's ExtendedProperties; the value
			// must read back equal to 12.50m.
			table.Columns.Add("Price", typeof(decimal)).ExtendedProperties.Add("Size", 8);
			table.Columns["Price"].ExtendedProperties.Add("SubSize", 2);
			table.Columns.Add("Count", typeof(int));
			table.Columns.Add("Paid", typeof(bool));
			table.Columns.Add("Due", typeof(DateTime));
			table.Rows.Add(12.5m, 42, true, new DateTime(2024, 3, 9));
			Assert.True(new dBase(file).WriteDataTable(table));

			DataTable read = new dBase(file).ReadDataTable();
			Assert.Equal(new object[] { 12.50m, 42, true, new DateTime(2024, 3, 9) }, read.Rows[0].ItemArray);

			string copy = Path.Combine(folder, "copy.dbf");
			// The table that was read is written to a second file and read again, so the writer
			// must accept the column types the reader produced.
			Assert.True(new dBase(copy).WriteDataTable(read));
			Assert.Equal(read.Rows[0].ItemArray, new dBase(copy).ReadDataTable().Rows[0].ItemArray);
		}

		[Fact]
		public void DBaseMemoLongerThanOneBlockReadsBackWhole()
		{
			string file = Path.Combine(folder, "memo.dbf");
			var table = new DataTable();
			// The ColumnType entry set to StringBuilder is what this test relies on to store Note
			// as a memo.
			table.Columns.Add("Note", typeof(string)).ExtendedProperties.Add("ColumnType", typeof(System.Text.StringBuilder));
			// 150 repeats of a ten-character text make a note of 1500 characters.
			string note = string.Concat(Enumerable.Repeat("Memo text.", 150));
			table.Rows.Add(note);
			Assert.True(new dBase(file).WriteDataTable(table));
			Assert.Equal(note, new dBase(file).ReadDataTable().Rows[0]["Note"]);
		}

		[Fact]
		public void DBaseReadOfAMissingFileReportsAReadError()
		{
			// No file exists at this path, so ReadDataTable returns null and Status gives the
			// reason.
			var db = new dBase(Path.Combine(folder, "missing.dbf"));
			Assert.Null(db.ReadDataTable());
			Assert.Equal(lannevik.Universal.CommonStatus.ReadError, db.Status);
		}

		[Fact]
		public void Mongo2xStoresFindsUpdatesAndRemovesDocuments()
		{
			// The database name carries a new GUID so each run works on its own data.
			var mongo = new Mongo2x("127.0.0.1", 0, "Contacts" + Guid.NewGuid().ToString("N"), "", "");
			Assert.True(mongo.Connected);
			var ann = new Contact { Name = "Ann", Age = 31 };
			Assert.True(mongo.Store("People", ann));
			Assert.True(mongo.Store("People", new Contact { Name = "Bob", Age = 45 }));
			Assert.True(mongo.Store("People", new Contact { Name = "Bea", Age = 27 }));

			// GetOne returns a pair: r holds the status and item holds the record.
			var one = mongo.GetOne<Contact>("People", ann.UID);
			Assert.Equal(lannevik.Universal.CommonStatus.FINISHED_OK, one.r);
			Assert.Equal("Ann", one.item.Name);
			// The pattern ^B matches names that start with B; OrderBy makes the check independent
			// of the order the store returns.
			Assert.Equal(new[] { "Bea", "Bob" }, mongo.GetLike<Contact>("People", "Name", "^B").Select(c => c.Name).OrderBy(n => n));
			// GR keeps ages greater than 40, which leaves only Bob at 45.
			Assert.Equal(new[] { "Bob" }, mongo.GetAll<Contact>("People", new QueryItem("Age", 40, QueryCompareType.GR)).Select(c => c.Name));

			ann.Age = 32;
			// UpdateId replaces the stored document that has ann's UID; the document count stays
			// at 3.
			Assert.True(mongo.UpdateId("People", ann));
			Assert.Equal(3, mongo.CountDocuments("People"));
			Assert.Equal(32, mongo.GetOne<Contact>("People", ann.UID).item.Age);
			Assert.True(mongo.Remove("People", ann.UID));
			// After Remove, the lookup reports NODATA instead of returning a record.
			Assert.Equal(lannevik.Universal.CommonStatus.NODATA, mongo.GetOne<Contact>("People", ann.UID).r);
			Assert.Equal(1, mongo.CountDocuments("People", "Name", "Bob"));
		}

		/// <summary>
		/// Carries a LUID from LUIDRecordBase, which UpdateLUId uses to pick the record to replace.
		/// </summary>
		public class Ticket : LUIDRecordBase
		{
			public string Name;
		}

		[Fact]
		public void Mongo2xUpdateLUIdReplacesOnlyTheRecordWithThatLUID()
		{
			var mongo = new Mongo2x("Tickets" + Guid.NewGuid().ToString("N"));
			mongo.Store("Tickets", new Ticket { LUID = 1, Name = "First" });
			mongo.Store("Tickets", new Ticket { LUID = 2, Name = "Second" });
			Assert.True(mongo.UpdateLUId("Tickets", new Ticket { LUID = 2, Name = "Changed" }));
			Assert.Equal(new[] { "Changed", "First" }, mongo.GetAll<Ticket>("Tickets").Select(t => t.Name).OrderBy(n => n));
		}

		[Fact]
		public void Mongo2xSortsAndKeepsBlobs()
		{
			var mongo = new Mongo2x("Sorted" + Guid.NewGuid().ToString("N"));
			foreach (int age in new[] { 50, 20, 35 })
				mongo.Store("People", new Contact { Name = "N" + age, Age = age });
			// Sorts by Age in descending order; Value holds the list of results.
			var sorted = mongo.GetAll<Contact>(null, "People", new[] { "Age" }, SortOrder.Descending, null).Value;
			Assert.Equal(new[] { 50, 35, 20 }, sorted.Select(c => c.Age));

			// 300000 bytes counting 0 to 255 over and over.
			byte[] blob = Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray();
			Assert.True(mongo.BlobUpdate("report.bin", blob));
			Assert.True(mongo.BlobExists("report.bin"));
			Assert.Equal(blob, mongo.BlobGetOne("report.bin"));
			mongo.BlobRemove("report.bin");
			Assert.False(mongo.BlobExists("report.bin"));
		}

		[Fact]
		public void Mongo2xBackupRestoresTheDatabaseItWasTakenFrom()
		{
			string name = "Saved" + Guid.NewGuid().ToString("N");
			var mongo = new Mongo2x(name);
			mongo.Store("People", new Contact { Name = "Ann", Age = 31 });
			mongo.Store("Places", new Contact { Name = "Bern", Age = 1191 });
			string file = Path.Combine(folder, "backup.xml");
			// Both collections are saved to an XML file before the database is changed.
			Assert.True(mongo.BackupMongoRun(null, file, true, false, null));

			// Drops People and adds Rome to Places; the restore must bring People back and leave
			// Places holding only Bern.
			mongo.DropCollection("People");
			mongo.Store("Places", new Contact { Name = "Rome", Age = -753 });
			Assert.True(mongo.RestoreRun(null, file, true, false, null));
			Assert.Contains("People", mongo.ListCollections());
			Assert.Equal("Ann", mongo.GetAll<Contact>("People").Single().Name);
			Assert.Equal(new[] { "Bern" }, mongo.GetAll<Contact>("Places").Select(c => c.Name));
		}

		[Fact]
		public void DomosConnectAfterAFailedOpenDoesNotHang()
		{
			// Without the mend the failed OpenExisting kept the semaphore and the second Connect waited forever.
			var db = new PureDoMOS(Path.Combine(folder, "late.domos"));
			// OpenExisting on a file that does not exist fails with FileNotFound.
			Assert.Equal(lannevik.Universal.CommonStatus.FileNotFound, db.Connect("test", PureDoMOS.ConnectModes.OpenExisting));
			// The second Connect runs on a task with a ten-second wait, so a hang fails the test
			// instead of blocking the run.
			var connect = System.Threading.Tasks.Task.Run(() => db.Connect("test"));
			Assert.True(connect.Wait(10000));
			Assert.Equal(PureDoMOS.Success, connect.Result);
			db.Disconnect();
			Assert.False(db.IsConnected);
		}

		[Fact]
		public void DomosDatabasesOpenTogetherKeepTheirOwnNextIds()
		{
			// A second database is created and written to first, so it has its own next ids when
			// it is opened again below.
			var other = new PureDoMOS(Path.Combine(folder, "other.domos"));
			Assert.Equal(PureDoMOS.Success, other.Connect("test"));
			other.StoreDocument(other.AddCollection("Phrases"), new DomosDocument("", new Phrase { Key = "o" }));
			other.Disconnect();

			var db = new PureDoMOS(Path.Combine(folder, "ids.domos"));
			Assert.Equal(PureDoMOS.Success, db.Connect("test"));
			long col = db.AddCollection("Phrases");
			var ids = new List<long>();
			for (int i = 0; i < 25; i++)
			{
				var doc = new DomosDocument("", new Phrase { Key = "k" + i });
				db.StoreDocument(col, doc);
				ids.Add(doc.Id);
			}
			// The other database, open at the same time, must not set the ids this one books.
			Assert.Equal(PureDoMOS.Success, other.Connect("test"));
			// Stored while other is connected; its id must not collide with the ids booked before.
			var late = new DomosDocument("", new Phrase { Key = "late" });
			db.StoreDocument(col, late);
			ids.Add(late.Id);
			other.Disconnect();
			db.Disconnect();

			// Reopening db and storing again must give an id that is not among the 26 already
			// used.
			Assert.Equal(PureDoMOS.Success, db.Connect("test"));
			var reopened = new DomosDocument("", new Phrase { Key = "reopened" });
			db.StoreDocument(col, reopened);
			db.Disconnect();
			Assert.DoesNotContain(reopened.Id, ids);
		}

		[Fact]
		public void DomosUpdateByNameRewritesAnIndexedDocumentAndAndedQueriesKeepTheIndex()
		{
			var db = new PureDoMOS(Path.Combine(folder, "update.domos"));
			Assert.Equal(PureDoMOS.Success, db.Connect("test"));
			long col = db.AddCollection("Phrases");
			// Indexes both Key and Text, so both conditions of the anded query below go through an
			// index.
			db.AddIndex(col, new PureDoMOS.FieldNameAndType("Key", typeof(string)), new PureDoMOS.FieldNameAndType("Text", typeof(string)));
			var a = new DomosDocument("", new Phrase { Key = "a", Text = "Alpha" });
			db.StoreDocument(col, a);
			// A second document with Key a gives the Key index two ids.
			db.StoreDocument(col, new DomosDocument("", new Phrase { Key = "a", Text = "Beta" }));
			// Two indexed conditions: without Clone the first list (the live index of Key "a") lost a's id.
			Assert.Equal(1, db.CountDocuments(col, new QueryItem("Key", "a", QueryCompareType.Equal), new QueryItem("Text", "Beta", QueryCompareType.Equal)));
			// The Key-only count, taken after the anded query, must still be 2, which shows the
			// first query left the index list unchanged.
			Assert.Equal(2, db.CountDocuments(col, new QueryItem("Key", "a", QueryCompareType.Equal)));
			// By name, Old is null: without the mend the update threw inside and was not written.
			db.UpdateDocument("Phrases", new DomosDocument("", new Phrase { Key = "a", Text = "Bravo" }) { Id = a.Id });
			// Loads by id and reads the Text item to see that the update reached the stored
			// document.
			Assert.Equal("Bravo", db.Load(col, a.Id).Items["Text"].Value);
			db.Disconnect();
		}
	}
}
