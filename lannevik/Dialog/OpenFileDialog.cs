using System.Windows.Forms;
using lannevik.IO;
using lannevik.Framework;
using static lannevik.Framework.Persistence;
using lannevik.Interface;
using lannevik.Sys.Log;
using Ookii.Dialogs;

namespace lannevik.Dialog
{
    /// <summary>
    /// C# factory for "Ookii.Dialogs.VistaOpenFileDialog"
    /// Erlaubt die Verwendung des Dialogs im Visual Designer mit input/output value
    /// Funktioniert auch mit ".Net-Native-Kompilierung", was die Verwendung von Assemblerfeatures verbietet.
    /// Enthält besonderes Verhalten, was nicht einfach im Designer verknüpft:
    /// 1.  Es wird immer ein Pfad oder zumindest ein sinnvolles Laufwerk in Abweichung zur originalen ".Net Klasse" vorgeschlagen.
    /// 2.  Intern werden die Eigenschaften Path und Filename verwendet, wobei Path ein gültiger Ordner sein muss 
    /// und nicht ein Pfad der in eine Datei hineinführt.
    /// 
    /// RecentUsed kann abgefragt werden, wenn die Datei im RecentUsed-Pool bekannt ist.
    /// Intern werden die Eigenschaften " Path" und " Filename" verwendet, wobei " Path" ein gültiger Ordner sein muss
    /// und nicht ein Pfad der in eine Datei hineinführt.
    /// 
    /// "Filename" kann ohne Pfad auch schon als ganzer Pfad verwendet werden, wobei das letzte Element als Dateiname
    /// angenommen wird.
    /// Das heißt "c:\A\B\" wird als Dateiname B interpretiert, wobei "c:\A\B\" ein Ordner sein kann, aber auch nicht.
    /// </summary>
    public class OpenFileDialog : BaseFileDialog, ValueInterface
    {

        /// <summary>
        /// While this field is nonzero, OnValueChanged raises nothing; it is a suppression counter.
        /// </summary>
        private int eve;

#pragma warning disable
        public OpenFileDialog()
        {
        }

        /// <summary>
        /// Startet den Dialog mit den eingestellten Dateiendungen als Filter
        /// </summary>

        public DialogResult ShowDialog(System.Windows.Forms.Control ParentForm = null)
        {

            string path;
            var dlg = new VistaOpenFileDialog();
            // The dialog only insists on an existing file when ForceFileExists is set and
            // ForceNewFile is not. ForceNewFile therefore wins over ForceFileExists.
            dlg.CheckFileExists = ForceFileExists && !ForceNewFile;
            dlg.CheckPathExists = true;
            dlg.Filter = Extensions.AsFilter;
            dlg.DefaultExt = Extensions.AsDefaultExtension;
            dlg.AddExtension = true; // Add extension automatically
                                     
            // The initial path is first reduced by GetMinPath before it is used as a folder.
            path = lannevik.IO.Directory.GetMinPath(initial_path);
            // This guarantees exactly one trailing backslash, so the file name can be appended
            // directly. For example, "C:\Data" becomes "C:\Data\", and "C:\Data\" first becomes
            // "C:\Data\\" and then collapses back to "C:\Data\".
            path = ($@"{path}\").Replace(@"\\", @"\");
            if (lannevik.IO.Directory.PathExists(path))
            {
                dlg.InitialDirectory = path;
            }
            else
            {
                // If the folder does not exist, the dialog still opens in a usable place instead
                // of an arbitrary default.
                dlg.InitialDirectory = SpecialPathes.DocumentsPath;
            }


            // The file name is only preselected if folder and name together point to an existing
            // file.
            if (lannevik.IO.File.FileExists(path + InitialFilename))
            {
                dlg.FileName = path + InitialFilename;
            }
            else
            {
                if (lannevik.IO.Directory.PathExists(path))
                {
                    // If there is no matching file, the folder itself is handed over as the file
                    // name, so the dialog opens inside that folder.
                    dlg.FileName = path;
                }
                else
                {
                    // With neither file nor folder present, nothing is preselected and only
                    // InitialDirectory applies.
                    dlg.FileName = "";
                }
            }

            DialogResult result;
            // With a parent the dialog is modal to that control; without one it uses the default
            // owner.
            if (ParentForm != null)
            {
                result = dlg.ShowDialog(ParentForm);
            }
            else
            {
                result = dlg.ShowDialog();
            }

            // Only OK updates the stored result. On cancel, Value keeps its previous content.
            if (result == DialogResult.OK)
            {
                var pth = new PathFile(dlg.FileName, DirectoryItemTypes.File);
                used_filename = pth.FullName;
                used_path = pth.DrivePath;
            }

            return result;
        }

        /////////////////////////////////////////////////////////////////////////////////////////


        [System.ComponentModel.Category("_lannevik")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public event System.EventHandler ValueChanged;
        public void OnValueChanged(System.EventArgs e)
        {
            // In the designer, or while eve is nonzero, no event is raised.
            if (Framework.Setting.Designtime || (eve != 0))
                return;
            if (ValueChanged != null)
                ValueChanged(this, e);
        }
        /// <summary>
        /// Zuweisung eines neuen Pfades.
        /// Kann ein Laufwerk, Pfad oder Datei-Pfad sein.
        /// Wird ein Datei-Pfad zugewiesen, wird Filename benutzt
        /// und Pfad gefüllt.
        /// </summary>
        public dynamic Value
        {
            get
            {
                // The value is the folder part followed by the file part, so the folder part must
                // end with a separator.
                return used_path + used_filename;
            }
            set
            {
                // AnyItem is used because the value may be a drive, a folder or a file path. The
                // split into folder and name is left to PathFile.
                var pth = new PathFile(value, DirectoryItemTypes.AnyItem);
                (initial_path, initial_filename) = (pth.DrivePath, pth.FullName);
            }
        }
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public System.Type ValueType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Wenn der Aufruf-Pfad im RecentUsed-Pool enthalten ist, wird der letzte Aufruf geliefert, 
        /// allerdings wird der letzte Pfad in Path und FileName dann verwendet.
        /// Wenn der durch Path und FileName angegebene Pfad nicht zu den letzten Aufrufen gehört,
        /// wird der Standardpfad im Dialog verwendet.
        /// </summary>
        public RecentUsedItem RecentUsed
        {
            get
            {
                // The item is built from the current Value, so it reflects the last confirmed
                // dialog result or the last assignment.
                return new RecentUsedItem(Value, FileFormat.Get(Value));
            }
        }
#pragma warning restore
    }
}
