/*
 * Final bimetal thermometer result for one set point; its round-trip list starts null.
 */
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class BimetalThermometerSetPointDataFinalResult : ThermometerSetPointDataFinalResultBase
    {
        public List<BimetalThermometerRoundTripSetPointData> RoundTripSetPointData { get; set; }

    }
}
