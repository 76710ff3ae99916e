/*
 * Pressure profile with no settings of its own; its constructor sets ProfileType to
 * Pressure_Sensor.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_Sensor)]
    public class PressureSensorTestProfile : PressureInstrumentTestProfile
    {
        public PressureSensorTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_Sensor;
        }
    }
}
