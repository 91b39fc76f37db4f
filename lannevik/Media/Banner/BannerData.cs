using lannevik.Types;
using System;
using System.Drawing;
using lannevik.IO;
using lannevik.Transform;

namespace lannevik.Media.Banner
{
    /// <summary>
    /// Banners used by presentation servers
    /// </summary>
    public class BannerData
    {
        /// <summary>
        /// Banner files are looked up in this subfolder of the user's AppData profile folder.
        /// </summary>
        internal static string BANNERS_SUBDIR = "Banners";
        /// <summary>
        /// UID of this banner. This is used for unique referencing.
        /// </summary>
        public string UID = "";

        /// <summary>
        /// Name of this banner. This is displayed on screen.
        /// </summary>
        public string Name = "";

        /// <summary>
        /// Filename of picture
        /// </summary>
        public string Filename;

        /// <summary>
        /// Size of picture
        /// </summary>
        public Size Size;

        /// <summary>
        /// MD5 checksum of picture.
        /// </summary>
        public byte[] Hash;

        /// <summary>
        /// Measure of how long to presentate this banner.
        /// If this value is lesser than 0, this banner must be displayed manually.
        /// </summary>
        public int ShowTime;

        /// <summary>
        /// Shows wether this banner is to be shown or not
        /// </summary>
        public bool Show = true;

        /// <summary>
        /// Checks wether the file integrity is as excpected
        /// </summary>
        public bool Valid
        {
            get
            {
                byte[] Test;
                // Filename is appended directly to the directory path, so Filename must not start
                // with a separator.
                string TFilename = SpecialPathes.UserProfileAppDataDirNamePath(BANNERS_SUBDIR) + Filename;
                try
                {
                    // An unreadable or missing file, or a null Hash, is caught below and makes the
                    // banner count as invalid. No exception reaches the caller.
                    Test = lannevik.Crypt.Checksum.MD5ArrayFromFile(TFilename, null);
                    return Hash.Compare(Test);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
