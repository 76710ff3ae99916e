/*
 * Pressure profile for IPConverter devices that adds ElectricRange, a second PhysicalQuantityRange
 * beside the inherited Range, and sets ProfileType to Pressure_IPConverter.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_IPConverter)]
    public class IPConverterTestProfile : PressureInstrumentTestProfile
    {
        public IPConverterTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_IPConverter;
        }

        public PhysicalQuantityRange ElectricRange { get; set; }
    }
}
