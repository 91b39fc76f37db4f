/*
 * Main form of a copier that pulls files from a folder on a portable device into a local folder
 * tree. Start finds the device named in the source path and hands RootStart to Runner.Action.
 * RootStart walks the device through CycleFiles, which calls CopyFile for each file not yet at the
 * target. Vars.state is the shared stop signal: Start sets it to Running, while Stop and failures
 * set it to Error, which both the directory walk and the chunk loop check. Both paths are filled
 * from the stored options when the form is shown, and stored back when they change and on closing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using lannevik.Framework;
using lannevik.IO;
using lannevik.StringExtensions;
using lannevik.Sys.Log;
using lannevik.Threads;
using lannevik.Universal;
using lannevik.Actuator;
using lannevik.Actuator.Dialog;
using CameraCopier.Structure;

namespace CameraCopier
{
    public partial class Main : lannevik.Dialog.xForm
    {
        public Main()
        {
            InitializeComponent();

            // system wide settings
            lannevik.Basic.LicenseCode.CreateHardwareHashInet();
            Credits.Weli = 1;
            Credits.MasterKey = Firm.MasterKey;
            Credits.Scramble = Firm.Scramble;
            Credits.Icon = Icon;

            lannevik.Dialog.Strip.BuildHelpMenu(this, MenuStrip, true, true, true);
        }

        private void Main_Load(object sender, EventArgs e)
        {
            Logger.OutdatedDaysLeft = 7;
            Logger.CleanUpOutdatedLogs();


            folderSelection_SourcePath.Shortcut = lannevik.Keyboard.xKeys.Control | lannevik.Keyboard.xKeys.Q;
            folderSelection_TargetPath.Shortcut = lannevik.Keyboard.xKeys.Control | lannevik.Keyboard.xKeys.T;

            // restore persistent data
            Persistence.Data = Persistence.Load(Vars.application_options, Firm.Scramble);
            // Language and font scaling run after the options are loaded, and the form is scaled
            // to the 10-point font before its stored position is restored.
            lannevik.Framework.Language.Init("de");
            lannevik.Framework.Language.Paint(this);
            lannevik.Framework.Setting.FontSize = 10.0f;
            base.Scale(lannevik.Framework.Setting.FontSize);
            lannevik.Framework.Persistence.FormPosRestore(this);
            Text = Credits.Title;
        }

        // form events
        private void Main_Shown(object sender, EventArgs e)
        {
            folderSelection_SourcePath.Value = Vars.application_options.SourcePath;
            folderSelection_TargetPath.Value = Vars.application_options.TargetPath;

            // Each check that returns true ends the program: after the update check the form is
            // closed, and after the integrity and options checks Application.Exit is called.
            if (lannevik.Dialog.UpdateCheck.PeriodicalCheck(this, Vars.application_options))
            {
                Close();
                return;
            }


            if (lannevik.Universal.App.VerifyIntegrity())
            { Application.Exit(); return; }

            if (lannevik.Universal.App.VerifyOptions(this, Vars.application_options))
            { Application.Exit(); return; }

            // application should be ready and running now
        }

        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Both path fields are written back and stored on every close, including the Close
            // after the update check.
            Vars.application_options.SourcePath = folderSelection_SourcePath.Value;
            Vars.application_options.TargetPath = folderSelection_TargetPath.Value;
            lannevik.Framework.Persistence.Store(Vars.application_options, Firm.Scramble);
        }

        private void button_Start_Click(object sender, EventArgs e)
        {
            Enabler(false);
            logList.Add(new UserLogData(LogMsg: "Suche Gerät..."));

            Vars.state = CommonStatus.Running;
            // Leading backslashes are trimmed so that the first segment of the source text is the
            // device name, which is compared with each device's Name. The rest becomes SubPath,
            // which gets its leading backslash back below.
            var device_and_path = folderSelection_SourcePath.Text.TrimStart('\\').SplitTuple("\\", true);
            string VirtualPath = device_and_path.Item1;
            string SubPath = device_and_path.Item2;

            SubPath = "\\" + SubPath;

            bool DeviceFound = false;
            // Each listed device is checked, and only one whose Name equals VirtualPath starts a
            // copy. If preparing it throws, DeviceFound is already true, so the error is logged
            // once, by the catch.
            foreach (var device in PortableDevices.List())
            {
                try
                {
                    if(VirtualPath != device.Name) continue;
                    DeviceFound = true;

                    // Files go into a subfolder named after the device. The concatenation assumes
                    // the target value ends in a backslash, e.g. D:\Pics\ plus Camera gives
                    // D:\Pics\Camera\.
                    string Target = folderSelection_TargetPath.Value;
                    if (device.Name.IsNotEmpty())
                        Target = Target + device.Name + "\\";

                    Vars.copy_run = Runner.Action<PortableDevice, string, string>(RootStart, device, SubPath, Target);
                }
                catch (Exception) // die ausgewählte Source ist nicht mehr verfügbar
                {
                    logList.Add(new UserLogData(LogMsg: "Fehler: Gerät nicht gefunden!", type: MsgLogLevel.Error));
                    Enabler(true);
                    Vars.state = CommonStatus.Error;
                }
            }

            if (!DeviceFound)
            {
                logList.Add(new UserLogData(LogMsg: "Fehler: Gerät nicht gefunden!", type: MsgLogLevel.Error));
                Enabler(true);
                Vars.state = CommonStatus.Error;
            }
        }

        private void button_Stop_Click(object sender, EventArgs e)
        {
            // Stop only sets the state to Error. The copy notices it at its next directory item or
            // chunk, and RootStart then re-enables Start.
            button_Stop.Enabled = false;
            Vars.state = CommonStatus.Error;
            logList.Add(new UserLogData(LogMsg: "Abbruch durch Benutzer...", type: MsgLogLevel.Error));
        }

        /// <summary>
        /// Enabler is called through Invoker by its name as a string, so renaming that method
        /// breaks this call.
        /// </summary>
        void RootStart(PortableDevice Device, string Source, string Target)
        {
            CycleFiles(Device, Source, Target);
            progressBeam.SetValue(100, 100);
            logList.Add(new UserLogData(LogMsg: "Beendet."));
            lannevik.Threads.Invoker.ActionInvoke<bool>(this, "Enabler", true);
        }

        /// <summary>
        /// Each subfolder is recursed into with its name and a backslash appended to both paths, so
        /// the target tree mirrors the device tree. The state check before each item stops the walk
        /// at every level.
        /// </summary>
        private void CycleFiles(PortableDevice Device, string Source, string Target)
        {
            logList.Add(new UserLogData(LogMsg: "Lese Verzeichnis: " + Source));
            lannevik.IO.Directory.CreateFullPath(Target);

            var Items = Device.ListDirectoryItems(Source, null, DirectoryItemTypes.File | DirectoryItemTypes.Folder);
            logList.Add(new UserLogData(LogMsg: "Prüfe auf neue Dateien..." + Source));

            foreach (var Item in Items)
            {
                if(Vars.state == CommonStatus.Error) return;
                var tag = Item.Name.ToString();
                if (Item.ItemType == DirectoryItemTypes.Folder)
                    CycleFiles(Device, Source + tag + "\\", Target + tag + "\\");
                else
                    CopyFile(Device, Item, Source + tag, Target + tag);
            }
        }

        void CopyFile(PortableDevice Device, DirectoryItem DirectoryItem, string Source, string Target)
        {
            // An existing target path is skipped without comparing size or content, so a rerun
            // copies only files that are not yet there.
            if(lannevik.IO.File.FileExists(Target)) return;

            progressBeam.SetValue(0, 100);
            var log_line = logList.Add(new UserLogData(LogMsg: "Kopiere Datei: " + Source));

            // Copies in chunks of 1 MiB (1,048,576 bytes), so a 2.5 MiB file takes three reads,
            // and the log and bar are updated after each.
            byte[] buf = new byte[1024 * 1024];

            DeviceStream SourceStream = Device.GetStream(Source);
            long TotalBytes = DirectoryItem.Size;
            Stream TargetStream = new lannevik.IO.lannevikFileStream(Target, lannevik.IO.lannevikFileMode.OpenCreate, false);
            long BytesCount = 0;
            int BytesRead;
            var CopyError = false;
            try
            {
                // The state is checked after a chunk is read and before it is written, so a stop
                // leaves a partial file, which is marked for deletion.
                while ((BytesRead = SourceStream.Read(buf, buf.Length)) > 0)
                {
                    if(Vars.state == CommonStatus.Error)
                    {
                        CopyError = true;
                        break;
                    }

                    TargetStream.Write(buf, 0, BytesRead);
                    BytesCount += BytesRead;

                    logList.Update(log_line, new UserLogData(LogMsg: "Kopiere Datei: " + Source + " : " + BytesCount.ToString("###,###,##0") + "/" + TotalBytes.ToString("###,###,##0")));
                    progressBeam.SetValue(BytesCount, TotalBytes);
                }

                logList.Update(log_line, new UserLogData(LogMsg: "Kopiere Datei: " + Source + " : " + BytesCount.ToString("###,###,##0") + "/" + TotalBytes.ToString("###,###,##0")));
            }
            catch
            {
                // Read and write failures also mark the file for deletion, and the exception
                // propagates once finally has run.
                CopyError = true;
                throw;
            }
            finally
            {
                // The target is closed before any partial file is deleted. The source is closed
                // and the device disconnected after each file this method opens, whether or not it
                // was copied fully.
                TargetStream.Close();

                if(CopyError)
                {
                    lannevik.IO.File.Delete(Target);
                    logList.Update(log_line, new UserLogData(LogMsg: "Unvollständige Datei gelöscht: " + Source, type: MsgLogLevel.Warning));
                }

                SourceStream.Close();
                Device.Disconnect();
                progressBeam.SetValue(100, 100);
            }
        }

        // help methods
        void Enabler(bool Enable)
        {
            button_Start.Enabled = Enable;
            button_Stop.Enabled = !Enable;
        }

        // events from GUI-elements

        private void folderSelection_SourcePath_ValueChanged(object sender, EventArgs e)
        {
            Vars.application_options.SourcePath = folderSelection_SourcePath.Value;
            lannevik.Framework.Persistence.Store(Vars.application_options, Firm.Scramble);
        }

        private void MenuFileExit_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
