/*
 * Presets the inherited selection dialog when it is built; unlike FileSelectionDialog, the devices
 * list also gets the shared mode and the extension box is left untouched.
 */
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Dialog;

namespace lannevik.Dialog
{
  public class FolderSelectionDialog : FileFolderSelectionDialog
  {
    public FolderSelectionDialog()
    {
      Mode = FileFolderSelectionDialog.Modes.FilesInactiveShown;
      fileFolderSelectionList_Local.Mode = FileFolderSelectionDisplayModes.FilesInactiveShown;
      fileFolderSelectionList_Network.Mode = FileFolderSelectionDisplayModes.FilesInactiveShown;
      fileFolderSelectionList_Devices.Mode = FileFolderSelectionDisplayModes.FilesInactiveShown;
    }
  }
}
