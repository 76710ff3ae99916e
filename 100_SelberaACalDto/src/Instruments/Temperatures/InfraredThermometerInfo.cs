/*
 * Describes an infrared thermometer; its only extra field is the emissivity of the radiating
 * source, a plain double with no range check here.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;
namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 红外温度计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperarure_InfraredThermometer)]
    public class InfraredThermometerInfo : ThermometerInfo
    {
        /// <summary>
        /// 辐射源发射率
        /// </summary>
        public double ProbeEmissivity { get; set; }

        public InfraredThermometerInfo()
        {
            InstrumentType = InstrumentType.Temperarure_InfraredThermometer;
        }
    }
}
