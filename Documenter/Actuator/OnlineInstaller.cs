/*
 * Downloads a named installer into the temporary path and runs it, reporting a failed download in
 * a dialog.
 */
using System.Windows.Forms;
using lannevik.Dialog;
using lannevik.IO;
using lannevik.IO.Http;
using lannevik.Universal;

namespace Documenter.Actuator
{
    /// <summary>
    /// Lädt ein Installationsprogramm (htmlhelp.exe, xetex_install.exe) vom Update-Server in den
    /// Temp-Pfad und startet es.
    /// </summary>
    public class OnlineInstaller
    {
        /// <summary>
        /// Returns true only when both the download and File.Execute succeed. A failed start
        /// returns false without any message.
        /// </summary>
        public bool DownloadInstaller(Form Owner, string Filename)
        {
            // Filename is appended to SpecialPathes.TmpPath, and below to the server folder, with
            // no separator added.
            var target = SpecialPathes.TmpPath + Filename;

            Feedback.WaitCursor(true, Owner);
            var ok = FileAccess.DownloadFile("http://www.updates.example/bin/" + Filename, target, null);
            Feedback.WaitCursor(false, Owner);

            if (ok)
            {
                ok = File.Execute(target, "");
            }
            else
            {
                InfoDialog.ShowDialog(Owner, null, "MsgError", "MsgErrDownloadFaild", "\r\n\r\n" + Filename);
            }
            return ok;
        }
    }
}
