/*
 * Wraps a Windows Media Player COM object to load, seek, step, pause and play media, converting
 * between TimeSpan and the player's positions in seconds. PlayingState is kept alongside the
 * player's own playState: Play, Pause, Stop and AutoPause set it, and Goto, StepBack and
 * StepForward read it to start a stopped player before seeking. Most COM calls are wrapped so
 * their exceptions are swallowed.
 */
using System;
using WMPLib;

namespace lannevik.Media.Audio
{
    public class MediaPlayer
    {
        WMPLib.WindowsMediaPlayer wmp = new WMPLib.WindowsMediaPlayer();
        /// <summary>
        /// Tracked separately from wmp.playState. AutoPaused marks a pause made by AutoPause, so
        /// MenuMediaPlayPause_Click can tell it apart from a user's pause and turn it into
        /// ManualPaused.
        /// </summary>
        public PlayingStates PlayingState = PlayingStates.Stopped;

        public void Load(string PathFilename)
        {
            try
            {
                // Setting URL loads the media, and stopping right after leaves it loaded but not
                // playing. Unload sends null through here.
                wmp.URL = PathFilename;
                wmp.controls.stop();
            }
            catch (Exception) { }
        }

        public void Unload()
        {
            Load(null);
        }

        public TimeSpan Duration
        {
            get
            {
                // duration is in seconds, and multiplying by 1000 gives milliseconds, so 3.5 s
                // becomes 3500 ms. The int cast drops fractions of a millisecond.
                return new TimeSpan(0, 0, 0, 0, (int)(wmp.currentMedia.duration * 1000));
            }
        }

        public TimeSpan TimeCode
        {
            get
            {
                return new TimeSpan(0, 0, 0, 0, (int)(wmp.controls.currentPosition * 1000));
            }
            set
            {
                Goto(value);
            }
        }

        /// <summary>
        /// Reentrancy counter for Goto: while one Goto is running, any nested call returns at once.
        /// </summary>
        int eve = 0;
        public void Goto(TimeSpan Time)
        {
            if (eve > 0) return;
            eve++;
            // A stopped player is told to play before the seek. PlayingState is not changed here,
            // so it still reads Stopped afterward.
            if (PlayingState == PlayingStates.Stopped)
            {
                try
                {
                    wmp.controls.play();
                }
                catch (Exception)
                {
                }
            }
            // The player is paused around the seek and resumed afterward only when PlayingState is
            // Playing.
            bool restart_playing = PlayingState == PlayingStates.Playing;
            try
            {
                if (restart_playing) wmp.controls.pause();
                // TotalSeconds keeps the fraction, so 1 min 30.5 s becomes 90.5.
                wmp.controls.currentPosition = Time.TotalSeconds;
                if (restart_playing) wmp.controls.play();
            }
            catch (Exception)
            {
            }
            eve--;
        }

        public void StepBack(double Seconds)
        {
            try
            {
                if (PlayingState == PlayingStates.Stopped)
                {
                    try
                    {
                        wmp.controls.play();
                    }
                    catch (Exception)
                    {
                    }

                }
                double CurrentPosition= wmp.controls.currentPosition;
                CurrentPosition -= Seconds;
                // Clamped at the start: stepping back 10 s from 4 s lands on 0.
                if (CurrentPosition < 0) CurrentPosition = 0;
                wmp.controls.currentPosition = CurrentPosition;
            }
            catch (Exception)
            {
            }
        }

        public void StepForward(double Seconds)
        {
            try
            {
                if (PlayingState == PlayingStates.Stopped)
                {
                    try
                    {
                        wmp.controls.play();
                    }
                    catch (Exception)
                    {
                    }

                }
                double CurrentPosition= wmp.controls.currentPosition;
                CurrentPosition += Seconds;
                // Reaching or passing the end jumps to two seconds before it. With a 60 s
                // duration, stepping 5 s from 57 lands at 58.
                if (CurrentPosition >= wmp.currentMedia.duration) CurrentPosition = wmp.currentMedia.duration-2;
                wmp.controls.currentPosition = CurrentPosition;
            }
            catch (Exception)
            {
            }
        }

        public double PlayRate
        {
            set
            {
                // Captured before the rate changes. A player that is not playing is paused first,
                // and one that was playing is told to play again once the rate is set.
                bool restart_playing=wmp.playState== WMPPlayState.wmppsPlaying;
                if (!restart_playing)
                {
                    try
                    {
                        wmp.controls.pause();
                    }
                    catch (Exception)
                    {
                    }
                }
                try
                {
                    wmp.settings.rate = value; 
                }
                catch (Exception)
                {
                }
                if (restart_playing)
                {
                    try
                    {
                        wmp.controls.play();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public void Play()
        {
            try
            {
                wmp.controls.play();
                PlayingState = PlayingStates.Playing;
            }
            catch (Exception)
            {
            }
        }

        public void Pause()
        {
            try
            {
                wmp.controls.pause();
                PlayingState = PlayingStates.ManualPaused;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Toggles between play and pause. From AutoPaused it only pauses again and records
        /// ManualPaused, without resuming.
        /// </summary>
        private void MenuMediaPlayPause_Click()
        {
            if (PlayingState == PlayingStates.AutoPaused)
            {
                try
                {
                    PlayingState = PlayingStates.ManualPaused;
                    wmp.controls.pause();
                }
                catch (Exception)
                {
                }
                return;
            }

            // Paused, stopped and ready states resume and Playing pauses; any other play state,
            // such as buffering, is left untouched.
            switch (wmp.playState)
            {
                case WMPPlayState.wmppsPaused:
                case WMPPlayState.wmppsStopped:
                case WMPPlayState.wmppsReady:
                    try
                    {
                        wmp.controls.play();
                        PlayingState = PlayingStates.Playing;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case WMPPlayState.wmppsPlaying:
                    try
                    {
                        wmp.controls.pause();
                        PlayingState = PlayingStates.ManualPaused;
                    }
                    catch (Exception)
                    {}
                    break;
            }
        }

        public void Stop()
        {
            wmp.controls.stop();
            PlayingState = PlayingStates.Stopped;
        }

        public void AutoPause()
        {
            // Pauses only from Playing, so a manual pause or a stop is never overwritten with
            // AutoPaused.
            if (PlayingState == PlayingStates.Playing)
            {
                try
                {
                    wmp.controls.pause();
                    PlayingState = PlayingStates.AutoPaused;
                }
                catch (Exception)
                {
                }
            }
        }

        public int Volume
        {
            get
            {
                return wmp.settings.volume;
            }
            set
            {
                try
                {
                    // The player's volume scale runs from 0 to 100, and an error from the setter
                    // is swallowed.
                    wmp.settings.volume = value;
                }
                catch (Exception)
                {
                }
            }
        }

        public IWMPMedia CurrentMedia
        {
            get
            {
                return wmp.currentMedia;
            }
        }

        private void Wmp_PositionChange(double oldPosition, double newPosition)
        {
        }

        private void Wmp_PlayStateChange(int NewState)
        {
        }

        private void Wmp_StatusChange()
        {
        }
    }
}
