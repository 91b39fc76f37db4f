/*
 * Runs the library's built-in SeOS, Domos and stream-container scenarios unchanged, then reopens
 * the files they leave under SpecialPathes.TmpPath to check a count, that a file exists, or a
 * stream's length.
 */
using lannevik.Database;
using lannevik.IO;
using Xunit;

namespace Tests.Library
{
	// The first commit's own test scenarios (SeOS.Tests, DomosTest, MetronStreamsContainer's test),
	// run as they are; each then checks what its scenario leaves behind.
	public class OwnScenarioTests
	{
		[Fact]
		public void SeOSBackupAndStorageScenarios()
		{
			// CloningTest runs first, then Backup; the restored store is only connected after both
			// have returned.
			SeOS.Tests.CloningTest();
			SeOS.Tests.Backup();
			var restored = new SeOS(SpecialPathes.TmpPath + "StorageTests.restored");
			restored.Connect();
			Assert.Equal(10000, restored.Count("MyTestCollection"));
			restored.Disconnect();

			SeOS.Tests.Storage();
			var seos = new SeOS(SpecialPathes.TmpPath + "StorageTests.seos");
			seos.Connect();
			Assert.Equal(5000, seos.Count("MyTestCollection"));
			seos.Disconnect();
		}

		[Fact]
		public void DomosStoreDocumentsScenario()
		{
			new DomosTest.Test().StoreDocuments();
			Assert.True(System.IO.File.Exists(SpecialPathes.TmpPath + "store.domos"));
		}

		[Fact]
		public void StreamsContainerScenario()
		{
			MetronStreamsContainer.Tests();
			// File.OpenReadWrite here is lannevik.IO.File's open mode, because System.IO is not
			// imported in this file.
			using (var container = new MetronStreamsContainer(SpecialPathes.TmpPath + "ContainerTests.musco", File.OpenReadWrite))
			{
				container.OpenExistingContainer();
				var stream = container.OpenFile(8);
				// 100 * 4 * 0x8000 is 13,107,200 bytes, the length the scenario is expected to
				// give file 8 of the container.
				Assert.Equal(100 * 4 * 0x8000, stream.Length);
				stream.Close();
			}
		}
	}
}
