using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The pressure profile editors (130) on a copy of the factory database, as the instrument editor
    /// opens them for a saved profile.
    /// </summary>
    [Collection("ModuleBase")]
    public class PressureCalibrationProfileTests
    {
        [Fact]
        public void ReopeningABipolarProfileKeepsItsSetPointCount()
        {
            using (new FactoryDatabaseCopy("PressureCalibrationProfileTests"))
            {
                // A -100 to 100 kPa calibrator with a custom tolerance: no branch sets its count,
                // so the editor keeps the 6 positive-side points the saved profile holds.
                UUT calibrator = new UUT { UUTClassID = 100, UUTTypeID = 100200, InputSignalLRV = -100, InputSignalURV = 100 };
                calibrator.InputSignalUnitObject = Unit.GetUnit("kPa");
                calibrator.SelectedToleranceType = AccuracyType.Custom;
                PressureCalibrationProfile saved = new PressureCalibrationProfile { SetPointNumber = 6 };

                PressureCalibrationProfileViewModel editor = new PressureCalibrationProfileViewModel(calibrator, saved, true);
                Assert.Equal(6, editor.Profile.SetPointNumber);
            }
        }

        [Fact]
        public void AnElectricContactProfileOfAnotherAdjustTypeIsDividedForTheGauge()
        {
            using (new FactoryDatabaseCopy("PressureCalibrationProfileTests"))
            {
                // A 0-1.6 MPa gauge of three adjustment, with a profile saved for two adjustment:
                // its two contacts are divided again, each with its upper limit.
                UUT gauge = new UUT { UUTClassID = 100, UUTTypeID = 100105, InputSignalLRV = 0, InputSignalURV = 1.6 };
                gauge.InputSignalUnitObject = Unit.GetUnit("MPa");
                gauge.SelectedToleranceType = AccuracyType.VerificationLevel;
                gauge.ToleranceLevelSelectedItem = 1.6;
                gauge.ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.ThreeAdjustment;
                ElectricContactPressureGaugeCalibrationProfile saved = new ElectricContactPressureGaugeCalibrationProfile
                {
                    ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.TwoAdjustment,
                    ElectricContactSetPointNumber = 2,
                    ElectricContactSetPoints = new ObservableCollection<CalibrationPointInfo> { new CalibrationPointInfo(0.4, "MPa"), new CalibrationPointInfo(1.2, "MPa") }
                };

                ElectricContactPressureGaugeCalibrationProfileViewModel editor = new ElectricContactPressureGaugeCalibrationProfileViewModel(gauge, saved, true);
                ElectricContactPressureGaugeCalibrationProfile profile = (ElectricContactPressureGaugeCalibrationProfile)editor.Profile;
                Assert.Equal(new[] { 0.4, 0.8 }, profile.ElectricContactSetPoints.Select(t => t.SetPoint));
                Assert.Equal(new[] { 0.8, 1.2 }, profile.ElectricContactUpperLimitSetPoints.Select(t => t.SetPoint));
            }
        }
    }
}
