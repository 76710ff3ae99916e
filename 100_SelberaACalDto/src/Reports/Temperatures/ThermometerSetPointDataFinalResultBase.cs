/*
 * Abstract thermometer final-result base; adds nothing to
 * TemperatureDUTSetPointDataFinalResultBase.
 */
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public abstract class ThermometerSetPointDataFinalResultBase : TemperatureDUTSetPointDataFinalResultBase
    {
    }
}
