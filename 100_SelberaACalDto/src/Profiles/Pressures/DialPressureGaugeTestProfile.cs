/*
 * Pressure profile for dial gauges that adds only the IsTapping flag; the electric-contact,
 * locomotive, precise and regulator profiles derive from it and overwrite its ProfileType.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_DialPressureGauge)]
    public class DialPressureGaugeTestProfile : PressureInstrumentTestProfile
    {
        public DialPressureGaugeTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_DialPressureGauge;
        }

        public bool IsTapping { get; set; }
    }
}
