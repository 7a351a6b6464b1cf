/*
 * Holds the same kind of desktop CSV debug writers as CSV, with the same output layouts but no
 * generic overloads. GetDebugOutputFilePath creates the desktop debugData folder and returns a
 * time-stamped .csv path inside it, joined with literal backslashes. The float matrix and list
 * writers create the file's folder and leave no comma after the last field. The short matrix and
 * one-dimensional writers put a comma after every value and create no folder. Every writer
 * swallows its exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace ElleTia.Common.DEBUG
{
    public class CSVWrite
    {
        #region CSV 
        // CSVを出力する。
        public static string GetDebugOutputFilePath()
        {
            // The debugData folder is created here, so every writer can open the returned path.
            var directory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
            // CreateDirectory does nothing when the folder already exists, so no existence check
            // is needed first.
            Directory.CreateDirectory(GetDebugOutputDirectory());

            // The name runs from the year down to ten-thousandths of a second, as in
            // CSV.GetDebugOutputFilePath, so writes in the same second get different names.
            var dateStr = DateTime.Now.ToString("yyyyMMddHHmmssffff");

            // Joined with a literal backslash, so this always equals GetDebugOutputDirectory()
            // followed by the file name, in Windows path form.
            return directory + @"\debugData\" + dateStr + ".csv";
        }

        public static string GetDebugOutputDirectory()
        {
            // Built by string concatenation rather than Path.Combine, with the same backslash that
            // GetDebugOutputFilePath uses.
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory) + @"\debugData";
        }

        /// <summary>
        /// Each row ends with CRLF, with no comma after the last column. A zero-column matrix
        /// throws, and the exception is swallowed after the file is closed.
        /// </summary>
        public static void Write(string filename, float[,] matrix)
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
                    int rows = matrix.GetLength(0);
                    int columns = matrix.GetLength(1);
                    for (int i = 0; i < rows; i++)
                    {
                        // print format

                        for (int j = 0; j < columns - 1; j++)
                        {
                            sw.Write("{0},", matrix[i, j]);
                        }

                        sw.Write("{0}",matrix[i,columns-1]);

                        sw.Write("\r\n");

                    }

                    sw.Close();
                }



            }
            catch
            {
                // if exception occurs, just ignore.
            }

        }

        /// <summary>
        /// One line per list entry, so rows may differ in length. An empty entry throws at index
        /// -1; the writer is disposed, and earlier rows stay written.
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

                        sw.Write("{0}", matrix[i][matrixLength-1]);

                        sw.Write("\r\n");

                    }

                    sw.Close();

                }

            }
            catch
            {
                // if exception occurs, just ignore.
            }

        }

        /// <summary>
        /// Every field, the last one included, is followed by a comma, and each row ends with CRLF.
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
        /// Writes a single line with no line break, for example "4,5,6," for {4,5,6}. An empty
        /// array gives an empty file.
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
        /// Same single-line layout as the int overload, with values formatted in the current
        /// culture.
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



        #endregion
    }
}
