/*
 * Wraps a WMPLib Windows Media Player instance behind the IMediaPlayer members and keeps its own
 * PlayingState beside the player's native playState. Load sets the player URL and stops it. Play,
 * Pause, AutoPause, Stop and the menu toggle drive the player and record Playing, ManualPaused,
 * AutoPaused or Stopped. Duration, TimeCode and the step methods convert between the player's
 * seconds and TimeSpan, and return zero while the state is Undefined. Most player calls swallow
 * exceptions, so a failed call leaves PlayingState unchanged; Stop and the Volume, Duration and
 * TimeCode getters let exceptions through.
 */
using System;
using System.Linq;

namespace lannevik.Media.Audio
{
    /// <summary>
    /// Implementation of generic MediPlayer using wmp.dll by WMPLib
    /// </summary>
    public class WindowsMediaPlayer : IMediaPlayer
    {
        #region Nescessary innit

        /// <summary>
        /// Single player instance created with the object; every member below reads or drives it.
        /// </summary>
        private WMPLib.WindowsMediaPlayer wmp = new WMPLib.WindowsMediaPlayer();
        #endregion  
        #region Events

        private void Wmp_PositionChange(double oldPosition, double newPosition)
        {
        }


        private void Wmp_PlayStateChange(int NewState)
        {
        }


        private void Wmp_StatusChange()
        {
        }

        #endregion

        /// <summary>
        /// Returns the current playing state
        /// </summary>
        public PlayingStates PlayingState { get; set; }

        /// <summary>
        /// Loads a media resource
        /// </summary>
        /// <param name="PathFilename">Media resource</param>
        public void Load(string PathFilename)
        {
            try
            {
                // Assigning the URL loads the resource; the stop that follows leaves it stopped
                // rather than playing. PlayingState is not touched here.
                wmp.URL = PathFilename;
                wmp.controls.stop();
            }
            catch (Exception)
            { }
            
        }

        /// <summary>
        /// Unloads a media resource
        /// </summary>
        public void Unload()
        {
            // A null URL goes through the same path as any load, so the same swallowed-exception
            // handling applies.
            Load(null);
        }

        /// <summary>
        /// Current length of the media resource
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                if (PlayingState == PlayingStates.Undefined)
                {
                    return new TimeSpan(0);
                }
                else
                {
                    // The player reports seconds as a double, which is scaled to whole
                    // milliseconds and truncated; 2.5 s becomes 2500 ms.
                    return new TimeSpan(0, 0, 0, 0, (int)(wmp.currentMedia.duration*1000d));
                }
            }
        }

        /// <summary>
        /// Curreent time code (running time, player position) of the media resource
        /// </summary>
        public TimeSpan TimeCode
        {
            get
            {
                if (PlayingState == PlayingStates.Undefined)
                {
                    return new TimeSpan(0);
                }
                else
                {
                    // Same seconds-to-milliseconds conversion as Duration, applied to the playback
                    // position.
                    return new TimeSpan(0, 0, 0, 0, (int)(wmp.controls.currentPosition*1000d));
                }
            }
            set
            {
                // Seeking goes through Goto, so the reentrancy guard and pause/resume handling
                // apply to the setter too.
                Goto(value);
            }
        }

        /// <summary>
        /// Nonzero while Goto is running; a nested Goto call returns at once without seeking.
        /// </summary>
        int eve = 0;

        /// <summary>
        /// Goes to a precise position within the media resource
        /// </summary>
        /// <param name="Time">Target position</param>
        public void Goto(TimeSpan Time)
        {
            if (eve != 0)
            { return; }
            eve++;
            // In the Loaded state playback is started before seeking. PlayingState stays Loaded,
            // so RePlay below is false for this case.
            if (PlayingState == PlayingStates.Loaded)
            {
                try
                {
                    wmp.controls.play();
                }
                catch (Exception) { }
            }
            // Only the Playing state is paused around the seek and resumed after it.
            bool RePlay = PlayingState == PlayingStates.Playing;
            try
            {
                if (RePlay)
                {
                    wmp.controls.pause();
                }
                // TotalSeconds keeps fractions, so a 1500 ms TimeSpan seeks to 1.5 s.
                wmp.controls.currentPosition = Time.TotalSeconds;
                if (RePlay)
                {
                    wmp.controls.play();
                }
            }
            catch(Exception) { }
            // Every player call above catches its own exceptions, so this decrement is always
            // reached and the guard returns to zero.
            eve--;
        }

        /// <summary>
        /// Goes back a precise interval
        /// </summary>
        /// <param name="Seconds">Interval</param>
        public void StepBack(double Seconds)
        {
            try
            {
                if (PlayingState == PlayingStates.Loaded)
                {
                    try
                    {
                        wmp.controls.play();
                    }
                    catch (Exception) { }
                }
                double Cur = wmp.controls.currentPosition;
                Cur -= Seconds;
                // Clamps at the start; at 3 s, stepping back 5 s gives -2, which becomes 0.
                if (Cur < 0) { Cur = 0; }
                wmp.controls.currentPosition = Cur;
            } catch (Exception) { }
        }

        /// <summary>
        /// Goes forward a precise interval
        /// </summary>
        /// <param name="Seconds">Interval</param>
        public void StepForward(double Seconds)
        {
            try
            {
                if (PlayingState == PlayingStates.Loaded)
                {
                    try
                    {
                        wmp.controls.play();
                    }
                    catch (Exception) { }
                }
                double Cur = wmp.controls.currentPosition;
                Cur += Seconds;
                // Overshooting lands two seconds before the end; with a 60 s duration, 59 + 5 =
                // 64, which becomes 58.
                if (Cur >= wmp.currentMedia.duration) { Cur = wmp.currentMedia.duration - 2; }
                wmp.controls.currentPosition = Cur;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Plays the rate of the media resource, if possible (or ignore)
        /// </summary>
        public double PlayRate
        {
            set
            {
                // Reads the player's native playState rather than PlayingState, so it reflects
                // what the player is actually doing.
                bool WasPlaying = wmp.playState == WMPLib.WMPPlayState.wmppsPlaying;
                if (!WasPlaying) {
                    try
                    {
                        wmp.controls.pause();
                    } catch (Exception) { }
                }
                try
                {
                    wmp.settings.rate = value;
                }
                catch (Exception) { }
                // Playback is restarted after the rate change only if it was running before.
                if (WasPlaying)
                {
                    try
                    {
                        wmp.controls.play();
                    }
                    catch (Exception) { }
                }

            }
        }

        /// <summary>
        /// Plays the media
        /// </summary>
        public void Play()
        {
            try
            {
                wmp.controls.play();
                // State changes only after play returns without throwing.
                PlayingState = PlayingStates.Playing;
            } catch (Exception) { }
        }

        /// <summary>
        /// Pauses the player
        /// </summary>
        public void Pause()
        {
            try
            {
                wmp.controls.pause();
                PlayingState = PlayingStates.ManualPaused;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Toggles between playing and paused. An automatic pause is turned into a manual one
        /// instead of resuming.
        /// </summary>
        private void MenuMediaPlayPause_Click()
        {
            if (PlayingState == PlayingStates.AutoPaused)
            {
                try
                {
                    // The state is set before the call, so it becomes ManualPaused even if pause
                    // throws.
                    PlayingState = PlayingStates.ManualPaused;
                    wmp.controls.pause();
                }
                catch (Exception) { }
            }
            else
            {
                // Player states other than the four listed fall through with no action.
                switch (wmp.playState)
                {
                    case WMPLib.WMPPlayState.wmppsPaused:
                    case WMPLib.WMPPlayState.wmppsStopped:
                    case WMPLib.WMPPlayState.wmppsReady:
                        try
                        {
                            wmp.controls.play();
                            PlayingState = PlayingStates.Playing;
                        }
                        catch (Exception) { }
                        break;
                    case WMPLib.WMPPlayState.wmppsPlaying:
                        try
                        {
                            wmp.controls.pause();
                            PlayingState = PlayingStates.ManualPaused;
                        }
                        catch (Exception) { }
                        break;
                }
            }
        }

        /// <summary>
        /// Stops the player (aborts rendering)
        /// </summary>
        public void Stop()
        {
            // Unlike the other controls, this call is not wrapped, so a player exception reaches
            // the caller and PlayingState keeps its old value.
            wmp.controls.stop();
            PlayingState = PlayingStates.Stopped;
        }

        /// <summary>
        /// Called if window is hidden, change state from play to pause
        /// </summary>
        public void AutoPause()
        {
            // Only a running player is paused. The separate AutoPaused state lets the toggle tell
            // this pause apart from a user's pause.
            if (PlayingState == PlayingStates.Playing)
            {
                try
                {
                    wmp.controls.pause();
                    PlayingState = PlayingStates.AutoPaused;
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Returns or sets the volume of the media player
        /// </summary>
        public int Volume
        { 
            get {
                // Unguarded, unlike the setter, which silently ignores values the player rejects.
                return wmp.settings.volume;
            } 
            set {
                try {
                    wmp.settings.volume = value;
                } catch (Exception) { }
            } 
        }

        /// <summary>
        /// Current media
        /// </summary>
        public WMPLib.IWMPMedia CurrentMedia { get { return wmp.currentMedia; } }

       
    }
}
