using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.LoopProcess
{
    /// <summary>
    /// Profile of a signal isolator or converter; the locator value is the ProfileType set below.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_SignalIsolatorConverter)]
    public class Process_SignalIsolatorConverterTestProfile : LoopProcessInstrumentTestProfile
    {
        public Process_SignalIsolatorConverterTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_SignalIsolatorConverter;
        }
    }
}
