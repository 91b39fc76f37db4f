/*
 * Declares how a caller drives one loaded media file: load and unload, play, pause and stop, seek
 * to an absolute time or step by seconds, and set the rate and volume.
 */
using System;

namespace lannevik.Media.Audio
{
    /// <summary>
    /// A player of one media file at a time.
    /// </summary>
    public interface IMediaPlayer
    {
        PlayingStates PlayingState { get; set; }
        void Load(string PathFilename);
        void Unload();
        TimeSpan Duration { get; }
        TimeSpan TimeCode { get; set; }
        void Goto(TimeSpan Time);
        void StepBack(double Seconds);
        void StepForward(double Seconds);
        double PlayRate { set; }
        void Play();
        void Pause();
        void Stop();
        void AutoPause();
        int Volume { get; set; }
    }
}
