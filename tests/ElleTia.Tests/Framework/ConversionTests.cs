/*
 * Checks Conversion's work-hour string conversions both ways and its float-to-int conversion.
 */
using ElleTia.Framework;
using Xunit;

namespace ElleTia.Tests.Framework
{
    public class ConversionTests
    {
        [Fact]
        public void WorkHourStringsRoundTrip()
        {
            // 1h2m5s is 3600 + 120 + 5 = 3725 seconds. A bare 5 with no unit letter gives 0. The
            // last assertion expects 1.0f to give 1065353216, which is 0x3F800000, the IEEE 754
            // single-precision bits of 1.0.
            Assert.Equal(3725, Conversion.WorkHourString2int("1h2m5s"));
            Assert.Equal("1h2m5s", Conversion.Int2WorkHourString(3725));
            Assert.Equal(0, Conversion.WorkHourString2int("5"));
            Assert.Equal(1065353216, Conversion.FloatToByteToInt(1.0f));
        }
    }
}
