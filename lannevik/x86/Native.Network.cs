using System;
using System.Runtime.InteropServices;

namespace lannevik.x86
{
	/// <summary>
	/// The Windows network calls: browsing the Windows network (mpr.dll) and listing a server's
	/// shares (netapi32.dll). Both libraries exist only on Windows; elsewhere each call throws
	/// DllNotFoundException, which callers take as "no Windows network here".
	/// </summary>
	public static partial class Native
	{
		[DllImport("mpr.dll", CharSet = CharSet.Unicode, EntryPoint = "WNetOpenEnumW")]
		public static extern NetworkEnumerateErrorCodes WNetOpenEnum(NetworkResourceScope Scope, NetworkResourceType Type, NetworkResourceUsage Usage, [In] NETRESOURCEW Resource, ref IntPtr Enumeration);

		[DllImport("mpr.dll", CharSet = CharSet.Unicode, EntryPoint = "WNetEnumResourceW")]
		public static extern NetworkEnumerateErrorCodes WNetEnumResource(IntPtr Enumeration, ref uint Count, IntPtr Buffer, ref uint BufferSize);

		[DllImport("mpr.dll")]
		public static extern NetworkEnumerateErrorCodes WNetCloseEnum(IntPtr Enumeration);

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		public static extern int NetShareEnum(string ServerName, int Level, out IntPtr Buffer, int PreferedMaximumLength, out int EntriesRead, out int TotalEntries, ref int ResumeHandle);

		[DllImport("netapi32.dll")]
		public static extern int NetApiBufferFree(IntPtr Buffer);
	}

	/// <summary>
	/// One entry of the Windows network (NETRESOURCEW); a class, so that it can be filled in place.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public class NETRESOURCEW
	{
		public NetworkResourceScope dwScope;
		public NetworkResourceType dwType;
		public uint dwDisplayType;
		public NetworkResourceUsage dwUsage;
		public string lpwLocalName;
		public string lpwRemoteName;
		public string lpwComment;
		public string lpwProvider;
	}

	public enum NetworkResourceScope : uint
	{
		Connected = 1,
		Global = 2,
		Remembered = 3,
		Recent = 4,
		Context = 5
	}

	public enum NetworkResourceType : uint
	{
		Any = 0,
		Disk = 1,
		Print = 2,
		Reserved = 8,
		Other = 0xFFFFFFFF
	}

	[Flags]
	public enum NetworkResourceUsage : uint
	{
		Connectable = 0x01,
		Container = 0x02,
		NoLocalDevice = 0x04,
		Sibling = 0x08,
		Attached = 0x10,
		All = Connectable | Container | Attached
	}

	/// <summary>
	/// The Windows error codes the enumeration calls return; No is success.
	/// </summary>
	public enum NetworkEnumerateErrorCodes : uint
	{
		No = 0,
		AccessDenied = 5,
		InvalidHandle = 6,
		NotContainer = 1207,
		ExtendedError = 1208,
		NoNetwork = 1222,
		MoreData = 234,
		NoMoreItems = 259,
		InvalidAddress = 487
	}

	public enum ShareType : uint
	{
		DiskTree = 0,
		PrintQueue = 1,
		Device = 2,
		IPC = 3,
		Special = 0x80000000
	}

	/// <summary>
	/// A share as NetShareEnum gives it at level 1.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct SHARE_INFO_1
	{
		public string NetName;
		public ShareType ShareType;
		public string Remark;
	}

	/// <summary>
	/// A share as NetShareEnum gives it at level 2 (administrators only).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct SHARE_INFO_2
	{
		public string NetName;
		public ShareType ShareType;
		public string Remark;
		public int Permissions;
		public int MaxUsers;
		public int CurrentUsers;
		public string Path;
		public string Password;
	}
}
