/*
 * Shows apps and their log files, and uploads a chosen file. ListApps gathers app folders from two
 * base paths and records each one's Logs subfolder. ListLogfiles fills the file list for the
 * selected app, and ButtonEnable keeps Upload enabled only while a file is selected. Upload
 * disables the host form and stores it in parent and the progress dialog in progress;
 * Progress_ClickedOk later uses both fields to re-enable the form and close the dialog.
 */
namespace lannevik.Actuator.Panels
{
    using Text = lannevik.Types.Text;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using lannevik.Dialog;
    using lannevik.IO;
    using lannevik.IO.Http;
    using lannevik.Generics.Sort;
    using lannevik.Threads;
    using lannevik.Types;
    using AuditManager.Dialog;
    using AuditManager.Structure;
	using lannevik.Interface;
	using lannevik.Properties;
    using lannevik.Generics;

    public partial class AuditManagerPanel : UserControl
    {
        public AuditManagerPanel()
        {
            InitializeComponent();
            // Columns 1 and 2 are LastWriteTime and Size in the designer, so they get time and
            // numeric comparers; column 0 keeps the list's default ordering.
            selectionList_Logfile.ColumnItems[1].SortComparer = (x, y) => TimeStamp.CompareAscending(x, y);
            selectionList_Logfile.ColumnItems[2].SortComparer = (x, y) => BasicComparers.LongAscending(x, y);
        }

        private void AuditManagerPanel_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Lists the apps on the calling thread, so a Select right after it finds them.
        /// </summary>
        public void Init()
        {
            ListApps();
        }

        private void iconButton_Refresh_Click(object sender, EventArgs e)
        {
            Runner.Action(ListApps);
        }

        private void ListApps()
        {
            Text text = new Text();
            // Item2 holds the found directories; folders from both base paths are merged into one
            // list before grouping.
            var di = Directory.ListDirectoryItems(SpecialPathes.DocumentsLannevikPath, "*", DirectoryItemTypes.Directory).Item2;
            di.AddRange(Directory.ListDirectoryItems(SpecialPathes.CommonDataLannevikPath, "*", DirectoryItemTypes.Directory).Item2);
            Dictionary<string, AppItem> dic = new Dictionary<string, AppItem>();
            AppItem appItem;
            foreach (var diItem in di)
            {
                // An app name found under both base paths becomes one AppItem, so its path list
                // can hold two Logs folders. An app with no Logs folder still appears, with an
                // empty path list.
                if (dic.ContainsKey(diItem.Name))
                {
                    appItem = dic[diItem.Name];
                }
                else
                {
                    appItem = new AppItem(diItem.Name);
                    dic.Add(diItem.Name, appItem);
                }
                text.Clear();
                // A folder's PathFilename ends without a separator.
                text.Append(diItem.PathFilename, "\\Logs\\");
                if (IO.Directory.PathExists(text))
                {
                    appItem.path.Add(text);
                }
            }
            List<AppItem> ai = new List<AppItem>();
            ai.AddRange(dic.Values);
            QuickSort.SortTyped(ai, AppItem.Comparer, false);

            // The refresh runs on a worker thread; the lists are filled on the panel's own thread.
            Action fill = () =>
            {
                selectionList_Application.Clear();
                selectionList_Application.Add(ai);
                // The file list is rebuilt for whatever app is selected after refilling; with none
                // selected it stays empty and Upload stays disabled.
                ListLogfiles();
            };
            if (InvokeRequired)
                Invoke(fill);
            else
                fill();
        }
        /// <summary>
        /// The field name app_name must match the "app_name" column in the designer and the key
        /// Select searches by; renaming it breaks both.
        /// </summary>
        public class AppItem
        {
            public AppItem(string AppName)
            {
                app_name = AppName;
            }

            public static int Comparer(AppItem Left, AppItem Right)
            {
                return BasicComparers.StringAscending(Left.app_name, Right.app_name);
            }

            public string app_name;
            public List<string> path = new List<string>();
        }

        private void selectionList_Application_SelectionChanged(object sender, System.EventArgs e)
        {
            ListLogfiles();
        }

        private void ListLogfiles()
        {
            selectionList_Logfile.Clear();
            // Clearing drops any file selection, so Upload is disabled at once; it is re-evaluated
            // after the list is refilled.
            ButtonEnable();

            var ai = selectionList_Application.SelectedItem<AppItem>();
            if (ai == null)
            {
                return;
            }
            List<DirectoryItem> di = new List<DirectoryItem>();
            xList<DirectoryItem> tmp;
            foreach (var p in ai.path)
            {
                // Each listing first deletes .zip files and files with '@' in the name from every
                // Logs folder, so changing the app selection changes the disk.
                File.DeleteFiles(p, "*.zip");
                File.DeleteFiles(p, "*@*");
                tmp = Directory.ListDirectoryItems(p, "*.log", DirectoryItemTypes.File).Item2;
                di.AddRange(tmp);
                tmp = Directory.ListDirectoryItems(p, "*.sqlite", DirectoryItemTypes.File).Item2;
                di.AddRange(tmp);
            }
            QuickSort.SortTyped(di, DirectoryItem.NameComparerCaseInsensitive, false);
            selectionList_Logfile.Add(di);
            selectionList_Logfile.SortByColumn(0, true);
            ButtonEnable();
        }

        private void selectionList_Logfile_SelectionChanged(object sender, System.EventArgs e)
        {
            ButtonEnable();
        }

        private void ButtonEnable()
        {
            if (selectionList_Logfile.SelectedItem<DirectoryItem>() == null)
            {
                button_Upload.Enabled = false;
                return;
            }
            button_Upload.Enabled = true;
        }

        private void button_Upload_Click(object sender, EventArgs e)
        {
            Upload();
        }

        private void Upload()
        {
            var di = selectionList_Logfile.SelectedItem<DirectoryItem>();
            // Files of 16 × 1024 = 16384 bytes or more are sent compressed; a 16000-byte file is
            // sent as is. The button that leads here is enabled only while a file is selected.
            this.Upload(di.PathFilename, (di.Size >= 16 * 1024));
        }

        public void Upload(string PathFilename, bool Compress)
        {
            Feedback.WaitCursor();
            parent = this.FindForm();
            parent.Enabled = false;
			string contactInfo = null;
			string additionalInfo = null;

            // .sqlite files skip the contact dialog, so both infos stay null. If the dialog is
            // cancelled, contact info stays null but the additional info is still taken; the
            // stored contact info is updated and persisted only on OK.
            if (!PathFilename.ToLower().EndsWith(".sqlite"))
            {
                ContactInfoDialog dialog = new ContactInfoDialog();
                dialog.ContactInfo = Vars.appOptions.ContactInfo;
                if ((DialogResult.OK == dialog.ShowDialog(this)))
                {
                    contactInfo = dialog.ContactInfo;
                    Vars.appOptions.ContactInfo = contactInfo;
                    lannevik.Framework.Persistence.Store(Vars.appOptions, Vars.Scramble);
                }
                additionalInfo = dialog.AdditionalInfo;
            }

            // The host form stays disabled and the wait cursor stays on until the progress dialog
            // raises ClickedOk.
            progress = ProgressDialog.Create("Upload");
            progress.ClickedOk += new System.EventHandler<ProgressDialog>(this.Progress_ClickedOk);
            progress.Show(parent);
			FileAccess.Upload(PathFilename,contactInfo,additionalInfo,Compress, progress);

            selectionList_Application.SelectedItem<AppItem>();
            ListLogfiles();
        }
        private void Enabler()
        {
            parent.Enabled = true;
        }

        private void Progress_ClickedOk(object sender, ProgressDialog e)
        {
            // Enabler runs through the form's Invoke, so the form is re-enabled on its own thread.
            parent.Invoke(new Action(Enabler));
            Feedback.WaitCursor(false);
            progress.Close();
        }

        /// <summary>
        /// Returns silently when the app or the file is not found, and any exception is swallowed.
        /// The file is looked up in the file list as it stands after the app has been selected; a
        /// miss leaves the app selected with no file chosen.
        /// </summary>
        public void Select(string AppName, string LogPathFilename)
        {
            try
            {
                int i = selectionList_Application.Find<AppItem>("app_name", AppName);
                if (i < 0) return;
                selectionList_Application.Selected = i;
                selectionList_Application.ScrollIntoView(i);
                i = selectionList_Logfile.Find<DirectoryItem>("PathFilename", LogPathFilename);
                if (i < 0) return;
                selectionList_Logfile.Focus();
                selectionList_Logfile.Selected = i;
                selectionList_Logfile.ScrollIntoView(i);
            }
            catch (Exception) { }
        }
    }
}
