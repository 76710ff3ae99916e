/*
 * Adapts the technical indicator of a lab device that has no type-specific handling. Reading and
 * writing both go only through the base class's text indicator routines, and this class adds no
 * structured reading, writing or editing of its own.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base.Attributes;
using Cal2.UserPlugin;
using System.Xml;
using Cal2.DataAccess;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    /// <summary>
    /// 通用技术指标适配器
    /// </summary>
    public class GeneralTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        #region constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        public GeneralTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
        }
        #endregion

        #region public method
        /// <summary>
        /// 初始化通用设备技术指标
        /// </summary>
        public override void ReadTechnicalIndicator()
        {
            // Loads only the text part of the indicator and leaves any structured indicator as the
            // base class holds it.
            ReadTextTechnicalIndicator();
        }

        /// <summary>
        /// 保存通用设备技术指标
        /// </summary>
        public override void WriteTechnicalIndicator()
        {
            // Saves only the text part, matching what ReadTechnicalIndicator loads.
            WriteTextTechnicalIndicator();
        }
        #endregion
    }
}
