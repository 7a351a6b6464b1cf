/*
 * Renders a vertical legend for a CLUTAdapter onto a new bitmap the size of the screen. It draws a
 * title, the Max label level with the top of the bar, the Min label below it, and 200 one-pixel
 * rows whose colours step down from Max toward Min. A static flag records that a 2D or a 3D bar
 * has been drawn.
 */
using System.Drawing;
using System.Linq;

namespace ElleTia.Framework.GraphicExtensions
{
    public static class ColorBar
    {
        /// <summary>
        /// Fixed top-left offset for the title; the bar and labels are placed relative to it.
        /// </summary>
        private static Point ColorBarLocation { get; set; } = new Point(30, 50);
        public static bool ColorBarDrawn { get; set; } = false;
        public static bool ColorBarDrawn3D { get; set; } = false;

        public static Bitmap DrawColorBar(CLUTAdapter clut, string title, int ScreenWidth, int ScreenHeight, bool is3D = false)
        {
            if (is3D)
            {
                ColorBarDrawn3D = true;
            }
            else
            {
                ColorBarDrawn = true;
            }
            Bitmap canvasForDraw = new Bitmap(ScreenWidth, ScreenHeight);
            int margin = 10;
            int fontSize = 10;
            int valueDistance = 50;
            int length = 200;
            int width = 20;
            Font fnt = new Font("@Times New Roman", fontSize, FontStyle.Regular);
            string maxValue = "   " + clut.Max;
            string minValue = "   " + clut.Min;
            using (Graphics g = Graphics.FromImage(canvasForDraw))
            {

                Point loc_maxVal = new Point(ColorBarLocation.X + margin, ColorBarLocation.Y + fontSize + valueDistance);
                Point loc_minVal = new Point(ColorBarLocation.X + margin, ColorBarLocation.Y + fontSize + valueDistance + length);
                Point loc_title = new Point(ColorBarLocation.X, ColorBarLocation.Y);
                Point loc_index = new Point(ColorBarLocation.X, ColorBarLocation.Y + fontSize + valueDistance);

                g.DrawString(title, fnt, Brushes.White, loc_title);
                g.DrawString(maxValue, fnt, Brushes.White, loc_maxVal);
                g.DrawString(minValue, fnt, Brushes.White, loc_minVal);

                // Value step per pixel row. Example: Min 0, Max 100 gives 0.5, so row 0 is
                // coloured for 100 and row 199 for 0.5.
                float div = (clut.Max - clut.Min) / length;

                for (int i = 0; i < length; i++)
                {
                    float value01 = clut.Max - div * i;

                    Color col = clut.GetColor(value01);

                    // Row 0 shares the Max label's y, and the Min label sits at y + length, just
                    // below the last row.
                    int locY = loc_index.Y + i;
                    int locX1 = loc_index.X;
                    int locX2 = loc_index.X + width;

                    using (Pen pen = new Pen(col))
                    {
                        g.DrawLine(pen, locX1, locY, locX2, locY);
                    }
                }
                // The font is disposed here, but the returned bitmap is not.
                fnt.Dispose();
                return canvasForDraw;
            }
        }
    }
}
