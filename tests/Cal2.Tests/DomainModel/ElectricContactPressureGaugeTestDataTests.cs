using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The switch points of an electric contact pressure gauge record (054's
    /// ElectricContactPressureGauge_TestData), judged as each point is calculated.
    /// </summary>
    [Collection("ModuleBase")]
    public class ElectricContactPressureGaugeTestDataTests
    {
        [Fact]
        public void AMagneticAssistedSwitchPointBeyondTheBandFails()
        {
            // 0~1.6 MPa with magnetic-assisted contacts: each switch point must lie 0.5 % to 4 % of
            // the span (0.008 to 0.064 MPa) from its set point. The gauge's digits come from the
            // dial gauge settings the login loads (GlobalParamDAO), here its default.
            if (GlobalParam.Instance.DialPressureGauge == null)
                GlobalParam.Instance.DialPressureGauge = new DialPressureGaugeCalibrationSetting { DefaultEstimatedAccuracy = 0.2 };
            var uut = new ElectricContactPressureGaugeInfo { Range = new PressureRange(0, 1.6, "MPa"), Resolution = 0.01, InstrumentType = ElectricContactPressureGaugeType.OptimizedMagnetism };
            var record = new ElectricContactPressureGauge_TestData(uut, new ElectricContactPressureGaugeCalibrationProfile(), null);
            var point = new ElectricContactPressureGaugeSetPointData(record, new CalibrationPointInfo(1.0, "MPa"));

            // Rising it switches 0.02 off (inside), falling 0.08 off (beyond 0.064).
            point.AscSwitchingValue = 1.02;
            point.DescSwitchingValue = 1.08;
            Assert.False(record.CalculateSingleSetPoint(point));
            Assert.Equal(0.08, point.SetPointDeviation, 9);
        }
    }
}
