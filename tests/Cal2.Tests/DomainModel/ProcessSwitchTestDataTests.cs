using System.Collections.ObjectModel;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The record of an RTD temperature switch (054): its set-point error against the span
    /// tolerance and its dead band against the limits of the switch point.
    /// </summary>
    public class ProcessSwitchTestDataTests
    {
        [Fact]
        public void BaseErrorPassesOnlyWhenEveryPointPasses()
        {
            // 50~150 at 0.5 % of span: the switch may act 0.5 off; dead band between 1 and 2.
            RTDSwitchesGaugeInfo uut = new RTDSwitchesGaugeInfo { DownValue = 50, UpValue = 150, FullScaleAccuracy = 0.5, Resolution = 0.1 };
            CalibrationProfileBase profile = new CalibrationProfileBase { Cycles = 1 };
            profile.Points = new ObservableCollection<CalibrationPointInfo> { new Pro_SwitchCalibrationPointInfo(100, 1, 2, PressureSwitchSetPointControlType.High) };
            Process_RTD_Switches_TestData record = new Process_RTD_Switches_TestData(uut, profile, null);
            var cycle = record.SourceProcessData[0].SetPointDataList[0];

            cycle.SetValue = 100.3;
            cycle.ResetValue = 98.8;
            Assert.True(record.Calculate());
            Assert.Equal(CalibrationRecordTestItemStatus.Pass, record.TestItemOfBaseError);

            // The set point is still within 0.5, but the dead band of 2.5 is too wide.
            cycle.ResetValue = 97.8;
            Assert.False(record.Calculate());
            Assert.Equal(CalibrationRecordTestItemStatus.UnPass, record.TestItemOfBaseError);
        }
    }
}
