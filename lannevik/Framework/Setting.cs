/*
 * Static store of application-wide settings: the main form, design-time and runtime flags, a
 * bounded font size, the server address and bookkeeping for the recently used file. Init has to
 * run with the main form before MainForm is read or Credits.Icon is expected to be set. The two
 * recent-used properties share state. Setting the current item also persists it as the recent one,
 * and reading the recent item falls back through the stored option, then the current item, then
 * the common recent list, and finally the documents path.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using lannevik.Database;
using lannevik.Dialog;
using lannevik.IO;
using lannevik.Sys;
using lannevik.Threads;
using lannevik.Types;
using lannevik.Universal;
using static lannevik.Basic.Numeric;
using static lannevik.Universal.CommonStatus;
using Application = System.Windows.Forms.Application;

namespace lannevik.Framework
{
    public static class Setting
    {
        public static void Init(xForm Main)
        {
            MainForm = Main;
            Credits.Icon = Main.Icon;
        }

        // ##################################################

        public static bool Designtime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        /// <summary>
        /// Designtime and Runtime are both evaluated once from LicenseManager.UsageMode at type
        /// initialization, and Runtime is always the opposite of Designtime.
        /// </summary>
        public static bool Runtime = LicenseManager.UsageMode != LicenseUsageMode.Designtime;

        public static Locking    Locking = new Locking(CreditsBase.Name);

        public static float      FontSize
        {
            get => font_size;
            // Every assigned value goes through MinMax with the bounds 8 and 16 before it is
            // stored.
            set => font_size = Basic.Numeric.MinMax( value, 8, 16 );
        }
        public static xForm      MainForm;
        public static Mongo2x    MongoDB = null;
        /// <summary>
        /// Returns true unconditionally, so Is64BitMode is true whatever the platform.
        /// </summary>
        public static bool       ForceOSBitMode() => true;
        /// <summary>
        /// Set by a program that runs as a Windows service (SettingBase keeps the value).
        /// </summary>
        public static bool       IsService { get => SettingBase.IsService; set => SettingBase.IsService = value; }
        public static string     ServernameOrIP = "127.0.0.1";
        public static bool       HardExit = false;
        public static readonly   bool Is64BitMode = ForceOSBitMode();
        public static string     CUID => (string)SettingBase.cached_uid;
        /// <summary>
        /// ST_NODATA only when the cached uid equals the literal shown and the given directory
        /// exists. Otherwise it is the default CommonStatus value.
        /// </summary>
        public static CommonStatus Baker3 => SettingBase.cached_uid == "7CDC40E8" && Directory.PathExists("O:\\Daten\\Users\\lannevik")
                                             ? ST_NODATA
                                             : default(CommonStatus);



        // ##################################################

        public static Result       Environment()
        {
            // Queries WMI Win32_ComputerSystem and returns true when a manufacturer contains
            // "vmware" or a model contains "virtualbox", compared in lower case. It also returns
            // true when the query or reading a property throws, for example on a null property.
            // False comes only when every entry reads cleanly and none matches.
            try
            {
                //  using virtualbox or vmware (only)...
                var searcher = new System.Management.ManagementObjectSearcher("Select * from Win32_ComputerSystem");
                foreach (var item in searcher.Get())
                {
                    try
                    {
                        string manufacturer = item["Manufacturer"].ToString().ToLowerInvariant();
                        string model = item["Model"].ToString().ToLowerInvariant();
                        if ((manufacturer.Contains("vmware") || model.Contains("virtualbox")))
                            return new Result(true);
                    }
                    catch (Exception)
                    {
                        return new Result(true);
                    }
                }
                return new Result(false);
            }
            catch (Exception)
            {
                return new Result(true);
            }
        }

        private static float     font_size = 8.25f;
        private static Persistence.RecentUsedItem current_used;

        public static Persistence.RecentUsedItem LocalCurrentUsed
        {
            // Returns null both when nothing has been set and when the item's PathFilename is
            // empty.
            get => !(current_used == null || current_used.PathFilename.IsEmpty()) ? current_used : null;
            set
            {
                current_used = value;
                // Also passes the value on for saving. A null value or one with an empty path is
                // not saved there, but current_used still takes it.
                LocalRecentUsed = current_used;
            }
        }
        public static Persistence.RecentUsedItem LocalRecentUsed
        {
            get
            {
                // Looks up the item stored under the option key "RecentUsedPath" first.
                var RUI = Persistence.ApplicationOptions.Load<Persistence.RecentUsedItem>("RecentUsedPath");

                if (RUI == null)
                    RUI = LocalCurrentUsed;

                if (RUI == null)
                    RUI = Persistence.RecentUsed.GetCommonRecentUsed();

                // Last fallback is the application documents path with an Unknown format, so this
                // getter never returns null.
                if (RUI == null || RUI.PathFilename.IsEmpty())
                    RUI = new Persistence.RecentUsedItem(SpecialPathes.DocumentsLannevikAppNamePath, FileFormats.Unknown);

                return RUI;
            }
            set
            {
                if (value == null || value.PathFilename.IsEmpty())
                    return;

                Persistence.ApplicationOptions.Save<Persistence.RecentUsedItem>("RecentUsedPath", value);
            }
        }

    }
}
