/*
 * Tests for the static Paths helper and the event sound player. The first test checks folders
 * derived from the assembly folder and from the settable base folder, and it restores that base in
 * a finally block. The second test writes minimal .wav files into the audio folder and uses their
 * last-access times to tell which file was read.
 */
using System;
using System.IO;
using com.Quabenor.LDSlim.Utils;
using Xunit;

namespace Quabenor.Tests.Utilities
{
    /// <summary>
    /// xUnit runs this class one test at a time with the other classes in the "Paths" collection,
    /// because the tests change the static Paths state.
    /// </summary>
    [Collection("Paths")]
    public class UtilitiesTests
    {
        [Fact]
        public void U1_AppFoldersAndExtensions()
        {
            string exe = Path.GetDirectoryName(typeof(Paths).Assembly.Location);
            Assert.Equal(exe, Paths.GetFolder(Paths.SpecialFolder.ExecutableFolder));
            Assert.Equal(Path.Combine(exe, "Audio"), Paths.GetFolder(Paths.SpecialFolder.Audio));
            // The test expects fixed extensions for the encrypted and decrypted database kinds.
            Assert.Equal(".lsed", Paths.GetExtension(Paths.SpecialExtension.EncryptedDB));
            Assert.Equal(".xml", Paths.GetExtension(Paths.SpecialExtension.DecryptedDB));

            string old = Paths.MyQuabenorFolder;
            try
            {
                // Data, library and update folders are expected under the base folder, not under
                // the assembly folder.
                Paths.MyQuabenorFolder = "/tmp/mq";
                Assert.Equal(Path.Combine("/tmp/mq", "Data"), Paths.GetFolder(Paths.SpecialFolder.Data));
                Assert.Equal(Path.Combine("/tmp/mq", "Library", "Paperless"), Paths.GetFolder(Paths.SpecialFolder.PaperLessLibrary));
                Assert.Equal(Path.Combine("/tmp/mq", "Updates", "History"), Paths.GetFolder(Paths.SpecialFolder.UpdateHistory));
            }
            finally { Paths.MyQuabenorFolder = old; }
        }

        [Fact]
        public void U2_PlaysAndStopsEventSounds()
        {
            string audio = Paths.GetFolder(Paths.SpecialFolder.Audio);
            Directory.CreateDirectory(audio);
            try
            {
                // A 44-byte buffer in which only the RIFF and "WAVEfmt " tags are set. The rest
                // stays zero.
                var wav = new byte[44];
                System.Text.Encoding.ASCII.GetBytes("RIFF").CopyTo(wav, 0);
                System.Text.Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(wav, 8);
                var old = new DateTime(2000, 1, 1);
                foreach (string name in new[] { "error.wav", "DataStop.wav" })
                {
                    File.WriteAllBytes(Path.Combine(audio, name), wav);
                    // Each file's access time is moved to a fixed past value, so that any later
                    // read shows up as a newer time.
                    File.SetLastAccessTime(Path.Combine(audio, name), old);
                }
                SystemSoundPlayer.PlaySystemSound(SystemSoundPlayer.ESlimSounds.Error);
                // The startup sound has no file written for it.
                SystemSoundPlayer.PlaySystemSound(SystemSoundPlayer.ESlimSounds.startup);
                SystemSoundPlayer.stopWave();
                //  only the sound's own .wav is read (its access time moves); a missing one is skipped
                Assert.True(File.GetLastAccessTime(Path.Combine(audio, "error.wav")) > old);
                Assert.Equal(old, File.GetLastAccessTime(Path.Combine(audio, "DataStop.wav")));
            }
            finally { Directory.Delete(audio, true); }
        }
    }
}
