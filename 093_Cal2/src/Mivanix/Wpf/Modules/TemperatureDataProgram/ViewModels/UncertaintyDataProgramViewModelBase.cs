/*
 * Abstract base for the temperature uncertainty data-entry view models; over the temperature data
 * base it adds only a constant flag that marks its subclasses as uncertainty tests.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.Util;
namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// 温度不确定度数据编辑视图模型
    /// </summary>
    public abstract class UncertaintyDataProgramViewModelBase : TemperatureDataProgramViewModelBase
    {

        /// <summary>
        /// 是否不确定度测试，供判断使用
        /// </summary>
        public bool IsUncertaintyTest
        {
            // Always true and has no setter, so every subclass reports itself as an uncertainty
            // test.
            get { return true; }
        }
        #region 构造函数
        /// <summary>
        /// Protected so only subclasses can create it, and it adds nothing to the parent
        /// construction.
        /// </summary>
        protected UncertaintyDataProgramViewModelBase()
            : base()
        {
        }
        #endregion
    }
}
