using System;
using System.IO;
using com.Quabenor.LDSlim.Utils;
using GARTATRO.LDSlim.Utils;

namespace Examples
{
    // Update plug-in (004), the host's part: Updater.dll in its own AppDomain, reached as IAppUpdate;
    // runs the 1.7 -> 1.14 update on a plain notebook store made in a temp folder.
    public static class UpdaterExample
    {
        public static void Run(string[] args)
        {
            string root = Path.Combine(Path.GetTempPath(), "updater_example"), data = Path.Combine(root, "Data");
            if (Directory.Exists(root)) Directory.Delete(root, true);
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "Notebooks.xml"), "<Notebooks><Notebook id=\"1\" serialNo=\"A-1\" filename=\"/a.nb\"/><Notebook id=\"2\" serialNo=\"B-2\" filename=\"/b.nb\"/></Notebooks>");

            string bin = AppDomain.CurrentDomain.BaseDirectory;
            AppDomain domain = AppDomain.CreateDomain("Updater", null, new AppDomainSetup { ApplicationBase = bin });
            domain.SetData("root", root);
            domain.DoCallBack(UseRoot);   // the plug-in's stores are this example's temp folder
            IAppUpdate update = (IAppUpdate)domain.CreateInstanceFromAndUnwrap(Path.Combine(bin, "Updater.dll"), "Updater.Updater");

            Console.WriteLine("1.7 -> 1.14 managed: " + update.CheckUpdatesManaged("1.7", "1.14"));
            Console.WriteLine("1.0 -> 1.14 managed: " + update.CheckUpdatesManaged("1.0", "1.14"));
            Console.WriteLine("DoUpdate(1.7, 1.14): " + update.DoUpdate("1.7", "1.14"));
            foreach (string f in Directory.GetFiles(data))
                Console.WriteLine("  {0}: {1} bytes", Path.GetFileName(f), new FileInfo(f).Length);
        }

        static void UseRoot() { Paths.MyQuabenorFolder = (string)AppDomain.CurrentDomain.GetData("root"); }
    }
}
