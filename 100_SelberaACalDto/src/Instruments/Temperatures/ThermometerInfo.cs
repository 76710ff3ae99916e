using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 温度计
    /// </summary>
    public abstract class ThermometerInfo : TemperatureDUTInfo
    {
        /// <summary>
        /// 温度仪表浸没型式
        /// <remarks>
        /// 条款:
        /// [玻璃液体温度计: JJG 130:  5.3.4 感温泡浸没型式有完全浸没（Ｗ）和局部浸没（Ｎ）两种。]
        /// [双金属温度计: JJG 226: 5.3.3 双金属温度计的浸没型式: A 型、B 型和 C 型三种。]
        /// </remarks>
        /// </summary>
        public ThermometerImmersionMode ImmersionModel { get; set; }

    }
}
