/*
 * Tests for the static logger. They cover filtering by level, the prefixes and padding each kind
 * of entry gets, writing to another file, trimming a log file, and closing and reopening the log.
 * Each test points the logger at a fresh temporary folder and file name, and Dispose puts the
 * defaults back. The class shares static state, so it runs in the "Logger" collection.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using Log = GARTATRO.Common.Util.Logger.Logger;

namespace Quabenor.Tests.Logger
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another. This keeps other tests in this
    /// collection from changing the static logger settings while these tests run.
    /// </summary>
    [Collection("Logger")]
    public class LoggerTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format (32 hex digits) gives every test instance its own folder.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "logtest_" + Guid.NewGuid().ToString("N"));

        public LoggerTests()
        {
            // Closes any file already open before the folder and name change, so later writes go
            // to the new path.
            Log.CloseLog();
            Log.LogFolder = _dir;
            Log.LogFileName = "test.log";
        }

        public void Dispose()
        {
            // Closes the log before deleting the folder, so the folder is not deleted while the
            // logger still has test.log open. Then it restores level ALL, the assembly folder
            // (null) and "Application.log".
            Log.CloseLog();
            Log.LogLevel = Log.ELogLevel.ALL;
            Log.LogFolder = null;
            Log.LogFileName = "Application.log";
            Directory.Delete(_dir, true);
        }

        string Written()
        {
            // Closing flushes and releases test.log so that its whole content can be read.
            Log.CloseLog();
            return File.ReadAllText(Path.Combine(_dir, "test.log"));
        }

        [Fact]
        public void L1_LogsErrorsCategoriesAndTimingsByLevel()
        {
            Log.LogLevel = Log.ELogLevel.ALL;
            Log.LogError("disk full");
            Log.LogCategory("pen docked", "Connection");
            Log.LogTiming("sync", "Transfer", TimeSpan.FromMilliseconds(12));
            // From here on only errors are written. The category and timing lines that follow must
            // not appear.
            Log.LogLevel = Log.ELogLevel.Error;
            Log.LogCategory("hidden", "Connection");
            Log.LogTiming("hidden too", "Transfer", TimeSpan.FromMilliseconds(1));
            string other = Path.Combine(_dir, "other.log");
            Log.LogError("elsewhere", other);
            Log.LogError(new InvalidOperationException("bad state"));

            string text = Written();
            Assert.Contains("*** elsewhere", File.ReadAllText(other));
            Assert.DoesNotContain("elsewhere", text);
            Assert.Contains("*** disk full", text);
            // Category names are padded inside the brackets to 20 characters: "Connection" is 10
            // characters plus 10 spaces, and "Transfer" is 8 plus 12.
            Assert.Contains("[Connection          ] pen docked", text);
            Assert.Contains("[Transfer            ] 12 Milliseconds. sync", text);
            Assert.Contains("*** bad state", text);
            Assert.DoesNotContain("hidden", text);
        }

        [Fact]
        public void L2_TrimsAndClosesTheLog()
        {
            string file = Path.Combine(_dir, "big.log");
            // The file is 3 << 20 = 3,145,728 bytes.
            var data = Enumerable.Range(0, 3 << 20).Select(i => (byte)('a' + i % 26)).ToArray();
            File.WriteAllBytes(file, data);
            Log.ManageLogFile(file);
            var kept = File.ReadAllBytes(file);
            // The test expects the last (2 << 20) − 262144 = 1,835,008 bytes to be kept, and they
            // must be the file's tail.
            Assert.Equal((2 << 20) - 262144, kept.Length);
            Assert.Equal(data.Skip(data.Length - kept.Length).ToArray(), kept);

            // a log of its own, which no other test's messages reach while it is trimmed
            string active = Path.Combine(_dir, "active.log");
            File.WriteAllBytes(active, data);
            Log.LogError("before trim", active);
            // The log is trimmed while it is also the target of writes. The write after the trim
            // must still land in the file.
            Log.ManageLogFile(active);
            Log.LogError("after trim", active);
            Log.CloseLog();
            Assert.Contains("after trim", File.ReadAllText(active));

            Log.LogError("before close");
            Log.CloseLog();
            // After CloseLog and the deletion of the file, the next LogError has to create
            // test.log again. So the new file holds only "after close".
            File.Delete(Path.Combine(_dir, "test.log"));
            Log.LogError("after close");
            Assert.DoesNotContain("before close", Written());
        }

        [Fact]
        public void DefaultFolderIsTheAssemblysFolder()
        {
            // Setting null makes the folder fall back to the directory of the logger's assembly.
            Log.LogFolder = null;
            Assert.Equal(Path.GetDirectoryName(typeof(Log).Assembly.Location), Log.LogFolder);
        }
    }
}
