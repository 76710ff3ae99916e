/*
 * Pressure profile with no settings of its own; its constructor replaces the base type with
 * Pressure_DigitalBarometer, and the attribute carries the same value.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_DigitalBarometer)]
    public class DigitalBarometerTestProfile : PressureInstrumentTestProfile
    {
        public DigitalBarometerTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_DigitalBarometer;
        }
    }
}
