/*
 * Named palettes in stop order for CLUTAdapter, which spaces them evenly from Min (first entry) to
 * Max (last). Each property returns the same array instance every time, so changing an element
 * changes that preset for every later caller.
 */
using System.Drawing;

namespace ElleTia.Framework.GraphicExtensions
{
    public static class ColorPreset
    {
        /// <summary>
        /// Seventeen entries, starting with fully transparent black, so consecutive stops are 1/16
        /// of the range apart.
        /// </summary>
        public static Color[] IrowakeColor
        {
            get;
        } =
        {
            Color.FromArgb(0x00,0x00,0,0),
            Color.Green,
            Color.Red,
            Color.Purple,
            Color.Orange,
            Color.Magenta,
            Color.Brown,
            Color.Violet,
            Color.GreenYellow,
            Color.HotPink,
            Color.IndianRed,
            Color.Indigo,
            Color.Ivory,
            Color.LightCoral,
            Color.Maroon,
            Color.SkyBlue,
            Color.DeepPink,
        };

        public static Color[] Rainbow
        {
            get;
        } =
        {
            Color.Blue,
            Color.Aqua,
            Color.FromArgb(0xFF,0x00,255,0x00),
            Color.Yellow,
            Color.Red,
        };

        /// <summary>
        /// Alpha rises with each stop, and CalculateColor interpolates alpha too, so low values
        /// fade out.
        /// </summary>
        public static Color[] Frame
        {
            get;
        } =
        {
            Color.FromArgb(00,0,0,0),
            Color.FromArgb(85,255,0,0),
            Color.FromArgb(170,255,255,0),
            Color.FromArgb(255,255,255,255)
        };

        /// <summary>
        /// The transparent middle entry makes values at the centre of the range vanish, with
        /// cyan-blue on one side and red-yellow on the other.
        /// </summary>
        public static Color[] Vorticity
        {
            get;
        } =
        {
            Color.Aqua,
            Color.Blue,
            Color.FromArgb(0,0,0,0),
            Color.Red,
            Color.Yellow,
        };
        public static Color[] BlackWhite
        {
            get;
        } =
        {
            Color.Black,
            Color.White,
        };
        /// <summary>
        /// Alpha ramps from 0 to 255 along with the colour.
        /// </summary>
        public static Color[] BlackWhiteTransparent
        {
            get;
        } =
        {
            Color.FromArgb(00,0,0,0),
            Color.White,
        };
    }
}
