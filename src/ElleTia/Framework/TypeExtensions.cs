/*
 * Holds stateless extension and helper methods: a build time read from an assembly's PE header,
 * reading a BinaryReader to its end, a list median, bounds checks and extremes for rectangular and
 * nested arrays, a clamp, a file-name variant, and conversions between points, float arrays and
 * int arrays. MatrixBitmapConverter uses Max and Min to set its scaling window. No method keeps
 * state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Linq.Expressions;
using System.Drawing;



namespace ElleTia.Framework
{
    public static class TypeExtensions
    {
        #region Platform Validation

        /// <summary>
        /// Reads the first 2048 bytes of the assembly file from disk and decodes the PE linker
        /// timestamp as seconds since 1970 UTC.
        /// </summary>
        public static DateTime GetLinkerTime(this Assembly assembly, TimeZoneInfo target = null)
        {
            const int c_PeHeaderOffset = 60;
            const int c_LinkerTimestampOffset = 8;

            var filePath = assembly.Location;
            var buffer = new byte[2048];

            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                stream.Read(buffer, 0, 2048);

            // Offset 60 holds the file position of the PE signature. The timestamp lies 8 bytes
            // after it, past the 4-byte signature, the machine field and the section count.
            var offset = BitConverter.ToInt32(buffer, c_PeHeaderOffset);
            var secondsSince1970 = BitConverter.ToInt32(buffer, offset + c_LinkerTimestampOffset);
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            var linkTimeUtc = epoch.AddSeconds(secondsSince1970);

            // A null target means the result is given in the machine's local time zone.
            var tz = target ?? TimeZoneInfo.Local;
            return TimeZoneInfo.ConvertTimeFromUtc(linkTimeUtc, tz);
        }

        #endregion

        #region FileExtensions

        /// <summary>
        /// Reads from the reader's current position in 4096-byte chunks until Read returns 0, then
        /// returns everything read as a single array.
        /// </summary>
        public static byte[] ReadAllBytes(this BinaryReader reader)
        {
            const int bufferSize = 4096;
            using (var ms = new MemoryStream())
            {
                byte[] buffer = new byte[bufferSize];
                int count;
                while ((count = reader.Read(buffer, 0, buffer.Length)) != 0)
                    ms.Write(buffer, 0, count);
                return ms.ToArray();
            }
        }

        #endregion

        #region List Extensions

        public static Type Median<Type>(this List<Type> list)
        {
            // The list is copied first so that sorting does not reorder the caller's list.
            var listTemp = new List<Type>(list);

            listTemp.Sort();
            var count = listTemp.Count;

            if (count==0)
            {
                // Unboxing the boxed int 0 succeeds only when Type is int; for any other type an
                // empty list throws InvalidCastException.
                return (Type)((object)0);
            }

            // For an even count this picks the upper middle element without averaging: for
            // [1,2,3,4], mid is 2 and the result is 3.
            int mid = count / 2;

            return listTemp[mid];
                      
        }


        #endregion

        #region Array extensions

        /// <summary>
        /// x is the column and y is the row, the reverse of the [row, column] order used to index
        /// the matrix.
        /// </summary>
        public static bool IsInTheMatrix<T>(this T[,] matrix,int x,int y)
        {

            int rows = matrix.GetLength(0);
            int columns = matrix.GetLength(1);

            if ((y >= rows) || (x >= columns) || x < 0 || y < 0)
            {
                return false;
            }

            return true;

        }

        public static bool IsInTheMatrix<T>(this T[,][,] matrix, int x, int y, int z, int t)
        {
            int phases = matrix.GetLength(0);
            int slices = matrix.GetLength(1);
            // Row and column counts come from matrix[0, 0], so every inner matrix is taken to have
            // that size. An empty outer array throws.
            int rows = matrix[0, 0].GetLength(0);
            int columns = matrix[0, 0].GetLength(1);


            if (x >= 0 && x < columns && y >= 0 && y < rows && z >= 0 && z < slices && t >= 0 && t < phases)
            {
                return true;
            }

            return false;

        }

        public static bool IsInTheMatrix<T>(this T[][,] matrix, int x, int y, int z)
        {
            int slices = matrix.Length;
            // The size comes from the first slice, so all slices are taken to match it. An empty
            // array throws here.
            int rows = matrix[0].GetLength(0);
            int columns = matrix[0].GetLength(1);


            if (x >= 0 && x < columns && y >= 0 && y < rows && z >= 0 && z < slices )
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Finds the maximum element in the given matrix.
        /// </summary>
        /// <param name="matrix"></param>
        /// <typeparam name="Type">int，Int16,or short double ... etc </typeparam>
        /// <returns></returns>
        public static Type Max<Type>(this Type[,] matrix)
             where Type : IComparable
        {

            // Starts from [0, 0], so an empty matrix throws IndexOutOfRangeException. Among equal
            // values the first one found is kept.
            Type max = matrix[0, 0];
            foreach (var i in matrix) max = max.CompareTo(i) > 0 ? max : i;
            return max;
        }
        /// <summary>
        /// Finds the minimum element in the given matrix.
        /// </summary>
        /// <param name="matrix"></param>
        /// <typeparam name="Type">int，Int16,or short double ... etc </typeparam>
        /// <returns></returns>
        public static Type Min<Type>(this Type[,] matrix)
            where Type : IComparable
        {
            Type min = matrix[0, 0];
            // The running minimum is replaced only when it compares greater, so among equal values
            // the first one found is kept.
            foreach (var i in matrix) min = min.CompareTo(i) > 0 ? i : min;

            return min;
        }

        #endregion

        #region String

        /// <summary>
        /// generate the new file path if there is an existed file on this path.
        /// </summary>
        /// <param name="currentPath"></param>
        /// <returns></returns>
        public static string GetNewFilePath(string currentPath)
        {
            // Does not check whether a file exists: "C:\data\a.csv" gives "C:\data\a(1).csv", and
            // passing that result again gives "a(1)(1).csv".
            return Path.Combine(Path.GetDirectoryName(currentPath), Path.GetFileNameWithoutExtension(currentPath) + "(1)" + Path.GetExtension(currentPath));
        }

        #endregion

        #region Mathf

        /// <summary>
        /// min is tested first, so if min is greater than max, a low value returns min: Clamp(5,
        /// 10, 0) gives 10.
        /// </summary>
        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            if (val.CompareTo(min) < 0) return min;

            if (val.CompareTo(max) > 0) return max;

            return val;
        }
        #endregion

        #region Point to array

        public static float[] ToFloatArray(this System.Drawing.Point p)
        {
            return new float[] { p.X, p.Y };
        }
        public static float[] ToFloatArray(this System.Drawing.Point p, float slice)
        {
            return new float[] { p.X, p.Y, slice };
        }

        public static int[] ToIntArrayRound(this float[] vec)
        {
            if (vec == null)
            {
                return null;
            }

            int[] array = new int[vec.Length];

            for (int i = 0; i < vec.Length; i++)
            {
                // Math.Round rounds halves to the nearest even number, so 2.5 becomes 2 and 3.5
                // becomes 4.
                array[i] = (int)Math.Round(vec[i]);
            }
            
            return array;


        }

        public static float[] ToFloatArray(this int[] vec)
        {
            if (vec == null)
            {
                return null;
            }

            float[] array = new float[vec.Length];
            for (int i = 0; i < vec.Length; i++)
            {
                // Values above 16,777,216 in size may be rounded, since float holds only 24 bits
                // of precision.
                array[i]= vec[i] ;
            }

            return array;

        }


        #endregion

    }
}
