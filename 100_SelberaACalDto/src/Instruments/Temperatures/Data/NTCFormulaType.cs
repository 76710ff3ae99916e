using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Mathematics;
using Selbera.ACal.Dto.Reports.Records;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum NTCFormulaType : byte
    {
        None = 0,

        ExponentialFormula = 1,

        SteinhartHartFormula = 2
    }
}
