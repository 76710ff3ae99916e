/*
 * Records one round-trip cycle of a pressure switch with a high and a low set point: the set
 * points and their tolerances, switching values at the minimum and maximum differential gap,
 * per-set-point deviations with percents, the gap limits, an altitude correction and a nullable
 * pass verdict. PressureSwitchSetPointFinalResult keeps a list of these in ProcessData. Some
 * fields start null and others NaN, so HasValue alone does not tell whether a reading was taken.
 */
namespace Selbera.ACal.Dto.Reports.Pressures
{
    public class RoundTripPressureSwitchSetPointData
    {
        private int _CycleIndex;
        public int CycleIndex
        {
            get { return _CycleIndex; }
            set { _CycleIndex = value; }
        }

        /// <summary>
        /// IsHighLowSetPoint is a plain bool defaulting to false; nothing in the class consults it,
        /// so the high and low fields are present either way.
        /// </summary>
        private bool _IsHighLowSetPoint;
        public bool IsHighLowSetPoint
        {
            get { return _IsHighLowSetPoint; }
            set { _IsHighLowSetPoint = value; }
        }

        private double? _HighSetPoint;
        /// <summary>
        /// HighSetPoint and LowSetPoint are virtual, so a derived type can change how they are
        /// stored or read; no other property here is.
        /// </summary>
        public virtual double? HighSetPoint
        {
            get { return _HighSetPoint; }
            set { _HighSetPoint = value; }
        }

        private double? _LowSetPoint;
        public virtual double? LowSetPoint
        {
            get { return _LowSetPoint; }
            set { _LowSetPoint = value; }
        }

        /// <summary>
        /// HighSwitchingValueOfMinDifferentialGap starts null while the other three switching
        /// values below start NaN, so after construction this one has HasValue false and the others
        /// true.
        /// </summary>
        private double? _HighSwitchingValueOfMinDifferentialGap;
        public double? HighSwitchingValueOfMinDifferentialGap
        {
            get { return _HighSwitchingValueOfMinDifferentialGap; }
            set { _HighSwitchingValueOfMinDifferentialGap = value; }
        }

        private double? _HighSwitchingValueOfMaxDifferentialGap = double.NaN;
        public double? HighSwitchingValueOfMaxDifferentialGap
        {
            get { return _HighSwitchingValueOfMaxDifferentialGap; }
            set { _HighSwitchingValueOfMaxDifferentialGap = value; }
        }

        private double? _LowSwitchingValueOfMinDifferentialGap = double.NaN;
        public double? LowSwitchingValueOfMinDifferentialGap
        {
            get { return _LowSwitchingValueOfMinDifferentialGap; }
            set { _LowSwitchingValueOfMinDifferentialGap = value; }
        }

        private double? _LowSwitchingValueOfMaxDifferentialGap = double.NaN;
        public double? LowSwitchingValueOfMaxDifferentialGap
        {
            get { return _LowSwitchingValueOfMaxDifferentialGap; }
            set { _LowSwitchingValueOfMaxDifferentialGap = value; }
        }

        /// <summary>
        /// SetPointTolerance sits beside separate high and low tolerances; all three are
        /// independent and start null.
        /// </summary>
        private double? _SetPointTolerance;
        public double? SetPointTolerance
        {
            get { return _SetPointTolerance; }
            set { _SetPointTolerance = value; }
        }

        private double? _HighSetPointTolerance;
        public double? HighSetPointTolerance
        {
            get { return _HighSetPointTolerance; }
            set { _HighSetPointTolerance = value; }
        }

        private double? _LowSetPointTolerance;
        public double? LowSetPointTolerance
        {
            get { return _LowSetPointTolerance; }
            set { _LowSetPointTolerance = value; }
        }

        private double? _HighSetPointDeviation;
        public double? HighSetPointDeviation
        {
            get { return _HighSetPointDeviation; }
            set { _HighSetPointDeviation = value; }
        }

        private double? _HighSetPointDeviationPercent;
        public double? HighSetPointDeviationPercent
        {
            get { return _HighSetPointDeviationPercent; }
            set { _HighSetPointDeviationPercent = value; }
        }

        private double? _LowSetPointDeviation;
        public double? LowSetPointDeviation
        {
            get { return _LowSetPointDeviation; }
            set { _LowSetPointDeviation = value; }
        }

        private double? _LowSetPointDeviationPercent;
        public double? LowSetPointDeviationPercent
        {
            get { return _LowSetPointDeviationPercent; }
            set { _LowSetPointDeviationPercent = value; }
        }

        /// <summary>
        /// DifferentialGapMin starts null while its percent and both Max fields start NaN; a
        /// comparison involving NaN is false, and a lifted comparison with null is also false, so
        /// both unset states make &lt; and &gt; checks return false.
        /// </summary>
        private double? _DifferentialGapMin;
        public double? DifferentialGapMin
        {
            get { return _DifferentialGapMin; }
            set { _DifferentialGapMin = value; }
        }

        private double? _DifferentialGapPercentMin = double.NaN;
        public double? DifferentialGapPercentMin
        {
            get { return _DifferentialGapPercentMin; }
            set { _DifferentialGapPercentMin = value; }
        }

        private double? _DifferentialGapMax = double.NaN;
        public double? DifferentialGapMax
        {
            get { return _DifferentialGapMax; }
            set { _DifferentialGapMax = value; }
        }

        private double? _DifferentialGapPercentMax = double.NaN;
        public double? DifferentialGapPercentMax
        {
            get { return _DifferentialGapPercentMax; }
            set { _DifferentialGapPercentMax = value; }
        }
        
        private double? _AltitudeCorrection;
        public double? AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set { _AltitudeCorrection = value; }
        }

        /// <summary>
        /// Passed is a nullable bool with three states: null until a verdict is stored, then true
        /// or false; unlike the bool flags of PressureSwitchSetPointFinalResult, it can stay unset.
        /// </summary>
        public bool? Passed { get; set; }
    }
}
