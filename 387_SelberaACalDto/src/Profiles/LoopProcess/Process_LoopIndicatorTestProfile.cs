using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.LoopProcess
{
    /// <summary>
    /// Profile of a loop indicator; the locator value is the ProfileType set below.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_LoopIndicator)]
    public class Process_LoopIndicatorTestProfile : LoopProcessInstrumentTestProfile
    {
        public Process_LoopIndicatorTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_LoopIndicator;
        }
    }
}
