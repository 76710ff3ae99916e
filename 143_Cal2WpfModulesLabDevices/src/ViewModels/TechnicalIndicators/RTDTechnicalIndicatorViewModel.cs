using Cal2.Device.Base.Attributes;
using Cal2.DomainModel.TestConfiguration;
using Cal2.UserPlugin;
using Cal2.Device.Interfaces.Temperatures;
using System.Xml;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Core;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    /// <summary>
    /// RTD技术指标
    /// </summary>
    [TechnicalIndicator("IRTDSensor")]
    public class RTDTechnicalIndicatorViewModel : RTDTechnicalIndicatorViewModelBase
    {
        #region constructor
        /// <summary>
        /// 构造
        /// </summary>
        public RTDTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
        }
        #endregion
    }
}
