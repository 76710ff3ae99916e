/*
 * Reads a temperature indicator's range and temperature, switches its unit using the Unit type
 * from Selbera.Domain, and exposes an IsStandaloneDevice flag.
 */
using Cal2.Device.Base.Attributes;

using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// The empty final attribute argument contrasts with ITemperatureField and
    /// ITemperatureController, which both supply a solution-device argument.
    /// </summary>
    [DeviceInterface(4150, "ITemperatureGauge", "Temperature Gauge", "LANG_DEVICE_INTERFACES_TEMPERATUREINDICATOR",
 300, "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES",
 "LANG_LABDEVICE_TECHNICALINDICATOR_RANGE,LANG_LABDEVICE_TECHNICALINDICATOR_UNCERTAINTY"
  , "")]
    public interface ITemperatureGauge
    {
        /// <summary>
        /// 是否独立的温度计
        /// </summary>
        bool IsStandaloneDevice { get; }

        /// <summary>
        /// 获取温度仪表的量程
        /// </summary>
        TemperatureRange GetTemperatureRange();

        /// <summary>
        /// 获取温度仪表测量的温度值
        /// </summary>
        /// <returns>温度点</returns>
        Temperature GetTemperature();

        /// <summary>
        /// 设置仪表单位
        /// </summary>
        /// <param name="unit">单位</param>
        /// <returns>是否成功</returns>
        bool SetTemperatureUnit(Unit unit);

    }
}
