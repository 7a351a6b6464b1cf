/*
 * Provides two dense helpers: a Gauss–Jordan inverse of a square float matrix and a matrix–vector
 * product. Both accumulate in double and return float.
 */
using System;

namespace ElleTia.Framework.Common
{
    public static class LinearAlgebra
    {
        /// <summary>
        /// Inverts a square matrix by Gauss–Jordan elimination with partial pivoting. The work is
        /// done in double, since Gram matrices of squared colour features reach about 1e9.
        /// </summary>
        public static float[,] Inverse(float[,] matrix)
        {
            // Only the row count is read, so the caller must pass an n x n matrix.
            int n = matrix.GetLength(0);
            var a = new double[n, 2 * n];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    a[i, j] = matrix[i, j];
                }
                a[i, n + i] = 1;
            }

            for (int col = 0; col < n; col++)
            {
                // The row with the largest entry in this column becomes the pivot row.
                int pivot = col;
                for (int i = col + 1; i < n; i++)
                {
                    if (Math.Abs(a[i, col]) > Math.Abs(a[pivot, col]))
                    {
                        pivot = i;
                    }
                }
                // The whole row of 2n entries is swapped, identity half included. When pivot
                // equals col, the row is simply swapped with itself.
                for (int j = 0; j < 2 * n; j++)
                {
                    double swap = a[col, j];
                    a[col, j] = a[pivot, j];
                    a[pivot, j] = swap;
                }

                // For a singular matrix this pivot is zero. Double division does not throw, so the
                // result then holds infinities or NaN instead of an exception.
                double diagonal = a[col, col];
                for (int j = 0; j < 2 * n; j++)
                {
                    a[col, j] /= diagonal;
                }

                for (int i = 0; i < n; i++)
                {
                    if (i == col)
                    {
                        continue;
                    }
                    // The factor is read before the inner loop, because that loop overwrites a[i,
                    // col] when j reaches col.
                    double factor = a[i, col];
                    for (int j = 0; j < 2 * n; j++)
                    {
                        a[i, j] -= factor * a[col, j];
                    }
                }
            }

            var inverse = new float[n, n];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    // The right half of the augmented rows now holds the inverse.
                    inverse[i, j] = (float)a[i, n + j];
                }
            }
            return inverse;
        }

        /// <summary>
        /// Returns L·r.
        /// </summary>
        public static float[] MultiMatrix(float[,] L, float[] r)
        {
            // The result length follows L's row count, while the inner sum runs over r.Length. L
            // therefore needs at least r.Length columns, and any extra columns are ignored. For
            // example, L = [[1, 2], [3, 4]] and r = [1, 1] give [3, 7].
            int rows = L.GetLength(0);
            var result = new float[rows];
            for (int i = 0; i < rows; i++)
            {
                double sum = 0;
                for (int j = 0; j < r.Length; j++)
                {
                    sum += (double)L[i, j] * r[j];
                }
                result[i] = (float)sum;
            }
            return result;
        }
    }
}
