/*
 * Computes a set of well-known folder and file paths for the running application, once, in the
 * static constructor. Most of these paths end in a backslash, so callers can append a filename
 * directly. Several folders are created on disk during that initialization, so the first touch of
 * any member can create folders under local app data, documents and common app data. Later fields
 * are built from earlier ones, so the assignment order in the constructor matters. AutoPath,
 * TmpPathFilename and CurrentWorkingPath compute their values on each use instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using lannevik.Framework;
using lannevik.Sys.Log;
using lannevik.Types;
using lannevik.Basic;
using lannevik.Crypt;
using lannevik.Sys;
using System.ComponentModel;

namespace lannevik.IO
{
    using Text = lannevik.Types.Text;

    public static class SpecialPathes
    {
        public static readonly string ExePath;
        public static readonly string ExeNameAI;
        public static readonly string ExeFilenameAI;
        public static readonly string ExeFilenameCurrentProcess;

        public static readonly string ExeNameCMD;
        public static readonly string ExePathFilenameCMD;

        public static readonly string ExePathNameAI;
        public static readonly string ExePathFilenameAI;
        public static readonly string UserProfileAppDataPath;
        public static readonly string UserProfileAppDataAppNamePath;
        public static readonly string UserProfileAppDataAppNamePix;
        public static readonly string UserProfileAppDataAppNameCfg;
        public static readonly string UserProfileAppDataAppNameConfig;
        public static readonly string PicturePath;
        public static readonly string VideoPath;
        public static readonly string MusikPath;
        public static readonly string DownloadPath;

        /// <summary>
        ///  cannot be redirected via OneDrive
        /// </summary>
        public static readonly string UserDesktopPath; // = Desktop; //
        /// <summary>
        ///  cannot be redirected via OneDrive, readonly for user/admin
        /// </summary>
        public static readonly string CommonDesktopPath; // = Public\Desktop; 

        /// <summary>
        /// provides easy accesss at different Windows Systems with same Files
        /// </summary>
        public static readonly string UserPath;
        /// <summary>
        /// can be redirected via OneDrive, can be used for all user data
        /// </summary>
        public static readonly string DocumentsPath;
        /// <summary>
        /// can be redirected via OneDrive, can be used for all user data under lannevik
        /// </summary>
        public static readonly string DocumentsLannevikPath;
        public static readonly string DocumentsLannevikAppNamePath;
        /// <summary>
        /// C:\ProgramData\lannevik\
        /// </summary>
        public static readonly string CommonDataLannevikPath;
        /// <summary>
        /// C:\ProgramData\lannevik\ + AssemblyName\
        /// </summary>
        public static readonly string CommonAppDataLannevikAppNamePath;
        public static readonly string TmpExeNamedPath;
        public static readonly string TmpPath;
        public static readonly string WindowsRootPath;
        public static readonly string FontsPath;
        public static readonly string ProgrammsPath;

        /// <summary>
        /// Appends DirName and a backslash to the per-product local app data folder and creates
        /// that folder on every call. For example, "Logs" gives
        /// "&lt;LocalAppData&gt;\lannevik\&lt;ProductName&gt;\Logs\".
        /// </summary>
        public static string UserProfileAppDataDirNamePath(string DirName)
        {
            var result = UserProfileAppDataAppNamePath + DirName + "\\";
            Directory.CreateFullPath(result);
            return result;
        }

        static SpecialPathes()
        {
            ExePath = new Text(Application.StartupPath, "\\");
            // Returns an empty name when running inside a designer, or when reading the entry
            // assembly throws, since GetEntryAssembly can return null. In that case ExeFilenameAI
            // becomes just ".exe" and ExePathNameAI is only the exe folder.
            ExeNameAI = new Func<string>(() =>
                {
                    try
                    {
                        if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                            return "";
                        else
                            return new Text(Assembly.GetEntryAssembly().GetName().Name);
                    }
                    catch (Exception)
                    {
                    }
                    return "";
                }).Invoke();
            ExeFilenameAI = new Text(ExeNameAI, ".exe");
            ExeFilenameCurrentProcess = new Text(Process.GetCurrentProcess().MainModule.FileName);

            // Taken from the first command-line argument, so it reflects how the process was
            // started, independently of the entry assembly name.
            ExePathFilenameCMD = new Text(Environment.GetCommandLineArgs()[0]);
            ExeNameCMD = new PathFile(ExePathFilenameCMD, DirectoryItemTypes.File).Name;

            ExePathNameAI = new Text(ExePath, ExeNameAI);
            ExePathFilenameAI = new Text(ExePath, ExeFilenameAI);
            UserProfileAppDataPath = new Func<string>(() =>
             {
                 return new Text(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "\\");
             }).Invoke();
            // Uses the WinForms product name for the folder rather than the assembly name. The
            // folder is created here because the .pix, .SeOS and .config paths and the DEBUG
            // folder below are all built inside it.
            UserProfileAppDataAppNamePath = new Func<string>(() =>
             {
                 string path = new Text(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"\lannevik\", Application.ProductName, "\\");
                 Directory.CreateFullPath(path);
                 return path;
             }).Invoke();

            UserProfileAppDataAppNamePix = new Text(UserProfileAppDataAppNamePath, SettingBase.AssemblyName, ".pix");
            UserProfileAppDataAppNameCfg = new Text(UserProfileAppDataAppNamePath, SettingBase.AssemblyName, ".SeOS");
            UserProfileAppDataAppNameConfig = new Text(UserProfileAppDataAppNamePath, SettingBase.AssemblyName, ".config");

            PicturePath = new Text(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "\\");
            VideoPath = new Text(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos), "\\");
            MusikPath = new Text(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "\\");
            // Built by appending a downloads subfolder to the user profile, not from a special
            // folder value.
            DownloadPath = new Text(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "\\downloads\\");

            UserDesktopPath = new Text(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), @"\"); // = Desktop; //
            CommonDesktopPath = new Text(Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory), @"\");

            UserPath = new Text(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"\");
            DocumentsPath = new Text(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"\");
            // Uses a fixed folder on drive O: only when the user name contains lannevik and that
            // folder exists; otherwise it uses a lannevik subfolder of Documents. Either choice is
            // created, and it must be assigned before DocumentsLannevikAppNamePath reads it.
            DocumentsLannevikPath = new Func<string>(() =>
            {
                string path = null;
                if (Environment.UserName.Contains("lannevik") && Directory.PathExists(@"O:\Daten\Users\lannevik"))
                     path = new Text(@"O:\Daten\Users\lannevik\Documents\lannevik\");
                else
                    path = new Text(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"\lannevik\");
                Directory.CreateFullPath(path);
                return path;
            }).Invoke();
            DocumentsLannevikAppNamePath = new Func<string>(() =>
            {
                string path = new Text(DocumentsLannevikPath, Application.ProductName, "\\");
                Directory.CreateFullPath(path);
                return path;
            }).Invoke();

            CommonDataLannevikPath = new Func<string>(() =>
            {
                string path = new Text(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"\lannevik\");
                Directory.CreateFullPath(path);
                return path;
            }).Invoke();
            // Depends on CommonDataLannevikPath already being assigned above; AutoPath looks in
            // this folder first.
            CommonAppDataLannevikAppNamePath = new Func<string>(() =>
            {
                string path = new Text(CommonDataLannevikPath, Application.ProductName, "\\");
                Directory.CreateFullPath(path);
                return path;
            }).Invoke();

            /// TMP
            TmpExeNamedPath = new Text(System.IO.Path.GetTempPath(), ExeNameAI, @"\");
            // GetTempPath already ends in a separator, so no backslash is added here. Unlike the
            // other folders, neither temp path is created.
            TmpPath = new Text(System.IO.Path.GetTempPath());

            /// Windows
            WindowsRootPath = new Text(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "\\");
            FontsPath = new Text(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "\\");
            ProgrammsPath = new Text(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "\\");

            // This DEBUG folder is the only one created without being kept in a field.
            Directory.CreateFullPath(new Text(UserProfileAppDataAppNamePath, @"DEBUG\"));
        }

        /// <summary>
        /// Prefers the file in the common app data product folder when it exists; otherwise it
        /// returns the file beside the executable without checking it. For "a.cfg", that is
        /// &lt;CommonAppData&gt;\lannevik\&lt;ProductName&gt;\a.cfg or &lt;ExePath&gt;a.cfg. The
        /// finally block logs whichever path was last assigned, including when FileExists throws.
        /// </summary>
        public static string AutoPath(this Text Filename)
        {
            Text path = new Text(CommonAppDataLannevikAppNamePath, Filename);
            try
            {
                if (File.FileExists(path))
                    return path;
                path = (Text)ExePath + Filename;
                return path;
            }
            finally
            {
                Logger.Write(MsgLogLevel.Debug, "AutoPath", (string)((Text)"using:" + path));
            }
        }
        /// <summary>
        /// Tmp File
        /// </summary>
        public static Text TmpPathFilename
        {
            get
            {
                // Each read hashes a fresh UidGenerator value into a file name, so two reads give
                // different paths as long as Next differs. The file itself is not created.
                return new Text(TmpPath, Hashes.GetHashText(UidGenerator.Next), ".tmp");
            }
        }
        public static string CurrentWorkingPath
        {
            get
            {
                // Read on every access, so it follows later changes of the process working
                // directory, unlike the fields fixed at startup.
                return System.IO.Directory.GetCurrentDirectory() + "\\";
            }
        }

    }

}
