/*
 * Exercises the document library, both the LS wrapper classes and the raw AFD interop calls,
 * against zip archives that Make builds with one fixed layout: a header, three page templates,
 * areas, graphics, properties, pen data, a licence and user data. Because the layout never varies,
 * each test asserts exact counts, addresses and strings that follow from it. Make can leave the
 * pen data out so that a test has an empty target document. Each test instance creates its own
 * folder and Dispose deletes it. Page addresses are compared as offsets from Low, the packed form
 * of pagestart.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using GARTATRO.Desktop.AFD.Interop;
using GARTATRO.Desktop.AFDDB;
using GARTATRO.Desktop.AFDDB.GraphicsElements;
using GARTATRO.Desktop.AFDDB.Shapes;
using Xunit;

namespace Quabenor.Tests.Documents
{
    // Documents in the document stand-in's format (stubs/afpdocument_win32_dyn): 3 templates x 2 copies,
    // template 2 without pattern, ink of pens 11 and 22 on page 0 copy 0 and of pen 11 on page 1 copy 1.
    public class DocumentsTests : IDisposable
    {
        /// <summary>
        /// Template 1 keeps its graphics under this folder instead of pages/1/, so its BasePath and
        /// absolute file names have to come from its base= line.
        /// </summary>
        const string LongBase = "pages/plans_for_the_ground_floor_and_the_first_floor_of_the_house/";
        /// <summary>
        /// Physical page addresses count up from Low: address = Low + copy * 3 + page, since there
        /// are three templates; copy 1 of page 1 is Low + 4.
        /// </summary>
        static readonly ulong Low = LSPageAddress.ConvertPAtoAddress("1.2.3.0");
        readonly string _dir = Path.Combine(Path.GetTempPath(), "afdtest_" + Guid.NewGuid().ToString("N"));

        public DocumentsTests() { Directory.CreateDirectory(_dir); }
        public void Dispose() { Directory.Delete(_dir, true); }

        string P(string name) { return Path.Combine(_dir, name); }

        /// <summary>
        /// ink false omits pendata.txt only; A8 relies on that to add its own pendata.txt entry
        /// without making a duplicate entry.
        /// </summary>
        string Make(string name, bool ink = true)
        {
            string path = P(name);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Action<string, string> add = (entry, text) =>
                {
                    using (var w = new StreamWriter(zip.CreateEntry(entry).Open())) w.Write(text);
                };
                add("document.txt", "title=Fixture\nauthor=Ann\npagestart=1.2.3.0\npagestop=1.2.3.6\ncopies=2\n");
                add("pages/0/page.txt", "width=4000\nheight=6000\npattern=1\n");
                // Area lines hold an id, a shape kind and corner points; the first rectangle is
                // the area returned by GetPageArea(1) and hit by point 100,100 in A5.
                add("pages/0/page.area", "256 rect 0,0 2000,1000\n512 rect 2500,2500 3000,3000\n");
                add("pages/0/page.gfx", "image x=100 y=200 w=4000 h=6000 page=0 file=plan.png\ndrawingarea x=10 y=20 w=3000 h=5000 area=2\n");
                add("pages/0/page.info", "1=Kitchen\n2=Ground floor\n");
                add("pages/0/copy1.info", "7=Signed\n");
                add("pages/1/page.txt", "width=2000\nheight=3000\npattern=1\nbase=" + LongBase + "\n");
                add(LongBase + "page.gfx", "image x=0 y=0 w=2000 h=3000 page=1 file=legend.png\n");
                add("pages/2/page.txt", "width=2000\nheight=3000\npattern=0\n");
                add("pages/2/page.gfx", "image x=0 y=0 w=2000 h=3000 page=2 file=site.jpg\n");
                if (ink)
                    add("pendata.txt", "T 1.2.3.0 11 1700000000000\nS 0 10,10,50 20,20,60\nS 100 30,30 40,40\n"
                        + "T 1.2.3.0 22 1700000005000\nS 10 5,5 6,6\nT 1.2.3.4 11 1700000009000\nS 0 1,1 2,2\n");
                add("licenses/LIC1", "uniqueid=LIC1\nname=Demo licence\nowner=Ann\ncreated=20240105\nexpires=20301231\n");
                add("userdata/top.txt", "top");
                add("userdata/notes/a.txt", "hello");
            }
            return path;
        }

        [Fact]
        public void A1_OpensDocumentAndReadsSummary()
        {
            string path = Make("a.afd");
            using (var doc = LSDocument.LoadDocument(path))
            {
                Assert.Equal("Fixture", doc.documentInfo.title);
                Assert.Equal("Ann", doc.documentInfo.author);
                Assert.Equal(2, doc.documentInfo.copies);
                Assert.Equal(3, doc.numberOfPageTemplates);
                Assert.Equal(2, doc.numberOfCopies);
                // 6 is 3 templates x 2 copies, including template 2, which has no pattern.
                Assert.Equal(6, doc.numberOfPhysicalPages);
                Assert.Equal(4, doc.numberOfWritablePages); // 2 patterned templates x 2 copies
                Assert.Equal(Low, doc.pageAddressLow);
                // The high address equals pagestop and lies one past the last physical page; A7
                // shows that Low + 6 yields no instance.
                Assert.Equal(Low + 6, doc.pageAddressHigh);
            }
            // The AFDDB helpers open the file by path, so they work after the using block has
            // closed doc.
            Assert.Equal(3, AFDDB.GetNumberOfPageTemplates(path));
            Assert.Equal(Low, AFDDB.GetPageAddressLow(path));
            Assert.Equal(Low + 6, AFDDB.GetPageAddressHigh(path));
            // setTitle changes the native object and Save writes it back; the second open shows
            // that the new title was stored in the file.
            using (var info = new LSDocumentInfo(path)) { AFDDocumentInfo.setTitle(info.anotoPtr, "Plans"); info.Save(); }
            using (var info = new LSDocumentInfo(path)) Assert.Equal("Plans", info.title);
            // a missing file
            Assert.Throws<FileNotFoundException>(() => LSDocument.LoadDocument(P("none.afd")));
            // Unlike LoadDocument, the static counter reports 0 for a missing file instead of
            // throwing.
            Assert.Equal(0, AFDDB.GetNumberOfPageTemplates(P("none.afd")));
        }

        [Fact]
        public void A2_CreatesAndSavesEmptyDocument()
        {
            string path = P("new.afd");
            using (var doc = LSDocument.CreateDocument(path, true)) doc.Save();
            using (var doc = LSDocument.LoadDocument(path)) Assert.Equal(0, doc.numberOfPageTemplates);
            // Once the file exists, calling CreateDocument with false yields null.
            Assert.Null(LSDocument.CreateDocument(path, false));
        }

        [Fact]
        public void A3_PageTemplates()
        {
            string path = Make("a.afd");
            using (var doc = LSDocument.LoadDocument(path))
            {
                LSPageTemplate t = doc.pageTemplates[1];
                // Template 1 values come from pages/1/page.txt: width 2000, height 3000 and
                // pattern=1.
                Assert.Equal(new object[] { 1, 2000, 3000, true }, new object[] { t.pageNumber, t.width, t.height, t.hasPattern });
                Assert.EndsWith("page.gfx", t.absoluteGFXFilename); // a base path longer than 50 characters
                Assert.Equal(LongBase, t.BasePath);
                Assert.EndsWith(LongBase + "page.area", t.absoluteAreaFilename);
                Assert.False(doc.pageTemplates[2].hasPattern);
            }
            Assert.Equal(2000, AFDDB.GetPageTemplateByIndex(path, 1).width);
            // Templates are indexed 0 to 2, so index 3 gives null.
            Assert.Null(AFDDB.GetPageTemplateByIndex(path, 3));
            // Image lookup goes by the base name: plot.png is rejected although plan.png exists,
            // while site.png finds site.jpg, so the extension is not compared.
            Assert.Equal(1, AFDDB.GetPageTemplateByImageName(path, "legend.png").pageNumber);
            Assert.Null(AFDDB.GetPageTemplateByImageName(path, "nothere.png"));
            Assert.Null(AFDDB.GetPageTemplateByImageName(path, "plot.png")); // same length and extension as plan.png
            Assert.Equal(2, AFDDB.GetPageTemplateByImageName(path, "site.png").pageNumber); // stored as site.jpg
        }

        [Fact]
        public void A4_TemplateGraphics()
        {
            using (var doc = LSDocument.LoadDocument(Make("a.afd")))
            {
                LSPageTemplate t = doc.pageTemplates[0];
                var gfx = t.graphicsCollection;
                // Elements come in the order of the page.gfx lines: first the image, then the
                // drawing area.
                Assert.Equal(2, gfx.Count);
                var img = Assert.IsType<LSGraphicsElementImage>(gfx[0]);
                Assert.Equal("plan.png", img.imageFilename);
                Assert.Equal(new[] { 100f, 200f }, new[] { img.X, img.Y });
                Assert.IsType<LSGraphicsElementDrawingArea>(gfx[1]);
                // DrawingArea takes its size from the w and h of the drawingarea line.
                Assert.Equal(new[] { 3000, 5000 }, new[] { t.DrawingArea.width, t.DrawingArea.height });
                // Template 2's page.gfx has no drawingarea line.
                Assert.Null(doc.pageTemplates[2].DrawingArea);
                // dotcode data: a buffer of several items (007)
                IntPtr dot = AFDGraphicsElement.createDotcode(0, 0, 100, 100, 1, 0, 0, new StringBuilder("hex"), new ushort[] { 1, 2, 3 }, 3);
                // getDataSize counts ushort items, not bytes: three items give 3, and setData with
                // two items gives 2.
                Assert.Equal(3, AFDGraphicsElement.getDataSize(dot));
                Assert.True(AFDGraphicsElement.setData(dot, new ushort[] { 4, 5 }, 2));
                Assert.Equal(2, AFDGraphicsElement.getDataSize(dot));
            }
        }

        [Fact]
        public void A5_AreasAndHitTesting()
        {
            using (var doc = LSDocument.LoadDocument(Make("a.afd")))
            {
                LSPageTemplate t = doc.pageTemplates[0];
                Assert.Equal(2, t.areaCollection.Count);
                LSShape kitchen = t.GetPageArea(1);
                Assert.IsType<LSShapeRectangle>(kitchen);
                // Area 9 is not on the page, so the lookup returns null rather than throwing.
                Assert.Null(t.GetPageArea(9));
                // boundingBox is two corner points, flattened here to x,y pairs.
                Assert.Equal(new[] { 0, 0, 2000, 1000 }, kitchen.boundingBox.SelectMany(v => new[] { v.X, v.Y }));
                LSShapePoint centre = kitchen.getCenterOfMass();
                // The centre of mass of rectangle 0,0 2000,1000 is its midpoint, 1000,500.
                Assert.Equal(new[] { 1000, 500 }, new[] { centre[0].X, centre[0].Y });
                var hits = t.areaCollection.getIntersectingShapes(LSShapePoint.Create(100, 100));
                Assert.Equal(1, Assert.Single(hits).AreaID);
                Assert.NotEqual(LSShape.EIntersectType.NA, hits[0].IntersectType);
                // 2200,2200 lies outside the first rectangle and before the second, which starts
                // at 2500; the result is null, not an empty list.
                Assert.Null(t.areaCollection.getIntersectingShapes(LSShapePoint.Create(2200, 2200)));
                // a shape as text; transformation matrices (007)
                Assert.Equal("rect 0,0 2000,1000", AFDShape.gets(kitchen.anotoPtr, new StringBuilder(256)));
                AFDShapePtr r = (IntPtr)AFDShape.createRectangle(10, 20, 30, 40);
                // The matrix scales x by 2 and y by 3, so 10,20 becomes 20,60 and 30,40 becomes
                // 60,120.
                Assert.True(AFDShape.transform(r, 0, 0, new[] { new[] { 2, 0 }, new[] { 0, 3 } }));
                Assert.Equal("rect 20,60 60,120", AFDShape.gets(r, new StringBuilder(256)));
                AFDAreaCollectionPtr ac = AFDPageTemplate.loadAreaCollection(t.anotoPtr);
                // This matrix swaps x and y, so the first area's corner 2000,1000 becomes
                // 1000,2000.
                Assert.True(AFDAreaCollection.transform(ac, 0, 0, new[] { new[] { 0, 1 }, new[] { 1, 0 } }));
                ulong id = 0;
                // The first shape from a new iterator is area 1; id is passed by ref so that the
                // iterator can report the shape's id.
                Assert.Equal("rect 0,0 1000,2000", AFDShape.gets(AFDAreaCollection.iteratorGetNextShape(AFDAreaCollection.iteratorCreate(ac), ref id), new StringBuilder(256)));
            }
        }

        [Fact]
        public void A6_PropertiesOfTemplatesAndInstances()
        {
            using (var doc = LSDocument.LoadDocument(Make("a.afd")))
            {
                var props = doc.pageTemplates[0].propertyCollection;
                Assert.Equal("Kitchen", props.Single(p => p.ID == 1).Value);
                // CreatePageInstance takes the copy first: (1, 0) is copy 1 of page 0, which adds
                // property 7 from copy1.info to the template's properties.
                Assert.Equal("Signed", doc.CreatePageInstance(1, 0).propertyCollection.Single(p => p.ID == 7).Value);
                // Template 2 has no page.info, so its collection is empty rather than null.
                Assert.Empty(doc.pageTemplates[2].propertyCollection);
                AFDPropertyCollectionPtr pc = AFDPageTemplate.loadPropertyCollection(doc.pageTemplates[0].anotoPtr, ".info");
                Assert.Equal("Kitchen", AFDPropertiesCollection.GetReferencetoProperty(pc, 1));
                AFDPropertiesCollection.Destroy(ref pc);
                LSProperty prop = props.Single(p => p.ID == 2);
                prop.Value = "Hall";
                // save writes the property through, so reading propertyCollection again returns
                // the new value.
                prop.save();
                Assert.Equal("Hall", doc.pageTemplates[0].propertyCollection.Single(p => p.ID == 2).Value);
            }
        }

        [Fact]
        public void A7_PageInstancesAndAddresses()
        {
            string path = Make("a.afd");
            using (var doc = LSDocument.LoadDocument(path))
            {
                // pageInstances lists only the pages that have pen data: page 0 copy 0 at Low and
                // page 1 copy 1 at Low + 4.
                Assert.Equal(new[] { Low, Low + 4 }, doc.pageInstances.Select(p => p.pageAddress));
                Assert.Equal(Low + 3, doc.CreatePageInstance(1, 0).pageAddress);
                // Low + 4 maps back as 4 = 1 * 3 + 1, giving page 1, copy 1.
                LSPageInstance pi = doc.CreatePageInstanceFromAddress(Low + 4);
                Assert.Equal(new[] { 1, 1 }, new[] { pi.pageNumber, pi.copy });
                // HasStrokes and HasPattern take a template index: page 1 has ink on copy 1, and
                // page 2 has neither ink nor a pattern.
                Assert.True(doc.HasStrokes(1));
                Assert.False(doc.HasStrokes(2));
                Assert.False(doc.HasPattern(2));
                // outside the range
                Assert.Null(doc.CreatePageInstanceFromAddress(Low + 6));
                Assert.Null(doc.CreatePageInstance(0, 3));
                Assert.Equal(Low + 4, AFDDB.GetPageInstance(path, doc.pageTemplates[1], 1).pageAddress);
            }
            // 5 = 1 * 3 + 2, so Low + 5 is a copy of template index 2.
            using (var info = new LSDocumentInfo(path)) Assert.Equal(2, info.GetPageIndexFromAddress(Low + 5));
        }

        [Fact]
        public void A8_PenDataTransactionsAndStrokes()
        {
            using (var doc = LSDocument.LoadDocument(Make("a.afd")))
            {
                LSPageInstance pi = doc.pageInstances[0];
                var trs = pi.transactionCollection;
                Assert.Equal(new ulong[] { 11, 22 }, trs.Select(t => t.penID).OrderBy(x => x));
                Assert.Equal(new[] { 2, 1 }, trs.OrderBy(t => t.penID).Select(t => t.strokes.Count));
                Assert.Equal("1.2.3.0", trs[0].PageAddress);
                // NumStrokes and trs.strokes both count strokes over all transactions of the
                // instance: 2 + 1 = 3.
                Assert.Equal(3, pi.NumStrokes);
                Assert.Equal(3, trs.strokes.Count);
                LSShapeStroke s = pi.GetStroke(1);
                Assert.Equal(new[] { 30, 30, 40, 40 }, s.SelectMany(v => new[] { v.X, v.Y }));
                // A stroke's time is the transaction start plus its offset: 1700000000000 + 100 =
                // 1700000000100.
                Assert.Equal(new[] { 1700000000100L, 1700000000100L }, new[] { s.strokeTime, trs.strokes[1].strokeTime });
                // Stroke indexes run 0 to 2 here, so index 3 gives null.
                Assert.Null(pi.GetStroke(3));
                var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // Both times are transaction start times in Unix milliseconds, shown in local
                // time. LastModified is pen 22's start, 1700000005000, not that plus its stroke
                // offset of 10.
                Assert.Equal(epoch.AddMilliseconds(1700000000000).ToLocalTime(), pi.FirstModified);
                Assert.Equal(epoch.AddMilliseconds(1700000005000).ToLocalTime(), pi.LastModified);
                // documentTransactions counts every T line in the file, across both inked pages.
                Assert.Equal(3, doc.documentTransactions.Count);
                Assert.Equal(2, new LSTransactionCollection(AFDPageInstance.createTransactionList(pi.anotoPtr)).Count); // every pen
            }
            string typed = Make("t.afd", false);
            using (var zip = ZipFile.Open(typed, ZipArchiveMode.Update))
            using (var w = new StreamWriter(zip.CreateEntry("pendata.txt").Open())) w.Write("T 1.2.3.0 11 0 stf\nS 0 1,1\n");
            // The field after the start time sets type, read here as the character 's'.
            using (var doc = LSDocument.LoadDocument(typed)) Assert.Equal((ushort)'s', doc.pageInstances[0].transactionCollection[0].type);
        }

        [Fact]
        public void A9_InkedPagesAndCopyingStrokes()
        {
            string src = Make("a.afd"), dest = Make("b.afd", false);
            // Addresses of inked pages come back in ascending order; a document without
            // pendata.txt gives an empty list.
            Assert.Equal(new[] { Low, Low + 4 }, LSDocument.GetPagesWithStrokes(src));
            Assert.Empty(LSDocument.GetPagesWithStrokes(dest));
            // Only physical page 0 is copied, with both of its transactions, so dest gains Low and
            // its 3 strokes but not Low + 4.
            LSDocumentUserDataUtil.CopyStrokesForPages(src, dest, new[] { 0 });
            Assert.Equal(new[] { Low }, LSDocument.GetPagesWithStrokes(dest));
            using (var doc = LSDocument.LoadDocument(dest)) Assert.Equal(3, doc.pageInstances[0].NumStrokes);
        }

        [Fact]
        public void A10_MergesPenData()
        {
            string src = Make("a.afd"), dest = Make("b.afd", false);
            Assert.True(LSDocument.MergeDocuments(src, dest));
            Assert.Equal(new[] { Low, Low + 4 }, LSDocument.GetPagesWithStrokes(dest));
            // A missing source makes MergeDocuments return false instead of throwing.
            Assert.False(LSDocument.MergeDocuments(P("none.afd"), dest));
        }

        [Fact]
        public void A11_DocumentLicences()
        {
            using (var doc = LSDocument.LoadDocument(Make("a.afd")))
            {
                LSLicense lic = Assert.Single(doc.licenses);
                Assert.Equal(new[] { "LIC1", "Demo licence", "Ann" }, new[] { lic.uniqueID, lic.name, lic.owner });
                // created and expires are eight-digit year, month, day fields, read as DateTime
                // values.
                Assert.Equal(new DateTime(2024, 1, 5), lic.creationDate);
                Assert.Equal(new DateTime(2030, 12, 31), lic.expireDate);
            }
            // A new document has an empty licence list, not null.
            using (var doc = LSDocument.CreateDocument(P("new.afd"), true)) Assert.Empty(doc.licenses);
        }

        [Fact]
        public void A12_UserDataAndFileSystem()
        {
            string path = Make("a.afd"), local = P("added.txt");
            File.WriteAllText(local, "added");
            using (var doc = LSDocument.LoadDocument(path))
            {
                Assert.True(doc.eAddUserData(local, "added.txt"));
                using (var w = new StreamWriter(doc.FileSystem.getFileWriteStream("userdata/w.txt"))) w.Write("written");
                // The changes are saved before the document is closed, and the second open reads
                // them back from the file.
                doc.Save();
            }
            using (var doc = LSDocument.LoadDocument(path))
            {
                var fs = doc.FileSystem;
                // getDirectoryList returns subfolder names only; the files in userdata are listed
                // by getFileList.
                Assert.Equal(new[] { "notes" }, fs.getDirectoryList("userdata"));
                Assert.Equal(new[] { "added.txt", "top.txt", "w.txt" }, fs.getFileList("userdata").OrderBy(x => x));
                // copyResourceToLocal returns 0 on success and takes paths that include the
                // userdata/ prefix.
                Assert.Equal(0, fs.copyResourceToLocal("userdata/added.txt", P("r1.txt")));
                Assert.Equal("added", File.ReadAllText(P("r1.txt")));
                using (var r = new StreamReader(fs.getFileReadStream("userdata/w.txt"))) Assert.Equal("written", r.ReadToEnd());
                // CopyUserData and ExtractFolderFromUserData take paths relative to userdata,
                // without the prefix.
                Assert.True(doc.CopyUserData("notes/a.txt", P("r2.txt")));
                Assert.Equal("hello", File.ReadAllText(P("r2.txt")));
                doc.ExtractFolderFromUserData("notes", P("notes"), false);
                Assert.Equal("hello", File.ReadAllText(P("notes/a.txt")));
                // a missing file
                Assert.Throws<Win32Exception>(() => fs.copyResourceToLocal("userdata/none.txt", P("r3.txt")));
            }
            // The static helper opens the document by path and also takes a name relative to
            // userdata.
            LSDocumentUserDataUtil.CopyFileFromUserData(path, "top.txt", P("r4.txt"));
            Assert.Equal("top", File.ReadAllText(P("r4.txt")));
        }

        [Fact]
        public void A13_ExtractsAllUserData()
        {
            LSDocumentUserDataUtil.ExtractUserData(Make("a.afd"), P("out"));
            // The userdata/ prefix is kept below the target folder.
            Assert.Equal("hello", File.ReadAllText(P("out/userdata/notes/a.txt")));
            Assert.Equal("top", File.ReadAllText(P("out/userdata/top.txt")));
        }

        [Fact]
        public void A14_PageAddressText()
        {
            ulong a = LSPageAddress.ConvertPAtoAddress("1.2.3.4");
            // The four fields are packed at bits 40, 28, 12 and 0, so the second and fourth fields
            // each hold 12 bits and the third holds 16 bits.
            Assert.Equal((1UL << 40) | (2UL << 28) | (3UL << 12) | 4, a);
            Assert.Equal("1.2.3.4", LSPageAddress.ConvertAddressToPA(a));
            // 4095 fills a 12-bit field and 40000 fits in the 16-bit field, so these values
            // survive the round trip.
            Assert.Equal("70.4095.40000.4095", LSPageAddress.ConvertAddressToPA(LSPageAddress.ConvertPAtoAddress("70.4095.40000.4095")));
            Assert.Equal(3299772465157UL, LSPageAddress.ConvertPAtoAddress(LSPageAddress.ConvertAddressToPA(3299772465157)));
            // A negative field throws OverflowException, and a text with only three fields throws
            // ArgumentException.
            Assert.Throws<OverflowException>(() => LSPageAddress.ConvertPAtoAddress("1.-2.3.4"));
            Assert.Throws<ArgumentException>(() => LSPageAddress.ConvertPAtoAddress("1.2.3"));
        }
    }
}
