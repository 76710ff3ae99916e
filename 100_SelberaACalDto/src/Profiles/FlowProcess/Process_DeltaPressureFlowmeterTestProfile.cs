using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.FlowProcess
{
    /// <summary>
    /// Profile of a delta pressure flowmeter; the locator value is the ProfileType set below.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_DeltaPressureFlowmeter)]
    public class Process_DeltaPressureFlowmeterTestProfile : FlowProcessInstrumentTestProfile
    {
        public Process_DeltaPressureFlowmeterTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_DeltaPressureFlowmeter;
        }
    }
}
