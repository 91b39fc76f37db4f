/*
 * Records one recently used file: its path, file type, an optional part name inside it, and
 * compression and encryption flags. The constructors that take one path string accept "path|part"
 * and split it, while the three-argument one takes the parts as given. ToString joins path and
 * part with ":" through Text.Concat, FullName cuts that down to the text after the last slash, and
 * Name, Extension and DrivePath each parse PathFilename afresh through PathFile.
 */
using lannevik.Framework;
using lannevik.IO;
using lannevik.Types;
using System.Diagnostics;

namespace lannevik.Framework
{
    using Text = lannevik.Types.Text;
    //+++++++++++++++++
    //+ PersistenceLastUsed +
    //+++++++++++++++++
    [DebuggerDisplay("{DebuggerDisplay(),nq}")]
    public class PersistenceLastUsed 
    {
        public string PathFilename;
        public IO.File.FileTypes FileType;
        public string PartName;
        public bool Compressed;
        public bool Encrypted;
        public PersistenceLastUsed() { }
        /// <summary>
        /// A file of a type not yet known; "file|part" is split as below.
        /// </summary>
        public PersistenceLastUsed(string PathFilename) : this(PathFilename, IO.File.FileTypes.Unknown)
        {
        }
        public PersistenceLastUsed(string PathFilename, IO.File.FileTypes FileType)
        {
            this.FileType = FileType;
            // Example: "book.xls|Sheet1" gives path "book.xls" and part "Sheet1"; with no '|' the
            // part stays empty, and anything after a second '|' is dropped.
            var strings = PathFilename.Split('|');
            this.PathFilename = strings[0];
            this.PartName = "";
            if (strings.Length > 1)
                this.PartName = strings[1];
        }
        public PersistenceLastUsed(string PathFilename, IO.File.FileTypes FileType, string PartName)
        {
            this.PathFilename = PathFilename;
            this.FileType = FileType;
            this.PartName = PartName;
        }

        /// <summary>
        /// Referenced by the DebuggerDisplay attribute on the class to build the debugger's summary
        /// line.
        /// </summary>
        private string DebuggerDisplay()
        {
            Text display = new Text();
            display.AppendDebuggerDisplay("PathFilename", PathFilename, true);
            display.AppendDebuggerDisplay("PartName", PartName, true);
            display.AppendDebuggerDisplay("FileType", FileType, false);
            return display.ToString();
        }
        public override string ToString()
        {
            // The Text is disposed once its string has been taken.
            using(var result = new Text())
            {
                result.Concat(":", true, true, true, PathFilename, PartName);
                return result.ToString();
            }
        }
        public string FullName 
        {
            get
            {
                // Only the text after the last (back)slash is kept, so the part name stays attached.
                // With no separator the whole string is returned.
                var result = ToString();
                int lastSlash = result.LastIndexOfAny(new[] { '\\', '/' });
                if (lastSlash >= 0)
                    result = result.Subtext(lastSlash + 1);
                return result;
            }
        }
        public string Name
        {
            get => new PathFile(PathFilename).Name;
        }
        public string Extension
        {
            get => new PathFile(PathFilename).Ext;
            // The new extension is applied through PathFile and its rebuilt PathFilename written
            // back; PartName and the other fields are left untouched.
            set
            {
                var path = new PathFile(PathFilename);
                path.Ext = value;
                PathFilename = path.PathFilename;
            }
        }
        public string DrivePath
        {
            get => new PathFile(PathFilename).DrivePath;
        }
    }
}
