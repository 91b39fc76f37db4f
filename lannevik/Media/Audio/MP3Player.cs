/*
 * Plays audio files through the Windows MCI command-string interface, and every command addresses
 * the single device alias MediaFile. Play closes any open file, opens the new one and then issues
 * the play command. is_open tells Play whether to close first and lets PlayAgain skip when nothing
 * is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace lannevik.Media.Audio
{
    public class MP3Player
    {
        [DllImport("winmm.dll")]
        private static extern long mciSendString(string strCommand, StringBuilder strReturn, int iReturnLength, IntPtr hwndCallback);

        string cmd;
        bool is_open;
        public bool CacheEnabled;
        Dictionary<string, byte[]> cache;

        public MP3Player()
        {
            cache = new Dictionary<string,byte[]>();
        }
        
        public void Close()
        {
            cmd = "close MediaFile";
            mciSendString(cmd, null, 0, IntPtr.Zero);
            is_open = false;
        }

	    public void Open(string PathFilename)
        {
		    // The path is wrapped in double quotes so spaces in it survive. The alias MediaFile
		    // set here is the name Close and PlayAgain send their commands to.
		    cmd = "open "+ '\u0022' + PathFilename + '\u0022' +" type mpegvideo alias MediaFile";
            mciSendString(cmd, null, 0, IntPtr.Zero);
            is_open=true;
	    }
	
	    public void PlayAgain(bool loop)
        {
            if(is_open)
            {
                cmd = "play MediaFile";
                if (loop)
                    cmd += " REPEAT";
                mciSendString(cmd, null, 0, IntPtr.Zero);
		    }
	    }
	
	    public void Play(string PathFilename, bool Loop)
        {
            if (is_open)
                Close();
            // A path containing a colon, such as one with a drive letter, is opened as given; any
            // other name is passed through SpecialPathes.AutoPath first.
            if (PathFilename.Contains(":"))
                Open(PathFilename);
            else
                Open(lannevik.IO.SpecialPathes.AutoPath((lannevik.Types.Text)PathFilename));
		    PlayAgain(Loop);
        }
    }
}
