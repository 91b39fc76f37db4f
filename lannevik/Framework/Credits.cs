using System;
using System.Diagnostics;
using System.Drawing;

namespace lannevik.Framework
{
    /// <summary>
    /// What the dialogs show of the running program: its icon (the program sets it), title,
    /// copyright line and about text, and its pages on the vendor's web site.
    /// </summary>
    public class Credits : CreditsBase
    {
        public static Icon Icon { get; set; }

        /// <summary>
        /// What the program is working on, shown with the about text and sent with uploads.
        /// </summary>
        public static string UsageInfo { get; set; } = "";

        public static string Title => Name + " " + Version;

        public static string Copyright => Title + " - © lannevik";

        public static string About =>
            @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs20 {\b " + Name + @"}\par Version " + Version + @"\par " + Date + @"\par\par " + UsageInfo + "}";

        public static string WebSite => "https://www.vendor.example/" + WebSiteId + "/";

        public static void Web()
        {
            Open(WebSite);
        }

        public static void Buy()
        {
            Open(WebSite + "buy.html");
        }

        static void Open(string Url)
        {
            try
            {
                Process.Start(Url);
            }
            catch (Exception)
            {
                // No browser on this machine.
            }
        }
    }
}
