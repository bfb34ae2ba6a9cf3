using System;
using System.IO;
using GARTATRO.Common.Util.Logger;

namespace Examples
{
    // Logs an error, a category line and a timing into a temp folder, then prints the log.
    public static class LoggerExample
    {
        public static void Run(string[] args)
        {
            Logger.LogFolder = Path.Combine(Path.GetTempPath(), "logger_example");
            Logger.LogFileName = "example.log";
            Logger.LogLevel = Logger.ELogLevel.ALL;
            Logger.LogError("could not open notebook");
            Logger.LogCategory("pen docked", "Connection");
            Logger.LogTiming("synchronised", "Transfer", TimeSpan.FromMilliseconds(42));
            Logger.ManageLogFile();
            Logger.CloseLog();
            Console.Write(File.ReadAllText(Path.Combine(Logger.LogFolder, Logger.LogFileName)));
        }
    }
}
