/*
 * Runs the New, Open, Save and Save As cycle for a document of type T through file dialogs, while
 * caller-supplied delegates do the actual creating, reading and writing. Before any operation the
 * caller assigns NewFunction, OpenFunction and SaveFunction, and may add SaveAsFunction,
 * CloseFunction and UpdateRecentUsed. All operations share private state: the current path, the
 * last used directory, a state flag and a key code passed by reference. A successful New, Open,
 * OpenLastUsed or SaveAs sets the state to WellKnownFilename, and from then on Save writes to the
 * stored path without a dialog. Each operation returns a status and data pair, and a cancelled
 * dialog yields ST_BREAK with null data.
 */
using System;
using System.Windows.Forms;
using lannevik.Dialog;
using lannevik.Generics;
using lannevik.IO;
using lannevik.IO.Filesystem;
using lannevik.Types;
using static lannevik.Universal.CommonStatus;

namespace lannevik.Framework
{
    using Text = lannevik.Types.Text;
    /// <summary>
    /// T is constrained to a reference type so that the operations can return null as the data when
    /// a dialog is cancelled or an operation fails.
    /// </summary>
    public class ProjectHandling<T>
        where T: class
    {
        // ##################################################################################

        private string part_name;


        // ##################################################

        public ProjectModes      ProjectMode;
        /// <summary>
        /// Copied into every RecentUsedItem built here, so each delegate and the recent-used
        /// callback receive it together with the chosen path.
        /// </summary>
        public FileFormats          FileFormat;
        /// <summary>
        /// Called before another file takes the place of the current one. The operation goes on
        /// whatever status it returns.
        /// </summary>
        public Func<Universal.CommonStatus> CloseFunction;
        /// <summary>
        /// Invoked only after an operation has returned ST_OK, and it receives the same item that
        /// was passed to the delegate.
        /// </summary>
        public Action<Persistence.RecentUsedItem> UpdateRecentUsed;

        /// <summary>
        /// Every delegate gets the item for the chosen path and the shared keycode field by ref, so
        /// a value a delegate writes there is passed to every later delegate call.
        /// </summary>
        public NewOpenSaveDelegate NewFunction ;
        public NewOpenSaveDelegate OpenFunction;
        public NewOpenSaveDelegate SaveFunction;
        /// <summary>
        /// Optional. When it is null, SaveAs calls SaveFunction instead.
        /// </summary>
        public NewOpenSaveDelegate SaveAsFunction;




        public ProjectHandling()
        {

        }

        public ProjectHandling(string Filtertext, string ExtensionNoJoker)
        {
            // Builds a single extension set from the filter text and the extension and adds it to
            // the empty default collection.
            extensions.Add( new ExtensionSet( Filtertext, ExtensionNoJoker, true, true, true ));
        }

        public ProjectHandling(ExtensionSets ExtensionSets)
        {
            // Uses the caller's collection in place of the empty default.
            extensions = ExtensionSets;
        }

        public ProjectHandling(params ExtensionSet[] ExtensionSets)
        {
            foreach (var IT in ExtensionSets)
            {
                extensions.Add(IT);
            }
        }

        // ##################################################


        public (Universal.CommonStatus,T) Save(Form ParentForm)
        {
            // Once a file has been opened, created or saved under a name, Save writes to that
            // stored path directly and shows no dialog.
            if (state == ProjectStates.WellKnownFilename)
            {
                // Don't ask, because it has already been saved...
                Feedback.WaitCursor(true);
                var RUI = new Persistence.RecentUsedItem(path_filename, FileFormat );
                var UI = SaveFunction.Invoke(RUI, ref keycode);
                var status = UI.Item1;
                var result = UI.Item2;
                Feedback.WaitCursor(false);
                // On failure the delegate's own status is not passed on. The caller always gets
                // ST_NODATA with null data.
                if (status == ST_OK)
                {
                    UpdateRecentUsed?.Invoke(RUI);
                    return (status, result );
                }
                else
                    return (ST_NODATA, null);
            }
            else
            {
                // While no filename is known, which includes the very first Save, the user is
                // asked for one through SaveAs.
                return SaveAs( ParentForm );
            }
        }

        public (Universal.CommonStatus, T) SaveAs(Form Form)
        {
            var SFD = new Dialog.SaveFileDialog();
            SFD.Extensions = extensions;
            SFD.InitialDirectory = (string)last_used_path;
            // In Database mode the dialog is told to force a new file.
            SFD.ForceNewFile = ProjectMode == ProjectModes.Database;
            if (DialogResult.OK == SFD.ShowDialog(Form))
            {
                // If already selected saved file, so ask user...
                // -----------------------------------------------------
                if (state == ProjectStates.WellKnownFilename)
                {
                    // A file that is already known is closed before its data is written under the
                    // new name.
                    if( CloseFunction?.Invoke() != ST_OK ) { }
                }
                // The directory is remembered as soon as the dialog is confirmed, even if the save
                // below then fails.
                last_used_path = SFD.UsedDirectory;
                Feedback.WaitCursor(true);
                var RUI = new Persistence.RecentUsedItem(SFD.Value as string, FileFormat );
                Universal.CommonStatus status;
                T result;
                if (SaveAsFunction == null)
                {

                    var UI = SaveFunction.Invoke(RUI, ref keycode);
                    status = UI.Item1;
                    result = UI.Item2;
                }
                else
                {
                    var UI = SaveAsFunction.Invoke(RUI, ref keycode);
                    status = UI.Item1;
                    result = UI.Item2;
                }
                Feedback.WaitCursor(false);
                if (status == ST_OK)
                {
                    // The path and state change only on ST_OK, so after a failed Save As, Save
                    // still targets the previous file.
                    path_filename = SFD.Value;
                    state = ProjectStates.WellKnownFilename;
                    UpdateRecentUsed?.Invoke(RUI);
                }
                return (status, result);
            }
            else
                return (ST_BREAK, null);
        }

        /// <param name="OpenNearPath">if not undefined, this path will be the base for the open dialog </param>
        public (Universal.CommonStatus, T) Open( Control FormOrControl, string OpenNearPath = null)
        {
            var OFD = new Dialog.OpenFileDialog();
            OFD.Extensions = extensions;
            // A null or empty OpenNearPath falls back to the last used directory.
            if (OpenNearPath.IsNotEmpty())
            {
                OFD.Value = OpenNearPath;
            }
            else
                OFD.Value = last_used_path;

            if (DialogResult.OK == OFD.ShowDialog(FormOrControl))
            {
                Feedback.WaitCursor(true);
                // The current project is closed only after the user has confirmed a file, so
                // cancelling the dialog leaves it open.
                if (state == ProjectStates.WellKnownFilename)
                {
                    if( CloseFunction?.Invoke() != ST_OK ) { }
                }
                T result;
                Universal.CommonStatus status;

                var RUI = new Persistence.RecentUsedItem(OFD.Value as string, FileFormat );
                var UI = OpenFunction.Invoke(RUI, ref keycode);
                status = UI.Item1;
                result = UI.Item2;

                Feedback.WaitCursor(false);
                if (status == ST_OK)
                {
                    // On success the loaded data replaces ProjectData and the path, state and
                    // directory follow the chosen file. On failure they keep their earlier values,
                    // although CloseFunction has already run.
                    ProjectData = result;
                    state = ProjectStates.WellKnownFilename;
                    path_filename = OFD.Value;
                    last_used_path = OFD.UsedDirectory;
                    UpdateRecentUsed?.Invoke(RUI);
                }
                return (status, result);
            }
            else
                return (ST_BREAK, null);
        }

        /// <summary>
        /// Shape shared by all four delegates. The returned tuple carries the status and the
        /// resulting document.
        /// </summary>
        public delegate (Universal.CommonStatus,T) NewOpenSaveDelegate( Persistence.RecentUsedItem RUI, ref string KeyCode);



        /// <summary>
        /// Click handler for recent-used menu entries. The sender must be a ToolStripMenuItem whose
        /// Tag holds a RecentUsedItem, or the casts throw. The result of OpenLastUsed is discarded.
        /// </summary>
        public void MenuFileRecentUsed_Click(object sender, EventArgs e)
        {
            var mi = (ToolStripMenuItem)sender;
            var RUI = (Persistence.RecentUsedItem)mi.Tag;

            OpenLastUsed( RUI, Interaction.GetParentForm(mi));
        }

        public (Universal.CommonStatus, T) OpenLastUsed(Persistence.RecentUsedItem RUI, Form Form)
        {
            Feedback.WaitCursor(true);

            if (state == ProjectStates.WellKnownFilename)
            {
                if( CloseFunction?.Invoke() != ST_OK ) { }
            }

            // When the recorded file no longer exists and a form is available, the Open dialog is
            // shown near the missing path instead. With a null form, OpenFunction is called
            // whether or not the file exists.
            if( Form != null && !File.FileExists(RUI.PathFilename) )
            {
                Feedback.WaitCursor(false);
                return Open(Form, RUI.PathFilename);
            }

            var UI = OpenFunction(RUI, ref keycode);
            var result = UI.Item2;
            Universal.CommonStatus status = UI.Item1;

            Feedback.WaitCursor(false);

            if( status == ST_OK)
            {
                ProjectData = result;
                state = ProjectStates.WellKnownFilename;

                path_filename = RUI.PathFilename;
                // The directory is taken from the item's DrivePath, so the next dialog starts
                // where this file lives.
                last_used_path = RUI.DrivePath;
                UpdateRecentUsed?.Invoke(RUI);
            }
            return (status, result);
        }

        public (Universal.CommonStatus, T) New(Control FormOrControl)
        {
            var SFD = new Dialog.SaveFileDialog();
            SFD.Value = last_used_path;
            // New offers only the writeable extension sets.
            SFD.Extensions = extensions.GetWriteable();

            if (DialogResult.OK == SFD.ShowDialog(FormOrControl))
            {
                Feedback.WaitCursor(true);
                // New calls CloseFunction whatever the current state is, whereas Open and SaveAs
                // call it only for a known file.
                if (CloseFunction?.Invoke() != ST_OK) { }
                // The finally block resets the wait cursor even when NewFunction throws.
                try
                {
                    Persistence.RecentUsedItem RUI = new Persistence.RecentUsedItem(SFD.Value as string, FileFormat );
                    var UI = NewFunction.Invoke(RUI, ref keycode);
                    var status = UI.Item1;
                    var result = UI.Item2;
                    if (status == ST_OK)
                    {
                        ProjectData = result;
                        state = ProjectStates.WellKnownFilename;
                        // The stored path is overwritten with the dialog's resolved path before
                        // the recent list is updated. path_filename takes the same path.
                        RUI.PathFilename = SFD.UsedPathFilename;
                        path_filename = RUI.PathFilename;
                        UpdateRecentUsed?.Invoke(RUI);
                    }
                    return (status, result);
                }
                finally
                {
                    Feedback.WaitCursor(false);
                }
            }
            return (ST_BREAK, null);
        }

        public  string        UsedPath => last_used_path;
        public  string        UsedPathFilename => path_filename;
        public string DefaultExtension
        {
            // At design time the getter returns an empty string and the setter does nothing, so
            // the designer never reaches the extension collection.
            get => Setting.Designtime ? "" : extensions.DefaultExtension;
            set { if(Setting.Designtime) return; extensions.DefaultExtension = value; }
        }

        public string         Filter
        {
            get => Setting.Designtime ? "" : extensions.AsFilter;
            set { if (Setting.Designtime) return; extensions.AsFilter = value; }
        }
        public ProjectStates ProjectState => state;

        /// <summary>
        /// Created by Creator.Create&lt;T&gt;() when the instance is built. Only a successful New,
        /// Open or OpenLastUsed replaces it, and a save leaves it unchanged.
        /// </summary>
        public T              ProjectData = Creator.Create<T>();









        /// <summary>
        /// Starting directory for the first dialog.
        /// </summary>
        Text last_used_path = SpecialPathes.DocumentsLannevikAppNamePath;
        string path_filename = "";
        /// <summary>
        /// Starting in NewFilename sends the first Save through the Save As dialog.
        /// </summary>
        ProjectStates state = ProjectStates.NewFilename;
        /// <summary>
        /// Starts empty and is handed by ref to every delegate call.
        /// </summary>
        string keycode = "";
        ExtensionSets extensions = new ExtensionSets();

        public enum ProjectStates
        {
            /// <summary>
            /// No code in this class sets Undefined.
            /// </summary>
            Undefined,
            NewFilename,        // no filename is already selected
            WellKnownFilename   // there is already a file opened or saved
        }

        public enum ProjectModes
        {
            Singlefile,
            Database
        }
    }
}
