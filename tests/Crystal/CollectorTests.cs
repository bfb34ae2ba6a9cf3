/*
 * Checks the archive and folder collectors end to end. Each test builds pictures or an archive in
 * a GridCtx temp folder, points a collector at it and collects. It then waits for thumbnails and
 * reads names, files on disk and rendered pixels. Rar writes its archive by hand and Zip uses
 * System.IO.Compression; both mix real images with hidden, non-image, parent-relative and folder
 * entries so the assertions can show which ones are skipped. The thumbnail test stores and
 * re-dates cache entries to show when a thumbnail is reused and when it is rebuilt.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Alletor.Crystal.Controls;
using Xunit;
using static Quabenor.Tests.Crystal.CrystalUtil;
using static Quabenor.Tests.Crystal.GridCtx;

namespace Quabenor.Tests.Crystal
{
    [Collection("WinForms")]
    public class CollectorTests
    {
        /// <summary>
        /// Bitwise CRC-32: start from all ones, xor each byte in and run eight shift-right steps,
        /// then invert the result. Each step xors the constant when the bit shifted out was set.
        /// The mask -(c &amp; 1) is either all ones or all zeros, so it picks the constant without
        /// a branch. The whole value checks entry data; cut to 16 bits, it checks block headers.
        /// </summary>
        static uint Crc(byte[] b)
        {
            uint c = 0xFFFFFFFF;
            foreach (var x in b) { c ^= x; for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320u & (uint)-(int)(c & 1)); }
            return ~c;
        }

        /// <summary>
        /// The header bytes are built in a side stream first because the leading checksum covers
        /// them. The size field counts the 7 fixed bytes (2 checksum, 1 type, 2 flags, 2 size) plus
        /// rest, so the 6-byte body written before the entries gives 13. Only the low 16 bits of
        /// the CRC are kept.
        /// </summary>
        static void Block(BinaryWriter w, byte type, int flags, byte[] rest)
        {
            var b = new MemoryStream();
            var bw = new BinaryWriter(b);
            bw.Write(type); bw.Write((ushort)flags); bw.Write((ushort)(7 + rest.Length)); bw.Write(rest);
            w.Write((ushort)Crc(b.ToArray())); w.Write(b.ToArray());
        }

        // A RAR 4 archive of stored entries (null data: a folder), names as Windows writes them
        static byte[] Rar(params (string name, byte[] data)[] entries)
        {
            var o = new MemoryStream();
            var w = new BinaryWriter(o);
            w.Write(new byte[] { 0x52, 0x61, 0x72, 0x21, 0x1A, 0x07, 0x00 });
            // A block with an all-zero 6-byte body precedes the entries.
            Block(w, 0x73, 0, new byte[6]);
            foreach (var (name, data) in entries)
            {
                // A null data marks a folder. It becomes an empty array, so both size fields are
                // 0, the CRC covers no bytes and nothing is written after its header.
                var d = data ?? new byte[0];
                var h = new MemoryStream();
                var hw = new BinaryWriter(h);
                // Entries are stored, so the packed and unpacked sizes are the same length, and
                // the data CRC covers exactly the bytes written after the block.
                hw.Write(d.Length); hw.Write(d.Length); hw.Write((byte)2); hw.Write(Crc(d));
                // Packs the entry time as years since 1980 from bit 25, month from bit 21, day
                // from bit 16 and hour from bit 11, with zero minutes and seconds. The RAR test
                // expects this exact time back on each item.
                hw.Write((2020 - 1980 << 25) | (5 << 21) | (17 << 16) | (12 << 11));
                // name.Length equals the byte count written after it only because ASCII writes one
                // byte per character. The attribute word differs between folder and file entries.
                hw.Write((byte)29); hw.Write((byte)0x30); hw.Write((ushort)name.Length); hw.Write(data == null ? 0x10 : 0x20);
                hw.Write(Encoding.ASCII.GetBytes(name));
                // Folder entries get extra flag bits besides the one set on every entry, and each
                // entry's data follows directly after its block.
                Block(w, 0x74, 0x8000 | (data == null ? 0xE0 : 0), h.ToArray());
                w.Write(d);
            }
            // A closing block is written verbatim after the last entry.
            w.Write(new byte[] { 0xC4, 0x3D, 0x7B, 0x00, 0x40, 0x07, 0x00 });
            return o.ToArray();
        }

        /// <summary>
        /// Searches the whole temp tree, so a file counts as found wherever it was written, not
        /// only inside the unpack folder.
        /// </summary>
        static string[] Found(string root, string name) => Directory.GetFiles(root, name, SearchOption.AllDirectories);

        [Fact]
        public void C13_RarImagesUnpackedBelowRootAndShown()
        {
            // The RAR holds a folder, two images, a hidden image, a text file and an entry whose
            // name starts with a parent-folder step. Only the two images are expected to be
            // unpacked and shown.
            var c = new CrystalRarCollector();
            using (var x = new GridCtx(Orientation.Horizontal, 300, 120, c))
            {
                string rar = Path.Combine(x.Root, "pics.rar"), unpack = Path.Combine(x.Root, "unpack");
                File.WriteAllBytes(rar, Rar(("sub", null), ("sub\\b.png", Img("b.png", Color.Blue)), ("a.png", Img("a.png", Color.Lime)),
                    (".hidden.png", Img("h.png", Color.Red)), ("note.txt", new byte[] { 1 }), ("..\\evil.png", Img("e.png", Color.Red))));
                // The unpack root is set before InitCompressedFile. Afterwards ImageLocation is an
                // existing folder below it.
                c.UnpackLocationRoot = unpack;
                c.InitCompressedFile(rar);
                Assert.StartsWith(unpack + Path.DirectorySeparatorChar, c.ImageLocation);
                Assert.True(Directory.Exists(c.ImageLocation));

                Assert.True(c.CollectImages());
                // Waits for exactly two thumbnails, because the hidden, text and parent-relative
                // entries produce no items.
                x.Thumbs(2);
                // Model names use forward slashes even though the archive stored a backslash, and
                // they come back sorted, so a.png precedes sub/b.png.
                Assert.Equal(new[] { "a.png", "sub/b.png" }, x.Names);
                Assert.True(File.Exists(Path.Combine(c.ImageLocation, "sub", "b.png")));
                Assert.Empty(Found(x.Root, "evil.png").Concat(Found(x.Root, ".hidden.png")).Concat(Found(x.Root, "note.txt")));
                Assert.True(Near(x.At(x.M[0]), Color.Lime) && Near(x.At(x.M[1]), Color.Blue));
                // Item times come from the timestamp packed into the archive entry, not from when
                // the file was unpacked.
                Assert.Equal(new DateTime(2020, 5, 17, 12, 0, 0), x.M[0].LastWriteTime);

                // Removing the unpacked files deletes the whole ImageLocation folder. The folder
                // is recreated by hand so a second unpack can be shown to write the same two files
                // and still skip the parent-relative entry.
                Assert.True(c.RemovedUncompressedFiles());
                Assert.False(Directory.Exists(c.ImageLocation));
                Directory.CreateDirectory(c.ImageLocation);
                Assert.True(c.UncompressFiles());
                Assert.Equal(2, Directory.GetFiles(c.ImageLocation, "*", SearchOption.AllDirectories).Length);
                Assert.Empty(Found(x.Root, "evil.png"));
            }
        }

        /// <summary>
        /// Builds a ZIP with a folder entry, one image inside it, one at the top, a hidden image, a
        /// parent-relative image and a text entry. Img writes PNG for any extension it does not
        /// know, so readme.txt holds real PNG bytes and can only be skipped for its name.
        /// </summary>
        static void Zip(string path)
        {
            using (var z = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                z.CreateEntry("sub/");
                foreach (var (name, color) in new[] { ("sub/a.png", Color.Lime), ("b.png", Color.Blue), (".hidden.png", Color.Red), ("../evil.png", Color.Red), ("readme.txt", Color.Red) })
                    using (var s = z.CreateEntry(name).Open()) { var b = Img(name, color); s.Write(b, 0, b.Length); }
            }
        }

        [Fact]
        public void C12_ZipImagesUnpackedOrReadInMemory()
        {
            // The unpacking collector is checked first, then the in-memory one on a fresh context,
            // each with its own temp root.
            var c = new CrystalZipCollector();
            using (var x = new GridCtx(Orientation.Horizontal, 300, 120, c))
            {
                string zip = Path.Combine(x.Root, "pics.zip");
                Zip(zip);
                c.UnpackLocationRoot = Path.Combine(x.Root, "unpack");
                c.InitCompressedFile(zip);
                Assert.True(c.CollectImages());
                x.Thumbs(2);
                // b.png sorts before sub/a.png, the reverse of the order the entries were written
                // in, so index 0 is the blue picture.
                Assert.Equal(new[] { "b.png", "sub/a.png" }, x.Names);
                Assert.True(File.Exists(Path.Combine(c.ImageLocation, "sub", "a.png")));
                Assert.Empty(Found(x.Root, "evil.png").Concat(Found(x.Root, ".hidden.png")).Concat(Found(x.Root, "readme.txt")));
                Assert.True(Near(x.At(x.M[0]), Color.Blue) && Near(x.At(x.M[1]), Color.Lime));
                Assert.True(c.RemovedUncompressedFiles());
                Assert.False(Directory.Exists(c.ImageLocation));
            }

            // The in-memory collector still creates ImageLocation, since Directory.GetFiles would
            // throw on a missing folder, but it writes no picture into it.
            var mc = new CrystalMemoryZipCollector();
            using (var x = new GridCtx(Orientation.Horizontal, 300, 120, mc))
            {
                string zip = Path.Combine(x.Root, "pics.zip");
                Zip(zip);
                mc.UnpackLocationRoot = Path.Combine(x.Root, "unpack");
                mc.InitCompressedFile(zip);
                Assert.True(mc.CollectImages());
                x.Thumbs(2);
                Assert.Equal(new[] { "b.png", "sub/a.png" }, x.Names);
                Assert.Empty(Directory.GetFiles(mc.ImageLocation, "*.png", SearchOption.AllDirectories));   // nothing unpacked
                Assert.True(Near(x.At(x.M[1]), Color.Lime));
                var item = x.M[0];
                // LoadImage fills FullImage from the archive and returns true for a collected
                // item. It returns false for a freshly constructed one.
                Assert.True(mc.LoadImage(ref item));
                Assert.True(Near(((Bitmap)item.FullImage).GetPixel(1, 1), Color.Blue));
                item = new CrystalImageItem();
                Assert.False(mc.LoadImage(ref item));
            }
        }

        [Fact]
        public void C14_ThumbnailCacheFollowsImageTime()
        {
            // No collector is passed, so GridCtx falls back to a CrystalFileCollector over a plain
            // folder.
            using (var x = new GridCtx(Orientation.Horizontal, 300, 120))
            {
                x.C.ImageLocation = x.Pics("pics", ("a.png", Color.Red));
                Assert.True(x.C.CollectImages());
                x.Thumbs(1);
                var item = x.M[0];
                // The cache path lies under the context's thumbs folder, and the first collection
                // has already written it with the picture's time.
                string thumb = x.C.Thumbnailer.GetThumbFullPath(item);
                Assert.StartsWith(Path.Combine(x.Root, "thumbs") + Path.DirectorySeparatorChar, thumb);
                Assert.True(File.Exists(thumb));
                Assert.True(x.C.Thumbnailer.Exists(thumb, item.LastWriteTime));

                // a current cache entry is used as it is ...
                x.C.Thumbnailer.Store(thumb, Solid(Color.Lime, 20, 15), item.LastWriteTime, ImageFormat.Png);
                // The stored lime thumbnail carries the picture's current time, so collecting
                // again shows lime instead of regenerating red from a.png.
                Assert.True(x.C.CollectImages());
                x.Thumbs(1);
                Assert.True(Near(((Bitmap)x.M[0].ThumbnailImage).GetPixel(5, 5), Color.Lime));
                // ... and a newer picture makes it stale
                File.SetLastWriteTime(Path.Combine(x.C.ImageLocation, "a.png"), DateTime.Now.AddMinutes(1));
                Assert.True(x.C.CollectImages());
                x.Thumbs(1);
                // The thumbnail is rebuilt from the red picture and the cache file is overwritten,
                // so loading it with the new time gives red too.
                Assert.True(Near(((Bitmap)x.M[0].ThumbnailImage).GetPixel(5, 5), Color.Red));
                Assert.True(Near(((Bitmap)x.C.Thumbnailer.Load(thumb, x.M[0].LastWriteTime)).GetPixel(5, 5), Color.Red));
            }
        }
    }
}
