using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    [ExportViewModel("Cal2_QuickNavigatorNewTemperatureCalTaskViewModel")]
    public class QuickNavigatorNewTemperatureCalTaskViewModel : NewTemperatureCalTaskViewModel
    {
        /// <summary>
        /// Starts the screen with a new task whose unit type is the first entry of classification
        /// 200; true is passed through to the base constructor.
        /// </summary>
        public QuickNavigatorNewTemperatureCalTaskViewModel()
            :
            base(new TemperatureCalTask { UUTType = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS).UUTTypeList[0] }, true)
        {

        }
    }
}
