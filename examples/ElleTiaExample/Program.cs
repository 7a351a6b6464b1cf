/*
 * Draws three demonstration figures with the ElleTia drawing classes and saves each one as a PNG.
 * The first is a sine–cosine field coloured through a Rainbow lookup table, with its colour bar.
 * The second is a noisy sine and its Gaussian-smoothed copy on a line graph. The third is a random
 * image with a red circular mask laid over it. The output folder comes from the first argument, or
 * example-output when none is given, and every bitmap leaves through Save.
 */
using ElleTia.Framework.Filtering;
using ElleTia.Framework.GraphicExtensions;
using ElleTia.Framework.Matrix;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ElleTiaExample
{
    /// <summary>
    /// Writes three PNG files into the folder given as the argument, one line per file.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : "example-output";
            // CreateDirectory also creates any missing parent folders and does nothing if the
            // folder already exists.
            Directory.CreateDirectory(folder);
            // One seeded generator feeds both the graph noise and the image values, so both repeat
            // from run to run. Drawing more or fewer numbers in the first loop changes the image
            // too.
            var random = new Random(1);

            // A float matrix through a Rainbow lookup table on a Graphic2D, with its colour bar.
            var matrix = new float[120, 160];
            for (int y = 0; y < 120; y++)
            {
                for (int x = 0; x < 160; x++)
                {
                    // Each value lies in -1..1, the same range the lookup table is given below, so
                    // no value falls outside the table.
                    matrix[y, x] = (float)(Math.Sin(x / 20.0) * Math.Cos(y / 15.0));
                }
            }
            var clut = new CLUTAdapter(-1, 1, ColorPreset.Rainbow);
            var canvas = new Graphic2D();
            // The 560 x 360 screen is wider than the 160 x 120 matrix's 4:3 shape, which leaves
            // room on the right for the colour bar drawn at x 490.
            canvas.ChangeScreenSize(560, 360);
            canvas.AutoScale(160, 120);
            canvas.DrawMatrix(matrix, clut);
            canvas.DrawColorBar(clut, "sin x cos y", 490, 20);
            Save(canvas.GetCanvasFull(), folder, "matrix.png");

            // A noisy curve and its Gaussian smoothing as two series on a TimeGraph.
            var time = new float[60];
            var noisy = new float[60];
            for (int i = 0; i < 60; i++)
            {
                // Time runs evenly from 0 at i = 0 to 10 at i = 59, which matches the 0..10 x axis
                // set below.
                time[i] = i * 10f / 59;
                // The noise is uniform within ±0.3, so the curve stays within ±1.3 and inside the
                // -1.5..1.5 y axis.
                noisy[i] = (float)(Math.Sin(time[i]) + (random.NextDouble() - 0.5) * 0.6);
            }
            float[] smooth = Filtering1D.GaussianSmoothing(noisy, 2);
            var font = new Font(FontFamily.GenericSansSerif, 9);
            var graph = new TimeGraph(640, 400);
            graph.MarginLeft = 60;
            graph.MarginBottom = 70;
            graph.MarginRight = 30;
            graph.Width = 640;
            graph.Height = 400;
            graph.SetAxis(0, 10, -1.5f, 1.5f);
            // These are the tick positions for x and y. Both sets of labels use the 0.0 format, so
            // 2.5 and -1.5 keep their decimal.
            graph.DrawAxis(new float[] { 0, 2.5f, 5, 7.5f, 10 }, new float[] { -1.5f, 0, 1.5f }, Pens.Black, font, "0.0", "0.0");
            graph.DrawLineGraph(time, noisy, Pens.Gray);
            // The smoothed series is drawn after the grey one, so it lies on top where the two
            // cross.
            graph.DrawLineGraph(time, smooth, Pens.Red);
            // The pens and the names are matched by position in the two lists.
            graph.DrawLegend(new List<Pen> { Pens.Gray, Pens.Red }, new List<string> { "noisy", "GaussianSmoothing" }, font);
            Save(graph.GetCanvasFull(), folder, "graph.png");

            // A short[,] image with a circular mask laid over it in red.
            var image = new short[120, 160];
            var mask = new short[120, 160];
            for (int y = 0; y < 120; y++)
            {
                for (int x = 0; x < 160; x++)
                {
                    // Random.Next(0, 100) gives 0..99, and adding x makes the values rise from
                    // left to right, from 0 up to at most 99 + 159 = 258.
                    image[y, x] = (short)(random.Next(0, 100) + x);
                    // The mask is 1 strictly inside a radius-40 circle centred at (80, 60). That
                    // circle spans x 40..120 and y 20..100, so it lies wholly inside the 160 x 120
                    // array.
                    mask[y, x] = (short)((x - 80) * (x - 80) + (y - 60) * (y - 60) < 40 * 40 ? 1 : 0);
                }
            }
            Save(MatrixBitmapConverter.SuperImpose(image, mask, Color.Red, 0.5f), folder, "superimpose.png");
        }

        static void Save(Bitmap bmp, string folder, string name)
        {
            string path = Path.Combine(folder, name);
            bmp.Save(path, ImageFormat.Png);
            // The path is printed with the width and height the saved bitmap actually has.
            Console.WriteLine("{0}: {1} x {2}", path, bmp.Width, bmp.Height);
        }
    }
}
