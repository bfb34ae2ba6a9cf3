/*
 * Tests the updater plug-in by loading Updater.dll into a separate AppDomain and calling it only
 * through IAppUpdate. Load passes this test's folder into the new domain and points
 * Paths.MyQuabenorFolder at it there before the plug-in is created, so the plug-in's stores
 * resolve under the test folder. P1 checks which version pairs the updater accepts. P2 seeds plain
 * XML stores, runs DoUpdate, then reads the converted stores back through the DAL classes.
 */
using System;
using System.IO;
using System.Linq;
using com.Quabenor.LDSlim.DAL;
using com.Quabenor.LDSlim.Utils;
using GARTATRO.LDSlim.Utils;
using Xunit;

namespace Quabenor.Tests.DataStores
{
    /// <summary>
    /// xUnit runs test classes that share one collection name one after another, not in parallel.
    /// </summary>
    [Collection("Paths")]
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own random folder.
        /// </summary>
        readonly string Root = Path.Combine(Path.GetTempPath(), "upd_" + Guid.NewGuid().ToString("N"));
        AppDomain dom;

        // The host's part: Updater.dll in its own AppDomain, reached as IAppUpdate.
        IAppUpdate Load()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            dom = AppDomain.CreateDomain("updater", null, new AppDomainSetup { ApplicationBase = bin });
            // UseRoot runs inside the new domain, where this instance's fields cannot be reached,
            // so the folder travels as named domain data and UseRoot is static.
            dom.SetData("root", Root);
            dom.DoCallBack(UseRoot);   // test input: the plug-in's stores live under this test's folder
            return (IAppUpdate)dom.CreateInstanceFromAndUnwrap(Path.Combine(bin, "Updater.dll"), "Updater.Updater");
        }

        static void UseRoot() { Paths.MyQuabenorFolder = (string)AppDomain.CurrentDomain.GetData("root"); }

        public void Dispose()
        {
            // Any exception is ignored, for example when nothing ever created Root, as in P1.
            try { Directory.Delete(Root, true); } catch { }
        }

        [Fact]
        public void P1_CheckUpdatesManaged()
        {
            var upd = Load();
            Assert.True(upd.CheckUpdatesManaged("1.7", "1.14"));
            Assert.True(upd.CheckUpdatesManaged("1.13", "1.14"));
            // 1.6 is not accepted as a source version, and 1.14 to 1.15 is not a step DoUpdate
            // performs.
            Assert.False(upd.CheckUpdatesManaged("1.6", "1.14"));
            Assert.False(upd.DoUpdate("1.14", "1.15"));
        }

        [Fact]
        public void P2_DoUpdate_PlainStoresBecomeEncrypted()
        {
            string data = Path.Combine(Root, "Data");
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "Notebooks.xml"), "<Notebooks><Notebook id=\"1\" serialNo=\"A\" filename=\"/a.nb\"/><Notebook id=\"2\" serialNo=\"B\" filename=\"/b.nb\"/></Notebooks>");
            File.WriteAllText(Path.Combine(data, "Queue.xml"), "<Queue><File id=\"1\" filename=\"f.bin\" type=\"1\"/><File id=\"2\"/></Queue>");
            File.WriteAllText(Path.Combine(data, "Sessions.xml"), "<Sessions/>");
            File.WriteAllText(Path.Combine(data, "Sessions.lsed"), "already encrypted");

            Assert.True(Load().DoUpdate("1.7", "1.14"));

            // Both stores that had only .xml now exist only as .lsed; Sessions.xml remains beside
            // the Sessions.lsed that was already there.
            Assert.Equal(new[] { "Notebooks.lsed", "Queue.lsed", "Sessions.lsed", "Sessions.xml" }, Directory.GetFiles(data).Select(Path.GetFileName).OrderBy(f => f));
            var nb = NotebookDAL.CreateInstance();
            // DBName keeps the .xml name although only the .lsed file exists, so the DAL finds the
            // encrypted store from that name.
            nb.DBName = Path.Combine(data, "Notebooks.xml"); nb.ForceDBReload = true;
            Assert.Equal(new[] { "A", "B" }, nb.SelectAllItems().Select(n => n.NotebookSerialNo).OrderBy(s => s));
            var q = QueueDAL.CreateInstance();
            q.DBName = Path.Combine(data, "Queue.xml"); q.ForceDBReload = true;
            Assert.Equal(new[] { "f.bin", null }, q.SelectAllItems().OrderBy(f => f.ID).Select(f => f.FileName));   // a missing field is skipped
        }
    }
}
