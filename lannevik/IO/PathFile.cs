using lannevik.Types;
using lannevik.x86;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace lannevik.IO
{
    /// <summary>
    /// A class that will seperate a local or net path into parts.
    /// <para>
    /// The path parts are divided into <see cref="Drive"/>, <see cref="Path"/>, <see cref="Name"/> und <see cref="Ext"/>.
    /// </para>
    /// </summary>
    public class PathFile
    {
        /// <summary>
        /// A string that is inserted in front of a path starting with a drive letter.
        /// <para>
        /// The inserted string is "`\\?\`".
        /// </para>
        /// </summary>
        internal const string pre_pend_drive = @"\\?\";

        /// <summary>
        /// A string that is inserted in front of a network path starting with "`\\`".
        /// <para>
        /// The inserted string is "`\\?\UNC`".
        /// </para>
        /// </summary>
        internal const string pre_pend_unc = @"\\?\UNC";

        /// <summary>
        /// A string that is inserted in front of a path that should trigger a reparsepoint.
        /// <para>
        /// The inserted string is "`\??\`".
        /// </para>
        /// </summary>
        internal const string pre_pend_reparsepoint = @"\??\";

        /// <summary>
        /// Insuch cases of xml ist used as text-value.
        /// <para>Represents the crude decomposed path of the path-class. This mean
        /// that the string includes any <see cref="Path"/>.</para>
        /// </summary>		
        public string CrudePath;

        /// <summary>
        /// Contains the drive letter, or an empty string.
        /// </summary>
        public string Drive;

        /// <summary>
        /// Contains the filename of a "decomposed" filename-parameter.
        /// </summary>
        public string Name;

        /// <summary>
        /// Contains the file-extension of a "decompsed" filename-parameter.
        /// </summary>
        public string Ext;

        /// <summary>
        /// The type of the path file.
        /// </summary>
        private PathFileTypes path_file_type;

        /// <summary>
        /// Injects each of the 3 "`\\`"-backslashes individually before the Name-propertystring, when set-accessed.
        /// <para>Get-accessed will return absolutely. </para>
        /// </summary>
        public string Path
        {
            // Reading Path has a side effect: an empty CrudePath is returned unchanged, any other
            // value is stored back with one leading and one trailing backslash, so "a\b" becomes
            // "\a\b\".
            get
            {
                if (CrudePath.IsNotEmpty())
                {
                    // if there is no rightesided "\\" system can not concatenate Path & Name		
                    if (CrudePath[CrudePath.Length - 1] != '\\')
                    {
                        // The trailing backslash lets callers join Path and Name directly, as
                        // PathFilename and DrivePath do.
                        CrudePath += "\\";
                    }

                    // if there is no leftsided "\\" we inject one
                    if (CrudePath[0] != '\\')
                    {
                        CrudePath = @"\" + CrudePath;
                    }
                }

                return CrudePath;
            }

            // Only a colon at index 1 counts as a drive, so "C:\x" sets Drive to "C:" and
            // CrudePath to "\x"; a UNC value is stored unchanged and Drive keeps its old value.
            set
            {
                // if there is not an "`X:\`" string we will store the value "as-is"
                if ((value.Length > 1) && (value[1] == ':'))
                {
                    // value is having a drive given
                    this.Drive = value[0] + ":";
                    // The drive letter keeps its case here, unlike Dissect, which upper-cases it.
                    CrudePath = value.Subtext(2);
                }
                else
                {
                    // Separators as Dissect stores them ("/tmp/" from the system becomes "\tmp\").
                    this.CrudePath = value.Replace('/', '\\');
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PathFile" /> class.
        /// <para>
        /// Uses string.Empty as default for all strings of the class.
        /// </para>
        /// </summary>
        public PathFile()
        {
            // Dissect(null) leaves every string empty rather than null, so later concatenation
            // never sees null.
            Dissect(null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PathFile" /> class.
        /// <para>
        /// Will automatically decompose the filename in its path-specific parts.
        /// </para>
        /// </summary>
        /// <param name="Text">The complete combination to decompose.</param>
        public PathFile(string Text)
        {
            if (!this.Dissect(Text))
            {
                this.Dissect(null);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PathFile" /> class.
        /// <para>
        /// adjusts the pathfile to be like a directory item
        /// </para>
        /// </summary>
        /// <param name="ItemType">Type of the item.</param>
        public PathFile(DirectoryItemTypes ItemType)
        {
            Dissect(null);
            // Any item type other than File or Dir leaves the type Unknown.
            path_file_type = PathFileTypes.Unknown;
            if (ItemType == DirectoryItemTypes.File)
            {
                path_file_type = PathFileTypes.File;
            }
            if (ItemType == DirectoryItemTypes.Dir)
            {
                path_file_type = PathFileTypes.LocalDir;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PathFile" /> class.
        /// <para>
        /// Will automatically decompose the path in its path-specific parts.
        /// </para>
        /// <para>
        /// No file existance check will be envolved.
        /// </para>
        /// </summary>
        /// <param name="Text">The path to decompose</param>
        /// <param name="ItemType">Type of the item that is to be expected at the given location.</param>
        /// <remarks>
        /// If the <paramref name="ItemType"/> is <see cref="DirectoryItemTypes.Dir"/> than the <paramref name="Text"/>
        /// argument will always have a decomposed <see cref="PathFile.Name" /> argument, which will be a "`.`".
        /// This should not imply any issue.
        /// </remarks>
        public PathFile(string Text, DirectoryItemTypes ItemType)
        {
            if (ItemType == DirectoryItemTypes.Dir)
            {
                // Appending "\." gives Dissect a last segment, so the whole of Text ends up in
                // Drive and CrudePath and Name becomes "."; for example "C:\a" gives Drive "C:",
                // path "\a\", Name ".".
                Dissect(Text + @"\.");
            }
            else
            {
                Dissect(Text);
            }
        }

        /// <summary>
        /// Will just give out the <see cref="Drive"/>, <see cref="Path"/>, <see cref="Name"/> and <see cref="Ext"/> arguments concatenated.
        /// </summary>
        /// <value>
        /// The concatenation.
        /// </value>
        public string PathFilename
        {
            get
            {
                // Ext is joined only when it is non-empty, so a name with no extension gets no
                // trailing dot.
                string s = Drive;

                s += Path + Name;

                if (Ext != null && Ext.Length > 0)
                {
                    s += "." + Ext;
                }

                return s;
            }
        }

        /// <summary>
        /// Gets the parent path with filename.
        /// </summary>
        /// <value>
        /// The parent path.
        /// </value>
        public string ParentPath
        {
            get
            {
                // Splits at the last backslash and keeps the left part; ItemName below keeps the
                // right part of the same split.
                string s = (string)((Types.Text)this.PathFilename).Split('\\', true, false, Types.Text.Order.Last, Types.Text.Order.First);

                return s;
            }
        }

        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        /// <value>
        /// The name of the item.
        /// </value>
        public string ItemName
        {
            get
            {
                string s = (string)((Types.Text)this.PathFilename).Split('\\', true, false, Types.Text.Order.Last, Types.Text.Order.Last);

                return s;
            }
        }

        /// <summary>
        /// Injects in the <see cref="PathFilename" /> a `\\?\` string infront of a drive-letter, or inserts `\\?\unc` instead of the first `\\` at a UNC-path
        /// </summary>
        /// <value>
        /// The prepanded path filename.
        /// </value>
        public string PrepandedPathFilename
        {
            get
            {
                return Prepand(PathFilename);
            }
        }

        /// <summary>
        /// Gets the drivepath from the <see cref="Drive" /> and the <see cref="Path" />.
        /// </summary>
        /// <value>
        /// The drivepath.
        /// </value>
        public string DrivePath
        {
            get
            {
                return this.Drive + this.Path;
            }
        }

        /// <summary>
        /// Gets  the filename plus extension.
        /// </summary>
        /// <value>
        /// The full name.
        /// </value>
        public string FullName
        {
            get
            {
                string s;

                // Appending "" turns a null Name into an empty string.
                s = this.Name + "";

                if (!string.IsNullOrEmpty(Ext))
                {
                    s += "." + this.Ext;
                }

                return s;
            }

            set
            {
                // Only the last dot separates the extension, so "a.tar.gz" gives Name "a.tar" and
                // Ext "gz"; ".gitignore" gives an empty Name.
                int i = value.LastIndexOf('.');

                if (i >= 0)
                {
                    this.Name = value.Subtext(0, i);
                    this.Ext = value.Subtext(i + 1);
                }
                else
                {
                    this.Name = value;
                    this.Ext = "";
                }
            }
        }

        /// <summary>
        /// Dissect the specified text.
        /// </summary>
        /// <param name="Text">The text.</param>
        public bool Dissect(string Text)
        {
            // The first two characters are excluded from the cleanup below so that the leading
            // "\\" of a UNC path is not collapsed.
            int ps;

            // Null or empty input is accepted and resets every part to an empty string.
            if (Text.IsEmpty()) // allow this
            {
                this.Drive = "";
                this.CrudePath = "";
                this.Name = "";
                this.Ext = "";
                return true;
            }

            // checks param and returns in case of misfit
            string s = Text.Trim();

            // Forward slashes are treated as backslashes.
            s = s.Replace('/', '\\');

            string z = s.Subtext(2);

            // clear out doppelPath and delete last path
            while (z.IndexOf(@"\\") >= 0)
            {
                // Replace is repeated because one pass turns "\\\" into "\\"; the loop runs until
                // no double backslash remains.
                z = z.Replace(@"\\", @"\");
            }

            while (z.IndexOf(@"\.\") >= 0)
            {
                z = z.Replace(@"\.\", @"\");
            }

            // Trailing dots are stripped one at a time, so "x\.." ends as "x\". Dots inside a name
            // such as "a.txt" stay, because the loop checks only what follows the last "\.".
            ps = z.LastIndexOf(@"\.");
            while (z.Subtext(ps + 1) == ".")
            {
                z = z.Lefttext(z.Length - 1);
            }

            s = s.Lefttext(2) + z;

            // determine the drive-letter
            this.path_file_type = PathFileTypes.Unknown;

            ps = s.IndexOf(':');
            if (ps == -1)
            {
                this.Drive = "";
                // A path with no colon is treated as UNC only when it starts with "\\"; a plain
                // relative path keeps an empty Drive and Unknown type.
                if (s.Lefttext(2) == @"\\")
                {
                    this.path_file_type = PathFileTypes.NetDir;

                    // Drive takes "\\server\share". With no backslash after the share name, the
                    // whole string becomes Drive and the path becomes "\".
                    int ps1 = s.IndexOf('\\', 2);
                    int ps2 = s.IndexOf('\\', ps1 + 1);

                    if (ps2 > 0)
                    {
                        this.Drive = s.Subtext(0, ps2);
                        s = s.Subtext(ps2);
                    }
                    else
                    {
                        this.Drive = s;
                        s = @"\";
                    }
                }
            }
            else
            {
                // A colon anywhere but index 1 makes Dissect return false, and the fields keep
                // whatever values they held before.
                if (ps != 1) // drive letter have to be in second position
                {
                    return false;
                }

                this.path_file_type = PathFileTypes.LocalDir;

                // The drive letter is upper-cased, so "c:" and "C:" compare equal afterwards.
                this.Drive = s.Subtext(0, 1).ToUpper() + ":";
                s = s.Subtext(ps + 1);
            }

            // determine the transit-path
            this.CrudePath = "";
            ps = s.LastIndexOf('\\');
            if (ps >= 0)
            {
                // A backslash at index 0 means the item sits directly under the root, so the path
                // is "\".
                if (ps > 0)
                {
                    this.CrudePath = s.Subtext(0, ps);
                }
                else
                {
                    this.CrudePath = @"\";
                }

                // CrudePath is normalised to start and end with a backslash, the same form the
                // Path getter produces.
                if (this.CrudePath.Length > 0)
                {
                    if (this.CrudePath[0] != '\\')
                    {
                        this.CrudePath = @"\" + this.CrudePath;
                    }

                    if (this.CrudePath[this.CrudePath.Length - 1] != '\\')
                    {
                        this.CrudePath += @"\";
                    }
                }

                s = s.Subtext(ps + 1);
            }

            // determine extension
            ps = s.LastIndexOf('.');

            // The extension is split at the last dot in the same way as the FullName setter.
            if (ps >= 0)
            {
                this.Name = s.Subtext(0, ps);
                this.Ext = s.Subtext(ps + 1);
            }
            else
            {
                this.Name = s;
                this.Ext = "";
            }

            // checkup
            if (this.Drive == null)
            {
                this.Drive = "";
            }

            if (this.CrudePath == null)
            {
                this.CrudePath = "";
            }

            if (this.Name == null)
            {
                this.Name = "";
            }

            if (this.Ext == null)
            {
                this.Ext = "";
            }

            return true;
        }

        public static string GetPureName(string Text)
        {
            var p = new PathFile(Text);
            return p.Name;
        }

        public static string GetExt(string Text)
        {
            var p = new PathFile(Text);
            return p.Ext;
        }

        public static string GetFullName(string Text)
        {
            var p = new PathFile(Text);
            // The dot is always added, so a name without an extension comes back as "name.".
            return p.Name + "." + p.Ext;
        }

        public static string GetDrivePath(string Text)
        {
            var p = new PathFile(Text);
            return p.DrivePath;
        }

        public static string Combine(string Path1, string Path2)
        {
            if (Path1.IsEmpty())
            {
                return Path2;
            }

            if (Path2.IsEmpty())
            {
                return Path1;
            }

            // If Path2 has its own drive or UNC share, it is returned unchanged instead of being
            // appended.
            if (new PathFile(Path2).Drive.IsNotEmpty())
            {
                return Path2;
            }

            // Dissect collapses the doubled backslash this join can create, for example "C:\a\"
            // plus "b".
            var p = new PathFile(Path1 + @"\" + Path2);
            return p.PathFilename;
        }

        public static string Prepand(string PathFilename)
        {
            // Input that already carries the "\\?\" prefix is returned unchanged, so repeated
            // calls add nothing.
            if (PathFilename.Subtext(0, 4) == pre_pend_drive)
            {
                return PathFilename;
            }

            if (PathFilename.Subtext(0, 1) == "\\")
            {
                // "\\server\share" becomes "\\?\UNC\server\share". The replace collapses the UNC
                // "\\" into one backslash after the fixed "UNC" text, but it also collapses any
                // other doubled backslash in the path.
                return pre_pend_unc + PathFilename.Replace(@"\\", @"\");
            }

            // Anything else, including relative paths, gets the drive prefix. Windows does not
            // normalise paths after "\\?\", so relative paths do not work with it.
            return pre_pend_drive + PathFilename.Replace(@"\\", @"\");
        }

        public override string ToString()
        {
            return this.PathFilename;
        }

        public PathFile Clone()
        {
            // The path type has no public setter, so Clone copies the private field directly;
            // plain assignment of the public fields would not carry it over.
            var pf = new PathFile()
            {
                path_file_type = this.path_file_type,
                Drive = this.Drive,
                Name = this.Name,
                Ext = this.Ext,
                CrudePath = this.CrudePath
            };

            return pf;
        }

        public void ClearRelative()
        {
            int ps;

            // Path already ends with a backslash here. Each "\.." is removed together with the
            // segment before it, so "\a\b\..\c\" becomes "\a\c\".
            Types.Text t = (Types.Text)this.Path;

            while ((ps = t.IndexOf((Types.Text)@"\..")) >= 0)
            {
                var px = t.LastIndexOf((Types.Text)@"\", t.Length - ps);
                // When ".." is the first segment, only the "\.." itself is removed.
                if (px < 0)
                {
                    px = ps;
                }
                t.Remove(px, ps - px + 3);
            }

            // This runs after the ".." pass so that the "\.\" it searches for does not cut into
            // "\..".
            while ((ps = t.IndexOf((Types.Text)@"\.\")) >= 0)
            {
                t.Remove(ps, 2);
            }

            // Writing through the Path setter stores the text as-is, because the text has no colon
            // at index 1.
            Path = (string)t;
        }

        #region Externals

        public PathFileTypes PathFileType => path_file_type;

        #endregion

        /// <summary>
        /// Divides the path
        /// </summary>
        private static char[] path_delemiters = { ':', '\\' };
    }
}
