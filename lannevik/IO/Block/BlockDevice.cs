using Microsoft.Win32.SafeHandles;
using System;
using System.Net;
using System.Text;

namespace lannevik.IO.Block
{
    /// <summary>
    /// A class that helps to drag selected informations directly on a SectorID-Binding from a given file.
    /// </summary>
    /// <remarks>Only small parts are copied or writen on each access to prevent memory issues. On this basis will it not support
    /// a huge amount of import running in the same time, except this is been kept on a small size.</remarks>
    public class BlockDevice
    {
        public StreamTypes DeviceType;

        /// <summary>
        /// Pathname to the file if it is not a http-adress.
        /// </summary>		
        public string path_filename;

        /// <summary>
        /// Length is read-only from outside the assembly's own methods only by convention, because
        /// this field is public.
        /// </summary>
        public long length;

        public System.IO.FileShare FileSharing;

        public string Keycode;

        /// <summary>
        /// UsedEncoding and used_encoding are set as a pair and should be kept matching.
        /// </summary>
        public lannevik.Types.EncodingTypes UsedEncoding;
        public System.Text.Encoding used_encoding;

        public bool is_open;

        /// <summary>
        /// Switch to use the proxy or not
        /// </summary>
        public bool useproxy;

        public bool Secure;

        internal IO.Ftp.FtpClient ftp;
        protected FtpWebResponse ftp_response;

        internal lannevik.Web.WebDav web_dav;

        internal Database.Mongo2x database;

        protected System.Uri uri;

        public BlockDevice()
        {
            this.DeviceType = StreamTypes.Undefined;
            this.FileSharing = System.IO.FileShare.Read;
            this.UsedEncoding = Types.EncodingTypes.UTF8;
            // new UTF8Encoding() writes no byte order mark, unlike Encoding.UTF8.
            this.used_encoding = new UTF8Encoding();
        }

        public long Length
        {
            get
            {
                return length;
            }
        }
    }
}
