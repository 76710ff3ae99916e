/*
 * Combines a pressure gauge's calibration results at one set point across the cycles stored in a
 * list of round-trip records. Calculate has each record compute its own errors first, then derives
 * tolerances from the test data and takes the largest reading, hysteresis and tapping errors over
 * all records. It also averages the ascending and descending readings, picks the gauge value at
 * the worst error, and sets the pass flags that IsPass combines. Two-pointer values are computed
 * for sub-types other than 机车_压力表, and black-pointer statistics for 工程机械_灵敏度试验机. Each numeric
 * result has a display string formatted from the gauge's Resolution and EstimatedAccuracy.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using Cal2.MetrologyBase;
using System.Linq;
using static System.Math;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Holds one record per measurement cycle and the values rolled up from them. The verdict flags
    /// are only meaningful after Calculate has run.
    /// </summary>
    [Serializable]
    public class LocomotivePressureGaugeSetPointFinalResult : SetPointFinalResult
    {
        /// <summary>
        /// Backing list of per-cycle records. Position 0, 1 and 2 are what CycleData1, CycleData2
        /// and CycleData3 return.
        /// </summary>
        private ObservableCollection<RoundTripLocomotivePressureGaugeSetPointData> _SetPointDataList; 
        /// <summary>
        /// Calculate later casts the stored test data to JJG193_2007_TestData, so that is the type
        /// it must be. The list starts empty rather than null, so the loops in Calculate, ValidData
        /// and ClearTestData can run without a null check.
        /// </summary>
        public LocomotivePressureGaugeSetPointFinalResult(TestDataBase testdata)
        {
            TestData = testdata; 
            SetPointDataList = new ObservableCollection<RoundTripLocomotivePressureGaugeSetPointData>();

        }

        /// <summary>
        /// Setting this replaces the whole collection and raises change notification under this
        /// name. The CycleData accessors and the indexer always read whatever list is current.
        /// </summary>
        public ObservableCollection<RoundTripLocomotivePressureGaugeSetPointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue(ref _SetPointDataList, value, "SetPointDataList"); }
        }

        /// <summary>
        /// First cycle's record, or null when the list is empty. Calculate reads its tolerance from
        /// this record.
        /// </summary>
        public RoundTripLocomotivePressureGaugeSetPointData CycleData1
        {
            get
            {
                return GetSetPointData(0);
            }
        }

        /// <summary>
        /// Second cycle's record, or null when the list holds fewer than two entries.
        /// </summary>
        public RoundTripLocomotivePressureGaugeSetPointData CycleData2
        {
            get
            {
                return GetSetPointData(1);
            }
        }

        /// <summary>
        /// Third cycle's record, or null when the list holds fewer than three entries.
        /// </summary>
        public RoundTripLocomotivePressureGaugeSetPointData CycleData3
        {
            get
            {
                return GetSetPointData(2);
            }
        }

        /// <summary>
        /// Largest-magnitude two-pointer indication error over all records. Only the non-机车_压力表
        /// branch of Calculate sets it, and ClearResultData resets it to NaN.
        /// </summary>
        private double _MaxTwoPointerReadingError;
        public double MaxTwoPointerReadingError
        {
            get { return _MaxTwoPointerReadingError; }
            set { SetPropertyValue(ref _MaxTwoPointerReadingError, value, "MaxTwoPointerReadingError"); }
        }

        private string _MaxTwoPointerReadingErrorString;

        public string MaxTwoPointerReadingErrorString
        {
            get { return _MaxTwoPointerReadingErrorString; }
            set { SetPropertyValue(ref _MaxTwoPointerReadingErrorString, value, "MaxTwoPointerReadingErrorString"); }
        }
        /// <summary>
        /// Per-point reading tolerance taken from the test data for the first cycle. It is the base
        /// from which the hysteresis, tapping and two-pointer tolerances are all derived.
        /// </summary>
        private double _ToleranceOfReading;
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading"); }
        }


        /// <summary>
        /// Display form made of "±" followed by the tolerance padded to the test data's
        /// UUTDecimalDigits.
        /// </summary>
        private string _ToleranceOfReadingString;
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { SetPropertyValue(ref _ToleranceOfReadingString, value, "ToleranceOfReadingString"); }
        }



        /// <summary>
        /// Absolute value of the reading tolerance. For example, a reading tolerance of 0.016 gives
        /// a hysteresis tolerance of 0.016.
        /// </summary>
        private double _ToleranceOfHysteresisError;
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError"); }
        }

        private string _ToleranceOfHysteresisErrorString;

        public string ToleranceOfHysteresisErrorString
        {
            get { return _ToleranceOfHysteresisErrorString; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorString, value, "ToleranceOfHysteresisErrorString"); }
        }

        /// <summary>
        /// Half the hysteresis tolerance. With a hysteresis tolerance of 0.016, this is 0.008 after
        /// rounding to 8 decimals.
        /// </summary>
        private double _ToleranceOfTappedChanges;
        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set { SetPropertyValue(ref _ToleranceOfTappedChanges, value, "ToleranceOfTappedChanges"); }
        }

        private string _ToleranceOfTappedChangesString;
        public string ToleranceOfTappedChangesString
        {
            get { return _ToleranceOfTappedChangesString; }
            set { SetPropertyValue(ref _ToleranceOfTappedChangesString, value, "ToleranceOfTappedChangesString"); }
        }

        /// <summary>
        /// Equals the absolute reading tolerance. Its string uses plain ToString instead of digit
        /// padding.
        /// </summary>
        private double _ToleranceOfTwoPointerReading;

        public double ToleranceOfTwoPointerReading
        {
            get { return _ToleranceOfTwoPointerReading; }
            set { SetPropertyValue(ref _ToleranceOfTwoPointerReading, value, "ToleranceOfTwoPointerReading"); }
        }

        private string _ToleranceOfTwoPointerReadingString;
        public string ToleranceOfTwoPointerReadingString
        {
            get { return _ToleranceOfTwoPointerReadingString; }
            set { SetPropertyValue(ref _ToleranceOfTwoPointerReadingString, value, "ToleranceOfTwoPointerReadingString"); }
        }

        /// <summary>
        /// Written only by the non-机车_压力表 branch of Calculate. ClearResultData resets it to false.
        /// </summary>
        private bool _IsTwoPointerIndicationErrorPass;
        /// <summary>
        ///     双针压力计双针位置误差
        /// </summary>
        public bool IsTwoPointerIndicationErrorPass
        {
            get { return _IsTwoPointerIndicationErrorPass; }
            set { SetPropertyValue(ref _IsTwoPointerIndicationErrorPass, value, "IsTwoPointerIndicationErrorPass"); }
        }

        /// <summary>
        /// Combines the verdict flags as they stood at the last Calculate. The 机车_压力表 sub-type
        /// ignores the two-pointer flag, and every other sub-type also requires it.
        /// </summary>
        public override bool IsPass
        {
            get
            {
                // This test matches the branch in Calculate that decides whether two-pointer
                // values are computed at all. The two must be changed together.
                if (TestData.UUTInfo.UUTType != null && TestData.UUTInfo.SubUUTType.UUTTypeID == (int) JJG193_2007_UUTType.机车_压力表)
                {
                    if (IsReadingErrorPass && IsHysteresisErrorPass && IsTappedErrorPass)
                        return true;
                    else
                        return false;
                }
                else
                {
                    if (IsReadingErrorPass && IsHysteresisErrorPass && IsTappedErrorPass && IsTwoPointerIndicationErrorPass)
                        return true;
                    else
                        return false;
                }
            }
        }

        /// <summary>
        /// Rounded mean ascending black-pointer reading. It is filled only when the sub-type is
        /// 工程机械_灵敏度试验机.
        /// </summary>
        private double _BlackAscAverageValue;
        public double BlackAscAverageValue
        {
            get { return _BlackAscAverageValue; }
            set { SetPropertyValue(ref _BlackAscAverageValue, value, "BlackAscAverageValue"); }
        }

        private string _BlackAscAverageValueString;
        /// <summary>
        /// 上升黑针的平均值
        /// </summary>
        public string BlackAscAverageValueString
        {
            get { return _BlackAscAverageValueString; }
            set { SetPropertyValue(ref _BlackAscAverageValueString, value, "BlackAscAverageValueString"); }
        }

        /// <summary>
        /// Rounded mean descending black-pointer reading. It is filled in the same branch as the
        /// ascending one.
        /// </summary>
        private double _BlackDescAverageValue;
        public double BlackDescAverageValue
        {
            get { return _BlackDescAverageValue; }
            set { SetPropertyValue(ref _BlackDescAverageValue, value, "BlackDescAverageValue"); }
        }

        private string _BlackDescAverageValueString;
        /// <summary>
        ///     下降黑针的平均值
        /// </summary>
        public string BlackDescAverageValueString
        {
            get { return _BlackDescAverageValueString; }
            set { SetPropertyValue(ref _BlackDescAverageValueString, value, "BlackDescAverageValueString"); }
        }

        private double _BlackAverageValueOfAscDescAverage;
        /// <summary>
        ///     上升下降平均黑针的平均值
        /// </summary>
        public double BlackAverageValueOfAscDescAverage
        {
            get { return _BlackAverageValueOfAscDescAverage; }
            set { SetPropertyValue(ref _BlackAverageValueOfAscDescAverage, value, "BlackAverageValueOfAscDescAverage"); }
        }

        private string _BlackAverageValueOfAscDescAverageString;

        public string BlackAverageValueOfAscDescAverageString
        {
            get { return _BlackAverageValueOfAscDescAverageString; }
            set { SetPropertyValue(ref _BlackAverageValueOfAscDescAverageString, value, "BlackAverageValueOfAscDescAverageString"); }
        }

        /// <summary>
        /// Black-pointer gauge value chosen on the ascending side at the record with the largest
        /// black reading error.
        /// </summary>
        private double _BlackAscUUTValueAtMaxError;
        /// <summary>
        ///     上升各点绝对值最大的黑针值
        /// </summary>
        public double BlackAscUUTValueAtMaxError
        {
            get { return _BlackAscUUTValueAtMaxError; }
            set { SetPropertyValue(ref _BlackAscUUTValueAtMaxError, value, "BlackAscUUTValueAtMaxError"); }
        }

        private string _BlackAscUUTValueAtMaxErrorString;
        public string BlackAscUUTValueAtMaxErrorString
        {
            get { return _BlackAscUUTValueAtMaxErrorString; }
            set { _BlackAscUUTValueAtMaxErrorString = value; }
        }

        /// <summary>
        /// Black-pointer gauge value chosen on the descending side at the same record.
        /// </summary>
        private double _BlackDescUUTValueAtMaxError;
        /// <summary>
        ///     下降各点绝对值最大的黑针值
        /// </summary>
        public double BlackDescUUTValueAtMaxError
        {
            get { return _BlackDescUUTValueAtMaxError; }
            set { SetPropertyValue(ref _BlackDescUUTValueAtMaxError, value, "BlackDescUUTValueAtMaxError"); }
        }

        private string _BlackDescUUTValueAtMaxErrorString;
        /// <summary>
        ///     下降各点绝对值最大的黑针值
        /// </summary>
        public string BlackDescUUTValueAtMaxErrorString
        {
            get { return _BlackDescUUTValueAtMaxErrorString; }
            set { _BlackDescUUTValueAtMaxErrorString = value; }
        }

        /// <summary>
        /// Black-pointer gauge value at the worst candidate among that record's readings. Which
        /// candidates qualify depends on the tapping rule in Calculate.
        /// </summary>
        private double _BlackUUTValueAtMaxError;
        /// <summary>
        ///     绝对值最大的黑针值
        /// </summary>
        public double BlackUUTValueAtMaxError
        {
            get { return _BlackUUTValueAtMaxError; }
            set { SetPropertyValue(ref _BlackUUTValueAtMaxError, value, "BlackUUTValueAtMaxError"); }
        }

        private string _BlackUUTValueAtMaxErrorString;
        public string BlackUUTValueAtMaxErrorString
        {
            get { return _BlackUUTValueAtMaxErrorString; }
            set { _BlackUUTValueAtMaxErrorString = value; }
        }

        /// <summary>
        /// Absolute difference of the rounded ascending and descending black averages, not of the
        /// unrounded ones.
        /// </summary>
        private double _BlackAscDescAverageDiffValue;
        /// <summary>
        /// 上升下降黑针差值
        /// </summary>
        public double BlackAscDescAverageDiffValue
        {
            get { return _BlackAscDescAverageDiffValue; }
            set { SetPropertyValue(ref _BlackAscDescAverageDiffValue, value, "BlackAscDescAverageDiffValue"); }
        }

        private string _BlackAscDescAverageDiffValueString;
        public string BlackAscDescAverageDiffValueString
        {
            get { return _BlackAscDescAverageDiffValueString; }
            set { SetPropertyValue(ref _BlackAscDescAverageDiffValueString, value, "BlackAscDescAverageDiffValueString"); }
        }


        /// <summary>
        /// Returns true whenever it runs to the end. Empty input ends in an exception instead,
        /// because LINQ Average throws on an empty sequence. The order is fixed: records first,
        /// then tolerances, maxima, averages and worst-point values, then the flags, then Passed.
        /// </summary>
        public override bool Calculate()
        {
            // Both flags are cleared first, so a run that throws part way leaves them null rather
            // than holding the previous verdict.
            Passed = null;
            IsValidData = null;

            //步骤2: 计算各点的示值误差
            foreach (var pData in SetPointDataList)
            {
                // Each record must compute its errors before anything below reads ReadingError,
                // HysteresisError, TappedChanges and their black counterparts.
                pData.Calculate();
            }

            // Both casts are preconditions. With any other type, `as` yields null, and the next
            // member access throws.
            var td = TestData as JJG193_2007_TestData;
            var jjgUUTInfo = td.UUTInfo as LocomotivePressureGaugeInfo;
            // The tolerance comes from the first cycle alone, so at least one record must exist
            // before this line.
            ToleranceOfReading = td.GetSingleSetPointTolerance(CycleData1);
            ToleranceOfReadingString = "±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(ToleranceOfReading, td.UUTDecimalDigits);
         
            ToleranceOfHysteresisError = Abs(ToleranceOfReading);
            ToleranceOfHysteresisErrorString = DecimalDigitsRound.TailComplementZeroToCertainDigits(ToleranceOfHysteresisError, td.UUTDecimalDigits);

            // Halving is the only arithmetic here. For example, 0.015 / 2 gives 0.0075.
            ToleranceOfTappedChanges = Round(ToleranceOfHysteresisError / 2, 8); //本方法自身不会导致数值圆整问题

            ToleranceOfTappedChangesString = DecimalDigitsRound.TailComplementZeroToCertainDigits(ToleranceOfTappedChanges, td.UUTDecimalDigits);

            // For the 机车_压力表 sub-type, only the main pointer's errors count.
            if (TestData.UUTInfo.UUTType != null && TestData.UUTInfo.SubUUTType.UUTTypeID == (int) JJG193_2007_UUTType.机车_压力表)
            {
                //判定时用数值 最大示值误差
                MaxReadingError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData => pData.ReadingError).ToList());
                // The numeric maximum stays unrounded for the pass check below. Only the string is
                // rounded to the gauge resolution.
                MaxReadingErrorString = DecimalDigitsRound.RoundDataByResolution(MaxReadingError, jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);

                MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData => pData.HysteresisError).ToList());
                MaxHysteresisErrorString = DecimalDigitsRound.RoundDataByResolution(MaxHysteresisError, jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);

                MaxTappingError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData => pData.TappedChanges).ToList());
                MaxTappingErrorString = DecimalDigitsRound.RoundDataByResolution(MaxTappingError, jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);
            }
            else
            {
                // For other sub-types, each record first contributes the larger-magnitude of its
                // main and black errors, and then the maximum is taken across records. Take
                // records with errors (0.004, −0.007) and (0.006, 0.002). They give −0.007 and
                // 0.006, so the overall maximum has magnitude 0.007.
                ToleranceOfTwoPointerReading = Abs(ToleranceOfReading); //本方法自身不会导致数值圆整问题; 
                ToleranceOfTwoPointerReadingString = ToleranceOfTwoPointerReading.ToString();
                MaxReadingError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData => PressureDataCalculator.GetAbsMaxValue(new List<double>()
                {
                    pData.ReadingError, pData.BlackReadingError
                })).ToList());
                MaxReadingErrorString = DecimalDigitsRound.RoundDataByResolution(MaxReadingError, jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);

                MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData => PressureDataCalculator.GetAbsMaxValue(new List<double>()
                {
                    pData.HysteresisError, pData.BlackHysteresisError
                })).ToList());
                MaxHysteresisErrorString = DecimalDigitsRound.RoundDataByResolution(MaxHysteresisError, jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);

                MaxTappingError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData => PressureDataCalculator.GetAbsMaxValue(new List<double>()
                {
                    pData.TappedChanges, pData.BlackTappedChanges
                })).ToList());
                MaxTappingErrorString = DecimalDigitsRound.RoundDataByResolution(MaxTappingError, jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);


                // Two-pointer error has no black counterpart, so it is taken per record directly.
                MaxTwoPointerReadingError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData => pData.TwoPointerIndicationError).ToList());
                MaxTwoPointerReadingErrorString = DecimalDigitsRound.RoundDataByResolution(MaxTwoPointerReadingError, jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);

                // Compared on magnitude, so a negative maximum passes if its size is within
                // tolerance.
                IsTwoPointerIndicationErrorPass = Abs(MaxTwoPointerReadingError) <= ToleranceOfTwoPointerReading;
            }

            // Error plus SetPoint is the indicated reading, so this averages the ascending
            // readings. Signed errors must cancel between cycles. With SetPoint 1.0 and ascending
            // errors 0.01, −0.01 and 0.02, the mean is about 1.00667 before rounding.
            var roundAscAverage = SetPointDataList.Average(pData => pData.AscReadingError + SetPoint); //不能使用绝对值
            // The rounded number is stored, and the string is formatted from that rounded value.
            AscAverageValue = DecimalDigitsRound.RoundDoubleDataByResolution(roundAscAverage, jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);
            AscAverageValueString = DecimalDigitsRound.RoundDataByResolution(AscAverageValue, jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);

            var roundDescAverage = SetPointDataList.Average(pData => pData.DescReadingError + SetPoint);
            DescAverageValue = DecimalDigitsRound.RoundDoubleDataByResolution(roundDescAverage, jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);
            DescAverageValueString = DecimalDigitsRound.RoundDataByResolution(DescAverageValue,
                jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);

            // Uses the unrounded ascending and descending averages, so resolution rounding happens
            // only once. For example, 1.00667 and 0.99667 give 1.00167, which is then rounded.
            var allSetpointAscDescAverage = (roundAscAverage + roundDescAverage) / 2;
            AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDoubleDataByResolution(allSetpointAscDescAverage, jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);
            AverageValueOfAscDescAverageString = DecimalDigitsRound.RoundDataByResolution(
                AverageValueOfAscDescAverage, jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);

            // The difference is taken from the already-rounded averages, so it matches the values
            // shown to the user.
            AscDescAverageDiffValue = Abs(AscAverageValue - DescAverageValue);
            AscDescAverageDiffValueString = DecimalDigitsRound.RoundDataByResolution(
                AscDescAverageDiffValue, jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);

            //上升示值误差就按照上升下降各自最大示值误差点记录
            var maxErrorPoint = SetPointDataList.OrderByDescending(t => Abs(t.ReadingError)).FirstOrDefault();
            // The four readings of that record, sorted by error magnitude. Stable sorting keeps
            // the array order on ties: ascending before descending, and not-tapped before tapped.
            var ascDescNotTappedOrTappedList = new[]
            {
                new { UUTValue = maxErrorPoint.AscNotTappedValue, Error = maxErrorPoint.AscNotTappedReadingError, IsAsc = true, IsTapped = false },
                new { UUTValue = maxErrorPoint.AscTappedValue, Error = maxErrorPoint.AscTappedReadingError, IsAsc = true, IsTapped = true },
                new { UUTValue = maxErrorPoint.DescNotTappedValue, Error = maxErrorPoint.DescNotTappedReadingError, IsAsc = false, IsTapped = false },
                new { UUTValue = maxErrorPoint.DescTappedValue, Error = maxErrorPoint.DescTappedReadingError, IsAsc = false, IsTapped = true },
            }.OrderByDescending(t => Abs(t.Error));

            var profile = td.Profile as PressureCalibrationProfile;
            // With tapping enabled and the relative method for not-tapped error, the worst
            // candidate on each side may be a not-tapped reading. Otherwise only tapped readings
            // count.
            if (profile.IsTapping && td.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.RelativeReadingError)
            {
                AscUUTValueAtMaxError = ascDescNotTappedOrTappedList.First(t => t.IsAsc).UUTValue;
                DescUUTValueAtMaxError = ascDescNotTappedOrTappedList.First(t => !t.IsAsc).UUTValue;
                UUTValueAtMaxError = ascDescNotTappedOrTappedList.First().UUTValue;
            }
            else
            {
                // Without that combination, both sides report the tapped readings of the worst
                // record.
                AscUUTValueAtMaxError = maxErrorPoint.AscTappedValue;
                DescUUTValueAtMaxError = maxErrorPoint.DescTappedValue;
                // The overall value is whichever tapped reading, ascending or descending, has the
                // larger error magnitude.
                UUTValueAtMaxError = ascDescNotTappedOrTappedList.First(t => t.IsTapped).UUTValue;
            }

            AscUUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(AscUUTValueAtMaxError,
                jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);
            DescUUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(DescUUTValueAtMaxError,
                jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);
            UUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(UUTValueAtMaxError,
                jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);

            //判断该UUT类型
            if (TestData.UUTInfo.UUTType != null && td.UUTInfo.SubUUTType.UUTTypeID == (int)JJG193_2007_UUTType.工程机械_灵敏度试验机)
            {
                // Same signed averaging as the main pointer, using black reading errors.
                var roundAscBlackAverage = SetPointDataList.Average(pData => pData.AscBlackReadingError + SetPoint); //不能使用绝对值
                BlackAscAverageValue = DecimalDigitsRound.RoundDoubleDataByResolution(roundAscBlackAverage,
                    jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);
                BlackAscAverageValueString = DecimalDigitsRound.RoundDataByResolution(BlackAscAverageValue,
                    jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);

                var roundDescBlackAverage = SetPointDataList.Average(pData => pData.DescBlackReadingError + SetPoint);
                BlackDescAverageValue = DecimalDigitsRound.RoundDoubleDataByResolution(roundDescBlackAverage,
                    jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);
                BlackDescAverageValueString = DecimalDigitsRound.RoundDataByResolution(BlackDescAverageValue,
                    jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);

                // As with the main pointer, the unrounded black averages are combined before a
                // single rounding.
                var allblackSetpointAscDescAverage = (roundAscBlackAverage + roundDescBlackAverage) / 2;
                BlackAverageValueOfAscDescAverage = DecimalDigitsRound.RoundDoubleDataByResolution(allblackSetpointAscDescAverage,
                    jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);
                BlackAverageValueOfAscDescAverageString = DecimalDigitsRound.RoundDataByResolution(BlackAverageValueOfAscDescAverage,
                    jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);

                BlackAscDescAverageDiffValue = Abs(BlackAscAverageValue - BlackDescAverageValue);
                BlackAscDescAverageDiffValueString = DecimalDigitsRound.RoundDataByResolution(BlackAscDescAverageDiffValue,
                    jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);

                //黑针示值误差就按照上升下降各自最大示值误差点记录
                var blackMaxErrorPoint = SetPointDataList.OrderByDescending(t => Abs(t.BlackReadingError)).FirstOrDefault();
                // Built and sorted the same way as the main-pointer candidates, with the same tie
                // order.
                var blackAscDescNotTappedOrTappedList = new[]
                {
                    new { UUTValue = blackMaxErrorPoint.AscNotTappedBlackValue, Error = blackMaxErrorPoint.AscNotTappedBlackReadingError, IsAsc = true, IsTapped = false },
                    new { UUTValue = blackMaxErrorPoint.AscTappedBlackValue, Error = blackMaxErrorPoint.AscTappedBlackReadingError, IsAsc = true, IsTapped = true },
                    new { UUTValue = blackMaxErrorPoint.DescNotTappedBlackValue, Error = blackMaxErrorPoint.DescNotTappedBlackReadingError, IsAsc = false, IsTapped = false },
                    new { UUTValue = blackMaxErrorPoint.DescTappedBlackValue, Error = blackMaxErrorPoint.DescTappedBlackReadingError, IsAsc = false, IsTapped = true },
                }.OrderByDescending(t => Abs(t.Error));

                // Uses the same tapping rule as the main pointer, so both selections follow one
                // setting.
                if (profile.IsTapping && td.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.RelativeReadingError)
                {
                    BlackAscUUTValueAtMaxError = blackAscDescNotTappedOrTappedList.First(t => t.IsAsc).UUTValue;
                    BlackDescUUTValueAtMaxError = blackAscDescNotTappedOrTappedList.First(t => !t.IsAsc).UUTValue;
                    BlackUUTValueAtMaxError = blackAscDescNotTappedOrTappedList.First().UUTValue;
                }
                else
                {
                    BlackAscUUTValueAtMaxError = blackMaxErrorPoint.AscTappedBlackValue;
                    BlackDescUUTValueAtMaxError = blackMaxErrorPoint.DescTappedBlackValue;
                    BlackUUTValueAtMaxError = blackAscDescNotTappedOrTappedList.First(t => t.IsTapped).UUTValue;
                }

                BlackAscUUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(BlackAscUUTValueAtMaxError,
                    jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);
                BlackDescUUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(BlackDescUUTValueAtMaxError,
                    jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);
                BlackUUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(BlackUUTValueAtMaxError,
                    jjgUUTInfo.Resolution, jjgUUTInfo.EstimatedAccuracy);
            }

            //步骤3：计算是否合格
            IsReadingErrorPass = Abs(MaxReadingError) <= ToleranceOfReading;
            IsHysteresisErrorPass = Abs(MaxHysteresisError) <= ToleranceOfHysteresisError;
            IsTappedErrorPass = Abs(MaxTappingError) <= ToleranceOfTappedChanges;

            // Must come last, because IsPass reads the flags set just above.
            Passed = IsPass;

            return true;
        }

        /// <summary>
        /// Clears the combined results before the per-record data, so nothing derived survives from
        /// values that are being erased.
        /// </summary>
        public override void ClearTestData()
        {
            ClearResultData();
            foreach (var pData in SetPointDataList)
            {
                pData.ClearTestData();
            }
        }

        /// <summary>
        /// Runs the base reset first, then resets the two-pointer values. NaN marks the maximum as
        /// not yet computed, and the flag goes to false.
        /// </summary>
        public override void ClearResultData()
        {
            base.ClearResultData();
            Passed = null;
            IsValidData = null;

          
            MaxTwoPointerReadingError = Double.NaN;
            MaxTwoPointerReadingErrorString = "";
          
            IsTwoPointerIndicationErrorPass = false;
        }

        /// <summary>
        /// Stops at the first invalid record, so later records are not checked. An empty list
        /// counts as valid.
        /// </summary>
        public override bool ValidData()
        {
            bool valid = true;

            foreach (var pData in SetPointDataList)
            {
                if (!pData.ValidData())
                {
                    valid = false;
                    break;
                }
            }

            IsValidData = valid;

            // The cast cannot fail, because IsValidData was assigned a non-null value on the line
            // above.
            return (bool)IsValidData;
        }

        /// <summary>
        /// Indexer form of GetSetPointData, with the same null result for out-of-range positions.
        /// </summary>
        public RoundTripLocomotivePressureGaugeSetPointData this[int cycleIndex]
        {
            get
            {
                return GetSetPointData(cycleIndex);
            }
        }

        /// <summary>
        /// Returns null when the list is null or the position is at or past Count, so callers and
        /// the CycleData properties must handle null.
        /// </summary>
        public RoundTripLocomotivePressureGaugeSetPointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null || cycleIndex >= SetPointDataList.Count)
                return null;

            return SetPointDataList[cycleIndex];
        }
    }
}
