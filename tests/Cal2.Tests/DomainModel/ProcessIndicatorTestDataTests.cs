/*
 * Tests that process-loop calibration records grade a unit under test from the readings entered at
 * each set point. The RTD indicator record first passes with in-tolerance readings, then fails
 * once one reading is cleared to NaN. The signal isolator record has its hysteresis item off from
 * construction, so a 0.10 mA gap between up and down readings cannot fail it. Each test builds the
 * UUT info and a one-cycle profile with two points, then constructs the record. It fills the one
 * cycle of every entry in SourceProcessData and calls Calculate.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The calibration records of process loop instruments (054): an RTD indicator and a signal
    /// isolator, graded from the readings entered at each point.
    /// </summary>
    [Collection("ModuleBase")]
    public class ProcessIndicatorTestDataTests
    {
        [Fact]
        public void AnRtdIndicatorWithAReadingClearedAfterAPassNoLongerPasses()
        {
            // 0~100 ℃ at 0.5 % of span: readings may be 0.5 ℃ off.
            RTDIndicatorGaugeInfo uut = new RTDIndicatorGaugeInfo() { UpValue = 100, DownValue = 0, FullScaleAccuracy = 0.5, Resolution = 0.1 };
            // Cycles = 1 gives each point a single cycle, which is why only SetPointDataList[0] is
            // filled below.
            ProcessCalibrationProfile profile = new ProcessCalibrationProfile() { Cycles = 1 };
            profile.Points.Add(new CalibrationPointInfo(0, "℃"));
            profile.Points.Add(new CalibrationPointInfo(100, "℃"));
            Process_RTD_Indicator_TestData record = new Process_RTD_Indicator_TestData(uut, profile, null);
            foreach (var point in record.SourceProcessData)
            {
                var cycle = point.SetPointDataList[0];
                // With the reference equal to the set point, the errors are just the offsets: +0.2
                // up and −0.1 down, both inside 0.5 ℃.
                cycle.AscRefValue = cycle.DescRefValue = point.SetPoint;
                cycle.AscUUTValue = point.SetPoint + 0.2;
                cycle.DescUUTValue = point.SetPoint - 0.1;
            }
            Assert.True(record.Calculate());

            // The record passed above, so Calculate must regrade from the current readings rather
            // than keep the earlier verdict.
            record.SourceProcessData[1].SetPointDataList[0].DescUUTValue = double.NaN;
            Assert.False(record.Calculate());
            // Besides Calculate returning false, the record-level result also turns UnPass.
            Assert.Equal(CalibrationRecordTestItemStatus.UnPass, record.TestResult);
        }

        [Fact]
        public void ASignalIsolatorWithHysteresisSwitchedOffIsNotFailedByIt()
        {
            // 4~20 mA out at 0.5 % of span: 0.08 mA allowed; the hysteresis check is off.
            LOOPSignalIsolatorConvertersGaugeInfo uut = new LOOPSignalIsolatorConvertersGaugeInfo() { OutputDownValue = 4, OutputUpValue = 20, FullScaleAccuracy = 0.5, Resolution = 0.01 };
            LOOPSignalIsolatorConvertersCalibrationProfile profile = new LOOPSignalIsolatorConvertersCalibrationProfile() { Cycles = 1 };
            profile.Points.Add(new CalibrationPointInfo(4, "mA"));
            profile.Points.Add(new CalibrationPointInfo(20, "mA"));
            Process_LOOP_SignalIsolatorConverters_TestData record = new Process_LOOP_SignalIsolatorConverters_TestData(uut, profile, null);
            // The hysteresis item is NotCalibration straight after construction, before any
            // reading is entered.
            Assert.Equal(CalibrationRecordTestItemStatus.NotCalibration, record.TestItemOfHysteresisError);
            foreach (var point in record.SourceProcessData)
            {
                // +0.05 up and −0.05 down: both within 0.08, but 0.10 apart.
                point.SetPointDataList[0].AscUUTValue = point.SetPoint + 0.05;
                point.SetPointDataList[0].DescUUTValue = point.SetPoint - 0.05;
            }

            Assert.True(record.Calculate());
            // Calculate leaves the switched-off item as it was instead of grading the 0.10 mA gap.
            Assert.Equal(CalibrationRecordTestItemStatus.NotCalibration, record.TestItemOfHysteresisError);
            // 0.5 % of the 16 mA span is 0.08 mA, and ±0.05 lies inside it, so the base error
            // passes.
            Assert.Equal(CalibrationRecordTestItemStatus.Pass, record.TestItemOfBaseError);
        }
    }
}
