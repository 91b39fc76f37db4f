/*
 * Runs database backup and restore from a WinForms owner. Each operation fills in a default
 * location, lets a dialog edit it, then opens a Logging window. It then passes the edited data and
 * that log to Runner.Action together with the matching Mongo2x method. Clicking Ok in the log
 * raises InConclusion and closes the log.
 */
using lannevik.Actuator;
using lannevik.Dialog;
using lannevik.IO;
using lannevik.Media.Audio;
using lannevik.Structure;
using lannevik.Threads;
using lannevik.Universal;
using System;
using System.Windows.Forms;

namespace lannevik.Database
{
    public class BackupAndRestore
    {
        /// <summary>
        /// Shared by both operations and replaced on every call.
        /// </summary>
        private Logging log;
        private BackupData backup_data;
        private RestoreData restore_data;

        public bool Backup(Form Owner, Mongo2x MongoDB)
        {
            backup_data = new BackupData();
            // For database "shop" the name is "shop-yyyy-MM-dd.HH.mm.ss", filled with the current
            // local time, and ".xml" is added next.
            backup_data.Filename = MongoDB.DatabaseName + '-' + DateTime.Now.ToString("yyyy-MM-dd.HH.mm.ss");
            backup_data.Filename += ".xml";
            backup_data.Path = SpecialPathes.DocumentsLannevikAppNamePath + "Backup\\";

            var d = new BackupDialog();
            d.Init(backup_data);
            if (d.ShowDialog(Owner) != DialogResult.OK)
            {
                return false;
            }
            backup_data = d.Value;

            if (backup_data.IsCompressed)
            {
                // This is added after the dialog closes, so the dialog shows the plain ".xml" name
                // and a compressed file ends in ".xml.gzip".
                backup_data.Filename += ".gzip";
            }

            log = Logging.Create();
            log.ClickedOk += BackupCompleted;
            log.OkCancelStyle = OkClickStyles.Ok;
            log.DetailsEnabled = OkClickStyles.None;
            log.ShowDialog(Owner);

            Runner.Action(MongoDB.Backup, backup_data, log);
            // The return value only means the work was handed off; the end is reported later
            // through InConclusion.
            return true;
        }

        private void BackupCompleted(object sender, Logging Log)
        {
            InConclusion?.Invoke(sender, null);
            Log.Close();
        }

        /// <summary>
        /// Raised with the log's sender and null arguments.
        /// </summary>
        public event EventHandler InConclusion;

        public bool Restore(Form Owner, Mongo2x MongoDB, Func<Universal.Result> RequestPermission)
        {
            restore_data = new RestoreData();
            restore_data.PathFilename = SpecialPathes.DocumentsLannevikAppNamePath + "Backup\\";

            var d = new RestoreDialog();
            d.Init(restore_data);
            if (d.ShowDialog(Owner) != DialogResult.OK)
            {
                return false;
            }

            // A null RequestPermission skips this check, because the null-conditional result is
            // then not true.
            if (RequestPermission?.Invoke().Failed == true)
            {
                Sound.Fail();
                InfoDialog.ShowDialog(Owner, "ServiceMessages", "Attention", "ServicePrepareFailed");
                return false;
            }
            restore_data = d.Value;

            log = Logging.Create();
            log.OkCancelStyle = OkClickStyles.Ok;
            log.DetailsEnabled = OkClickStyles.None;
            log.ClickedOk += RestoreCompleted;
            log.ShowDialog(Owner);

            Runner.Action(MongoDB.Restore, restore_data, log);
            return true;
        }

        private void RestoreCompleted(object sender, Logging Log)
        {
            InConclusion?.Invoke(sender, null);
            Log.Close();
        }
    }
}
