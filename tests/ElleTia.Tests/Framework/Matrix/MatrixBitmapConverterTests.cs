/*
 * Checks MatrixBitmapConverter's conversions between bitmaps and byte or short matrices. Exact
 * ARGB values pin down rounding and channel order.
 */
using ElleTia.Framework.Matrix;
using System.Drawing;
using Xunit;

namespace ElleTia.Tests.Framework.Matrix
{
    public class MatrixBitmapConverterTests
    {
        [Fact]
        public void RedStaysRedThroughTheByteAndColourPaths()
        {
            using (var red = new Bitmap(2, 2))
            {
                using (Graphics g = Graphics.FromImage(red))
                {
                    g.Clear(Color.Red);
                }
                // A solid red 2×2 image splits into full red and zero blue channels. The
                // byte-channel path back to a Bitmap must also give pure red.
                var (r, gg, b) = MatrixBitmapConverter.ConvertToRGB(red);
                Assert.Equal(255, r[1, 1]);
                Assert.Equal(0, b[1, 1]);
            }

            var ones = new byte[,] { { 255 } };
            var zeros = new byte[,] { { 0 } };
            Color pixel = MatrixBitmapConverter.ConvertToBitmap(ones, zeros, zeros).GetPixel(0, 0);
            Assert.Equal(Color.Red.ToArgb(), pixel.ToArgb());

            var image = new short[,] { { 0, 100 } };
            var mask = new short[,] { { 1, 0 } };
            // With opacity 0.5, the masked pixel at the image minimum turns half-strength red
            // (127), while the unmasked maximum stays white.
            Color tint = MatrixBitmapConverter.SuperImpose(image, mask, Color.Red, 0.5f).GetPixel(0, 0);
            Assert.Equal(Color.FromArgb(255, 127, 0, 0).ToArgb(), tint.ToArgb());
            Color grey = MatrixBitmapConverter.SuperImpose(image, mask, Color.Red, 0.5f).GetPixel(1, 0);
            Assert.Equal(Color.FromArgb(255, 255, 255, 255).ToArgb(), grey.ToArgb());
        }

        [Fact]
        public void ConvertToBitmapStretchesTheRangeToOpaqueGreys()
        {
            // Values are stretched from their own minimum and maximum onto 0 to 255. So 100 maps
            // to 0 and 200 to 255, and 150 gives 127.5, which drops to 127.
            Bitmap bmp = MatrixBitmapConverter.ConvertToBitmap(new short[,] { { 100, 150, 200 } });

            Assert.Equal(Color.FromArgb(255, 0, 0, 0).ToArgb(), bmp.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.FromArgb(255, 127, 127, 127).ToArgb(), bmp.GetPixel(1, 0).ToArgb());
            Assert.Equal(Color.FromArgb(255, 255, 255, 255).ToArgb(), bmp.GetPixel(2, 0).ToArgb());
        }

        [Fact]
        public void MaskToBitmapColoursMarkedPixelsFaintly()
        {
            // Marked pixels take the given colour at alpha 60, and unmarked ones are fully
            // transparent.
            Bitmap mask = MatrixBitmapConverter.MaskToBitmap(new short[,] { { 1, 0 } }, 255, 0, 0);

            Assert.Equal(Color.FromArgb(60, 255, 0, 0).ToArgb(), mask.GetPixel(0, 0).ToArgb());
            Assert.Equal(0, mask.GetPixel(1, 0).A);
        }

        [Fact]
        public void ConvertToByteReadsBlueGreenRed()
        {
            using (var bmp = new Bitmap(1, 1))
            {
                bmp.SetPixel(0, 0, Color.FromArgb(10, 20, 30));

                // The bytes start blue, green, red, so Color(10, 20, 30) begins 30, 20, 10.
                byte[] bytes = MatrixBitmapConverter.ConvertToByte(bmp);

                Assert.Equal(new byte[] { 30, 20, 10 }, new[] { bytes[0], bytes[1], bytes[2] });
            }
        }
    }
}
