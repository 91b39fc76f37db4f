// Stand-in for Ookii.Dialogs (not served), whose Vista-style dialogs lannevik.Dialog's OpenFileDialog,
// SaveFileDialog and FolderBrowserDialog open. Each class hands its work to the Windows Forms dialog
// of the same kind. Only the members the library calls are here.
using System.Windows.Forms;

namespace Ookii.Dialogs
{
	public abstract class VistaFileDialog
	{
		protected readonly FileDialog dialog;

		protected VistaFileDialog(FileDialog Dialog)
		{
			dialog = Dialog;
		}

		public string Filter { get => dialog.Filter; set => dialog.Filter = value; }
		public string DefaultExt { get => dialog.DefaultExt; set => dialog.DefaultExt = value; }
		public bool AddExtension { get => dialog.AddExtension; set => dialog.AddExtension = value; }
		public bool CheckFileExists { get => dialog.CheckFileExists; set => dialog.CheckFileExists = value; }
		public bool CheckPathExists { get => dialog.CheckPathExists; set => dialog.CheckPathExists = value; }
		public string InitialDirectory { get => dialog.InitialDirectory; set => dialog.InitialDirectory = value; }
		public string FileName { get => dialog.FileName; set => dialog.FileName = value; }

		public DialogResult ShowDialog() => dialog.ShowDialog();

		public DialogResult ShowDialog(IWin32Window Owner) => dialog.ShowDialog(Owner);
	}

	public class VistaOpenFileDialog : VistaFileDialog
	{
		public VistaOpenFileDialog() : base(new OpenFileDialog()) { }
	}

	public class VistaSaveFileDialog : VistaFileDialog
	{
		public VistaSaveFileDialog() : base(new SaveFileDialog()) { }

		public bool OverwritePrompt
		{
			get => ((SaveFileDialog)dialog).OverwritePrompt;
			set => ((SaveFileDialog)dialog).OverwritePrompt = value;
		}
	}

	/// <summary>
	/// The folder picker here is the Windows Forms FolderBrowserDialog, whose look follows the .NET
	/// version in use, unlike Ookii, which shows the Vista-style folder picker on Vista and later.
	/// </summary>
	public class VistaFolderBrowserDialog
	{
		private readonly FolderBrowserDialog dialog = new FolderBrowserDialog();

		public string SelectedPath { get => dialog.SelectedPath; set => dialog.SelectedPath = value; }
		public bool ShowNewFolderButton { get => dialog.ShowNewFolderButton; set => dialog.ShowNewFolderButton = value; }

		public DialogResult ShowDialog() => dialog.ShowDialog();

		public DialogResult ShowDialog(IWin32Window Owner) => dialog.ShowDialog(Owner);
	}
}
