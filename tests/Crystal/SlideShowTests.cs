/*
 * Runs real slide shows over a temp folder of solid-colour pictures and identifies each displayed
 * picture by its centre colour. Folder writes the files, builds the collector and waits for it to
 * finish; Watch samples the control's Image and logs each change, so tests compare sequences of
 * colour indices. Dispose stops the collector thread and deletes the folder after each test.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alletor.Crystal.Controls;
using Xunit;
using static Quabenor.Tests.Crystal.CrystalUtil;

namespace Quabenor.Tests.Crystal
{
    [Collection("WinForms")]
    public class SlideShowTests : System.IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "crystalshow_" + System.Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Entry i is the colour of the i-th file, so a colour index equals the picture's position
        /// in the order a, b, c, d.
        /// </summary>
        static readonly Color[] Colors = { Color.Red, Color.Lime, Color.Blue, Color.Yellow };
        CrystalFileCollector _col;

        public void Dispose() { _col?.KillCollectionThread(); Directory.Delete(_dir, true); }

        CrystalFileCollector Folder(int n)
        {
            Directory.CreateDirectory(_dir);
            for (int i = 0; i < n; i++)
                using (var b = Solid(Colors[i], 40, 30)) b.Save(Path.Combine(_dir, (char)('a' + i) + ".png"), ImageFormat.Png);
            _col = new CrystalFileCollector { ImageLocation = _dir };
            _col.Thumbnailer = new CrystalThumbnailer { ThumbLocationRoot = Path.Combine(_dir, "thumbs") };
            _col.AddView(new CrystalImageGridView());
            _col.CollectImages();
            Assert.True(Pump(() => _col.GridModel != null && _col.GridModel.Count == n && _col.GridModel.All(i => i.ThumbnailImage != null) && !_col.ThumbnailThreadRunning));
            return _col;
        }

        static int Shown(CrystalPictureShow s)
        {
            var b = (Bitmap)s.Image;
            // Returns -1 when the centre pixel matches none of the colours, so a frame that is not
            // one of the plain pictures shows up as -1.
            return System.Array.FindIndex(Colors, c => Near(b.GetPixel(b.Width / 2, b.Height / 2), c));
        }

        // Runs the show until count pictures were swapped in; returns their colour indices
        static List<int> Watch(CrystalPictureShow s, int count, int ms = 15000)
        {
            var seen = new List<int> { Shown(s) };
            var last = s.Image;
            // Only a change in the Image reference counts, so a picture that stays up for several
            // polls is logged once. The starting picture is already in seen, so count includes it.
            Pump(() => { if (s.Image != last) { last = s.Image; seen.Add(Shown(s)); } return seen.Count >= count; }, ms);
            return seen;
        }

        [Fact]
        public void C8_SlideShowRunsRepeatsPausesAndEnds()
        {
            var col = Folder(3);
            var s = new CrystalPictureShow();
            s.SlideShowOptions = new CrystalSlideShowOptions { ImageIntervalTime = 0.1f, IntervalImageHold = 10, RepeatMode = true };
            CrystalImageSelectEventArgs ended = null;
            s.SlideShowTerminated += (o, e) => ended = (CrystalImageSelectEventArgs)e;
            using (var f = Host(s, 120, 90))
            {
                s.StartSlideShow(col, 0);
                Assert.Equal(new[] { 0, 1, 2, 0, 1 }, Watch(s, 5).ToArray());   // every effect of the cycle, then again from the start

                var m = KeyDown;
                s.ProcessKeystroke(ref m, Keys.Space);                          // pause
                var held = s.Image;
                // A condition that is never true just lets the 300 ms run out, and the paused show
                // must not replace the image in that time.
                Pump(() => false, 300);
                Assert.Same(held, s.Image);
                s.ProcessKeystroke(ref m, Keys.Space);                          // resume
                Assert.True(Pump(() => s.Image != held));

                s.EndSlideShow();
                Assert.False(s.InSlideShowMode());
                Assert.Equal(col.GridModel[Shown(s)], ended.CrystalImage);

                s.SlideShowOptions.RepeatMode = false;                          // without repeat it stops at the last
                s.SlideShowOptions.SlideEffect = SlideShowEffect.Iris;
                s.StartSlideShow(col, 1);
                // The test asks for three pictures within 1.5 s but gets only b and c, which shows
                // the show halts at the last file instead of wrapping around.
                Assert.Equal(new[] { 1, 2 }, Watch(s, 3, 1500).ToArray());

                s.SlideShowOptions = new CrystalSlideShowOptions { ImageIntervalTime = 0.1f, IntervalImageHold = 10, ShuffleMode = true, RepeatMode = true };
                s.StartSlideShow(col, 0);
                // Shuffle order is not fixed, so only the four pictures themselves are checked:
                // every centre colour must belong to one of the three files.
                Assert.Equal(4, Watch(s, 4).Count(i => i >= 0 && i < 3));
                s.EndSlideShow();
            }
        }

        [Fact]
        public void RightAndLeftStepOnePicture()
        {
            var col = Folder(4);
            // A 60 second hold keeps the timer from advancing during the test, so every change
            // comes from a key.
            var s = new CrystalPictureShow { UseThumbnailer = false };
            s.SlideShowOptions = new CrystalSlideShowOptions { ImageIntervalTime = 0.1f, IntervalImageHold = 60000, SlideEffect = SlideShowEffect.Slide };
            using (var f = Host(s, 120, 90))
            {
                s.StartSlideShow(col, 0);
                var order = new List<int> { Shown(s) };
                var m = KeyDown;
                foreach (var k in new[] { Keys.Right, Keys.Right, Keys.Left, Keys.PageDown })
                {
                    s.ProcessKeystroke(ref m, k);
                    // InSlideShowMode is true while a transition runs (the fade test sees it right
                    // after ShowImage), so waiting for false lets the slide finish before the
                    // picture is sampled.
                    Assert.True(Pump(() => !s.InSlideShowMode()));
                    order.Add(Shown(s));
                }
                s.EndSlideShow();
                // Starting from a: Right goes to b, Right to c, Left back to b, and PageDown
                // forward to c.
                Assert.Equal(new[] { 0, 1, 2, 1, 2 }, order.ToArray());
            }
        }
    }
}
