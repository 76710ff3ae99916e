/*
 * Works out a spring-tube dial pressure gauge verification record: it rounds the raw readings,
 * derives per-point reading error, tap shift and hysteresis, and grades each set point, the whole
 * gauge and, when enabled, the electric contact section. Data flows from the report's device info
 * (range, accuracy) and the test data into one tolerance calculator, then through a per-point
 * loop, a per-set-point summary, and zone-based maxima split at 90% of the range limits. The
 * per-set-point results must be filled before the zone maxima and verdicts read them, so the
 * blocks have to run in this order. Every result is written back into the passed-in test data
 * objects.
 */
using Selbera.ACal.Calculators.Pressures;
using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures.Data;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Metrology.Calculators.Pressures
{
    /// <summary>
    /// 弹簧管压力表检定记录(经典)计算器(JJG 52--2013)
    /// </summary>
    [TestDataCalculator(TestDataModel.DialPressureGauge_JJG52_2013)]
    public class DialPressureGaugeCalculator_JJG52_2013 : DialPressureGaugeCalculator
    {
        /// <summary>
        /// 计算流程
        /// </summary>
        public override bool Calculate(TestDataBase testdata, TestReport report)
        {
            #region 获取压力表基本信息

            // Precondition: report.DUTInfo must be a DialPressureGaugeBase; the as-cast gives null
            // otherwise, and the next line then throws a NullReferenceException.
            DialPressureGaugeBase pressureGuage = report.DUTInfo as DialPressureGaugeBase;
            // One tolerance calculator, built from the gauge range and accuracy class, serves
            // every set point, the two zone limits further down, and the non-magnetic electric
            // contact limits.
            PressureToleranceCalculator toleranceCalculator = new PressureToleranceCalculator(pressureGuage.Range, pressureGuage.Accuracy);
            // The span is the denominator of every percentage below. For example, a 0–1.6 range
            // gives 1.6, so an error of 0.012 becomes 0.012 / 1.6 × 100 = 0.75%.
            double rangeSpan = pressureGuage.Range.GetSpan();

            #endregion

            // Precondition: testdata must be the JJG 52-2013 dial data type; a null from this cast
            // makes the first loop throw.
            DialPressureGaugeTestData_JJG52_2013 dialData = testdata as DialPressureGaugeTestData_JJG52_2013;
            
            #region 计算指示轻敲位移及变差

            // First pass over the set points. The per-point values and the per-set-point
            // Pass/NoPass results computed here are what all the zone maxima and the final
            // verdicts read later.
            foreach (DialPressureGaugeSetPointResult setpointResult in dialData.PressureDataResult)
            {
                #region 计算各点指示值及变差
                
                // Each entry is one series of readings at this set point, taken both ascending and
                // descending, each read before and after tapping.
                foreach (DialPressureGaugeSetPointData spPoint in setpointResult.ProcessData)
                {
                    #region 修约原始数据

                    // Raw readings are rounded to the gauge resolution first, so every difference
                    // derived below works on rounded values. Running Calculate again rounds
                    // already-rounded data.
                    spPoint.AscNotTappedValue = dialData.RoundByResolution(spPoint.AscNotTappedValue);
                    spPoint.DescNotTappedValue = dialData.RoundByResolution(spPoint.DescNotTappedValue);
                    spPoint.AscUUTValue = dialData.RoundByResolution(spPoint.AscUUTValue);
                    spPoint.DescUUTValue = dialData.RoundByResolution(spPoint.DescUUTValue);
                    // Reference readings use their own rounding rule, separate from the gauge
                    // resolution.
                    spPoint.AscRefValue = dialData.RoundRefValue(spPoint.AscRefValue);
                    spPoint.DescRefValue = dialData.RoundRefValue(spPoint.DescRefValue);

                    #endregion
                    
                    #region 计算指示误差

                    // The reference used for both directions comes either from the measured
                    // reference readings or from the nominal set point.
                    double ascRefValue, descRefValue;
                    // With RefValueCalculating set, the measured ascending and descending
                    // references are used, so the two directions can have different references.
                    if (dialData.RefValueCalculating)
                    {
                        ascRefValue = spPoint.AscRefValue.ToDoubleOrNaN();
                        descRefValue = spPoint.DescRefValue.ToDoubleOrNaN();
                    }
                    else
                    {
                        // Otherwise both directions compare against the nominal set point. That
                        // makes the reference term in the hysteresis formula below zero.
                        ascRefValue = descRefValue = setpointResult.SetPoint.ToDoubleOrNaN();
                    }

                    // When readings before tapping also count, the error in each direction is the
                    // larger-magnitude one of the before-tap and after-tap errors. For example,
                    // ref 1.000, before tap 1.012 and after tap 1.006 give 0.012 and 0.006, so
                    // 0.012 is kept.
                    if (dialData.NotTappedValueCalculating)
                    {
                        // Each difference is rounded with RoundUUTValue before the two are
                        // compared, so the pick works on rounded errors.
                        spPoint.AscReadingError = DataCalculator.GetAbsMaxValue(new List<double>
                            {
                                dialData.RoundUUTValue(spPoint.AscNotTappedValue - ascRefValue),
                                dialData.RoundUUTValue(spPoint.AscUUTValue - ascRefValue)
                            });
                        spPoint.DescReadingError = DataCalculator.GetAbsMaxValue(new List<double>
                            {
                                dialData.RoundUUTValue(spPoint.DescNotTappedValue - descRefValue),
                                dialData.RoundUUTValue(spPoint.DescUUTValue - descRefValue)
                            });
                    }
                    else
                    {
                        // Without before-tap readings, only the after-tap reading minus the
                        // reference gives the error.
                        spPoint.AscReadingError = dialData.RoundUUTValue(spPoint.AscUUTValue - ascRefValue);
                        spPoint.DescReadingError = dialData.RoundUUTValue(spPoint.DescUUTValue - descRefValue);
                    }
                    
                    #endregion

                    #region 计算高度修正

                    // The altitude correction is added after rounding, so the stored error
                    // includes it unrounded. The tap shift below does not get this correction.
                    spPoint.AscReadingError = spPoint.AscReadingError + spPoint.AltitudeCorrection;
                    spPoint.DescReadingError = spPoint.DescReadingError + spPoint.AltitudeCorrection;
                    
                    #endregion

                    #region 计算指示轻敲位移
                    
                    // Tap shift is the after-tap reading minus the before-tap reading, rounded.
                    // For example, 1.006 − 1.012 gives −0.006; the sign is kept, and the pass
                    // checks take its magnitude.
                    spPoint.AscTappedChangeValue = dialData.RoundUUTValue(spPoint.AscUUTValue - spPoint.AscNotTappedValue);
                    spPoint.DescTappedChangeValue = dialData.RoundUUTValue(spPoint.DescUUTValue - spPoint.DescNotTappedValue);
                    
                    #endregion

                    // The allowed reading error depends on the set point and the ascending
                    // reference, plus the three accuracy-level lists held in the test data. Only
                    // the ascending reference is passed, even when the descending one differs.
                    spPoint.ToleranceOfReading = toleranceCalculator.GetDialPressureGaugeTolerance(setpointResult.SetPoint, ascRefValue,
                        dialData.SystemAccuracyLevelList, dialData.SystemAccuracyLevelListTolerance0_90, dialData.SystemAccuracyLevelListTolerance90_100);
                    // The hysteresis limit equals the magnitude of the reading-error limit.
                    spPoint.ToleranceOfHysteresisError = Math.Abs(spPoint.ToleranceOfReading.ToDoubleOrNaN());
                    // The tap-shift limit is half the reading-error limit. For example, a limit of
                    // 0.016 gives 0.008.
                    spPoint.ToleranceOfTappedChanges = spPoint.ToleranceOfReading / 2;
                    
                    // The point's reading error is the ascending or descending error with the
                    // larger magnitude, keeping its sign. The per-set-point maximum and the pass
                    // check use this value.
                    spPoint.ReadingError = DataCalculator.GetAbsMaxValue(
                            new List<double>
                            {
                                spPoint.AscReadingError.ToDoubleOrNaN(),
                                spPoint.DescReadingError.ToDoubleOrNaN(),
                            });
                    // The tap shift per point is picked from the two directions the same way.
                    spPoint.TappedChanges = DataCalculator.GetAbsMaxValue(
                            new List<double>
                            {
                                spPoint.AscTappedChangeValue.ToDoubleOrNaN(),
                                spPoint.DescTappedChangeValue.ToDoubleOrNaN()
                            });

                    // Each direction's error is also expressed as a percent of span with its own
                    // rounding. For example, 0.012 on a 1.6 span gives 0.75.
                    spPoint.AscReadingErrorPercent = dialData.RoundErrorPercent(spPoint.AscReadingError / rangeSpan * 100);
                    spPoint.DescReadingErrorPercent = dialData.RoundErrorPercent(spPoint.DescReadingError / rangeSpan * 100);

                    // Hysteresis is the up/down reading gap minus the up/down reference gap, taken
                    // as an absolute value. For example, asc 1.004 and desc 1.010 with both
                    // references at 1.000 give |−0.006| = 0.006.
                    spPoint.HysteresisError = Math.Abs(dialData.RoundByResolution(spPoint.AscUUTValue - spPoint.DescUUTValue - (ascRefValue - descRefValue)));

                    // The hysteresis percent is worked out against the same span.
                    spPoint.HysteresisErrorPercent = dialData.RoundErrorPercent(spPoint.HysteresisError / rangeSpan * 100);
                }
                #endregion

                #region 计算各点结果

                // 指示误差
                setpointResult.ResultOfReadingError = setpointResult.ProcessData.All(spData
                    => Math.Abs(spData.ReadingError.ToDoubleOrNaN()) <= spData.ToleranceOfReading)
                    ? TestItemState.Pass : TestItemState.NoPass;

                // 指示轻敲位移
                setpointResult.ResultOfTappedChanges = setpointResult.ProcessData.All(spData
                    => Math.Abs(spData.TappedChanges.ToDoubleOrNaN()) <= spData.ToleranceOfTappedChanges)
                    ? TestItemState.Pass : TestItemState.NoPass;

                // 变差合格情况
                setpointResult.ResultOfHysteresisError = setpointResult.ProcessData.All(spData
                    => Math.Abs(spData.HysteresisError.ToDoubleOrNaN()) <= spData.ToleranceOfHysteresisError)
                    ? TestItemState.Pass : TestItemState.NoPass;

                #endregion

                #region 计算平均值
                
                // The ascending and descending averages over all series are each rounded to the
                // resolution before they are combined.
                setpointResult.AscAverageValue = dialData.RoundByResolution(setpointResult.ProcessData.Average(t => t.AscUUTValue));
                setpointResult.DescAverageValue = dialData.RoundByResolution(setpointResult.ProcessData.Average(t => t.DescUUTValue));

                // The overall average is the mean of the two already-rounded direction averages,
                // rounded again. For example, 1.004 and 1.010 give 1.007.
                setpointResult.AverageValue = dialData.RoundByResolution((setpointResult.AscAverageValue + setpointResult.DescAverageValue) / 2);

                #endregion

                #region 计算最大误差、最大变差和变差

                // Per-set-point maxima are signed values picked across the series. The zone logic
                // below compares these, not the individual points.
                setpointResult.MaxReadingError = DataCalculator.GetAbsMaxValue(
                    setpointResult.ProcessData.Select(t => t.ReadingError).ToList());
                // Percent forms of the set point's maxima, all scaled by the same span.
                setpointResult.MaxReadingErrorPercent = dialData.RoundErrorPercent(setpointResult.MaxReadingError / rangeSpan * 100);

                // The maximum hysteresis is picked across the series at this set point.
                setpointResult.MaxHysteresisError = DataCalculator.GetAbsMaxValue(
                    setpointResult.ProcessData.Select(t => t.HysteresisError).ToList());
                // Its percent of span.
                setpointResult.MaxHysteresisErrorPercent = dialData.RoundErrorPercent(setpointResult.MaxHysteresisError / rangeSpan * 100);

                // The maximum tap shift is picked across the series, stored in MaxTappingChanges;
                // the gauge-level field later is named MaxTappedChanges.
                setpointResult.MaxTappingChanges = DataCalculator.GetAbsMaxValue(
                    setpointResult.ProcessData.Select(t => t.TappedChanges).ToList());
                // Percent of span for the tap-shift maximum.
                setpointResult.MaxTappedChangesPercent = dialData.RoundErrorPercent(setpointResult.MaxTappingChanges / rangeSpan * 100);
                #endregion
            }
            #endregion

            #region 指示误差&轻敲位移限差
            //计算0~90%上限区域（包括90%上限点）的最大允许误差和变差（其他OR 40%~60%）
            dialData.ToleranceOfReading0 = toleranceCalculator.GetDialPressureGaugeTolerance(
                pressureGuage.Range.GetUpper().Value * 0.9, 0,
                dialData.SystemAccuracyLevelList, dialData.SystemAccuracyLevelListTolerance0_90, dialData.SystemAccuracyLevelListTolerance90_100);
            // ToleranceOfReading0, just above, is evaluated at 90% of the upper limit with
            // reference 0 and stands for the lower zone. Its hysteresis limit is its magnitude,
            // and its tap limit is half of it.
            dialData.ToleranceOfHysteresisError0 = Math.Abs(dialData.ToleranceOfReading0.ToDoubleOrNaN());
            dialData.ToleranceOfTappedChanges0 = dialData.ToleranceOfReading0 / 2;

            //计算0~上限（包括上限点）的最大允许误差和变差（其他OR 40%~60%）
            dialData.ToleranceOfReading90 = toleranceCalculator.GetDialPressureGaugeTolerance(
                pressureGuage.Range.GetUpper().Value, 0,
                dialData.SystemAccuracyLevelList, dialData.SystemAccuracyLevelListTolerance0_90, dialData.SystemAccuracyLevelListTolerance90_100);
            // The upper-zone limits are evaluated the same way at the full upper limit. For
            // example, with an upper limit of 1.6 the lower zone is judged at 1.44 and this zone
            // at 1.6.
            dialData.ToleranceOfHysteresisError90 = Math.Abs(dialData.ToleranceOfReading90.ToDoubleOrNaN());
            dialData.ToleranceOfTappedChanges90 = dialData.ToleranceOfReading90 / 2;

            // Set points are split into a "0" zone (normal region) and a "90" zone (near the range
            // end), and the largest per-set-point reading error is taken in each. The decimal
            // casts round both doubles to about 15 significant digits, so a set point of 1.44
            // compares equal to 1.6 × 0.9, whose double product differs from 1.44 in its last
            // bits.
            if (pressureGuage.Range.RangeType == RangeTye.Positive)
            {
                // This flag only decides which zone a point lying exactly at 90% joins. When set,
                // a point at 1.44 (upper 1.6) goes to the "90" zone through >=; otherwise it stays
                // in the "0" zone through <=.
                if (dialData.PointAt90PercentWithinRangeOf90To100Percent)
                {
                    //(范围上限的 90%，观察负压下限值的 90%范围内, Pa)的点的误差
                    dialData.MaxReadingError0 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value < (decimal)(pressureGuage.Range.GetUpper().Value * 0.9))
                        .Select(spdData => spdData.MaxReadingError)
                        .ToList());

                    // Points at or above 90% of the upper limit form the upper zone.
                    dialData.MaxReadingError90 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value >= (decimal)(pressureGuage.Range.GetUpper().Value * 0.9))
                        .Select(spdData => spdData.MaxReadingError)
                        .ToList());
                }
                else
                {
                    // With the flag clear, the 90% point counts toward the lower zone and only
                    // points strictly above it are in the upper zone.
                    dialData.MaxReadingError0 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value <= (decimal)(pressureGuage.Range.GetUpper().Value * 0.9))
                        .Select(spdData => spdData.MaxReadingError)
                        .ToList());

                    // The upper zone here holds only points strictly above 90% of the upper limit.
                    dialData.MaxReadingError90 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value > (decimal)(pressureGuage.Range.GetUpper().Value * 0.9))
                        .Select(spdData => spdData.MaxReadingError)
                        .ToList());
                }
            }
            else if (pressureGuage.Range.RangeType == RangeTye.Negative)
            {
                // With the flag set, a set point exactly at 90% of the lower limit joins the "90"
                // zone through <=.
                if (dialData.PointAt90PercentWithinRangeOf90To100Percent)
                {
                    //(范围上限的 90%，观察负压下限值的 90%范围外)的点的误差
                    dialData.MaxReadingError0 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value > (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                        .Select(spdData => spdData.MaxReadingError)
                        .ToList());

                    // Points at or below 90% of the lower limit form the near-end zone.
                    dialData.MaxReadingError90 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value <= (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                        .Select(spdData => spdData.MaxReadingError)
                        .ToList());
                }
                else
                {
                    // With the flag clear, the boundary point stays in the normal zone through >=.
                    dialData.MaxReadingError0 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value >= (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                        .Select(spdData => spdData.MaxReadingError)
                        .ToList());

                    // Only points strictly below 90% of the lower limit form the near-end zone
                    // here.
                    dialData.MaxReadingError90 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value < (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                        .Select(spdData => spdData.MaxReadingError)
                        .ToList());
                }
            }
            else if (pressureGuage.Range.RangeType == RangeTye.Compound)
            {
                // Compound ranges have two near-end zones, one past 90% of the upper limit and one
                // past 90% of the lower limit. The normal zone is the band between them, so the
                // "90" filter joins the two ends with OR.
                if (dialData.PointAt90PercentWithinRangeOf90To100Percent)
                {
                    //(范围上下限的 90%，肉眼观察 90%范围外)的点的误差
                    dialData.MaxReadingError0 = DataCalculator.GetAbsMaxValue(
                        dialData.PressureDataResult.Where(spdData =>
                            (decimal)spdData.SetPoint.Value < (decimal)(pressureGuage.Range.GetUpper().Value * 0.9)
                            && (decimal)spdData.SetPoint.Value > (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                        .Select(spdData => spdData.MaxReadingError)
                        .ToList());

                    // Either end beyond its 90% boundary, inclusive in this branch, counts as the
                    // near-end zone.
                    dialData.MaxReadingError90 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData =>
                                (decimal)spdData.SetPoint.Value >= (decimal)(pressureGuage.Range.GetUpper().Value * 0.9) ||
                                (decimal)spdData.SetPoint.Value <= (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                                .Select(spdData => spdData.MaxReadingError)
                        .ToList());
                }
                else
                {
                    //(范围上下限的 90%，肉眼观察 90%范围内)的点的误差
                    dialData.MaxReadingError0 = DataCalculator.GetAbsMaxValue(
                        dialData.PressureDataResult.Where(spdData =>
                            (decimal)spdData.SetPoint.Value <= (decimal)(pressureGuage.Range.GetUpper().Value * 0.9)
                            && (decimal)spdData.SetPoint.Value >= (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                        .Select(spdData => spdData.MaxReadingError)
                        .ToList());

                    // Strictly beyond either 90% boundary counts as the near-end zone when the
                    // flag is clear.
                    dialData.MaxReadingError90 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData =>
                                (decimal)spdData.SetPoint.Value > (decimal)(pressureGuage.Range.GetUpper().Value * 0.9) ||
                                (decimal)spdData.SetPoint.Value < (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                                .Select(spdData => spdData.MaxReadingError)
                        .ToList());
                }
            }

            #region 90%的范围，0~90%内取

            // With the 90% range option set, only the normal zone and its limit are reported,
            // whatever the near-end zone holds.
            if (dialData.CalculateWith90PercentRange)
            {
                dialData.MaxReadingError = dialData.MaxReadingError0;
                dialData.ToleranceOfReading = dialData.ToleranceOfReading0;
            }
            else
            {
                // Otherwise the larger-magnitude zone is reported only when it is the upper zone
                // and either it exceeds its own limit or both zones pass. The comparisons against
                // the limits use the signed values.
                if (Math.Abs(dialData.MaxReadingError90.ToDoubleOrNaN()) > Math.Abs(dialData.MaxReadingError0.ToDoubleOrNaN()))
                {
                    // For example, max90 0.015 within tol90 0.024, with max0 0.012 over tol0
                    // 0.010, fails this test. The lower zone is then reported, so the failing zone
                    // shows even though its error is smaller.
                    if (dialData.MaxReadingError90 > dialData.ToleranceOfReading90 ||
                        (dialData.MaxReadingError90 <= dialData.ToleranceOfReading90 && dialData.MaxReadingError0 <= dialData.ToleranceOfReading0))
                    {
                        // The near-end zone's maximum is paired with the near-end limit, so the
                        // reported error and limit always come from the same zone.
                        dialData.MaxReadingError = dialData.MaxReadingError90;
                        dialData.ToleranceOfReading = dialData.ToleranceOfReading90;
                    }
                    else
                    {
                        // The lower zone is reported because only it is out of tolerance.
                        dialData.MaxReadingError = dialData.MaxReadingError0;
                        dialData.ToleranceOfReading = dialData.ToleranceOfReading0;
                    }
                }
                else if (Math.Abs(dialData.MaxReadingError90.ToDoubleOrNaN()) < Math.Abs(dialData.MaxReadingError0.ToDoubleOrNaN()))
                {
                    dialData.MaxReadingError = dialData.MaxReadingError0;
                    dialData.ToleranceOfReading = dialData.ToleranceOfReading0;
                }
                else
                {
                    dialData.MaxReadingError = dialData.MaxReadingError0;
                    dialData.ToleranceOfReading = dialData.ToleranceOfReading0;
                }
            }

            #endregion

            // The gauge-level error is turned into a percent of span, like the per-point values.
            dialData.MaxReadingErrorPercent = dialData.RoundErrorPercent(dialData.MaxReadingError / rangeSpan * 100);
            // The pass verdict reads the per-set-point results, not the zone maxima. With the 90%
            // option, only set points between 90% of the lower and 90% of the upper limit count;
            // for a 0–1.6 range that is 0 to 1.44.
            bool resultOfReadingError = dialData.CalculateWith90PercentRange ?
                dialData.PressureDataResult.Where(t => t.SetPoint <= pressureGuage.Range.GetUpper().Value * 0.9 && t.SetPoint >= pressureGuage.Range.GetLower().Value * 0.9)
                .All(spResult => spResult.ResultOfReadingError == TestItemState.Pass) :
                dialData.PressureDataResult.All(spResult => spResult.ResultOfReadingError == TestItemState.Pass);

            // The verdict is stored as a test item state that feeds the overall Result.
            dialData.TestItemOfReadingError = resultOfReadingError ? TestItemState.Pass : TestItemState.NoPass;

            #endregion

            #region 变差限差

            // Hysteresis zoning repeats the reading-error logic on MaxHysteresisError, and runs
            // only when the item is being tested. Otherwise its zone maxima and limits keep their
            // previous values.
            if (dialData.TestItemOfHysteresisError != TestItemState.NotTesting)
            {
                // Same boundary rules as the reading-error split for a positive range: the flag
                // sends the exact 90% point to the near-end zone.
                if (pressureGuage.Range.RangeType == RangeTye.Positive)
                {
                    if (dialData.PointAt90PercentWithinRangeOf90To100Percent)
                    {
                        // Hysteresis maximum of the lower zone, points strictly below 90% of the
                        // upper limit.
                        dialData.MaxHysteresisError0 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value < (decimal)(pressureGuage.Range.GetUpper().Value * 0.9))
                            .Select(spdData => spdData.MaxHysteresisError)
                            .ToList());

                        // Hysteresis maximum of the upper zone, boundary point included.
                        dialData.MaxHysteresisError90 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value >= (decimal)(pressureGuage.Range.GetUpper().Value * 0.9))
                            .Select(spdData => spdData.MaxHysteresisError)
                            .ToList());
                    }
                    else
                    {
                        // The flag is clear, so the boundary point is in the lower zone.
                        dialData.MaxHysteresisError0 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value <= (decimal)(pressureGuage.Range.GetUpper().Value * 0.9))
                            .Select(spdData => spdData.MaxHysteresisError)
                            .ToList());

                        // Upper zone strictly above the boundary.
                        dialData.MaxHysteresisError90 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value > (decimal)(pressureGuage.Range.GetUpper().Value * 0.9))
                            .Select(spdData => spdData.MaxHysteresisError)
                            .ToList());
                    }
                }
                else if (pressureGuage.Range.RangeType == RangeTye.Negative)
                {
                    if (dialData.PointAt90PercentWithinRangeOf90To100Percent)
                    {
                        // Normal zone strictly above the lower boundary.
                        dialData.MaxHysteresisError0 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value > (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                            .Select(spdData => spdData.MaxHysteresisError)
                            .ToList());

                        // Near-end zone at or below the lower boundary.
                        dialData.MaxHysteresisError90 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value <= (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                            .Select(spdData => spdData.MaxHysteresisError)
                            .ToList());
                    }
                    else
                    {
                        // Normal zone including the boundary.
                        dialData.MaxHysteresisError0 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value >= (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                            .Select(spdData => spdData.MaxHysteresisError)
                            .ToList());

                        // Near-end zone strictly below the boundary.
                        dialData.MaxHysteresisError90 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value < (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                            .Select(spdData => spdData.MaxHysteresisError)
                            .ToList());
                    }
                }
                else if (pressureGuage.Range.RangeType == RangeTye.Compound)
                {
                    if (dialData.PointAt90PercentWithinRangeOf90To100Percent)
                    {
                        // Middle band excluding both boundaries.
                        dialData.MaxHysteresisError0 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData =>
                                (decimal)spdData.SetPoint.Value < (decimal)(pressureGuage.Range.GetUpper().Value * 0.9)
                                && (decimal)spdData.SetPoint.Value > (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                            .Select(spdData => spdData.MaxHysteresisError)
                            .ToList());

                        // Both ends, boundaries included.
                        dialData.MaxHysteresisError90 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData =>
                                    (decimal)spdData.SetPoint.Value >= (decimal)(pressureGuage.Range.GetUpper().Value * 0.9) ||
                                    (decimal)spdData.SetPoint.Value <= (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                                    .Select(spdData => spdData.MaxHysteresisError)
                            .ToList());
                    }
                    else
                    {
                        // Middle band including both boundaries.
                        dialData.MaxHysteresisError0 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData =>
                                (decimal)spdData.SetPoint.Value <= (decimal)(pressureGuage.Range.GetUpper().Value * 0.9)
                                && (decimal)spdData.SetPoint.Value >= (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                            .Select(spdData => spdData.MaxHysteresisError)
                            .ToList());

                        // Both ends, boundaries excluded.
                        dialData.MaxHysteresisError90 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData =>
                                    (decimal)spdData.SetPoint.Value > (decimal)(pressureGuage.Range.GetUpper().Value * 0.9) ||
                                    (decimal)spdData.SetPoint.Value < (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                                    .Select(spdData => spdData.MaxHysteresisError)
                            .ToList());
                    }
                }

                #region 90%的范围，0~90%内取

                // With the 90% option, only the normal zone is reported.
                if (dialData.CalculateWith90PercentRange)
                {
                    dialData.MaxHysteresisError = dialData.MaxHysteresisError0;
                    dialData.ToleranceOfHysteresisError = dialData.ToleranceOfHysteresisError0;
                }
                else
                {
                    // This branch has no separate tie case: an equal or smaller near-end magnitude
                    // falls to the normal zone, matching the tie outcome for the reading error.
                    if (Math.Abs(dialData.MaxHysteresisError90.ToDoubleOrNaN()) > Math.Abs(dialData.MaxHysteresisError0.ToDoubleOrNaN()))
                    {
                        // The same selection rule as the reading error: the near-end zone is shown
                        // only if it fails its own limit or nothing fails.
                        if (dialData.MaxHysteresisError90 > dialData.ToleranceOfHysteresisError90 ||
                            (dialData.MaxHysteresisError90 <= dialData.ToleranceOfHysteresisError90 && dialData.MaxHysteresisError0 <= dialData.ToleranceOfHysteresisError0))
                        {
                            // The near-end maximum is reported together with its own limit.
                            dialData.MaxHysteresisError = dialData.MaxHysteresisError90;
                            dialData.ToleranceOfHysteresisError = dialData.ToleranceOfHysteresisError90;
                        }
                        else
                        {
                            // The lower zone is reported because only it fails.
                            dialData.MaxHysteresisError = dialData.MaxHysteresisError0;
                            dialData.ToleranceOfHysteresisError = dialData.ToleranceOfHysteresisError0;
                        }
                    }
                    else
                    {
                        // The normal zone is the default when it is not exceeded in magnitude.
                        dialData.MaxHysteresisError = dialData.MaxHysteresisError0;
                        dialData.ToleranceOfHysteresisError = dialData.ToleranceOfHysteresisError0;
                    }
                }

                #endregion

                // Percent of span for the reported hysteresis.
                dialData.MaxHysteresisErrorPercent = dialData.RoundErrorPercent(dialData.MaxHysteresisError / rangeSpan * 100);
                // The verdict comes from the per-set-point hysteresis results, limited to the 90%
                // window when that option is set.
                bool resultHE = dialData.CalculateWith90PercentRange ?
                dialData.PressureDataResult.Where(t => t.SetPoint <= pressureGuage.Range.GetUpper().Value * 0.9 && t.SetPoint >= pressureGuage.Range.GetLower().Value * 0.9)
                .All(spResult => spResult.ResultOfHysteresisError == TestItemState.Pass) :
                dialData.PressureDataResult.All(spResult => spResult.ResultOfHysteresisError == TestItemState.Pass);

                // This overwrites the item's prior state with Pass or NoPass.
                dialData.TestItemOfHysteresisError = resultHE ? TestItemState.Pass : TestItemState.NoPass;
            }

            #endregion

            #region 指示轻敲位移限差

            // The tap-shift zoning follows the same pattern on each set point's MaxTappingChanges,
            // and runs only when tap shift is tested.
            if (dialData.TestItemOfTappedChanges != TestItemState.NotTesting)
            {
                // Positive range: boundary at 90% of the upper limit.
                if (pressureGuage.Range.RangeType == RangeTye.Positive)
                {
                    if (dialData.PointAt90PercentWithinRangeOf90To100Percent)
                    {
                        // Lower zone strictly below the boundary.
                        dialData.MaxTappedChanges0 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value < (decimal)(pressureGuage.Range.GetUpper().Value * 0.9))
                            .Select(spdData => spdData.MaxTappingChanges)
                            .ToList());

                        // Upper zone including the boundary.
                        dialData.MaxTappedChanges90 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value >= (decimal)(pressureGuage.Range.GetUpper().Value * 0.9))
                            .Select(spdData => spdData.MaxTappingChanges)
                            .ToList());
                    }
                    else
                    {
                        // Lower zone including the boundary.
                        dialData.MaxTappedChanges0 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value <= (decimal)(pressureGuage.Range.GetUpper().Value * 0.9))
                            .Select(spdData => spdData.MaxTappingChanges)
                            .ToList());

                        // Upper zone strictly above the boundary.
                        dialData.MaxTappedChanges90 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value > (decimal)(pressureGuage.Range.GetUpper().Value * 0.9))
                            .Select(spdData => spdData.MaxTappingChanges)
                            .ToList());
                    }
                }
                else if (pressureGuage.Range.RangeType == RangeTye.Negative)
                {
                    if (dialData.PointAt90PercentWithinRangeOf90To100Percent)
                    {
                        // Normal zone strictly above the boundary.
                        dialData.MaxTappedChanges0 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value > (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                            .Select(spdData => spdData.MaxTappingChanges)
                            .ToList());

                        // Near-end zone including the boundary.
                        dialData.MaxTappedChanges90 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value <= (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                            .Select(spdData => spdData.MaxTappingChanges)
                            .ToList());
                    }
                    else
                    {
                        // Normal zone including the boundary.
                        dialData.MaxTappedChanges0 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value >= (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                            .Select(spdData => spdData.MaxTappingChanges)
                            .ToList());

                        // Near-end zone strictly below the boundary.
                        dialData.MaxTappedChanges90 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData => (decimal)spdData.SetPoint.Value < (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                            .Select(spdData => spdData.MaxTappingChanges)
                            .ToList());
                    }
                }
                else if (pressureGuage.Range.RangeType == RangeTye.Compound)
                {
                    if (dialData.PointAt90PercentWithinRangeOf90To100Percent)
                    {
                        // Middle band, exclusive.
                        dialData.MaxTappedChanges0 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData =>
                                (decimal)spdData.SetPoint.Value < (decimal)(pressureGuage.Range.GetUpper().Value * 0.9)
                                && (decimal)spdData.SetPoint.Value > (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                            .Select(spdData => spdData.MaxTappingChanges)
                            .ToList());

                        // Both ends, inclusive.
                        dialData.MaxTappedChanges90 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData =>
                                    (decimal)spdData.SetPoint.Value >= (decimal)(pressureGuage.Range.GetUpper().Value * 0.9) ||
                                    (decimal)spdData.SetPoint.Value <= (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                                    .Select(spdData => spdData.MaxTappingChanges)
                                    .ToList());
                    }
                    else
                    {
                        // Middle band, inclusive.
                        dialData.MaxTappedChanges0 = DataCalculator.GetAbsMaxValue(
                            dialData.PressureDataResult.Where(spdData =>
                                (decimal)spdData.SetPoint.Value <= (decimal)(pressureGuage.Range.GetUpper().Value * 0.9)
                                && (decimal)spdData.SetPoint.Value >= (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                            .Select(spdData => spdData.MaxTappingChanges)
                            .ToList());

                        // Both ends, exclusive.
                        dialData.MaxTappedChanges90 = DataCalculator.GetAbsMaxValue(
                                dialData.PressureDataResult.Where(spdData =>
                                    (decimal)spdData.SetPoint.Value > (decimal)(pressureGuage.Range.GetUpper().Value * 0.9) ||
                                    (decimal)spdData.SetPoint.Value < (decimal)(pressureGuage.Range.GetLower().Value * 0.9))
                                    .Select(spdData => spdData.MaxTappingChanges)
                            .ToList());
                    }
                }

                #region 90%的范围，0~90%内取

                // With the 90% option, only the normal zone's tap shift and its half-size limit
                // are reported.
                if (dialData.CalculateWith90PercentRange)
                {
                    dialData.MaxTappedChanges = dialData.MaxTappedChanges0;
                    dialData.ToleranceOfTappedChanges = dialData.ToleranceOfTappedChanges0;
                }
                else
                {
                    // The same near-end choice as for hysteresis; ties go to the normal zone.
                    if (Math.Abs(dialData.MaxTappedChanges90.ToDoubleOrNaN()) > Math.Abs(dialData.MaxTappedChanges0.ToDoubleOrNaN()))
                    {
                        // The near-end zone is shown if it fails its limit or if both zones pass.
                        if (dialData.MaxTappedChanges90 > dialData.ToleranceOfTappedChanges90 ||
                            (dialData.MaxTappedChanges90 <= dialData.ToleranceOfTappedChanges90 && dialData.MaxTappedChanges0 <= dialData.ToleranceOfTappedChanges0))
                        {
                            // The near-end value is paired with its own tap limit.
                            dialData.MaxTappedChanges = dialData.MaxTappedChanges90;
                            dialData.ToleranceOfTappedChanges = dialData.ToleranceOfTappedChanges90;
                        }
                        else
                        {
                            // The lower zone is reported when only it fails.
                            dialData.MaxTappedChanges = dialData.MaxTappedChanges0;
                            dialData.ToleranceOfTappedChanges = dialData.ToleranceOfTappedChanges0;
                        }
                    }
                    else
                    {
                        // The normal zone is the default.
                        dialData.MaxTappedChanges = dialData.MaxTappedChanges0;
                        dialData.ToleranceOfTappedChanges = dialData.ToleranceOfTappedChanges0;
                    }
                }

                #endregion
            }

            #endregion
            
            // This takes the signed tap shift with the largest magnitude across all set points,
            // with no zone filtering.
            dialData.MaxTappedChangesPercent = DataCalculator.GetAbsMaxValue(
                   dialData.PressureDataResult.Select(t => t.MaxTappingChanges).ToList());

            // The tap-shift verdict is built from the per-set-point results, with the same
            // optional 90% window as the other items.
            bool resultTc = dialData.CalculateWith90PercentRange ?
                dialData.PressureDataResult.Where(t => t.SetPoint <= pressureGuage.Range.GetUpper().Value * 0.9 && t.SetPoint >= pressureGuage.Range.GetLower().Value * 0.9)
                .All(spResult => spResult.ResultOfTappedChanges == TestItemState.Pass) :
                dialData.PressureDataResult.All(spResult => spResult.ResultOfTappedChanges == TestItemState.Pass);

            // Stored as the tap-shift test item state.
            dialData.TestItemOfTappedChanges = resultTc ? TestItemState.Pass : TestItemState.NoPass;

            // The overall result is Pass unless at least one listed item is NoPass. Items marked
            // NotTesting do not cause a failure.
            dialData.Result = !new List<TestItemState> { dialData.TestItemOfAppearanceCheck, dialData.TestItemOfIsPassZeroError, dialData.TestItemOfIndicatorSmothness,
            dialData.TestItemOfReadingError, dialData.TestItemOfHysteresisError, dialData.TestItemOfTappedChanges, dialData.TestItemOfOtherCheck }
                .Any(t => t == TestItemState.NoPass) 
                ? TestItemState.Pass : TestItemState.NoPass;

            #region 计算电接点压力表结果

            // The electric contact section runs only when contact data is to be calculated. Its
            // limits for the optimized-magnetism type are fixed fractions of the span: 0.5%, 4%
            // and 3.5%.
            if (dialData.IsCalElectricContactData)
            {
                //仅计算电接点示值检定结果
                double hightToleranceOfSetPointDeviationMegnetic = Math.Round(rangeSpan * 0.5 * 0.01, 8);
                // For a 1.6 span these give 0.008 (line above), 0.064 here and 0.056 next. They
                // are rounded to 8 decimals to strip floating noise from the products.
                double hightToleranceOfSetPointDeviation = Math.Round(rangeSpan * 4 * 0.01, 8);
                double hightToleranceOfDifferentialGap = Math.Round(rangeSpan * 3.5 * 0.01, 8);

                // Precondition: DUTInfo must be an electric contact gauge here. Otherwise the cast
                // gives null and reading GaugeType throws.
                ElectricContactDialPressureGauge ecPressureGauge = report.DUTInfo as ElectricContactDialPressureGauge;

                // Each contact set point holds several series of switching readings, taken on
                // rising and on falling pressure.
                foreach (ElectricContactPressureGaugeSetPointResult ecpResult in dialData.ElectricContactDataResult)
                {
                    foreach (ElectricContactPressureGaugeSetPointData ecpData in ecpResult.ProcessData)
                    {
                        #region 原始数据修约

                        // Switching readings are rounded to the resolution before any difference
                        // is taken.
                        ecpData.AscSwitchingValue = dialData.RoundByResolution(ecpData.AscSwitchingValue);
                        ecpData.DescSwitchingValue = dialData.RoundByResolution(ecpData.DescSwitchingValue);

                        #endregion

                        // The differential gap is the rising switch point minus the falling one.
                        // For example, 1.02 − 0.98 gives 0.04.
                        ecpData.DifferentialGap = dialData.RoundUUTValue(ecpData.AscSwitchingValue- ecpData.DescSwitchingValue);

                        // Each direction's deviation is the switch point minus the nominal set
                        // point.
                        ecpData.AscSetPointDeviation = dialData.RoundUUTValue(ecpData.AscSwitchingValue - ecpResult.SetPoint);
                        ecpData.DescSetPointDeviation = dialData.RoundUUTValue(ecpData.DescSwitchingValue - ecpResult.SetPoint);

                        #region 计算高度修正
                        // As with the reading error, the altitude correction is added after
                        // rounding.
                        ecpData.AscSetPointDeviation = ecpData.AscSetPointDeviation + ecpData.AltitudeCorrection;
                        ecpData.DescSetPointDeviation = ecpData.DescSetPointDeviation + ecpData.AltitudeCorrection;
                        #endregion

                        // Optimized-magnetism contacts must switch inside a band, not just within
                        // a limit. Their deviation has a lower bound as well as an upper one.
                        if (ecPressureGauge.GaugeType == ElectricContactPressureGaugeType.OptimizedMagnetism)
                        {
                            // The per-point limits are the shared span-based values computed
                            // before the loop.
                            ecpData.LowToleranceOfSetPointDeviation = hightToleranceOfSetPointDeviationMegnetic;
                            ecpData.HightToleranceOfSetPointDeviation = hightToleranceOfSetPointDeviation;

                            ecpData.ToleranceOfDifferentialGap = hightToleranceOfDifferentialGap;

                            // The band midpoint is the mean of the lower and upper limits. For a
                            // 1.6 span, (0.008 + 0.064) / 2 = 0.036.
                            double averageTolerance = (ecpData.LowToleranceOfSetPointDeviation.ToDoubleOrNaN() + ecpData.HightToleranceOfSetPointDeviation.ToDoubleOrNaN()) / 2;
                            // The min of |d − mid| and |d + mid| is the distance of |d| from the
                            // midpoint, whatever the sign of d. For example, d = −0.010 gives
                            // 0.026.
                            double ascRefErrorMinValue = Math.Min(
                                Math.Abs(ecpData.AscSetPointDeviation.ToDoubleOrNaN() - averageTolerance),
                                Math.Abs(ecpData.AscSetPointDeviation.ToDoubleOrNaN() + averageTolerance)
                                );
                            double descRefErrorMinValue = Math.Min(
                                Math.Abs(ecpData.DescSetPointDeviation.ToDoubleOrNaN() - averageTolerance),
                                Math.Abs(ecpData.DescSetPointDeviation.ToDoubleOrNaN() + averageTolerance)
                                );
                            // The direction farther from the band midpoint is recorded. For
                            // example, asc 0.010 (distance 0.026) against desc 0.050 (distance
                            // 0.014) keeps asc; on a tie desc is kept.
                            if (ascRefErrorMinValue > descRefErrorMinValue)
                                ecpData.SetPointDeviation = ecpData.AscSetPointDeviation;
                            else
                                ecpData.SetPointDeviation = ecpData.DescSetPointDeviation;

                            // The set point passes only if the magnitude of every series' rising
                            // and falling deviation lies within [low, high]. This result is
                            // re-evaluated on every pass of the inner loop, so the value left by
                            // the last series counts.
                            ecpResult.ResultOfSetPointDeviation = ecpResult.ProcessData.All(
                                t => Math.Abs(t.AscSetPointDeviation.ToDoubleOrNaN())
                                <= t.HightToleranceOfSetPointDeviation
                                 && Math.Abs(t.AscSetPointDeviation.ToDoubleOrNaN())
                                >= t.LowToleranceOfSetPointDeviation
                                && Math.Abs(t.DescSetPointDeviation.ToDoubleOrNaN())
                                <= t.HightToleranceOfSetPointDeviation
                                && Math.Abs(t.DescSetPointDeviation.ToDoubleOrNaN())
                                >= t.LowToleranceOfSetPointDeviation
                                ) ? TestItemState.Pass : TestItemState.NoPass;
                        }
                        else
                        {
                            // For other contact types, one tolerance from GetTolerance at the set
                            // point serves as both the deviation limit and the gap limit.
                            ecpData.HightToleranceOfSetPointDeviation = ecpData.ToleranceOfDifferentialGap
                               = toleranceCalculator.GetTolerance(ecpResult.SetPoint.ToDoubleOrNaN(), ecpResult.SetPoint.ToDoubleOrNaN());
                            // The recorded deviation is the signed value of the larger-magnitude
                            // direction.
                            ecpData.SetPointDeviation = DataCalculator.GetAbsMaxValue(new List<double>
                            {
                                ecpData.AscSetPointDeviation.ToDoubleOrNaN(),
                                ecpData.DescSetPointDeviation.ToDoubleOrNaN()
                            });
                            // Only the upper limit applies here; there is no lower bound on the
                            // deviation.
                            ecpResult.ResultOfSetPointDeviation = ecpResult.ProcessData.All(
                                t => Math.Abs(t.SetPointDeviation.ToDoubleOrNaN())
                                <= t.HightToleranceOfSetPointDeviation
                                )
                                ? TestItemState.Pass : TestItemState.NoPass;
                        }
                    }

                    // The gap passes when its magnitude is within the magnitude of the limit, so a
                    // negative gap such as −0.04 is judged as 0.04.
                    ecpResult.ResultOfDifferentialGap = ecpResult.ProcessData.All(
                        spData => Math.Abs(spData.DifferentialGap.ToDoubleOrNaN())
                        <= Math.Abs(spData.ToleranceOfDifferentialGap.ToDoubleOrNaN()))
                         ? TestItemState.Pass : TestItemState.NoPass;

                    // Set-point maxima are taken across the series for the summary below.
                    ecpResult.MaxSetPointDeviation = DataCalculator.GetAbsMaxValue(
                        ecpResult.ProcessData.Select(t => t.SetPointDeviation).ToList());

                    // Largest-magnitude differential gap across the series.
                    ecpResult.MaxDifferentialGap = DataCalculator.GetAbsMaxValue(
                        ecpResult.ProcessData.Select(t => t.DifferentialGap).ToList());
                }

                // The gauge-level summary for optimized magnetism picks the worst deviation
                // relative to the band rather than the largest one.
                if (ecPressureGauge.GaugeType == ElectricContactPressureGaugeType.OptimizedMagnetism)
                {
                    dialData.ToleranceOfElectricContactSetPointDeviationMegnetic = hightToleranceOfSetPointDeviationMegnetic;
                    dialData.ToleranceOfElectricContactSetPointDeviation = hightToleranceOfSetPointDeviation;
                    dialData.ToleranceOfElectricContactDifferentialGap = hightToleranceOfDifferentialGap;

                    // NaN marks "no value in this class"; the branches below test for it.
                    double positiveNumberError = double.NaN;
                    double negativeNumberError = double.NaN;

                    // The list holds every set point's maximum deviation. Despite the name it
                    // holds values of either sign, and positiveErrors and negativeErrors are split
                    // by magnitude, not by sign.
                    List<double> positiveNumbers = dialData.ElectricContactDataResult.Select(ecpData => ecpData.MaxSetPointDeviation.ToDoubleOrNaN()).ToList();
                    // These values lie above the upper limit, for example 0.070 against 0.064.
                    List<double> positiveErrors = positiveNumbers.Where(value => Math.Abs(value) > dialData.ToleranceOfElectricContactSetPointDeviation).ToList();

                    // These values lie below the lower limit, for example 0.002 against 0.008.
                    List<double> negativeErrors = positiveNumbers.Where(value => Math.Abs(value) < dialData.ToleranceOfElectricContactSetPointDeviationMegnetic).ToList();

                    // These values lie inside the band and are used only when nothing falls
                    // outside it.
                    List<double> errors = positiveNumbers.Where(value => Math.Abs(value) <= dialData.ToleranceOfElectricContactSetPointDeviation
                        && Math.Abs(value) >= dialData.ToleranceOfElectricContactSetPointDeviationMegnetic).ToList();

                    // Among the over-limit values, the largest magnitude is kept, rounded to the
                    // resolution.
                    if (positiveErrors.Count > 0)
                        positiveNumberError = dialData.RoundByResolution(DataCalculator.GetAbsMaxValue(positiveErrors));
                    
                    // Among the under-limit values, the smallest magnitude is kept, the one
                    // farthest below the band.
                    if (negativeErrors.Count > 0)
                        negativeNumberError = dialData.RoundByResolution(DataCalculator.GetAbsMinValue(negativeErrors));
                    
                    // When both sides fail, the one farther outside the band is reported. For
                    // example, 0.070 is 0.006 over and 0.002 is 0.006 under; the overshoot is not
                    // strictly greater, so the under-limit value wins.
                    if (!double.IsNaN(positiveNumberError) && !double.IsNaN(negativeNumberError))
                    {
                        if ((Math.Abs(positiveNumberError) - dialData.ToleranceOfElectricContactSetPointDeviation) >
                             dialData.ToleranceOfElectricContactSetPointDeviationMegnetic - Math.Abs(negativeNumberError))
                            dialData.MaxElectricContactSetPointDeviation = positiveNumberError;
                        else
                            dialData.MaxElectricContactSetPointDeviation = negativeNumberError;
                    }
                    else if (double.IsNaN(positiveNumberError) && !double.IsNaN(negativeNumberError))
                    {
                        // Only under-limit values exist, so the deepest one is reported.
                        dialData.MaxElectricContactSetPointDeviation = negativeNumberError;
                    }
                    else if (!double.IsNaN(positiveNumberError) && double.IsNaN(negativeNumberError))
                    {
                        // Only over-limit values exist, so the highest one is reported.
                        dialData.MaxElectricContactSetPointDeviation = positiveNumberError;
                    }
                    else
                    {
                        // Everything is inside the band, so the value closest to either edge is
                        // reported.
                        double maxValue = DataCalculator.GetAbsMaxValue(errors);
                        double minValue = DataCalculator.GetAbsMinValue(errors);

                        // The margins compared are to the upper edge and above the lower edge, and
                        // the smaller margin is reported. For example, max 0.060 has margin 0.004
                        // and min 0.010 has margin 0.002, so 0.010 is reported.
                        if ((dialData.ToleranceOfElectricContactSetPointDeviation - Math.Abs(maxValue))
                            < (Math.Abs(minValue) - dialData.ToleranceOfElectricContactSetPointDeviationMegnetic))
                            dialData.MaxElectricContactSetPointDeviation = maxValue;
                        else
                            dialData.MaxElectricContactSetPointDeviation = minValue;
                    }

                    // The gauge-level gap is the largest-magnitude set-point gap.
                    dialData.MaxElectricContactDifferentialGap = DataCalculator.GetAbsMaxValue(
                        dialData.ElectricContactDataResult.Select(t => t.MaxDifferentialGap).ToList());
                }
                else
                {
                    // Other contact types share one limit for deviation and gap: span × accuracy
                    // class %. For example, 1.6 × 1.6 × 0.01 = 0.0256.
                    dialData.ToleranceOfElectricContactSetPointDeviation = 
                        dialData.ToleranceOfElectricContactDifferentialGap =
                        Math.Abs(rangeSpan) * Convert.ToDouble(pressureGuage.Accuracy.Value) * 0.01;

                    // For these types the worst deviation is simply the largest-magnitude
                    // set-point maximum.
                    dialData.MaxElectricContactSetPointDeviation = DataCalculator.GetAbsMaxValue(
                        dialData.ElectricContactDataResult.Select(t => t.MaxSetPointDeviation).ToList());

                    // Gauge-level gap maximum, picked the same way.
                    dialData.MaxElectricContactDifferentialGap = DataCalculator.GetAbsMaxValue(
                       dialData.ElectricContactDataResult.Select(t => t.MaxDifferentialGap).ToList());
                }

                // The contact deviation item passes only if every contact set point passed.
                dialData.TestItemOfElectricContactSetPointError = dialData.ElectricContactDataResult.All(spResult =>
                 spResult.ResultOfSetPointDeviation == TestItemState.Pass) ? TestItemState.Pass : TestItemState.NoPass;

                // The gap item likewise needs every set point to pass.
                dialData.TestItemOfElectricContactDifferentialGapError = dialData.ElectricContactDataResult.All(spResult =>
                 spResult.ResultOfDifferentialGap == TestItemState.Pass) ? TestItemState.Pass : TestItemState.NoPass;

                // Insulation resistance is graded only when tested: it passes when the measured
                // value is at least the limit. A NotTesting state is left unchanged.
                if (dialData.TestItemOfInsulationResistance != TestItemState.NotTesting)
                {
                    dialData.TestItemOfInsulationResistance = dialData.InsulationResistanceValue >= dialData.InsulationResistanceLimitValue
                        ? TestItemState.Pass : TestItemState.NoPass;
                }

                // 计算结论
                dialData.Result = !new List<TestItemState>
                {
                    // The earlier Result is folded in, so any NoPass from the indicating-value
                    // items or the contact items fails the gauge.
                    dialData.Result,
                    dialData.TestItemOfElectricContactSetPointError, 
                    dialData.TestItemOfElectricContactDifferentialGapError,
                    dialData.TestItemOfInsulationResistance, 
                    dialData.TestItemOfInsulationStrength
                }.Any(t => t == TestItemState.NoPass) ? TestItemState.Pass : TestItemState.NoPass;
            }

            #endregion

            // 计算结论
            if (dialData != null)
                dialData.Result = !new List<TestItemState>
                {
                    // The conclusion is computed once more from the listed items only, replacing
                    // the Result assigned above.
                    dialData.TestItemOfAppearanceCheck, 
                    dialData.TestItemOfIsPassZeroError,
                    dialData.TestItemOfIndicatorSmothness,
                    dialData.TestItemOfInsulationResistance, 
                    dialData.TestItemOfInsulationStrength,
                    dialData.TestItemOfOtherCheck
                }.Any(t => t == TestItemState.NoPass)
                     ? TestItemState.Pass
                     : TestItemState.NoPass;
            // True is returned on every path that reaches here. The outcome is carried in the
            // Pass/NoPass fields written into dialData.
            return true;
        }
    }
}
