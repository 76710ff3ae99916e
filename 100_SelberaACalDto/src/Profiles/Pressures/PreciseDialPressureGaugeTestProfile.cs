/*
 * Dial-gauge profile with no settings of its own; it inherits IsTapping and the pressure fields
 * and sets ProfileType to Pressure_PreciseDialPressureGauge.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_PreciseDialPressureGauge)]
    public class PreciseDialPressureGaugeTestProfile : DialPressureGaugeTestProfile
    {
        public PreciseDialPressureGaugeTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_PreciseDialPressureGauge;
        }
    }
}
