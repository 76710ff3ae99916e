using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.DataCenter.Controls;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The data center's set-point dialog (020's NewCalibrationProfileViewModel): with no UUT
    /// configuration the profile is divided symmetrically, the user can't pick another method, and
    /// a switch needs at least one set point where other instruments need two.
    /// </summary>
    public class DataCenterProfileDialogTests
    {
        [Fact]
        public void WithoutAConfigurationTheDivisionIsSymmetricAndFixed()
        {
            PressureCalibrationProfile profile = new PressureCalibrationProfile()
            {
                Range = new PressureRange(0, 10, "MPa"),
                DivisionMethod = CalibrationPointDivisionMethod.OneWay,
                SetPointNumber = 5,
            };

            NewCalibrationProfileViewModel dialog = new NewCalibrationProfileViewModel(profile, false, null);

            Assert.Equal(CalibrationPointDivisionMethod.Symmetric, profile.DivisionMethod);
            Assert.False(dialog.IsShowDivisionMethodList);
            Assert.Equal(2, dialog.Minimum);
            Assert.Equal(new[] { 0, 2.5, 5, 7.5, 10 }, profile.Points.Select(p => p.SetPoint).ToArray());

            NewCalibrationProfileViewModel switchDialog = new NewCalibrationProfileViewModel(profile, false, true, null);
            Assert.Equal(1, switchDialog.Minimum);
        }
    }
}
