/*
 * Describes a platinum resistance thermometer as a temperature sensor. It holds a wiring type plus
 * separate LRType and HRType choices beside the inherited graduation, accuracy and range fields.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 铂电阻温度计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperarure_SPRT)]
    public class SPRTInfo : TemperatureSensorInfo
    {
        /// <summary>
        /// 铂电阻线制
        /// </summary>
        public RTDWireType WireType { get; set; }


        /// <summary>
        /// 锂电阻ITS-90温标
        /// </summary>
        public SPRT_LR_Type LRType { get; set; }

        /// <summary>
        /// 高温区基准铂电阻温度计
        /// </summary>
        public SPRT_HR_Type HRType { get; set; }

        /// <summary>
        /// Uses Temperarure_SPRT, the same value the locator attribute names.
        /// </summary>
        public SPRTInfo()
        {
            InstrumentType = InstrumentType.Temperarure_SPRT;
        }

    }
}
