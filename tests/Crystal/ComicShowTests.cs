/*
 * Checks the comic page control in its fit-to-width display mode. A tall page is scaled to the
 * control's width and the page caption is drawn over the page at the bottom right. Mouse-wheel
 * turns past either end of the page become navigation keystrokes. The nested Comic class only
 * exposes the protected wheel handler, so the test can feed wheel deltas without real input.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Alletor.Crystal.Controls;
using Xunit;
using static Quabenor.Tests.Crystal.CrystalUtil;

namespace Quabenor.Tests.Crystal
{
    [Collection("WinForms")]
    public class ComicShowTests
    {
        class Comic : CrystalComicShow
        {
            public void Wheel(int delta) => OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 5, 5, delta));
        }

        [Fact]
        public void C11_ComicFitWidthCaptionAndWheelPaging()
        {
            // Both background colours are white, so any cyan near the corner can only come from
            // the caption.
            var c = new Comic { Color1 = Color.White, Color2 = Color.White, PageNumberCaption = "88" };
            var keys = new List<Keys>();
            c.KeystrokeNavigation += (o, e) => keys.Add(((CrystalKeystrokeEventArgs)e).keyData);
            using (var f = Host(c, 100, 100))
            {
                c.ImageSizeMode = SizeMode.CDisplay;
                Assert.True(c.IsCDisplay());
                c.Image = Solid(Color.Red, 200, 600);            // a tall page, twice the width
                Application.DoEvents();
                // The 200 by 600 page is scaled to the control's width with its 1:3 ratio kept: at
                // a width of 100 the scroll area is 100 by 300.
                Assert.Equal(new Size(c.Width, c.Width * 3), c.AutoScrollMinSize);   // fit to width
                // Cyan is the inverse of the red page under the caption. The search covers a 50 by
                // 20 block near the bottom right, with a wide tolerance for smoothed text edges.
                using (var b = Frame(c))                         // caption bottom right, in the inverse colour
                    Assert.Contains(Enumerable.Range(c.ClientSize.Width - 50, 50).SelectMany(x => Enumerable.Range(c.ClientSize.Height - 50, 20).Select(y => b.GetPixel(x, y))),
                        p => Near(p, Color.Cyan, 60));

                // The list must hold a single Left. So the turns before paging back raise nothing,
                // and the turns after it raise no second key.
                for (int i = 0; i < 6; i++) c.Wheel(120);            // at the top: back a page after a few turns
                Assert.Equal(new[] { Keys.Left }, keys.ToArray());
                // Scrolling well past the end puts the view at the bottom of the page before the
                // downward turns.
                c.SetScrollPos(new Point(0, 1000));
                keys.Clear();
                for (int i = 0; i < 8; i++) c.Wheel(-120);           // at the bottom: next page
                Assert.Equal(Keys.Right, keys.FirstOrDefault());
                Assert.Null(c.Image);                                 // cleared for the host's next page

                // Without fit-to-width, the scroll area is the page's own 200 by 600 size.
                c.ComicBookDisplayOptions.FitWidth = false;
                c.Image = Solid(Color.Red, 200, 600);
                Assert.Equal(new Size(200, 600), c.AutoScrollMinSize);
            }
        }
    }
}
