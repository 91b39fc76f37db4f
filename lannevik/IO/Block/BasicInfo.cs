using lannevik.x86;

namespace lannevik.IO.Block
{
    /// <summary>
    /// Holds generlaly asked information of the file or data-object loaded.
    /// </summary>
    public class BasicInfo
    {
        public lannevik.Types.TimeStamp creation_time;		// File was created 
        public lannevik.Types.TimeStamp write_time;			// File have been written last time
        public lannevik.Types.TimeStamp access_time;		// File have been accesed last time
        /// <summary>
        /// These are native Win32 attribute flags, so several may be set at once.
        /// </summary>
        public NativeFileAttributes attributes;	// directory, archive etc.

        /// <summary>
        /// <see cref="ReparsePointType"/>
        /// </summary>
        public ReparsePointType reparsepoint_type;
    }
}
