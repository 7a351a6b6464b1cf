/*
 * Checks the CSV text that the CSVWrite overloads produce. The float matrix and float-array-list
 * writers create missing folders and end each row with no trailing comma. The short matrix, int
 * array and float array writers put a comma after every value. Each test instance writes under its
 * own GUID-named temp folder, which Dispose removes along with its contents.
 */
using ElleTia.Common.DEBUG;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ElleTia.Tests.Common.DEBUG
{
    public class CSVWriteTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh, unique folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void FloatWritersCreateTheFolderAndEndRowsWithoutAComma()
        {
            // The a and b subfolders do not exist beforehand, so these writes also check that the
            // writers create them.
            string matrixFile = Path.Combine(folder, "a", "matrix.csv");
            string listFile = Path.Combine(folder, "b", "list.csv");

            CSVWrite.Write(matrixFile, new float[,] { { 1, 2 }, { 3, 4 } });
            CSVWrite.Write(listFile, new List<float[]> { new float[] { 1, 2 }, new float[] { 3 } });

            Assert.Equal("1,2\r\n3,4\r\n", File.ReadAllText(matrixFile));
            Assert.Equal("1,2\r\n3\r\n", File.ReadAllText(listFile));
        }

        [Fact]
        public void OtherWritersPutACommaAfterEachValue()
        {
            Directory.CreateDirectory(folder);

            CSVWrite.Write(Path.Combine(folder, "short.csv"), new short[,] { { 1, 2 }, { 3, 4 } });
            CSVWrite.Write(Path.Combine(folder, "int.csv"), new int[] { 1, 2 });
            CSVWrite.Write(Path.Combine(folder, "float.csv"), new float[] { 3, 4 });

            Assert.Equal("1,2,\r\n3,4,\r\n", File.ReadAllText(Path.Combine(folder, "short.csv")));
            // The one-dimensional writers produce a single line with no line break.
            Assert.Equal("1,2,", File.ReadAllText(Path.Combine(folder, "int.csv")));
            Assert.Equal("3,4,", File.ReadAllText(Path.Combine(folder, "float.csv")));
        }
    }
}
