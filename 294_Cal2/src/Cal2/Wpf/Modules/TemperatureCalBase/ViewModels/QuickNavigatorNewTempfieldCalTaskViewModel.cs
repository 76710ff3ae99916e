/*
 * Supplies the new temperature-field calibration task screen with a preset task whose unit type is
 * the first type listed under the temperature-field test classification.
 */
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// 快捷导航专用的创建任务视图模型，这样的视图模型要特别指定视图类型
    /// </summary>
    [ExportViewModel("Cal2_QuickNavigatorNewTempfieldCalTaskViewModel")]
    public class QuickNavigatorNewTempfieldCalTaskViewModel : NewTempFieldCalTaskViewModel
    {
        /// <summary>
        /// Indexing [0] requires that classification to list at least one unit type, or
        /// construction throws; the true flag passes straight to the base constructor.
        /// </summary>
        public QuickNavigatorNewTempfieldCalTaskViewModel()
            : base(new TempFieldCalTask { UUTType = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMP_FEILD_TEST).UUTTypeList[0] },
            true)
        {
        }
    }
}
