/*
 * Checks the colour-bar reader against a Rainbow bar built from CLUTAdapter, and checks the linear
 * least-squares fitter against points on an exact line.
 */
using ElleTia.Framework.GraphicExtensions;
using KakenhiFigureApp;
using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace ElleTia.Tests.KakenhiFigureApp
{
    public class ColorBarAnalysisTests
    {
        [Fact]
        public void StudyReadsTheBarPositionAndTellsColourFromGrey()
        {
            // A vertical Rainbow bar, 1 at the top row and 0 at the bottom, 4 pixels wide.
            const int rows = 100;
            var clut = new CLUTAdapter(0, 1, ColorPreset.Rainbow);
            var r = new byte[rows, 4];
            var g = new byte[rows, 4];
            var b = new byte[rows, 4];
            for (int y = 0; y < rows; y++)
            {
                // Row 0 maps to value 1, and row 99 maps to 0.
                Color c = clut.GetColor(1f - (float)y / (rows - 1));
                for (int x = 0; x < 4; x++)
                {
                    r[y, x] = c.R;
                    g[y, x] = c.G;
                    b[y, x] = c.B;
                }
            }

            // The same bar serves as both the reference bar and the colour sample before Study.
            // GetYPercent then reports a fraction from the top, and IsColor is positive for bar
            // colours and negative for neutral grey.
            var analysis = new ColorBarAnalysis();
            analysis.AddColorBar(r, g, b);
            analysis.AddColor(r, g, b);
            analysis.Study();

            float top = analysis.GetYPercent(r[10, 0], g[10, 0], b[10, 0]);
            float bottom = analysis.GetYPercent(r[90, 0], g[90, 0], b[90, 0]);
            Assert.InRange(top, 0f, 0.25f);
            Assert.True(top < bottom);
            Assert.InRange(bottom, 0.75f, 1f);
            Assert.True(analysis.IsColor(r[50, 0], g[50, 0], b[50, 0]) > 0);
            Assert.True(analysis.IsColor(128, 128, 128) < 0);
        }

        [Fact]
        public void LeastSquareRecoversAnExactLine()
        {
            // The features are x and a constant 1, so Thetas[0] is the slope and Thetas[1] the
            // intercept. The points y = 2x + 3 for x = 0 to 4 fit exactly.
            var fit = new LeastSquare
            {
                ElementCalc = new List<Func<float[], float>> { v => v[0], v => 1 }
            };
            for (int x = 0; x < 5; x++)
            {
                fit.TrainingInput.Add(new float[] { x });
                fit.TrainingAns.Add(2 * x + 3);
            }

            fit.Study();

            Assert.Equal(2f, fit.Thetas[0], 3);
            Assert.Equal(3f, fit.Thetas[1], 3);
        }
    }
}
