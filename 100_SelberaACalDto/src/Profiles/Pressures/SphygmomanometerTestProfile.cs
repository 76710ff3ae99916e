/*
 * Pressure profile with no settings of its own; its constructor replaces the base type with
 * Pressure_Sphygmomanometer, matching the attribute.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_Sphygmomanometer)]
    public class SphygmomanometerTestProfile : PressureInstrumentTestProfile
    {
        public SphygmomanometerTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_Sphygmomanometer;
        }
    }
}
