/*
 * Supplies static program identity values: the assembly GUID, product name and version strings, a
 * build date read from the executable's PE header, and a lowercased site id. SettingBase holds
 * process-wide flags that are fixed when the type is initialized and tell design-time hosting
 * apart from normal runtime.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using lannevik.Types;

namespace lannevik.Framework
{
	using Text = lannevik.Types.Text;
    public class CreditsBase
    {
        public static string GUID
        {
            // Takes the first GuidAttribute on the executing assembly, so an assembly without one
            // makes the [0] index throw.
            get { return ((GuidAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), true)[0]).Value; }
        }

        public static string AssemblyName
        {
            get { return AppDomain.CurrentDomain.FriendlyName.SplitOnceLeft(".", false, false); }
        }

        public static string Name
        { get { return System.Windows.Forms.Application.ProductName; } }
        public static bool ShowVersion { get; set; } = false;
        public static string Version
        { get { return System.Windows.Forms.Application.ProductVersion; } }
        public static string MainVersion { get { int pos = Version.IndexOf('.'); return Version.Substring(0, pos); } }
        public static string MainReleaseVersion { get { int pos = Version.IndexOf('.'); pos = Version.IndexOf('.', pos + 1); return Version.Substring(0, pos); } }
        public static string Date { get { return GetDate().ToString(); } }
        /// <summary>
        /// Reads the first 2048 bytes of the calling assembly's file, decodes the PE link timestamp
        /// (UTC seconds since the Unix epoch) and turns it into a local calendar day.
        /// </summary>
        public static Types.Date GetDate()
        {
            byte[] fileBuffer = new byte[2048];
            string filePath = Assembly.GetCallingAssembly().Location;
            System.IO.Stream file = null;
            int lfanew;
            long timestamp;
            try
            {
                file = new System.IO.FileStream(filePath, System.IO.FileMode.Open,
                                   System.IO.FileAccess.Read);
                file.Read(fileBuffer, 0, 2048);
            }
            finally
            {
                if (file != null)
                    file.Close();
            }

            // Offset 60 of the DOS header holds e_lfanew, the offset of the PE signature; the
            // timestamp follows the 4-byte signature, Machine and NumberOfSections, and must lie
            // within the 2048 bytes read.
            lfanew = BitConverter.ToInt32(fileBuffer, 60);
            //Size of header := 24 bytes. Timestamp := PE header offset 8
            timestamp = BitConverter.ToInt32(fileBuffer, lfanew + 8);
            // Shifts the UTC seconds by the local offset before truncating to whole days. For
            // example, 200000 s plus a 7200 s offset gives 207200 / 86400 = 2 days, which is
            // passed to Add.
            timestamp += (long)DateTimeOffset.Now.Offset.TotalSeconds;
            timestamp /= 60 * 60 * 24;
            Types.Date D = new Types.Date(1970, 1, 1);
            D.Add(0, 0, (int)timestamp);
            return D;
        }
        public static bool ShowUID { get; set; } = false;
        public static string WebSiteId { get { return Name.ToLower(); } }
               
        public static string MasterKey = "MASTER_KEY_PLACEHOLDER";
        public static string Scramble = "SCRAMBLE_PLACEHOLDER";
        public static int Weli = 1;
    }

    public static class SettingBase
    {
        public static string AssemblyName
        {
            get { return AppDomain.CurrentDomain.FriendlyName.SplitOnceLeft(".", false, false); }
        }

        /// <summary>
        /// Evaluated once at type initialization, so it reflects the LicenseManager mode at that
        /// moment; Runtime is its fixed negation.
        /// </summary>
        public static bool Designtime = System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;
        public static bool Runtime = !Designtime;
        public static bool IsService = false;

        public static Text cached_uid = "";
    }
}
