using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.SphygmomanometerTestProgram.ViewModels
{
    /// <summary>
    /// The test panel of one sphygmomanometer: its JJG270-2008 test data, with the calibration
    /// items of the configuration that apply to the gauge's service condition.
    /// </summary>
    public class SphygmomanometerTestPanelViewModel : UUTTestPanelViewModelBase
    {
        public SphygmomanometerTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
        }

        /// <summary>
        /// Starts the test data from the program's calibration profile; without a profile the
        /// panel keeps no test data.
        /// </summary>
        public override void InitializeTestData()
        {
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                SphygmomanometerInfo gaugeInfo = UUTInfo as SphygmomanometerInfo;
                UUTTestData = new JJG270_2008_TestData(gaugeInfo, TestProgramViewModel.CalibrationProfile as SphygmomanometerCalibrationProfile, GlobalParam.Instance.Sphygmomanometer.Accuracy);
                UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(
                    TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == gaugeInfo.ServiceCondition)));
            }
        }
    }
}
