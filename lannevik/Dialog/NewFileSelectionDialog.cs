/*
 * Presets the inherited selection dialog; only the dialog's own mode is set, and its lists are not
 * touched.
 */
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Dialog;


namespace lannevik.Dialog
{
  public class NewFileSelectionDialog : FileFolderSelectionDialog
  {
    public NewFileSelectionDialog()
    {
      Mode = FileFolderSelectionDialog.Modes.FilesNotAllowedShown;
    }
  }
}
