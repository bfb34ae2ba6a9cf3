/*
 * Checks that CrystalLabel resizes itself to its measured text whenever Text or Font changes, then
 * renders it and scans every pixel for both dark text and the white gradient.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Alletor.Crystal.Controls;
using Xunit;

namespace Quabenor.Tests.Crystal
{
    [Collection("WinForms")]
    public class LabelTests
    {
        [Fact]
        public void C15_LabelSizesToTextAndDrawsIt()
        {
            // Both gradient colours are white, so any near-white pixel is background and dark
            // pixels can only come from the text.
            var l = new CrystalLabel { Color1 = Color.White, Color2 = Color.White };
            l.Text = "Crystal label";
            Assert.Equal(TextRenderer.MeasureText("Crystal label", l.Font), l.Size);
            var small = l.Size;
            l.Font = new Font(l.Font.FontFamily, 24);
            Assert.True(l.Width > small.Width && l.Height > small.Height);

            using (var f = CrystalUtil.Frame(l))
            {
                var px = Enumerable.Range(0, f.Width).SelectMany(x => Enumerable.Range(0, f.Height).Select(y => f.GetPixel(x, y))).ToList();
                Assert.Contains(px, p => p.R < 100 && p.G < 100 && p.B < 100);   // text in ForeColor
                Assert.Contains(px, p => p.R > 240 && p.G > 240 && p.B > 240);   // gradient background around it
            }
        }
    }
}
