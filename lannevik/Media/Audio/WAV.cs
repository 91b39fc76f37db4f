/*
 * Plays wav files through one SoundPlayer per instance. Paths containing ':' are used as given;
 * others are resolved by SpecialPathes.AutoPath. Errors are swallowed.
 */
using System;
using System.Linq;
using System.Media;
using System.Windows.Forms;

using lannevik.IO;

namespace lannevik.Media.Audio
{
    public class WAV
    {
        SoundPlayer player = new SoundPlayer();

        public void Play(String PathFilename)
        {
            try
            {
                if (PathFilename.Contains(":"))
                {
                    player.SoundLocation = PathFilename;
                }
                else
                {
                    player.SoundLocation = SpecialPathes.AutoPath(PathFilename);
                }

                // SoundPlayer.Play loads and plays on another thread, so this returns without
                // waiting for the sound.
                player.Play();
            }

            catch (Exception)
            {

            }
        }
    }
}
