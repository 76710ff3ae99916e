using Selbera.ACal.Dto.Base.Rounds;
using Xunit;

namespace Cal2.Tests.Metrology
{
    /// <summary>
    /// The rounding helpers the Selbera.ACal.Dto test data round readings and errors with.
    /// </summary>
    public class DecimalDigitsRoundTests
    {
        [Fact]
        public void NegativeDigitCountsRoundToTheLeftOfThePoint()
        {
            // -2 rounds to hundreds and -3 to thousands.
            Assert.Equal(1200d, DecimalDigitsRound.RoundDouble45(1234d, -2));
            Assert.Equal(20157000m, DecimalDigitsRound.RoundDecimal(20157138m, -3));
            Assert.Equal("1200", DecimalDigitsRound.Round45(1234d, -2));
        }
    }
}
