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
            Assert.Equal(Color.Blue.ToArgb(), clut.GetColor(-50f).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), clut.GetColor((short)500).ToArgb());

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
            Assert.Equal(clut.GetColor(5f).ToArgb(), clone.GetColor(5f).ToArgb());
        }
    }
}
