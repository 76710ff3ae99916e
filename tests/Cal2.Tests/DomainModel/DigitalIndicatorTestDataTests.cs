using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The calibration record of a digital temperature indicator (054): its tolerance from the
    /// accuracy and span, and the reading error, hysteresis and result from the readings entered
    /// at each point.
    /// </summary>
    public class DigitalIndicatorTestDataTests
    {
        private static Pro_DigitalIndicator_TestData NewRecord()
        {
            // 0~400 ℃ at 0.5 % of span: readings may be 2 ℃ off.
            Pro_TemperatureIndicatorGaugeInfo uut = new Pro_TemperatureIndicatorGaugeInfo()
            {
                InputSignalLRV = 0,
                InputSignalURV = 400,
                FullScaleAccuracy = 0.5,
                Resolution = 0.1,
            };
            Pro_Digital_IndicatorCalibrationProfile profile = new Pro_Digital_IndicatorCalibrationProfile() { Cycles = 1 };
            profile.Points.Add(new CalibrationPointInfo(100, "℃"));
            profile.Points.Add(new CalibrationPointInfo(300, "℃"));
            return new Pro_DigitalIndicator_TestData(uut, profile, null);
        }

        private static void Read(Pro_DigitalIndicator_TestData record, int point, double up, double down)
        {
            Pro_SingleCyclePointData_Base cycle = record.SourceProcessData[point].SetPointDataList[0];
            cycle.AscUUTValue = up;
            cycle.DescUUTValue = down;
        }

        [Fact]
        public void ReadingsWithinTheSpanToleranceMakeTheRecordPass()
        {
            Pro_DigitalIndicator_TestData record = NewRecord();
            Assert.Equal(2.0, record.ToleranceOfReading, 9);
            Assert.Equal(2, record.SourceProcessData.Count);

            Read(record, 0, 100.5, 101.0);
            Read(record, 1, 298.8, 299.5);

            Assert.True(record.Calculate());
            // The largest error keeps its sign: 298.8 − 300 = −1.2.
            Assert.Equal(-1.2, record.MaxReadingError, 9);
            Assert.Equal(CalibrationRecordTestItemStatus.Pass, record.TestItemOfReadingError);
            Assert.Equal(CalibrationRecordTestItemStatus.Pass, record.IsPass());
        }

        [Fact]
        public void AReadingBeyondTheToleranceFailsTheRecord()
        {
            Pro_DigitalIndicator_TestData record = NewRecord();
            Read(record, 0, 100.5, 100.5);
            Read(record, 1, 302.5, 302.0);

            Assert.False(record.Calculate());
            Assert.Equal(2.5, record.MaxReadingError, 9);
            Assert.Equal(CalibrationRecordTestItemStatus.UnPass, record.TestItemOfReadingError);
            Assert.Equal(CalibrationRecordTestItemStatus.UnPass, record.IsPass());
        }
    }
}
