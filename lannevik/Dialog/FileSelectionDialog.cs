/*
 * Presets the inherited selection dialog when it is built, giving the dialog and its local and
 * network lists one shared mode.
 */
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Dialog;

namespace lannevik.Dialog
{
  public class FileSelectionDialog : FileFolderSelectionDialog
  {
    public FileSelectionDialog()
    {
      Mode = FileFolderSelectionDialog.Modes.FoldersFilesActive;
      fileFolderSelectionList_Local.Mode = FileFolderSelectionDisplayModes.FoldersFilesActive;
      fileFolderSelectionList_Network.Mode = FileFolderSelectionDisplayModes.FoldersFilesActive;
      // Users cannot edit the extension box in this variant.
      comboTextBox_Extension.Enabled = false;
    }
  }
}
