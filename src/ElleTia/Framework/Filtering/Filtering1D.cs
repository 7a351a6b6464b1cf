using System.Collections.Generic;
using System.Linq;
using System;

namespace ElleTia.Framework.Filtering
{
    public static class Filtering1D
    {
        /// <summary>
        /// Smooths an XY-curve by applying a Gaussian filter to the X and Y coordinates.
        /// </summary>
        /// <param name="curve">A list of arrays representing the XY-coordinates of the curve to be smoothed.</param>
        /// <param name="sigma">The standard deviation of the Gaussian filter.</param>
        /// <returns>A smoothed XY-curve represented as a List of arrays.</returns>
        public static List<float[]> GaussianSmoothingXY(List<float[]> curve, int sigma)
        {
            // Only elements 0 and 1 of each point are read, so every point needs at least two
            // values.
            float[] xCoords = new float[curve.Count];
            float[] yCoords = new float[curve.Count];
            for (int k = 0; k < curve.Count; k++)
            {
                xCoords[k] = curve[k][0];
                yCoords[k] = curve[k][1];
            }
            float[] smoothedX = GaussianSmoothing(xCoords, sigma);
            float[] smoothedY = GaussianSmoothing(yCoords, sigma);
            List<float[]> retVal = new List<float[]>();
            for (int k = 0; k < smoothedX.Length; k++)
            {
                // The output holds new arrays, and the input points are left unchanged.
                retVal.Add(new float[] { smoothedX[k], smoothedY[k] });
            }
            return retVal;
        }

        /// <summary>
        /// Smooths an XYZ-curve by applying a Gaussian filter to the X, Y and Z coordinates.
        /// </summary>
        /// <param name="curve">A list of arrays representing the XYZ-coordinates of the curve to be smoothed.</param>
        /// <param name="sigma">The standard deviation of the Gaussian filter.</param>
        /// <returns>A smoothed XYZ-curve represented as a List of arrays.</returns>
        public static List<float[]> GaussianSmoothingXYZ(List<float[]> curve, int sigma)
        {
            // Every point needs at least three values.
            float[] xCoords = new float[curve.Count];
            float[] yCoords = new float[curve.Count];
            float[] zCoords = new float[curve.Count];
            for (int k = 0; k < curve.Count; k++)
            {
                xCoords[k] = curve[k][0];
                yCoords[k] = curve[k][1];
                zCoords[k] = curve[k][2];
            }
            float[] smoothedX = GaussianSmoothing(xCoords, sigma);
            float[] smoothedY = GaussianSmoothing(yCoords, sigma);
            float[] smoothedZ = GaussianSmoothing(zCoords, sigma);
            List<float[]> retVal = new List<float[]>();
            for (int k = 0; k < smoothedX.Length; k++)
            {
                retVal.Add(new float[] { smoothedX[k], smoothedY[k], smoothedZ[k] });
            }
            return retVal;
        }

        /// <summary>
        /// Smooths a one-dimensional array of floating-point values by applying a Gaussian filter.
        /// </summary>
        /// <param name="matrix">An array of floating-point values to be smoothed.</param>
        /// <param name="sigma">The standard deviation of the Gaussian filter. Higher values will result in more smoothing.</param>
        /// <returns>A smoothed array of floating-point values.</returns>
        public static float[] GaussianSmoothing(float[] matrix, int sigma)
        {
            // A zero sigma leaves the values as they are and returns a copy of them.
            if (sigma == 0)
                return (float[])matrix.Clone();

            int width = matrix.Length;
            float[] destination = new float[width];

            // The kernel spans ±2·sigma samples. Example: sigma 1 gives 5 taps with raw weights
            // 0.135, 0.607, 1, 0.607, 0.135, which sum to 2.284, so the centre tap becomes about
            // 0.438.
            int r = 2 * sigma;
            float[] buffer = new float[r * 2 + 1];

            float sum = 0.0f;
            for (int ix = -r; ix <= r; ix++)
            {
                float ss = (float)Math.Exp(-(ix * ix) / (2.0 * sigma * sigma));

                sum += ss;
                buffer[ix + r] = ss;
            }
            for (int ix = -r; ix <= r; ix++)
            {
                buffer[ix + r] /= sum;
            }

            for (int x = 0; x < width; x++)
            {
                float new_value = 0;
                float weight = 0;
                for (int _x = -r; _x <= r; _x++)
                {
                    // Near the ends only the taps that fall inside the array are summed. Dividing
                    // by their summed weight keeps edge values from being pulled toward zero.
                    if (_x + x >= 0 && _x + x < width)
                    {
                        new_value += buffer[r + _x] * matrix[x + _x];
                        weight += buffer[r + _x];
                    }
                }
                destination[x] = new_value / weight;
            }
            return destination;
        }

        public static float LagrangeInterpolation(float x, float x0, float x1, float x2, float x3, float y0, float y1, float y2, float y3)
        {
            // Each basis term divides by differences of the nodes, so x0..x3 must be distinct.
            float L1 = ((x - x0) * (x - x2) * (x - x3)) / ((x1 - x0) * (x1 - x2) * (x1 - x3));
            float L2 = ((x - x1) * (x - x0) * (x - x3)) / ((x2 - x1) * (x2 - x0) * (x2 - x3));
            float L3 = ((x - x1) * (x - x2) * (x - x0)) / ((x3 - x1) * (x3 - x2) * (x3 - x0));
            float L0 = ((x - x1) * (x - x2) * (x - x3)) / ((x0 - x1) * (x0 - x2) * (x0 - x3));
            float result = y0 * L0 + y1 * L1 + y2 * L2 + y3 * L3;
            // A NaN result is reported as 0.
            if (float.IsNaN(result))
                return 0;
            return result;
        }

        public static float delLagrangeInterpolation(float x, float x0, float x1, float x2, float x3, float y0, float y1, float y2, float y3)
        {
            // These are the same node-difference denominators as in LagrangeInterpolation.
            float L0 = (x0 - x1) * (x0 - x2) * (x0 - x3);
            float L1 = (x1 - x0) * (x1 - x2) * (x1 - x3);
            float L2 = (x2 - x1) * (x2 - x0) * (x2 - x3);
            float L3 = (x3 - x1) * (x3 - x2) * (x3 - x0);
            // The three lines use the derivative of (x−a)(x−b)(x−c), which is 3x² − 2x(a+b+c) +
            // (ab+bc+ca), for each basis, weighted by its y as in LagrangeInterpolation.
            float result = 
                x*x * (3*y0/L0+3*y1/L1+3*y2/L2+3*y3/L3)
                -2 * x*(y0*(x1+x2+x3)/L0+ y1*(x0 + x2 + x3) / L1 + y2*(x0 + x1 + x3) / L2 + y3*(x0 + x1 +x2) / L3)
                + y0*(x1 * x2 + x2 * x3 + x3 * x1)/L0 + y1*(x0 * x2 + x2 * x3 + x3 * x0) / L1 + y2*(x1 * x3 + x3 * x0 + x0 * x1) / L2 + y3*(x0 * x1 + x1 * x2 + x2 * x0) / L3;
            // A NaN result is reported as 0.
            if (float.IsNaN(result))
                return 0;
            return result;
        }

        /// <summary>
        /// Performs the Ramer-Douglas-Peucker algorithm for polyline simplification.
        /// </summary>
        /// <param name="Points">The list of points that make up the polyline to be simplified.</param>
        /// <param name="Tolerance">The maximum distance between the points in the output polyline and the original polyline.</param>
        /// <returns>A simplified polyline represented as a List of arrays, where each array contains the X and Y coordinates of a point.</returns>
        public static List<float[]> DouglasPeuckerReduction(List<float[]> Points, Double Tolerance)
        {
            // Lists with fewer than three points, and null, are returned as the same instance, not
            // a copy.
            if (Points == null || Points.Count < 3)
                return Points;

            int firstPoint = 0;
            int lastPoint = Points.Count - 1;
            List<int> pointIndexsToKeep = new List<int>();
            
            //Add the first and last index to the keepers
            pointIndexsToKeep.Add(firstPoint);
            pointIndexsToKeep.Add(lastPoint);

            //The first and the last point cannot be the same
            while (Points[firstPoint].Equals(Points[lastPoint]))
            {
                lastPoint--;
            }

            DouglasPeuckerReduction(Points, firstPoint, lastPoint,
            Tolerance, ref pointIndexsToKeep);

            List<float[]> returnPoints = new List<float[]>();
            // The recursion adds split indices depth-first, so sorting restores the original point
            // order.
            pointIndexsToKeep.Sort();
            foreach (int index in pointIndexsToKeep)
            {
                returnPoints.Add(Points[index]);
            }

            return returnPoints;
        }

        private static void DouglasPeuckerReduction(List<float[]>
            points, Int32 firstPoint, Int32 lastPoint, Double tolerance,
            ref List<Int32> pointIndexsToKeep)
        {
            Double maxDistance = 0;
            Int32 indexFarthest = 0;

            // The distance of firstPoint itself is 0, so it can never become the farthest point.
            for (Int32 index = firstPoint; index < lastPoint; index++)
            {
                Double distance = PerpendicularDistance(
                    points[firstPoint], points[lastPoint], points[index]);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    indexFarthest = index;
                }
            }

            // indexFarthest stays 0 when no point lies beyond distance 0, for example with a
            // negative tolerance. This stops recursion on an unset index.
            if (maxDistance > tolerance && indexFarthest != 0)
            {
                //Add the largest point that exceeds the tolerance
                pointIndexsToKeep.Add(indexFarthest);

                // The split point is shared as an endpoint by both halves, so each half is
                // measured against its own chord.
                DouglasPeuckerReduction(points, firstPoint,
                indexFarthest, tolerance, ref pointIndexsToKeep);
                DouglasPeuckerReduction(points, indexFarthest,
                lastPoint, tolerance, ref pointIndexsToKeep);
            }
        }

        /// <summary>
        /// The distance of a point from a line made from point1 and point2.
        /// </summary>
        /// <param name="Point1">First point of the line.</param>
        /// <param name="Point2">Second point of the line.</param>
        /// <param name="Point">Point being compared.</param>
        /// <returns>The perpendicular distance of the point from the line.</returns>
        public static double PerpendicularDistance(float[] Point1, float[] Point2, float[] Point)
        {
            //Area = |(1/2)(x1y2 + x2y3 + x3y1 - x2y1 - x3y2 - x1y3)| *Area of triangle
            //Base = √((x1-x2)²+(y1-y2)²)  *Base of Triangle*
            //Area = .5*Base*H             *Solve for height
            //Height = Area/.5/Base

            double area = Math.Abs(0.5 * (Point1[0] * Point2[1] + Point2[0] * Point[1] + Point[0] * Point1[1] - Point2[0] * Point1[1] - Point[0] * Point2[1] - Point1[0] * Point[1]));
            // Only elements 0 and 1 are read, so XYZ points are measured in the XY plane.
            double bottom = Math.Sqrt(Math.Pow(Point1[0] - Point2[0], 2) + Math.Pow(Point1[1] - Point2[1], 2));
            // Height is 2·area/base. Example: line (0,0)-(4,0) and point (1,3) give area 6, base
            // 4, height 3.
            double height = area / bottom * 2;

            return height;
        }
    }
}
