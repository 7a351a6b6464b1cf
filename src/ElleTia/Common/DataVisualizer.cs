/*
 * Each Visualize overload asks CSV for a new time-stamped path, writes the data there, and starts
 * a viewer process on that file. Two-dimensional data goes to the program at VisualizerPath and
 * one-dimensional data to the program at GraphVisualizePath. Process.Start returns once the
 * process is launched, without waiting for it. The writers swallow their own errors, so the viewer
 * is started even when nothing was written.
 */
using System.Diagnostics;


namespace ElleTia.Common
{
    /// <summary>
    /// Writes a matrix to a new CSV file in the desktop debugData folder, then starts an external
    /// viewer with that file path, quoted, as its only argument.
    /// </summary>
    public class DataVisualizer
    {
        // DIR
        private static string VisualizerPath = System.Environment.GetEnvironmentVariable("ELLETIA_VISUALIZER") ?? @"F:\Repository\UTLILITY\dataVisualizer\DataVisualizer.exe";
        /// <summary>
        /// Both viewer paths are read from environment variables once, when the type is first used,
        /// and fall back to the fixed paths when a variable is unset.
        /// </summary>
        private static string GraphVisualizePath= System.Environment.GetEnvironmentVariable("ELLETIA_GRAPHVISUALIZER") ?? @"C:\Users\melvelio\source\repos\DataVisualizer\GraphVisualizer\bin\Release\GraphVisualizer.exe";

        private static string Channel = "DebugChannel";

        public static void Visualize(float[,] matrix)
        {
            var path = CSV.GetDebugOutputFilePath();
            CSV.Write(path, matrix);
            // The path is wrapped in quotes so that a desktop path containing spaces reaches the
            // viewer as one argument.
            System.Diagnostics.Process.Start(VisualizerPath, "\"" + path + "\"");
        }

        public static void Visualize(byte[,] matrix)
        {
            var path = CSV.GetDebugOutputFilePath();
            // No byte-specific writer exists, so this binds to CSV.Write<byte>, and every field,
            // the last one included, gets a trailing comma.
            CSV.Write(path, matrix);
            System.Diagnostics.Process.Start(VisualizerPath, "\"" + path + "\"");
        }

        public static void Visualize<T>(T[,] matrix)
        {
            var path = CSV.GetDebugOutputFilePath();
            // Inside this generic method the call binds to CSV.Write<T>, so even float data is
            // written with a comma after every field.
            CSV.Write(path, matrix);

            System.Diagnostics.Process.Start(VisualizerPath, "\"" + path + "\"");
        }
        public static void Visualize<T>(T[] matrix)
        {
            var path = CSV.GetDebugOutputFilePath();
            CSV.Write(path, matrix);

            System.Diagnostics.Process.Start(GraphVisualizePath, "\"" + path + "\"");
        }





        
    }




}
