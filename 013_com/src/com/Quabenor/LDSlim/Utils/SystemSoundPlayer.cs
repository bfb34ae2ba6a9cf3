/*
 * Plays the application's notification sounds by mapping each sound enum value to a .wav file in
 * the Audio folder under the executable folder, then handing that path to the Windows PlaySound
 * function. Playback is asynchronous, so calls return at once, and a sound whose file is missing
 * is skipped without error. stopWave purges whatever is playing.
 */
using System.Runtime.InteropServices;
using System.IO;


namespace com.Quabenor.LDSlim.Utils
{
    public class SystemSoundPlayer
    {
        public enum ESlimSounds
        {
            SearchStarted,
            SearchCompleted,
            Error,
            DownloadComplete,
            startup,
            shutdown,
            TransferComplete,
			PenDownActiveInk,
			RetirementComplete
        }

		/// <summary>
		/// Flags for PlaySound: SND_FILENAME marks the first argument as a file path, SND_ASYNC
		/// returns before playback ends, and SND_PURGE stops playing sounds.
		/// </summary>
		const int SND_ASYNC = 0x0001;
		const int SND_FILENAME = 0x00020000;
		const int SND_PURGE = 0x0040;

		[DllImport("WinMM.dll", EntryPoint = "PlaySound")]
		private static extern bool PlaySound(string fname, int Mod, int flag);

		public static void PlaySystemSound(ESlimSounds snd)
        {
            string filename = null;
            switch (snd)
            {
				case ESlimSounds.PenDownActiveInk:
					filename = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Audio), "SL_Ack.wav");
					break;

                case ESlimSounds.SearchCompleted:
                    filename = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Audio), "SearchComplete.wav");
                    break;
                case ESlimSounds.SearchStarted:
                    filename = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Audio), "SearchStarted.wav");
                    break;
                case ESlimSounds.DownloadComplete:
                    filename = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Audio), "DownloadComplete.wav");
                    break;
                case ESlimSounds.TransferComplete:
                    filename = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Audio), "DataStop.wav");
                    break;
                case ESlimSounds.startup:
                    filename = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Audio), "Startup.wav");
                    break;
                case ESlimSounds.shutdown:
                    filename = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Audio), "shutdown.wav");
                    break;
				case ESlimSounds.Error:
					filename = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Audio), "error.wav");
					break;
				// RetirementComplete reuses SearchComplete.wav, so both events sound the same.
				case ESlimSounds.RetirementComplete:
					filename = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Audio), "SearchComplete.wav");
					break;
            }

            // A value outside the enum leaves filename null and plays nothing, and a listed sound
            // whose file is absent is skipped rather than passed to PlaySound.
            if (filename != null && File.Exists(filename))
                PlayWave(filename);

        }

		private static void PlayWave(string filename)
		{
			// The module argument is 0 because the sound comes from a file rather than a resource.
			PlaySound(filename, 0, SND_FILENAME | SND_ASYNC);
		}

		public static void stopWave()
		{
			// Passing null as the sound name together with SND_PURGE stops the sound that PlayWave
			// started asynchronously.
			PlaySound(null, 0, SND_PURGE);
		}

		private static readonly object PlayPenDownSoundLock = new object();

		public static void PlayPenDownSound()
		{
		}

    }




}
