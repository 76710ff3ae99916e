using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The temperature and temperature-field profile editors (130) on a copy of the factory
    /// database, opened for a saved profile as the instrument editor opens them.
    /// </summary>
    [Collection("ModuleBase")]
    public class TemperatureProfileEditorTests
    {
        [Fact]
        public void AFieldProfileWhoseModelIsGoneIsSavedWithoutAModel()
        {
            using (new FactoryDatabaseCopy("TemperatureProfileEditorTests"))
            {
                UUT chamber = new UUT { CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.TF_ENVIRONMENTAL_TEST_EQUIPMENT) };
                TempFieldDUTCalibrationProfile saved = new TempFieldDUTCalibrationProfile { TempFieldModelID = "deleted model" };

                TempFieldCalibrationProfileViewModel editor = new TempFieldCalibrationProfileViewModel(chamber, saved, true);
                editor.OKCommand.Execute(null);
                Assert.Null(((TempFieldDUTCalibrationProfile)editor.Profile).TempFieldModelID);
            }
        }

        [Fact]
        public void ASaveStoppedByASwitchPointWithoutActionLimitsKeepsTheProfilesItems()
        {
            using (new FactoryDatabaseCopy("TemperatureProfileEditorTests"))
            {
                // A bimetal thermometer's profile with its indicator and its switch, the switch
                // point without action limits: OK stops at it and both items stay.
                UUT thermometer = new UUT { CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_BIMETAL_THERMOMETER), InputSignalLRV = 0, InputSignalURV = 100 };
                TemperatureDUTCalibrationProfile saved = new TemperatureDUTCalibrationProfile { TestItems = new List<TemperatureCalibrationItem>
                {
                    new TemperatureIndicatorCalibrationItem { IsEnable = true, Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo> { new GeneralTemperatureTaskCalPointInfo(50, "℃") } },
                    new TemperatureSwitchCalibrationItem { IsEnable = true, Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo> { new TemperatureSwitchCalPointInfo(60, "℃") } }
                } };

                TemperatureCalibrationProfileViewModel editor = new TemperatureCalibrationProfileViewModel(thermometer, saved, true);
                editor.OKCommand.Execute(null);
                Assert.Equal(2, ((TemperatureDUTCalibrationProfile)editor.Profile).TestItems.Count);
            }
        }
    }
}
