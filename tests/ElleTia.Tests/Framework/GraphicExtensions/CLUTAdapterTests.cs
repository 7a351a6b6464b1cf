/*
 * Tests CLUTAdapter as a colour lookup. With the Rainbow preset the minimum maps to blue and the
 * maximum to red, and out-of-range float and short values are clamped to those ends.
 * Graphic2D.Convert2Bitmap and ColorBar colour their pixels through it. Further tests cover Clone,
 * a one-colour palette, AddColor widening the range, the short-value cache and CheckSum after a
 * range change, and the 1024-row RGBA export.
 */
using ElleTia.Framework.GraphicExtensions;
using System.Drawing;
using Xunit;

namespace ElleTia.Tests.Framework.GraphicExtensions
{
    public class CLUTAdapterTests
    {
        [Fact]
        public void RainbowLookupColoursAMatrixThroughGraphic2D()
        {
            ICLUT clut = new CLUTAdapter(0, 100, ColorPreset.Rainbow);

            Assert.Equal(Color.Blue.ToArgb(), clut.GetColor(0f).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), clut.GetColor(100f).ToArgb());
            // -50 lies below the minimum 0 and is clamped to blue. The short 500 lies above 100
            // and is clamped to red.
            Assert.Equal(Color.Blue.ToArgb(), clut.GetColor(-50f).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), clut.GetColor((short)500).ToArgb());

            // Matrix rows become bitmap y and columns become bitmap x, so the 100 at [0, 1]
            // appears at pixel (1, 0).
            var matrix = new float[,] { { 0, 100, 0 }, { 0, 0, 0 } };
            using (Bitmap bmp = Graphic2D.Convert2Bitmap(matrix, clut))
            {
                Assert.Equal(3, bmp.Width);
                Assert.Equal(2, bmp.Height);
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(1, 0).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(0, 1).ToArgb());
            }
        }

        [Fact]
        public void CloneGivesTheSameColoursAsItsOriginal()
        {
            var clut = new CLUTAdapter(0, 10, ColorPreset.Rainbow);
            clut.AddColor(20, Color.White);

            CLUTAdapter clone = clut.Clone();

            Assert.Equal(Color.White.ToArgb(), clone.GetColor(20f).ToArgb());
            // The clone keeps both the added entry at 20 and the preset colours inside the
            // original range.
            Assert.Equal(clut.GetColor(5f).ToArgb(), clone.GetColor(5f).ToArgb());
        }

        [Fact]
        public void ColorBarRunsFromTheMaximumAtTheTopToTheMinimumAtTheBottom()
        {
            Bitmap bar = ColorBar.DrawColorBar(new CLUTAdapter(0, 100, ColorPreset.Rainbow), "bar", 100, 400);

            // Rows run from y 110 to 309 at x 30..50.
            Assert.Equal(Color.Red.ToArgb(), bar.GetPixel(40, 110).ToArgb());
            Color bottom = bar.GetPixel(40, 309);
            Assert.Equal(0, bottom.R);
            Assert.Equal(255, bottom.B);
            // The bottom row is blue with a little green allowed, so it only has to lie near the
            // minimum, not exactly on it.
            Assert.InRange(bottom.G, 0, 10);
        }

        [Fact]
        public void SingleColourPaletteStartsAtThatColour()
        {
            var clut = new CLUTAdapter(0, 10, new[] { Color.Red });

            Assert.Equal(Color.Red.ToArgb(), clut.GetColor(0f).ToArgb());
        }

        [Fact]
        public void AddColorWidensTheRangeAndOpensAnEmptyOne()
        {
            var clut = new CLUTAdapter(0, 10, ColorPreset.Rainbow);

            // An entry above Max or below Min moves that end of the range out to it.
            clut.AddColor(20, Color.White);
            clut.AddColor(-10, Color.Black);

            Assert.Equal(20f, clut.Max, 3);
            Assert.Equal(-10f, clut.Min, 3);
            Assert.Equal(Color.White.ToArgb(), clut.GetColor(20f).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), clut.GetColor(-10f).ToArgb());
            // The old maximum 10 keeps its red after the range widens.
            Assert.Equal(Color.Red.ToArgb(), clut.GetColor(10f).ToArgb());

            // A zero-width range at -5 must open to Min < Max once a colour is added at -5.
            var empty = new CLUTAdapter(-5, -5, ColorPreset.Rainbow);
            empty.AddColor(-5, Color.White);
            Assert.True(empty.Min < empty.Max);
            var zero = new CLUTAdapter(0, 0, ColorPreset.Rainbow);
            zero.AddColor(5, Color.White);
            Assert.Equal(5f, zero.Max, 3);
            Assert.Equal(Color.White.ToArgb(), zero.GetColor(5f).ToArgb());
        }

        [Fact]
        public void ChangingTheRangeClearsTheShortCacheAndChangesTheCheckSum()
        {
            var clut = new CLUTAdapter(0, 10, ColorPreset.Rainbow);
            // Under 0..10, the value 10 is the maximum and maps to red, and a short lookup is what
            // the cache holds.
            Assert.Equal(Color.Red.ToArgb(), clut.GetColor((short)10).ToArgb());
            int sum = clut.CheckSum;

            clut.Max = 20;

            // Under 0..20, the value 10 is the midpoint and maps to lime. This passes only if the
            // red from before was not reused from the cache.
            Assert.Equal(Color.Lime.ToArgb(), clut.GetColor((short)10).ToArgb());
            Assert.NotEqual(sum, clut.CheckSum);
        }

        [Fact]
        public void ToArrayRGBAScalesChannelsToOne()
        {
            float[,] rgba = new CLUTAdapter(0, 1, ColorPreset.Rainbow).ToArrayRGBA();

            // The table has 1024 rows of R, G, B and A, each channel scaled from 0..255 to 0..1.
            // Row 0 is opaque blue and the last row is opaque red.
            Assert.Equal(1024, rgba.GetLength(0));
            Assert.Equal(new float[] { 0, 0, 1, 1 }, new[] { rgba[0, 0], rgba[0, 1], rgba[0, 2], rgba[0, 3] });
            Assert.Equal(new float[] { 1, 0, 0, 1 }, new[] { rgba[1023, 0], rgba[1023, 1], rgba[1023, 2], rgba[1023, 3] });
        }
    }
}
