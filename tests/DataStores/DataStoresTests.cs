/*
 * Tests the XML-backed data access layers against files in a per-test temp folder. Each test
 * points a singleton DAL at its own file, saves models marked new or modified, and reads them back
 * through the DAL's queries. Several steps save under de-DE and read under en-US, which shows that
 * dates and fractional seconds are stored independently of the current culture. Further checks
 * cover encryption on disk, change events and bound lists, importing, error and not-found
 * handling, and when the loaded document is cached or reread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using com.Quabenor.LDSlim.DAL;
using com.Quabenor.LDSlim.Model;
using com.Quabenor.LDSlim.Utils;
using Xunit;

namespace Quabenor.Tests.DataStores
{
    [Collection("Paths")]
    public class DataStoresTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own folder and stores
        /// never share files across tests.
        /// </summary>
        readonly string Dir = Path.Combine(Path.GetTempPath(), "ds_" + Guid.NewGuid().ToString("N"));
        public DataStoresTests() { Directory.CreateDirectory(Dir); }
        public void Dispose() { try { Directory.Delete(Dir, true); } catch { } }

        // The DALs are singletons: point one at this test's folder (its own DBName setter) and reload from there.
        T At<T>(T dal, string file) where T : BaseXMLDAL { dal.DBName = Path.Combine(Dir, file); dal.ForceDBReload = true; return dal; }

        /// <summary>
        /// Marks a model as new so UpdateModel inserts it and assigns an ID instead of updating an
        /// existing row.
        /// </summary>
        static T New<T>(T m) where T : BaseModel { m.IsNew = true; return m; }

        /// <summary>
        /// Writes xml straight to the DAL's file, encrypted with DES under the DAL's own key and
        /// IV. This lets tests plant store contents, malformed rows included, that the DAL must
        /// then decrypt and parse.
        /// </summary>
        internal static void WriteEncrypted(BaseXMLDAL dal, string xml)
        {
            using (var cs = new CryptoStream(File.Create(dal.DBName), new DESCryptoServiceProvider().CreateEncryptor(dal.GetEncryptKey(), dal.GetEncryptIV()), CryptoStreamMode.Write))
            { byte[] b = Encoding.UTF8.GetBytes(xml); cs.Write(b, 0, b.Length); }
        }

        // A step run under another regional culture: a store written under one and read under another.
        static void In(string culture, Action step)
        {
            // Culture is set per thread and restored in finally, so a failing step cannot leave
            // de-DE active for later tests on this thread.
            var old = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
            try { step(); } finally { System.Threading.Thread.CurrentThread.CurrentCulture = old; }
        }

        // A caller's own store: no HydrateItem of its own, and the create text it is given.
        class OwnDAL : GenericalDAL<BundleModel>
        {
            readonly string create;
            /// <summary>
            /// The path is split into folder and file name for the base constructor, and
            /// GetCreateText returns whatever text was passed in, null included.
            /// </summary>
            public OwnDAL(string file, string createText) : base(Path.GetDirectoryName(file), Path.GetFileName(file), "Bundle", "entry", "filename") { create = createText; }
            protected override string GetCreateText() => create;
        }

        /// <summary>
        /// Each notebook covers 100 page addresses, from start to start + 99, which the page
        /// address lookups in D2 rely on.
        /// </summary>
        static NotebookModel Nb(string guid, string pen, ulong start, bool retired = false) => New(new NotebookModel
        {
            NotebookSerialNo = guid, NotebookName = "N" + guid, FileName = "/lib/" + guid + ".nb", SourceID = pen,
            NotebookSource = NotebookModel.ENoteBookSource.Pen, DateAddedToLibrary = new DateTime(2020, 1, 1), StartPageAddress = start, EndPageAddress = start + 99, IsRetired = retired
        });

        static PenAppModel App(string name, string pen) => New(new PenAppModel
        {
            Name = name, FileName = name + ".app", PenID = pen, SizeInKB = 5, CreationDate = new DateTime(2020, 1, 2),
            AppType = PenAppModel.EAppType.Application, Status = PenAppModel.StatusTypes.OnPen
        });

        static SessionListModel Ses(string guid, string pen, bool pages) => New(new SessionListModel
        {
            SessionGUID = guid, PenSerial = pen, HasPages = pages, SessionName = "s" + guid, SessionPenID = 9,
            Recorded = new DateTime(2022, 1, 1), Duration = 60, SizeInKB = 3
        });

        [Fact]
        public void D1_ApplicationRecord()
        {
            var dal = At(ApplicationDAL.CreateInstance(), ApplicationDAL.APPDBNAME);
            ApplicationModel app = dal.SelectSingleItem();   // a missing store is made from its create text
            var when = new DateTime(2020, 5, 6, 7, 8, 9);
            app.InstallGUID = "g-1"; app.InstallDate = when; app.IsRegistered = true; app.LastRunVersion = "1.14"; app.IsModified = true;
            Assert.Equal(0, dal.UpdateModel(app));
            Assert.True(File.Exists(Path.Combine(Dir, "Application.lsed")));
            ApplicationModel back = dal.SelectSingleItem();
            Assert.Equal(("g-1", true, "1.14", when), (back.InstallGUID, back.IsRegistered, back.LastRunVersion, back.InstallDate));
            back.InstallDate = when.AddMilliseconds(500); back.IsModified = true;   // seconds with a fraction: decimal comma, then decimal point
            // The half second must survive a save under de-DE and a read under en-US, so the
            // stored time cannot depend on either culture's number format.
            In("de-DE", () => dal.UpdateModel(back));
            In("en-US", () => Assert.Equal(when.AddMilliseconds(500), dal.SelectSingleItem().InstallDate));
        }

        [Fact]
        public void D2_Notebooks()
        {
            var dal = At(NotebookDAL.CreateInstance(), NotebookDAL.NOTEBOOKDBNAME);
            NotebookModel a = Nb("A", "P1", 100), b = Nb("B", "P1", 200, true), c = Nb("C", "P2", 300);
            string inLibrary = Path.Combine(Paths.MyQuabenorFolder, "Notebook Library", "A.nb");   // stored as ~ and the rest
            a.FileName = inLibrary;
            dal.UpdateModels(new List<NotebookModel> { a, b, c });
            Assert.Equal(new[] { 1, 2, 3 }, new[] { a.NotebookID, b.NotebookID, c.NotebookID });
            // B is retired, so it is found only when the last argument is true.
            Assert.Equal(2, dal.SelectNotebookForGUID("P1", "B", true).NotebookID);
            Assert.Null(dal.SelectNotebookForGUID("P1", "B", false));
            // A lookup by the full library path matches the shortened stored form and returns the
            // path expanded again.
            Assert.Equal(inLibrary, dal.SelectNotebookByFileName(inLibrary).FileName);
            Assert.Equal(2, dal.SelectNotebookByFileName("/lib/B.nb").NotebookID);
            // 350 lies in C's range of 300 to 399 on pen P2. P1's notebooks cover only 100 to 299,
            // so the same address finds nothing there.
            Assert.Equal(3, dal.SelectNotebookByPageAddressAndPenID(350, "P2").NotebookID);
            Assert.Null(dal.SelectNotebookByPageAddressAndPenID(350, "P1"));
            Assert.Equal(new List<int> { 1, 2 }, dal.SelectNotebookIDsForPen("P1"));
            Assert.Equal(2, dal.SelectNotebooksForPen("P1").Count);
            // Of P1's two notebooks only A counts as active, because B is retired.
            Assert.Equal("A", dal.SelectActiveNotebooksForPen("P1").Single().NotebookSerialNo);

            a.NotebookName = "renamed"; dal.UpdateModel(a);
            c.IsDeleted = true; dal.UpdateModel(c);
            Assert.Equal("renamed", dal.SelectNotebookByID("1").NotebookName);
            // A row saved with IsDeleted set is removed, so looking up ID 3 returns null.
            Assert.Null(dal.SelectNotebookByID("3"));
        }

        [Fact]
        public void D3_PenAppsAndLibraryApps()
        {
            var apps = At(PenAppDAL.CreateInstance(), PenAppDAL.PENAPPDBNAME);
            var lib = At(PenLibraryAppDAL.CreateInstance(), PenLibraryAppDAL.PENAPPDBNAME);
            apps.UpdateModels(new List<PenAppModel> { App("a", "P1"), App("b", "P1"), App("c", "P2") });
            var l = App("lib", "P1");
            lib.UpdateModel(l);
            l.VersionOfFile = "2"; l.IsModified = true; lib.UpdateModel(l);   // its new ID came back: updated, not inserted again
            // Both the lookup by APP_ID and SelectSingleItem see the one updated row.
            Assert.Equal(("lib", "2"), (lib.SelectByField(PenLibraryAppDAL.APP_ID, l.ID.ToString()).Name, lib.SelectSingleItem().VersionOfFile));

            // This static call clears a and b from the apps store but leaves the P1 row in the
            // library store untouched.
            PenAppDAL.RemoveAllEntriesForPen("P1");
            Assert.Equal("c", apps.SelectAllItems().Single().Name);
            Assert.Single(lib.SelectAllItems());
            In("de-DE", () => { apps.UpdateModel(App("de", "P2")); lib.UpdateModel(App("de", "P2")); });   // day.month, read as month/day
            // Under de-DE, 2 January is written as 02.01; read as month/day it would become 1
            // February. Getting 2 January back shows that both stores read the date independently
            // of culture.
            In("en-US", () => Assert.Equal((new DateTime(2020, 1, 2), new DateTime(2020, 1, 2)), (apps.SelectByField(PenAppDAL.APP_NAME, "de").CreationDate, lib.SelectByField(PenLibraryAppDAL.APP_NAME, "de").CreationDate)));
        }

        [Fact]
        public void D4_PenCache()
        {
            var dal = At(PenCacheDAL.CreateInstance(), PenCacheDAL.DBNAME);
            var m = New(new PenCacheModel { GUID = "g1", PenSerial = "P1", Application = "app", ExtractedFilePath = "x/y", ExtractType = PenCacheModel.EExtractType.PaperProduct, TransferTime = 42 });
            dal.UpdateModel(m);
            dal.UpdateModel(New(new PenCacheModel { GUID = "g2", PenSerial = "P1", Application = "app", ExtractedFilePath = "z" }));
            // m already holds ID 1 from its insert, so this save updates that row instead of
            // adding a third.
            m.TransferTime = 43; m.IsModified = true; dal.UpdateModel(m);
            var back = dal.SelectByField(PenCacheDAL.CACHE_GUID, "g1");
            Assert.Equal((1, PenCacheModel.EExtractType.PaperProduct, 43UL, "x/y"), (back.ID, back.ExtractType, back.TransferTime, back.ExtractedFilePath));
            Assert.Equal(2, dal.SelectAllItems().Count);
        }

        [Fact]
        public void D5_TransferQueue()
        {
            var dal = At(QueueDAL.CreateInstance(), QueueDAL.QUEUE_DBNAME);
            var fw = New(new QueueModel { FileName = "fw.bin", Name = "fw", PenSerialNo = "P1", FileType = QueueModel.FileTypes.Firmware, CreationDate = new DateTime(2021, 3, 4, 5, 6, 7), SizeInKB = 12, FileVersion = "2.1", BundleID = 7 });
            var app = New(new QueueModel { FileName = "a.app", Name = "a", PenSerialNo = "P1", FileType = QueueModel.FileTypes.Application });
            dal.UpdateModels(new List<QueueModel> { fw, app });
            // The assigned IDs are written back into the model objects that were passed in.
            Assert.Equal((1, 2), (fw.ID, app.ID));
            fw.TransferStatus = QueueModel.TransferStatusType.Completed; fw.IsModified = true;
            dal.UpdateModel(fw);   // a second save updates the row, it does not insert it again
            var all = dal.SelectAllItems();
            Assert.Equal(2, all.Count);
            var back = all.Single(q => q.ID == 1);
            Assert.Equal((QueueModel.TransferStatusType.Completed, 7, "2.1", fw.CreationDate), (back.TransferStatus, back.BundleID, back.FileVersion, back.CreationDate));
            // The PenAppModel constructor maps a queue row: the firmware FileType becomes the
            // Firmware app type, PenSerialNo becomes PenID, and SizeInKB carries over.
            var pa = new PenAppModel(back);
            Assert.Equal((PenAppModel.EAppType.Firmware, "P1", 12), (pa.AppType, pa.PenID, pa.SizeInKB));
            // CreationDate includes a time of day; saving it under de-DE and reading it under
            // en-US must return it unchanged.
            In("de-DE", () => dal.UpdateModel(New(new QueueModel { FileName = "de.bin", CreationDate = fw.CreationDate })));
            In("en-US", () => Assert.Equal(fw.CreationDate, dal.SelectByField(QueueDAL.QUEUE_FILENAME, "de.bin").CreationDate));
        }

        [Fact]
        public void D6_Sessions()
        {
            var dal = At(SessionDAL.CreateInstance(), SessionDAL.SESSION_DBNAME);
            dal.UpdateModels(new List<SessionListModel> { Ses("g1", "P1", true), Ses("g2", "P1", false), Ses("g3", "P2", true) });
            Assert.Equal(2, dal.SelectSessionsForPen("P1").Count);
            Assert.Equal("g3", dal.SelectSessionByID(3).SessionGUID);
            Assert.Equal(1, dal.SelectSessionByGUID("g1", "P1").SessionID);
            // A GUID lookup also needs the pen to match: g1 is on P1, so asking for it on P2 finds
            // nothing.
            Assert.Null(dal.SelectSessionByGUID("g1", "P2"));
            Assert.Equal(2, dal.SelectPaperlessSessionByGUID("g2").SessionID);
            // Only sessions without pages count as paperless: g2 has HasPages false, while g1 has
            // pages and is not returned.
            Assert.Null(dal.SelectPaperlessSessionByGUID("g1"));
            // DeleteSession is static yet acts on the same store this instance reads, as the
            // lookups that follow show.
            SessionDAL.DeleteSession(2);
            Assert.Null(dal.SelectSessionByID(2));
            Assert.Equal(2, dal.SelectAllItems().Count);
        }

        [Fact]
        public void D7_SessionPages()
        {
            var dal = At(SessionPageDAL.CreateInstance(), "SessionPages.xml");
            // Three rows pairing session and page, (1, 10), (1, 11) and (2, 10), which receive
            // SessionPageIDs 1, 2 and 3.
            dal.UpdateModels(new[] { (1, 10), (1, 11), (2, 10) }.Select(p => New(new SessionPageModel { SessionID = p.Item1, PageID = p.Item2 })).ToList());
            // The static lookups see the rows saved through this instance: page 10 appears in
            // sessions 1 and 2.
            Assert.Equal(2, SessionPageDAL.SelectByPageID(10).Count);
            Assert.Equal(3, SessionPageDAL.SelectByPageIDAndSessionID(10, 2).Single().SessionPageID);
            Assert.Equal(10, dal.SelectBySessionID(1).PageID);
            Assert.Equal(new[] { 10, 11 }, dal.GetSessionIndexes(1).Select(p => p.PageID));
            Assert.Equal(2, dal.FindSessionPageModel(1, 11).SessionPageID);
            Assert.Null(dal.FindSessionPageModel(2, 11));
        }

        [Fact]
        public void D8_UserMetrics()
        {
            var dal = At(UserMetricsDAL.CreateInstance(), UserMetricsDAL.PAGEAPPDBNAME);
            // IncrementMetric counts up from nothing, so two calls give "2". SetMetric replaces
            // the value, so "5" wins. AddMetric adds a separate row.
            UserMetricsDAL.IncrementMetric(UserMetricsDAL.PEN_CRASH);
            UserMetricsDAL.IncrementMetric(UserMetricsDAL.PEN_CRASH);
            UserMetricsDAL.SetMetric("dock", "1", "P1", DateTime.Now);
            UserMetricsDAL.SetMetric("dock", "5", "P1", DateTime.Now);
            UserMetricsDAL.AddMetric("note", "x", "P2", new DateTime(2020, 1, 1));
            // Between StartPending and CloseAndSavePending, increments are held back: the pending
            // metric is absent from the store until the close saves it, and the text then shows
            // its value as 2.
            dal.StartPending();
            UserMetricsDAL.IncrementMetric("pending");
            UserMetricsDAL.IncrementMetric("pending");
            Assert.Null(dal.SelectByField(UserMetricsDAL.METRICS_NAME, "pending"));
            dal.CloseAndSavePending(false);
            Assert.Equal("2", dal.SelectByField(UserMetricsDAL.METRICS_NAME, UserMetricsDAL.PEN_CRASH).Value);
            Assert.Equal("5", dal.SelectByField(UserMetricsDAL.METRICS_NAME, "dock").Value);
            // Four rows: the crash counter, dock, note and pending.
            Assert.Equal(4, dal.SelectAllItems().Count);
            string text = dal.GetMetricsAsText();
            Assert.Contains("<Metrics version=\"1.3\"", text);
            Assert.Contains("name=\"pending\" value=\"2\"", text);
        }

        [Fact]
        public void D9_Bundles()
        {
            string path = Path.Combine(Dir, "fw.bnd");
            // BundleDAL takes its path directly rather than through At, and its header fields are
            // set before any rows are saved.
            var dal = BundleDAL.CreateInstance(path);
            dal.FirmwareVersion = "3.2"; dal.Description = "Pen update"; dal.FileFormatVersion = "3";
            Assert.Equal("1.0", dal.DBVersion);   // the new store's own fields are read
            // The creation date is set while de-DE is current and checked under en-US after the
            // store is reopened.
            In("de-DE", () => dal.CreationDate = new DateTime(2023, 2, 3, 4, 5, 6));
            dal.UpdateModels(new List<BundleModel> {
                New(new BundleModel { FileName = "/pkg/fw.bin", Name = "fw", Type = "firmware", SizeInBytes = 100, Action = BundleModel.ActionType.Update }),
                New(new BundleModel { FileName = "/pkg/a.app", Name = "a", IsHidden = true }) });
            // The store was created with the .bnd path, yet it is kept in an .xml file with the
            // same name in the same folder.
            Assert.Equal(Path.Combine(Dir, "fw.xml"), dal.DBName);   // a bundle store is plain xml

            var again = BundleDAL.CreateInstance(path);
            In("en-US", () => Assert.Equal(("3.2", "Pen update", (DateTime?)new DateTime(2023, 2, 3, 4, 5, 6), "3"), (again.FirmwareVersion, again.Description, again.CreationDate, again.FileFormatVersion)));
            // The lookup ignores the folder part of FileName: "fw.bin" finds the row stored as
            // /pkg/fw.bin, and a name with no matching row gives null.
            var fw = again.SelectByFileNameWithoutPath("fw.bin");
            Assert.Equal(("fw", 100, BundleModel.ActionType.Update), (fw.Name, fw.SizeInBytes, fw.Action));
            Assert.True(again.SelectByFileNameWithoutPath("a.app").IsHidden);
            Assert.Null(again.SelectByFileNameWithoutPath("b.app"));
        }

        [Fact]
        public void D10_StoreWide()
        {
            var dal = At(SessionDAL.CreateInstance(), SessionDAL.SESSION_DBNAME);
            // The sessions are inserted in the order c, b, a, so their IDs are 1, 2 and 3.
            dal.UpdateModels(new List<SessionListModel> { Ses("c", "P1", true), Ses("b", "P1", true), Ses("a", "P2", true) });
            byte[] raw = File.ReadAllBytes(Path.Combine(Dir, "Sessions.lsed"));
            Assert.DoesNotContain("sessionGUID", Encoding.UTF8.GetString(raw));   // encrypted on disk

            var events = new List<string>();
            BaseXMLDAL.ModelModifiedEventHandler before = (m, t) => events.Add("before " + t), after = (m, t) => events.Add("after " + t);
            BaseXMLDAL.DBUpdateEventHandler dbBefore = () => events.Add("db before"), dbAfter = () => events.Add("db after");
            // The DAL is passed to ConvertToBindingList, and the list's ModelModifiedEventHandler
            // is removed from AfterModelModified in finally. Until then the list follows the
            // insert, the rename and the deletion below.
            var bound = dal.ConvertToBindingList(dal.SelectAllItems(), dal);
            dal.BeforeModelModified += before; dal.AfterModelModified += after; dal.BeforeDBUpdated += dbBefore; dal.AfterDBUpdated += dbAfter;
            try
            {
                dal.UpdateModel(Ses("d", "P2", true));
                // One insert raises, in order: the DB-level before event, the model-level before
                // and after events with type Created, then the DB-level after event.
                Assert.Equal(new[] { "db before", "before Created", "after Created", "db after" }, events);
                // ID 2 is session b, and ID 3, deleted next, is session a.
                var b = dal.SelectSessionByID(2); b.SessionName = "renamed"; b.IsModified = true; dal.UpdateModel(b);
                SessionDAL.DeleteSession(3);
            }
            finally
            {
                dal.BeforeModelModified -= before; dal.AfterModelModified -= after; dal.BeforeDBUpdated -= dbBefore; dal.AfterDBUpdated -= dbAfter;
                dal.AfterModelModified -= ((XMLBoundList<SessionListModel>)bound).ModelModifiedEventHandler;
            }
            // The bound list ends with b renamed, c, and the inserted d; a is gone after its
            // deletion.
            Assert.Equal(new[] { "b", "c", "d" }, bound.Select(s => s.SessionGUID).OrderBy(g => g));
            Assert.Equal("renamed", bound.Single(s => s.SessionGUID == "b").SessionName);

            // "//Session" selects every Session element and the second argument is the path of the
            // guid attribute; the rows come back in the order b, c, d.
            Assert.Equal(new[] { "b", "c", "d" }, dal.SelectMultipleByQuery("//Session", "@" + SessionDAL.SESSION_GUID).Select(s => s.SessionGUID));
            dal.ForceDBReload = false;   // the loaded document goes with the file
            dal.DeleteAllItems();
            Assert.Empty(dal.SelectAllItems());
            dal.UpdateModel(Ses("e", "P1", true));
            dal.ForceDBReload = true;
            // With reload forced again, the store is read from the file, so finding only e shows
            // that the delete and the insert made without reloading were written to disk.
            Assert.Equal("e", dal.SelectAllItems().Single().SessionGUID);

            // ImportDB merges another store's rows (this one starts with an xml declaration); matching rows are kept
            string src = Path.Combine(Dir, "src.xml");
            File.WriteAllText(src, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Bundle><entry filename=\"/p/x.bin\" name=\"x\"/><entry filename=\"/p/a.app\" name=\"a\" size=\"9\"/></Bundle>");
            var bnd = BundleDAL.CreateInstance(Path.Combine(Dir, "dest.bnd"));
            bnd.UpdateModel(New(new BundleModel { FileName = "/p/a.app", Name = "a", SizeInBytes = 1 }));
            // a exists in both stores, and the destination's size of 1 is kept; x exists only in
            // the source and is added with size 0 because its entry has no size.
            bnd.ImportDB(src);
            Assert.Equal(new[] { ("a", 1), ("x", 0) }, bnd.SelectAllItems().Select(e => (e.Name, e.SizeInBytes)).OrderBy(e => e.Name));

            var own = new OwnDAL(Path.Combine(Dir, "own.xml"), "<Bundle/>");   // an error not about the entry keeps it
            File.WriteAllText(own.DBName, "<Bundle><entry filename=\"/p/x.bin\"/></Bundle>");
            // Reading a row fails because OwnDAL has no HydrateItem; x.bin still being in the file
            // afterwards shows that the row was not dropped as bad data.
            Assert.Throws<NotImplementedException>(() => own.SelectAllItems());
            Assert.Contains("x.bin", File.ReadAllText(own.DBName));
            var late = new OwnDAL(Path.Combine(Dir, "late.xml"), null);   // a not-found handler that makes the store and asks to load again
            // The handler leaves its out text null; writing the file and returning true is what
            // lets the retried load find an empty store.
            late.DBNotFound += (string db, out string text) => { text = null; File.WriteAllText(db, "<Bundle/>"); return true; };
            Assert.Empty(late.SelectAllItems());
        }

        [Fact]
        public void BadRowIsDroppedAndStoreStaysEncrypted()
        {
            var dal = At(NotebookDAL.CreateInstance(), NotebookDAL.NOTEBOOKDBNAME);
            // Row 2 lacks the filename attribute, while rows 1 and 3 are complete.
            WriteEncrypted(dal, "<Notebooks><Notebook id=\"1\" serialNo=\"A\" filename=\"/a.nb\"/><Notebook id=\"2\" serialNo=\"B\"/><Notebook id=\"3\" serialNo=\"C\" filename=\"/c.nb\"/></Notebooks>");
            Assert.Equal(new[] { "A", "C" }, dal.SelectAllItems().Select(n => n.NotebookSerialNo).OrderBy(s => s));   // B has no file name
            Assert.Equal(2, dal.SelectAllItems().Count);   // the rewritten store still decrypts
        }

        [Fact]
        public void ForceDBReloadIsKeptAndRereadsOutsideChanges()
        {
            var dal = At(PenCacheDAL.CreateInstance(), PenCacheDAL.DBNAME);
            Assert.True(dal.ForceDBReload);
            Assert.True(dal.ForceDBReload);   // reading it does not clear it
            // With reload forced, each read parses the file again: first an empty store, then one
            // row after WriteEncrypted replaces the file.
            Assert.Empty(dal.SelectAllItems());
            WriteEncrypted(dal, "<CacheItems><Item id=\"1\" guid=\"g\"/></CacheItems>");
            Assert.Single(dal.SelectAllItems());
            dal.ForceDBReload = false;
            WriteEncrypted(dal, "<CacheItems></CacheItems>");
            Assert.Single(dal.SelectAllItems());   // cached document kept
        }
    }
}
