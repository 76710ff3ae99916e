/*
 * Describes a pressure-filled thermometer with one extra setting, its gauge type.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 压力式温度计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperarure_PressureFilledThermometer)]
    public class PressureFilledThermometerInfo : ThermometerInfo
    {
        /// <summary>
        /// Named GuageType, not GaugeType as in the sibling thermometer classes, so code that reads
        /// it by name must use this spelling.
        /// </summary>
        public PressureFilledThermometerType GuageType { get; set; }


        public PressureFilledThermometerInfo()
        {
            InstrumentType = InstrumentType.Temperarure_PressureFilledThermometer;
        }
    }
}
