using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.Thermohygrometers
{
    /// <summary>
    /// Profile of a thermohygrometer: the temperature and humidity ranges and its test items.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Thermohygrometer_Instrument)]
    public class ThermohygrometerTestProfile : InstrumentTestProfileBase
    {
        public ThermohygrometerTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Thermohygrometer_Instrument;
        }

        public PhysicalQuantityRange TemperatureRange { get; set; }

        public PhysicalQuantityRange HumidityRange { get; set; }

        public List<ThermohygrometerTestItem> TestItems { get; set; }
    }
}
