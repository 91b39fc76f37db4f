/*
 * Static front for short interface signals and for playing files. It holds one shared WAV player
 * and one shared MP3 player. Named signals play wav files from a relative Sounds folder or Windows
 * system sounds. Play picks the player by file extension. Because the MP3 player is a single
 * instance, starting a new MP3 closes the one already playing.
 */
using System;

namespace lannevik.Media.Audio
{
    static public class Sound
    {
        /// <summary>
        /// Shared by all calls, so only one MP3 plays at a time.
        /// </summary>
        static MediaCenterInterfacePlayer mp3 = new MediaCenterInterfacePlayer();
        static WAV wav = new WAV();

        static public void Fail()
        {
            wav.Play("Sounds\\signal_fail.wav");
        }
        static public void Warn()
        {
            System.Media.SystemSounds.Exclamation.Play();
        }
        static public void Ok()
        {
            System.Media.SystemSounds.Asterisk.Play();
        }
        static public void Info()
        {
            wav.Play("Sounds\\signal_info.wav");
        }
        static public void SignalLight()
        {
            wav.Play("Sounds\\signal_light.wav");
        }
        static public void Attention()
        {
            wav.Play("Sounds\\signal_attention.wav");
        }
        static public void Done()
        {
            wav.Play("Sounds\\signal_well.wav");
        }

        static public void PlayWav(string PathFilename)
        {
            try
            {
                wav.Play(PathFilename);
            }
            catch (Exception)
            {
                
            }
        }

        static public void PlayMP3(string PathFilename)
        {
            try
            {
                mp3.Play(PathFilename, false);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// The text from the last '.' is compared to ".mp3" ignoring case, e.g. "intro.MP3" goes to
        /// the MP3 player and anything else to the WAV player. A name without a dot makes Substring
        /// throw, the catch swallows it, and nothing plays.
        /// </summary>
        static public void Play(string PathFilename)
        {
            try
            {
            int idx = PathFilename.LastIndexOf('.');

            if (PathFilename.Substring(idx).ToLower() == ".mp3")
                PlayMP3(PathFilename);
            else
                PlayWav(PathFilename);
            }
            catch (Exception)
            {
                
            }            
        }


    }
}
