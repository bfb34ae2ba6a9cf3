/*
 * Exercises CrystalPictureShow: how the RatioStretch and Scrollable size modes place a picture,
 * when arrow keys scroll rather than raise navigation events, what fade and spin frames look like
 * at fixed steps, and how the slide show options round-trip through XmlSerializer. The transition
 * test sets private fields by reflection so that one rendered frame shows a known step.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Alletor.Crystal.Controls;
using Xunit;
using static Quabenor.Tests.Crystal.CrystalUtil;

namespace Quabenor.Tests.Crystal
{
    [Collection("WinForms")]
    public class PictureShowTests
    {
        /// <summary>
        /// Exposes the protected ShowImage; calling it leaves the control in slide show mode, as
        /// FadeBlendsOldPictureOut asserts.
        /// </summary>
        class Show : CrystalPictureShow
        {
            public void Next(Image i) => ShowImage(i);
        }

        /// <summary>
        /// Message is a struct, so each call copies KeyDown into a local that can be passed by ref;
        /// returns whether the keystroke was handled.
        /// </summary>
        static bool Key(CrystalPictureShow s, Keys k) { var m = KeyDown; return s.ProcessKeystroke(ref m, k); }

        [Fact]
        public void C9_SinglePictureSizeModesScrollingAndKeys()
        {
            var s = new CrystalPictureShow { Color1 = Color.White, Color2 = Color.White };
            var keys = new List<Keys>();
            int exits = 0;
            s.KeystrokeNavigation += (o, e) => keys.Add(((CrystalKeystrokeEventArgs)e).keyData);
            s.FullScreenTerminated += (o, e) => exits++;
            using (var f = Host(s, 100, 80))
            {
                // Fitting 300x200 into a 100x80 client scales it by 1/3 to 100x67, which leaves
                // about 6 blank rows above and below. So (50, 2) and (50, 77) are background, and
                // (2, 12) is already picture.
                s.Image = Solid(Color.Red, 300, 200);          // RatioStretch: 100x67, centred
                using (var b = Frame(s))
                {
                    Assert.True(Near(b.GetPixel(50, 40), Color.Red) && Near(b.GetPixel(2, 12), Color.Red));
                    Assert.True(Near(b.GetPixel(50, 2), Color.White) && Near(b.GetPixel(50, 77), Color.White));
                }
                Assert.Equal(Size.Empty, s.AutoScrollMinSize);
                // With the whole picture visible, the arrow, Home and End keys are all handled and
                // each one raises KeystrokeNavigation.
                Assert.True(Key(s, Keys.Right) && Key(s, Keys.Left) && Key(s, Keys.Home) && Key(s, Keys.End));
                Assert.Equal(new[] { Keys.Right, Keys.Left, Keys.Home, Keys.End }, keys.ToArray());

                s.ImageSizeMode = SizeMode.Scrollable;             // own size, scrollbars
                Application.DoEvents();
                Assert.Equal(new Size(300, 200), s.AutoScrollMinSize);
                Key(s, Keys.Down); Key(s, Keys.Down); Key(s, Keys.Right);
                // AutoScrollPosition is reported as negative offsets, so values below zero mean
                // the view has moved down and right.
                Assert.True(s.AutoScrollPosition.Y < 0 && s.AutoScrollPosition.X < 0);
                Key(s, Keys.Up); Key(s, Keys.Up); Key(s, Keys.Left);
                Assert.Equal(Point.Empty, s.AutoScrollPosition);
                Assert.Equal(4, keys.Count);                         // scrolling, not navigating

                Key(s, Keys.Escape);
                Assert.Equal(1, exits);
            }
        }

        [Fact]
        public void FadeBlendsOldPictureOut()
        {
            var s = new Show { Size = new Size(100, 100), Color1 = Color.White, Color2 = Color.White };
            s.Image = Solid(Color.FromArgb(128, 255, 0, 0), 50, 50);   // half-transparent red
            s.Next(Solid(Color.Blue, 50, 50));
            Assert.True(s.InSlideShowMode());
            // Pins the fade at a fixed step instead of waiting on the timer. The old red keeps its
            // alpha of 128 scaled to three quarters, which leaves about (255, 159, 159) over
            // white. A quarter of blue on top gives about (191, 119, 183), within the tolerance of
            // 25 checked below.
            typeof(CrystalPictureShow).GetField("_imageInterval", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s, 65);
            Color px;
            using (var b = Frame(s)) px = b.GetPixel(50, 50);
            s.EmptyCollectorList();
            // a quarter of the new blue over three quarters of the old picture over the white background
            Assert.True(Near(px, Color.FromArgb(190, 119, 184), 25), px.ToString());

            var half = Solid(Color.Blue, 50, 50);                                // spin: the last step before the swap is near upright
            // The top half is lime and the bottom half blue, so if the frame were drawn upside
            // down, (50, 40) would land on blue instead of lime.
            using (var g = Graphics.FromImage(half)) g.FillRectangle(Brushes.Lime, 0, 0, 50, 25);
            s.Next(half);
            typeof(CrystalPictureShow).GetField("_currentSlideEffect", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s, SlideShowEffect.Spin);
            typeof(CrystalPictureShow).GetField("_imageInterval", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s, 249);
            using (var b = Frame(s)) px = b.GetPixel(50, 40);
            s.EmptyCollectorList();
            Assert.True(Near(px, Color.Lime), px.ToString());
        }

        [Fact]
        public void C10_SlideShowOptionsAsXml()
        {
            // The serializer names the root crystalSlideShowOptions, and elements missing from a
            // document keep the class defaults. The partial document yields 2.0, Cycle and its own
            // RepeatMode, and the round trip shows IntervalImageHold at 3000.
            var ser = new XmlSerializer(typeof(CrystalSlideShowOptions));
            var w = new StringWriter();
            ser.Serialize(w, new CrystalSlideShowOptions { ImageIntervalTime = 0.5f, SlideEffect = SlideShowEffect.Iris, ShuffleMode = true });
            string xml = w.ToString();
            Assert.Contains("<crystalSlideShowOptions", xml);
            Assert.Contains("<SlideEffect>Iris</SlideEffect>", xml);
            var back = (CrystalSlideShowOptions)ser.Deserialize(new StringReader(xml));
            Assert.Equal(new object[] { 0.5f, 3000, SlideShowEffect.Iris, false, true },
                new object[] { back.ImageIntervalTime, back.IntervalImageHold, back.SlideEffect, back.RepeatMode, back.ShuffleMode });
            var partial = (CrystalSlideShowOptions)ser.Deserialize(new StringReader("<crystalSlideShowOptions><RepeatMode>true</RepeatMode></crystalSlideShowOptions>"));
            Assert.Equal(new object[] { 2.0f, SlideShowEffect.Cycle, true }, new object[] { partial.ImageIntervalTime, partial.SlideEffect, partial.RepeatMode });
        }
    }
}
