using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace lannevik.x86
{
	/// <summary>
	/// The Windows file, directory and volume calls, done with System.IO. Paths may carry the long
	/// path prefixes "\\?\", "\\?\UNC" and "\??\" and use '\' as separator: on Linux the prefix is
	/// dropped, a "\\?\UNC" path becomes a rooted path and '\' becomes '/'. Failures are reported
	/// as the Windows calls report them (false, an invalid handle, INVALID_FILE_ATTRIBUTES).
	/// </summary>
	public static partial class Native
	{
		public static readonly IntPtr InvalidHandleValue = new IntPtr(-1);
		const NativeFileAttributes InvalidFileAttributes = unchecked((NativeFileAttributes)0xFFFFFFFF);

		static readonly bool is_mono = Type.GetType("Mono.Runtime") != null;
		static readonly bool is_unix = Path.DirectorySeparatorChar == '/';

		// The path each open handle was opened with, for the calls that take a handle.
		static readonly ConditionalWeakTable<SafeFileHandle, string> handle_paths = new ConditionalWeakTable<SafeFileHandle, string>();
		static readonly Dictionary<IntPtr, FindFileHandle> searches = new Dictionary<IntPtr, FindFileHandle>();
		static readonly Dictionary<string, uint> window_messages = new Dictionary<string, uint>();
		static long last_search;

		/// <summary>
		/// Turns a Windows path into one System.IO takes here. Example on Linux:
		/// "\\?\UNC\tmp\a\b.txt" gives "/tmp/a/b.txt", "\\?\/tmp/a" gives "/tmp/a".
		/// </summary>
		public static string ToSystemPath(string PathFilename)
		{
			if (PathFilename == null || !is_unix)
				return PathFilename;
			string s = PathFilename;
			if (s.StartsWith(@"\\?\UNC\", StringComparison.OrdinalIgnoreCase))
				s = @"\" + s.Substring(8);
			else if (s.StartsWith(@"\\?\") || s.StartsWith(@"\??\"))
				s = s.Substring(4);
			return s.Replace('\\', '/');
		}

		public static bool PathFileExists(string PathFilename)
		{
			string p = ToSystemPath(PathFilename);
			return System.IO.File.Exists(p) || System.IO.Directory.Exists(p);
		}

		/// <summary>
		/// INVALID_FILE_ATTRIBUTES (all bits set) when the item does not exist.
		/// </summary>
		public static NativeFileAttributes GetFileAttributes(string PathFilename)
		{
			try
			{
				return (NativeFileAttributes)System.IO.File.GetAttributes(ToSystemPath(PathFilename));
			}
			catch (Exception)
			{
				return InvalidFileAttributes;
			}
		}

		/// <summary>
		/// Only the Windows attribute bits are passed on; under Mono on Linux only ReadOnly has an
		/// effect (it clears the write permission).
		/// </summary>
		public static bool SetFileAttributes(string PathFilename, NativeFileAttributes Attributes)
		{
			if (Attributes == InvalidFileAttributes)
				return false;
			try
			{
				System.IO.File.SetAttributes(ToSystemPath(PathFilename), (FileAttributes)((uint)Attributes & 0x7FFF));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Moves or renames a file or a directory; fails when the target exists.
		/// </summary>
		public static bool MoveFile(string ExistingPathFilename, string NewPathFilename)
		{
			string source = ToSystemPath(ExistingPathFilename), target = ToSystemPath(NewPathFilename);
			try
			{
				if (System.IO.File.Exists(target) || System.IO.Directory.Exists(target))
					return false;
				if (System.IO.File.Exists(source))
					System.IO.File.Move(source, target);
				else if (System.IO.Directory.Exists(source))
					System.IO.Directory.Move(source, target);
				else
					return false;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Fails for a missing file and for a directory.
		/// </summary>
		public static bool DeleteFile(string PathFilename)
		{
			string p = ToSystemPath(PathFilename);
			try
			{
				if (!System.IO.File.Exists(p))
					return false;
				System.IO.File.Delete(p);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Creates one directory; fails when it exists or its parent does not.
		/// </summary>
		public static bool CreateDirectoryNormal(string PathName, IntPtr SecurityAttributes)
		{
			string p = ToSystemPath(PathName).TrimEnd('/', '\\');
			try
			{
				string parent = Path.GetDirectoryName(p);
				if (PathFileExists(p) || (!string.IsNullOrEmpty(parent) && !System.IO.Directory.Exists(parent)))
					return false;
				System.IO.Directory.CreateDirectory(p);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Removes an empty directory.
		/// </summary>
		public static bool RemoveDirectory(string PathName)
		{
			try
			{
				System.IO.Directory.Delete(ToSystemPath(PathName), false);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Opens a file like CreateFile. Read rights ask for read access, write rights for write
		/// access; WriteThrough is honoured. Gives an invalid handle (IsInvalid) on failure. A
		/// stream over the handle is made with <see cref="OpenStream"/>.
		/// </summary>
		public static SafeFileHandle CreateFileNormal(string PathFilename, FileSystemRights Rights, FileShare Share, IntPtr SecurityAttributes,
			FileMode Mode, ExtendedFileAttributes Flags, IntPtr TemplateFile)
		{
			FileAccess access = 0;
			if ((Rights & (FileSystemRights.ReadData | FileSystemRights.ReadAttributes)) != 0)
				access |= FileAccess.Read;
			if ((Rights & (FileSystemRights.WriteData | FileSystemRights.AppendData)) != 0)
				access |= FileAccess.Write;
			return Open(PathFilename, access, Share, Mode, Flags);
		}

		public static SafeFileHandle ExtendedCreateFile(string PathFilename, ExtendedFileSystemRights Rights, FileShare Share, IntPtr SecurityAttributes,
			FileMode Mode, ExtendedFileAttributes Flags, IntPtr TemplateFile)
		{
			FileAccess access = 0;
			if ((Rights & ExtendedFileSystemRights.GenericRead) != 0)
				access |= FileAccess.Read;
			if ((Rights & ExtendedFileSystemRights.GenericWrite) != 0)
				access |= FileAccess.Write;
			return Open(PathFilename, access, Share, Mode, Flags);
		}

		static SafeFileHandle Open(string PathFilename, FileAccess Access, FileShare Share, FileMode Mode, ExtendedFileAttributes Flags)
		{
			string p = ToSystemPath(PathFilename);
			FileStream fs;
			try
			{
				fs = new FileStream(p, Mode, Access == 0 ? FileAccess.Read : Access, Share, 4096,
					(Flags & ExtendedFileAttributes.WriteThrough) != 0 ? FileOptions.WriteThrough : FileOptions.None);
			}
			catch (Exception)
			{
				return new SafeFileHandle(InvalidHandleValue, false);
			}
			// The handle outlives this stream: the stream must never close it.
			GC.SuppressFinalize(fs);
			SafeFileHandle handle = fs.SafeFileHandle;
			// Mono's stream does not own its handle's release, so an owning one is made.
			if (is_mono)
				handle = new SafeFileHandle(handle.DangerousGetHandle(), true);
			handle_paths.Add(handle, p);
			return handle;
		}

		/// <summary>
		/// A stream over a handle of CreateFileNormal; closing the stream closes the handle (Mono's
		/// FileStream(SafeFileHandle) would leave it open).
		/// </summary>
		public static FileStream OpenStream(SafeFileHandle Handle, FileAccess Access)
		{
			if (!is_mono)
				return new FileStream(Handle, Access);
#pragma warning disable 618
			FileStream fs = new FileStream(Handle.DangerousGetHandle(), Access, true);
#pragma warning restore 618
			Handle.SetHandleAsInvalid();
			return fs;
		}

		/// <summary>
		/// Sets the times of an open file, each as a UTC file time; 0 leaves that time unchanged.
		/// </summary>
		public static bool SetFileTime(SafeFileHandle Handle, long CreationTime, long LastAccessTime, long LastWriteTime)
		{
			string p;
			if (Handle == null || Handle.IsInvalid || !handle_paths.TryGetValue(Handle, out p))
				return false;
			try
			{
				if (CreationTime > 0)
					System.IO.File.SetCreationTimeUtc(p, DateTime.FromFileTimeUtc(CreationTime));
				if (LastAccessTime > 0)
					System.IO.File.SetLastAccessTimeUtc(p, DateTime.FromFileTimeUtc(LastAccessTime));
				if (LastWriteTime > 0)
					System.IO.File.SetLastWriteTimeUtc(p, DateTime.FromFileTimeUtc(LastWriteTime));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static bool GetFileInformationByHandle(SafeFileHandle Handle, out ByHandleFileInfo Information)
		{
			string p;
			Information = default(ByHandleFileInfo);
			if (Handle == null || Handle.IsInvalid || !handle_paths.TryGetValue(Handle, out p))
				return false;
			try
			{
				FileInfo fi = new FileInfo(p);
				Information.CreationTime = new NativeFileTime(fi.CreationTimeUtc.ToFileTimeUtc());
				Information.LastAccessTime = new NativeFileTime(fi.LastAccessTimeUtc.ToFileTimeUtc());
				Information.LastWriteTime = new NativeFileTime(fi.LastWriteTimeUtc.ToFileTimeUtc());
				Information.Size.Size = fi.Length;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Starts a directory search. SearchPathFilename is the folder plus a name pattern, for
		/// example "C:\a\*". Like Windows, a search of a folder gives "." and ".." first. When the
		/// folder does not exist the handle is invalid and FindData stays as it was.
		/// </summary>
		public static FindFileHandle FindFirstFile(string SearchPathFilename, ref Win32FindDataW FindData)
		{
			string p = ToSystemPath(SearchPathFilename);
			int i = Math.Max(p.LastIndexOf('/'), p.LastIndexOf('\\'));
			string folder = i < 0 ? "." : (i == 0 ? p.Substring(0, 1) : p.Substring(0, i));
			string pattern = p.Substring(i + 1);
			FindFileHandle search = new FindFileHandle() { Handle = InvalidHandleValue, Folder = folder };
			if (!System.IO.Directory.Exists(folder))
				return search;
			List<string> entries = new List<string>() { ".", ".." };
			try
			{
				foreach (string entry in System.IO.Directory.EnumerateFileSystemEntries(folder, pattern == "" ? "*" : pattern))
					entries.Add(Path.GetFileName(entry));
			}
			catch (Exception)
			{
				return search;
			}
			search.Entries = entries.GetEnumerator();
			lock (searches)
			{
				search.Handle = new IntPtr(++last_search);
				searches.Add(search.Handle, search);
			}
			if (!FindNextFile(search, ref FindData))
			{
				FindClose(search.Handle);
				search.Handle = InvalidHandleValue;
			}
			return search;
		}

		/// <summary>
		/// The next entry of a search; false (FindData unchanged) when there is none. Entries that
		/// vanished or cannot be read meanwhile are skipped.
		/// </summary>
		public static bool FindNextFile(FindFileHandle Search, ref Win32FindDataW FindData)
		{
			if (Search == null || Search.Entries == null)
				return false;
			while (Search.Entries.MoveNext())
			{
				string name = Search.Entries.Current;
				try
				{
					string full = name == "." ? Search.Folder : (name == ".." ? Path.Combine(Search.Folder, "..") : Path.Combine(Search.Folder, name));
					FileAttributes attributes = System.IO.File.GetAttributes(full);
					FileSystemInfo info = (attributes & FileAttributes.Directory) != 0 ? (FileSystemInfo)new DirectoryInfo(full) : new FileInfo(full);
					FindData.FileName = name;
					FindData.Flags = (NativeFileAttributes)attributes;
					FindData.CreationTime = new NativeFileTime(info.CreationTimeUtc.ToFileTimeUtc());
					FindData.LastAccessTime = new NativeFileTime(info.LastAccessTimeUtc.ToFileTimeUtc());
					FindData.LastWriteTime = new NativeFileTime(info.LastWriteTimeUtc.ToFileTimeUtc());
					FindData.FileSize.Size = info is FileInfo ? ((FileInfo)info).Length : 0;
					return true;
				}
				catch (Exception)
				{
				}
			}
			return false;
		}

		public static bool FindClose(IntPtr SearchHandle)
		{
			FindFileHandle search;
			lock (searches)
			{
				if (!searches.TryGetValue(SearchHandle, out search))
					return false;
				searches.Remove(SearchHandle);
			}
			search.Entries.Dispose();
			search.Entries = null;
			return true;
		}

		[DllImport("libc", SetLastError = true)]
		static extern int link(string OldPath, string NewPath);

		[DllImport("libc", SetLastError = true)]
		static extern int symlink(string Target, string LinkPath);

		/// <summary>
		/// Makes NewPathFilename a second name of the existing file (Linux only; false elsewhere).
		/// </summary>
		public static bool CreateHardLink(string NewPathFilename, string ExistingPathFilename, IntPtr SecurityAttributes)
		{
			return is_unix && link(ToSystemPath(ExistingPathFilename), ToSystemPath(NewPathFilename)) == 0;
		}

		/// <summary>
		/// Makes LinkPathFilename a symbolic link to Target (Linux only; false elsewhere).
		/// </summary>
		public static bool CreateSymbolicLink(string LinkPathFilename, string TargetPathFilename, SymbolicLinkTarget TargetType)
		{
			return is_unix && symlink(ToSystemPath(TargetPathFilename), ToSystemPath(LinkPathFilename)) == 0;
		}

		/// <summary>
		/// Device control codes (reparse points, that is junctions) exist only on Windows: the call
		/// fails (0) with nothing returned.
		/// </summary>
		public static int DeviceIoControl(SafeFileHandle Device, uint IoControlCode, IntPtr InBuffer, int InBufferSize,
			IntPtr OutBuffer, int OutBufferSize, out int BytesReturned, IntPtr Overlapped)
		{
			BytesReturned = 0;
			return 0;
		}

		/// <summary>
		/// Volume mount points (drive letters) exist only on Windows: the calls fail.
		/// </summary>
		public static bool GetVolumeNameForVolumeMountPoint(string MountPoint, StringBuilder VolumeName, int BufferLength)
		{
			return false;
		}

		public static bool DeleteVolumeMountPoint(string MountPoint)
		{
			return false;
		}

		public static bool SetVolumeMountPoint(string MountPoint, string VolumeName)
		{
			return false;
		}

		/// <summary>
		/// A message number for a name, the same for the same name within the process (from 0xC000
		/// on, like Windows).
		/// </summary>
		public static uint RegisterWindowMessage(string MessageName)
		{
			uint id;
			lock (window_messages)
			{
				if (!window_messages.TryGetValue(MessageName, out id))
				{
					id = (uint)(0xC000 + window_messages.Count);
					window_messages.Add(MessageName, id);
				}
			}
			return id;
		}
	}
}
