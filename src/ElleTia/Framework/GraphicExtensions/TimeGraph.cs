/*
 * Plots data series into two bitmaps: a base canvas for the frame, axes, labels and lines, and a
 * transparent overlay for vertical markers and the legend, which GetCanvasFull combines. ZeroPoint
 * (the data value at the plot area's bottom-left) and PixelSpacing (data units per pixel) map data
 * to pixels; SetAxis or AutoAxis sets them from the plot area size, and GetValueX/GetValueY invert
 * the mapping. GraphWidth and GraphHeight are recomputed only when Width or Height is assigned, so
 * change the margins before the size. The base canvas exists only after Clear or ClearBase, which
 * DrawAxis calls first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ElleTia.Framework.GraphicExtensions
{
    public class TimeGraph
    {
        public Bitmap CanvasBase { get; private set; }
        /// <summary>
        /// Created by ClearOverlay or DrawVerticalLine.
        /// </summary>
        private Bitmap canvasOverlay;
        /// <summary>
        /// The previous composite is disposed on each GetCanvasFull call, so a bitmap returned
        /// earlier is unusable after the next call.
        /// </summary>
        private Bitmap canvasFull;

        public Bitmap GetCanvasFull()
        {
            if (CanvasBase == null)
            {
                return null;
            }
            // With no overlay, the base bitmap itself is returned rather than a copy.
            if (canvasOverlay == null)
            {
                return CanvasBase;
            }
            if (canvasFull != null)
            {
                canvasFull.Dispose();
            }
            canvasFull = (Bitmap)CanvasBase.Clone();
            using (Graphics g = Graphics.FromImage(canvasFull))
            {
                g.DrawImage(canvasOverlay, 0, 0);
            }
            return canvasFull;
        }
        private int _height;

        public int Height
        {
            get { return _height; }
            set
            {
                // Example: Height 300 with margins of 10 gives GraphHeight 280.
                _height = value;
                GraphHeight = Height - MarginTop - MarginBottom;
            }
        }
        private int _width;

        public int Width
        {
            get { return _width; }
            set
            {
                _width = value;
                GraphWidth = Width - MarginLeft - MarginRight;
            }
        }
        public int GraphHeight { get; set; }
        public int GraphWidth { get; set; }

        public int MarginLeft { get; set; } = 10;
        public int MarginRight { get; set; } = 10;
        public int MarginTop { get; set; } = 10;
        public int MarginBottom { get; set; } = 10;

        public float[] PixelSpacing { get; set; }
        public float[] ZeroPoint { get; set; }

        /// <summary>
        /// No bitmap is created here. Without spacing and zero point, the location methods return 0
        /// until SetAxis or AutoAxis runs; DrawLineGraph calls AutoAxis itself.
        /// </summary>
        public TimeGraph(int width, int height, float[] pixelSpacing = null, float[] zeroPoint = null)
        {
            Height = height;
            Width = width;
            PixelSpacing = pixelSpacing;
            ZeroPoint = zeroPoint;
        }

        public float GetLocationInBitmapX(float valueX)
        {
            if (ZeroPoint == null || PixelSpacing == null)
            {
                return 0;
            }
            // Example: ZeroPoint x 0, spacing 0.5, value 10 gives 20 + 10 = 30 px.
            return ((valueX - ZeroPoint[0]) / PixelSpacing[0]) + MarginLeft;
        }

        public float GetLocationInBitmapY(float valueY)
        {
            if (ZeroPoint == null || PixelSpacing == null)
            {
                return 0;
            }
            // Y is flipped so larger values sit higher. Example: MarginTop 10, GraphHeight 280,
            // zero 0, spacing 0.1, value 5 gives 10 + 280 - 50 = 240.
            return MarginTop + GraphHeight - (valueY - ZeroPoint[1]) / PixelSpacing[1];
        }

        public float[] GetValueInGraph(int mouseLocX, int mouseLocY)
        {
            return new float[]
            {
                GetValueX(mouseLocX),
                GetValueY(mouseLocY),
            };
        }

        public float GetValueX(int mouseLocX)
        {
            // Unlike the location methods, this does not check ZeroPoint or PixelSpacing, so both
            // must be set.
            int realLocation = mouseLocX - MarginLeft;
            return ZeroPoint[0] + realLocation * PixelSpacing[0];
        }
        /// <summary>
        /// Measured up from the bottom of the plot area, the inverse of GetLocationInBitmapY.
        /// </summary>
        public float GetValueY(int mouseLocY)
        {
            int realLocation = MarginTop + GraphHeight - mouseLocY;
            return ZeroPoint[1] + realLocation * PixelSpacing[1];
        }

        /// <summary>
        /// Returns quantity points along p1→p2, with the last exactly p2 and the others rounded to
        /// whole pixels.
        /// </summary>
        public PointF[] GetPoints(int quantity, PointF p1, PointF p2)
        {
            PointF[] points = new PointF[quantity];
            float deltaY = p2.Y - p1.Y;
            float deltaX = p2.X - p1.X;
            double slope = (double)(p2.Y - p1.Y) / (p2.X - p1.X);

            // After the decrement, fractions run i / (quantity - 1), so the steps span the whole
            // segment.
            quantity--;

            double i;
            for (i = 0; i < quantity; i++)
            {
                double py, px;
                py = slope == 0 ? 0 : deltaY * (i / quantity);
                // Y is stepped and x derived from the slope; horizontal segments step x directly
                // instead. For a vertical segment the slope is infinite, so px is 0. Example:
                // quantity 5, (0,0)→(8,4): x 0, 2, 4, 6, y 0, 1, 2, 3, then (8,4).
                px = slope == 0 ? deltaX * (i / quantity) : py / slope;
                points[(int)i] = new PointF(
                    (float)Math.Round(px) + p1.X,
                    (float)Math.Round(py) + p1.Y
                    );
            }
            points[quantity] = p2;
            return points;
        }

        /// <summary>
        /// Draw line graph with interpolated data points linking them
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="p"></param>
        public void DrawLineGraph(float[] x, float[] y, Pen p)
        {
            // Arrays of different lengths are ignored without drawing.
            if (x.Length != y.Length)
            {
                return;
            }

            if (ZeroPoint == null || PixelSpacing == null)
            {
                // With no axis set, the axes are fitted to this series.
                AutoAxis(x, y);
            }
            List<PointF> points = new List<PointF>();
            for (int i = 0; i < x.Length; i++)
            {
                float locX = GetLocationInBitmapX(x[i]);
                float locY = GetLocationInBitmapY(y[i]);
                points.Add(new PointF(locX, locY));
            }
            if (points.Count == 0)
            {
                return;
            }
            using (Graphics g = Graphics.FromImage(CanvasBase))
            using (SolidBrush brush = new SolidBrush(p.Color))
            {
                // Each segment is drawn as 3-pixel dots about a pixel apart: a 50 px segment gets
                // 47 dots, and segments under 4 px get none.
                for (int i = 0; i < points.Count - 1; i++)
                {
                    const int size = 3;

                    PointF p1 = points[i];
                    PointF p2 = points[i + 1];
                    double distance = Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Y - p1.Y, 2));

                    int quantity = (int)distance - size;
                    if (quantity < 1)
                    {
                        continue;
                    }

                    //Calculate intepolated points
                    foreach (PointF point in GetPoints(quantity, p1, p2))
                    {
                        // FillEllipse treats the point as the top-left corner, so each dot extends
                        // 3 px right and down from the line.
                        g.FillEllipse(brush, point.X, point.Y, size, size);
                    }
                }
            }
        }

        /// <summary>
        /// Spans the full bitmap height, margins included, and goes on the overlay so ClearOverlay
        /// removes it without touching the plotted data.
        /// </summary>
        public void DrawVerticalLine(float x, Pen p)
        {
            float loc = GetLocationInBitmapX(x);
            if (canvasOverlay == null)
            {
                canvasOverlay = new Bitmap(Width, Height);
            }
            using (Graphics g = Graphics.FromImage(canvasOverlay))
            {
                g.DrawLine(p, loc, 0, loc, Height);
            }
        }

        private void DrawFrame(Pen p)
        {
            PointF topLeft = new PointF(MarginLeft, MarginTop);
            PointF bottomLeft = new PointF(MarginLeft, MarginTop + GraphHeight);
            PointF bottomRight = new PointF(MarginLeft + GraphWidth, MarginTop + GraphHeight);
            PointF topRight = new PointF(MarginLeft + GraphWidth, MarginTop);
            using (Graphics g = Graphics.FromImage(CanvasBase))
            {
                g.DrawLine(p, topLeft, bottomLeft);
                g.DrawLine(p, bottomLeft, bottomRight);
                g.DrawLine(p, bottomRight, topRight);
                g.DrawLine(p, topRight, topLeft);
            }
        }

        /// <summary>
        /// Lays entries out left to right from x = 30 near the bottom: a 15 px line, then the
        /// label, and the next entry starts 15 px after that label. The overlay must already exist,
        /// and str, like p, needs an entry for each pen.
        /// </summary>
        public void DrawLegend(List<Pen> p, List<string> str, Font fnt)
        {
            int currentX = 30;
            int defaultLocationY = Height - 40;
            int yLegend = defaultLocationY + 10;
            using (Graphics g = Graphics.FromImage(canvasOverlay))
            {
                for (int i = 0; i < p.Count; i++)
                {
                    SolidBrush b = new SolidBrush(p[i].Color);
                    SizeF s = g.MeasureString(str[i], fnt);
                    Point pointStart = new Point(currentX, yLegend);

                    Point pointEnd = new Point(currentX + 15, yLegend);
                    g.DrawLine(p[i], pointStart, pointEnd);
                    Point pointLabel = new Point(pointEnd.X + 5, defaultLocationY);
                    g.DrawString(str[i], fnt, b, pointLabel);
                    currentX = pointLabel.X + (int)s.Width + 15;
                    b.Dispose();
                }
            }
        }

        /// <summary>
        /// Clears both canvases first, so draw lines after this call. If PixelSpacing is missing or
        /// not positive, the label arrays are used as the data range for AutoAxis. The "E2" default
        /// writes 1234 as "1.23E+003".
        /// </summary>
        public void DrawAxis(float[] xLabels, float[] yLabels, Pen p, Font fnt, string labelFormatX = "E2", string labelFormatY = "E2")
        {
            Clear();
            if (PixelSpacing == null || PixelSpacing.Length < 2 || PixelSpacing[0] <= 0 || PixelSpacing[1] <= 0)
            {
                AutoAxis(xLabels, yLabels);
            }
            DrawFrame(p);
            using (Graphics g = Graphics.FromImage(CanvasBase))
            using (SolidBrush brush = new SolidBrush(p.Color))
            {
                int markerLength = 5;

                //Axis X
                foreach (float i in xLabels)
                {
                    float loc = GetLocationInBitmapX(i);

                    int yStart = MarginTop + GraphHeight;
                    PointF pointStart = new PointF(loc, yStart);
                    PointF pointEnd = new PointF(loc, yStart - markerLength);

                    // X ticks point up from the bottom edge, with their labels centred below.
                    g.DrawLine(p, pointStart, pointEnd);

                    string s = i.ToString(labelFormatX);
                    SizeF stringSize = g.MeasureString(s, fnt);
                    PointF pointS = new PointF(pointStart.X - stringSize.Width * 0.5f, pointStart.Y + 5);
                    g.DrawString(s, fnt, brush, pointS);
                }

                //Axis Y
                foreach (float i in yLabels)
                {
                    int markerXStart = MarginLeft;
                    float loc = GetLocationInBitmapY(i);
                    PointF pointStart = new PointF(markerXStart, loc);
                    PointF pointEnd = new PointF(markerXStart + markerLength, loc);

                    g.DrawLine(p, pointStart, pointEnd);
                    string s = i.ToString(labelFormatY);
                    SizeF stringSize = g.MeasureString(s, fnt);
                    // Y labels are right-aligned 5 px left of the frame and centred vertically on
                    // their tick.
                    PointF pointS = new PointF(pointStart.X - stringSize.Width - 5, pointStart.Y - stringSize.Height * 0.5f);
                    g.DrawString(s, fnt, brush, pointS);
                }
            }
        }

        /// <summary>
        /// Labels each axis with its origin value and the value at the right end of the frame
        /// for X and at the top of the frame for Y; ZeroPoint and PixelSpacing must be set.
        /// </summary>
        public void DrawAxis(Pen p, Font fnt, string labelFormatX = "E2", string labelFormatY = "E2")
        {
            DrawAxis(new float[]
            {
                ZeroPoint[0],
                GetValueX(MarginLeft + GraphWidth),
            },
            new float[]
            {
                ZeroPoint[1],
                GetValueY(MarginTop),
            },
            p, fnt, labelFormatX, labelFormatY);
        }

        public void DrawLabel(string[] labels, Font fnt, Point p, Brush[] brushes)
        {
            using (Graphics g = Graphics.FromImage(CanvasBase))
            {
                // Line height is measured once from "A"; each label moves down by it plus 3 px,
                // and brushes pair with labels by index.
                float heightSize = g.MeasureString("A", fnt).Height;
                for (int i = 0; i < labels.Length; i++)
                {
                    g.DrawString("ー" + labels[i], fnt, brushes[i], p);
                    p.Y += (int)heightSize + 3;
                }
            }
        }

        public void Clear()
        {
            // Fills the base with light grey at alpha 200 and clears the overlay to transparent.
            ClearBase(Color.FromArgb(200, Color.LightGray));

            ClearOverlay();
        }

        public void ClearBase(Color col)
        {
            // A size change takes effect here: the bitmap is reallocated when it no longer matches
            // Width and Height.
            if ((CanvasBase == null) || (CanvasBase.Width != Width) || (CanvasBase.Height != Height))
            {
                CanvasBase = new Bitmap(Width, Height);
            }
            using (Graphics g = Graphics.FromImage(CanvasBase))
            {
                g.Clear(col);
            }
        }

        public void ClearOverlay()
        {
            if ((canvasOverlay == null) || (canvasOverlay.Width != Width) || (canvasOverlay.Height != Height))
            {
                canvasOverlay = new Bitmap(Width, Height);
            }
            using (Graphics g = Graphics.FromImage(canvasOverlay))
            {
                g.Clear(Color.Transparent);
            }
        }

        public void AutoAxis(float[] x, float[] y)
        {
            // Enumerable.Min and Max throw on an empty array, so both arrays need at least one
            // value.
            float xmin = x.Min();
            float ymin = y.Min();
            float xmax = x.Max();
            float ymax = y.Max();
            AutoAxis(xmin, xmax, ymin, ymax);
        }

        public void AutoAxis(float xmin, float xmax, float ymin, float ymax)
        {
            float maxX;
            float minX;
            float unitX;
            float maxY;
            float minY;
            float unitY;

            // Example: x 0..7 yields graph range 0..10 in units of 5. With GraphWidth 280, xUnit
            // is 10 / 280, so 7 lands at 196 px inside the plot area.
            CalculateMaxMinUnit(xmax, xmin, false, out maxX, out minX, out unitX);
            CalculateMaxMinUnit(ymax, ymin, false, out maxY, out minY, out unitY);

            float xdelta = maxX - minX;
            float ydelta = maxY - minY;

            if (xdelta == 0)
            {
                xdelta = 1;
            }

            if (ydelta == 0)
            {
                ydelta = 1;
            }
            float xUnit = xdelta / GraphWidth;
            float yUnit = ydelta / GraphHeight;
            // The origin is the raw minimum while the spacing comes from the rounded span, so data
            // starts at the edge and the rounding leaves room above the maximum.
            ZeroPoint = new float[]
            {
                xmin,
                ymin
            };
            PixelSpacing = new float[]
            {
                xUnit,
                yUnit,
            };
        }

        public void SetAxis(float xMinGraph, float xMaxGraph, float yMinGraph, float yMaxGraph)
        {
            float xdelta = xMaxGraph - xMinGraph;
            float ydelta = yMaxGraph - yMinGraph;

            // A zero span becomes 1 so PixelSpacing never reaches 0, which the location methods
            // divide by.
            if (xdelta == 0)
            {
                xdelta = 1;
            }

            if (ydelta == 0)
            {
                ydelta = 1;
            }
            float xUnit = xdelta / GraphWidth;
            float yUnit = ydelta / GraphHeight;
            ZeroPoint = new float[]
            {
                xMinGraph,
                yMinGraph
            };
            PixelSpacing = new float[]
            {
                xUnit,
                yUnit,
            };
        }

        public static void CalculateMaxMinUnit(float max, float min, bool rangeFromZero, out float graphMax, out float graphMin, out float unit)
        {
            // Starts the unit search at 10^-5.
            CalculateMaxMinUnit_impl(max, min, rangeFromZero, out graphMax, out graphMin, out unit, -5);
        }

        public static void CalculateMaxMinUnit_impl(float max, float min, bool rangeFromZero, out float graphMax, out float graphMin, out float unit, int iMin)
        {
            // Equal bounds are treated as 0..max.
            if (max == min)
            {
                min = 0;
            }
            graphMin = 0;
            graphMax = max;
            unit = (graphMax - graphMin) / 3;

            const float coef0 = 1;
            const float coef1 = 5;
            const float coef2 = 2.5f;
            const float coef3 = 2;

            // Tries units of 10^i, then 5·10^i, then 2·10^i, for i from iMin to 9, and stops at
            // the first unit that gives a rounded span of at least 2 and fewer than 5 units.
            // graphMax is max rounded down to a multiple of the unit plus one unit. If nothing
            // fits, the last attempt's values remain.
            for (int i = iMin; i < 10; i++)
            {
                double unitGuess = Math.Pow(10, i) * coef0;
                double unitGuess2 = Math.Pow(10, i) * coef1;
                double unitGuess3 = Math.Pow(10, i) * coef2;
                double unitGuess4 = Math.Pow(10, i) * coef3;

                unit = (float)unitGuess;
                float remainderMax = max % unit;
                float remainderMin = min % unit;
                graphMax = max - remainderMax + unit;
                graphMin = min - remainderMin;

                // C# % keeps the dividend's sign, so a negative min rounds up. Example: min -3,
                // unit 5 gives graphMin 0, and this step lowers it to -5. rangeFromZero skips the
                // step.
                if (rangeFromZero == false && min < graphMin)
                    graphMin -= unit;

                if ((graphMax - graphMin) / unit < 5 && (graphMax - graphMin) / unit >= 2)
                    return;

                unit = (float)unitGuess;
                remainderMax = max % unit;
                remainderMin = min % unit;
                graphMax = max - remainderMax + unit;
                graphMin = min - remainderMin;

                if (rangeFromZero == false && min < graphMin)
                    graphMin -= unit;
                if ((graphMax - graphMin) / unit < 5 && (graphMax - graphMin) / unit >= 2)
                    return;


                unit = (float)unitGuess2;
                remainderMax = max % unit;
                remainderMin = min % unit;
                graphMax = max - remainderMax + unit;
                graphMin = min - remainderMin;


                if (rangeFromZero == false && min < graphMin)
                    graphMin -= unit;
                if ((graphMax - graphMin) / unit < 5 && (graphMax - graphMin) / unit >= 2)
                    return;


                unit = (float)unitGuess4;
                remainderMax = max % unit;
                remainderMin = min % unit;
                graphMax = max - remainderMax + unit;
                graphMin = min - remainderMin;

                if (rangeFromZero == false && min < graphMin)
                    graphMin -= unit;

                if ((graphMax - graphMin) / unit < 5 && (graphMax - graphMin) / unit >= 2)
                    return;
            }
        }
    }
}
