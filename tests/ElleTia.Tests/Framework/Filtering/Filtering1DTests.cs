using ElleTia.Framework.Filtering;
using Xunit;

namespace ElleTia.Tests.Framework.Filtering
{
    public class Filtering1DTests
    {
        [Fact]
        public void DelLagrangeInterpolationIsTheSlopeOfTheData()
        {
            // y = x² on the nodes 0..3: the slope at 1.5 is 3.
            float slope = Filtering1D.delLagrangeInterpolation(1.5f, 0, 1, 2, 3, 0, 1, 4, 9);

            Assert.Equal(3f, slope, 3);
        }
    }
}
