using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.LoopProcess
{
    /// <summary>
    /// Profile of a loop sensor or transmitter; the locator value is the ProfileType set below.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_SensorsTransmitter)]
    public class Process_SensorsTransmitterTestProfile : LoopProcessInstrumentTestProfile
    {
        public Process_SensorsTransmitterTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_SensorsTransmitter;
        }
    }
}
