using Mivanix.DomainModel.Calibration.SetPointData;
using Mivanix.DomainModel.Calibration;
using Mivanix.DomainModel.Calibration.UUTInfo;
using Mivanix.DomainModel.Calibration.TestData;
using Mivanix.Wpf.ModuleBase.Localization;
using Mivanix.Core.CustomPlug;  
using Mivanix.Core.Runtime;     
using Mivanix.DomainModel.Calibration.TestItem.TestDataItem;
using Mivanix.Wpf.Modules.TemperatureDataProgram.ViewModels.ItemSummaryViewModel;
using Mivanix.Util;
using Mivanix.Device.Temperatures;
namespace Mivanix.Wpf.Modules.TemperatureDataProgram.ViewModels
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
            // Always true for every uncertainty editor derived from this class.
            get { return true; }
        }
        #region 构造函数
        protected UncertaintyDataProgramViewModelBase()
            : base()
        {
        }
        #endregion
    }
}
