/*
 * Pressure profile for transmitters that adds a transmitter type and a HART processing type to the
 * inherited pressure settings, and sets ProfileType to Pressure_Transmitter.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data.Enum;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_Transmitter)]
    public class PressureTransmitterTestProfile : PressureInstrumentTestProfile
    {
        public PressureTransmitterTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_Transmitter;
        }

        public TransmitterType TransmitterType { get; set; }

        public HARTProcessType HARTType { get; set; }
    }
}
