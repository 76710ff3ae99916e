/*
 * Stores a pressure switch's inspection results and derives the set-point deviation, repeatability
 * and switching-differential verdicts from per-round switching readings. CalculateAllSetpoints
 * drives the work in a fixed order. It clears each set point's earlier results and calls
 * CalculateToleranceOfPressureData to turn the instrument's accuracy and gap limits into
 * tolerances held on this object. It then runs CalculateSingleSetPoint on every entry of
 * PressureDataResult and reduces the per-set-point figures into the maxima and Pass/NoPass states
 * of each test item. Every calculation reads the span from Profile, which must be a
 * PressureSwitchTestProfile, and rounds through the Round helpers using the decimal-count
 * properties.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Profiles.Pressures;
using Selbera.ACal.Dto.Reports.TestItem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Selbera.ACal.Dto.Reports.Pressures
{
    /// <summary>
    /// Tags the class with the same TestDataModel value that the constructor stores in Type.
    /// </summary>
    [TestDataModelLocator(TestDataModel.PressureSwitch_JJG544_2011)]
    public class SwitchPressureTestData_JJG544_2011 : TestDataBase, IRoundErrorPercent, IRoundRefValue, IRoundUUTValue
    {
        /// <summary>
        /// Sets Type so that an instance built in code carries the same model value as the
        /// attribute on the class.
        /// </summary>
        public SwitchPressureTestData_JJG544_2011()
        {
            Type = TestDataModel.PressureSwitch_JJG544_2011;
        }

        #region external data properties
        public TestItemState TestItemOfAppearanceCheck 
        {
            get { return _TestItemOfAppearanceCheck; }
            set { _TestItemOfAppearanceCheck = value; }
        }
        /// <summary>
        /// Starts as Pass, so a record whose appearance result is never set reports this item as
        /// passed.
        /// </summary>
        TestItemState _TestItemOfAppearanceCheck = TestItemState.Pass;
        public TestResultItemWithBool TestItemOfAppearanceCheckInfo { get; set; }

        public TestItemState TestItemOfPressureControlRange
        {
            get { return _TestItemOfPressureControlRange; }
            set { _TestItemOfPressureControlRange = value; }
        }
        /// <summary>
        /// Starts as Pass; IsPassPressureControlRange overwrites it with Pass or NoPass unless it
        /// has been set to NotTesting.
        /// </summary>
        TestItemState _TestItemOfPressureControlRange = TestItemState.Pass;
        public TestResultItemWithBool TestItemOfPressureControlRangeInfo { get; set; }

        public void CalculateToleranceOfPressureControlRange()
        {
        }

        /// <summary>
        /// Returns true without changing the state when the item is NotTesting. Otherwise it passes
        /// only when the measured range covers the required one: measured lower at or below the
        /// required lower, and measured upper at or above the required upper. Example: required 0.2
        /// to 0.8 and measured 0.15 to 0.85 gives Pass; measured 0.25 to 0.85 gives NoPass.
        /// </summary>
        public bool IsPassPressureControlRange()
        {
            if (TestItemOfPressureControlRange == TestItemState.NotTesting)
                return true;
            // The cast yields null for any other profile type, and the next line then throws, so
            // Profile must be a PressureSwitchTestProfile.
            PressureSwitchTestProfile profile = Profile as PressureSwitchTestProfile;
            PhysicalQuantityRange range = profile.Range;
            double span = range.GetSpan();
            double absSpan = Math.Abs(span);
            double? PressureLowerPercentValue = (PressureControlRangeLower - range.LowerValue) / absSpan * 100;
            double? PressureUpperPercentValue = (PressureControlRangeUpper - range.LowerValue) / absSpan * 100;
            // These are lifted nullable comparisons, so a null in any of the four values makes the
            // test false and the item NoPass.
            if ((PressureControlRangeLower <= ToleranceOfPressureControlRangeLower) && (PressureControlRangeUpper >= ToleranceOfPressureControlRangeUpper))
            {
                TestItemOfPressureControlRange = TestItemState.Pass;
                return true;
            }
            else
            {
                TestItemOfPressureControlRange = TestItemState.NoPass;
                return false;
            }
        }

        //压力控制范围下限值
        public double? PressureControlRangeLower
        {
            get { return _PressureControlRangeLower; }
            set { _PressureControlRangeLower = value; }
        }
        double? _PressureControlRangeLower;
        //压力控制范围上限值
        public double? PressureControlRangeUpper
        {
            get { return _PressureControlRangeUpper; }
            set { _PressureControlRangeUpper = value; }
        }
        double? _PressureControlRangeUpper;


        //压力控制范围下限要求值
        public double? ToleranceOfPressureControlRangeLower
        {
            get { return _ToleranceOfPressureControlRangeLower; }
            set { _ToleranceOfPressureControlRangeLower = value; }
        }
        double? _ToleranceOfPressureControlRangeLower;
        //压力控制范围上限要求值
        public double? ToleranceOfPressureControlRangeUpper
        {
            get { return _ToleranceOfPressureControlRangeUpper; }
            set { _ToleranceOfPressureControlRangeUpper = value; }
        }
        double? _ToleranceOfPressureControlRangeUpper;
        #endregion


        /// <summary>
        /// Holds one result per set point. It must be non-null and non-empty before
        /// CalculateAllSetpoints runs, because that method enumerates it and reads the first
        /// ordered entry.
        /// </summary>
        List<PressureSwitchSetPointFinalResult> _PressureDataResult;
        public List<PressureSwitchSetPointFinalResult> PressureDataResult
        {
            get
            {
                return _PressureDataResult;
            }
            set
            {
                _PressureDataResult = value;
            }
        }

        #region TestItem 
        //设定点偏差：要求值，最大示值（%误差），最大示值(值误差)，符合性
        //重复性误差：要求值，最大示值，符合性
        //回差（不用）:要求值，最大示值，符合性
        //切换差：要求值，综合平均值（%误差），综合平均值（值误差），符合性
        //绝缘性能：要求值，最大示值1，最大示值2，最大示值3，符合性
        //绝缘强度：要求值，最大泄漏电流，最大泄漏电流，符合性

        public TestItemState TestItemOfSetPointDeviation 
        {
            get { return _TestItemOfSetPointDeviation; }
            set { _TestItemOfSetPointDeviation = value; }
        }
        /// <summary>
        /// The three calculated items start as Testing; CalculateAllSetpoints replaces each with
        /// Pass or NoPass unless it has been set to NotTesting.
        /// </summary>
        TestItemState _TestItemOfSetPointDeviation = TestItemState.Testing;
        public TestResultItemWithBool TestItemOfSetPointDeviationInfo { get; set; }
        /// <summary>
        /// Percent of span; the matching ...Value property holds the same limit in pressure units,
        /// scaled by CalculateToleranceOfPressureData.
        /// </summary>
        public double? ToleranceOfSetPoint
        {
            get { return _ToleranceOfSetPoint; }
            set { _ToleranceOfSetPoint = value; }
        }
        double? _ToleranceOfSetPoint;
        public double? ToleranceOfSetPointValue
        {
            get { return _ToleranceOfSetPointValue; }
            set { _ToleranceOfSetPointValue = value; }
        }
        double? _ToleranceOfSetPointValue;
        /// <summary>
        /// Filled from the set point with the largest absolute deviation percent, keeping that
        /// entry's sign, its absolute deviation and its tolerance together.
        /// </summary>
        public double? MaxErrorOfSetPoint
        {
            get { return _MaxErrorOfSetPoint; }
            set { _MaxErrorOfSetPoint = value; }
        }
        double? _MaxErrorOfSetPoint;
        public double? MaxErrorOfSetPointValue
        {
            get { return _MaxErrorOfSetPointValue; }
            set { _MaxErrorOfSetPointValue = value; }
        }
        double? _MaxErrorOfSetPointValue;

        public TestItemState TestItemOfRepeatabilityError 
        {        
            get { return _TestItemOfRepeatabilityError; }
            set { _TestItemOfRepeatabilityError = value; }
        }
        TestItemState _TestItemOfRepeatabilityError = TestItemState.Testing;
        public TestResultItemWithBool TestItemOfRepeatabilityErrorInfo { get; set; }
        /// <summary>
        /// Copied from the absolute set-point tolerance, so it is NaN whenever the set-point item
        /// was not being tested.
        /// </summary>
        public double? ToleranceOfRepeatability
        {
            get { return _ToleranceOfRepeatability; }
            set { _ToleranceOfRepeatability = value; }
        }
        double? _ToleranceOfRepeatability;
        public double? ToleranceOfRepeatabilityValue
        {
            get { return _ToleranceOfRepeatabilityValue; }
            set { _ToleranceOfRepeatabilityValue = value; }
        }
        double? _ToleranceOfRepeatabilityValue;
        /// <summary>
        /// Combines the largest high-switching and low-switching repeatability percents into a
        /// single figure.
        /// </summary>
        public double? MaxErrorOfRepeatability
        {
            get { return _MaxErrorOfRepeatability; }
            set { _MaxErrorOfRepeatability = value; }
        }
        double? _MaxErrorOfRepeatability;

        public double? MaxErrorOfHighSwitchingRepeatabilityValue
        {
            get { return _MaxErrorOfHighSwitchingRepeatabilityValue; }
            set { _MaxErrorOfHighSwitchingRepeatabilityValue = value; }
        }
        double? _MaxErrorOfHighSwitchingRepeatabilityValue;
        public double? MaxErrorOfLowSwitchingRepeatabilityValue
        {
            get { return _MaxErrorOfLowSwitchingRepeatabilityValue; }
            set { _MaxErrorOfLowSwitchingRepeatabilityValue = value; }
        }
        double? _MaxErrorOfLowSwitchingRepeatabilityValue;

        public TestItemState TestItemOfDifferentialGap 
        {
            get { return _TestItemOfDifferentialGap; }
            set { _TestItemOfDifferentialGap = value; }
        }
        TestItemState _TestItemOfDifferentialGap = TestItemState.Testing;
        public TestResultItemWithBool TestItemOfDifferentialGapInfo { get; set; }
        /// <summary>
        /// The minimum-gap tolerance works as an upper limit (measured percent must be at or below
        /// it), while the maximum-gap tolerance works as a lower limit (measured percent must be at
        /// or above it).
        /// </summary>
        public double? ToleranceOfMinDifferentialGap
        {
            get { return _ToleranceOfMinDifferentialGap; }
            set { _ToleranceOfMinDifferentialGap = value; }
        }
        double? _ToleranceOfMinDifferentialGap;
        public double? ToleranceOfMinDifferentialGapValue
        {
            get { return _ToleranceOfMinDifferentialGapValue; }
            set { _ToleranceOfMinDifferentialGapValue = value; }
        }
        double? _ToleranceOfMinDifferentialGapValue;
        public double? ToleranceOfMaxDifferentialGap
        {
            get { return _ToleranceOfMaxDifferentialGap; }
            set { _ToleranceOfMaxDifferentialGap = value; }
        }
        double? _ToleranceOfMaxDifferentialGap;

        public double? ToleranceOfMaxDifferentialGapValue
        {
            get { return _ToleranceOfMaxDifferentialGapValue; }
            set { _ToleranceOfMaxDifferentialGapValue = value; }
        }
        double? _ToleranceOfMaxDifferentialGapValue;

        public double? MaxErrorOfMinDifferentialGap
        {
            get { return _MaxErrorOfMinDifferentialGap; }
            set { _MaxErrorOfMinDifferentialGap = value; }
        }
        double? _MaxErrorOfMinDifferentialGap;
        public double? MaxErrorOfMaxDifferentialGap
        {
            get { return _MaxErrorOfMaxDifferentialGap; }
            set { _MaxErrorOfMaxDifferentialGap = value; }
        }
        double? _MaxErrorOfMaxDifferentialGap;
        public double? MaxErrorOfMinDifferentialGapValue
        {
            get { return _MaxErrorOfMinDifferentialGapValue; }
            set { _MaxErrorOfMinDifferentialGapValue = value; }
        }
        double? _MaxErrorOfMinDifferentialGapValue;

        public double? MaxErrorOfMaxDifferentialGapValue
        {
            get { return _MaxErrorOfMaxDifferentialGapValue; }
            set { _MaxErrorOfMaxDifferentialGapValue = value; }
        }
        double? _MaxErrorOfMaxDifferentialGapValue;
        #endregion

        /// <summary>
        /// Recomputes all set-point results in order: clear, tolerances, per-set-point figures,
        /// then per-item summaries. The tolerance step must come before the per-set-point loop,
        /// because CalculateSingleSetPoint reads the repeatability and gap tolerances stored on
        /// this object.
        /// </summary>
        public string CalculateAllSetpoints(PressureSwitch pressureGauge)
        {
            // Clearing every entry first keeps values from an earlier run from mixing into the
            // averages and maxima computed below.
            foreach (var pData in PressureDataResult)
            {
                pData.ClearTestData();
            }

            StringBuilder stb=new StringBuilder();
            CalculateToleranceOfPressureData(pressureGauge);
            foreach (var pData in PressureDataResult)
            {
                CalculateSingleSetPoint(pData, pressureGauge);
            }
            if (TestItemOfSetPointDeviation != TestItemState.NotTesting)
            {
                // Ordering by absolute percent picks the largest magnitude while keeping its sign;
                // for percents -0.8 and 0.5 it picks -0.8. OrderByDescending is stable, so on a
                // tie the earlier set point wins.
                var temp = PressureDataResult.OrderByDescending(pData => Math.Abs(pData.SetPointDeviationPercent.Value)).FirstOrDefault();
                MaxErrorOfSetPoint = temp.SetPointDeviationPercent;
                MaxErrorOfSetPointValue = temp.SetPointDeviation;
                ToleranceOfSetPointValue = temp.SetPointTolerance;
                // The item passes only if every set point passed its own deviation check.
                var passSetPointDeviation = PressureDataResult.All(r => r.IsSetPointDeviationPass);
                TestItemOfSetPointDeviation = passSetPointDeviation ? TestItemState.Pass : TestItemState.NoPass;
            }
            if (TestItemOfRepeatabilityError != TestItemState.NotTesting)
            {
                double tempMax1 = double.NaN;
                double tempMax2 = double.NaN;
                // High and low repeatability percents are reduced separately across set points and
                // then reduced again into one value.
                tempMax1 = DataCalculator.GetAbsMaxValue(PressureDataResult.Select(r => r.HighSwitchingRepeatabilityErrorPercent).ToList());
                tempMax2 = DataCalculator.GetAbsMaxValue(PressureDataResult.Select(r => r.LowSwitchingRepeatabilityErrorPercent).ToList());

                MaxErrorOfRepeatability = DataCalculator.GetAbsMaxValue(new List<double?> {
                    tempMax1,
                    tempMax2
                });
                MaxErrorOfHighSwitchingRepeatabilityValue = DataCalculator.GetAbsMaxValue( PressureDataResult.Select(r => r.HighSwitchingRepeatabilityError).ToList());
                MaxErrorOfLowSwitchingRepeatabilityValue = DataCalculator.GetAbsMaxValue(PressureDataResult.Select(r => r.LowSwitchingRepeatabilityError).ToList());
                var passRepeatabilityError = PressureDataResult.All(r => r.IsRepeatabilityErrorPass);
                TestItemOfRepeatabilityError = passRepeatabilityError ? TestItemState.Pass : TestItemState.NoPass;
            }

            if (TestItemOfDifferentialGap != TestItemState.NotTesting)
            {
                #region
                MaxErrorOfMinDifferentialGap = DataCalculator.GetAbsMaxValue(PressureDataResult.Select(r => r.DifferentialGapPercentMin).ToList());
                MaxErrorOfMinDifferentialGapValue = DataCalculator.GetAbsMaxValue(PressureDataResult.Select(r => r.DifferentialGapMin).ToList());
                // The maximum-gap figures are only summarised for instruments whose deadband can
                // be adjusted; otherwise they keep their earlier values.
                var CanAdjustDeadband = pressureGauge.CanAdjustDeadband;
                if (CanAdjustDeadband)
                {
                    // Percent for the maximum gap is reduced with GetAbsMinValue, while its value
                    // in pressure units uses GetAbsMaxValue.
                    MaxErrorOfMaxDifferentialGap = DataCalculator.GetAbsMinValue(PressureDataResult.Select(r => r.DifferentialGapPercentMax).ToList());
                    MaxErrorOfMaxDifferentialGapValue = DataCalculator.GetAbsMaxValue(PressureDataResult.Select(r => r.DifferentialGapMax).ToList());
                }
                var passDifferentialGap = PressureDataResult.All(r => r.IsSwitchingErrorPass);
                TestItemOfDifferentialGap = passDifferentialGap ? TestItemState.Pass : TestItemState.NoPass;
                #endregion
            }

            // The returned text is the StringBuilder's content when the calculation finishes.
            string errorInfo = stb.ToString();
            return errorInfo;
        }

        /// <summary>
        /// Derives every tolerance from the gauge and the profile span, converting each
        /// percent-of-span limit into pressure units with (percent / 100) * span rounded by
        /// RoundRefValue.
        /// </summary>
        public void CalculateToleranceOfPressureData(PressureSwitch pressureGauge)
        {
            PressureSwitchTestProfile profile = Profile as PressureSwitchTestProfile;
            PhysicalQuantityRange range =  profile.Range;
            double span = range.GetSpan();
             
            // The enum's zero value is treated like NotTesting here, and the tolerance then
            // becomes NaN.
            if (TestItemOfSetPointDeviation!=TestItemState.NotTesting &&!TestItemOfSetPointDeviation.Equals(default(TestItemState)))
            {
                double acc = Convert.ToDouble(pressureGauge.Accuracy.Value);
                ToleranceOfSetPoint = acc; 
            }
            else
            {
                ToleranceOfSetPoint = double.NaN;
            }
            // Example: accuracy 1.5 on a span of 1.6 gives 1.5 / 100 * 1.6 = 0.024 before rounding
            // to RefDecimals.
            ToleranceOfSetPointValue = RoundRefValue((ToleranceOfSetPoint / 100) * (span));

            // Gap tolerances are only copied when the gauge's maximum is a real, nonzero number
            // and the gap item is being tested; otherwise the values from a previous call or
            // external assignment remain.
            if(!double.IsNaN(pressureGauge.DifferentGapToleranceMax)
                && pressureGauge.DifferentGapToleranceMax!=0)
            {
                if (TestItemOfDifferentialGap != TestItemState.NotTesting && !TestItemOfDifferentialGap.Equals(default(TestItemState)))
                {
                    ToleranceOfMinDifferentialGap = pressureGauge.DifferentGapToleranceMin;
                    ToleranceOfMaxDifferentialGap = pressureGauge.DifferentGapToleranceMax;
                }
            }           

            // A null percent stays null through the arithmetic before it reaches RoundRefValue.
            ToleranceOfMinDifferentialGapValue = RoundRefValue((ToleranceOfMinDifferentialGap / 100) * (span));
            ToleranceOfMaxDifferentialGapValue = RoundRefValue((ToleranceOfMaxDifferentialGap / 100) * (span));

            // ToleranceOfSetPoint was assigned on both branches above, so reading .Value here does
            // not fail on null.
            if (TestItemOfRepeatabilityError != TestItemState.NotTesting && !TestItemOfRepeatabilityError.Equals(default(TestItemState)))
                ToleranceOfRepeatability = Math.Abs(ToleranceOfSetPoint.Value);
            else
            {
                ToleranceOfRepeatability = double.NaN;
            }
            ToleranceOfRepeatabilityValue = RoundRefValue((ToleranceOfRepeatability / 100) * (span));
        }

        /// <summary>
        /// Fills one set point's per-round and summary figures in place on dtoSetPointResult, using
        /// the tolerances already stored on this object and the profile span. It returns true once
        /// the figures have been written.
        /// </summary>
        public bool CalculateSingleSetPoint(PressureSwitchSetPointFinalResult dtoSetPointResult, PressureSwitch pressureGauge)
        {
            List<bool> ListPass = new List<bool>();

            PressureSwitchTestProfile profile = Profile as PressureSwitchTestProfile;
            PhysicalQuantityRange range = profile.Range;
            double span = range.GetSpan();
            PressureSwitchSetPointControlType ControlType = PressureSwitchSetPointControlType.None;
            // The set point is matched by exact equality of its value; with no match the control
            // type stays None.
            var spData=profile.SetPoints.FirstOrDefault(p => p.SetPoint == dtoSetPointResult.SetPoint);
            if (spData != null)
            {
                ControlType = spData.ControlType;
            }
            bool CanAdjustDeadband = pressureGauge.CanAdjustDeadband;
            // Each entry of ProcessData is one measuring round with a high and a low switching
            // value for both the minimum and maximum gap settings.
            foreach (var roundData in dtoSetPointResult.ProcessData)
            {
                // With the correction fixed at zero, the additions below leave each deviation
                // equal to its rounded raw difference.
                roundData.AltitudeCorrection = 0;
                var isHighLowSetPoint = roundData.IsHighLowSetPoint;
                var setPoint = dtoSetPointResult.SetPoint;
                var SetPointTolerance = roundData.SetPointTolerance;
                var HighSetPoint = roundData.HighSetPoint;
                var HighSetPointTolerance = roundData.HighSetPointTolerance;
                var LowSetPoint = roundData.LowSetPoint;
                var LowSetPointTolerance = roundData.LowSetPointTolerance;
                // Each round overwrites the set point's tolerance, so the summary check at the end
                // uses the last round's value.
                dtoSetPointResult.SetPointTolerance = SetPointTolerance;

                #region 设定点偏差换算
                if (TestItemOfSetPointDeviation != TestItemState.NotTesting)
                {
                    var tempList = new List<bool>();
                    var checkResult = false;
                    // A high/low set point measures the high switching value against its own high
                    // set point; otherwise both switching values are measured against the single
                    // set point.
                    var tempSP = isHighLowSetPoint ? HighSetPoint : setPoint;
                    roundData.HighSetPointDeviation = RoundRefValue(roundData.HighSwitchingValueOfMinDifferentialGap - tempSP);
                    roundData.HighSetPointDeviation = roundData.HighSetPointDeviation + roundData.AltitudeCorrection;
                    // Example: set point 1.0, high switching value 1.012 and span 1.6 give
                    // deviation 0.012 and 0.012 / 1.6 * 100 = 0.75 percent, each rounded by its
                    // helper.
                    roundData.HighSetPointDeviationPercent = RoundErrorPercent((roundData.HighSetPointDeviation / span) * 100);
                    var tempLow = isHighLowSetPoint ? LowSetPoint : setPoint;
                    roundData.LowSetPointDeviation = RoundRefValue(roundData.LowSwitchingValueOfMinDifferentialGap - tempLow);
                    roundData.LowSetPointDeviation = roundData.LowSetPointDeviation + roundData.AltitudeCorrection;
                    roundData.LowSetPointDeviationPercent = RoundErrorPercent((roundData.LowSetPointDeviation / span) * 100);
                    // High/low set points need both deviations within their own tolerances, each
                    // recorded as a separate check.
                    if (isHighLowSetPoint)
                    {
                        checkResult = Math.Abs(roundData.HighSetPointDeviation.Value) <= HighSetPointTolerance;
                        tempList.Add(checkResult);
                        ListPass.Add(checkResult);
                        checkResult = Math.Abs(roundData.LowSetPointDeviation.Value) <= LowSetPointTolerance;
                        tempList.Add(checkResult);
                        ListPass.Add(checkResult);
                    }
                    else
                    {
                        // A Low control type checks the low deviation; every other type, including
                        // None, checks the high deviation.
                        var checkTemp = ControlType != PressureSwitchSetPointControlType.Low
                        ? Math.Abs(roundData.HighSetPointDeviation.Value) <= SetPointTolerance
                        : Math.Abs(roundData.LowSetPointDeviation.Value) <= SetPointTolerance;
                        checkResult = checkTemp;
                        tempList.Add(checkResult);
                        ListPass.Add(checkResult);
                    }
                }
                #endregion
                #region 切换差计算
                if (TestItemOfDifferentialGap != TestItemState.NotTesting)
                {
                    var tempList = new List<bool>();
                    var checkResult = false;
                    // Example: high 1.012 and low 0.980 give a gap of 0.032, which is 2.0 percent
                    // of a 1.6 span.
                    roundData.DifferentialGapMin =
                        RoundRefValue(Math.Abs(roundData.HighSwitchingValueOfMinDifferentialGap.Value - roundData.LowSwitchingValueOfMinDifferentialGap.Value));

                    roundData.DifferentialGapPercentMin = RoundErrorPercent((roundData.DifferentialGapMin / span) * 100);
                    // A null tolerance makes this lifted comparison false, so the round fails the
                    // gap check.
                    checkResult = roundData.DifferentialGapPercentMin <= ToleranceOfMinDifferentialGap;
                    tempList.Add(checkResult);
                    ListPass.Add(checkResult);

                    // The maximum-gap measurement is only made when a real, nonzero maximum
                    // tolerance is set; the switching values it reads must then be non-null.
                    if (ToleranceOfMaxDifferentialGap.HasValue && !double.IsNaN(ToleranceOfMaxDifferentialGap.Value) && ToleranceOfMaxDifferentialGap!=0)
                    {
                        roundData.DifferentialGapMax =
                            RoundRefValue(Math.Abs(roundData.HighSwitchingValueOfMaxDifferentialGap.Value - roundData.LowSwitchingValueOfMaxDifferentialGap.Value));
                        roundData.DifferentialGapPercentMax = RoundErrorPercent((roundData.DifferentialGapMax / span) * 100);

                        checkResult = roundData.DifferentialGapPercentMax >= ToleranceOfMaxDifferentialGap;
                        tempList.Add(checkResult);
                        ListPass.Add(checkResult);
                    }
                }
                #endregion

                roundData.Passed = null;
                // Passed is true only when every entry in ListPass is true.
                roundData.Passed = ListPass.All(b => { return b; });
            }
            // Average over nullable values skips nulls and yields null when no round has a value.
            dtoSetPointResult.HighSwitchingAverageValue = RoundRefValue(dtoSetPointResult.ProcessData.Average(d => d.HighSwitchingValueOfMinDifferentialGap));
            dtoSetPointResult.LowSwitchingAverageValue = RoundRefValue(dtoSetPointResult.ProcessData.Average(d => d.LowSwitchingValueOfMinDifferentialGap));
            var tempHP= RoundRefValue(dtoSetPointResult.HighSwitchingAverageValue - dtoSetPointResult.SetPoint);
            var tempLP = RoundRefValue(dtoSetPointResult.LowSwitchingAverageValue - dtoSetPointResult.SetPoint);
            // Unlike tempHP and tempLP, which use the averaged switching values, these take the
            // per-round deviations computed in the loop.
            var tempHP1 = DataCalculator.GetAbsMaxValue(dtoSetPointResult.ProcessData.Select(d => d.HighSetPointDeviation).ToList());
            var tempLP1 = DataCalculator.GetAbsMaxValue(dtoSetPointResult.ProcessData.Select(d => d.LowSetPointDeviation).ToList());
            // High uses the high-side figures, Low the low-side ones, and HighAndLow combines both
            // through GetAbsMaxValue.
            switch (ControlType)
            {
                case PressureSwitchSetPointControlType.High:
                    dtoSetPointResult.SetPointDeviation = tempHP;
                    dtoSetPointResult.SetPointDevistionMaxValue = tempHP1;
                    break;
                case PressureSwitchSetPointControlType.Low:
                    dtoSetPointResult.SetPointDeviation = tempLP;
                    dtoSetPointResult.SetPointDevistionMaxValue = tempLP1;
                    break;
                case PressureSwitchSetPointControlType.HighAndLow:
                    dtoSetPointResult.SetPointDeviation = DataCalculator.GetAbsMaxValue(new List<double?> { tempHP, tempLP });
                    dtoSetPointResult.SetPointDevistionMaxValue = DataCalculator.GetAbsMaxValue(new List<double?> { tempHP1, tempLP1 });
                    break;
                // None leaves SetPointDeviation and SetPointDevistionMaxValue as they were after
                // ClearTestData.
                case PressureSwitchSetPointControlType.None:
                    break;
            }

            dtoSetPointResult.SetPointDeviationPercent = RoundErrorPercent((dtoSetPointResult.SetPointDeviation / span) * 100);
            // Passes when the absolute summary deviation is within the last round's tolerance; a
            // null deviation throws here.
            dtoSetPointResult.IsSetPointDeviationPass = Math.Abs(dtoSetPointResult.SetPointDeviation.Value) <= dtoSetPointResult.SetPointTolerance;

            // Repeatability is the spread of switching values over rounds. Example: 1.010, 1.012
            // and 1.014 give 0.004, which is 0.25 percent of a 1.6 span.
            dtoSetPointResult.HighSwitchingRepeatabilityError = RoundRefValue(
                     (dtoSetPointResult.ProcessData.Max(d => d.HighSwitchingValueOfMinDifferentialGap)
                     - dtoSetPointResult.ProcessData.Min(d => d.HighSwitchingValueOfMinDifferentialGap)));
            dtoSetPointResult.LowSwitchingRepeatabilityError = RoundRefValue(
                (dtoSetPointResult.ProcessData.Max(d => d.LowSwitchingValueOfMinDifferentialGap)
                     - dtoSetPointResult.ProcessData.Min(d => d.LowSwitchingValueOfMinDifferentialGap)));

            dtoSetPointResult.HighSwitchingRepeatabilityErrorPercent = RoundErrorPercent((dtoSetPointResult.HighSwitchingRepeatabilityError / span) * 100);
            dtoSetPointResult.LowSwitchingRepeatabilityErrorPercent = RoundErrorPercent((dtoSetPointResult.LowSwitchingRepeatabilityError / span) * 100);
            // Both high and low spreads must be within ToleranceOfRepeatability; a NaN tolerance
            // makes both comparisons false.
            dtoSetPointResult.IsRepeatabilityErrorPass = Math.Abs(dtoSetPointResult.HighSwitchingRepeatabilityErrorPercent.Value) <= ToleranceOfRepeatability
                && Math.Abs(dtoSetPointResult.LowSwitchingRepeatabilityErrorPercent.Value) <= ToleranceOfRepeatability;

            // The summary gap uses the averaged switching values, not the per-round gaps computed
            // in the loop.
            dtoSetPointResult.DifferentialGapMin = RoundRefValue(Math.Abs(dtoSetPointResult.HighSwitchingAverageValue.Value - dtoSetPointResult.LowSwitchingAverageValue.Value));

            dtoSetPointResult.DifferentialGapPercentMin = RoundErrorPercent((dtoSetPointResult.DifferentialGapMin / span) * 100);

            // Here the maximum gap depends on CanAdjustDeadband, while the per-round check above
            // depends on whether a maximum tolerance is set. With an adjustable deadband the
            // minimum gap must be within its limit and the maximum gap at or above its limit.
            if (CanAdjustDeadband)
            {
                dtoSetPointResult.DifferentialGapMax = RoundRefValue(Math.Abs(dtoSetPointResult.ProcessData.Average(d => d.HighSwitchingValueOfMaxDifferentialGap.Value)
                        - dtoSetPointResult.ProcessData.Average(d => d.LowSwitchingValueOfMaxDifferentialGap.Value)));
                dtoSetPointResult.DifferentialGapPercentMax = RoundErrorPercent((dtoSetPointResult.DifferentialGapMax / span) * 100);
                dtoSetPointResult.IsSwitchingErrorPass = Math.Abs(dtoSetPointResult.DifferentialGapPercentMin.Value) <= ToleranceOfMinDifferentialGap
                    && Math.Abs(dtoSetPointResult.DifferentialGapPercentMax.Value) >= ToleranceOfMaxDifferentialGap;
            }
            else
            {
                dtoSetPointResult.IsSwitchingErrorPass = Math.Abs(dtoSetPointResult.DifferentialGapPercentMin.Value) <= ToleranceOfMinDifferentialGap;
            }

            // The result does not depend on any check; pass flags are carried on dtoSetPointResult
            // and its rounds.
            bool result = true;
            return result;
        }

        #region
        public TestItemState TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { _TestItemOfInsulationResistance = value; }
        }
        TestItemState _TestItemOfInsulationResistance = TestItemState.Pass;
        public TestResultItemWithValue TestItemOfInsulationResistanceInfo { get; set; }


        public double InsulationResistanceLimitValue
        {
            get { return _InsulationResistanceLimitValue; }
            set { _InsulationResistanceLimitValue = value; }
        }
        /// <summary>
        /// Limit and readings default to 20 and 21, so an unset record passes the insulation check.
        /// </summary>
        double _InsulationResistanceLimitValue = 20;
        public double InsulationResistanceFirstValue
        {
            get { return _InsulationResistanceFirstValue; }
            set { _InsulationResistanceFirstValue = value; }
        }
        double _InsulationResistanceFirstValue = 21;
        public double InsulationResistanceSecondValue
        {
            get { return _InsulationResistanceSecondValue; }
            set { _InsulationResistanceSecondValue = value; }
        }
        double _InsulationResistanceSecondValue = 21;
        public double InsulationResistanceThirdValue
        {
            get { return _InsulationResistanceThirdValue; }
            set { _InsulationResistanceThirdValue = value; }
        }
        double _InsulationResistanceThirdValue = 21;

        /// <summary>
        /// Returns true without changing the state when the item is NotTesting; otherwise sets Pass
        /// or NoPass from the three readings.
        /// </summary>
        public bool IsPassInsulationResistance()
        {
            if (TestItemOfInsulationResistance == TestItemState.NotTesting)
                return true;
            else
            {
                // Each reading is compared with 20 directly; a reading of exactly 20 passes, and
                // any one reading below it fails the item.
                if (InsulationResistanceFirstValue < 20
                    || InsulationResistanceSecondValue < 20
                    || InsulationResistanceThirdValue < 20)
                {
                    TestItemOfInsulationResistance = TestItemState.NoPass;
                    return false;
                }
                else
                {
                    TestItemOfInsulationResistance = TestItemState.Pass;
                    return true;
                }
            }
        }
        #endregion
        #region
        public TestItemState TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { _TestItemOfInsulationStrength = value; }
        }
        /// <summary>
        /// Starts as Pass and is not recalculated by any method shown.
        /// </summary>
        TestItemState _TestItemOfInsulationStrength = TestItemState.Pass;
        public TestResultItemWithBool TestItemOfInsulationStrengthInfo { get; set; }
        #endregion        

        #region
        /// <summary>
        /// 误差百分比小数处理
        /// </summary>
        public int ErrorPercentDecimals { get; set; }
        /// <summary>
        /// Every percent-of-span error above is rounded here with ErrorPercentDecimals.
        /// </summary>
        public double RoundErrorPercent(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, ErrorPercentDecimals);
        }

        /// <summary>
        /// 数值小数处理
        /// </summary>
        public int RefDecimals { get; set; }
        /// <summary>
        /// Deviations, tolerances and averages in pressure units are rounded here with RefDecimals,
        /// so it should be set before calculating.
        /// </summary>
        public double RoundRefValue(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, RefDecimals);
        }
        /// <summary>
        /// 被检件数值小数处理
        /// </summary>
        public int UUTDecimals { get; set; }
        /// <summary>
        /// Rounds a value read from the unit under test with UUTDecimals.
        /// </summary>
        public double RoundUUTValue(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, UUTDecimals);
        }

        #endregion
    }
}
