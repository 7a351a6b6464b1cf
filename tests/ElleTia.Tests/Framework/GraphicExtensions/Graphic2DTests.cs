using ElleTia.Framework.GraphicExtensions;
using System.Drawing;
using Xunit;

namespace ElleTia.Tests.Framework.GraphicExtensions
{
    public class Graphic2DTests
    {
        [Fact]
        public void ScaleAtCenterKeepsTheScreenCentre()
        {
            var g2d = new Graphic2D();
            g2d.ChangeScreenSize(400, 300);

            g2d.ScaleAtCenter(2);

            float[] centre = g2d.GetVoxelCoordinate(200, 150, 0);
            Assert.Equal(200f, centre[0], 3);
            Assert.Equal(150f, centre[1], 3);
        }

        [Fact]
        public void DrawFillRectFillsInThePensColour()
        {
            var g2d = new Graphic2D();
            g2d.ChangeScreenSize(100, 100);

            g2d.DrawFillRect(new Point(10, 10), new Point(30, 30), Pens.Red);
            g2d.DrawFillRect(new float[] { 50, 50 }, new float[] { 70, 70 }, Pens.Lime);

            Assert.Equal(Color.Red.ToArgb(), g2d.graphicsBuffer.GetPixel(20, 20).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), g2d.graphicsBuffer.GetPixel(60, 60).ToArgb());
        }
    }
}
