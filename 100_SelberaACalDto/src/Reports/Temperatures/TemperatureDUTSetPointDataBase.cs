using Selbera.ACal.Dto.Data;
namespace Selbera.ACal.Dto.Reports.Temperatures
{
    /// <summary>
    /// Base for a device under test, naming the reference equipment used at the point.
    /// </summary>
    public abstract class TemperatureDUTSetPointDataBase : TemperatureSetPointDataBase
    {
        /// <summary>
        /// 标准器编号
        /// </summary>
        public string ReferenceID { get; set; }
        /// <summary>
        /// 电气测量标准器编号
        /// </summary>
        public string EReferenceID { get; set; }
        /// <summary>
        /// 温度槽编号
        /// </summary>
        public string TemperatureControllerID { get; set; }
        /// <summary>
        /// 热电阻编号
        /// </summary>
        public string TemperatureFieldID { get; set; }
        /// <summary>
        /// 测量设备的种类：
        /// 直读式玻璃液体温度计标准器、显示仪、温度校办标
        /// </summary>
        public TSetPointReferenceType ReferenceType { get; set; } = TSetPointReferenceType.TemperatureGauge;
    }
}
