using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The digital pressure gauge's accuracy-grade dialog of the ISO 17025 data program (170's
    /// YLJSetDegradeListViewModel): OK writes the custom grades back to the calibration settings, the
    /// stored ones together with the one added in the dialog.
    /// </summary>
    [Collection("ModuleBase")]
    public class DegradeListDialogTests
    {
        [Fact]
        public void OkAfterAddingAGradeKeepsTheStoredCustomGrades()
        {
            DigitalPressureGaugeCalibrationSetting saved = GlobalParam.Instance.DigitalPressureGauge;
            try
            {
                GlobalParam.Instance.DigitalPressureGauge = new DigitalPressureGaugeCalibrationSetting()
                {
                    Accuracy = new AccuracyGradesSetting()
                    {
                        SystemAccuracyList = new ObservableCollection<double>() { 0.05, 0.1, 0.25 },
                        CustomAccuracyList = new ObservableCollection<double>() { 0.3 },
                    },
                };

                YLJSetDegradeListViewModel dialog = new YLJSetDegradeListViewModel();
                dialog.DigitalNewAccuracyValue = 0.4;
                dialog.DigitalAddAccuracyCommand.Execute(null);
                dialog.OKCommand.Execute(null);

                Assert.Equal(new[] { 0.3, 0.4 }, GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.ToArray());
            }
            finally
            {
                GlobalParam.Instance.DigitalPressureGauge = saved;
            }
        }
    }
}
