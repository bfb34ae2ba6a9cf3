/*
 * Waits up to 5 s for a pen to dock, then reads its penlets, installs and removes a penlet, pulls
 * a change list and the session list, and uploads a firmware file. The docked handler stores the
 * pen and signals an AutoResetEvent that Run waits on. The same event is waited on again after the
 * firmware upload, for a second docking.
 */
using System;
using System.IO;
using System.Threading;
using GARTATRO.LDSlim.PulseAccessSDK;
using GARTATRO.LDSlim.PulseAccessSDK.Interop;

namespace Examples
{
    // A pen docks (the pen stand-in), is read, gets a penlet installed and removed, its data pulled, its firmware updated.
    public static class PenExample
    {
        public static void Run(string[] args)
        {
            string dir = Path.Combine(Path.GetTempPath(), "penexample_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // AutoResetEvent resets after each successful wait, so the second WaitOne needs a new
            // docking signal.
            var docked = new AutoResetEvent(false);
            HardwarePen pen = null;
            var conn = PenConnection.CreateInstance();
            // Runs on whichever thread raises OnPenDocked. pen is written before Set, so Run sees
            // it once WaitOne returns.
            conn.OnPenDocked += p => { pen = p; Console.WriteLine("docked: pen " + p.PenID + ", firmware " + p.FirmwareVersion); docked.Set(); };
            conn.OnPenUnDocked += sn => Console.WriteLine("undocked: pen " + sn);
            conn.InitilizeDeviceListening();
            if (!docked.WaitOne(5000)) { Console.WriteLine("no pen"); return; }

            // Called with true before the loop below reads pen.Penlets.
            PenData.UpdatePenData(pen, true);
            foreach (var p in pen.Penlets) Console.WriteLine("penlet: " + p.PenletName + " (" + p.UniqueID + ") " + p.FullPath);

            string jar = Path.Combine(dir, "Clock.jar");
            File.WriteAllText(jar, "com.example.Clock\n");
            Console.WriteLine("install Clock.jar: " + PenletManager.InstallPenlet(pen, jar) + ", penlets now " + pen.PenletCount);
            Console.WriteLine("uninstall com.example.Clock: " + PenletManager.UninstallPenlet(pen, "com.example.Clock") + ", penlets now " + pen.PenletCount);

            // time starts at 0 and is passed by ref. The call writes back the pen time that is
            // printed on the same line.
            ulong time = 0;
            string changes = Path.Combine(dir, "changes.xml");
            Console.WriteLine("change list: " + PenData.GetChangeList(pen.PenHandle, ref time, changes) + " (pen time " + time + ")");
            Console.Write(File.ReadAllText(changes));
            Console.WriteLine("sessions: " + string.Join(",", PenData.ListSessions(pen.PenHandle)));

            string fw = Path.Combine(dir, "pen.dfu");
            File.WriteAllText(fw, "2.4.0\nfirmware image");
            Console.WriteLine("firmware update: " + new DfuManager().UploadFirmware(pen, fw));
            docked.WaitOne(5000);
            Directory.Delete(dir, true);
        }
    }
}
