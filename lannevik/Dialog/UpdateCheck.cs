/*
 * Shows a modal dialog that asks a web service for the latest released version, compares it with
 * the running version and, when it is newer, downloads and starts the installer. Display opens the
 * form, and its Shown handler runs CheckUpdateAvailable, which calls CheckVersion and GetVersion
 * on the UI thread and enables the update button only when the remote version is newer. The update
 * button runs RunUpdate, which stores the installer name and temporary folder in fields that
 * StartUpdate reads later, when OK is clicked in the log window. PeriodicalCheck is the static
 * entry point: it opens the dialog at most once every seven days and exits the application after
 * an update has started.
 */
using System;
using System.Windows.Forms;
using lannevik.Crypt;
using lannevik.Framework;
using lannevik.IO;
using lannevik.IO.Http;
using lannevik.Actuator;
using lannevik.Types;
using lannevik.Basic;
using lannevik.Sys;
using lannevik.StringExtensions;
using Log = lannevik.Sys.Log;

namespace lannevik.Dialog
{
    using Text = lannevik.Types.Text;
    public partial class UpdateCheck: xForm
    {
        /// <summary>
        /// RunUpdate sets these two fields before the log window can raise ClickedOk, so
        /// StartUpdate always sees the installer's folder and name.
        /// </summary>
        string temporary_path;
        string filename;
        Logging log;
        /// <summary>
        /// StartUpdate sets this, and Display returns it after ShowDialog ends so that callers know
        /// the application is closing for an update.
        /// </summary>
        bool restart_needed;

        // Constructor:
        public UpdateCheck()
        {
            InitializeComponent();
        }

        private void UpdateCheck_Load(object sender, EventArgs e)
        {
            this.Text = Credits.Name;
            Icon = Credits.Icon;

            Language.Paint(this);
            pictureBox.Image = Properties.Resources.help;
            Scale(Setting.FontSize);

            // This loads the saved preference, and UpdateCheck_FormClosing writes it back, so the
            // check box round-trips through Persistence.Data.
            checkBox_AutoUpdateCheck.Checked = Persistence.Data.PeriodicalVersionCheck;
        }
        private void UpdateCheck_Shown(object sender, EventArgs e)
        {
            // The title already holds Credits.Name from the Load handler, so after this it reads
            // "Name - Name".
            this.Text += " - " + Credits.Name;
            labelVersionCurrentText.Text = Credits.Version;
            labelVersionActualText.Text = @"???";
            labelStatusText.Text = Language.Translate["UpdateCheck.MsgUnknown"];

            DialogScaling.ScrollIntoView(this);

            // The version check below blocks the UI thread, so the placeholder labels are painted
            // first or the form would stay blank until the request finishes.
            Refresh();
            CheckUpdateAvailable();
        }
        private void UpdateCheck_FormClosing(object sender, FormClosingEventArgs e)
        {
            // PeriodicalCheck reads this flag on later starts to decide whether to check at all.
            Persistence.Data.PeriodicalVersionCheck = checkBox_AutoUpdateCheck.Checked;
        }
        // Dialog restart needed?

        public static bool Display(System.Windows.Forms.Form Owner)
        {
            UpdateCheck f = new UpdateCheck();

            f.ShowDialog(Owner);

            return f.restart_needed;
        }
        Text GetVersion()
        {
            // The query parameter is a hash of this combined key, not the key itself.
            Text user_key = Credits.MasterKey + (Text) SpecialPathes.ExeNameAI;

            // For the executable name tested here, the update button is hidden, but the check
            // itself still runs.
            if (user_key.Contains("TaxiLogbuch")) {
                buttonUpdate.Visible = false;
            }

            Text hs = Hashes.GetHashString(user_key);

            HttpClient h= new HttpClient("www.vendor.example", "", "", "");
            h.UseProxy = false;

            hs = h.Get("?mid=softwareinfos&data=" + hs);

            // remove html code for the master page (that is generally responsible for the left page)
            int I = hs.IndexOf("<p>");

            hs = Edit.Subtext(hs, I);

            // The "Version:" entry is taken from the remaining page text, and whatever it yields
            // is returned unchecked, so an empty result reaches CompareVersions.
            hs = LicenseCode.GetParseInfo(hs, "Version:");

            return hs;
        }

        int CheckVersion()
        {
            // The result uses three codes: -1 means the request or the comparison threw, 1 means
            // CompareVersions(remote, local) returned zero or less, and 0 means it returned a
            // positive value.
            int return_value = -1;
              
            try
            {   
                string o = GetVersion();
                labelVersionActualText.Text = o;

                if (UpdateCheckDialog.CompareVersions(o, Credits.Version) <= 0)
                {
                    return_value = 1;
                }
                else
                {
                    return_value = 0;
                }
            }
            catch (Exception)
            {                
            }

            return return_value;
        }
        void buttonHomepage_Click(object sender, EventArgs e)
        {
            Credits.Web();
        }
        void buttonUpdate_Click(object sender, EventArgs e)
        {
            RunUpdate();
        }
        void CheckUpdateAvailable()
        {
            Feedback.WaitCursor(true);
            labelStatusText.Text = Language.Translate["UpdateCheck.MsgTry"];

            int result = CheckVersion();

            if (result == 1)
            {
                labelStatusText.Text = Language.Translate["UpdateCheck.MsgSameVersion"];
                pictureBox.Image = Properties.Resources.tick;
            }
            else if (result == 0)
            {
                buttonUpdate.Enabled = true;
                labelStatusText.Text = Language.Translate["UpdateCheck.MsgPleaseUpdate"];
                pictureBox.Image = Properties.Resources.exclamation;
            }
            else // (result == -1)
            {
                labelStatusText.Text = Language.Translate["UpdateCheck.MsgFailed"];
                pictureBox.Image = Properties.Resources.error;
            }

            // Whatever the outcome, the OK button's details are enabled once the check has
            // finished.
            okCancel.DetailsEnabled = OkClickStyles.Ok;
            Feedback.WaitCursor(false);
        }
        string PrepareDownloadFilename(string Version)
        {
            int i;
            int cc = 0;
            string s, us;

            // For example, with Name "MyApp" and Version "1.2", s is
            // "lannevik_MyApp_1.2_install.exe". 'M' adds "_m", 'y' adds "y", 'A' adds "_a", and
            // the result is "lannevik__my_app_1.2_install.exe", which Replace turns into
            // "lannevik_my_app_1.2_install.exe".
            using (Text ret = new Text())
            {
                ret.AppendString("lannevik_", Credits.Name, "_", Version, "_install.exe");
                s = ret.ToString();

                ret.Clear();
                us = s.ToLower();

                for (i = 0; i < us.Length; i++)
                {
                    // A character equal to its lower-case form is lower-case or not a letter. cc
                    // counts the upper-case letters in the current run, and only a run of two or
                    // more adds a closing underscore.
                    if (s[i] == us[i])
                    {
                        if (cc > 1) ret.AppendString("_");
                        cc = 0;
                    }
                    else
                    {
                        if (cc == 0) ret.AppendString("_");
                        cc++;
                    }

                    ret.AppendChar(us[i]);
                }

                ret.Replace("__", "_");

                return ret.ToString();
            }
        }

        // DOWNLOAD AND UPDATE:

        bool RunUpdate()
        {
            // The form stays disabled while the log window is open, and only CancelUpdate enables
            // it again.
            Enabled = false;
            Feedback.WaitCursor(true);
            
            bool result = true;
            
            log = Logging.Create();

            // OK in the log window starts the installer and Cancel abandons the update, so these
            // handlers decide what happens after the download.
            log.ClickedOk += new EventHandler<Logging>(StartUpdate);
            log.ClickedCancel += new EventHandler<Logging>(CancelUpdate);

            log.OkCancelStyle = OkClickStyles.OkCancel;
            log.DetailsEnabled = OkClickStyles.None;
            log.TranslationPrefix = "UpdateCheck";
            log.ShowDialog(this);
           
            log.LogStatus("MsgTry");

            // The version is fetched again, not read from the label, so the file name matches the
            // server's current answer.
            String version = GetVersion();  // parameter of the software access script
            
            filename = PrepareDownloadFilename(version);

            String local_url = "/bin/" ; // parameter of the software access script
            temporary_path = SpecialPathes.TmpPath;

            try {
                
                log.LogStatus("MsgDownloadStarted");

                // The installer is saved in the temporary folder under the same file name it has
                // on the server.
                result = FileAccess.DownloadFile(
                    "https://www.vendor.example" + local_url + filename,
                    temporary_path + filename, 
                    log.Progress
                   );

                if (result) {
                    log.Log("MsgDownloadComplete");
                    log.Progress(100);
                    log.StatusTranslate("MsgStartUpdate");
                    log.OkCancelStyle = OkClickStyles.OkCancel;
                    log.DetailsEnabled = OkClickStyles.Ok;
                }
                else {                    
                    log.LogStatus("MsgErrDownloadFaild");

                    log.OkCancelStyle = OkClickStyles.OkCancel;
                    log.DetailsEnabled = OkClickStyles.Cancel;
                    log.Progress(100);
                    result = false;
                }
            
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }      
        void StartUpdate(object sender, Logging Log)
        {
            // The installer starts before the application exits, and the exit is requested through
            // Application.Exit. If that throws, the process is killed instead.
            File.Execute(temporary_path + filename, "");
            Callbacks.Updating(this);

            try
            {
                System.Windows.Forms.Application.Exit();
            }
            catch (Exception)
            {
                Processes.KillCurrentProcess();
            }
            
            restart_needed = true;
            
        }
        void CancelUpdate(object sender, Logging Log)
        {
            Enabled = true;
            log.Close();
        }


        // DOWNLOAD AND UPDATE ---


        // DOWNLOAD TIMER:
        // If the periodical version check is enabled, checks the number of days since the last call
        // of the internet version checker.
        // * if more than 7 days are elapsed it opens the Dialog automatically.
        // * if the user really does the update the application will close at the end.
        //
        // RETURN TRUE: Application needs to be closed
        // ApplicationOptions (the program's options object) is stored before an update closes it.


        public static bool PeriodicalCheck(Form Owner
            , object ApplicationOptions, Types.CallbackDelegate CloseCallback = null)
        {
            bool update_initiated = false;

            if (Persistence.Data.PeriodicalVersionCheck) 
            {
                Logger.Write(Log.MsgLogLevel.System, "UpdateCheck:", "Enabled");

                DateTime dt = DateTime.Now;
                dt = dt.AddDays(-7);

                // The check runs only if the last check lies more than seven days back. With
                // LastTimeChecked ten days ago, now minus seven days is later than it and the
                // dialog opens, but with it three days ago the check is deferred.
                if (dt.CompareTo(Persistence.Data.LastTimeChecked) > 0)
                {
                    update_initiated = Display(Owner);
                    // The timestamp is updated after every dialog, whether it succeeded or failed,
                    // so a failed check waits another seven days.
                    Persistence.Data.LastTimeChecked = DateTime.Now;
                    Logger.Write(Log.MsgLogLevel.System, "UpdateCheck:", "Done");

                    if (update_initiated) 
                    {
                        // The options are stored before exiting, because the running installer
                        // replaces the application.
                        Persistence.Store(ApplicationOptions, Credits.Scramble);
                        Logger.Write(Log.MsgLogLevel.System, "UpdateCheck:", "Update initiated");

                        Application.Exit();

                        return update_initiated;
                    }
                }
                else
                {
                    Logger.Write(Log.MsgLogLevel.System, "UpdateCheck:", "Deferred ");
                }
            }
            else
            {
                Logger.Write(Log.MsgLogLevel.System, "UpdateCheck", "Disabled");
            }

            return update_initiated;
        }
        // DOWNLOAD TIMER ---
    }
}
