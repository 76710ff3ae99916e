using Cal2.UserPlugs.UserPlugsBase;
using Xunit;

namespace Cal2.Tests.UserPlugs
{
    public class MD5HelperTests
    {
        [Fact]
        public void DistinctNonAsciiTextsHashApartAndAsciiKeepsItsHash()
        {
            // Two different two-character names must not share a hash.
            Assert.NotEqual(MD5Helper.StringToMD5Hash("压力"), MD5Helper.StringToMD5Hash("温度"));
            // The MD5 of "abc" is unchanged for ASCII text.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Helper.StringToMD5Hash("abc"));
        }
    }
}
