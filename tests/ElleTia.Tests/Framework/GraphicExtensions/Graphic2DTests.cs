/*
 * Tests Graphic2D's view mapping and drawing. It covers zooming about the screen centre, filled
 * rectangles, drawing onto a missing or cleared buffer, compositing layers in order, round trips
 * between screen and image coordinates, screenshot cropping, and the colour bar and text overlays.
 * Assertions read the graphicsBuffer field, GetCanvasBase and ColorBarBuffer as well as the
 * composited GetCanvasFull.
 */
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

            // After a 2x zoom, the screen centre (200, 150) must still map to image (200, 150),
            // the point it showed before the zoom.
            float[] centre = g2d.GetVoxelCoordinate(200, 150, 0);
            Assert.Equal(200f, centre[0], 3);
            Assert.Equal(150f, centre[1], 3);
        }

        [Fact]
        public void DrawFillRectFillsInThePensColour()
        {
            var g2d = new Graphic2D();
            g2d.ChangeScreenSize(100, 100);

            // One call uses the Point overload and one the float[] overload. Each test pixel lies
            // inside its own rectangle.
            g2d.DrawFillRect(new Point(10, 10), new Point(30, 30), Pens.Red);
            g2d.DrawFillRect(new float[] { 50, 50 }, new float[] { 70, 70 }, Pens.Lime);

            Assert.Equal(Color.Red.ToArgb(), g2d.graphicsBuffer.GetPixel(20, 20).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), g2d.graphicsBuffer.GetPixel(60, 60).ToArgb());
        }

        [Fact]
        public void DrawsOnAMissingOrClearedBufferCreateIt()
        {
            var g2d = new Graphic2D();
            g2d.ChangeScreenSize(50, 50);

            // Every matrix value equals the lookup maximum 1, so the drawn cells are expected red
            // on the base canvas.
            g2d.DrawMatrix(new short[,] { { 1, 1 }, { 1, 1 } }, new CLUTAdapter(0, 1, ColorPreset.Rainbow), 3, 4);
            Assert.Equal(Color.Red.ToArgb(), g2d.GetCanvasBase().GetPixel(4, 5).ToArgb());

            // Pixel (11, 10) is one step from (10, 10) along the vector (1, 0).
            g2d.DrawVectors(new[] { new float[] { 10, 10 } }, new[] { new float[] { 1, 0 } }, new CLUTAdapter(0, 1, ColorPreset.Rainbow));
            Assert.Equal(Color.Red.ToArgb(), g2d.graphicsBuffer.GetPixel(11, 10).ToArgb());

            g2d.DrawBitmap(Filled(50, 50, Color.Black), 0);
            g2d.DrawBitmap(Filled(50, 50, Color.Black), 1);
            // Layer 1 is drawn and then cleared before the circle is drawn. (15, 20) lies on the
            // radius-5 circle around (20, 20), where green is expected.
            g2d.ClearLayer(1);
            g2d.DrawCircleOnBMPBuffer(new float[] { 20, 20 }, 5, 1);
            Assert.Equal(Color.Green.ToArgb(), g2d.GetCanvasBase().GetPixel(15, 20).ToArgb());
        }

        private static Bitmap Filled(int width, int height, Color color)
        {
            var bmp = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(color);
            }
            return bmp;
        }

        [Fact]
        public void LayersCompositeInOrderAndTheViewMapsBothWays()
        {
            var g2d = new Graphic2D();
            g2d.ChangeScreenSize(800, 600);
            g2d.AutoScale(400, 100);
            // The scale is the smaller of 800/400 = 2 and 600/100 = 6, so the image fits the
            // width.
            Assert.Equal(2f, g2d.DrawScale);

            g2d.DrawBitmap(Filled(400, 100, Color.Red), 0);
            g2d.DrawBitmap(Filled(10, 10, Color.Blue), 1);
            Bitmap canvas = g2d.GetCanvasFull();
            // Layer 1's blue covers the top-left corner over layer 0's red. The 400 x 100 image at
            // scale 2 fills the top 800 x 200, so y = 300 lies below it and shows black.
            Assert.Equal(Color.Blue.ToArgb(), canvas.GetPixel(5, 5).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), canvas.GetPixel(100, 100).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), canvas.GetPixel(100, 300).ToArgb());

            g2d.DrawPositionX = 10;
            // After DrawPositionX is shifted, converting screen to image and back must still
            // return the same screen point.
            float[] screen = g2d.GetPictureLocation2D(g2d.GetVoxelCoordinate(30, 40, 0));
            Assert.Equal(30f, screen[0], 3);
            Assert.Equal(40f, screen[1], 3);
        }

        [Fact]
        public void GetScreenShotCropsTheImageArea()
        {
            var g2d = new Graphic2D();
            g2d.ChangeScreenSize(100, 100);
            g2d.AutoScale(20, 10);
            g2d.DrawBitmap(Filled(20, 10, Color.Red));

            Bitmap shot = g2d.GetScreenShot();

            // A 20 x 10 image scaled into a 100-pixel-wide screen takes up 100 x 50, and the shot
            // is cropped to that area, with red reaching its last pixel.
            Assert.Equal(new Size(100, 50), shot.Size);
            Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(99, 49).ToArgb());
        }

        [Fact]
        public void ColorBarAndStringsLandInTheOverlay()
        {
            var g2d = new Graphic2D();
            g2d.ChangeScreenSize(200, 400);
            g2d.DrawBitmap(Filled(200, 400, Color.Black));

            g2d.DrawColorBar(new CLUTAdapter(0, 100, ColorPreset.Rainbow), "bar", 30, 50);
            g2d.DrawString("text", new Point(100, 10), new Font(FontFamily.GenericSansSerif, 12), Brushes.White);

            // The bar's first row sits under the title, 50 + font 10 + gap 50 pixels down.
            Assert.Equal(Color.Red.ToArgb(), g2d.ColorBarBuffer.GetPixel(40, 110).ToArgb());
            Bitmap canvas = g2d.GetCanvasFull();
            Assert.Equal(Color.Red.ToArgb(), canvas.GetPixel(40, 110).ToArgb());
            bool text = false;
            // The text is white on black, so any pixel in the 40 x 20 box under the string with
            // red above 128 shows that text was drawn.
            for (int x = 100; x < 140; x++)
            {
                for (int y = 10; y < 30; y++)
                {
                    text |= canvas.GetPixel(x, y).R > 128;
                }
            }
            Assert.True(text);
        }
    }
}
