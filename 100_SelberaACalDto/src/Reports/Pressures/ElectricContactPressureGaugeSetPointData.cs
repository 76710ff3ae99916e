/*
 * Holds the switching results of one electric-contact gauge cycle: ascending and descending
 * switching values, set-point deviations, a differential gap, their tolerances and an altitude
 * correction. It does not derive from the base gauge record, so it declares its own CycleIndex and
 * AltitudeCorrection. The switching, deviation and gap fields start as NaN while the tolerance and
 * correction fields start null, so a fresh instance reports HasValue true on the first group and
 * false on the second.
 */
namespace Selbera.ACal.Dto.Reports.Pressures
{
    public class ElectricContactPressureGaugeSetPointData
    {
        private int _CycleIndex;
        public int CycleIndex
        {
            get { return _CycleIndex; }
            set { _CycleIndex = value; }
        }

        /// <summary>
        /// NaN is a value, not null: HasValue is true, and any comparison such as AscSwitchingValue
        /// &lt;= tolerance is false until a real reading replaces it.
        /// </summary>
        private double? _AscSwitchingValue = double.NaN;
        public double? AscSwitchingValue
        {
            get { return _AscSwitchingValue; }
            set { _AscSwitchingValue = value; }
        }

        private double? _DescSwitchingValue = double.NaN;
        public double? DescSwitchingValue
        {
            get { return _DescSwitchingValue; }
            set { _DescSwitchingValue = value; }
        }

        private double? _AscSetPointDeviation = double.NaN;
        public double? AscSetPointDeviation
        {
            get { return _AscSetPointDeviation; }
            set { _AscSetPointDeviation = value; }
        }

        private double? _DescSetPointDeviation = double.NaN;
        public double? DescSetPointDeviation
        {
            get { return _DescSetPointDeviation; }
            set { _DescSetPointDeviation = value; }
        }

        private double? _SetPointDeviation = double.NaN;
        public double? SetPointDeviation
        {
            get { return _SetPointDeviation; }
            set { _SetPointDeviation = value; }
        }

        private double? _DifferentialGap = double.NaN;
        public double? DifferentialGap
        {
            get { return _DifferentialGap; }
            set { _DifferentialGap = value; }
        }

        /// <summary>
        /// The three tolerances and AltitudeCorrection start null, unlike the NaN-initialised
        /// fields above, so code reading them must test HasValue before use.
        /// </summary>
        private double? _HightToleranceOfSetPointDeviation;
        public double? HightToleranceOfSetPointDeviation
        {
            get { return _HightToleranceOfSetPointDeviation; }
            set { _HightToleranceOfSetPointDeviation = value; }
        }

        private double? _LowToleranceOfSetPointDeviation;
        public double? LowToleranceOfSetPointDeviation
        {
            get { return _LowToleranceOfSetPointDeviation; }
            set { _LowToleranceOfSetPointDeviation = value; }
        }

        private double? _ToleranceOfDifferentialGap;
        public double? ToleranceOfDifferentialGap
        {
            get { return _ToleranceOfDifferentialGap; }
            set { _ToleranceOfDifferentialGap = value; }
        }

        private double? _AltitudeCorrection;
        public double? AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set { _AltitudeCorrection = value; }
        }
    }
}
