using System;

namespace lannevik.IO
{
	/// <summary>
	/// What an entry of a file and folder list stands for; the names are the image keys of
	/// FileFolderSelectionList. Indifferent (the "<=" entry) is both; the program kinds are files
	/// with a bit of their own, so they rank above Indifferent and cannot be opened as folders.
	/// </summary>
	[Flags]
	public enum UsageType
	{
		Directory = 1, File = 2, Indifferent = Directory | File,
		Exe = File | 4, Com = File | 8, Screensaver = File | 16, Bat = File | 32, Cmd = File | 64
	}

	public static class UsageTypes
	{
		/// <summary>
		/// Folders give Directory, files their program kind by extension, else File.
		/// </summary>
		public static UsageType Of(DirectoryItemTypes ItemType, string Name)
		{
			if ((ItemType & DirectoryItemTypes.Dir) != 0)
				return UsageType.Directory;
			switch (System.IO.Path.GetExtension(Name).ToLowerInvariant())
			{
				case ".exe": return UsageType.Exe;
				case ".com": return UsageType.Com;
				case ".scr": return UsageType.Screensaver;
				case ".bat": return UsageType.Bat;
				case ".cmd": return UsageType.Cmd;
				default: return UsageType.File;
			}
		}
	}
}
