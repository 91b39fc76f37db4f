/*
 * Holds only the nested Modes enumeration of four values; the abstract class itself has no fields,
 * methods or state, so it serves as a scope for that enum.
 */
using System;
using System.Windows.Forms;

using static lannevik.Framework.Language;
using lannevik.Types;

using Message = System.Windows.Forms.Message;
using FilesChoosenEventArgs = System.EventArgs;

using lannevik.Framework;
using lannevik.Basic;
using lannevik.IO;
using System.Windows.Forms.VisualStyles;

using IO = System.IO;
using lannevik.Dialog.FrameworkDialogs;
using lannevik.Threads;

namespace lannevik.Dialog.IO {
	public abstract class FileFolderSelectionBase {
		public enum Modes { FoldersActiveOnly, FilesInactiveShown, FoldersFilesActive, FilesShownButNotActive };
	}
}
