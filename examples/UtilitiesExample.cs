/*
 * Prints the application folder, every SpecialFolder value with its path and the encrypted-store
 * extension, then plays the startup sound and stops it.
 */
using System;
using com.Quabenor.LDSlim.Utils;

namespace Examples
{
    // Prints the application's folders and extensions and plays (through the stand-in) an event sound.
    public static class UtilitiesExample
    {
        public static void Run(string[] args)
        {
            Console.WriteLine("My Quabenor folder: " + Paths.MyQuabenorFolder);
            // Enum.GetValues lists every member, so a folder added to the enum is printed too.
            foreach (Paths.SpecialFolder f in Enum.GetValues(typeof(Paths.SpecialFolder)))
                Console.WriteLine("{0,-22} {1}", f, Paths.GetFolder(f));
            Console.WriteLine("encrypted store extension: " + Paths.GetExtension(Paths.SpecialExtension.EncryptedDB));
            SystemSoundPlayer.PlaySystemSound(SystemSoundPlayer.ESlimSounds.startup);
            SystemSoundPlayer.stopWave();
        }
    }
}
