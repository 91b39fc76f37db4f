using lannevik.x86;

namespace lannevik.IO
{
	public static class ReparsePoint
	{
		/// <summary>
		/// The kind of link at PathFilename; None for an ordinary item or a missing one. Symbolic
		/// links are the only reparse points Linux has.
		/// </summary>
		public static ReparsePointType GetReparsePointType(string PathFilename)
		{
			NativeFileAttributes attributes = Native.GetFileAttributes(PathFile.Prepand(PathFilename));
			if (attributes == unchecked((NativeFileAttributes)0xFFFFFFFF) || (attributes & NativeFileAttributes.ReparsePoint) == 0)
				return ReparsePointType.None;
			return ReparsePointType.SymbolicLink;
		}
	}
}
