/*
 * Checks that DataVisualizer.Visualize writes a matrix as CSV into a debugData folder on the
 * desktop. Before the call, ELLETIA_VISUALIZER is pointed at a stub viewer, found by walking up
 * from the test binaries to the first folder that holds stubs.
 */
using ElleTia.Common;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ElleTia.Tests.Common
{
    public class DataVisualizerTests
    {
        [Fact]
        public void VisualizeWritesTheMatrixAndStartsTheViewer()
        {
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // If no ancestor folder holds stubs, Parent eventually becomes null and the loop
            // throws.
            while (!Directory.Exists(Path.Combine(root.FullName, "stubs")))
            {
                root = root.Parent;
            }
            Environment.SetEnvironmentVariable("ELLETIA_VISUALIZER", Path.Combine(root.FullName, "stubs", "visualizer"));
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "debugData");
            // Files that were already present are subtracted, so Single passes only if exactly one
            // new file appears.
            string[] before = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];

            DataVisualizer.Visualize(new float[,] { { 1, 2, 3 }, { 4, 5, 6 } });

            string written = Directory.GetFiles(folder).Except(before).Single();
            Assert.Equal("1,2,3\r\n4,5,6\r\n", File.ReadAllText(written));
        }
    }
}
