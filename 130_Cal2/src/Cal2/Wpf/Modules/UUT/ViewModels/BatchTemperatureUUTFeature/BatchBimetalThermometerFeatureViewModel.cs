/*
 * Configures the batch entry grid for bimetal thermometers. The constructor fills the
 * accuracy-class lists and the allowed accuracy definition methods, then calls Add. CreatNewUUT
 * adjusts each entry the base class produces. An entry that is new and not marked latest gets
 * full-span accuracy, a 0 to 100 input range, a 1.0 tolerance and a resolution. Any other entry is
 * left alone, except that an unknown accuracy type becomes full span.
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

    internal class BatchBimetalThermometerFeatureViewModel : BatchTemperatureFeatureViewModel
    {
        /// <summary>
        /// 双金属温度计构造函数。
        /// </summary>
        public BatchBimetalThermometerFeatureViewModel(UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            #region 不确定度列表
            // Full-span and regular-level accuracy offer the same five classes, 1.0 through 4.0.
            SupportFullSpanAccuracyList.Add(1.0);
            SupportFullSpanAccuracyList.Add(1.5);
            SupportFullSpanAccuracyList.Add(2.0);
            SupportFullSpanAccuracyList.Add(2.5);
            SupportFullSpanAccuracyList.Add(4.0);

            SupportRegularAccuracyList.Add(1.0);
            SupportRegularAccuracyList.Add(1.5);
            SupportRegularAccuracyList.Add(2.0);
            SupportRegularAccuracyList.Add(2.5);
            SupportRegularAccuracyList.Add(4.0);
            #endregion

            #region 准确度定义方式
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.RegularLevel);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FullSpan);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);
            #endregion

            // Add runs last, after every supported list has been filled.
            this.Add();
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        /// <returns></returns>
        public override UUT CreatNewUUT()
        {
            UUT result = base.CreatNewUUT();

            if ((result.IsNew && result.IsLatestUUT == false) || result.SelectedTemperatureAccuracyType.IsUnknown())
            {
                result.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
            }

            if (result.IsNew && result.IsLatestUUT == false)
            {
                #region 双金属温度计的默认参数
                result.InputSignalLRV = 0;
                result.InputSignalURV = 100;
                result.ToleranceFullSpan = 1.0;
                // Keeps a resolution the entry already has; otherwise takes the first in
                // ResolutionList, or null if that list is empty.
                result.UUTResolution = result.UUTResolution ?? ResolutionList.FirstOrDefault();
                #endregion
            }

            return result;
        }
    }

}
