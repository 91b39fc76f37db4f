/*
 * Checks the static Persistence settings store across simulated restarts, the KeyObjectIndex
 * stream, and the SeOS object store's queries, backup, restore, rename, clear and compaction. A
 * restart means ReleaseSettings followed by Initialize, or replacing Persistence.Data; for SeOS it
 * means Disconnect or Dispose followed by Connect. TempFile builds a fixed name under the temp
 * folder and first deletes that file and its .lck lock file, so files left by an earlier run do
 * not affect the result. Values sorts the Value fields of query results, so assertions do not
 * depend on the order in which SeOS returns records.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using lannevik.Database;
using lannevik.Database.PersistentIndex;
using lannevik.Framework;
using Xunit;

namespace Tests.Library
{
	// Settings store (Persistence); SeOS object store, backup, restore, compact.
	public class ObjectStoreSettingsTests
	{
		public class Options
		{
			/// <summary>
			/// These defaults, Zoom 100 and an empty LastFolder, are what a load finding no stored
			/// data is expected to leave.
			/// </summary>
			public int Zoom = 100;
			public string LastFolder = "";
		}

		static string TempFile(string Name)
		{
			string path = Path.Combine(Path.GetTempPath(), "ObjectStoreSettingsTests-" + Name);
			File.Delete(path);
			File.Delete(path + ".lck");
			return path;
		}

		static List<int> Values(List<SeOS.TestItem> Items)
		{
			var values = Items.ConvertAll(i => i.Value);
			values.Sort();
			return values;
		}

		[Fact]
		public void SettingsSurviveASecondProgramStart()
		{
			// The file is never created; only its path goes into the recent list.
			string file = Path.Combine(Path.GetTempPath(), "ObjectStoreSettingsTests-recent.csv");
			Persistence.Initialize();
			var form = new Form { Name = "SettingsTestForm", StartPosition = FormStartPosition.Manual, Left = 40, Top = 30, Width = 500, Height = 300 };
			Persistence.FormAndControls.FormPosSave(form);
			Persistence.ApplicationOptions.Save("SettingsTestOptions", new Options { Zoom = 150, LastFolder = "/data" });
			var menu = new ToolStripMenuItem();
			// The recent list gets its menu through InitRecentUsed before PutAsLastUsed is called.
			Persistence.RecentUsed.InitRecentUsed(menu, null);
			Persistence.RecentUsed.PutAsLastUsed(new Persistence.RecentUsedItem(file, default(lannevik.IO.FileFormats)));
			// The next Initialize must see everything saved before this release.
			Persistence.ReleaseSettings();

			Persistence.Initialize();
			var again = new Form { Name = "SettingsTestForm", StartPosition = FormStartPosition.Manual };
			// The second form has no position or size of its own, so all four values must come
			// from the store.
			Persistence.FormAndControls.FormPosRestore(again, Persistence.FormAndControls.FormResizeMode.Enabled);
			var options = Persistence.ApplicationOptions.Load<Options>("SettingsTestOptions");
			var recent = Persistence.RecentUsed.ListRecentUsedItems();
			Persistence.ReleaseSettings();

			Assert.Equal(new[] { 40, 30, 500, 300 }, new[] { again.Left, again.Top, again.Width, again.Height });
			Assert.Equal(150, options.Zoom);
			Assert.Equal("/data", options.LastFolder);
			Assert.Equal(file, recent[0].PathFilename);
		}

		[Fact]
		public void OptionsStayWhenARestoreFailsAndAMissingValueGetsItsDefault()
		{
			string backup = TempFile("options-backup");
			Persistence.Initialize();
			Persistence.ApplicationOptions.Save("RestoreTestOptions", new Options { Zoom = 120 });
			Assert.Equal(lannevik.Universal.CommonStatus.Success, Persistence.ApplicationOptions.Backup(backup));
			Persistence.ApplicationOptions.Save("RestoreTestOptions", new Options { Zoom = 130 });
			// A restore from a missing file fails and leaves Zoom at 130; the real backup then
			// brings 120 back.
			Assert.NotEqual(lannevik.Universal.CommonStatus.Success, Persistence.ApplicationOptions.Restore(TempFile("no-such-backup")));
			Assert.Equal(130, Persistence.ApplicationOptions.Load<Options>("RestoreTestOptions").Zoom);
			Assert.Equal(lannevik.Universal.CommonStatus.Success, Persistence.ApplicationOptions.Restore(backup));
			Assert.Equal(120, Persistence.ApplicationOptions.Load<Options>("RestoreTestOptions").Zoom);
			// A value that was never saved returns the default passed in, 7.
			Assert.Equal(7, Persistence.ApplicationOptions.LoadValue("NeverSavedValue", 7));
			Persistence.ReleaseSettings();
		}

		[Fact]
		public void OlderApiFillsTheCallersOptionsAndLastUsedFilesAfterRestart()
		{
			var options = new Options();
			// The number passed with the options matters: after the restart, loading with 3 gets
			// 175, while loading with 4 leaves the default Zoom of 100.
			Persistence.Load(3, options, "key");
			options.Zoom = 175;
			// Path and part name are joined by '|', and GetLastUsed returns them as separate
			// fields.
			Persistence.MenuLastUsed(new PersistenceLastUsed("/docs/a.csv|Sheet"));
			Persistence.Store(3, options, "key");

			// A new PersistenceData drops the in-memory state, yet the loads below still find Zoom
			// 175 and the last-used entry.
			Persistence.Data = new PersistenceData();
			var reloaded = new Options();
			Persistence.Load(3, reloaded, "key");
			var other_version = new Options();
			Persistence.Load(4, other_version, "key");

			Assert.Equal(175, reloaded.Zoom);
			Assert.Equal(100, other_version.Zoom);
			var last = Persistence.GetLastUsed(true);
			Assert.Equal("/docs/a.csv", last.PathFilename);
			Assert.Equal("Sheet", last.PartName);
		}

		[Fact]
		public void KeyObjectIndexKeepsChangedRemovedAndPurgedEntriesInItsStream()
		{
			var stream = new MemoryStream();
			var index = new KeyObjectIndex<string>("test", stream);
			index["a"] = new Options { Zoom = 1 };
			index["b"] = new Options { Zoom = 2, LastFolder = new string('x', 200) };
			index["b"] = new Options { Zoom = 3 };
			index.Add("c", new Options { Zoom = 4 });
			index.Remove("a");
			long before = stream.Length;
			// Purge(5) returns true and must shrink the stream after the overwrite of b and the
			// removal of a.
			Assert.True(index.Purge(5));
			Assert.True(stream.Length < before);
			stream.Position = stream.Length;   // a slot cut off by a broken write
			stream.Write(new byte[] { 9, 100, 0, 0, 0, 1, 2, 3 }, 0, 8);

			// The reopened index reads the same stream and gets past the broken tail: a is gone, b
			// holds its last value 3, and c holds 4.
			var reopened = new KeyObjectIndex<string>("test", stream);
			Assert.Null(reopened["a"]);
			Assert.Equal(3, ((Options)reopened["b"]).Zoom);
			Assert.Equal(4, ((Options)reopened["c"]).Zoom);
			// Add throws ArgumentException for a key that already exists, unlike the indexer,
			// which overwrote b.
			Assert.Throws<System.ArgumentException>(() => reopened.Add("c", new Options()));
		}

		[Fact]
		public void SeOSCollectionIsQueriedBackedUpRestoredAndCompacted()
		{
			string path = TempFile("store.seos"), copy = TempFile("restored.seos"), backup = TempFile("store.bak");
			var seos = new SeOS(path);
			seos.Connect();
			seos.AddCollection("Items");
			seos.AddIndex<SeOS.TestItem>("Items", "Text");
			seos.AddTypedIndex<SeOS.TestItem, int>("Items", "Value");
			var ids = new List<long>();
			// Forty items whose Text cycles T0 to T3 by i % 4; Item2 of Store's result is the
			// record id.
			for (int i = 0; i < 40; i++)
				ids.Add(seos.Store<SeOS.TestItem>("Items", new SeOS.TestItem(seos) { Value = i, Text = "T" + (i % 4) }).Item2);
			// Removing the first ten leaves values 10 to 39, which is 30 records.
			for (int i = 0; i < 10; i++)
				seos.Remove("Items", ids[i]);
			// Item 39 changes its Text from T3 to "changed".
			Assert.Equal(SeOS.ExecState.Ok, seos.Update<SeOS.TestItem>("Items", ids[39], new SeOS.TestItem(ids[39]) { Value = 39, Text = "changed" }));
			var range = new[] { new QueryItem("Value", 10, QueryCompareType.BiggerEqual), new QueryItem("Value", 14, QueryCompareType.LessEqual) };
			// BiggerEqual 10 together with LessEqual 14 selects 10 to 14.
			Assert.Equal(new List<int> { 10, 11, 12, 13, 14 }, Values(seos.Get<SeOS.TestItem>("Items", range).Item2));
			// T3 matches the values with i % 4 == 3 among 10 to 38; 39 no longer matches because
			// of the update.
			Assert.Equal(new List<int> { 11, 15, 19, 23, 27, 31, 35 }, Values(seos.Get<SeOS.TestItem>("Items", new QueryItem("Text", "T3")).Item2));
			seos.Backup(null, backup, true, false, null);
			seos.Disconnect();

			var restored = new SeOS(copy);
			restored.Connect();
			Assert.Equal(SeOS.ExecState.Ok, restored.Restore(null, backup, true));
			// A second restore merges into the collection and its indexes.
			Assert.Equal(SeOS.ExecState.Ok, restored.Restore(null, backup, true));
			// The count is still 30 after two restores, so the second restore adds no duplicates.
			Assert.Equal(30, restored.Count("Items"));
			Assert.Equal(new List<int> { 39 }, Values(restored.Get<SeOS.TestItem>("Items", new QueryItem("Text", "changed")).Item2));
			restored.Disconnect();

			long size = new FileInfo(path).Length;
			// Compaction runs on a new SeOS for the path after both instances have disconnected.
			Assert.Equal(SeOS.ExecState.Ok, SeOSCompact(path));
			Assert.True(new FileInfo(path).Length <= size);
			var compacted = new SeOS(path);
			compacted.Connect();
			Assert.Equal(30, compacted.Count("Items"));
			Assert.Equal(new List<int> { 10, 11, 12, 13, 14 }, Values(compacted.Get<SeOS.TestItem>("Items", range).Item2));
			// Both conditions must hold together: T3 items have values up to 35, and 39 now has
			// the Text "changed", so nothing matches.
			Assert.Empty(compacted.Get<SeOS.TestItem>("Items", new QueryItem("Text", "T3"), new QueryItem("Value", 39)).Item2);
			compacted.Disconnect();
		}

		[Fact]
		public void SeOSKeepsRecordsStoredByUidInARenamedCollectionAfterADirectDispose()
		{
			string path = TempFile("direct.seos");
			var seos = new SeOS(path);
			seos.Connect();
			seos.AddCollection("Items");
			seos.AddIndex<SeOS.TestItem>("Items", "Text");
			var seven = new SeOS.TestItem(seos) { Value = 7, Text = "seven" };
			// Storing under a uid string returns the record's LUID as Item2.
			Assert.Equal(seven.LUID, seos.Store<SeOS.TestItem>("Items", "uid-7", seven).Item2);
			Assert.Equal(new List<int> { 7 }, Values(seos.Get<SeOS.TestItem>("Items", new QueryItem("Text", "seven")).Item2));

			// After the rename, the Text index still finds "seven" under the name Things.
			Assert.Equal(SeOS.ExecState.Ok, seos.RenameCollection("Items", "Things"));
			seos.Store<SeOS.TestItem>("Things", new SeOS.TestItem(seos) { Value = 8, Text = "eight" });
			Assert.Equal(new List<int> { 7 }, Values(seos.Get<SeOS.TestItem>("Things", new QueryItem("Text", "seven")).Item2));

			seos.Dispose();   // as a using block does
			// Dispose removes the .lck lock file.
			Assert.False(File.Exists(path + ".lck"));
			// The same instance connects again after Dispose, and both records are still there.
			Assert.Equal(SeOS.ExecState.Ok, seos.Connect());
			Assert.Equal(2, seos.Count("Things"));
			Assert.Equal(new List<int> { 8 }, Values(seos.Get<SeOS.TestItem>("Things", new QueryItem("Text", "eight")).Item2));
			seos.Disconnect();
		}

		/// <summary>
		/// A LUIDRecord whose Value is a long, stored in Items next to TestItems whose Value is an
		/// int.
		/// </summary>
		public class Counter : SeOS.LUIDRecord
		{
			public long Value;
			public Counter() { }
			public Counter(SeOS SeOS) : base(SeOS) { }
		}

		[Fact]
		public void SeOSQueriesAnUnindexedFieldARecordOutsideATypedIndexAndAClearedCollection()
		{
			string path = TempFile("query.seos");
			var seos = new SeOS(path);
			seos.Connect();
			seos.AddCollection("Items");
			seos.AddIndex<SeOS.TestItem>("Items", "Text");
			seos.AddTypedIndex<SeOS.TestItem, int>("Items", "Value");
			foreach (var text in new[] { "alpha", "beta", "gamma" })
				seos.Store<SeOS.TestItem>("Items", new SeOS.TestItem(seos) { Value = text.Length, Text = text });
			seos.AddCollection("Plain");
			foreach (var text in new[] { "alpha", "beta", "gamma" })
				seos.Store<SeOS.TestItem>("Plain", new SeOS.TestItem(seos) { Text = text });

			// Plain has no indexes, so the Text filters run without one: Unequal "beta" leaves
			// alpha and gamma, Start "ga" finds gamma, and End "ta" finds beta.
			Assert.Equal(2, seos.Get<SeOS.TestItem>("Plain", new QueryItem("Text", "beta", QueryCompareType.Unequal)).Item2.Count);
			Assert.Equal("gamma", seos.Get<SeOS.TestItem>("Plain", new QueryItem("Text", "ga", QueryCompareType.Start)).Item2.Single().Text);
			Assert.Equal("beta", seos.Get<SeOS.TestItem>("Plain", new QueryItem("Text", "ta", QueryCompareType.End)).Item2.Single().Text);

			// Its long Value does not fit the int index, so the counter is stored outside it.
			seos.Store<Counter>("Items", new Counter(seos) { Value = 9 });
			// Lengths of 5 or more match alpha and gamma, 5 each; the counter's 9 is not returned.
			Assert.Equal(new List<int> { 5, 5 }, Values(seos.Get<SeOS.TestItem>("Items", new QueryItem("Value", 5, QueryCompareType.BiggerEqual)).Item2));

			// Clearing the collection also empties both indexes, so neither Text "beta" nor Value
			// 4 finds anything.
			Assert.Equal(SeOS.ExecState.Ok, seos.ClearCollection("Items"));
			Assert.Empty(seos.Get<SeOS.TestItem>("Items", new QueryItem("Text", "beta")).Item2);
			Assert.Empty(seos.Get<SeOS.TestItem>("Items", new QueryItem("Value", 4)).Item2);
			seos.Disconnect();
		}

		public class Note
		{
			public string Text;
		}

		[Fact]
		public void SeOSCompactKeepsTheStoreWhenARecordCannotBeCopied()
		{
			string path = TempFile("note.seos");
			// Removes any .tmp file left next to the store by an earlier run.
			File.Delete(path + ".tmp");
			var seos = new SeOS(path);
			seos.Connect();
			seos.AddCollection("Items");
			seos.AddIndex<SeOS.TestItem>("Items", "Text");
			seos.Store<SeOS.TestItem>("Items", new SeOS.TestItem(seos) { Value = 1 });
			// A note has no LUID field for the index, so it is stored but cannot be copied.
			seos.Store<Note>("Items", 77, new Note { Text = "note" });
			Assert.Equal(2, seos.Count("Items"));
			// Compact reports Failure, and after reconnecting both records are still present.
			Assert.Equal(SeOS.ExecState.Failure, seos.Compact());
			seos.Disconnect();

			seos.Connect();
			Assert.Equal(2, seos.Count("Items"));
			seos.Disconnect();
		}

		static SeOS.ExecState SeOSCompact(string Path)
		{
			// Compact is called on a new SeOS for the path on which Connect is never called.
			return new SeOS(Path).Compact();
		}
	}
}
