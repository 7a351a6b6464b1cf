/*
 * Tests Filtering1D. It covers four-node Lagrange interpolation and its derivative, Gaussian
 * smoothing of a series and of 2D and 3D point lists, and Douglas–Peucker reduction with its
 * perpendicular-distance helper. The interpolation calls pass x, then the four node positions,
 * then the four node values.
 */
using System.Collections.Generic;
using System.Linq;
using ElleTia.Framework.Filtering;
using Xunit;

namespace ElleTia.Tests.Framework.Filtering
{
    public class Filtering1DTests
    {
        [Fact]
        public void DelLagrangeInterpolationIsTheSlopeOfTheData()
        {
            // y = x² on the nodes 0..3: the slope at 1.5 is 3.
            float slope = Filtering1D.delLagrangeInterpolation(1.5f, 0, 1, 2, 3, 0, 1, 4, 9);

            // The cubic through the four nodes of x² is x² itself, so its slope 2x at 1.5 is 3.
            Assert.Equal(3f, slope, 3);
        }

        [Fact]
        public void GaussianSmoothingKeepsAConstantSignalUpToItsEdges()
        {
            // Even the end samples must stay 5 to four decimals, so a constant signal is not
            // pulled down near its edges.
            float[] smooth = Filtering1D.GaussianSmoothing(new float[] { 5, 5, 5, 5, 5, 5 }, 2);

            Assert.All(smooth, v => Assert.Equal(5f, v, 4));
        }

        [Fact]
        public void CurveSmoothingSmoothsEachCoordinate()
        {
            var curve = new List<float[]>();
            for (int i = 0; i < 7; i++)
            {
                // Each point is (i, a spike of 9 at i = 3 and 0 elsewhere, 2i).
                curve.Add(new float[] { i, i == 3 ? 9 : 0, 2 * i });
            }
            float[] y = Filtering1D.GaussianSmoothing(curve.Select(p => p[1]).ToArray(), 1);
            float[] z = Filtering1D.GaussianSmoothing(curve.Select(p => p[2]).ToArray(), 1);

            List<float[]> xy = Filtering1D.GaussianSmoothingXY(curve, 1);
            List<float[]> xyz = Filtering1D.GaussianSmoothingXYZ(curve, 1);

            Assert.Equal(3f, xy[3][0], 4);
            // The y values from GaussianSmoothingXY must match smoothing the y series alone.
            Assert.Equal(y[3], xy[3][1]);
            // Smoothing lowers the spike below 9 and spreads some of it onto its neighbour at i =
            // 2.
            Assert.True(y[3] < 9 && y[2] > 0);
            Assert.Equal(y, xyz.Select(p => p[1]).ToArray());
            Assert.Equal(z, xyz.Select(p => p[2]).ToArray());
            // A zero sigma leaves the curve as it is.
            Assert.Equal(new float[] { 3, 9 }, Filtering1D.GaussianSmoothingXY(curve, 0)[3]);
            Assert.Equal(curve[3], Filtering1D.GaussianSmoothingXYZ(curve, 0)[3]);
        }

        [Fact]
        public void DouglasPeuckerKeepsTheCornerAndDropsCollinearPoints()
        {
            var line = new List<float[]>
            {
                new float[] { 0, 0 }, new float[] { 1, 0 }, new float[] { 2, 0 }, new float[] { 2, 1 }, new float[] { 2, 2 },
            };

            // (1, 0) lies on the chord from (0, 0) to (2, 0), and (2, 1) lies on the chord from
            // (2, 0) to (2, 2), so both are dropped. The corner (2, 0) is √2 ≈ 1.41 from the chord
            // (0, 0)–(2, 2), well over 0.1, so it is kept.
            List<float[]> reduced = Filtering1D.DouglasPeuckerReduction(line, 0.1);

            Assert.Equal(new[] { line[0], line[2], line[4] }, reduced);
            // (1, 3) is 3 above the line through (0, 0) and (4, 0).
            Assert.Equal(3.0, Filtering1D.PerpendicularDistance(new float[] { 0, 0 }, new float[] { 4, 0 }, new float[] { 1, 3 }), 6);
        }

        [Fact]
        public void LagrangeInterpolationReproducesACubic()
        {
            // y = x³ on the nodes 0..3.
            Assert.Equal(3.375f, Filtering1D.LagrangeInterpolation(1.5f, 0, 1, 2, 3, 0, 1, 8, 27), 3);
        }
    }
}
