/*
 * Empty abstract root shared by the DUT set-point, round-trip and final-result bases.
 */
namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public abstract class TemperatureSetPointDataBase
    {
    }
}
