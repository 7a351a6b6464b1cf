/*
 * Checks that AvoidAbort.ContainsNull returns true for an argument list with a null and false for
 * one without.
 */
using ElleTia.Framework;
using Xunit;

namespace ElleTia.Tests.Framework
{
    public class AvoidAbortTests
    {
        [Fact]
        public void ContainsNullFindsANull()
        {
            Assert.False(AvoidAbort.ContainsNull(1, "a"));
            Assert.True(AvoidAbort.ContainsNull(1, null));
        }
    }
}
