/*
 * Windows directory helpers, mostly written as extension methods on path strings. They test
 * whether a directory exists, rename directories while keeping their attributes, list entries
 * through a wildcard filter, and create, clear or delete directory trees. They also create, query
 * and remove NTFS junctions, which are mount-point reparse points. Listing is built on
 * FindFirstFile/FindNextFile, and Clear, Find and FindHighest all build on that listing. The
 * junction methods open the directory through OpenReparsePoint, marshal a REPARSE_DATA_BUFFER into
 * unmanaged memory, pass it to DeviceIoControl, and free that memory in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32.SafeHandles;
using lannevik.Types;
using lannevik.Generics.Sort;
using lannevik.Sys;
using lannevik.Universal;
using lannevik.x86;
using PathFile = lannevik.IO.PathFile;

namespace lannevik.IO;

using Text = lannevik.Types.Text;

public static class Directory {
	const int ERROR_NOT_A_REPARSE_POINT = 4390;
	const int ERROR_INVALID_REPARSE_DATA = 4392;
	/// <summary>
	/// Control codes for DeviceIoControl that set, get and delete a reparse point.
	/// </summary>
	const uint FSCTL_SET_REPARSE_POINT = 0x000900A4;
	const uint FSCTL_GET_REPARSE_POINT = 0x000900A8;
	const uint FSCTL_DELETE_REPARSE_POINT = 0x000900AC;
	/// <summary>
	/// Written before the target path in a junction's substitute name, and stripped again when the
	/// target is read back.
	/// </summary>
	const string NonInterpretedPathPrefix = @"\??\";

	#region Public Methods

	/// <summary>
	/// Returns true only when the path exists and its attributes carry the Directory bit, so a
	/// plain file at the path gives false.
	/// </summary>
	public static bool PathExists(this string PathFilename) {
		bool exists = Native.PathFileExists(PathFile.Prepand(PathFilename));
		if (exists) {
			NativeFileAttributes WinAttr = Native.GetFileAttributes(PathFile.Prepand(PathFilename));
			exists = (WinAttr & NativeFileAttributes.Directory) != 0;
		}
		return exists;
	}

	/// <summary>
	/// Walks up the path until it reaches an existing directory and returns that directory. For
	/// example, with only C:\a existing, C:\a\b\c is tested, then C:\a\b, then C:\a, which is
	/// returned. Comparing the length before and after each cut shows whether a separator was
	/// found; when neither '\' nor '/' cuts anything, the result is "".
	/// </summary>
	public static string GetMinPath(this string PathFilename) {
		string result;

		using (Text Path = new Text(PathFilename)) {
			do {
				result = Path;
				if (result.PathExists()) {
					return result;
				}
				int length = Path.Length;
				Path.Truncate("\\", Text.Order.Rightmost);
				// A path with '/' only (Linux) is cut there; a name without separator ends the search.
				if (Path.Length == length)
					Path.Truncate("/", Text.Order.Rightmost);
				if (Path.Length == length)
					return "";
			} while (Path.Length > 0);
			return Path;
		}
	}

	/// <summary>
	/// TargetFilename is a full path here. The source attributes are read before the move and
	/// reapplied to the target afterwards. The return value reflects only MoveFile, not the
	/// attribute restore.
	/// </summary>
	public static bool Rename(this string SourcePathFilename, string TargetFilename) {
		string target = TargetFilename;
		NativeFileAttributes WinAttr = Native.GetFileAttributes(PathFile.Prepand(SourcePathFilename));
		// A source whose attributes lack the Directory bit is left in place and reported as false.
		if ((WinAttr & NativeFileAttributes.Directory) == 0) {
			return false;
		}
		bool succ = Native.MoveFile(PathFile.Prepand(SourcePathFilename), PathFile.Prepand(target));
		Native.SetFileAttributes(PathFile.Prepand(target), WinAttr);
		return succ;
	}

	/// <summary>
	/// Path is joined to both names by plain concatenation, so it must already end with a
	/// separator.
	/// </summary>
	public static bool Rename(this string Path, string SourceFilename, string TargetFilename) {
		string source = Path + SourceFilename;
		string target = Path + TargetFilename;
		NativeFileAttributes WinAttr = Native.GetFileAttributes(PathFile.Prepand(source));
		if ((WinAttr & NativeFileAttributes.Directory) == 0) {
			return false;
		}
		bool succ = Native.MoveFile(PathFile.Prepand(source), PathFile.Prepand(target));
		Native.SetFileAttributes(PathFile.Prepand(target), WinAttr);
		return succ;
	}

	public static (CommonStatus Status, xList<DirectoryItem> DirectoryList) ListDirectoryItems(this string Path) {
		// Lists every file and directory, unfiltered.
		return ListDirectoryItems(Path, "*", DirectoryItemTypes.FileAndDir);
	}

	/// <summary>
	/// Splits one listing into directories and files. On failure it returns the status together
	/// with two empty lists, never null.
	/// </summary>
	public static (CommonStatus Status, List<DirectoryItem> Directories, List<DirectoryItem> Files) ListDirectoryItems
		(this string Path, string FilenameFilter) {
		List<DirectoryItem> directoryList;
		List<DirectoryItem> directories = new List<DirectoryItem>();
		List<DirectoryItem> files = new List<DirectoryItem>();
		CommonStatus status;
		(status, directoryList) = ListDirectoryItems(Path, FilenameFilter, DirectoryItemTypes.FileAndDir);
		if (status != CommonStatus.Success) {
			return (status, directories, files);
		}
		foreach (DirectoryItem item in directoryList) {
			if (item.ItemType == DirectoryItemTypes.Dir) {
				directories.Add(item);
			}
			else {
				files.Add(item);
			}
		}
		return (status, directories, files);
	}

	/// <summary>
	/// Enumerates everything in the directory with "*" and applies FilenameFilter in managed code
	/// against the lowercased name. Any fetched entry with an empty name or an invalid creation
	/// time makes the whole call return ItemNotFound with a null list. The loop ends when
	/// FindNextFile reports no further entry.
	/// </summary>
	public static (CommonStatus Status, xList<DirectoryItem> DirectoryList) ListDirectoryItems(this string Path, string FilenameFilter, DirectoryItemTypes WhatTypesToList) {

		bool bResult = true;
		xList<DirectoryItem> list;
		DirectoryItem NewItem;
		DirectoryItemTypes ItemType;
		FindFileHandle FindHandle;
		Win32FindDataW FindData;
		Text match_test;

		List<Text> pattern_list = Text.GetPreparedPatternList(FilenameFilter, false);
		match_test = new Text();

		PathFile p = new PathFile(Path, DirectoryItemTypes.Dir);
		string SearchPathFilename = PathFile.Prepand(p.DrivePath + "*");
		
		list = new xList<DirectoryItem>();
		FindData = new Win32FindDataW();
		
		FindHandle = Native.FindFirstFile(SearchPathFilename, ref FindData);

		if (FindData.FileName.IsEmpty() || !FindData.CreationTime.IsValid) {
			return (CommonStatus.ItemNotFound, null);
		}
		while (bResult) {
			// The "." and ".." entries are skipped without being matched.
			if (FindData.FileName == "" || FindData.FileName == "." || FindData.FileName == "..") {
				bResult = Native.FindNextFile(FindHandle, ref FindData);
				if (FindData.FileName.IsEmpty() || !FindData.CreationTime.IsValid) {
					return (CommonStatus.ItemNotFound, null);
				}
				continue;
			}
			// Only the Directory bit survives the mask; a nonzero value maps to Dir and zero maps
			// to File.
			ItemType = (DirectoryItemTypes)(FindData.Flags & NativeFileAttributes.Directory);
			// they are mutually exclusive
			if (ItemType == 0) {
				ItemType = DirectoryItemTypes.File;
			} else {
				ItemType = DirectoryItemTypes.Dir;
			}
			// Remove the extra bit. We are only interested in a file and a directory
			// The file will be the same as the NormalFile, so the rest will be a directory
			match_test.Clear();
			match_test.Append(FindData.FileName);
			match_test.ToLower();
			// An entry is kept when its type overlaps WhatTypesToList (FileAndDir accepts both
			// kinds) and its lowercased name matches one of the prepared patterns.
			if (((ItemType & WhatTypesToList) !=0) && Text.MatchCompare(match_test, pattern_list)) {
				// we need to add it
				NewItem = new DirectoryItem(Path + "\\" + FindData.FileName, ItemType);
				// For NTFS, this attribute can include the reparse point (junction), reparse tag (junction), and sparse file attributes.
				NewItem.Attributes = (FileAttributes)FindData.Flags;
				NewItem.ReparsePointType = ReparsePointType.None; // default
				// Check for ReparsePoint....
				if ((FindData.Flags & NativeFileAttributes.ReparsePoint) == NativeFileAttributes.ReparsePoint) {
					NewItem.ReparsePointType = ReparsePoint.GetReparsePointType(NewItem.PathFilename);
				}
				NewItem.Size = FindData.FileSize.Size;
				NewItem.LastWriteTime = new TimeStamp(FindData.LastWriteTime);
				NewItem.CreationTime = new TimeStamp(FindData.CreationTime);
				NewItem.LastAccessTime = new TimeStamp(FindData.LastAccessTime);
				NewItem.Time = NewItem.LastWriteTime; // Initialize.
				list.Add(NewItem);
			}
			bResult = Native.FindNextFile(FindHandle, ref FindData);
			if (FindData.FileName.IsEmpty() || !FindData.CreationTime.IsValid) {
				return (CommonStatus.ItemNotFound, null);
			}
		}
		// The handle is closed and disposed only on this normal exit.
		Native.FindClose(FindHandle.Handle);
		FindHandle.Dispose();
		// The result is sorted case-insensitively by name, so callers see entries in name order.
		QuickSort.SortTyped<DirectoryItem>(list, DirectoryItem.NameComparerCaseInsensitive, false, null);
		return (CommonStatus.Success, list);
	}

	/// <summary>
	/// If the native call throws, the call still counts as success when the directory exists
	/// afterwards. A plain false from the native call is returned unchanged.
	/// </summary>
	public static bool Create(this string Path) {
		bool res;
		try {
			res = Native.CreateDirectoryNormal(PathFile.Prepand(Path), IntPtr.Zero);
		}

		catch (Exception) {
			if (Path.PathExists()) {
				return true;
			}
			res = false;
		}
		return res;
	}

	/// <summary>
	/// Splits the part after the drive on '\' and creates each missing level in order. For example,
	/// for C:\a\b where C:\a exists, C:\a is found and C:\a\b is created. The result is that of the
	/// last level, since earlier failures do not stop the loop; a path with no folders gives false.
	/// </summary>
	public static bool CreateFullPath(this string Path) {
		bool res = Path.PathExists();
		if (res) {
			return true;
		}

		PathFile p = new PathFile(Path, DirectoryItemTypes.Dir);
		string[] folders = p.Path.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

		string testpath = p.Drive;

		res = false;
		for (int i = 0; i < folders.Length; i++) {
			testpath = testpath + "\\" + folders[i];
			res = testpath.PathExists();
			if (!res)  {
				res = testpath.Create();
			}
		}
		return res;
	}

	public static bool Delete(this string Path) {
		bool res = false;
		// remove attributes..
		try {
			// Resetting the attributes to plain Directory clears bits such as read-only before
			// removal. RemoveDirectory only removes an empty directory.
			Native.SetFileAttributes(PathFile.Prepand(Path), NativeFileAttributes.Directory);
			res = Native.RemoveDirectory(PathFile.Prepand(Path));
		}
		catch (Exception) {
		}
		// Reports success whenever the directory is gone afterwards, including when it never
		// existed.
		if (!res && !Path.PathExists()) {
			return true;
		} else 
			return res;
	}

	/// <summary>
	/// Empties the directory but keeps it. Each subdirectory is cleared recursively and then
	/// deleted. Because of the &amp;&amp; short-circuit, once res is false the remaining items are
	/// no longer acted on. A failed listing returns false.
	/// </summary>
	public static bool Clear(this string Path) {

		bool res = true;
		string p = Path.TrimEnd('\\');
		if (ListDirectoryItems(p) is (CommonStatus.Success, xList<DirectoryItem> directory)) {
			foreach (DirectoryItem item in directory) {
				if (item.ItemType == DirectoryItemTypes.Dir) {
					string NewPath = p + "\\" + item.Name;
					res = res && NewPath.Clear();
					res = res && Delete(NewPath);
				} else {
					// Runs DeleteFiles on all of p for each file entry, not just on this one item.
					res = res && File.DeleteFiles(p, "*");
				}
			}
			return res;
		}
		return false;
	}
	/// <summary>
	/// Finds the subdirectory with the highest name that matches pattern.
	/// </summary>
	/// <param name="Pattern">Regex Pattern to match.</param>
	public static DirectoryItem FindHighest(this string Path, string Pattern) {
		// Keeps the match whose name compares highest case-insensitively. It returns null when no
		// subdirectory matches.
		DirectoryItem result = null;
		Regex regex = new Regex(Pattern);
		// A failed listing gives no items through DirectoryListing.
		var directoryList = ListDirectoryItems(Path);
		foreach (DirectoryItem item in directoryList) {
			if (item.ItemType == DirectoryItemTypes.Dir) {
				if (item.Name.MatchesPattern(Pattern, false)) {
					if (result != null) {
						if (String.Compare(item.Name, result.Name, true) > 0) {
							result = item;
						}
					}
					else {
						result = item;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Finds all subdirectories that match pattern.
	/// </summary>
	/// <param name="Pattern">Regex Pattern to match.</param>
	public static List<DirectoryItem> Find(this string Path, string Pattern) {
		// Collects matching subdirectories in the listing's name order. The result is empty, not
		// null, when nothing matches.
		List<DirectoryItem> result = new List<DirectoryItem>();
		var directoryList = ListDirectoryItems(Path);
		foreach (DirectoryItem item in directoryList) {
			if (item.ItemType == DirectoryItemTypes.Dir) {
				if (item.Name.MatchesPattern(Pattern, false)) {
					result.Add(item);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Works depth-first: files are deleted one by one, and each subdirectory is cleared and
	/// removed through Clear(true). The root is removed last, and only when RemoveRoot is set. As
	/// in the other overload, the first failure stops the remaining deletions.
	/// </summary>
	public static bool Clear(this string RootPath, bool RemoveRoot) {
		bool res = true;
		if (ListDirectoryItems(RootPath) is (CommonStatus.Success, xList<DirectoryItem> directory)) {
			foreach (DirectoryItem item in directory) {
				switch (item.ItemType) {
					case DirectoryItemTypes.File:
						res = res && File.Delete(item.PathFilename);
						break;
					case DirectoryItemTypes.Dir:
						res = res && item.PathFilename.Clear(true);
						break;
				}
			}
			if (RemoveRoot) {
				res = res && Delete(RootPath);
			}
			return res;
		}
		return false;
	}

	public static bool CreateJunction(string JunctionPath, string TargetPath, bool overwrite = false) {
		// The target must already exist as a directory.
		if (!PathExists(TargetPath)) //The TargetPath of a Junction cannot point to an offline drive.
			return false;

		// An existing junction folder is reused only when overwrite is set; otherwise the folder
		// and any missing parents are created.
		if (PathExists(JunctionPath)) {
			if (!overwrite)
				return false;
		} else if (!CreateFullPath(JunctionPath)) { //Non existent directories are automatically created.
			return false;
		}

		try {
			using (SafeFileHandle handle = OpenReparsePoint(JunctionPath, ExtendedFileSystemRights.GenericWrite)) {
				var targetDirectoryBytes = Encoding.Unicode.GetBytes(NonInterpretedPathPrefix + System.IO.Path.GetFullPath(TargetPath));
				var reparseDataBuffer = new REPARSE_DATA_BUFFER();

				reparseDataBuffer.ReparsePointTag = ReparsePointTags.MountPoint;
				// The mount-point payload holds four ushort offset and length fields (8 bytes),
				// the substitute name, a 2-byte terminator, an empty print name and another 2-byte
				// terminator. For example, "\??\C:\t" is 16 bytes, giving a data length of 28, a
				// print-name offset of 18 and an input size of 36.
				reparseDataBuffer.ReparseDataLength = (ushort)(targetDirectoryBytes.Length + 12);
				reparseDataBuffer.SubstituteNameOffset = 0;
				reparseDataBuffer.SubstituteNameLength = (ushort)targetDirectoryBytes.Length;
				reparseDataBuffer.PrintNameOffset = (ushort)(targetDirectoryBytes.Length + 2);
				reparseDataBuffer.PrintNameLength = 0;
				// The fresh zeroed buffer supplies the terminators that follow the copied name.
				reparseDataBuffer.PathBuffer = new byte[16368];
				Array.Copy(targetDirectoryBytes, reparseDataBuffer.PathBuffer, targetDirectoryBytes.Length);

				var inBufferSize = Marshal.SizeOf(reparseDataBuffer);
				var inBuffer = Marshal.AllocHGlobal(inBufferSize);

				try {
					Marshal.StructureToPtr(reparseDataBuffer, inBuffer, false);

					int bytesReturned;
					// Only the first name length + 20 bytes are sent: the 8-byte header of tag,
					// data length and reserved field, plus the 12 counted above. Success means
					// DeviceIoControl returned 1, and any exception yields false.
					return Native.DeviceIoControl(
							handle, FSCTL_SET_REPARSE_POINT,
							inBuffer, targetDirectoryBytes.Length + 20, IntPtr.Zero, 0,
							out bytesReturned, IntPtr.Zero) == 1;
				} finally {
					Marshal.FreeHGlobal(inBuffer);
				}
			}
		} catch (Exception) {
			return false;
		}
	}

	public static bool DeleteJunction(string JunctionPath) {
		// A missing path counts as already deleted.
		if (!PathExists(JunctionPath))
			return true;

		using (SafeFileHandle handle = OpenReparsePoint(JunctionPath, ExtendedFileSystemRights.GenericWrite)) {
			if (handle == null)
				return false;

			var reparseDataBuffer = new REPARSE_DATA_BUFFER();

			reparseDataBuffer.ReparsePointTag = ReparsePointTags.MountPoint;
			reparseDataBuffer.ReparseDataLength = 0;
			reparseDataBuffer.PathBuffer = new byte[16368];

			var inBufferSize = Marshal.SizeOf(reparseDataBuffer);
			var inBuffer = Marshal.AllocHGlobal(inBufferSize);

			try {
				Marshal.StructureToPtr(reparseDataBuffer, inBuffer, false);

				int bytesReturned;
				// Deletion needs only the tag in the 8-byte header and no payload. After the tag
				// is removed, the folder is deleted as an ordinary empty directory.
				if (Native.DeviceIoControl(
						handle, FSCTL_DELETE_REPARSE_POINT,
						inBuffer, 8/*REPARSE_DATA_BUFFER_HEADER_SIZE*/, IntPtr.Zero, 0,
						out bytesReturned, IntPtr.Zero) != 1) {
					return false;
				}

				return Delete(JunctionPath);
			} finally {
				Marshal.FreeHGlobal(inBuffer);
			}
		}
	}

	public static bool JunctionExists(string JunctionPath) {
		if (!PathExists(JunctionPath))
			return false;

		using (var handle = OpenReparsePoint(JunctionPath, ExtendedFileSystemRights.GenericRead)) {
			// The handle opens for any folder; only a junction gives a target.
			return handle != null && GetJunctionTarget(handle) != null;
		}
	}

	/// <summary>
	/// True whenever a mount-point target can be read from the folder; whether that target still
	/// exists is not tested.
	/// </summary>
	public static bool JunctionTargetIsValid(string JunctionPath) {
		if (!PathExists(JunctionPath))
			return false;

		return GetJunctionTarget(JunctionPath) != null;
	}

	/// <summary>
	/// Returns null when the folder cannot be opened, when it is not a reparse point, or when its
	/// tag is not a mount point.
	/// </summary>
	public static string GetJunctionTarget(string junctionPoint) {
		using (var handle = OpenReparsePoint(junctionPoint, ExtendedFileSystemRights.GenericRead)) {
			if (handle == null)
				return null;

			return GetJunctionTarget(handle);
		}
	}

	static string GetJunctionTarget(SafeFileHandle handle) {
		var outBufferSize = Marshal.SizeOf(typeof(REPARSE_DATA_BUFFER));
		var outBuffer = Marshal.AllocHGlobal(outBufferSize);
		try {
			int bytesReturned;
			// The output buffer is sized to the whole marshaled structure so that the returned
			// reparse data fits.
			var success = Native.DeviceIoControl(
											handle, FSCTL_GET_REPARSE_POINT,
											IntPtr.Zero, 0, outBuffer, outBufferSize,
											out bytesReturned, IntPtr.Zero);

			if (success != 1) {
				// not a reparse point error code is ERROR_NOT_A_REPARSE_POINT
				if (Marshal.GetLastWin32Error() == ERROR_NOT_A_REPARSE_POINT)
					return null; //not a junction or symlink

				// Any failure other than "not a reparse point" becomes an IOException.
				ThrowLastWin32Error("Unable to get information about junction point.");
			}

			var reparseDataBuffer = (REPARSE_DATA_BUFFER)Marshal.PtrToStructure(outBuffer, typeof(REPARSE_DATA_BUFFER));
			if (reparseDataBuffer.ReparsePointTag != ReparsePointTags.MountPoint)
				return null; //not a junction or symlink

			// The substitute name is decoded from its byte offset and length, so "\??\C:\t" is
			// returned as "C:\t".
			var targetDir = Encoding.Unicode.GetString(reparseDataBuffer.PathBuffer, reparseDataBuffer.SubstituteNameOffset, reparseDataBuffer.SubstituteNameLength);
			if (targetDir.StartsWith(NonInterpretedPathPrefix))
				targetDir = targetDir.Substring(NonInterpretedPathPrefix.Length);

			return targetDir;
		} finally {
			Marshal.FreeHGlobal(outBuffer);
		}
	}

	/// <summary>
	/// BackupSemantics lets a directory be opened as a file handle, and the OpenReparsePoint flag
	/// opens the junction itself rather than what it points to. The path is passed as given,
	/// without Prepand. A nonzero last Win32 error after the call yields null.
	/// </summary>
	static SafeFileHandle OpenReparsePoint(string reparsePoint, ExtendedFileSystemRights accessMode) {
		var reparsePointHandle = Native.ExtendedCreateFile(reparsePoint, accessMode, FileShare.Read | FileShare.Write | FileShare.Delete, IntPtr.Zero, FileMode.Open, ExtendedFileAttributes.BackupSemantics | ExtendedFileAttributes.OpenReparsePoint, IntPtr.Zero);

		if (Marshal.GetLastWin32Error() != 0)
			return null;

		return reparsePointHandle;
	}

	static void ThrowLastWin32Error(string message) {
		// The last Win32 error is wrapped as the inner exception so the system error detail is
		// kept.
		throw new IOException(message, Marshal.GetExceptionForHR(Marshal.GetHRForLastWin32Error()));
	}
	#endregion
}
