/*
 * Describes an electric-contact temperature switch record; its one extra field picks the switch
 * kind, and the constructor sets the enum value that the locator attribute names.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 电接点温度计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperarure_Switches)]
    public class TemperatureSwitchInfo : TemperatureDUTInfo
    {
        /// <summary>
        /// 开关量温度计类型 0：工业用压力式温度计的电接点JB/T6585.2<p>
        /// 1：工业用双金属温度计的电气接点1：1000010079：11.3电接点 <p>
        /// 1：JB/T8802-19：12.3动作值偏差<p>
        /// 2：倒水棒玻璃温度计的电学接通温度：JB/T10476.2-2005：
        /// </summary>
        public TemperatureSwitchType GaugeType { get; set; }

        public TemperatureSwitchInfo()
        {
            InstrumentType = InstrumentType.Temperarure_Switches;
        }
    }
}
