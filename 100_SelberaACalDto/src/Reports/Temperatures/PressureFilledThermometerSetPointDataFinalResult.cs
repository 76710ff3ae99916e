/*
 * Final pressure-filled thermometer result for one set point, with its round-trip data in a list
 * that starts null.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class PressureFilledThermometerSetPointDataFinalResult : ThermometerSetPointDataFinalResultBase
    {
        public List<PressureFilledThermometerRoundTripSetPointData> RoundTripSetPointData { get; set; }

    }
}
