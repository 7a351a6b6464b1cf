using System.Drawing;

namespace ElleTia.Framework.GraphicExtensions
{
    /// <summary>
    /// A colour lookup table over the range Min..Max, as Graphic2D draws matrices through it.
    /// </summary>
    public interface ICLUT
    {
        float Max { get; }
        float Min { get; }

        Color GetColor(float value);
        Color GetColor(short value);
    }
}
