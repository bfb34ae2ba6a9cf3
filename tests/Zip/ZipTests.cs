/*
 * Tests for the zip helpers ObvaNor and ObvaNorFile. The tests list, extract, add and remove
 * entries, cross-checking against System.IO.Compression as an independent reader and writer. The
 * constructor builds a source tree with a compressible non-ASCII file name and a random binary,
 * and Dispose deletes the whole temporary folder. The tests also check what the helpers return for
 * missing, non-zip and escaping inputs.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using com.Quabenor.Desktop.Utilities.Zip;
using Xunit;

namespace Quabenor.Tests.Zip
{
    public class ZipTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "ziptest_" + Guid.NewGuid().ToString("N"));
        readonly string _src;

        public ZipTests()
        {
            _src = Path.Combine(_dir, "src");
            Directory.CreateDirectory(Path.Combine(_src, "sub"));
            // "pen and paper " is 14 ASCII characters, repeated 400 times, which makes 5600 bytes.
            // This is the uncompressed size that Z1 expects.
            File.WriteAllText(Path.Combine(_src, "caf\u00e9.txt"), string.Concat(Enumerable.Repeat("pen and paper ", 400)));
            var rnd = new byte[300];
            // A fixed seed makes the 300 random bytes the same on every run.
            new Random(7).NextBytes(rnd);
            File.WriteAllBytes(Path.Combine(_src, "sub", "b.bin"), rnd);
        }

        public void Dispose() { Directory.Delete(_dir, true); }

        string OtherWriterZip()
        {
            string zip = Path.Combine(_dir, "other.zip");
            // The archive is built by the framework's writer, not by the helpers under test, so
            // reading is checked against another writer.
            ZipFile.CreateFromDirectory(_src, zip);
            return zip;
        }

        static void AssertSame(string expected, string actual)
        {
            Assert.Equal(File.ReadAllBytes(expected), File.ReadAllBytes(actual));
        }

        [Fact]
        public void Z1_ListsEntries()
        {
            string zip = OtherWriterZip();
            // The entries are sorted before comparing because their order in the archive is not
            // assumed. Backslashes are replaced to compare forward-slash names.
            var items = ObvaNor.GetFileItems(zip).OrderBy(i => i.FileName).ToList();
            Assert.Equal(new[] { "caf\u00e9.txt", "sub/b.bin" }, items.Select(i => i.FileName.Replace('\\', '/')));
            Assert.Equal(5600u, items[0].UncompressedSize);
            Assert.True(items[0].Compressed);
            Assert.True(items[0].CompressedSize < items[0].UncompressedSize);

            var file = new ObvaNorFile();
            Assert.True(file.Read(zip));
            Assert.Equal(2, file.GetFileItems().Count);
            // A missing archive gives an empty list instead of an exception.
            Assert.Empty(ObvaNor.GetFileItems(Path.Combine(_dir, "missing.zip")));
        }

        [Fact]
        public void Z2_ExtractsByteIdenticalFiles()
        {
            string zip = Path.Combine(_dir, "mine.zip");
            // With an empty prefix the folder is added under its own name, so entries start with
            // "src/".
            ObvaNor.AddItem(zip, _src, "");
            ObvaNor.ExtractAll(zip, Path.Combine(_dir, "all"));
            AssertSame(Path.Combine(_src, "caf\u00e9.txt"), Path.Combine(_dir, "all", "src", "caf\u00e9.txt"));
            AssertSame(Path.Combine(_src, "sub", "b.bin"), Path.Combine(_dir, "all", "src", "sub", "b.bin"));

            using (File.OpenRead(zip))  //  another reader holds the archive open
                Assert.True(ObvaNor.ExtractItem(zip, Path.Combine(_dir, "one"), "src/sub/b.bin"));
            AssertSame(Path.Combine(_src, "sub", "b.bin"), Path.Combine(_dir, "one", "src", "sub", "b.bin"));
            Assert.False(ObvaNor.ExtractItem(Path.Combine(_dir, "missing.zip"), Path.Combine(_dir, "one"), "src"));
            Assert.False(ObvaNor.ExtractAll(Path.Combine(_dir, "missing.zip"), Path.Combine(_dir, "one")));

            ObvaNor.AddItem(zip, Path.Combine(_src, "sub", "b.bin"), "src2");
            var file = new ObvaNorFile();
            file.Read(zip);
            // The test expects the folder's top-level file at the destination root, and no b.bin
            // there from either src/sub or src2.
            file.ExtractItemsFromFolder("src", Path.Combine(_dir, "folder"));
            AssertSame(Path.Combine(_src, "caf\u00e9.txt"), Path.Combine(_dir, "folder", "caf\u00e9.txt"));
            Assert.False(File.Exists(Path.Combine(_dir, "folder", "b.bin")));
            var ms = new MemoryStream();
            file.ExtractItem("src/caf\u00e9.txt", ms);
            Assert.Equal(File.ReadAllBytes(Path.Combine(_src, "caf\u00e9.txt")), ms.ToArray());
        }

        [Fact]
        public void Z3_AddsItemsThatAnotherReaderAccepts()
        {
            string zip = Path.Combine(_dir, "add.zip");
            using (File.OpenRead(Path.Combine(_src, "caf\u00e9.txt")))  //  another reader holds the file open
                ObvaNor.AddItem(zip, Path.Combine(_src, "caf\u00e9.txt"), "docs");
            // The false argument stores this entry uncompressed, as items[1].Compressed shows
            // below.
            ObvaNor.AddItem(zip, Path.Combine(_src, "sub", "b.bin"), "", false);
            var file = new ObvaNorFile(zip);
            file.Read();
            file.AddItem(Path.Combine(_src, "sub"), "tree");

            //  names without general-purpose bit 11 would be read as code page 437
            using (var archive = ZipFile.Open(zip, ZipArchiveMode.Read, System.Text.Encoding.GetEncoding(437)))
            {
                // Entries keep the order they were added in, and the "sub" folder keeps its own
                // name under the "tree" prefix.
                Assert.Equal(new[] { "docs/caf\u00e9.txt", "b.bin", "tree/sub/b.bin" }, archive.Entries.Select(e => e.FullName));
                var text = new StreamReader(archive.GetEntry("docs/caf\u00e9.txt").Open()).ReadToEnd();
                Assert.Equal(File.ReadAllText(Path.Combine(_src, "caf\u00e9.txt")), text);
            }
            var items = ObvaNor.GetFileItems(zip);
            Assert.True(items[0].Compressed);
            Assert.False(items[1].Compressed);
        }

        [Fact]
        public void Z4_RemovesEntriesByPrefix()
        {
            string zip = Path.Combine(_dir, "rm.zip");
            ObvaNor.AddItem(zip, _src, "");
            // The prefix "src/sub" removes the b.bin entry and leaves the text file.
            Assert.True(ObvaNor.RemoveItem(zip, "src/sub"));
            Assert.False(ObvaNor.RemoveItem(Path.Combine(_dir, "missing.zip"), "src"));
            Assert.Equal(new[] { "src/caf\u00e9.txt" }, ObvaNor.GetFileItems(zip).Select(i => i.FileName));
            ObvaNor.ExtractAll(zip, Path.Combine(_dir, "left"));
            AssertSame(Path.Combine(_src, "caf\u00e9.txt"), Path.Combine(_dir, "left", "src", "caf\u00e9.txt"));
            using (var archive = ZipFile.OpenRead(zip))
                Assert.Single(archive.Entries);
            var file = new ObvaNorFile();
            file.Read(zip);
            // The rewritten end record is expected to give disk 0 for both of these fields.
            Assert.Equal(0, file.EndOfCentralDirectoryRecord.NumberOfThisDisk + file.EndOfCentralDirectoryRecord.NumberOfTheDiskWithTheStart);
        }

        [Fact]
        public void RefusesNonZipAndEntriesOutsideTheDestination()
        {
            string bad = Path.Combine(_dir, "bad.zip");
            File.WriteAllText(bad, "this is no zip file at all");
            // A file that is not a zip throws, unlike a missing file, which gives an empty list.
            Assert.Throws<InvalidZipFileFormatException>(() => ObvaNor.GetFileItems(bad));

            string evil = Path.Combine(_dir, "evil.zip");
            using (var archive = ZipFile.Open(evil, ZipArchiveMode.Create))
            using (var w = new StreamWriter(archive.CreateEntry("../evil.txt").Open()))
                w.Write("x");
            // The entry name climbs above the destination. Extraction throws, and no file is
            // written next to the output folder.
            Assert.Throws<InvalidZipFileFormatException>(() => ObvaNor.ExtractAll(evil, Path.Combine(_dir, "out")));
            Assert.False(File.Exists(Path.Combine(_dir, "evil.txt")));
        }
    }
}
