/*
 * Plays game sounds in two ways: PlaySound calls the native PlaySound in coredll.dll with a file
 * path, and the V3 methods use SoundPlayer. PlayLoopingSoundV3 loads an embedded resource from
 * GameFrameworkStatics.GameAssembly, stores its player in _players under a new Guid and returns
 * that Guid. StopLoopingSoundV3 and RestartLoopingSoundV3 then use the Guid to find the player.
 * The play paths check GameFrameworkStatics.Soundvolume first and skip playback when it is OFF.
 * Volume converts between SoundVolumes and the raw native wave-out volume, and Exit stops and
 * disposes every registered player.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Media;
using System.IO;

namespace RenraRix.GameFramework.Sys
{
    static class Sound
    {
        /// <summary>
        /// Values are combined with bitwise OR and cast to int to form the flags argument of
        /// MobilePlaySound.
        /// </summary>
        [Flags]
        public enum PlaySoundFlags : int
        {
            SND_SYNC = 0x0000,  /* play synchronously (default) */
            SND_ASYNC = 0x0001,  /* play asynchronously */
            SND_NODEFAULT = 0x0002,  /* silence (!default) if sound not found */
            SND_MEMORY = 0x0004,  /* pszSound points to a memory file */
            SND_LOOP = 0x0008,  /* loop the sound until next sndPlaySound */
            SND_NOSTOP = 0x0010,  /* don't stop any currently playing sound */
            SND_NOWAIT = 0x00002000, /* don't wait if the driver is busy */
            SND_ALIAS = 0x00010000, /* name is a registry alias */
            SND_ALIAS_ID = 0x00110000, /* alias is a predefined id */
            SND_FILENAME = 0x00020000, /* name is file name */
            SND_RESOURCE = 0x00040004, /* name is resource name or atom */
        }
        
        /// <summary>
        /// Only PlaySound below calls this, and it always passes IntPtr.Zero as the module handle
        /// and ignores the return code.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "PlaySound", SetLastError = true)]
        private static extern int MobilePlaySound(string szSound, IntPtr hMod, int flags);

        [DllImport("coredll.dll", EntryPoint = "waveOutSetVolume", SetLastError = true)]
        internal static extern int waveOutSetVolume(IntPtr device, int volume);

        /// <summary>
        /// The Volume getter calls this with IntPtr.Zero as the device and reads the level from the
        /// ref argument.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "waveOutGetVolume", SetLastError = true)]
        internal static extern int waveOutGetVolume(IntPtr device, ref int volume);

        /// <summary>
        /// Holds looping players under the Guid that PlayLoopingSoundV3 returns; no entry is
        /// removed on its own, and Exit sets the whole field to null.
        /// </summary>
        public static Dictionary<Guid, SoundPlayer> _players = new Dictionary<Guid,SoundPlayer>();

        public static void PlaySound(string filename, bool looping)
        {
            if (GameFrameworkStatics.Soundvolume == SoundVolumes.OFF) return;

            // Both branches pass SND_ASYNC, which SND_LOOP requires, and SND_FILENAME makes the
            // string a file path.
            if (looping)
                MobilePlaySound(filename, IntPtr.Zero, (int)(PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_LOOP | PlaySoundFlags.SND_ASYNC));
            else
                MobilePlaySound(filename, IntPtr.Zero, (int)(PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC));
        }

        /// <summary>
        /// Plays a sound file using a SoundPlayer
        /// </summary>
        public static void PlaySoundV3(string filename)
        {
            if (GameFrameworkStatics.Soundvolume == SoundVolumes.OFF) return;

            // This player is not stored in _players, so it can't be stopped later; SoundLocation
            // takes a file path, unlike the resource name used for looping sounds.
            SoundPlayer sp = new SoundPlayer();
            sp.SoundLocation = filename;
            sp.Play();
        }

        /// <summary>
        /// Returns a GUID to control the sound
        /// </summary>
        public static Guid PlayLoopingSoundV3(string filename)
        {
            Guid returnValue = Guid.NewGuid();
            SoundPlayer sp = new SoundPlayer();
            // Here filename is a manifest resource name in the game assembly, not a path on disk.
            sp.Stream = GameFrameworkStatics.GameAssembly.GetManifestResourceStream(filename);
            // With sound off the player is kept silent, for RestartLoopingSoundV3 once it is on.
            if (GameFrameworkStatics.Soundvolume != SoundVolumes.OFF)
                sp.PlayLooping();
            _players[returnValue] = sp;
            return returnValue;
        }

        public static void StopLoopingSoundV3(Guid id)
        {
            // Unknown ids and calls made after Exit are ignored, and a stopped player stays
            // registered so RestartLoopingSoundV3 can resume it.
            if (_players == null || !_players.ContainsKey(id)) return;
            _players[id].Stop();
        }

        public static void RestartLoopingSoundV3(Guid id)
        {
            if (GameFrameworkStatics.Soundvolume == SoundVolumes.OFF) return;
            if (_players == null || !_players.ContainsKey(id)) return;
            _players[id].PlayLooping();
        }

        public static SoundVolumes Volume
        {
            get
            {
                int volume = 0;
                waveOutGetVolume(IntPtr.Zero, ref volume);
                // Only an exact match of one of the six SoundVolumes values maps to a level; any
                // other raw value, such as 5, returns OFF.
                switch (volume)
                {
                    case (int)SoundVolumes.OFF:
                        return SoundVolumes.OFF;
                    case (int)SoundVolumes.LOW:
                        return SoundVolumes.LOW;
                    case (int)SoundVolumes.NORMAL:
                        return SoundVolumes.NORMAL;
                    case (int)SoundVolumes.MEDIUM:
                        return SoundVolumes.MEDIUM;
                    case (int)SoundVolumes.HIGH:
                        return SoundVolumes.HIGH;
                    case (int)SoundVolumes.VERY_HIGH:
                        return SoundVolumes.VERY_HIGH;
                    default:
                        return SoundVolumes.OFF;
                }

            }
            set
            {
                // Sends the enum's raw integer with IntPtr.Zero as the device; for example,
                // VERY_HIGH sends -1.
                waveOutSetVolume(IntPtr.Zero, (int)value);
            }
        }

        public static void Exit()
        {
            foreach (KeyValuePair<Guid, SoundPlayer> pair in _players)
            {
                pair.Value.Stop();
                pair.Value.Dispose();
            }
            // With the field set to null, later Stop and Restart calls return early.
            _players = null;
        }
    }
}
