using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The tolerance a pressure gauge (054's PressureGaugeInfo) allows at a point, as the pressure
    /// records grade their readings against it.
    /// </summary>
    public class PressureGaugeToleranceTests
    {
        [Fact]
        public void ACustomSegmentAddsItsFixedValueInsideTheSegment()
        {
            // 0~100 kPa, one segment 0~100: 0.1 % of reading + 0.05 % of span + 0.02 kPa.
            PressureGaugeInfo uut = new PressureGaugeInfo { Range = new PressureRange(0, 100, "kPa") };
            uut.Accuracy = new PressureAccuracy { Type = AccuracyType.Custom, SegmentAccuracy = new SegmentAccuracy() };
            uut.Accuracy.SegmentAccuracy.AccuracyItems.Add(new SegmentAccuracyItem(0, 100, 0.1, 0.05, 0.02));

            // At 50 kPa: 0.05 + 0.05 + 0.02.
            Assert.Equal(0.12, uut.GetTolerance(50, 50), 9);
        }
    }
}
