/*
 * Tests IrImageLibrary on small .hir files made by HirFile.Write. Covered are the order of events
 * on Open, the temperature range and histogram, and the mapping of temperatures to palette
 * indexes. Also covered are recolouring after a palette, level span or isotherm change, and the
 * errors for truncated files. Each test uses its own library instance, and handlers are attached
 * before the action they observe.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using IRMeterLibrary;
using Xunit;

namespace IRViewer.Tests
{
    public class IrImageLibraryTests
    {
        // 4x2: the left half 20.0 degrees, the right half 30.0, the last pixel 40.0
        static string WriteSample()
        {
            // Pixels at x 0-1 are 20, x 2-3 are 30, and (3,1) is 40. That gives counts of 4, 3 and
            // 1, with a range of 20 to 40.
            return HirFile.Write(4, 2, delegate(int x, int y) { return x == 3 && y == 1 ? 40f : (x < 2 ? 20f : 30f); });
        }

        [Fact]
        public void OpenGivesRangeHistogramAndEventsInOrder()
        {
            IrImageLibrary lib = new IrImageLibrary();
            List<string> events = new List<string>();
            // Records the palette's row count, which is expected to be 256.
            lib.IrColorUpdata += delegate(uint h, string n, int c, int[,] arr) { events.Add("color " + arr.GetLength(0)); };
            lib.IrOpenEvent += delegate(uint h, string n) { events.Add("open"); };
            // Before any file is opened, the largest histogram count is 0.
            Assert.Equal(0, lib.ColorStatisticsMaxNumber);

            lib.Open(WriteSample());

            // The palette event must fire before the open event.
            Assert.Equal(new[] { "color 256", "open" }, events);
            Assert.Equal(40f, lib.RectMaxTemp);
            Assert.Equal(20f, lib.RectMinTemp);
            Dictionary<string, int> counts = lib.AdTempList;
            // Histogram keys are temperatures formatted with one decimal, so lookups must use the
            // same formatting.
            Assert.Equal(4, counts[20f.ToString("F1")]);
            Assert.Equal(3, counts[30f.ToString("F1")]);
            Assert.Equal(1, counts[40f.ToString("F1")]);
            // The largest bin is the four pixels at 20.0.
            Assert.Equal(4, lib.ColorStatisticsMaxNumber);
            // Clearing the returned dictionary must leave the next AdTempList read with all three
            // keys.
            counts.Clear();
            Assert.Equal(3, lib.AdTempList.Count);
            Assert.Equal(new Size(4, 2), lib.IrImage.Size);
        }

        [Fact]
        public void TempToColorIndexIsLinearAndClamped()
        {
            IrImageLibrary lib = new IrImageLibrary();
            lib.Open(WriteSample());
            // The range 20..40 maps linearly onto 0..255. For 30, (30-20)/(40-20)*255 = 127.5, and
            // the asserted 127 shows the fraction is dropped. Values below 20 or above 40 clamp to
            // 0 or 255.
            Assert.Equal(0, lib.TempToColorIndex(10f));
            Assert.Equal(0, lib.TempToColorIndex(20f));
            Assert.Equal(127, lib.TempToColorIndex(30f));
            Assert.Equal(255, lib.TempToColorIndex(40f));
            Assert.Equal(255, lib.TempToColorIndex(50f));
        }

        [Fact]
        public void PaletteAndLevelSpanChangesRecolourAndRaiseEvents()
        {
            IrImageLibrary lib = new IrImageLibrary();
            lib.Open(WriteSample());
            int[,] palette = null;
            float span = 0;
            lib.IrColorUpdata += delegate(uint h, string n, int c, int[,] arr) { palette = arr; };
            lib.IrLevelSpanEvent += delegate(uint h, string n, float max, float min) { span = max - min; };

            // Palette 0's row 128 holds 128 in its third column. Pixel (2,0), at 30 degrees and
            // index 127, comes out as grey 127.
            lib.ColorIndex = 0;
            Assert.Equal(128, palette[128, 2]);
            Assert.Equal(Color.FromArgb(127, 127, 127).ToArgb(), lib.IrImage.GetPixel(2, 0).ToArgb());

            // Lowering the maximum to 30 gives a span of 10 and raises IrLevelSpanEvent. Since 30
            // is now the top, pixel (2,0) turns white.
            lib.RectMaxTemp = 30f;
            Assert.Equal(10f, span);
            Assert.Equal(Color.White.ToArgb(), lib.IrImage.GetPixel(2, 0).ToArgb());
        }

        [Fact]
        public void IsothermRecoloursJustItsPixels()
        {
            IrImageLibrary lib = new IrImageLibrary();
            lib.Open(WriteSample());
            Color before = lib.IrImage.GetPixel(0, 0);
            EqualTempObj changed = null;
            lib.IrEqualTempUpdata += delegate(uint h, string n, EqualTempObj e) { changed = e; };

            EqualTempObj eq = new EqualTempObj();
            // The isotherm is added first, so index 0 in UpataEqualTemp refers to it.
            lib.AddEqualTemp(eq);
            lib.UpataEqualTemp(0, true, 25f, 35f, Color.Lime, EqualTempObj.EqualMode.Middle);

            Assert.Same(eq, changed);
            Assert.Same(eq, lib.GetEqualTempObj(0));
            // (2,0) at 30 lies inside 25..35 and turns lime. (0,0) at 20 keeps its colour, and
            // (3,1) at 40 is outside the band.
            Assert.Equal(Color.Lime.ToArgb(), lib.IrImage.GetPixel(2, 0).ToArgb());
            Assert.Equal(before.ToArgb(), lib.IrImage.GetPixel(0, 0).ToArgb());
            Assert.NotEqual(Color.Lime.ToArgb(), lib.IrImage.GetPixel(3, 1).ToArgb());

            // changed in place, as IRColorView's drag does: lestEqual takes Temp1 and up
            eq.Mode = EqualTempObj.EqualMode.lestEqual;
            // The parameterless overload reapplies isotherms after the object was edited directly.
            // Under lestEqual, 40 at (3,1) becomes lime and 20 at (0,0) stays unchanged.
            lib.UpataEqualTemp();
            Assert.Equal(Color.Lime.ToArgb(), lib.IrImage.GetPixel(3, 1).ToArgb());
            Assert.Equal(before.ToArgb(), lib.IrImage.GetPixel(0, 0).ToArgb());
        }

        [Fact]
        public void ShortOrEmptyBlockThrows()
        {
            string path = Path.GetTempFileName();
            // Three bytes are rejected outright.
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            Assert.Throws<InvalidDataException>(delegate { new IrImageLibrary().Open(path); });

            // The last 8 bytes hold two Int32 values, both 10. With only 16 bytes ahead of them,
            // Open reports the block as too short.
            byte[] data = new byte[8 + 4 * 4];
            BitConverter.GetBytes(10).CopyTo(data, data.Length - 8);
            BitConverter.GetBytes(10).CopyTo(data, data.Length - 4);
            File.WriteAllBytes(path, data);
            Exception ex = Assert.Throws<InvalidDataException>(delegate { new IrImageLibrary().Open(path); });
            Assert.Contains("too short", ex.Message);

            // Zeroing the first of the two values trips the "below 1" check instead.
            BitConverter.GetBytes(0).CopyTo(data, data.Length - 8);
            File.WriteAllBytes(path, data);
            ex = Assert.Throws<InvalidDataException>(delegate { new IrImageLibrary().Open(path); });
            Assert.Contains("below 1", ex.Message);
        }
    }
}
