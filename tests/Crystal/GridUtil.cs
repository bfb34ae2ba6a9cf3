/*
 * Test plumbing for the grid tests. Grid raises the grid view's protected mouse and key handlers
 * directly. GridCtx owns one grid in a shown form, one collector with its thumbnail cache, and a
 * unique temp folder for pictures and cache files. Tests write pictures with Pics, point the
 * collector at them, wait with Thumbs, then read the model through M, Names, Mid and At. Dispose
 * stops the collector's thread, closes the form and deletes the folder. Hold reaches into Mono's
 * X11 keyboard table so modifier checks see Ctrl or Shift held.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Alletor.Crystal.Controls;
using Xunit;
using static Quabenor.Tests.Crystal.CrystalUtil;

namespace Quabenor.Tests.Crystal
{
    // Grid with its mouse input reachable
    class Grid : CrystalImageGridView
    {
        /// <summary>
        /// Every event uses the left button; clicks defaults to 1 and the wheel delta to 0.
        /// </summary>
        static MouseEventArgs M(Point p, int clicks = 1, int delta = 0) => new MouseEventArgs(MouseButtons.Left, clicks, p.X, p.Y, delta);
        /// <summary>
        /// A click is a down followed by an up at the same point, with no move in between.
        /// </summary>
        public void Click(Point p) { OnMouseDown(M(p)); OnMouseUp(M(p)); }
        public void DoubleClick(Point p) => OnMouseDoubleClick(M(p, 2));
        /// <summary>
        /// The move carries 0 clicks while still naming the left button, so the grid sees the
        /// button held as the pointer travels to b.
        /// </summary>
        public void Drag(Point a, Point b) { OnMouseDown(M(a)); OnMouseMove(M(b, 0)); OnMouseUp(M(b)); }
        public void Wheel(int delta) => OnMouseWheel(M(new Point(1, 1), 0, delta));
        /// <summary>
        /// Builds a key-down message and passes it with the key data to ProcessKeystroke, returning
        /// whether the grid handled the key.
        /// </summary>
        public bool Key(Keys k) { var m = CrystalUtil.KeyDown; return ProcessKeystroke(ref m, k); }
    }

    // A grid over a collector in a shown form; pictures in a temp folder
    sealed class GridCtx : IDisposable
    {
        /// <summary>
        /// Each context gets its own folder, so tests do not see each other's pictures or
        /// thumbnails.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "crystal_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every layout number in the grid tests follows from this 60 by 60 cell.
        /// </summary>
        public readonly Grid G = new Grid { CellSize = new Size(60, 60) };
        public CrystalCollector C;
        public Form F;
        public CrystalImageGridModel M => C.GridModel;

        public GridCtx(Orientation o, int w, int h, CrystalCollector c = null)
        {
            Directory.CreateDirectory(Root);
            C = c ?? new CrystalFileCollector();
            // Thumbnails go under Root, so Dispose removes the cache together with the pictures.
            C.Thumbnailer = new CrystalThumbnailer { ThumbLocationRoot = Path.Combine(Root, "thumbs") };
            C.AddView(G);                       // before the grid has a parent
            F = Host(G, w, h);
            G.Orientation = o;
        }

        /// <summary>
        /// Writes each picture into a new subfolder of Root, encoded by its extension, and returns
        /// that folder for use as ImageLocation.
        /// </summary>
        public string Pics(string name, params (string file, Color c)[] files)
        {
            string dir = Path.Combine(Root, name);
            Directory.CreateDirectory(dir);
            foreach (var f in files) File.WriteAllBytes(Path.Combine(dir, f.file), Img(f.file, f.c));
            return dir;
        }

        public static byte[] Img(string name, Color c)
        {
            var ext = Path.GetExtension(name);
            // Any other extension, .png or not, gets PNG bytes. That is why the text-named entries
            // in the collector tests still hold image data.
            var fmt = ext == ".jpg" ? ImageFormat.Jpeg : ext == ".bmp" ? ImageFormat.Bmp : ext == ".gif" ? ImageFormat.Gif : ImageFormat.Png;
            // Each picture is a 40 by 30 solid block of the given colour.
            using (var b = Solid(c, 40, 30)) using (var s = new MemoryStream()) { b.Save(s, fmt); return s.ToArray(); }
        }

        /// <summary>
        /// Waits up to Pump's 5 seconds until exactly n items have thumbnails and the thumbnail
        /// thread has stopped, failing with "thumbnails" otherwise. The exact count means extra
        /// thumbnails also fail.
        /// </summary>
        public void Thumbs(int n) =>
            Assert.True(Pump(() => M != null && M.Where(i => i.ThumbnailImage != null).Count() == n && !C.ThumbnailThreadRunning), "thumbnails");

        /// <summary>
        /// Centre of the item's image rectangle in model units, multiplied by z to give screen
        /// pixels at that zoom.
        /// </summary>
        public static Point Mid(CrystalImageItem i, float z = 1) =>
            new Point((int)((i.ImageRect.X + i.ImageRect.Width / 2) * z), (int)((i.ImageRect.Y + i.ImageRect.Height / 2) * z));

        /// <summary>
        /// Pumps pending paints first, then samples the rendered grid at the item's centre. The
        /// centre is shifted by AutoScrollPosition, which WinForms reports as zero or negative once
        /// scrolled.
        /// </summary>
        public Color At(CrystalImageItem i, float z = 1)
        {
            Application.DoEvents();
            var p = Mid(i, z);
            using (var b = Frame(G)) return b.GetPixel(p.X + G.AutoScrollPosition.X, p.Y + G.AutoScrollPosition.Y);
        }

        public string[] Names => M.Select(i => i.ImageName).ToArray();

        // Holds Ctrl/Shift down as Mono's X11 keyboard state sees them
        public static IDisposable Hold(Keys mods)
        {
            // Reads the static keyboard object of Mono's X11 backend by reflection, then its
            // private key state table, indexed by virtual key code.
            var kb = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11")
                .GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
            var table = (byte[])kb.GetType().GetField("key_state_table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(kb);
            var vks = new List<int>();
            // Control and Shift map to virtual key codes 0x11 and 0x10, the same values as
            // Keys.ControlKey and Keys.ShiftKey.
            if ((mods & Keys.Control) != 0) vks.Add(0x11);
            if ((mods & Keys.Shift) != 0) vks.Add(0x10);
            // Setting the high bit marks a key as down. Release clears only that bit and leaves
            // the rest of each entry as it was.
            vks.ForEach(v => table[v] |= 0x80);
            // Disposing the returned object releases the keys, so a using block limits the hold to
            // one call.
            return new Release(() => vks.ForEach(v => table[v] &= 0x7f));
        }

        sealed class Release : IDisposable { readonly Action a; public Release(Action a) { this.a = a; } public void Dispose() => a(); }

        public void Dispose()
        {
            // The collector's thread is stopped first, then the form is closed, then the folder is
            // deleted.
            C.KillCollectionThread();
            F.Dispose();
            // An IOException while deleting the temp folder is swallowed, so cleanup does not fail
            // the test.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
