using System.Runtime.InteropServices;

namespace lannevik.x86
{
	/// <summary>
	/// The reparse data of a mount point (junction): an 8 byte header, four offset/length fields
	/// and the UTF-16 names.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct REPARSE_DATA_BUFFER
	{
		public ReparsePointTags ReparsePointTag;
		public ushort ReparseDataLength;
		public ushort Reserved;
		public ushort SubstituteNameOffset;
		public ushort SubstituteNameLength;
		public ushort PrintNameOffset;
		public ushort PrintNameLength;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x3FF0)]
		public byte[] PathBuffer;
	}

	public enum ReparsePointTags : uint
	{
		MountPoint = 0xA0000003
	}

	/// <summary>
	/// The kind of link a directory item is.
	/// </summary>
	public enum ReparsePointType
	{
		None,
		SymbolicLink
	}
}
