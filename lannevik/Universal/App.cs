/*
 * Startup checks shared by the programs. VerifyIntegrity computes MD5 checksums of the executable,
 * of the lannevik DLLs and of the HTML files, and compares each with the value Language.Translate
 * holds under a key derived from the file name. VerifyOptions classifies the stored licence code,
 * validates it locally and queries the licence again once the recheck point after the last proof
 * has passed. When the check is forced or does not pass, it shows the licence dialog if a parent
 * form exists. GetOptionStatus and GetInterimsStatus fill in the code's Handle from the reply and
 * compare it. VerifyOptions loads PersistenceData once and saves it in its finally block only when
 * doStore was set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using lannevik.Basic;
using lannevik.Crypt;
using lannevik.Dialog;
using lannevik.Framework;
using static lannevik.Framework.Persistence;
using lannevik.Generics;
using lannevik.IO;
using lannevik.Sys;
using lannevik.Transform;
using lannevik.Types;
using Application = System.Windows.Forms.Application;
using ApplicationOptions = lannevik.Framework.Persistence.ApplicationOptions;
using PersistenceData = lannevik.Framework.Persistence.PersistenceData;
using Log = lannevik.Sys.Log;

namespace lannevik.Universal
{
    public class App
    {
        /// <summary>
        /// Flags: Shareware combines Registerd and Test (value 3), and All (value 7) adds Freeware.
        /// </summary>
        [Flags]
        public enum DisplayButtons { None = 0, Freeware = 4, Test = 2, Registerd = 1, All = 7, Shareware = Registerd | Test }

        public static bool VerifyIntegrity()
        {
            // A mismatch between the two executable paths is only logged, and the check goes on.
            if (SpecialPathes.ExePathFilenameCMD != SpecialPathes.ExePathFilenameAI)
            {
                Logger.Write(Log.MsgLogLevel.Warn, "Load", "Filename mismatch in: " + SpecialPathes.ExeFilenameCurrentProcess);
            }

            var di = new DirectoryItem(SpecialPathes.ExePathFilenameAI, DirectoryItemTypes.File);
            var v = Crypt.Checksum.MD5FromFile( di.PathFilename );
            // The file name, passed through SubstituteAllChar('-', '.'), is the key whose value in
            // Language.Translate must equal the computed checksum.
            var sv = di.Name.Clone().SubstituteAllChar('-', '.');
            if( v != Language.Translate[sv] )
            {
                Logger.Write(Log.MsgLogLevel.Error, "Load", "Checksum error in: " + di.PathFilename + " [" + v + "] " + sv + "→ [" + Language.Translate[sv] + "]");
                return true;
            }

            // Every DLL matching *lannevik*.dll is checked, and the first mismatch ends the check
            // with true.
            foreach (var S in Directory.ListDirectoryItems( SpecialPathes.ExePath, "*lannevik*.dll", DirectoryItemTypes.File ).Item2)
            {
                v = Crypt.Checksum.MD5FromFile(S.PathFilename);
                sv = S.Name.Clone().SubstituteAllChar('-','.');
                if (v != Language.Translate[sv])
                {
                    Logger.Write(Log.MsgLogLevel.Error, "Load", "Checksum error in: " + S.PathFilename + " [" + v + "] / " + S.Name + sv + " [" + Language.Translate[sv] + "]");
                    return true;
                }
            }

            foreach (var S in Directory.ListDirectoryItems(SpecialPathes.ExePath, "*.html", DirectoryItemTypes.File).Item2)
            {
                v = Crypt.Checksum.MD5FromFile(S.PathFilename);
                sv = S.Name.Clone().SubstituteAllChar('-', '.');
                if (v != Language.Translate[sv])
                {
                    Logger.Write(Log.MsgLogLevel.Error, "Load", "Checksum error in: " + S.PathFilename + " [" + v + "] / " + S.Name + sv + " [" + Language.Translate[sv] + "]");
                    // Only an HTML mismatch also calls Application.Exit before returning true.
                    Application.Exit();
                    return true;
                }
            }
            return false;
        }
        // ################################################## OS related actions

        internal static bool GetInterimsStatus(out List<string> LicInfo)
        {
            // Works on its own freshly loaded PersistenceData and saves it again, separately from
            // any instance the caller holds.
            Logger.Write(Log.MsgLogLevel.Info, "License", "Get interims status...");

            bool result;
            var pd = PersistenceData.Load();
            var code = pd.Code.Code;
            // The result starts as true only when the stored code has at least seven dash
            // separators in the pattern.
            result = TransformString.ToText(pd.Code.Code).MatchesPattern(".*-.*-.*-.*-.*-.*-.*-.*", false );
            // The code is replaced temporarily by a fixed literal for the licence request.
            // GetLicense runs even when the pattern did not match, so LicInfo is always filled.
            pd.Code.Code = "traversingos";
            LicInfo = LicenseCode.GetLicense(CreditsBase.Weli, pd.Code.Code, null);
            if( result )
            {
                try
                {
                    // The first reply element is parsed as an Int64 into Handle. A parse error or
                    // an empty list is caught and gives false.
                    pd.Code.Handle = TransformString.StringToInt64( LicInfo[0] );
                    result = LicenseCode.Compare(pd.Code, CreditsBase.Weli );
                }
                catch (Exception )
                {
                    Logger.Write(Log.MsgLogLevel.Error, "License", "Get interims status failed!");
                    result = false;
                }
            }
            // The original code is restored before saving, so the temporary literal is never
            // stored.
            pd.Code.Code = code;
            pd.Save();
            return result;
        }

        // ################################################## OS independent application functions

        private static AppOptionsState GetOptionStatus(out List<string> lic_info, string ExeName, PersistenceData pd)
        {
            // The reply's first element becomes the Handle. If the compare fails, the interim
            // check is tried, and its reply replaces lic_info. Any exception yields Unknown, which
            // VerifyOptions treats as a connection error.
            lic_info = LicenseCode.GetLicense(CreditsBase.Weli, pd.Code.Code, ExeName);
            try
            {
                pd.Code.Handle = TransformString.StringToInt64( lic_info[0] );
                var result = LicenseCode.Compare(pd.Code, CreditsBase.Weli );
                if (!result)
                {
                    result = App.GetInterimsStatus(out lic_info);
                }

                if (result)
                    return AppOptionsState.True;
                else
                    return AppOptionsState.False;
            }
            catch (Exception )
            { }
            return AppOptionsState.Unknown;
        }
        /// <summary>
        /// The check as the programs call it at their start: trial and register tabs, the dialog
        /// only when the stored licence is not valid. True: the program has to end. Options is the
        /// program's options object, which the caller stores itself.
        /// </summary>
        public static bool VerifyOptions(Form ParentForm, object Options)
        {
            // Options is not used. This overload always offers the Shareware buttons and does not
            // force the dialog.
            return VerifyOptions(ParentForm, DisplayButtons.Shareware, false);
        }

        public static bool VerifyOptions(Form ParentForm, DisplayButtons ShowButtons, bool ForceDialog, string OptionalName = null )
        {
            bool doProof = false,
                doStore = false;
            string ExecuteableName;
            AppOptionsState interim_state;

            TimeStamp next_login;
            List<string> lic_info = null;
            var pd = PersistenceData.Load();
            try
            {
                // Freeware, Testing or Registered is derived from the code alone. Undefined is never
                // set here, so the freeware branch below never runs.
                if (pd.Code.Code == "FreewareLicense")
                {
                    pd.Code.State = LicenseCode.LicencesCodeState.Freeware;
                }
                else if (pd.Code.Code == "")
                {
                    pd.Code.State = LicenseCode.LicencesCodeState.Testing;
                }
                else
                {
                    pd.Code.State = LicenseCode.LicencesCodeState.Registered;
                }
                Logger.Write(Log.MsgLogLevel.Info, "License", "Detected type: " + pd.Code.State.ToString());

                if (pd.Code.State == LicenseCode.LicencesCodeState.Undefined && ShowButtons.HasFlag(DisplayButtons.Freeware))
                {
                    Logger.Write(Log.MsgLogLevel.Info, nameof(VerifyOptions), "None code found: prepare freeware licence");
                    pd.Code.Code = "FreewareLicense";
                    doStore = true;
                    pd.Code.State = LicenseCode.LicencesCodeState.Freeware;
                }

                // With a parent form, no executable name goes into the query and MainPartApp takes
                // the master key. Without one, OptionalName is used.
                if (ParentForm != null)
                {
                    ExecuteableName = null;
                    pd.Code.MainPartApp = CreditsBase.MasterKey;
                }
                else
                {
                    ExecuteableName = OptionalName;
                }

                // The stored code is validated locally first, and only a locally valid code
                // reaches the online recheck.
                doProof = LicenseCode.Compare(pd.Code, CreditsBase.Weli);
                if (doProof)
                {
                    // if code just validated => state = OK
                    Logger.Write(Log.MsgLogLevel.Info, "LIC", $"License Status: {doProof} / WELI: {CreditsBase.Weli}");
                    // The recheck point is LastTimeProofed shifted by Add(0, 0, 1, 0, 0, 0) on a
                    // clone. A missing LastTimeProofed starts from a new TimeStamp. The licence is
                    // queried again only once now passes that point.
                    next_login = pd.LastTimeProofed;
                    if (next_login == null)
                        next_login = new TimeStamp();
                    next_login = next_login.Clone();
                    next_login.Add(0, 0, 1, 0, 0, 0);
                    if (TimeStamp.Now > next_login)
                    {
                        Logger.Write(Log.MsgLogLevel.Info, "LIC", "License update required...");
                        interim_state = GetOptionStatus(out lic_info, ExecuteableName, pd);
                        switch (interim_state)
                        {
                            case AppOptionsState.True:
                                Logger.Write(Log.MsgLogLevel.Info, "LIC", "License update in progress...");
                                try
                                {
                                    // A fourth reply element equal to "NoLimit" counts as valid
                                    // and renews LastTimeProofed. A missing element throws and is
                                    // caught as not valid.
                                    doProof = lic_info[3] == "NoLimit";
                                    if (doProof)
                                    {
                                        doStore = true;
                                        pd.LastTimeProofed = TimeStamp.Now;
                                    }
                                }
                                catch (Exception )
                                {
                                    doProof = false;
                                }
                                if( !doProof )
                                {
                                    Logger.Write(Log.MsgLogLevel.Warn, "LIC", "License failed - trying interims OS");
                                    try
                                    {
                                        // Otherwise the fourth element is read as a time stamp,
                                        // with its dashes removed and six zeros appended, and the
                                        // licence holds while now is still before it.
                                        next_login = new TimeStamp(lic_info[3].Replace("-", "") + "000000");
                                        doProof = TimeStamp.Now < next_login;
                                        if (doProof)
                                        {
                                            doStore = true;
                                            pd.LastTimeProofed = TimeStamp.Now;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        doProof = false;
                                        Logger.Write(Log.MsgLogLevel.Error, "LIC", "Interims OS critical error!");
                                    }

                                    if (!doProof)
                                    {
                                        Logger.Write(Log.MsgLogLevel.Error, "LIC", "Expired after interims OS");
                                    }
                                }
                                break;
                            default:
                                // An empty reply or an Unknown state grants a grace period: the
                                // recheck point is moved on by Add(0, 0, 3, 0, 0, 0). A definite
                                // False with reply data fails at once.
                                if (lic_info.Count == 0 || interim_state == AppOptionsState.Unknown)
                                {
                                    Logger.Write(Log.MsgLogLevel.Warn, "LIC", "Connection error");
                                    try
                                    {
                                        next_login.Add(0, 0, 3, 0, 0, 0);
                                        doProof = TimeStamp.Now < next_login;
                                    }
                                    catch (Exception ex)
                                    {
                                        doProof = false;
                                    }
                                    if (!doProof)
                                    {
                                        Logger.Write(Log.MsgLogLevel.Error, "LIC", "Expired after connection error");
                                    }
                                }
                                else
                                    doProof = false;
                                break;
                        }
                    }
                    if (doProof)
                    {
                        // With a parent form a valid licence is always stored.
                        if (ParentForm != null)
                            doStore = doStore || true;
                        // With a valid licence and no forced dialog this returns false. The
                        // finally block still saves when doStore is set.
                        if (!ForceDialog)
                            return false;
                    }
                }

                // The dialog decides both flags when a form exists. Without a form nothing is
                // stored and doProof is returned as it stands.
                if (ParentForm != null)
                    (doProof, doStore) = ShowLicDialog(ParentForm, ref pd, ShowButtons);
                else
                    doStore = false;

            }
            catch (Exception )
            {
                // Any exception ends the application, and doProof is then returned with whatever
                // value it had.
                Application.Exit();
            }
            finally
            {
                if (doStore)
                {
                    pd.Save();
                    Logger.Write(Log.MsgLogLevel.Info, "License", "Stored type: " + pd.Code.State.ToString());
                }
            }
            return doProof;
        }
        private static (bool ret, bool doStore) ShowLicDialog(Form ParentForm, ref PersistenceData pd, DisplayButtons ShowButtons)
        {
            // Takes a copy of the public values so that edits made in a cancelled dialog can be
            // undone.
            var tpd = Fields.CopyPublicValues<PersistenceData>(pd);
            if (DialogResult.OK == LicenseDialog2.Display(ParentForm, pd.Code, ShowButtons))
            {
                // After OK, a code that fails validation ends the application and returns (true,
                // true).
                if (!LicenseCode.Compare(pd.Code, CreditsBase.Weli))
                {
                    Application.Exit();
                    return (true, true);
                }
                if (pd.Code.Code == "FreewareLicense")
                {
                    pd.Code.State = LicenseCode.LicencesCodeState.Freeware;
                }
                else if (pd.Code.Code == "")
                {
                    pd.Code.State = LicenseCode.LicencesCodeState.Testing;
                }
                else
                {
                    pd.Code.State = LicenseCode.LicencesCodeState.Registered;
                }
                // A valid code confirmed in the dialog is classified again, stamped with the
                // current time and marked for storing.
                pd.LastTimeProofed = TimeStamp.Now;
                return (false, true);
            }
            // After cancel the snapshot is copied back into pd. A restored code that is still
            // invalid ends the application as well.
            Fields.CopyPublicValues( tpd, pd );
            if (!LicenseCode.Compare(pd.Code, CreditsBase.Weli))
            {
                Application.Exit();
                return (true, true);
            }
            return (false, false);
        }
        public static void ShowFirstRun(Control ParentForm)
        {
            var FR = ApplicationOptions.Load<FirstRunRecord>();
            // Shows the dialog when ShowAlways is set or the stored FirstRunVersion differs from
            // the current version. FirstRunVersion is not updated here.
            if (FR.ShowAlways || FR.FirstRunVersion != CreditsBase.Version)
            {
                if (FR.FirstRunVersion != CreditsBase.Version)
                {
                    Logger.Write(Log.MsgLogLevel.Info, nameof(ShowFirstRun), "FirstRunVersion is: " + FR.FirstRunVersion + ", but Credits version is " + CreditsBase.Version);
                }
                FirstRunDialog.DisplayDialog(ParentForm);
            }
        }

    }
}
