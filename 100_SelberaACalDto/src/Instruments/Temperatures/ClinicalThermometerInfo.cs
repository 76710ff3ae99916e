/*
 * Describes a clinical glass thermometer, adding a gauge-type choice to the inherited thermometer
 * fields.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 医用玻璃温度计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperarure_GlassBodyThermometer)]
    public class ClinicalThermometerInfo : ThermometerInfo
    {
        /// <summary>
        /// 诊断温度计类型
        /// </summary>
        public ClinicalThermometerType GaugeType { get; set; }

        public ClinicalThermometerInfo()
        {
            // Uses the glass-body enum value that the locator attribute also names, so Create and
            // this constructor agree.
            InstrumentType = InstrumentType.Temperarure_GlassBodyThermometer;
        }
    }
}
