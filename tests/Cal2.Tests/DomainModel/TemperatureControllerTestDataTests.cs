/*
 * Checks that a temperature controller record takes its reading tolerance from the accuracy and
 * input span. Calculate must then grade the largest signed reading error against that tolerance.
 * NewRecord builds the record and Read writes one point's up and down readings. The same record is
 * recalculated after the second point's readings change, so Calculate must work from the current
 * readings each time.
 */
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
    /// The calibration record of a temperature controller (054): its tolerance from the accuracy
    /// and span, and the reading error and result from the readings entered at each point.
    /// </summary>
    [Collection("ModuleBase")]
    public class TemperatureControllerTestDataTests
    {
        /// <summary>
        /// Two points at 100 and 300 ℃ with one cycle each, so SourceProcessData holds two entries,
        /// each with one cycle.
        /// </summary>
        private static Pro_TemperatureController_TestData NewRecord()
        {
            // 0~400 ℃ at 0.5 % of span: readings may be 2 ℃ off.
            Pro_TemperatureControllerInfo uut = new Pro_TemperatureControllerInfo()
            {
                InputSignalLRV = 0,
                InputSignalURV = 400,
                FullScaleAccuracy = 0.5,
                Resolution = 0.1,
            };
            Pro_TemperatureControllerCalibrationProfile profile = new Pro_TemperatureControllerCalibrationProfile() { Cycles = 1 };
            profile.Points.Add(new CalibrationPointInfo(100, "℃"));
            profile.Points.Add(new CalibrationPointInfo(300, "℃"));
            return new Pro_TemperatureController_TestData(uut, profile, null);
        }

        /// <summary>
        /// Only the UUT readings of the point's single cycle are written, and the reference values
        /// are left as constructed. As the −1.2 below shows, errors then come out against the set
        /// point.
        /// </summary>
        private static void Read(Pro_TemperatureController_TestData record, int point, double up, double down)
        {
            Pro_SingleCyclePointData_Base cycle = record.SourceProcessData[point].SetPointDataList[0];
            cycle.AscUUTValue = up;
            cycle.DescUUTValue = down;
        }

        [Fact]
        public void ReadingErrorsAreCheckedAgainstTheSpanTolerance()
        {
            Pro_TemperatureController_TestData record = NewRecord();
            // 0.5 % of the 400 ℃ span is 2.0 ℃.
            Assert.Equal(2.0, record.ToleranceOfReading, 9);
            Assert.Equal(2, record.SourceProcessData.Count);

            // Errors are +0.5 and +1.0 at 100 ℃, and −1.2 and −0.5 at 300 ℃. The largest in
            // magnitude is −1.2, inside ±2.
            Read(record, 0, 100.5, 101.0);
            Read(record, 1, 298.8, 299.5);
            Assert.True(record.Calculate());
            // The largest error keeps its sign: 298.8 − 300 = −1.2.
            Assert.Equal(-1.2, record.MaxReadingError, 9);
            Assert.Equal(CalibrationRecordTestItemStatus.Pass, record.IsPass());

            // At 300 ℃ the errors become +2.5 and +2.0. Since 2.5 exceeds 2.0, the reading item,
            // the overall IsPass and Calculate's return value all fail.
            Read(record, 1, 302.5, 302.0);
            Assert.False(record.Calculate());
            Assert.Equal(2.5, record.MaxReadingError, 9);
            Assert.Equal(CalibrationRecordTestItemStatus.UnPass, record.TestItemOfReadingError);
            Assert.Equal(CalibrationRecordTestItemStatus.UnPass, record.IsPass());
        }
    }
}
