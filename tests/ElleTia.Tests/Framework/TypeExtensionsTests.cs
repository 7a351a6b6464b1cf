/*
 * Pins down the edge behaviour of the general extension methods. This covers which dimension each
 * bounds argument is checked against, how halves round, how medians pick the middle, and what null
 * or empty input returns.
 */
using ElleTia.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ElleTia.Tests.Framework
{
    public class TypeExtensionsTests
    {
        [Fact]
        public void GetLinkerTimeIsTheBuildTime()
        {
            DateTime linked = typeof(TypeExtensions).Assembly.GetLinkerTime();

            // The link time must fall within the past day, with a minute of slack.
            Assert.InRange(linked, DateTime.Now.AddDays(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ReadAllBytesReadsTheRestOfTheStream()
        {
            var data = new byte[5000];
            data[4999] = 7;
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                reader.ReadByte();

                // After one byte is consumed, only the remaining 4999 are returned, ending with
                // the marker 7.
                byte[] rest = reader.ReadAllBytes();

                Assert.Equal(4999, rest.Length);
                Assert.Equal(7, rest[4998]);
            }
        }

        [Fact]
        public void MedianTakesTheUpperMiddle()
        {
            var odd = new List<int> { 3, 1, 2 };

            // Median leaves the list's order untouched. For an even count it returns the upper
            // middle (1, 2, 3, 4 gives 3), and it returns 0 for an empty list.
            Assert.Equal(2, odd.Median());
            Assert.Equal(new List<int> { 3, 1, 2 }, odd);
            Assert.Equal(3, new List<int> { 4, 1, 3, 2 }.Median());
            Assert.Equal(0, new List<int>().Median());
        }

        [Fact]
        public void IsInTheMatrixChecksEveryEdge()
        {
            var matrix = new int[2, 3];
            // For int[2,3], the first argument is checked against the second dimension (length 3)
            // and the second argument against the first (length 2). So (2, 1) fits, but (3, 1) and
            // (2, 2) do not.
            Assert.True(matrix.IsInTheMatrix(2, 1));
            Assert.False(matrix.IsInTheMatrix(3, 1));
            Assert.False(matrix.IsInTheMatrix(2, 2));
            Assert.False(matrix.IsInTheMatrix(-1, 0));

            var phases = new int[1, 2][,] { { matrix, matrix } };
            // Outer arrays follow the same order: the third argument is checked against the outer
            // length 2, and the fourth against the outer length 1.
            Assert.True(phases.IsInTheMatrix(2, 1, 1, 0));
            Assert.False(phases.IsInTheMatrix(2, 1, 2, 0));
            Assert.False(phases.IsInTheMatrix(2, 1, 1, 1));

            var slices = new[] { matrix, matrix };
            Assert.True(slices.IsInTheMatrix(2, 1, 1));
            Assert.False(slices.IsInTheMatrix(2, 1, 2));
            Assert.False(slices.IsInTheMatrix(0, -1, 0));
        }

        [Fact]
        public void MatrixMaxAndMin()
        {
            var matrix = new short[,] { { 3, -1 }, { 7, 2 } };

            Assert.Equal(7, matrix.Max());
            Assert.Equal(-1, matrix.Min());
        }

        [Fact]
        public void GetNewFilePathAddsOne()
        {
            Assert.Equal(Path.Combine("dir", "a(1).txt"), TypeExtensions.GetNewFilePath(Path.Combine("dir", "a.txt")));
        }

        [Fact]
        public void ClampAndArrayConversions()
        {
            Assert.Equal(3, 5.Clamp(0, 3));
            Assert.Equal(0, (-1).Clamp(0, 3));
            Assert.Equal(2, 2.Clamp(0, 3));

            // ToIntArrayRound rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
            Assert.Equal(new[] { 2, 4, -1 }, new[] { 2.5f, 3.5f, -1.4f }.ToIntArrayRound());
            Assert.Equal(new[] { 1f, 2f }, new[] { 1, 2 }.ToFloatArray());
            Assert.Null(((float[])null).ToIntArrayRound());
            Assert.Null(((int[])null).ToFloatArray());
        }
    }
}
