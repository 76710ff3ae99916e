using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The stability item of a standard platinum resistance thermometer (054's JJG 160-2007
    /// stability item): drift at the triple point of water between the 4 h and 100 h readings.
    /// </summary>
    public class SprtStabilityTests
    {
        [Fact]
        public void TheTriplePointDriftIsAboutOneMillikelvinForATenthOfAMilliohm()
        {
            // A 25.5 ohm SPRT changes about 0.1 mohm per mK near 0.01 C.
            SPRTInfo uut = new SPRTInfo
            {
                Accuracy = new TemperatureAccuracy { Level = TemperatureUUTCalibrationLevel.WorkingStandard },
                MeasureRange = new TemperatureRange(0, 420, TemperatureUnit.C),
            };
            JJG160_2007_StabilityTestDataItem item = new JJG160_2007_StabilityTestDataItem("Stability", uut, 3)
            {
                RtpAfter4h = 25.5,
                RtpAfter100h = 25.5001,
                RAfter4h = 28.5099,
                RAfter100h = 28.5100,
            };

            item.Calculate();

            Assert.InRange(item.RtpError.Value, 0.9, 1.1);
        }
    }
}
