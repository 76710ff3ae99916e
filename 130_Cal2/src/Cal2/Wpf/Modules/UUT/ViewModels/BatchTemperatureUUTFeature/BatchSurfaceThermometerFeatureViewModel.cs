/*
 * Configures batch entry for surface thermometers, which offer only custom accuracy. CreatNewUUT
 * sets Custom on an entry that is new and not latest, or whose type is unknown. A new, non-latest
 * entry also gets a 0 to 100 range, a zero full-span tolerance with a 0.025 reading tolerance, and
 * a resolution.
 */
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain.Thermology;


namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;

    internal class BatchSurfaceThermometerFeatureViewModel : BatchTemperatureFeatureViewModel
    {
        /// <summary>
        /// 表面式温度计构造函数。
        /// </summary>
        public BatchSurfaceThermometerFeatureViewModel(UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            #region 准确度定义方式
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);
            #endregion

            this.Add();
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        /// <returns></returns>
        public override UUT CreatNewUUT()
        {
            UUT result = base.CreatNewUUT();

            // Custom is forced on a new, non-latest entry; any other entry gets it only when its
            // type is unknown.
            if ((result.IsNew && result.IsLatestUUT == false) || result.SelectedTemperatureAccuracyType.IsUnknown())
            {
                result.SelectedTemperatureAccuracyType = TemperatureAccuracyType.Custom;
            }

            if (result.IsNew && result.IsLatestUUT == false)
            {
                #region 表面式温度计的默认参数
                result.InputSignalLRV = 0;
                result.InputSignalURV = 100;
                result.ToleranceFullSpan = 0;
                result.ToleranceReading = 0.025;
                // Keeps an existing resolution; otherwise takes the first in ResolutionList, or
                // null if the list is empty.
                result.UUTResolution = result.UUTResolution ?? ResolutionList.FirstOrDefault();
                #endregion
            }

            return result;
        }
    }

}
