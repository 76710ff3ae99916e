#region using directives

using Selbera.Domain.Thermology;

#endregion

namespace Selbera.Comm.Devices.S8000
{
    /// <summary>
    /// 设备当前信息
    /// </summary>
    public class DeviceCurrentInfo
    {
        /// <summary>
        /// 露点温度
        /// </summary>
        public Temperature DewPointTemperature { get; set; }
        /// <summary>
        /// 温度
        /// </summary>
        public Temperature CurrentTemperature { get; set; }
        /// <summary>
        /// 相对湿度
        /// </summary>
        public Humidity RelativeHumidity { get; set; }
    }
}
