using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.LoopProcess
{
    /// <summary>
    /// Base of the loop process profiles: the input signal range, the cycles and the set points
    /// (bare doubles in the unit of Range). Subclasses overwrite ProfileType.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_LoopInstrument)]
    public class LoopProcessInstrumentTestProfile : InstrumentTestProfileBase
    {
        public LoopProcessInstrumentTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_LoopInstrument;
        }

        public PhysicalQuantityRange Range { get; set; }

        public int Cycles { get; set; }

        public int SetpointCount { get; set; }

        public List<double> SetPoints { get; set; }
    }
}
