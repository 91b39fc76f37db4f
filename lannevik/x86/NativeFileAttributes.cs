using System;

namespace lannevik.x86
{
	/// <summary>
	/// File attribute flags with the values of the Windows FILE_ATTRIBUTE_* constants (the same as
	/// System.IO.FileAttributes).
	/// </summary>
	[Flags]
	public enum NativeFileAttributes : uint
	{
		ReadOnly = 0x01,
		Hidden = 0x02,
		System = 0x04,
		Directory = 0x10,
		Archive = 0x20,
		Normal = 0x80,
		ReparsePoint = 0x400
	}

	/// <summary>
	/// Flags and attributes of a file open (the FILE_FLAG_* values).
	/// </summary>
	[Flags]
	public enum ExtendedFileAttributes : uint
	{
		Normal = 0x80,
		OpenReparsePoint = 0x00200000,
		BackupSemantics = 0x02000000,
		WriteThrough = 0x80000000
	}

	/// <summary>
	/// Generic access rights of a file open.
	/// </summary>
	[Flags]
	public enum ExtendedFileSystemRights : uint
	{
		GenericWrite = 0x40000000,
		GenericRead = 0x80000000
	}

	/// <summary>
	/// What a symbolic link points at.
	/// </summary>
	public enum SymbolicLinkTarget
	{
		File = 0,
		Directory = 1
	}
}
