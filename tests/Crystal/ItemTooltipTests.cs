/*
 * Checks that the grid view's thumbnail tooltip follows the hovered item. Two images go into a
 * fresh temp folder, a file collector gathers them into its grid model and feeds the hosted grid,
 * and a simulated mouse move to each cell must switch the tooltip text to that item. The collector
 * thread is stopped and the folder removed in finally, even when an assertion fails.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Alletor.Crystal.Controls;
using Xunit;
using static Quabenor.Tests.Crystal.CrystalUtil;

namespace Quabenor.Tests.Crystal
{
    [Collection("WinForms")]
    public class ItemTooltipTests
    {
        /// <summary>
        /// Exposes the protected OnMouseMove so the test can drive hover handling without real
        /// mouse input.
        /// </summary>
        class Grid : CrystalImageGridView
        {
            public void Move(Point p) => OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
        }

        [Fact]
        public void C6_TooltipFollowsTheItemUnderTheMouse()
        {
            string dir = Path.Combine(Path.GetTempPath(), "crystaltip_" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            using (var b = Solid(Color.Red, 40, 30)) { b.Save(Path.Combine(dir, "first.png"), ImageFormat.Png); b.Save(Path.Combine(dir, "second.png"), ImageFormat.Png); }
            var grid = new Grid();
            var col = new CrystalFileCollector { ImageLocation = dir };
            col.Thumbnailer = new CrystalThumbnailer { ThumbLocationRoot = Path.Combine(dir, "thumbs") };
            col.AddView(grid);
            try
            {
                using (var f = Host(grid, 500, 250))
                {
                    col.CollectImages();
                    Assert.True(Pump(() => col.GridModel != null && col.GridModel.Count == 2));
                    Application.DoEvents();
                    foreach (var item in col.GridModel)
                    {
                        // CellRect is passed through GetZoomedRect before use, so the probe point
                        // is the centre of the cell as it is drawn at the current zoom.
                        var r = grid.GetZoomedRect(item.CellRect);
                        grid.Move(new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
                        Assert.Contains(item.ImageName, grid.ToolTipThumb.GetToolTip(grid));
                        Assert.Equal(item.ToolTipText, grid.ToolTipThumb.GetToolTip(grid));
                    }
                    grid.Move(new Point(499, 249));                     // empty space keeps the last tip
                    Assert.Contains("second.png", grid.ToolTipThumb.GetToolTip(grid));
                }
            }
            finally { col.KillCollectionThread(); Directory.Delete(dir, true); }
        }
    }
}
