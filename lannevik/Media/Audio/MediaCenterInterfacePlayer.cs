/*
 * Plays audio files through the Windows MCI command-string interface in winmm.dll. Each instance
 * opens its file under its own alias and sends text commands to that alias: open, play, resume,
 * pause, stop, seek, status, setaudio and set speed. Load or Play(path, loop) must run first,
 * because most members do nothing while is_open is false. Load sets the time format to
 * milliseconds, so lengths and positions are in ms. PlayingState is kept locally from the commands
 * sent, not read back from MCI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Media;

using lannevik.Actuator;
using lannevik.IO;

namespace lannevik.Media.Audio
{
    /// <summary>
    /// Mp3 audio player. 
    /// </summary>
    public class MediaCenterInterfacePlayer : IMediaPlayer
    {
        /// <summary>
        /// cmd holds the last MCI command string built. It is reused by every method and is not
        /// safe for concurrent callers.
        /// </summary>
        string path_filename = null;
        string cmd;
        bool is_open = false;

        public bool CacheEnabled = false; 

        Dictionary<string, byte[]> cache;
        /// <summary>
        /// Shared by all instances so each one gets a distinct alias.
        /// </summary>
        static int instance_counter = 0;

        //
        // windows media center
        //

        [DllImport("winmm.dll")]
        private static extern long mciSendString(
                string strCommand, 
                StringBuilder strReturn,
                int iReturnLength, 
                IntPtr hwndCallback);

        /// <summary>
        /// MCI alias that every command addresses; it is fixed for the life of the instance.
        /// </summary>
        string handle_name;
        /// <summary>
        /// File length in milliseconds. It stays 0 until a length query succeeds, and the getters
        /// below query again while it is 0.
        /// </summary>
        long length;

        /// <summary>
        /// The current playing state
        /// </summary>
        public PlayingStates PlayingState { get; set; } = PlayingStates.Stopped;

        /// <summary>
        /// Playback speed in percent, where 100 is normal.
        /// </summary>
        int speed = 100;

        public MediaCenterInterfacePlayer()
        {
            cache = new Dictionary<string, byte[]>();

            // Example: the first player gets "lannevikMediaFile0", the next "lannevikMediaFile1",
            // so several players can have files open at once.
            handle_name = "lannevikMediaFile" + instance_counter.ToString();
            ++instance_counter;
        }

        /// <summary>
        /// Closes the alias and clears is_open but leaves PlayingState as it was.
        /// </summary>
        public void Unload()
        {
            cmd = "close " + handle_name;
            mciSendString(cmd, null, 0, IntPtr.Zero);
            is_open = false;
        }

        /// <summary>
        /// The path is quoted so names with spaces reach MCI as one argument. The mpegvideo device
        /// type handles the mp3 files this player is used for.
        /// </summary>
        public void Load(String PathFilename)
        {
            path_filename = PathFilename;
            cmd = "open \"" + path_filename + "\" type mpegvideo alias " + handle_name;
            mciSendString(cmd, null, 0, IntPtr.Zero);

            cmd = "set " + handle_name + " time format milliseconds";
            mciSendString(cmd, null, 0, IntPtr.Zero);

            GetLenth();

            PlayingState = PlayingStates.Loaded;
            is_open = true;
        }

        /// <summary>
        /// Turns on exact seeking, then asks MCI for the length in ms. It returns false only when
        /// the reply is not a number; if the command itself fails, it returns true and length stays
        /// as it was.
        /// </summary>
        bool GetLenth()
        {
            cmd = "set " + handle_name + " seek exactly on";
            mciSendString(cmd, null, 0, IntPtr.Zero);

            StringBuilder strLength = new StringBuilder(128);
            cmd = "status " + handle_name + " length";

            // mciSendString returns 0 on success.
            if (mciSendString(cmd, strLength, strLength.Capacity, IntPtr.Zero) == 0)
            {
                try
                {
                    length = Convert.ToInt64(strLength.ToString());
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Plays from the current position; with loop set, the REPEAT flag makes MCI restart at the
        /// end.
        /// </summary>
        public void PlayAgain(bool loop)
        {

            if (!is_open)
            {
                return;
            }

            cmd = "play " + handle_name;

            if (loop)
            {
                cmd += " REPEAT";
            }

            mciSendString(cmd, null, 0, IntPtr.Zero);
            PlayingState = PlayingStates.Playing;
        }


        /// <summary>
        /// A path containing ':' (a drive letter) is used as given, and anything else is resolved
        /// through SpecialPathes.AutoPath. Any file already open is closed first, so the alias is
        /// free to be reopened.
        /// </summary>
        public void Play(string PathFilename, bool Loop)
        {
            if (is_open)
                Unload();

            if (PathFilename.Contains(":"))
            {
                Load(PathFilename);
            }
            else
            {
                Load(SpecialPathes.AutoPath(PathFilename));
            }

            PlayAgain(Loop);
        }

        /// <summary>
        /// Resumes a paused file from where it stopped.
        /// </summary>
        public void Play()
        {
            if (!is_open)
            {
                return;
            }

            cmd = "resume " + handle_name;
            mciSendString(cmd, null, 0, IntPtr.Zero);
            PlayingState = PlayingStates.Playing;
        }

        public void Pause()
        {
            if (!is_open)
            {
                return;
            }

            cmd = "pause " + handle_name;
            mciSendString(cmd, null, 0, IntPtr.Zero);
            PlayingState = PlayingStates.ManualPaused;
        }

        /// <summary>
        /// Acts only while playing. Pause first sets ManualPaused, which is then replaced by
        /// AutoPaused, so callers can tell an automatic pause from a user's.
        /// </summary>
        public void AutoPause()
        {
            if (PlayingState==PlayingStates.Playing)
            try
            {
                Pause();
                PlayingState = PlayingStates.AutoPaused;
            }
            catch (Exception) { }
        }

              
        public void Stop()
        {
            if (!is_open)
            {
                return;
            }

            cmd = "stop " + handle_name;
            mciSendString(cmd, null, 0, IntPtr.Zero);
            PlayingState = PlayingStates.Stopped;
        }


        /// <summary>
        /// Moves to Position in ms. With Play set, playback starts again from there; PlayingState
        /// is not changed here.
        /// </summary>
        public void Seek(long Position, bool Play = false)
        {
            if (!is_open)
            {
                return;
            }

            cmd = "seek " + handle_name + " to " + Position.ToString();
            mciSendString(cmd, null, 0, IntPtr.Zero);

            if (Play)
            {
                cmd = "play " + handle_name;
                mciSendString(cmd, null, 0, IntPtr.Zero);
            }
        }

        int volume = 100;

        /// <summary>
        /// Clamped to 0–100 and scaled by 10 to MCI's 0–1000 range, e.g. 55 sends 550. While no
        /// file is open, a new value is ignored and the old one kept.
        /// </summary>
        public int Volume
        {
            get { return volume; }
            set
            {
                if (!is_open)
                {
                    return;
                }

                if (value < 0)
                    value = 0;

                if (value > 100)
                    value = 100;

                volume = value;

                cmd = "setaudio " + handle_name + " volume to " + (volume * 10).ToString();
                mciSendString(cmd, null, 0, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Current position in ms from "status position". It returns 0 when nothing is open or the
        /// length can't be read; a reply that is not a number throws from the conversion.
        /// </summary>
        public long Position
        {
            get
            {
                if (!is_open)
                {
                    return 0;
                }

                if (length == 0)
                {
                    if (!GetLenth())
                    {
                        return 0;
                    }
                }

                StringBuilder position = new StringBuilder(128);
                cmd = "status " + handle_name + " position";
                mciSendString(cmd, position, position.Capacity, IntPtr.Zero);
                return (long)Convert.ToUInt64(position.ToString());
            }

            set
            {
                this.Seek(value, false);
            }
        }
        public TimeSpan Duration
        {
            get
            {
                if (!is_open)
                {
                    return TimeSpan.Zero;
                }

                if (length == 0)
                {
                    if (!GetLenth())
                    {
                        return TimeSpan.Zero;
                    }
                }

                // Example: a length of 185000 ms gives 3 minutes 5 seconds.
                return new TimeSpan(0, 0, 0, 0, (int)length);
            }
        }


        public TimeSpan TimeCode
        {
            get
            {
                if (!is_open)
                {
                    return TimeSpan.Zero;
                }

                if (length == 0)
                {
                    if (!GetLenth())
                    {
                        return TimeSpan.Zero;
                    }
                }

                return new TimeSpan(0, 0, 0, 0, (int)this.Position);
            }
            // Has no is_open check of its own; Seek returns early when nothing is open.
            set
            {
                if (length == 0)
                {
                    if (!GetLenth())
                    {
                        return;
                    }
                }

                this.Seek((long)value.TotalMilliseconds, false);
            }
        }

        /// <summary>
        /// Playback speed in percent [30...200]
        /// </summary>
        public int Speed
        {
            get
            {
                return speed;
            }

            // Clamped to 30–200 and scaled by 10, since MCI takes 1000 as normal speed, e.g. 150
            // sends 1500. Unlike Volume, the command is sent even when no file is open.
            set
            {
                if (value < 30)
                {
                    value = 30;
                }

                if (value > 200)
                {
                    value = 200;
                }

                speed = value;

                cmd = "set " + handle_name + " speed " + (speed * 10).ToString();
                mciSendString(cmd, null, 0, IntPtr.Zero);
            }
        }


        public double PlayRate
        {
            // Speed starts at 100, so before the first set this returns 1.0.
            get { return (double)speed / 100d; }
            // Converts a rate to percent, e.g. 1.5 → 150; 0.1 → 10, which Speed raises to 30.
            set { this.Speed = (int)(value * 100); }
        }


        public string PathFilename
        {
            get { return path_filename; }
        }

        /// <summary>
        /// Moves back by Seconds, clamped at the start. Example: at 12000 ms, stepping back 5
        /// seconds seeks to 7000; stepping back 20 seeks to 0. Playback continues only if the state
        /// is Playing.
        /// </summary>
        public void StepBack(double Seconds)
        {
            try
            {
                // A loaded file has not played yet, so PlayAgain is called to start it before moving.
                if (PlayingState == PlayingStates.Loaded)
                {
                    try
                    {
                        this.PlayAgain(false);
                    }
                    catch (Exception) { }
                 }

                    double pos = this.Position;

                    pos = pos - (Seconds * 1000);

                    if (pos < 0)
                    {
                        pos = 0;
                    }

                    this.Seek((long)pos, PlayingState == PlayingStates.Playing);
                
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Moves forward by Seconds, held just short of the end. Example: length 60000 and position
        /// 59000, stepping forward 5 seconds gives 64000, which is clamped to 59998.
        /// </summary>
        public void StepForward(double Seconds)
        {

            try
            {
                if (PlayingState == PlayingStates.Loaded)
                {
                    try
                    {
                        this.PlayAgain(false);
                    }
                    catch (Exception) { }
                }

                    double pos = this.Position;

                    pos = pos + (Seconds * 1000);

                    if (pos >= length)
                    {
                        pos = length - 2;
                    }

                    this.Seek((long)pos, PlayingState == PlayingStates.Playing);
                
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// If the file was playing, it is paused, moved and played again, so playback goes on from
        /// the new time. Otherwise only the position changes.
        /// </summary>
        public void Goto(TimeSpan Time)
        {

            if (PlayingState == PlayingStates.Loaded)
            {
                try
                {
                    this.PlayAgain(false);
                }
                catch (Exception) { }                
            }

            bool was_playing = PlayingState==PlayingStates.Playing;


            try
            {

                if (was_playing)
                {
                    this.Pause();
                }

                this.Position = (long)Time.TotalMilliseconds;

                if (was_playing)
                {
                    this.PlayAgain(false);
                }

            }
            catch (Exception)
            {

            }
        }
    }
}
