using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Profiles.TemperatureProcess
{
    /// <summary>
    /// Base of the temperature process profiles: the input signal range, the cycles and the set
    /// points (bare doubles in the unit of Range). Subclasses overwrite ProfileType.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_TemperatureInstrument)]
    public class TemperatureProcessInstrumentTestProfile : InstrumentTestProfileBase
    {
        public TemperatureProcessInstrumentTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_TemperatureInstrument;
        }

        public PhysicalQuantityRange Range { get; set; }

        public int Cycles { get; set; }

        public int SetpointCount { get; set; }

        public List<double> SetPoints { get; set; }
    }
}
