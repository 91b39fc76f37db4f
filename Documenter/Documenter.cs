/*
 * Supplies the application entry point and helpers for character transcription and font handling.
 * CharacterTranscript loads character-to-string replacements from a SQLite table and returns the
 * character itself when no usable replacement is stored. FontInfo describes one font request and
 * lazily derives, then caches, a generated identifier and the resolved font name. FontHandler
 * collects FontInfo entries keyed by that identifier, so a given family, size and style is
 * registered once, and CopyFonts later copies the matching font files into a target folder. Main
 * installs a crash handler and then starts the Windows Forms main window.
 */
using lannevik.IO;
using lannevik.Structure;
using lannevik.Database;
using lannevik.Transform;
using lannevik.Types;
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using lannevik.Crypt;
using System.Drawing;

namespace Documenter
{
    /// <summary>
    /// Maps a character to the text that replaces it, filled from a database table by ImportSQLite.
    /// </summary>
    public class CharacterTranscript : UniqueDictionary<Char, String>
    {
        public void ImportSQLite(String DatabasePathFilename, String TableName)
        {
            List<data> l;

            // All rows are read into the list inside the using block, so the pod is disposed
            // before any entry is added to this dictionary.
            using (DataPod<data> D = new DataPod<data>(SpecialPathes.AutoPath(DatabasePathFilename), TableName))
            {
                l = D.GetAll();
            }
            foreach (data X in l)
            {
                Add(X.Text, X.Transscript);
            }
        }

        /// <summary>
        /// Row shape read by DataPod: Text is the character key and Transscript its replacement.
        /// </summary>
        public class data
        {
            public Char Text;
            public string Transscript;
        }

        public override string this[char Key]

        {
            get
            {
                string r = base[Key];

                // An empty replacement falls back to the key itself, e.g. 'x' with no stored
                // transcript yields "x", so callers get printable text instead of an empty string.
                if (r.IsEmpty())
                {
                    return "" + Key;
                }
                return r;
            }
        }
    }
    /// <summary>
    /// Describes one requested font; the two private fields cache derived names on first use.
    /// </summary>
    public class FontInfo
    {
        public FontInfo(String FontName, Double FontSize, FontStyle FontStyle)
        {
            FamilyName = FontName;
            Size = FontSize;
            Style = FontStyle;
        }

        public String FamilyName;
        public Double Size;
        public FontStyle Style;
        private String used_fontname;
        private String real_name;

        public String UsedFontName
        {
            get
            {
                // Computed once and cached; changing FamilyName, Size or Style afterwards does not
                // update the cached name.
                if (used_fontname.IsEmpty())
                {
                    used_fontname = GetUsedFontname(FamilyName, Size, Style);
                }
                return used_fontname;
            }
        }

        /// <summary>
        /// Builds the identifier as "Fnt", the font name with underscores removed, "S", the encoded
        /// size, "fs" and the style letters; e.g. a Bold and Underline request ends in "fsBU".
        /// </summary>
        public static String GetUsedFontname(String Fontname, Double Size, FontStyle FontStyle)
        {
            Text r = new Text(Fontname.ToUnderscore());
            r = r.RemoveAllChar("_", false);
            r.Prepend(new object[] { "Fnt" });
            r.Append(new object[] { "S" });
            Text t;

            t = new Text();
            // The size is rounded to two decimals and its text is encoded character by character
            // with each code offset by 17; ToString uses the current culture, so the decimal
            // separator that gets encoded depends on it.
            foreach (Char X in Math.Round(Size, 2).ToString())
            {
                t.Append(TransformInt.IntToChar(TransformCharacter.CharToInt32(X) + 17));
            }
            t.ReplaceAllChar(true, 'e', '=');
            r.Append(new object[] { t });
            r.Append(new object[] { "fs" });
            // Each flag is tested independently, and the letters are appended in the fixed order
            // B, I, U.
            if ((FontStyle & FontStyle.Bold) != 0)
            {
                r.Append(new object[] { "B" });
            }
            if ((FontStyle & FontStyle.Italic) != 0)
            {
                r.Append(new object[] { "I" });
            }
            if ((FontStyle & FontStyle.Underline) != 0)
            {
                r.Append(new object[] { "U" });
            }
            return r.ToString();
        }

        public String FontFilename
        {
            get
            {
                return GetFontFilename(FamilyName, this.Style).SplitOnceLeft(".");
            }
        }

        public static String GetFontFilename(String Fontname, FontStyle FontStyle)
        {
            return lannevik.IO.IoFontHandler.GetFilename(Fontname, FontStyle);
        }

        public String RealFontName
        {
            get
            {
                // Resolved through IoFontHandler on first access and then cached like
                // UsedFontName.
                if (real_name.IsEmpty())
                {
                    real_name = lannevik.IO.IoFontHandler.GetFontName(FamilyName, this.Style);
                }
                return real_name;
            }
        }
    }

    /// <summary>
    /// Registry of requested fonts keyed by FontInfo.UsedFontName.
    /// </summary>
    class FontHandler
    {
        private Dictionary<string, FontInfo> font_list = new Dictionary<string, FontInfo>();

        /// <summary>
        /// Names checked by IsStandardFont when CopyFonts is asked to skip standard fonts.
        /// </summary>
        public Text[] standard_font_names = new Text[] { "times", "arial", "calibri" };

        public FontHandler()
        {
        }

        public void Add(string Fontname, double Size, FontStyle Style)
        {
            string key;
            FontInfo i = new FontInfo(Fontname, Size, Style);
            // Equal family, size and style give the same key, so the first registered FontInfo is
            // kept and later duplicates are ignored.
            key = i.UsedFontName;
            if (font_list.Keys.Contains(key))
            {
                return;
            }
            font_list.Add(key, i);
        }

        public void Clear()
        {
            font_list.Clear();
        }

        public Dictionary<string, FontInfo> FontInfoList
        {
            get
            {
                return font_list;
            }
        }

        /// <summary>
        /// Works in two passes: each registered font is first resolved to its file and distinct
        /// names are collected, then every collected file is copied from SpecialPathes.FontsPath
        /// into TargetPath.
        /// </summary>
        public void CopyFonts(string TargetPath, bool UseShortedName, bool SkipStandardFonts)
        {
            bool r;
            List<PathFile> every_font = new List<PathFile>();
            String path;
            PathFile o;

            path = SpecialPathes.FontsPath;
            foreach (KeyValuePair<string, FontInfo> i in font_list)
            {
                // A failure while resolving one font is swallowed so the remaining fonts are still
                // processed.
                try
                {
                    o = new PathFile(lannevik.IO.IoFontHandler.GetFilename(i.Value.FamilyName, i.Value.Style), DirectoryItemTypes.File);
                    // Fonts whose file name resolves to empty are skipped.
                    if (o.Name.IsNotEmpty())
                    {
                        r = true;
                        // Different sizes or styles can resolve to the same file; r stays true
                        // only if no collected file has this name, so each file is collected once.
                        foreach (PathFile j in every_font)
                        {
                            r = r && j.Name != o.Name;
                        }
                        if (!r)
                        {
                            continue;
                        }
                        if (SkipStandardFonts)
                        {
                            if (!IsStandardFont(o.Name))
                            {
                                every_font.Add(o);
                            }
                        }
                        else
                        {
                            every_font.Add(o);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            foreach (PathFile i in every_font)
            {
                // TargetPath is joined to the file name by plain concatenation, so it must already
                // end with a path separator.
                o = new PathFile(TargetPath + i.FullName, DirectoryItemTypes.File);
                // Files that already exist in the target are left untouched, so repeated calls
                // copy only missing fonts.
                if (!lannevik.IO.File.FileExists(o.PathFilename))
                {
                    r = lannevik.IO.File.Copy(path + i, o.PathFilename);
                }
            }
        }

        private void ProcessExited(object sender, EventArgs e)
        {
        }

        public bool IsStandardFont(String FontFilename)
        {
            Boolean r = false;

            for (int I = 0; I < standard_font_names.Length; I++)
            {
                // True when any standard name matches the pattern of FontFilename followed by "*";
                // once r is true, || skips the remaining MatchesPlaceholder calls, and an empty
                // name list yields false.
                r = r || standard_font_names[I].MatchesPlaceholder(FontFilename + "*", false);
            }
            return r;
        }
    }

    static class Program
    {
        /// <summary>
        /// Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Registered before the main window is created, so unhandled exceptions raised during
            // the run reach the crash log.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(lannevik.Sys.Log.CrashLog.UnhandledExeptionHandler);

            // Both settings must be applied before the first window is created;
            // SetCompatibleTextRenderingDefault throws once a window exists.
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.Run(new Main());
        }
    }
}
