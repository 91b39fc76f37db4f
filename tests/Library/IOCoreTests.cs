/*
 * Exercises the file and folder helpers, path parsing, special folders, stream containers and the
 * staged Transfer pipeline inside a temporary folder that belongs to one test. xUnit makes a new
 * class instance for each test, so the constructor creates a fresh, uniquely named folder under
 * the system temp path, Dispose deletes it recursively afterwards, and P builds paths inside it.
 * Copy wraps one Transfer.Move from a BlockReader to a BlockWriter with the chosen stages and key.
 * The round-trip tests call Copy twice, once to encode and once to decode, and then compare the
 * result with the source bytes. Data returns the same bytes for the same length because its Random
 * has a fixed seed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using lannevik.Crypt;
using lannevik.IO;
using lannevik.IO.Block;
using lannevik.Types;
using lannevik.Universal;
using Xunit;
using IODirectory = lannevik.IO.Directory;
using IOFile = lannevik.IO.File;
using SysFile = System.IO.File;

namespace Tests.Library
{
	// Files, folders, special paths. The copy and transfer pipeline.
	public class IOCoreTests : IDisposable
	{
		/// <summary>
		/// Formatting the Guid with "N" gives 32 hex digits without hyphens, so runs that overlap
		/// never share a folder.
		/// </summary>
		readonly string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "iocore-" + Guid.NewGuid().ToString("N"));

		public IOCoreTests()
		{
			System.IO.Directory.CreateDirectory(root);
		}

		public void Dispose()
		{
			// The true argument deletes recursively, so nested folders and files left by a test
			// are removed with the root.
			System.IO.Directory.Delete(root, true);
		}

		string P(string Name) => System.IO.Path.Combine(root, Name);

		static byte[] Data(int Length)
		{
			var data = new byte[Length];
			// With the fixed seed 7, two calls of Data(4) give identical arrays, so a test can
			// compare a file against a fresh call instead of keeping the array it wrote.
			new Random(7).NextBytes(data);
			return data;
		}

		static WorkingStates Copy(string Source, string Target, Coding Stages, string Key)
		{
			// Writer is ORed into the stages, so callers pass only the encode or decode flags.
			var transfer = new Transfer(Coding.Writer | Stages, null, "test");
			try
			{
				// Both ends get the same Keycode, and the tests check the returned WorkingStates
				// against Ok or SourceFail.
				return transfer.Move(new BlockReader(Source) { Keycode = Key }, new BlockWriter(Target, 0) { Keycode = Key });
			}
			finally
			{
				// Truncate sits in finally, so it runs whether Move returns or throws.
				transfer.Truncate();
			}
		}

		/// <summary>
		/// Each row pairs encode stages with their matching decode stages; the None row is a plain
		/// copy.
		/// </summary>
		[Theory]
		[InlineData(Coding.None, Coding.None)]
		[InlineData(Coding.ZipEncode, Coding.ZipDecode)]
		[InlineData(Coding.AESEncode, Coding.AESDecode)]
		[InlineData(Coding.ZipEncode | Coding.AESEncode, Coding.ZipDecode | Coding.AESDecode)]
		public void FileCopiedThroughTheStagesComesBackEqual(Coding Encode, Coding Decode)
		{
			// More than two of the 1 MB blocks the transfer reads; the zeros make the compressor
			// give no output for the whole first block.
			byte[] data = Data(2500000);
			// With 1,048,576-byte blocks, block one holds only zeros, block two starts with
			// 151,424 zeros (1,200,000 − 1,048,576) followed by random bytes, and block three
			// holds the last 402,848 bytes.
			Array.Clear(data, 0, 1200000);
			SysFile.WriteAllBytes(P("source.bin"), data);
			Assert.Equal(WorkingStates.Ok, Copy(P("source.bin"), P("packed.bin"), Encode, "key"));
			// Only a plain copy may equal the source byte for byte, and any compress or encrypt
			// stage must change the packed file.
			Assert.Equal(Encode == Coding.None, data.SequenceEqual(SysFile.ReadAllBytes(P("packed.bin"))));
			Assert.Equal(WorkingStates.Ok, Copy(P("packed.bin"), P("back.bin"), Decode, "key"));
			// Assert.Equal compares the two arrays element by element, so this checks the whole
			// round trip.
			Assert.Equal(data, SysFile.ReadAllBytes(P("back.bin")));
		}

		[Fact]
		public void CsvWrittenAndReadAsCsvEditorDoesComesBackLineByLine()
		{
			// About 1.2 MB, so lines also cross the 1 MB blocks of the stages.
			var lines = Enumerable.Range(0, 50000).Select(i => i + ";\"text; " + i + "\";ä").ToList();
			// Row five gets a quoted field with an embedded CRLF, which the CSV-aware reader must
			// return as part of one line.
			lines.Insert(5, "5;\"two\r\nlines\";x");
			// UTF-8 with a byte order mark keeps the ä in every line intact, and the file name
			// doubles as the key.
			var writer = new BlockWriter(P("table.csv"), 1048576L) { UsedEncoding = EncodingTypes.UTF8, WriteBOM = true, Keycode = "table.csv" };
			// The reader below pairs Zip and Encrypt with these Compress and Crypt stages.
			var write = new Transfer(Coding.Writer | Coding.Compress | Coding.Crypt, null);
			Assert.True(write.OpenWriter(writer));
			foreach (string line in lines)
				write.Write(line + "\r\n");
			Assert.True(write.CloseWriter());

			var reader = new BlockReader(P("table.csv")) { UsedEncoding = EncodingTypes.UTF8, Keycode = "table.csv" };
			// AsCSV with '"' as EncloseChar makes the reader keep a CRLF inside quotes as data, so
			// row five comes back as a single string.
			var read = new Transfer(Coding.Reader | Coding.LineSplit | Coding.Buffering | Coding.Zip | Coding.Encrypt, null) { AsCSV = true, EncloseChar = '"' };
			Assert.True(read.OpenReader(reader, 300));
			var got = new List<string>();
			string got_line;
			// ReadLine returns null at the end of input, which ends the loop.
			while ((got_line = read.ReadLine()) != null)
				got.Add(got_line);
			read.CloseReader();
			Assert.Equal(lines, got);
		}

		[Fact]
		public void DecryptingWithAnotherKeyFailsAndLeavesNoTarget()
		{
			SysFile.WriteAllBytes(P("source.bin"), Data(100000));
			Assert.Equal(WorkingStates.Ok, Copy(P("source.bin"), P("packed.bin"), Coding.AESEncode, "key"));
			// Decoding with a different key must not report Ok.
			Assert.NotEqual(WorkingStates.Ok, Copy(P("packed.bin"), P("back.bin"), Coding.AESDecode, "other"));
			// A failed decode must leave no partial target file.
			Assert.False(SysFile.Exists(P("back.bin")));
		}

		[Fact]
		public void MissingSourceIsASourceFailure()
		{
			// With the source missing and no key, the result is SourceFail and no target is
			// created.
			Assert.Equal(WorkingStates.SourceFail, Copy(P("none.bin"), P("target.bin"), Coding.None, null));
			Assert.False(SysFile.Exists(P("target.bin")));
		}

		[Fact]
		public void ChecksumsOfAPackedFileReadThroughTheDecodingStreamsMatchItsContent()
		{
			byte[] data = Data(300000);
			SysFile.WriteAllBytes(P("plain.bin"), data);
			Assert.Equal(WorkingStates.Ok, Copy(P("plain.bin"), P("packed.bin"), Coding.ZipEncode | Coding.AESEncode, "key"));
			var status = CommonStatus.Success;
			// The MD5 of the packed file, read with the Encrypted and Compressed flags and the
			// key, must equal the MD5 of the plain data, so the checksum covers the decoded
			// content; status is passed by ref and starts as Success.
			Assert.Equal(MD5.Create().ComputeHash(data), Checksum.MD5ArrayFromFile(P("packed.bin"), ref status, null, Coding.Encrypted | Coding.Compressed, "key"));
			// As a control, SHA-256 is taken directly from the plain file.
			Assert.Equal(SHA256.Create().ComputeHash(data), Checksum.SHAxArrayFromFile(SHAStream.SHAxType.SHA256, P("plain.bin"), null));
		}

		[Fact]
		public void ListDirectoryItemsGivesFilesAndFoldersSortedByName()
		{
			string tree = P("tree");
			// One CreateFullPath call creates both Beta and Beta\deep.
			Assert.True(IODirectory.CreateFullPath(tree + @"\Beta\deep"));
			Assert.Equal(CommonStatus.OK, IOFile.WriteToFile(tree + @"\alpha.txt", false, Data(10), 0, 10));
			Assert.Equal(CommonStatus.OK, IOFile.WriteToFile(tree + @"\Gamma.TXT", false, Data(3), 0, 3));
			Assert.Equal(CommonStatus.OK, IOFile.WriteToFile(tree + @"\b.log", false, Data(3), 0, 3));

			var (status, items) = IODirectory.ListDirectoryItems(tree);
			Assert.Equal(CommonStatus.Success, status);
			// Names sort ignoring case, with folders mixed in among the files rather than grouped;
			// "b.log" comes before "Beta" because '.' sorts before 'e'.
			Assert.Equal(new[] { "alpha.txt", "b.log", "Beta", "Gamma.TXT" }, items.Select(i => (string)i.Name));
			// Index 2 in that order is the Beta folder.
			Assert.Equal(DirectoryItemTypes.Dir, items[2].ItemType);
			// Size is the byte count written to alpha.txt, which is 10.
			Assert.Equal(10, items[0].Size);
			Assert.Equal(tree + @"\alpha.txt", items[0].PathFilename);

			// The pattern "*.txt" also matches Gamma.TXT, so matching ignores case.
			var texts = IODirectory.ListDirectoryItems(tree, "*.txt", DirectoryItemTypes.File).DirectoryList;
			Assert.Equal(new[] { "alpha.txt", "Gamma.TXT" }, texts.Select(i => (string)i.Name));
			// The three-part deconstruction splits the results into folders and files; files holds
			// the three files.
			var (_, folders, files) = IODirectory.ListDirectoryItems(tree, "*");
			Assert.Equal(new[] { "Beta" }, folders.Select(i => (string)i.Name));
			Assert.Equal(3, files.Count);

			// An existing empty folder gives Success with an empty list.
			Assert.Equal(CommonStatus.Success, IODirectory.ListDirectoryItems(tree + @"\Beta\deep").Status);
			Assert.Empty(IODirectory.ListDirectoryItems(tree + @"\Beta\deep").DirectoryList);
			// A missing folder gives ItemNotFound, and FindHighest returns null while Find returns
			// an empty result for it.
			Assert.Equal(CommonStatus.ItemNotFound, IODirectory.ListDirectoryItems(tree + @"\missing").Status);
			Assert.Null(IODirectory.FindHighest(tree + @"\missing", "Beta"));
			Assert.Empty(IODirectory.Find(tree + @"\missing", "Beta"));
		}

		[Fact]
		public void FoldersAreCreatedRenamedClearedAndDeleted()
		{
			string work = P("work");
			Assert.True(IODirectory.CreateFullPath(work + @"\a\b"));
			Assert.True(IODirectory.PathExists(work + @"\a\b"));
			// FileExists is false for a folder, and PathExists is false for a file.
			Assert.False(IOFile.FileExists(work + @"\a"));
			Assert.Equal(CommonStatus.OK, IOFile.WriteToFile(work + @"\a\b\f.txt", false, Data(5), 0, 5));
			Assert.False(IOFile.FileExists(work + @"\a\b\none.txt"));
			Assert.False(IODirectory.PathExists(work + @"\a\b\f.txt"));

			// Delete returns false for a folder that still has content, and the rename that
			// follows shows the folder is still there.
			Assert.False(IODirectory.Delete(work + @"\a"));
			Assert.True(IODirectory.Rename(work + @"\a", work + @"\c"));
			// A folder Rename given a file path returns false, and the file stays where it was.
			Assert.False(IODirectory.Rename(work + @"\c\b\f.txt", work + @"\c\b\g.txt"));
			Assert.True(IOFile.FileExists(work + @"\c\b\f.txt"));

			// Clear with true also removes the folder c itself, as the next assertion shows; a
			// later Delete of the now missing folder still returns true.
			Assert.True(IODirectory.Clear(work + @"\c", true));
			Assert.False(IODirectory.PathExists(work + @"\c"));
			Assert.True(IODirectory.Delete(work + @"\c"));
		}

		[Fact]
		public void FilesAreBackedUpRenamedInTheirFolderAndDeletedByFilter()
		{
			string file = P("data.csv");
			Assert.Equal(CommonStatus.OK, IOFile.WriteToFile(file, false, Data(4), 0, 4));
			// The backup moves data.csv to data.csv.bak, so the original is gone afterwards.
			Assert.True(IOFile.BackupThisFile(file));
			Assert.False(IOFile.FileExists(file));
			Assert.Equal(Data(4), SysFile.ReadAllBytes(P("data.csv.bak")));

			// A second backup replaces the first.
			Assert.Equal(CommonStatus.OK, IOFile.WriteToFile(file, false, Data(8), 0, 8));
			Assert.True(IOFile.BackupThisFile(file));
			Assert.Equal(8, SysFile.ReadAllBytes(P("data.csv.bak")).Length);

			// The extension is replaced by a bracketed three-digit counter plus .bak, and a bare
			// name is returned: data.csv becomes data.[001].bak.
			Assert.Equal("data.[001].bak", IOFile.GetNumberedName(P("data.csv")));
			// Rename takes a new file name rather than a path and keeps the folder; renaming the
			// now missing data.csv.bak a second time returns false.
			Assert.True(IOFile.Rename(P("data.csv.bak"), "kept.csv"));
			Assert.False(IOFile.Rename(P("data.csv.bak"), "again.csv"));
			Assert.Equal(CommonStatus.OK, IOFile.WriteToFile(P("other.txt"), false, Data(1), 0, 1));

			// The filter "*.csv" deletes kept.csv and leaves other.txt in place.
			Assert.True(IOFile.DeleteFiles(root, "*.csv"));
			Assert.False(IOFile.FileExists(P("kept.csv")));
			Assert.True(IOFile.FileExists(P("other.txt")));
		}

		[Fact]
		public void ReadTextFileKeepsBlankLinesOfAnLfFile()
		{
			SysFile.WriteAllText(P("template.tex"), "a\n\nb\n");
			// Each bare LF comes back as CRLF, and the blank line between a and b is kept.
			Assert.Equal("a\r\n\r\nb\r\n", IOFile.ReadTextFile(P("template.tex")).ToString());
		}

		[Fact]
		public void WriteToFileReplacesALongerFileWhole()
		{
			Assert.Equal(CommonStatus.OK, IOFile.WriteToFile(P("data.bin"), false, Data(8), 0, 8));
			// Writing 3 bytes with false over an 8-byte file leaves exactly those 3 bytes, with no
			// old tail after them.
			Assert.Equal(CommonStatus.OK, IOFile.WriteToFile(P("data.bin"), false, Data(3), 0, 3));
			Assert.Equal(Data(3), SysFile.ReadAllBytes(P("data.bin")));
		}

		[Fact]
		public void PathFileClearRelativeDropsTheParentsAndKeepsDotFolders()
		{
			// The segment "b\.." collapses to nothing, leaving C:\a\c\f.txt.
			var up = new PathFile(@"C:\a\b\..\c\f.txt");
			up.ClearRelative();
			Assert.Equal(@"C:\a\c\f.txt", up.PathFilename);
			// ".git" starts with a dot but is neither "." nor "..", so ClearRelative keeps it.
			var dot = new PathFile(@"C:\a\.git\f.txt");
			dot.ClearRelative();
			Assert.Equal(@"C:\a\.git\f.txt", dot.PathFilename);
		}

		[Fact]
		public void PathFileDissectsLocalAndNetworkPaths()
		{
			// Given a lowercase drive, a doubled backslash and a "\.\" segment, Drive comes back
			// uppercased, Path is normalised to \data\sub\, and only the last dot separates Name
			// from Ext.
			var local = new PathFile(@"c:\data\\sub\.\archive.tar.gz");
			Assert.Equal("C:", local.Drive);
			Assert.Equal(@"\data\sub\", local.Path);
			Assert.Equal("archive.tar", local.Name);
			Assert.Equal("gz", local.Ext);
			Assert.Equal(PathFileTypes.LocalDir, local.PathFileType);

			// For a UNC path, Drive is \\server\share and Path is the rest of the folder part.
			var net = new PathFile(@"\\server\share\dir\file.txt");
			Assert.Equal(@"\\server\share", net.Drive);
			Assert.Equal(@"\dir\", net.Path);
			Assert.Equal(PathFileTypes.NetDir, net.PathFileType);

			// A Dir item gets a trailing backslash in DrivePath.
			Assert.Equal(@"C:\folder\", new PathFile(@"C:\folder", DirectoryItemTypes.Dir).DrivePath);
			// Prepand adds the \\?\ prefix to a local path; for a UNC path it replaces the leading
			// \\ with \\?\UNC\.
			Assert.Equal(@"\\?\C:\x\y", PathFile.Prepand(@"C:\x\y"));
			Assert.Equal(@"\\?\UNC\server\share\f", PathFile.Prepand(@"\\server\share\f"));
			Assert.Equal(@"C:\a\b", PathFile.Combine(@"C:\a\", "b"));
			// A rooted second argument replaces the first one entirely.
			Assert.Equal(@"D:\x", PathFile.Combine(@"C:\a", @"D:\x"));
		}

		[Fact]
		public void SpecialPathsAreFoldersOfThisMachine()
		{
			// These folders depend on the machine and the user account, and the test expects each
			// of them to exist already.
			Assert.True(IODirectory.PathExists(SpecialPathes.TmpPath));
			Assert.True(IODirectory.PathExists(SpecialPathes.DocumentsLannevikAppNamePath));
			Assert.True(IODirectory.PathExists(SpecialPathes.UserProfileAppDataAppNamePath + "DEBUG"));
			string tmp = SpecialPathes.TmpPathFilename;
			Assert.StartsWith(SpecialPathes.TmpPath, tmp);
			Assert.EndsWith(".tmp", tmp);
			// Each read of TmpPathFilename produces a new name.
			Assert.NotEqual(tmp, (string)SpecialPathes.TmpPathFilename);
		}

		[Fact]
		public void ContainerStreamLeftOpenAtDisposeKeepsItsLastWrite()
		{
			// Without the mend Dispose only cleared the stream and dropped its dirty cached block.
			string file = P("open.musco");
			// The stream returned by OpenFile(1) is never closed before the container is disposed;
			// the second block reopens the file and expects all 100 bytes back.
			using (var container = new MetronStreamsContainer(file, IOFile.OpenReadWrite))
			{
				container.CreateNewContainer();
				container.CreateNewFile(1);
				container.OpenFile(1).Write(Data(100), 0, 100);
			}
			using (var container = new MetronStreamsContainer(file, IOFile.OpenReadWrite))
			{
				container.OpenExistingContainer();
				var stream = container.OpenFile(1);
				var read = new byte[100];
				Assert.Equal(100, stream.Read(read, 0, 100));
				Assert.Equal(Data(100), read);
				stream.Close();
			}
		}

		[Fact]
		public void NamedContainerForgetsADeletedNameAfterReopening()
		{
			// Without the mend the stored name list still held "a" after the delete.
			string file = P("named.musco");
			// After deleting "a" and reopening the container, Exists must be false for "a" and
			// still true for "b".
			using (var container = new NamedMetronStreamsContainer(file, IOFile.OpenReadWrite))
			{
				container.CreateNewContainer();
				container.CreateNewFile("a");
				container.CreateNewFile("b");
				container.DeleteFile("a");
			}
			using (var container = new NamedMetronStreamsContainer(file, IOFile.OpenReadWrite))
			{
				container.OpenExistingContainer();
				Assert.False(container.Exists("a"));
				Assert.True(container.Exists("b"));
			}
		}
	}
}
