using System;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.Modules.UUTProfiles.ViewModels;
using ACalAPIService;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// A dial gauge's calibration profile on a copy of the factory database: the gauge's profile
    /// editor (130, created as the instrument editor's UUTCalProfileHelper creates it) divides the
    /// points by the accuracy class, takes the type's test and data program from the profile 183's
    /// editor stored, and its OK stores the edited points; the helper, without its window, reads them
    /// back for the same gauge.
    /// </summary>
    [Collection("ModuleBase")]
    public class DialGaugeCalibrationProfileTests
    {
        [Fact]
        public void ADialGaugeProfileIsStoredWithItsEditedPointsAndReadBackForTheSameGauge()
        {
            using (new FactoryDatabaseCopy("DialGaugeCalibrationProfileTests"))
            {

                // The dial gauge's profile: refused without a name, stored with one, with the
                // factory database's first test and data program.
                UUTConfiguration configuration = new UUTConfiguration();
                NewUUTProfileViewModel configurationEditor = new NewUUTProfileViewModel(configuration);
                Assert.False(configurationEditor.OKCommand.CanExecute(null));
                configurationEditor.ProfileName = "Dial gauges";
                configurationEditor.OKCommand.Execute(null);
                Assert.False(string.IsNullOrEmpty(configuration.ID));

                // A 0-1.6 MPa gauge of class 1.6: the editor divides its points by the class and
                // takes the stored profile; the user types 0.5 MPa over the second point.
                UUT gauge = new UUT { UUTClassID = 100, UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE, InputSignalLRV = 0, InputSignalURV = 1.6 };
                gauge.InputSignalUnitObject = Unit.GetUnit("MPa");
                gauge.SelectedToleranceType = AccuracyType.VerificationLevel;
                gauge.ToleranceLevelSelectedItem = 1.6;
                DialPressureGaugeCalibrationProfileViewModel editor = new DialPressureGaugeCalibrationProfileViewModel(gauge, null, true);
                editor.InitPointProfile();
                Assert.Equal(configuration.ID, editor.Profile.UUTConfiguration.ID);
                Assert.Equal("Cal2DialPressureTestProgramVM", editor.Profile.UUTConfiguration.TestProgramDefinition.TestProgram);
                Assert.Equal(new[] { 0, 0.4, 0.8, 1.2, 1.6 }, editor.PointProfileVM.PointProfile.Points.Select(t => t.SetPoint));
                editor.PointProfileVM.PointProfile.Points[1].BindingSetPoint = "0.5";
                editor.OKCommand.Execute(null);

                // The helper without its window (isShowProfileWindow false), as for a new instrument;
                // created through reflection, as its constructors name WPF's Window.
                UUTCalProfileHelper helper = (UUTCalProfileHelper)Activator.CreateInstance(typeof(UUTCalProfileHelper),
                    gauge, null, false, true, null, "");
                PressureCalibrationProfile stored = Assert.IsAssignableFrom<PressureCalibrationProfile>(helper.Profile);
                Assert.Equal(new[] { 0, 0.5, 0.8, 1.2, 1.6 }, stored.Points.Select(t => t.SetPoint));
                Assert.Equal(configuration.ID, stored.UUTConfiguration.ID);
            }
        }
    }
}
