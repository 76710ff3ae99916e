using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.SHINYEIDewStar
{
    /// <summary>露点仪测试数据类</summary>
    public class DeviceCurrentInfo
    {
        /// <summary>获取或设置露点温度</summary>
        public Temperature DewPointTemperature { get; set; }

        /// <summary>获取或设置测试温度</summary>
        public Temperature CurrentTemperature { get; set; }

        /// <summary>获取或设置相对湿度</summary>
        public Humidity RelativeHumidity { get; set; }
    }
}
