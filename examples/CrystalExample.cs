/*
 * Makes six gradient PNGs in a fresh temp folder and shows them in an image grid above a picture
 * show. Pump drives the form instead of Application.Run. The collector fills the grid with
 * thumbnails, and clicking a grid image loads it and hands its full image to the show. After
 * listing the grid, selecting the third picture and optionally saving a screenshot, it runs a
 * slideshow for about 1.5 s, stops the collector's thread and deletes the folder.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alletor.Crystal.Controls;

namespace Examples
{
    // A form with an image grid over a folder of pictures and, below it, the picture show of the
    // clicked picture; then a short slideshow. Optional argument: a PNG file for a screenshot.
    public static class CrystalExample
    {
        public static void Run(string[] args)
        {
            // A Guid-named folder per run, so runs don't collide and the final recursive delete
            // removes only this run's files.
            string root = Path.Combine(Path.GetTempPath(), "crystal_example_" + Guid.NewGuid().ToString("N"));
            string pics = Path.Combine(root, "pics");
            Directory.CreateDirectory(pics);
            Color[] colors = { Color.Crimson, Color.SeaGreen, Color.RoyalBlue, Color.Orange, Color.MediumPurple, Color.Teal };
            for (int i = 0; i < colors.Length; i++)
                using (var b = new Bitmap(320, 240))
                using (var g = Graphics.FromImage(b))
                using (var brush = new LinearGradientBrush(new Rectangle(0, 0, 320, 240), colors[i], Color.White, 45f))
                {
                    g.FillRectangle(brush, 0, 0, 320, 240);
                    g.DrawString("Picture " + (i + 1), new Font(FontFamily.GenericSansSerif, 28), Brushes.Black, 20, 90);
                    b.Save(Path.Combine(pics, "picture" + (i + 1) + ".png"), ImageFormat.Png);
                }

            var grid = new CrystalImageGridView { Dock = DockStyle.Top, Height = 150, CellSize = new Size(120, 120) };
            var show = new CrystalPictureShow { Dock = DockStyle.Fill };
            var form = new Form { Text = "Crystal example", ClientSize = new Size(640, 480), StartPosition = FormStartPosition.Manual, Location = Point.Empty };
            // Docking follows add order: the Fill control is added first and the Top control last,
            // so the grid takes the top 150 pixels and the show fills the rest.
            form.Controls.Add(show);
            form.Controls.Add(grid);

            var collector = new CrystalFileCollector { ImageLocation = pics };
            collector.Thumbnailer = new CrystalThumbnailer { ThumbLocationRoot = Path.Combine(root, "thumbs") };
            collector.AddView(grid);
            grid.CrystalImageClicked += (o, e) =>
            {
                var item = ((CrystalImageSelectEventArgs)e).CrystalImage;
                // show.Image changes only when LoadImage succeeds. The print below reports
                // whatever image the show holds at that point.
                if (collector.LoadImage(ref item))
                    show.Image = item.FullImage;
                Console.WriteLine("clicked " + item.ImageName + " -> picture show " + show.Image.Width + "x" + show.Image.Height);
            };
            show.SlideShowTerminated += (o, e) => Console.WriteLine("slideshow ended at " + ((CrystalImageSelectEventArgs)e).CrystalImage.ImageName);

            form.Show();
            collector.CollectImages();
            // Waits until every grid item has a thumbnail or 3000 ms pass. All is true on an empty
            // model, so an empty grid ends the wait at once.
            Pump(() => collector.GridModel.All(i => i.ThumbnailImage != null), 3000);
            Console.WriteLine("grid of " + pics + ": " + collector.GridModel.Count + " pictures");
            foreach (var item in collector.GridModel)
                Console.WriteLine("  " + item.ImageName + " " + item.CellRect.Location + " " + item.ToolTipText.Replace("\n", ", "));

            // Index 2 is the third of the six pictures.
            grid.SelectImage(collector.GridModel[2]);
            Pump(() => false, 500);
            if (args.Length > 0)
            {
                // CopyFromScreen grabs screen pixels at the form's outer bounds, so a window lying
                // over the form is captured too.
                using (var shot = new Bitmap(form.Width, form.Height))
                {
                    using (var g = Graphics.FromImage(shot))
                        g.CopyFromScreen(form.Location, Point.Empty, form.Size);
                    shot.Save(args[0], ImageFormat.Png);
                }
                Console.WriteLine("screenshot: " + args[0]);
            }

            show.SlideShowOptions.IntervalImageHold = 300;
            // Starts at picture 0 and runs only while Pump keeps messages flowing for 1500 ms.
            // EndSlideShow then stops it.
            show.StartSlideShow(collector, 0);
            Pump(() => false, 1500);
            show.EndSlideShow();

            // The collector's thread is stopped before the folder it works in is deleted.
            collector.KillCollectionThread();
            form.Close();
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Processes pending window messages every 10 ms until the condition holds or ms
        /// milliseconds pass. With a condition that is always false, it waits the full time while
        /// keeping the form responsive.
        /// </summary>
        static void Pump(Func<bool> until, int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!until() && DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }
    }
}
