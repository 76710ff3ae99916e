using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.FlowProcess
{
    /// <summary>
    /// Base of the flow process profiles. The locator serves the plain instrument case, and
    /// subclasses overwrite ProfileType.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_FlowInstrument)]
    public class FlowProcessInstrumentTestProfile : InstrumentTestProfileBase
    {
        public FlowProcessInstrumentTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_FlowInstrument;
        }

        /// <summary>
        /// Range of the input signal, e.g. 4 to 20 mA.
        /// </summary>
        public PhysicalQuantityRange Range { get; set; }

        public int Cycles { get; set; }

        public int SetpointCount { get; set; }

        /// <summary>
        /// The set points are bare doubles, and they are read in the unit of Range.
        /// </summary>
        public List<double> SetPoints { get; set; }
    }
}
