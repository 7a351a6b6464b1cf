/*
 * Holds one chart series: X and Y values, titles, colour, visibility, axis label formats, and an
 * optional function that turns the two arrays into a text label.
 */
using System;

namespace ElleTia.Framework.GraphicExtensions
{
    public class ChartData
    {
        public object Color { get; set; }
        /// <summary>
        /// Calls Color.ToString() directly, so reading it while Color is null throws
        /// NullReferenceException.
        /// </summary>
        public string ColorAsString => Color.ToString();
        public float[] X { get; set; }
        public float[] Y { get; set; }


        public string Title { get; set; }
        public string XTitle { get; set; }
        public string YTitle { get; set; }

        public Func<float[], float[], string> Func { get; set; }

      

        public string GetString()
        {

            // X and Y are passed as they stand, so Func also sees them when they are null; without
            // a Func the result is an empty string.
            if (Func != null)
            {
                return Func(X, Y);
            }

            return "";


        }
        /// <summary>
        /// Default is true.
        /// </summary>
        public bool IsVisible { get; set; } = true;




        public string XLabelFormat = "0";
        public string YLabelFormat = "0.00";



    }
}
