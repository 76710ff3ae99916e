/*
 * Describes a digital thermohygrometer; it adds no fields and takes its temperature and humidity
 * ranges, accuracies and digits from the base.
 */
using Selbera.ACal.Dto.Instruments.Thermohygrometers;
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Instruments.Thermohygrometers
{
    /// <summary>
    /// 数字温湿度计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Thermohygrometer_Digital)]
    public class DigitalThermohygrometerInfo : ThermohygrometerDUTInfo
    {
        public DigitalThermohygrometerInfo()
        {
            InstrumentType = InstrumentType.Thermohygrometer_Digital;
        }
    }
}
