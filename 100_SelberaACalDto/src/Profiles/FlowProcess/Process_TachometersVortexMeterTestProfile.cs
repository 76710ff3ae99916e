/*
 * Flow-process profile tagged Process_TachometersVortexMeter; its constructor runs after the base
 * constructor, so that value is the one ProfileType keeps.
 */
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.FlowProcess
{
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_TachometersVortexMeter)]
    public class Process_TachometersVortexMeterTestProfile : FlowProcessInstrumentTestProfile
    {
        public Process_TachometersVortexMeterTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_TachometersVortexMeter;
        }
    }
}
