using System;
using System.Collections.Generic;
using System.IO;
using lannevik.Types;
using lannevik.Universal;
using lannevik.x86;

namespace lannevik.IO
{
	using Text = lannevik.Types.Text;

	/// <summary>
	/// Kinds of directory items, as flags: a listing asks for File, Dir or both. The other names
	/// are spellings of these.
	/// </summary>
	[Flags]
	public enum DirectoryItemTypes
	{
		Undefined = 0,
		File = 1, HasFiles = File, FilesOnly = File, OnlyFiles = File, file = File, files = File,
		FileName = File, Filename = File, pathFilename_DIR = File,
		Dir = 2, Directory = Dir, Folder = Dir, HasSubfolders = Dir, Storage = Dir,
		FileAndDir = File | Dir, AnyItem = FileAndDir, Anyway = FileAndDir
	}

	/// <summary>
	/// One file or folder of a listing. Path is the folder the item is in (no trailing separator),
	/// Name the item's name with its extension. The times are UTC.
	/// </summary>
	public class DirectoryItem
	{
		public Text Path;
		public Text Name;
		public DirectoryItemTypes ItemType;
		public FileAttributes Attributes;
		public ReparsePointType ReparsePointType;
		public long Size;
		public TimeStamp Time;
		public TimeStamp LastWriteTime;
		public TimeStamp CreationTime;
		public TimeStamp LastAccessTime;

		public DirectoryItem() {
			Path = new Text();
			Name = new Text();
		}

		/// <summary>
		/// Splits PathFilename at its last separator: "C:\a\b.txt" gives Path "C:\a" and Name "b.txt".
		/// A doubled separator (a listing of "C:\a\") is not kept in Path.
		/// </summary>
		public DirectoryItem(string PathFilename, DirectoryItemTypes ItemType) {
			int i = Math.Max(PathFilename.LastIndexOf('\\'), PathFilename.LastIndexOf('/'));
			Path = new Text(i < 0 ? "" : PathFilename.Substring(0, i).TrimEnd('\\', '/'));
			Name = new Text(PathFilename.Substring(i + 1));
			this.ItemType = ItemType;
		}

		public string PathFilename => (string)Path + "\\" + (string)Name;

		/// <summary>What the item stands for in a file and folder list (folder, file, program).</summary>
		public UsageType UsageType => UsageTypes.Of(ItemType, (string)Name);

		public static int NameComparer(DirectoryItem Left, DirectoryItem Right) {
			return string.CompareOrdinal((string)Left.Name, (string)Right.Name);
		}

		public static int NameComparerCaseInsensitive(DirectoryItem Left, DirectoryItem Right) {
			return string.Compare((string)Left.Name, (string)Right.Name, StringComparison.OrdinalIgnoreCase);
		}

		public static int PathFilenameComparer(DirectoryItem Left, DirectoryItem Right) {
			return string.Compare(Left.PathFilename, Right.PathFilename, StringComparison.OrdinalIgnoreCase);
		}
	}

	public static class DirectoryListing
	{
		/// <summary>
		/// Lets a listing of Directory.ListDirectoryItems be walked with foreach; a failed listing
		/// (no list) gives no items.
		/// </summary>
		public static IEnumerator<DirectoryItem> GetEnumerator(this (CommonStatus Status, xList<DirectoryItem> DirectoryList) Listing) {
			return (Listing.DirectoryList ?? new xList<DirectoryItem>()).GetEnumerator();
		}
	}
}
