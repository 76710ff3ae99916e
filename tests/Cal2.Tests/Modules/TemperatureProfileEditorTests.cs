using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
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

    }
}
