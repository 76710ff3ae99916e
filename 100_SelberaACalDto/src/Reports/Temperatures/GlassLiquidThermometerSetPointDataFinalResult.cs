/*
 * Final glass-liquid thermometer result for one set point; its RoundTripSetPointData list starts
 * null.
 */
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class GlassLiquidThermometerSetPointDataFinalResult : ThermometerSetPointDataFinalResultBase
    {
        public List<GlassLiquidThermometerRoundTripSetPointData> RoundTripSetPointData { get; set; }

    }
}
