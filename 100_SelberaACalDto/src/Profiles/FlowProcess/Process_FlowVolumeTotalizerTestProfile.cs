using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.FlowProcess
{
    /// <summary>
    /// Profile of a flow volume totalizer; the locator value is the ProfileType set below.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_FlowVolumeTotalizer)]
    public class Process_FlowVolumeTotalizerTestProfile : FlowProcessInstrumentTestProfile
    {
        public Process_FlowVolumeTotalizerTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_FlowVolumeTotalizer;
        }
    }
}
