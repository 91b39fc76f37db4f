using System;
using System.Collections.Generic;

namespace lannevik.x86
{
	/// <summary>
	/// A file size in bytes.
	/// </summary>
	public struct NativeFileSize
	{
		public long Size;
	}

	/// <summary>
	/// One directory entry as FindFirstFile and FindNextFile give it. The times are UTC file times.
	/// </summary>
	public struct Win32FindDataW
	{
		public NativeFileAttributes Flags;
		public NativeFileTime CreationTime;
		public NativeFileTime LastAccessTime;
		public NativeFileTime LastWriteTime;
		public NativeFileSize FileSize;
		public string FileName;
	}

	/// <summary>
	/// What GetFileInformationByHandle gives: the UTC file times and the size.
	/// </summary>
	public struct ByHandleFileInfo
	{
		public NativeFileTime CreationTime;
		public NativeFileTime LastAccessTime;
		public NativeFileTime LastWriteTime;
		public NativeFileSize Size;
	}

	/// <summary>
	/// A running directory search of FindFirstFile. Handle is what FindClose takes; Dispose closes
	/// the search too (a second close does nothing).
	/// </summary>
	public sealed class FindFileHandle : IDisposable
	{
		internal IEnumerator<string> Entries;
		internal string Folder;

		public IntPtr Handle { get; internal set; }

		public void Dispose()
		{
			Native.FindClose(Handle);
		}
	}
}
