/*
 * Looks up, installs and registers TrueType fonts through the machine-wide Fonts registry key and
 * the Win32 font API. Lookups build the registry value name from a family and a style, trying
 * English style words first and German ones second. InstallFont copies a font into the Windows
 * Fonts folder, loads it with AddFontResource, and writes the registry entry that the lookups
 * read. RefreshFontCache is a separate call that tells running windows the fonts changed.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using lannevik.Types;

namespace lannevik.IO
{


    public class IoFontHandler
    {
        private const int WM_FONTCHANGE = 0x001D;
        private const int HWND_BROADCAST = 0xffff;

        [DllImport("gdi32.dll", EntryPoint = "AddFontResourceW", SetLastError = true)]
        public static extern int AddFontResource([In][MarshalAs(UnmanagedType.LPWStr)] string lpFileName);

        [DllImport("user32.dll")]
        public static extern int SendMessage(System.IntPtr hWnd, int wMsg, System.IntPtr wParam, System.IntPtr lParam);


        public static string GetFilename(string FontName)
        {
            // The value name is the font name followed by " (TrueType)"; callers treat a null
            // result as not registered.
            return Sys.Registry.GetValue(Sys.RegistryBranches.Local_Machine, "Software\\Microsoft\\Windows NT\\CurrentVersion\\Fonts", FontName + " (TrueType)");
        }

        public static string GetFilename(string FamilyName, FontStyle FontStyle)
        {
            // Example: family Foo with Bold and Italic is looked up first as "Foo Bold Italic",
            // then as "Foo Fett Kursiv". A Regular style looks up plain "Foo" twice.
            string fontName = FamilyName;
            if ((FontStyle & FontStyle.Bold) != 0)
                fontName += " Bold";
            if ((FontStyle & FontStyle.Italic) != 0)
                fontName += " Italic";
            var x = GetFilename(fontName);
            if (x != null)
                return x;
            fontName = FamilyName;
            if ((FontStyle & FontStyle.Bold) != 0)
                fontName += " Fett";
            if ((FontStyle & FontStyle.Italic) != 0)
                fontName += " Kursiv";
            x = GetFilename(fontName);
            return x;
        }

        /// <summary>
        /// Probes the same two spellings as GetFilename, but returns the name that matched, or null
        /// when neither is registered.
        /// </summary>
        public static string GetFontName(string FamilyName, FontStyle FontStyle)
        {
            string fontName = FamilyName;
            if ((FontStyle & FontStyle.Bold) != 0)
                fontName += " Bold";
            if ((FontStyle & FontStyle.Italic) != 0)
                fontName += " Italic";
            if (GetFilename(fontName) != null)
                return fontName;
            fontName = FamilyName;
            if ((FontStyle & FontStyle.Bold) != 0)
                fontName += " Fett";
            if ((FontStyle & FontStyle.Italic) != 0)
                fontName += " Kursiv";
            if (GetFilename(fontName) != null)
                return fontName;
            return null;
        }

        public static bool InstallFont(string PathFilename)
        {
            PathFile fn = new PathFile(PathFilename, DirectoryItemTypes.File | DirectoryItemTypes.Directory);
            string destname = SpecialPathes.WindowsRootPath + "\\Fonts\\" + fn.FullName;

            File.Delete(destname);
            File.Copy(fn.PathFilename, destname);
            // AddFontResource returns the number of fonts added. Anything other than exactly one
            // counts as failure, and so does a non-zero last Win32 error.
            if (AddFontResource(destname) != 1)
                return false;
            if (Marshal.GetLastWin32Error() != 0)
                return false;
            RegisterFont(destname, fn.FullName);
            return true;
        }

        private static void RegisterFont(string destname, string fileName)
        {
            using (var pfc = new System.Drawing.Text.PrivateFontCollection())
            {
                pfc.AddFontFile(destname);
                FontFamily family = pfc.Families[0];
                FontStyle style = FontStyle.Regular;
                // Takes the first style the family offers, in the order Regular, Bold, Italic,
                // Bold Italic, and names the entry in the same form the lookups build.
                foreach (FontStyle s in new[] { FontStyle.Regular, FontStyle.Bold, FontStyle.Italic, FontStyle.Bold | FontStyle.Italic })
                    if (family.IsStyleAvailable(s)) { style = s; break; }
                string fontName = family.Name;
                if ((style & FontStyle.Bold) != 0)
                    fontName += " Bold";
                if ((style & FontStyle.Italic) != 0)
                    fontName += " Italic";
                // The registry value holds only the file name, without a path.
                Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Fonts", fontName + " (TrueType)", fileName);
            }
        }

        public static void RefreshFontCache()
        {
            // Broadcast to all top-level windows; call it after InstallFont so that applications
            // reload their font lists.
            SendMessage(new System.IntPtr(HWND_BROADCAST), WM_FONTCHANGE, new System.IntPtr(0), new System.IntPtr(0));
        }
    }
}
