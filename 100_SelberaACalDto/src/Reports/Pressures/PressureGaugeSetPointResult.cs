/*
 * Defines the final per-set-point results for several pressure instruments. Most derive from the
 * generic PressureSetPointResult, each paired with the per-cycle data type given as its type
 * argument, and add summary maxima plus TestItemState verdicts. PressureSwitchSetPointFinalResult
 * stands apart: it has no base here and holds its own list of RoundTripPressureSwitchSetPointData
 * cycles with averaged, repeatability and differential-gap figures and three pass flags. The
 * classes only store values; apart from ClearTestData, nothing here computes or resets them.
 */
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Pressures
{
    /// <summary>
    /// ResultOfTappedChanges starts as TestItemState.Testing while ResultOfNonLinear starts as
    /// TestItemState.NotTesting; code reading a fresh result sees these differing defaults, not one
    /// shared neutral value.
    /// </summary>
    public class PrecisionDialPressureGaugeSetPointResult : PressureSetPointResult<PrecisionDialPressureGaugeSetPointData>
    {
        
        /// <summary>
        /// MaxTappingChanges and MaxTappedChangesPercent differ in wording but are set
        /// independently; nothing here ties the percent to the absolute maximum.
        /// </summary>
        private double? _MaxTappingChanges;
        public double? MaxTappingChanges
        {
            get { return _MaxTappingChanges; }
            set { _MaxTappingChanges = value; }
        }

        private double? _MaxTappedChangesPercent;
        public double? MaxTappedChangesPercent
        {
            get { return _MaxTappedChangesPercent; }
            set { _MaxTappedChangesPercent = value; }
        }

        private TestItemState _ResultOfTappedChanges = TestItemState.Testing;
        public TestItemState ResultOfTappedChanges
        {
            get { return _ResultOfTappedChanges; }
            set { _ResultOfTappedChanges = value; }
        }

        private double? _MaxNonLinear;
        public double? MaxNonLinear
        {
            get { return _MaxNonLinear; }
            set { _MaxNonLinear = value; }
        }

        private TestItemState _ResultOfNonLinear = TestItemState.NotTesting;
        public TestItemState ResultOfNonLinear
        {
            get { return _ResultOfNonLinear; }
            set { _ResultOfNonLinear = value; }
        }
    }

    /// <summary>
    /// Adds nothing to its base; all its members come from PressureSetPointResult with
    /// IPConverterSetPointData as the cycle type.
    /// </summary>
    public class IPConvertersSetPointFinalResult : PressureSetPointResult<IPConverterSetPointData>
    {
        
    }

    /// <summary>
    /// Unlike the other results, this class has no base and keeps its cycles in ProcessData. The
    /// Min/Max differential-gap fields summarise those cycles, and the three bool pass flags
    /// default to false, so a new instance reads as failed on each check until they are set.
    /// </summary>
    public class PressureSwitchSetPointFinalResult
    {
        private int _Index;
        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        private double? _SetPoint;
        public double? SetPoint
        {
            get { return _SetPoint; }
            set { _SetPoint = value; }
        }

        /// <summary>
        /// Not initialised, so ProcessData is null on a new instance; code that iterates it must
        /// assign a list first or check for null.
        /// </summary>
        public List<RoundTripPressureSwitchSetPointData> ProcessData { get; set; }

        private double? _HighSwitchingAverageValue;
        public double? HighSwitchingAverageValue
        {
            get { return _HighSwitchingAverageValue; }
            set { _HighSwitchingAverageValue = value; }
        }

        private double? _LowSwitchingAverageValue;
        public double? LowSwitchingAverageValue
        {
            get { return _LowSwitchingAverageValue; }
            set { _LowSwitchingAverageValue = value; }
        }

        private double? _SetPointTolerance;
        public double? SetPointTolerance
        {
            get { return _SetPointTolerance; }
            set { _SetPointTolerance = value; }
        }

        private double? _SetPointDeviation;
        public double? SetPointDeviation
        {
            get { return _SetPointDeviation; }
            set { _SetPointDeviation = value; }
        }

        private double? _SetPointDeviationPercent;
        public double? SetPointDeviationPercent
        {
            get { return _SetPointDeviationPercent; }
            set { _SetPointDeviationPercent = value; }
        }

        /// <summary>
        /// SetPointDevistionMaxValue is a separate field from SetPointDeviation and its percent;
        /// nothing here derives it from the per-cycle records in ProcessData.
        /// </summary>
        private double? _SetPointDevistionMaxValue;
        public double? SetPointDevistionMaxValue
        {
            get { return _SetPointDevistionMaxValue; }
            set { _SetPointDevistionMaxValue = value; }
        }

        private double? _HighSwitchingRepeatabilityError;
        public double? HighSwitchingRepeatabilityError
        {
            get { return _HighSwitchingRepeatabilityError; }
            set { _HighSwitchingRepeatabilityError = value; }
        }

        private double? _HighSwitchingRepeatabilityErrorPercent;
        public double? HighSwitchingRepeatabilityErrorPercent
        {
            get { return _HighSwitchingRepeatabilityErrorPercent; }
            set { _HighSwitchingRepeatabilityErrorPercent = value; }
        }

        private double? _LowSwitchingRepeatabilityError;
        public double? LowSwitchingRepeatabilityError
        {
            get { return _LowSwitchingRepeatabilityError; }
            set { _LowSwitchingRepeatabilityError = value; }
        }

        private double? _LowSwitchingRepeatabilityErrorPercent;
        public double? LowSwitchingRepeatabilityErrorPercent
        {
            get { return _LowSwitchingRepeatabilityErrorPercent; }
            set { _LowSwitchingRepeatabilityErrorPercent = value; }
        }

        /// <summary>
        /// DifferentialGapMin and DifferentialGapPercentMin start as NaN, while DifferentialGapMax
        /// and DifferentialGapPercentMax below start null, so a fresh instance has HasValue true on
        /// the two minima and false on the two maxima.
        /// </summary>
        private double? _DifferentialGapMin = double.NaN;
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

        private double? _DifferentialGapMax;
        public double? DifferentialGapMax
        {
            get { return _DifferentialGapMax; }
            set { _DifferentialGapMax = value; }
        }

        private double? _DifferentialGapPercentMax;
        public double? DifferentialGapPercentMax
        {
            get { return _DifferentialGapPercentMax; }
            set { _DifferentialGapPercentMax = value; }
        }

        /// <summary>
        /// Plain bools, so each defaults to false and cannot express 'not evaluated';
        /// RoundTripPressureSwitchSetPointData.Passed, by contrast, is nullable.
        /// </summary>
        public bool IsSetPointDeviationPass { get; set; }
        public bool IsRepeatabilityErrorPass { get; set; }
        public bool IsSwitchingErrorPass { get; set; }

        /// <summary>
        /// Resets the four differential-gap summary fields to NaN and leaves every other field and
        /// ProcessData untouched. Afterwards the two maxima hold NaN rather than the null a new
        /// instance has, so HasValue is true on all four.
        /// </summary>
        public void ClearTestData()
        {
            // The chained assignment runs right to left through each setter, so
            // DifferentialGapPercentMax is set first and DifferentialGapMin last, all to NaN.
            DifferentialGapMin = DifferentialGapPercentMin = DifferentialGapMax = DifferentialGapPercentMax = double.NaN;
        }
    }

    /// <summary>
    /// Adds no members and only binds PressureSetPointResult to
    /// TransmitterPressureGaugeSetPointData.
    /// </summary>
    public class TransmitterPressureGaugeSetPointResult : PressureSetPointResult<TransmitterPressureGaugeSetPointData>
    { }

    /// <summary>
    /// Properties are declared before their backing fields, which sit at the end of the class; both
    /// verdicts start as TestItemState.Testing and both maxima start null.
    /// </summary>
    public class ElectricContactPressureGaugeSetPointResult : PressureSetPointResult<ElectricContactPressureGaugeSetPointData>
    {
        /// <summary>
        /// MaxSetPointDeviation is stored, not computed from the per-cycle SetPointDeviation values
        /// of ElectricContactPressureGaugeSetPointData, some of which may still be NaN.
        /// </summary>
        public double? MaxSetPointDeviation
        {
            get { return _MaxSetPointDeviation; }
            set { _MaxSetPointDeviation = value; }
        }

        public double? MaxDifferentialGap
        {
            get { return _MaxDifferentialGap; }
            set { _MaxDifferentialGap = value; }
        }

        public TestItemState ResultOfSetPointDeviation
        {
            get { return _ResultOfSetPointDeviation; }
            set { _ResultOfSetPointDeviation = value; }
        }

        public TestItemState ResultOfDifferentialGap
        {
            get { return _ResultOfDifferentialGap; }
            set { _ResultOfDifferentialGap = value; }
        }

        private double? _MaxSetPointDeviation;
        private double? _MaxDifferentialGap;
        private TestItemState _ResultOfSetPointDeviation = TestItemState.Testing;
        private TestItemState _ResultOfDifferentialGap = TestItemState.Testing;
    }

    /// <summary>
    /// Carries the same three tapped-change members as PrecisionDialPressureGaugeSetPointResult but
    /// no non-linearity fields; the two derive from PressureSetPointResult with different type
    /// arguments and share no members, so a change to one is not reflected in the other.
    /// </summary>
    public class DialPressureGaugeSetPointResult : PressureSetPointResult<DialPressureGaugeSetPointData>
    {
        private double? _MaxTappingChanges;
        public double? MaxTappingChanges
        {
            get { return _MaxTappingChanges; }
            set { _MaxTappingChanges = value; }
        }

        private double? _MaxTappedChangesPercent;
        public double? MaxTappedChangesPercent
        {
            get { return _MaxTappedChangesPercent; }
            set { _MaxTappedChangesPercent = value; }
        }

        private TestItemState _ResultOfTappedChanges = TestItemState.Testing;
        public TestItemState ResultOfTappedChanges
        {
            get { return _ResultOfTappedChanges; }
            set { _ResultOfTappedChanges = value; }
        }
    }

    /// <summary>
    /// Adds last-time ascending and descending readings and stability errors; ResultOfStability
    /// starts as TestItemState.NotTesting, unlike the Testing default most other verdicts here use.
    /// </summary>
    public class DigitalPressureGaugeSetPointFinalResult : PressureSetPointResult<DigitalPressureGaugeSetPointData>
    {
        private double? _AscUUTValueLastTime;
        public double? AscUUTValueLastTime
        {
            get { return _AscUUTValueLastTime; }
            set { _AscUUTValueLastTime = value; }
        }

        private double? _DescUUTValueLastTime;
        public double? DescUUTValueLastTime
        {
            get { return _DescUUTValueLastTime; }
            set { _DescUUTValueLastTime = value; }
        }

        private double? _AscStabilityError;
        public double? AscStabilityError
        {
            get { return _AscStabilityError; }
            set { _AscStabilityError = value; }
        }

        private double? _DescStabilityError;
        public double? DescStabilityError
        {
            get { return _DescStabilityError; }
            set { _DescStabilityError = value; }
        }

        /// <summary>
        /// MaxStabilityValueError is stored separately from AscStabilityError and
        /// DescStabilityError; nothing here picks the larger of the two.
        /// </summary>
        private double? _MaxStabilityValueError;
        public double? MaxStabilityValueError
        {
            get { return _MaxStabilityValueError; }
            set { _MaxStabilityValueError = value; }
        }

        private double? _MaxStabilityValueErrorPercent;
        public double? MaxStabilityValueErrorPercent
        {
            get { return _MaxStabilityValueErrorPercent; }
            set { _MaxStabilityValueErrorPercent = value; }
        }

        private TestItemState _ResultOfStability = TestItemState.NotTesting;
        public TestItemState ResultOfStability
        {
            get { return _ResultOfStability; }
            set { _ResultOfStability = value; }
        }
    }


    /// <summary>
    /// Pairs with PressureSwitchSetPointData and holds maxima of the set-point and dead-band
    /// deviations with their percents; both verdicts start as TestItemState.Testing.
    /// </summary>
    public class SwitchPressureSetPointResult : PressureSetPointResult<PressureSwitchSetPointData>
    {
        private double? _MaxSetPointDeviation;
        public double? MaxSetPointDeviation
        {
            get { return _MaxSetPointDeviation; }
            set { _MaxSetPointDeviation = value; }
        }

        private double? _MaxSetPointDeviationPercent;
        public double? MaxSetPointDeviationPercent
        {
            get { return _MaxSetPointDeviationPercent; }
            set { _MaxSetPointDeviationPercent = value; }
        }

        private double? _MaxSetPointDeadBandDeviation;
        public double? MaxSetPointDeadBandDeviation
        {
            get { return _MaxSetPointDeadBandDeviation; }
            set { _MaxSetPointDeadBandDeviation = value; }
        }

        private double? _MaxSetPointDeadBandDeviationPercent;
        public double? MaxSetPointDeadBandDeviationPercent
        {
            get { return _MaxSetPointDeadBandDeviationPercent; }
            set { _MaxSetPointDeadBandDeviationPercent = value; }
        }

        private TestItemState _ResultOfSetPointDeviation = TestItemState.Testing;
        public TestItemState ResultOfSetPointDeviation
        {
            get { return _ResultOfSetPointDeviation; }
            set { _ResultOfSetPointDeviation = value; }
        }

        private TestItemState _ResultOfSetPointDeadBand = TestItemState.Testing;
        public TestItemState ResultOfSetPointDeadBand
        {
            get { return _ResultOfSetPointDeadBand; }
            set { _ResultOfSetPointDeadBand = value; }
        }
    }
}
