/*
 * Converts a one-segment full span and reading accuracy DTO into the pressure accuracy model. It
 * checks that each term lands in its own field: FullSpan in PercentRange, Reading in
 * PercentReading, Constant in FixedValue.
 */
using System.Collections.Generic;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.MetrologyBase;
using Selbera.ACal.Dto.Data;
using Xunit;
using PhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;
using Unit = Selbera.ACal.Dto.Unit;

namespace Cal2.Tests.ACalAPIService
{
    /// <summary>
    /// The instrument converter of the API service (165): a custom segment accuracy read from the
    /// service keeps every term of each segment.
    /// </summary>
    public class UUTDtoConverterTests
    {
        [Fact]
        public void SegmentAccuracyKeepsItsConstantTerm()
        {
            var dto = new SegmentFullSpanAndReadingAccuracy(new List<FullSpanAndReadingTolerance>
            {
                new FullSpanAndReadingTolerance
                {
                    // The three terms use distinct values, 0.1, 0.05 and 0.002, so a swapped or
                    // dropped term fails one of the asserts.
                    Range = new PhysicalQuantityRange(0, 10, Unit.Parse("MPa")),
                    FullSpan = 0.1,
                    Reading = 0.05,
                    Constant = 0.002,
                },
            });

            PressureAccuracy accuracy = new UUTDtoConverter().PressureAccuracyConverter(dto);

            // Assert.Single also confirms that the conversion neither adds nor drops a segment.
            SegmentAccuracyItem item = Assert.Single(accuracy.SegmentAccuracy.AccuracyItems);
            Assert.Equal(0.1, item.PercentRange);
            Assert.Equal(0.05, item.PercentReading);
            Assert.Equal(0.002, item.FixedValue);
        }
    }
}
