using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 温度仪表测温元件
    /// </summary>
    public abstract class TemperatureSensorInfo : TemperatureDUTInfo
    {

        /// <summary>
        /// 同种材料温度特性[热电动势分度号，热电阻分度号]
        /// </summary>
        public TemperatureSensorGraduation Graduation { get; set; }




    }
}
