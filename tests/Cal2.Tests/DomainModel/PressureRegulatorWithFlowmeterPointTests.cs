using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.TestData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// One set point of the inner pressure gauge of a pressure regulator with flowmeter (054): a
    /// point whose cycles are not added yet.
    /// </summary>
    [Collection("ModuleBase")]
    public class PressureRegulatorWithFlowmeterPointTests
    {
        [Fact]
        public void APointWithoutCyclesIsNotCalculated()
        {
            // The record reads the regulator settings the login loads (GlobalParamDAO).
            if (GlobalParam.Instance.PressureRegulatorWithFlowmeter == null)
                GlobalParam.Instance.PressureRegulatorWithFlowmeter = new PressureRegulatorWithFlowmeterCalibrationSetting();
            // The high range of a 0~1.6 MPa regulator gauge of 1.6 % reading to 0.01.
            PressureRegulatorWithFlowmeterInfo uut = new PressureRegulatorWithFlowmeterInfo
            {
                Range = new PressureRange(0, 1.6, "MPa"),
                Accuracy = new PressureAccuracy { Type = AccuracyType.FullSpan, FSPercent = 1.6 },
                Resolution = 0.01,
            };
            InnerDevice_PressureGauge_TestData record = new InnerDevice_PressureGauge_TestData(uut, new PressureRegulatorWithFlowmeterCalibrationProfile(), null, true);
            PressureRegulatorWithFlowmeterSetPointFinalResult point = new PressureRegulatorWithFlowmeterSetPointFinalResult(record);

            Assert.False(point.Calculate());
            Assert.False(point.IsValidData);
        }
    }
}
