/*
 * Abstract thermometer round-trip base; adds nothing to TemperatureDUTRoundTripSetPointDataBase.
 */
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public abstract class ThermometerRoundTripSetPointDataBase : TemperatureDUTRoundTripSetPointDataBase
    {
    }
}
