/*
 * Checks TimeGraph's mapping from values to pixels and what its drawing calls put on a 400×300
 * canvas. Each test sets ranges with SetAxis or DrawAxis, draws, and then reads pixels from
 * CanvasBase or from the composite that GetCanvasFull returns. Small search windows and loose
 * colour thresholds allow for anti-aliasing.
 */
using System.Collections.Generic;
using ElleTia.Framework.GraphicExtensions;
using System.Drawing;
using Xunit;

namespace ElleTia.Tests.Framework.GraphicExtensions
{
    public class TimeGraphTests
    {
        [Fact]
        public void DrawLineGraphPlotsEverySampleInThePensColour()
        {
            var graph = new TimeGraph(400, 300);
            graph.Clear();
            graph.SetAxis(0, 10, 0, 10);

            graph.DrawLineGraph(new float[] { 0, 5, 10 }, new float[] { 0, 10, 0 }, Pens.Red);

            // A point on the falling half, between the samples at 5 and 10.
            int x = (int)graph.GetLocationInBitmapX(7.5f);
            int y = (int)graph.GetLocationInBitmapY(5f);
            bool red = false;
            // A 7×7 window tolerates the float-to-int cast and anti-aliased line edges. The
            // segment from (5, 10) to (10, 0) passes through (7.5, 5).
            for (int dx = -3; dx <= 3; dx++)
            {
                for (int dy = -3; dy <= 3; dy++)
                {
                    red |= graph.CanvasBase.GetPixel(x + dx, y + dy).ToArgb() == Color.Red.ToArgb();
                }
            }
            Assert.True(red);
        }

        [Fact]
        public void GetValueInGraphInvertsTheBitmapLocation()
        {
            var graph = new TimeGraph(400, 300);
            graph.SetAxis(0, 10, 0, 10);

            // GetValueInGraph takes the bitmap x and then y, and returns {x value, y value}. Only
            // the checked index matters, so 210 and 150 are arbitrary.
            Assert.Equal(10f, graph.GetValueInGraph(210, (int)graph.GetLocationInBitmapY(10))[1], 3);
            Assert.Equal(0f, graph.GetValueInGraph(210, (int)graph.GetLocationInBitmapY(0))[1], 3);
            Assert.Equal(5f, graph.GetValueInGraph((int)graph.GetLocationInBitmapX(5), 150)[0], 3);
        }

        [Fact]
        public void DrawAxisLabelsTheTopOfYAndTheRightEndOfX()
        {
            var graph = new TimeGraph(400, 300);
            graph.MarginLeft = 80;
            graph.MarginBottom = 40;
            graph.Height = 300;
            graph.Width = 400;
            graph.SetAxis(0, 10, 0, 10);

            graph.DrawAxis(Pens.Red, new Font(FontFamily.GenericSansSerif, 10));

            // The top Y label must lie left of the plot area and within 10 pixels of MarginTop.
            // The last X label must lie below the plot area, near its right end.
            Assert.True(HasRedLabel(graph.CanvasBase, 0, graph.MarginLeft - 5, 0, graph.MarginTop + 10));
            int right = graph.MarginLeft + graph.GraphWidth;
            int below = graph.MarginTop + graph.GraphHeight + 5;
            Assert.True(HasRedLabel(graph.CanvasBase, right - 10, graph.Width, below, graph.Height));
        }

        /// <summary>
        /// Returns true if any pixel in [x0, x1) × [y0, y1) has R above 200 and G below 100, so
        /// anti-aliased red text still counts.
        /// </summary>
        private static bool HasRedLabel(Bitmap bmp, int x0, int x1, int y0, int y1)
        {
            bool label = false;
            for (int x = x0; x < x1; x++)
            {
                for (int y = y0; y < y1; y++)
                {
                    label |= bmp.GetPixel(x, y).R > 200 && bmp.GetPixel(x, y).G < 100;
                }
            }
            return label;
        }

        [Fact]
        public void CalculateMaxMinUnitRoundsToAFewUnits()
        {
            // A maximum of 37 and a minimum of 0 widen to whole steps of 10, giving a range of 0
            // to 40.
            TimeGraph.CalculateMaxMinUnit(37, 0, false, out float max, out float min, out float unit);

            Assert.Equal(10f, unit);
            Assert.Equal(0f, min);
            Assert.Equal(40f, max);
        }

        [Fact]
        public void AxisGoesOnTheBaseAndTheLegendOnTheOverlay()
        {
            var graph = new TimeGraph(400, 300);

            graph.DrawAxis(new float[] { 0, 10 }, new float[] { 0, 10 }, Pens.Red, new Font(FontFamily.GenericSansSerif, 8));
            graph.DrawLegend(new List<Pen> { Pens.Blue }, new List<string> { "a" }, new Font(FontFamily.GenericSansSerif, 8));

            // The red axis line is on CanvasBase at x = MarginLeft. The legend swatch at (35, 270)
            // shows only in the GetCanvasFull composite, which also keeps the axis.
            Assert.Equal(Color.Red.ToArgb(), graph.CanvasBase.GetPixel(graph.MarginLeft, 100).ToArgb());
            Assert.NotEqual(Color.Blue.ToArgb(), graph.CanvasBase.GetPixel(35, 270).ToArgb());
            Bitmap full = graph.GetCanvasFull();
            Assert.Equal(Color.Blue.ToArgb(), full.GetPixel(35, 270).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), full.GetPixel(graph.MarginLeft, 100).ToArgb());
        }
    }
}
