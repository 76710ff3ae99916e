/*
 * Flow-process profile tagged Process_InstantaneousFlowmeter; its constructor runs after the base
 * constructor, so that value is the one ProfileType keeps.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.FlowProcess
{
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_InstantaneousFlowmeter)]
    public class Process_InstantaneousFlowmeterTestProfile : FlowProcessInstrumentTestProfile
    {
        public Process_InstantaneousFlowmeterTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_InstantaneousFlowmeter;
        }
    }
}
