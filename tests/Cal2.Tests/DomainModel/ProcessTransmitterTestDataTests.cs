using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The records of thermocouple and RTD temperature transmitters (054), graded from the readings
    /// entered at each point.
    /// </summary>
    [Collection("ModuleBase")]
    public class ProcessTransmitterTestDataTests
    {
        private static ProcessCalibrationProfile Profile()
        {
            ProcessCalibrationProfile profile = new ProcessCalibrationProfile() { Cycles = 1 };
            profile.Points.Add(new CalibrationPointInfo(0, "℃"));
            profile.Points.Add(new CalibrationPointInfo(100, "℃"));
            return profile;
        }

        [Fact]
        public void GoodReadingsPassWhenTheHysteresisCheckIsOn()
        {
            // 0~100 ℃ to 4~20 mA at 0.5 % of span: 0.08 mA allowed. Up +0.02 mA, down +0.03 mA.
            var tc = new Process_TC_Transmitters_TestData(new TCTransmittersGaugeInfo { DownValue = 0, UpValue = 100, TransMitterDownValue = 4, TransMitterUpValue = 20, FullScaleAccuracy = 0.5, Resolution = 0.01 }, Profile(), null);
            foreach (var point in tc.SourceProcessData)
            {
                var cycle = point.SetPointDataList[0];
                cycle.AscRefValue = cycle.DescRefValue = point.SetPoint;
                cycle.AscUUTValue = 4 + point.SetPoint * 0.16 + 0.02;
                cycle.DescUUTValue = 4 + point.SetPoint * 0.16 + 0.03;
            }
            // As the settings leave it when they enable the hysteresis test.
            tc.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
            Assert.True(tc.Calculate());
            Assert.Equal(CalibrationRecordTestItemStatus.Pass, tc.TestItemOfHysteresisError);

            var rtd = new Process_RTD_Transmitters_TestData(new RTDTransmittersGaugeInfo { DownValue = 0, UpValue = 100, TransMitterDownValue = 4, TransMitterUpValue = 20, FullScaleAccuracy = 0.5, Resolution = 0.01 }, Profile(), null);
            foreach (var point in rtd.SourceProcessData)
            {
                var cycle = point.SetPointDataList[0];
                cycle.AscRefValue = cycle.DescRefValue = point.SetPoint;
                cycle.AscUUTValue = 4 + point.SetPoint * 0.16 + 0.02;
                cycle.DescUUTValue = 4 + point.SetPoint * 0.16 + 0.03;
            }
            rtd.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
            Assert.True(rtd.Calculate());
            Assert.Equal(CalibrationRecordTestItemStatus.Pass, rtd.TestItemOfHysteresisError);
        }
    }
}
