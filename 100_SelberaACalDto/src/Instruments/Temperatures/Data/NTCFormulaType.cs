/*
 * Selects the NTC resistance-temperature formula, stored in a byte, with None as the default.
 */
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum NTCFormulaType : byte
    {
        None = 0,

        ExponentialFormula = 1,

        SteinhartHartFormula = 2
    }
}
