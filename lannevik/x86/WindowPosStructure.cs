using System;
using System.Runtime.InteropServices;

namespace lannevik.x86
{
	/// <summary>
	/// WINDOWPOS, the new place of a window that WM_WINDOWPOSCHANGED (0x47) points to.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct WindowPosStructure
	{
		public IntPtr Hwnd;
		public IntPtr HwndInsertAfter;
		public int X;
		public int Y;
		public int Cx;
		public int Cy;
		public uint Flags;
	}
}
