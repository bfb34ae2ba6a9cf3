/*
 * Drives the thumbnail grid through GridCtx. Each test writes solid-colour pictures, lets the file
 * collector fill the grid model and waits for thumbnails. It then feeds mouse and key input
 * through the Grid subclass and reads back selection, focus, cell rectangles and rendered pixels.
 * Layout numbers follow from the 60 by 60 cell set in GridCtx and the 5-pixel cell and grid
 * margins, a 65-pixel step. Further tests cover zoom, group headers and the designer preview,
 * which runs the grid under a fake design-time site.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alletor.Crystal.Controls;
using Xunit;
using static Quabenor.Tests.Crystal.CrystalUtil;
using static Quabenor.Tests.Crystal.GridCtx;

namespace Quabenor.Tests.Crystal
{
    [Collection("WinForms")]
    public class GridTests
    {
        /// <summary>
        /// Builds a context and collects the given pictures from a pics folder before the test
        /// makes any assertion of its own.
        /// </summary>
        static GridCtx Folder(Orientation o, int w, int h, params (string, Color)[] files)
        {
            var x = new GridCtx(o, w, h);
            x.C.ImageLocation = x.Pics("pics", files);
            Assert.True(x.C.CollectImages());
            return x;
        }

        /// <summary>
        /// Four pictures in four formats, listed out of name order so the tests can see the grid
        /// sort them. Each distinct colour makes a cell identifiable on screen.
        /// </summary>
        static (string, Color)[] Four => new[] { ("b.png", Color.Red), ("a.jpg", Color.Lime), ("d.bmp", Color.Blue), ("c.gif", Color.Yellow) };

        [Fact]
        public void C1_GridShowsFolderImagesWithLayoutOptions()
        {
            // With nothing collected, the grid still follows the form: resizing the form must
            // raise SizeChanged.
            using (var empty = new GridCtx(Orientation.Vertical, 150, 300))        // nothing collected yet
            {
                int sized = 0;
                empty.G.SizeChanged += (o, e) => sized++;
                empty.F.ClientSize = new Size(200, 300);
                Assert.True(sized > 0);
            }
            using (var x = Folder(Orientation.Vertical, 150, 300, Four))
            {
                // Extra files are added after the first collection: a text file and a hidden
                // picture that must not appear, and a .png holding text, which is listed but
                // cannot be decoded.
                File.WriteAllText(Path.Combine(x.C.ImageLocation, "notes.txt"), "x");
                File.WriteAllBytes(Path.Combine(x.C.ImageLocation, ".hidden.png"), Img("h.png", Color.Red));
                File.WriteAllText(Path.Combine(x.C.ImageLocation, "bad.png"), "not a picture");
                Assert.True(x.C.CollectImages());
                // Only four thumbnails are waited for, because bad.png never gets one.
                x.Thumbs(4);
                Assert.Equal(new[] { "a.jpg", "b.png", "bad.png", "c.gif", "d.bmp" }, x.Names);
                Assert.Null(x.M[2].ThumbnailImage);                       // unreadable: default thumbnail
                // 150 wide: two 65-pixel columns after the 5-pixel margin
                Assert.Equal(new Rectangle(5, 5, 60, 60), x.M[0].CellRect);
                Assert.Equal(new Point(70, 5), x.M[1].CellRect.Location);
                Assert.Equal(new Point(5, 70), x.M[2].CellRect.Location);
                // Width is 5 + 60 + 5 + 60 + 5 = 135. Five items in two columns make three rows,
                // so height is 5 + 65 + 65 + 60 + 5 = 200.
                Assert.Equal(new Size(135, 200), x.M.VirtualSize);
                Assert.True(Near(x.At(x.M[0]), Color.Lime) && Near(x.At(x.M[1]), Color.Red) && Near(x.At(x.M[4]), Color.Blue));

                x.G.Orientation = Orientation.Horizontal;                 // one row
                // In a single row the fifth item sits four steps along: 5 + 4 * 65 = 265.
                Assert.Equal(new Point(5 + 4 * 65, 5), x.M[4].CellRect.Location);
                int imageHeight = x.M[0].ImageRect.Height;
                x.G.ShowText = false;
                // Without a caption, the image takes the full cell height less the border on both
                // sides.
                Assert.Equal(60 - 2 * x.G.BorderWidth, x.M[0].ImageRect.Height);
                Assert.True(x.M[0].ImageRect.Height > imageHeight);
                // CellMargin is the gap between cells and GridMargin the outer edge. With 10 and
                // 0, the second cell starts at 60 + 10 = 70 on row 0.
                x.G.CellMargin = 10; x.G.GridMargin = 0;
                Assert.Equal(new Point(70, 0), x.M[1].CellRect.Location);
                x.G.CellBorderColor = Color.Orange;
                // A new grid border colour is pushed to every existing item.
                Assert.All(x.M, i => Assert.Equal(Color.Orange, i.BorderColor));
                Assert.True(Near(x.At(x.M[1]), Color.Red));
            }
        }

        [Fact]
        public void C2_SelectionByMouseKeysAndCode()
        {
            using (var x = Folder(Orientation.Vertical, 150, 300, Four))
            {
                var clicked = new List<CrystalImageSelectEventArgs>();
                var doubled = new List<CrystalImageItem>();
                List<CrystalImageItem> selection = null;
                x.G.CrystalImageClicked += (o, e) => clicked.Add((CrystalImageSelectEventArgs)e);
                x.G.CrystalImageDoubleClicked += (o, e) => doubled.Add(((CrystalImageSelectEventArgs)e).CrystalImage);
                x.G.SelectionChanged += (o, e) => selection = ((CrystalSelectionChangedEventArgs)e).SelectedItems;
                var m = x.M;
                // Indexes of the selected items, read fresh from the model on each call.
                Func<int[]> sel = () => Enumerable.Range(0, m.Count).Where(i => m[i].Selected).ToArray();

                x.G.Click(Mid(m[1]));
                Assert.Equal(new[] { 1 }, sel());
                Assert.Equal(1, clicked.Last().StartIndex);
                Assert.Same(m[1], selection.Single());
                // Hold sets the modifier in the platform keyboard state, so the grid sees Ctrl
                // during the click.
                using (Hold(Keys.Control)) x.G.Click(Mid(m[3]));
                Assert.Equal(new[] { 1, 3 }, sel());
                using (Hold(Keys.Control)) x.G.Click(Mid(m[1]));   // Ctrl toggles
                Assert.Equal(new[] { 3 }, sel());
                x.G.Click(Mid(m[0]));
                // Shift-click extends from the last plain click on 0 to 2, selects everything
                // between and reports both ends.
                using (Hold(Keys.Shift)) x.G.Click(Mid(m[2]));
                Assert.Equal(new[] { 0, 1, 2 }, sel());
                Assert.True(clicked.Last().MultiSelect);
                Assert.Equal(new[] { 0, 2 }, new[] { clicked.Last().StartIndex, clicked.Last().EndIndex });

                x.G.DoubleClick(Mid(m[2]));
                Assert.Same(m[2], doubled.Single());

                // The box from (2, 2) to (100, 30) overlaps the first two cells, at x 5 to 65 and
                // 70 to 130. It touches nothing in the second row, which starts at y 70.
                x.G.Drag(new Point(2, 2), new Point(100, 30));          // rubber band over the first row
                Assert.Equal(new[] { 0, 1 }, sel());
                using (Hold(Keys.Control)) Assert.True(x.G.Key(Keys.A | Keys.Control));
                Assert.Equal(new[] { 0, 1, 2, 3 }, sel());
                // Selecting from code replaces the selection, raises the click event for that item
                // and moves focus to it.
                x.G.SelectImage(m[3]);
                Assert.Equal(new[] { 3 }, sel());
                Assert.Same(m[3], clicked.Last().CrystalImage);
                Assert.Same(m[3], x.G.FocusedImage);
                // (145, 295) lies right of the second column and below the last row, so the click
                // hits no cell.
                x.G.Click(new Point(145, 295));                         // empty space clears
                Assert.Empty(sel());
            }
        }

        [Fact]
        public void C3_KeyboardMovesFocus()
        {
            // Five pictures in two columns: row 0 holds 0 and 1, row 1 holds 2 and 3, and row 2
            // holds 4.
            using (var x = Folder(Orientation.Vertical, 150, 300, Four.Concat(new[] { ("e.png", Color.Red) }).ToArray()))
            {
                var m = x.M;
                var doubled = 0;
                x.G.CrystalImageDoubleClicked += (o, e) => doubled++;
                x.G.SelectImage(m[0]);
                // Sends a key and returns the index of the item that now has focus.
                Func<Keys, int> key = k => { x.G.Key(k); return m.ToList().IndexOf(x.G.FocusedImage); };
                Assert.Equal(1, key(Keys.Right));
                Assert.Equal(3, key(Keys.Down));                        // two columns
                Assert.Equal(2, key(Keys.Left));
                Assert.Equal(0, key(Keys.Up));
                Assert.Equal(4, key(Keys.End));
                Assert.Equal(0, key(Keys.Home));
                // Return on the focused item counts as a double click and is reported handled.
                Assert.True(x.G.Key(Keys.Return));
                Assert.Equal(1, doubled);
                Assert.False(x.G.Key(Keys.Delete));                     // not Up
                using (Hold(Keys.Control)) Assert.False(x.G.Key(Keys.C | Keys.Control));   // not select all
                // The arrow keys moved focus only, so the selection made before them is unchanged.
                Assert.Equal(new[] { m[0] }, m.Where(i => i.Selected));
                Assert.True(x.G.Key(Keys.Right | Keys.Shift));
                Assert.Same(m[1], x.G.FocusedImage);

                x.G.Orientation = Orientation.Horizontal;               // a strip: no rows to move between
                // Focus is on item 1 after the Shift move. Down leaves it there, while Right still
                // steps to 2.
                Assert.Equal(1, key(Keys.Down));
                Assert.Equal(2, key(Keys.Right));
            }
        }

        [Fact]
        public void C4_ZoomScalesGridAndCtrlWheelAsks()
        {
            // A width of 300 fits four 65-pixel steps, so all four items share one row.
            using (var x = Folder(Orientation.Vertical, 300, 300, Four))
            {
                x.Thumbs(4);
                // Text height in model units at zoom 1, kept for comparison after zooming.
                int text = x.G.TextHeight;
                var zooms = new List<CrystalZoomEventArgs>();
                x.G.CrystalZoomEvent += (o, e) => zooms.Add((CrystalZoomEventArgs)e);

                x.G.ZoomFactor = 0.5f;
                // At half zoom the model text height roughly doubles, so scaled by 0.5 it covers
                // the same screen pixels. One pixel of rounding is allowed.
                Assert.InRange(x.G.TextHeight, 2 * text - 1, 2 * text + 1);             // text keeps its size on screen
                // The scroll area is the model's virtual size scaled by the factor.
                Assert.Equal(new Size(x.M.VirtualSize.Width / 2, x.M.VirtualSize.Height / 2), x.G.AutoScrollMinSize);
                // Positions stay in model units: the fourth cell is still at 5 + 3 * 65 = 200 on
                // the first row.
                Assert.Equal(new Point(5 + 3 * 65, 5), x.M[3].CellRect.Location);   // more columns fit
                Assert.True(Near(x.At(x.M[3], 0.5f), Color.Blue));
                x.G.Click(Mid(x.M[2], 0.5f));
                Assert.True(x.M[2].Selected);
                x.G.BorderState = CrystalBorderState.CrystalFrameRectBorder;        // the selected cell's frame, zoomed too
                x.G.CellBorderColor = Color.Orange;
                // GetZoomedRect maps the model border rectangle to screen pixels. The probe sits 2
                // pixels inside its left edge at mid height.
                var r = x.G.GetZoomedRect(x.M[2].BorderRect);
                using (var b = Frame(x.G)) Assert.True(Near(b.GetPixel(r.X + 2, r.Y + r.Height / 2), Color.Orange));

                // A plain wheel turn raises no zoom event.
                x.G.Wheel(120);
                Assert.Empty(zooms);
                using (Hold(Keys.Control)) { x.G.Wheel(120); x.G.Wheel(-120); }
                Assert.Equal(new[] { true, false }, zooms.Select(z => z.ZoomUp));
                // The event carries the factor in force when it was raised, 0.5.
                Assert.Equal(0.5f, zooms[0].ZoomFactor);

                // Model positions do not depend on the on-screen cell size, so the fourth cell
                // keeps its place.
                x.G.ZoomFactor = 1f / 256;                                            // a cell rounds to 0 pixels
                Assert.Equal(new Point(5 + 3 * 65, 5), x.M[3].CellRect.Location);
            }
        }

        [Fact]
        public void C5_GroupHeadersCollapseAndExpand()
        {
            using (var x = new GridCtx(Orientation.Vertical, 300, 400))
            {
                var one = new CrystalGroupItem { ImageName = "one", ImageLocation = x.Pics("one", ("a.png", Color.Red), ("b.png", Color.Lime)) };
                var two = new CrystalGroupItem { ImageName = "two", ImageLocation = x.Pics("two", ("c.png", Color.Blue)) };
                // Headers are switched on before collecting. Each CollectImages call with a group
                // appends that header followed by its pictures.
                x.G.ShowHeaders = true;
                Assert.True(x.C.CollectImages(one) && x.C.CollectImages(two));
                // Three thumbnails, because headers have none.
                x.Thumbs(3);
                var m = x.M;
                Assert.Equal(new[] { "one", "a.png", "b.png", "two", "c.png" }, x.Names);
                Assert.Same(one, m[1].Parent);
                // A header's items start one 5-pixel margin below its bottom, a and b share that
                // row, and the next header starts one margin below the row.
                Assert.Equal(one.CellRect.Bottom + 5, m[1].CellRect.Y);
                Assert.Equal(m[1].CellRect.Y, m[2].CellRect.Y);
                Assert.Equal(m[1].CellRect.Bottom + 5, two.CellRect.Y);
                Assert.True(Near(x.At(m[4]), Color.Blue));

                int cTop = m[4].CellRect.Y;
                // A click inside the header's toggle rectangle collapses the group.
                x.G.Click(new Point(one.ToggleRect.X + 2, one.ToggleRect.Y + 2));
                Assert.True(one.Collapsed);
                // Collapsed items get empty rectangles, and the next header and its picture move
                // up to follow the first header.
                Assert.True(m[1].CellRect.IsEmpty && m[2].CellRect.IsEmpty);
                Assert.Equal(one.CellRect.Bottom + 5, two.CellRect.Y);
                Assert.True(m[4].CellRect.Y < cTop);
                Assert.True(Near(x.At(m[4]), Color.Blue));
                // Hit testing at c's old place finds nothing, so hit tests use the collapsed
                // layout.
                Assert.Null(x.M.GetImage(new Point(m[4].CellRect.X + 2, cTop + 2)));

                x.G.Click(new Point(one.ToggleRect.X + 2, one.ToggleRect.Y + 2));
                Assert.False(one.Collapsed);
                // Expanding restores c to its original row.
                Assert.Equal(cTop, m[4].CellRect.Y);

                x.G.CellTextColor = Color.Red;                           // a header after thumbnails, zoomed: title in its place
                x.G.ZoomFactor = 0.5f;
                // The search covers 40 pixels from the zoomed title's left edge over its full
                // height. The tolerance is wide for smoothed text.
                var t = x.G.GetZoomedRect(two.TextRect);
                using (var b = Frame(x.G))
                    Assert.Contains(Enumerable.Range(t.X, 40).SelectMany(i => Enumerable.Range(t.Y, t.Height).Select(j => b.GetPixel(i, j))), p => Near(p, Color.Red, 80));
                x.G.ZoomFactor = 1f;

                x.G.Orientation = Orientation.Horizontal;                // no headers in a strip
                // In a strip the headers get empty rectangles, and the first picture takes the
                // first cell.
                Assert.True(one.CellRect.IsEmpty);
                Assert.Equal(new Point(5, 5), m[1].CellRect.Location);
            }
        }

        /// <summary>
        /// Minimal ISite whose DesignMode is true, with no container and no services. Assigning it
        /// to the grid makes the control run as in a designer.
        /// </summary>
        class DesignSite : ISite
        {
            public IComponent Component { get; set; }
            public IContainer Container => null;
            public bool DesignMode => true;
            public string Name { get; set; }
            public object GetService(Type t) => null;
        }

        [Fact]
        public void C7_DesignerPreviewShowsPlaceholders()
        {
            var g = new CrystalImageGridView();
            g.Site = new DesignSite { Component = g, Name = "grid" };
            using (var f = Host(g, 400, 300))
            {
                // Under design mode the grid makes its own collector, filled with 30 placeholder
                // items, 15 of them selected, each with a thumbnail.
                var c = Assert.IsType<CrystalDesignCollector>(g.GridController);
                Assert.Equal(30, c.GridModel.Count);
                Assert.Equal(15, c.GridModel.GetSelectedImageList().Count);
                Assert.All(c.GridModel, i => Assert.NotNull(i.ThumbnailImage));
                g.SelectImage(c.GridModel[3]);                                   // placeholders have no path
                // Moves work on placeholders too: right from index 3 lands on 4.
                g.MoveToRightImage();
                Assert.Same(c.GridModel[4], g.FocusedImage);
                // The top-left corner and the centre of the second placeholder differ, so
                // something was painted over the background.
                using (var b = Frame(g)) Assert.NotEqual(b.GetPixel(0, 0), b.GetPixel(GridCtx.Mid(c.GridModel[1]).X, GridCtx.Mid(c.GridModel[1]).Y));
            }
        }
    }
}
