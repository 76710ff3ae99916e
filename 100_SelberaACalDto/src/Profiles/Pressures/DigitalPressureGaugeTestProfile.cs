/*
 * Pressure profile with no settings of its own; its constructor replaces the base type with
 * Pressure_DigitalPressureGauge, and the attribute carries the same value.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_DigitalPressureGauge)]
    public class DigitalPressureGaugeTestProfile : PressureInstrumentTestProfile
    {
        public DigitalPressureGaugeTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_DigitalPressureGauge;
        }
    }
}
