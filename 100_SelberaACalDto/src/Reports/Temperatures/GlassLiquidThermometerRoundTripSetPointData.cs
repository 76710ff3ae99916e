/*
 * Pairs the rising and falling set-point data of one glass-liquid thermometer round trip; both
 * start null.
 */
namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class GlassLiquidThermometerRoundTripSetPointData : ThermometerRoundTripSetPointDataBase
    {
        public GlassLiquidThermometerSetPointData AscSetPointData { get; set; }
        public GlassLiquidThermometerSetPointData DescSetPointData { get; set; }
    }
}
