using lannevik.Dialog;
using lannevik.Threads;
using System.Windows.Forms;
using lannevik.Universal;
using System;
using lannevik.Types;
using System.Collections.Generic;
using lannevik.Actuator;
using static lannevik.Database.PureDoMOS;

namespace lannevik.Database
{
    /// <summary>
    /// Static helpers around a PureDoMOS database: a dialog-driven backup, a restore that opens its
    /// own file connection, and schema building.
    /// </summary>
    public class HandleDoMOS
    {
        /***********************************************************************/
        /********** STATIC FUNKTIONEN **********/
        public static Run<CommonStatus> BackupDoMOS(Form Owner
            , PureDoMOS DB
            , EventHandler<Logging> BackupCompleted
            , Logging Log = null)
        {
            BackupDialog dBackup = new BackupDialog();
            dBackup.Filename = DB.Name;
            dBackup.Extension = "xml";
            dBackup.CompressionAllowed = true;
            dBackup.EncryptionAllowed = true;
            // A cancelled dialog yields null rather than a Run, so callers must check for null
            // before waiting on the result.
            if (dBackup.ShowDialog(Owner) != DialogResult.OK) { return null; }

            // The log window is shown before the backup starts and closes on any button;
            // BackupCompleted is raised when the user clicks Ok.
            if (Log != null)
            {
                Log.ClickedOk += BackupCompleted;
                Log.OkCancelStyle = OkClickStyles.Ok;
                Log.DetailsEnabled = OkClickStyles.None;
                Log.CloseFormOn = OkClickStyles.All;
                Log.ShowDialog(Owner);
            }

            // All nodes are written as XML (what Restore reads back); only an explicit true selects
            // the binary form of the stored data records.
            var BackupTyp = PureDoMOS.BackupType.XML;
            if (dBackup.AllocatedOnly == true) { BackupTyp = PureDoMOS.BackupType.Binary; }

            // The backup runs through Runner.Func with the choices read from the dialog after it
            // closed.
            return Runner.Func(DB.BackupDatabase
                , Log
                , dBackup.PathFilename
                , BackupTyp
                , dBackup.Compress
                , dBackup.Encrypt
                , dBackup.Keycode);
        }
        /// <summary>
        /// Connects replacing any existing file (as PureDoMOS.RestoreDatabase does), restores, and
        /// always disconnects with Ok, whatever status RestoreXML returned.
        /// </summary>
        public CommonStatus Restore(Logging Log, string DomosPathFilename, string SourcePathFilename
            , bool IsCompressed = false, bool IsEncrypted = false, string Keycode = null)
        {
            if (Log != null) { Log.Log("Initializing"); }

            PureDoMOS DB = new PureDoMOS(DomosPathFilename);
            // An exception from Connect or RestoreXML skips the Disconnect below.
            DB.Connect("Restore", PureDoMOS.ConnectModes.OverrideExisting);
            CommonStatus result = DB.RestoreXML(Log, SourcePathFilename, IsCompressed, IsEncrypted, Keycode);
            DB.Disconnect(CommonStatus.Ok);

            return result;
        }
        /// <summary>
        /// Creates a ColumnsSchema based on the Schema DomosDocument
        /// </summary>
        /// <param name="SchemaDoc">The Schema DomosDocument</param>
        /// <returns>ColumnsSchema</returns>
        public static ColumnsSchema GetColumnsSchema(DomosDocument SchemaDoc)
        {
            ColumnsSchema Schema = new ColumnsSchema(SchemaDoc.Name);

            // The loop body is empty, so the returned schema holds only the document name and no
            // columns.
            foreach (KeyValuePair<string, DomosItem> Column in SchemaDoc.Items)
            {
            }
            return Schema;
        }
    }
}
