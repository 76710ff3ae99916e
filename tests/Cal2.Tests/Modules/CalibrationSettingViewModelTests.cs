using System;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.Settings.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The calibration settings screen (169) on a copy of the factory database. A reload ends with
    /// a message box (ACalMessageBox, a WPF window that Mono lacks), so under Mono it ends there.
    /// </summary>
    [Collection("ModuleBase")]
    public class CalibrationSettingViewModelTests
    {
        [Fact]
        public void ARefreshKeepsTheLoadedMethodsOverAnUnsavedChoice()
        {
            using (new FactoryDatabaseCopy("CalibrationSettingViewModelTests"))
            {
                var settings = new CalibrationSettingViewModel();
                CalculationMethod loaded = GlobalParam.Instance.DialPressureGauge.CalculationMethod;
                settings.CalculationMethod = loaded == CalculationMethod.WithReference ? CalculationMethod.WithoutReference : CalculationMethod.WithReference;

                Exception messageBox = Record.Exception(() => settings.RefreshCommand.Execute(null));

                Assert.Contains("Window.ShowDialog", Assert.IsType<MissingMethodException>(messageBox).Message);
                Assert.Equal(loaded, GlobalParam.Instance.DialPressureGauge.CalculationMethod);
            }
        }

        [Fact]
        public void AnAddedDensityTakesTheNextIDAndLeavesTheLastOnesAlone()
        {
            using (new FactoryDatabaseCopy("CalibrationSettingViewModelTests"))
            {
                var settings = new CalibrationSettingViewModel();
                var last = settings.MediumDensityList.Last();
                int lastID = last.ID;
                settings.FlowmeterNewDensityName = "Methane";
                settings.FlowmeterNewDensityValue = 0.717;

                settings.FlowmeterAddDensity();

                Assert.Equal(lastID, last.ID);
                Assert.Equal(lastID + 1, settings.SelectedMediumDensity.ID);
            }
        }
    }
}
