/*
 * Shared WinForms helpers for the Crystal tests: solid bitmaps, pixel snapshots of a control, a
 * shown host form, a message pump that waits on a condition, a key-down message and a per-channel
 * colour match. The collection definition makes every test class in the WinForms collection run
 * one after another rather than in parallel, since they all pump the same application message
 * loop.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Quabenor.Tests.Crystal
{
    [CollectionDefinition("WinForms", DisableParallelization = true)]
    public class WinFormsCollection { }

    static class CrystalUtil
    {
        public static Bitmap Solid(Color c, int w, int h)
        {
            var b = new Bitmap(w, h);
            using (var g = Graphics.FromImage(b)) g.Clear(c);
            return b;
        }

        /// <summary>
        /// The bitmap is the control's full Width by Height as drawn by DrawToBitmap, which is what
        /// pixel probes in the tests sample.
        /// </summary>
        public static Bitmap Frame(Control c)
        {
            var b = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(b, new Rectangle(0, 0, c.Width, c.Height));
            return b;
        }

        // Hosts the control in a shown form (the control fills it)
        public static Form Host(Control c, int w, int h)
        {
            // Show followed by DoEvents lets the handle, docking layout and first paint happen
            // before the caller measures anything.
            var f = new Form { ClientSize = new Size(w, h), StartPosition = FormStartPosition.Manual };
            c.Dock = DockStyle.Fill;
            f.Controls.Add(c);
            f.Show();
            Application.DoEvents();
            return f;
        }

        /// <summary>
        /// Pumps messages every 2 ms until the condition holds or ms elapse, then checks once more,
        /// so a condition that turns true during the last sleep still counts.
        /// </summary>
        public static bool Pump(Func<bool> until, int ms = 5000)
        {
            var sw = Stopwatch.StartNew();
            while (!until() && sw.ElapsedMilliseconds < ms) { Application.DoEvents(); System.Threading.Thread.Sleep(2); }
            return until();
        }

        public static Message KeyDown => new Message { Msg = 0x100 };

        /// <summary>
        /// Compares red, green and blue each within tol and ignores alpha. With the default 40,
        /// (230, 20, 30) still counts as red.
        /// </summary>
        public static bool Near(Color a, Color b, int tol = 40) =>
            Math.Abs(a.R - b.R) <= tol && Math.Abs(a.G - b.G) <= tol && Math.Abs(a.B - b.B) <= tol;
    }
}
