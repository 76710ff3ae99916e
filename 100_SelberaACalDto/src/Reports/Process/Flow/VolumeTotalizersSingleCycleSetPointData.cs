/*
 * Extends the shared flow cycle row with one nullable PulseValue, which is the only field specific
 * to volume totalizers.
 */
using System;

namespace Selbera.ACal.Dto.Reports.Process.Flow
{
    public class VolumeTotalizersSingleCycleSetPointData : FlowSingleCycleSetPointData
    {
        private Double? _PulseValue;

        public Double? PulseValue
        {
            get { return _PulseValue; }
            set { _PulseValue = value; }
        }
    }
}
