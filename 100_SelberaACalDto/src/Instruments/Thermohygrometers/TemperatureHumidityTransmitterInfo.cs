/*
 * Describes a temperature-humidity transmitter, which adds one output signal range for each of its
 * two channels.
 */
using Selbera.ACal.Dto.Instruments.Thermohygrometers;
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Instruments.Thermohygrometers
{
    /// <summary>
    /// 温湿度变送器
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Thermohygrometer_Transmitter)]
    public class TemperatureHumidityTransmitterInfo : ThermohygrometerDUTInfo
    {
        /// <summary>
        /// Pairs with TemperatureMeasureRange from the base; nothing here converts between the two.
        /// </summary>
        public PhysicalQuantityRange TemperatureOutputSignalRange { get; set; }
        public PhysicalQuantityRange HumidityOutputSignalRange { get; set; }

        public TemperatureHumidityTransmitterInfo()
        {
            InstrumentType = InstrumentType.Thermohygrometer_Transmitter;
        }
    }
}
