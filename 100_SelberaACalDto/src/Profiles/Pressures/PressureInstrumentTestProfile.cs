/*
 * Base pressure profile holding the shared range, stroke, cycle and set-point settings; several
 * pressure profiles derive from it and overwrite the Pressure_Instrument type its constructor
 * sets.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_Instrument)]
    public class PressureInstrumentTestProfile : InstrumentTestProfileBase
    {
        public PressureInstrumentTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_Instrument;
        }

        public PhysicalQuantityRange Range { get; set; }

        public TestStroke Stroke { get; set; }

        public int Cycles { get; set; }

        /// <summary>
        /// SetPoints carries no unit for each value; Unit is the only unit field in this class.
        /// </summary>
        public List<double> SetPoints { get; set; }
        public Unit Unit { get; set; }
    }
}
