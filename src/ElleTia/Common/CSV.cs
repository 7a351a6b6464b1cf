/*
 * Writes numeric arrays to comma-separated text files for debugging, and builds time-stamped file
 * names in a debugData folder on the desktop. GetDebugOutputFilePath makes sure that folder exists
 * and returns a new name, which DataVisualizer then hands to one of the Write overloads. The float
 * matrix and list overloads create the target folder, end each row with CRLF and put no comma
 * after the last field. The short, generic and one-dimensional overloads put a comma after every
 * value, and the one-dimensional ones write everything on one line with no line break. Every
 * overload swallows any exception, so a failed write shows only as a missing or partial file.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace ElleTia.Common
{
    class CSV
    {
        #region CSV 
        // CSVを出力する。
        public static string GetDebugOutputFilePath()
        {
            // The folder is created here so that the overloads that never create folders can still
            // open the returned path.
            var directory = CSV.TemporaryFileDirectory;
            if (!Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);

            }

            // The name runs from the year down to ten-thousandths of a second, so 15 March 2026 at
            // 10:42:07.1234 gives "202603151042071234".
            var dateStr = DateTime.Now.ToString("yyyyMMddHHmmssffff");

            // Two calls within the same ten-thousandth of a second return the same path, and the
            // later write replaces the earlier file.
            return Path.Combine(directory, dateStr + ".csv");
        }

        /// <summary>
        /// Worked out again on each read from the current user's desktop folder, so nothing is
        /// cached.
        /// </summary>
        public static string TemporaryFileDirectory
        {
            get
            {
               
                return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory), "debugData");
            }
        }

        public static void Write(string filename, float[,] matrix)
        {
            try
            {
                // For a bare file name GetDirectoryName returns an empty string, CreateDirectory
                // then throws, and the catch below leaves no file written.
                var directory = Path.GetDirectoryName(filename);
                if (!Directory.Exists(directory))
                {
                    System.IO.Directory.CreateDirectory(directory);

                }


                // StreamWriter replaces any existing file of that name rather than appending to
                // it.
                using (StreamWriter sw = new StreamWriter(filename))
                {
                    // write matrix
                    int rows = matrix.GetLength(0);
                    int columns = matrix.GetLength(1);
                    // Rows end with CRLF and the last column has no trailing comma, so a 2x3
                    // matrix gives two lines of three fields. A zero-column matrix throws at
                    // [i, -1], and the exception is swallowed after the file is closed.
                    for (int i = 0; i < rows; i++)
                    {
                        // print format

                        for (int j = 0; j < columns - 1; j++)
                        {
                            // Composite formatting uses the current culture, so the decimal
                            // separator of each value follows the machine's settings.
                            sw.Write("{0},", matrix[i, j]);
                        }

                        sw.Write("{0}", matrix[i, columns - 1]);

                        sw.Write("\r\n");

                    }

                    sw.Close();
                }

            }
            catch
            {
                // if exception occurs, ignore this method.
            }

        }

        /// <summary>
        /// Each list entry becomes one line, so the rows may differ in length. An empty entry
        /// throws at index -1, and because the writer is disposed, the rows before it stay in the
        /// file.
        /// </summary>
        public static void Write(string filename, List<float[]> matrix)
        {
            try
            {
                var directory = Path.GetDirectoryName(filename);
                if (!Directory.Exists(directory))
                {
                    System.IO.Directory.CreateDirectory(directory);

                }

                using (StreamWriter sw = new StreamWriter(filename))
                {
                    // write matrix

                    int count = matrix.Count;

                    for (int i = 0; i < count; i++)
                    {
                        int matrixLength = matrix[i].Length;

                        for (int j = 0; j < matrixLength - 1; j++)
                        {
                            sw.Write("{0},", matrix[i][j]);
                        }

                        sw.Write("{0}", matrix[i][matrixLength - 1]);

                        sw.Write("\r\n");

                    }

                    sw.Close();

                }

            }
            catch
            {
                // if exception occurs, ignore this method.
            }

        }

        /// <summary>
        /// Every value, including the last in a row, is followed by a comma, so a 2x3 matrix gives
        /// lines such as "1,2,3," ending in CRLF. No folder is created.
        /// </summary>
        public static void Write(string filename, short[,] matrix)
        {
            try
            {
                StreamWriter sw = new StreamWriter(filename);

                // write matrix
                int rows = matrix.GetLength(0);
                int columns = matrix.GetLength(1);
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < columns; j++)
                    {
                        sw.Write("{0},", matrix[i, j]);
                    }
                    sw.Write("\r\n");

                }

                sw.Close();
            }
            catch
            {
                // if exception occurs, just ignore.
            }

        }
        /// <summary>
        /// Same layout as the short overload, with each element turned to text by composite
        /// formatting. DataVisualizer's byte and generic matrix calls end up here.
        /// </summary>
        public static void Write<T>(string filename, T[,] matrix)
        {
            try
            {

                StreamWriter sw = new StreamWriter(filename);

                // write matrix
                int rows = matrix.GetLength(0);
                int columns = matrix.GetLength(1);
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < columns; j++)
                    {
                        sw.Write("{0},", matrix[i, j]);
                    }
                    sw.Write("\r\n");

                }

                sw.Close();



            }
            catch
            {
                // if exception occurs, just ignore.
            }

        }
        /// <summary>
        /// All values go on one line with no line break, each followed by a comma, so {1,2,3} gives
        /// "1,2,3,". An empty array leaves an empty file.
        /// </summary>
        public static void Write(string filename, int[] matrix)
        {
            try
            {
                StreamWriter sw = new StreamWriter(filename);

                int length = matrix.GetLength(0);

                for (int i = 0; i < length; i++)
                {
                    sw.Write("{0},", matrix[i]);

                }
                sw.Close();


            }
            catch
            {

            }

        }

        /// <summary>
        /// Same one-line layout as the int overload: {0.5,2} gives "0.5,2," in a culture that uses
        /// a point as the decimal separator.
        /// </summary>
        public static void Write(string filename, float[] matrix)
        {
            try
            {
                StreamWriter sw = new StreamWriter(filename);

                int length = matrix.GetLength(0);

                for (int i = 0; i < length; i++)
                {
                    sw.Write("{0},", matrix[i]);

                }
                sw.Close();


            }
            catch
            {

            }

        }

        /// <summary>
        /// Same one-line layout. DataVisualizer.Visualize&lt;T&gt;(T[]) writes through this
        /// overload.
        /// </summary>
        public static void Write<T>(string filename, T[] matrix)
        {
            try
            {
                StreamWriter sw = new StreamWriter(filename);

                int length = matrix.GetLength(0);

                for (int i = 0; i < length; i++)
                {
                    sw.Write("{0},", matrix[i]);

                }
                sw.Close();


            }
            catch
            {

            }
            
        }



        #endregion
    }
}
