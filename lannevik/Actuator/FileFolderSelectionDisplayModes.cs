namespace lannevik.Actuator
{
	/// <summary>
	/// What a FileFolderSelectionList shows: only folders, folders and selectable files, or folders
	/// with files greyed out. The dialog's names (FoldersActiveOnly, FoldersFilesActive,
	/// FilesInactiveShown) are spellings of these.
	/// </summary>
	public enum FileFolderSelectionDisplayModes
	{
		FoldersOnly, FilesActive, FilesInactive,
		FoldersActiveOnly = FoldersOnly, FoldersFilesActive = FilesActive, FilesInactiveShown = FilesInactive
	}
}
