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
            Color tint = MatrixBitmapConverter.SuperImpose(image, mask, Color.Red, 0.5f).GetPixel(0, 0);
            Assert.Equal(Color.FromArgb(255, 127, 0, 0).ToArgb(), tint.ToArgb());
            Color grey = MatrixBitmapConverter.SuperImpose(image, mask, Color.Red, 0.5f).GetPixel(1, 0);
            Assert.Equal(Color.FromArgb(255, 255, 255, 255).ToArgb(), grey.ToArgb());
        }

        [Fact]
        public void ConvertedBitmapsAreOpaque()
        {
            Bitmap bmp = MatrixBitmapConverter.ConvertToBitmap(new short[,] { { 0, 10 } });

            Assert.Equal(Color.FromArgb(255, 0, 0, 0).ToArgb(), bmp.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.FromArgb(255, 255, 255, 255).ToArgb(), bmp.GetPixel(1, 0).ToArgb());
        }
    }
}
