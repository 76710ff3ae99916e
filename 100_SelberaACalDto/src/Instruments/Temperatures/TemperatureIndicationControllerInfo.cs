/*
 * Describes a temperature indicator or controller record, adding a gauge-type choice to the
 * accuracy, measure range and resolution of the temperature-instrument base.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 温度显示仪表
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperarure_Indicator)]
    public class TemperatureIndicationControllerInfo : TemperatureDUTInfo
    {
        public TemperatureIndicationControllerType GaugeType { get; set; }

        public TemperatureIndicationControllerInfo()
        {
            InstrumentType = InstrumentType.Temperarure_Indicator;
        }
    }
}
