/*
 * Works out the calibration results for a dial pressure gauge and writes them back onto the test
 * data it is given. Each set point's readings are rounded first. Reading error, tapping change and
 * hysteresis are then derived from the rounded values and checked against tolerances from
 * PressureToleranceCalculator. The results are rolled up per set point and then over the whole
 * test into maxima, percent-of-span values and Pass/NoPass states. When IsCalElectricContactData
 * is set, the electric contact switching points go through the same steps, with limits that depend
 * on the contact gauge type, and feed the overall Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Calculators.Pressures;
using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures.Data;
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.Metrology.Calculators.Pressures
{
    /// <summary>
    /// Holds no fields of its own, so every computed value lives on the test data and report passed
    /// to Calculate, and repeated calls just overwrite earlier results.
    /// </summary>
    [TestDataCalculator(TestDataModel.DialPressureGauge)]
    public class DialPressureGaugeCalculator : ITestDataCalculator
    {
        /// <summary>
        /// Needs td to be a DialPressureGaugeTestData and report.DUTInfo to be a
        /// DialPressureGaugeBase, because both as-casts are dereferenced without a check. Results
        /// are written in place on the point, set-point and test levels, and the later roll-ups
        /// read the per-point fields set earlier in the same call.
        /// </summary>
        public virtual bool Calculate(TestDataBase td, TestReport report)
        {
            var p = report.DUTInfo as DialPressureGaugeBase;
            // One tolerance calculator built from the gauge range and accuracy serves both the
            // pressure points and the non-magnetic contact points.
            var pCal = new PressureToleranceCalculator(p.Range, p.Accuracy);
            // Span of the gauge, the denominator of every percent value below; for a 0 to 1.6
            // range it is 1.6.
            var spBy = (p.Range.UpperValue - p.Range.LowerValue);
            var dpgTestData = td as DialPressureGaugeTestData;
            foreach (var spResult in dpgTestData.PressureDataResult)
            {
                foreach (var spData in spResult.ProcessData)
                {
                    // Raw readings are rounded before any difference is taken, so errors, tapping
                    // changes and hysteresis are all built from the displayed-resolution values.
                    spData.AscNotTappedValue = dpgTestData.RoundByResolution(spData.AscNotTappedValue);
                    spData.DescNotTappedValue = dpgTestData.RoundByResolution(spData.DescNotTappedValue);

                    spData.AscUUTValue = dpgTestData.RoundByResolution(spData.AscUUTValue);
                    spData.DescUUTValue = dpgTestData.RoundByResolution(spData.DescUUTValue);

                    // Reference values use their own rounding (RoundRefValue), while the gauge's
                    // readings use RoundByResolution.
                    spData.AscRefValue = dpgTestData.RoundRefValue(spData.AscRefValue);
                    spData.DescRefValue = dpgTestData.RoundRefValue(spData.DescRefValue);

                    // Reading error is the rounded gauge reading minus the rounded reference, e.g.
                    // 1.02 - 1.000 = 0.02 on the ascending run.
                    spData.AscReadingError = dpgTestData.RoundUUTValue(spData.AscUUTValue - spData.AscRefValue);
                    spData.DescReadingError = dpgTestData.RoundUUTValue(spData.DescUUTValue - spData.DescRefValue);

                    // Tapping change is the gauge reading minus the not-tapped reading taken at
                    // the same point, per direction.
                    spData.AscTappedChangeValue = dpgTestData.RoundUUTValue(spData.AscUUTValue - spData.AscNotTappedValue);
                    spData.DescTappedChangeValue = dpgTestData.RoundUUTValue(spData.DescUUTValue - spData.DescNotTappedValue);

                    // Only the set point and the ascending reference feed the tolerance lookup,
                    // together with the three system accuracy lists; the descending reference is
                    // not passed.
                    spData.ToleranceOfReading = pCal.GetDialPressureGaugeTolerance(
                        spResult.SetPoint
                        , spData.AscRefValue
                        , dpgTestData.SystemAccuracyLevelList
                        , dpgTestData.SystemAccuracyLevelListTolerance0_90
                        , dpgTestData.SystemAccuracyLevelListTolerance90_100);
                    // The hysteresis limit is the absolute value of the reading tolerance.
                    spData.ToleranceOfHysteresisError = Math.Abs(spData.ToleranceOfReading.ToDoubleOrNaN());
                    // The tapping limit is half the reading tolerance, e.g. 0.016 gives 0.008.
                    spData.ToleranceOfTappedChanges = spData.ToleranceOfReading / 2;

                    // Combines the two directional reading errors through GetAbsMaxValue into the
                    // single value that the set-point pass check reads.
                    spData.ReadingError = DataCalculator.GetAbsMaxValue(
                        new List<double> { 
                            spData.AscReadingError.ToDoubleOrNaN()
                            , spData.DescReadingError.ToDoubleOrNaN() });

                    // Same combination for the two tapping changes, feeding the tapping-change
                    // pass check.
                    spData.TappedChanges =  DataCalculator.GetAbsMaxValue(
                        new List<double?> { 
                            spData.AscTappedChangeValue
                            , spData.DescTappedChangeValue.ToDoubleOrNaN() });

                    // Percent of span, e.g. 0.02 / 1.6 * 100 = 1.25 before RoundErrorPercent.
                    spData.AscReadingErrorPercent = dpgTestData.RoundErrorPercent(spData.AscReadingError / spBy * 100);
                    spData.DescReadingErrorPercent = dpgTestData.RoundErrorPercent(spData.DescReadingError / spBy * 100);

                    // Hysteresis subtracts the reference's own up/down difference from the
                    // gauge's. Example: readings 1.02 and 1.00, references 1.000 and 0.998 give
                    // |0.02 - 0.002| = 0.018.
                    var tempData = spData.AscUUTValue - spData.DescUUTValue;
                    var tempRefData = spData.AscRefValue - spData.DescRefValue;

                    spData.HysteresisError = Math.Abs(dpgTestData.RoundByResolution(tempData - tempRefData));
                    spData.HysteresisErrorPercent = dpgTestData.RoundErrorPercent(spData.HysteresisError / spBy * 100);
                }
                // A set point passes only if every one of its points is within tolerance; with no
                // points, All returns true and the set point is marked Pass.
                spResult.ResultOfReadingError = spResult.ProcessData.All(spData =>
                    Math.Abs(spData.ReadingError.ToDoubleOrNaN()) <= spData.ToleranceOfReading)
                   ? TestItemState.Pass
                   : TestItemState.NoPass;

                // Each point is compared with its own tapping limit, so points with different
                // reading tolerances use different limits.
                spResult.ResultOfTappedChanges = spResult.ProcessData.All(spData =>
                      Math.Abs(spData.TappedChanges.ToDoubleOrNaN()) <= spData.ToleranceOfTappedChanges)
                   ? TestItemState.Pass
                   : TestItemState.NoPass;

                spResult.ResultOfHysteresisError = spResult.ProcessData.All(spData =>
                    Math.Abs(spData.HysteresisError.ToDoubleOrNaN()) <= spData.ToleranceOfHysteresisError)
                   ? TestItemState.Pass
                   : TestItemState.NoPass;

                // Directional averages are rounded first, and the overall average is the rounded
                // mean of those two rounded averages.
                spResult.AscAverageValue = dpgTestData.RoundByResolution(spResult.ProcessData.Average(t => t.AscUUTValue));
                spResult.DescAverageValue = dpgTestData.RoundByResolution(spResult.ProcessData.Average(t => t.DescUUTValue));
                spResult.AverageValue = dpgTestData.RoundByResolution((spResult.AscAverageValue + spResult.DescAverageValue) / 2);

                // Per-set-point maxima and their percents, which the whole-test maxima below are
                // drawn from.
                spResult.MaxReadingError = DataCalculator.GetAbsMaxValue(spResult.ProcessData.Select(t => t.ReadingError).ToList());
                spResult.MaxReadingErrorPercent = dpgTestData.RoundErrorPercent(spResult.MaxReadingError / spBy * 100);

                spResult.MaxHysteresisError = DataCalculator.GetAbsMaxValue(spResult.ProcessData.Select(t => t.HysteresisError).ToList());
                spResult.MaxHysteresisErrorPercent = dpgTestData.RoundErrorPercent(spResult.MaxHysteresisError / spBy * 100);

                spResult.MaxTappingChanges = DataCalculator.GetAbsMaxValue(spResult.ProcessData.Select(t => t.TappedChanges).ToList()) as double?;
                spResult.MaxTappedChangesPercent = dpgTestData.RoundErrorPercent(spResult.MaxTappingChanges / spBy * 100);
            }
            // The overall percent maxima are taken from the set-point percent values, not
            // recomputed from the overall maxima.
            dpgTestData.MaxReadingError = DataCalculator.GetAbsMaxValue(dpgTestData.PressureDataResult.Select(t => t.MaxReadingError).ToList()) as double?;
            dpgTestData.MaxReadingErrorPercent = DataCalculator.GetAbsMaxValue(dpgTestData.PressureDataResult.Select(t => t.MaxReadingErrorPercent).ToList()) as double?;

            dpgTestData.MaxHysteresisError = DataCalculator.GetAbsMaxValue(dpgTestData.PressureDataResult.Select(t => t.MaxHysteresisError).ToList()) as double?;
            dpgTestData.MaxHysteresisErrorPercent = DataCalculator.GetAbsMaxValue(dpgTestData.PressureDataResult.Select(t => t.MaxHysteresisErrorPercent).ToList()) as double?;

            dpgTestData.MaxTappedChanges = DataCalculator.GetAbsMaxValue(dpgTestData.PressureDataResult.Select(t => t.MaxTappingChanges).ToList()) as double?;
            dpgTestData.MaxTappedChangesPercent = DataCalculator.GetAbsMaxValue(dpgTestData.PressureDataResult.Select(t => t.MaxTappedChangesPercent).ToList()) as double?;

            // Reports the tolerance that belongs to the point whose ReadingError equals the
            // overall maximum. Set points without such a point contribute 0, and Max keeps the
            // largest value found.
            dpgTestData.ToleranceOfReading = dpgTestData.PressureDataResult.Max(spResult =>
                {
                    DialPressureGaugeSetPointData spData = spResult.ProcessData.FirstOrDefault(delegate(DialPressureGaugeSetPointData data)
                    {
                        return data.ReadingError == dpgTestData.MaxReadingError;
                    });
                    if (spData != null)
                        return spData.ToleranceOfReading;
                    return 0;
                });

            // Same lookup for hysteresis: the tolerance next to the point matching the overall
            // maximum hysteresis error.
            dpgTestData.ToleranceOfHysteresisError = dpgTestData.PressureDataResult.Max(spResult =>
                {
                    DialPressureGaugeSetPointData spData = spResult.ProcessData.FirstOrDefault(delegate(DialPressureGaugeSetPointData data)
                    {
                        return data.HysteresisError == dpgTestData.MaxHysteresisError;
                    });
                    if (spData != null)
                        return spData.ToleranceOfHysteresisError;
                    return 0;
                });

            // Same lookup for tapping changes, matching against MaxTappedChanges.
            dpgTestData.ToleranceOfTappedChanges = dpgTestData.PressureDataResult.Max(spResult =>
            {
                DialPressureGaugeSetPointData spData = spResult.ProcessData.FirstOrDefault(delegate(DialPressureGaugeSetPointData data)
                {
                    return data.TappedChanges == dpgTestData.MaxTappedChanges;
                });
                if (spData != null)
                    return spData.ToleranceOfTappedChanges;
                return 0;
            });


            // Each test item passes only when all set points passed it.
            dpgTestData.TestItemOfReadingError = dpgTestData.PressureDataResult.All(spResult =>
                    spResult.ResultOfReadingError == TestItemState.Pass
                    )
                ? TestItemState.Pass : TestItemState.NoPass;

            dpgTestData.TestItemOfHysteresisError = dpgTestData.PressureDataResult.All(spResult =>
                    spResult.ResultOfHysteresisError == TestItemState.Pass
                    )
                ? TestItemState.Pass : TestItemState.NoPass;

            dpgTestData.TestItemOfTappedChanges = dpgTestData.PressureDataResult.All(spResult =>
                    spResult.ResultOfTappedChanges == TestItemState.Pass
                    )
                ? TestItemState.Pass : TestItemState.NoPass;

            // The gauge result is NoPass as soon as any of the three items failed; the contact
            // block below may lower it further but never raises it.
            dpgTestData.Result = new List<TestItemState>
            {
                dpgTestData.TestItemOfReadingError,
                dpgTestData.TestItemOfHysteresisError,
                dpgTestData.TestItemOfTappedChanges
            }.Any(t => t == TestItemState.NoPass)
                ? TestItemState.NoPass
                : TestItemState.Pass;

            #region 电接点计算
            //电接点数据计算
            if (dpgTestData.IsCalElectricContactData)
            {
                // Fixed contact limits as shares of span: 0.5%, 4% and 3.5%. For a span of 1.6
                // they are 0.008, 0.064 and 0.056.
                double lowDeviationTolerance = spBy * 0.5 * 0.01;
                double hightDeviationTolerance = spBy * 4.0 * 0.01;
                double dGapTolerance = spBy * 3.5 * 0.01;
                // Must be an ElectricContactDialPressureGauge when contact data is calculated,
                // since GaugeType is read from it without a null check.
                var epg = report.DUTInfo as ElectricContactDialPressureGauge;
                foreach (var spResult in dpgTestData.ElectricContactDataResult)
                {
                    //总的测试数据
                    foreach (var spData in spResult.ProcessData)
                    {
                        // Switching values are rounded before the gap and the deviations are
                        // derived from them.
                        spData.AscSwitchingValue = dpgTestData.RoundByResolution(spData.AscSwitchingValue);
                        spData.DescSwitchingValue = dpgTestData.RoundByResolution(spData.DescSwitchingValue);
                        // Differential gap is the ascending switching value minus the descending
                        // one; deviations are each switching value minus the set point.
                        spData.DifferentialGap = dpgTestData.RoundUUTValue(spData.AscSwitchingValue - spData.DescSwitchingValue);
                        spData.AscSetPointDeviation = dpgTestData.RoundUUTValue(spData.AscSwitchingValue - spResult.SetPoint);
                        spData.DescSetPointDeviation = dpgTestData.RoundUUTValue(spData.DescSwitchingValue - spResult.SetPoint);

                        // The gauge type is tested again at point, set-point and test level, and
                        // each level must take the same branch for the stored limits to match the
                        // checks.
                        if (epg.GaugeType == ElectricContactPressureGaugeType.OptimizedMagnetism)
                        {
                            spData.LowToleranceOfSetPointDeviation = lowDeviationTolerance;
                            spData.HightToleranceOfSetPointDeviation = hightDeviationTolerance;
                            spData.ToleranceOfDifferentialGap = dGapTolerance;

                            // Midpoint of the allowed band, e.g. (0.008 + 0.064) / 2 = 0.036.
                            var setPointDeviationTolerance = (spData.LowToleranceOfSetPointDeviation.ToDoubleOrNaN()
                                + spData.HightToleranceOfSetPointDeviation.ToDoubleOrNaN()) / 2;

                            // Distance of the ascending deviation from the nearer of +mid and
                            // -mid. With a deviation of 0.010 this gives min(0.026, 0.046) =
                            // 0.026.
                            var ascTempData = Math.Min(Math.Abs(spData.AscSetPointDeviation.ToDoubleOrNaN() - setPointDeviationTolerance),
                                Math.Abs(spData.AscSetPointDeviation.ToDoubleOrNaN() + setPointDeviationTolerance));

                            var descTempData = Math.Min(Math.Abs(spData.DescSetPointDeviation.ToDoubleOrNaN() - setPointDeviationTolerance),
                               Math.Abs(spData.DescSetPointDeviation.ToDoubleOrNaN() + setPointDeviationTolerance));

                            // Keeps the direction lying farther from the band centre. With
                            // ascending 0.026 and descending -0.050 giving min(0.086, 0.014) =
                            // 0.014, the ascending 0.010 is kept; on a tie the descending value is
                            // kept.
                            spData.SetPointDeviation = ascTempData > descTempData ? spData.AscSetPointDeviation : spData.DescSetPointDeviation;
                        }
                        else
                        {
                            // Both arguments are the set point, and the single result becomes both
                            // the gap limit and the upper deviation limit. No lower limit is set
                            // in this branch.
                            var tempHysteresisData = pCal.GetTolerance(spResult.SetPoint.ToDoubleOrNaN()
                                , spResult.SetPoint.ToDoubleOrNaN());
                            spData.ToleranceOfDifferentialGap = spData.HightToleranceOfSetPointDeviation
                                = tempHysteresisData;

                            // For non-magnetic gauges the point deviation is the GetAbsMaxValue
                            // result over the two directions.
                            spData.SetPointDeviation = DataCalculator.GetAbsMaxValue(
                                new List<double> { 
                            spData.AscSetPointDeviation.ToDoubleOrNaN()
                            , spData.DescSetPointDeviation.ToDoubleOrNaN() }) as double?;
                        }
                    }
                    // Magnetic gauges check both directional deviations against a band, so each
                    // magnitude must be at least the lower limit and at most the upper one,
                    // inclusive.
                    if (epg.GaugeType == ElectricContactPressureGaugeType.OptimizedMagnetism)
                    {
                        spResult.ResultOfSetPointDeviation = spResult.ProcessData.All(spData =>
                        Math.Abs(spData.AscSetPointDeviation.ToDoubleOrNaN()) <= spData.HightToleranceOfSetPointDeviation
                        && Math.Abs(spData.AscSetPointDeviation.ToDoubleOrNaN()) >= spData.LowToleranceOfSetPointDeviation
                         && Math.Abs(spData.DescSetPointDeviation.ToDoubleOrNaN()) <= spData.HightToleranceOfSetPointDeviation
                        && Math.Abs(spData.DescSetPointDeviation.ToDoubleOrNaN()) >= spData.LowToleranceOfSetPointDeviation)
                       ? TestItemState.Pass
                       : TestItemState.NoPass;
                    }
                    else
                    {
                        // Other gauges only check the combined deviation against the upper limit.
                        spResult.ResultOfSetPointDeviation = spResult.ProcessData.All(spData =>
                       Math.Abs(spData.SetPointDeviation.ToDoubleOrNaN()) <= spData.HightToleranceOfSetPointDeviation)
                      ? TestItemState.Pass
                      : TestItemState.NoPass;
                    }

                    // Both the gap and its limit are taken as absolute values before comparing.
                    spResult.ResultOfDifferentialGap = spResult.ProcessData.All(spData =>
                        Math.Abs(spData.DifferentialGap.ToDoubleOrNaN()) <= Math.Abs(spData.ToleranceOfDifferentialGap.ToDoubleOrNaN()))
                       ? TestItemState.Pass
                       : TestItemState.NoPass;

                    // Per-set-point maxima; the whole-test values below are built from these.
                    spResult.MaxSetPointDeviation = DataCalculator.GetAbsMaxValue(spResult.ProcessData.Select(t => t.SetPointDeviation).ToList()) as double?;
                    spResult.MaxDifferentialGap = DataCalculator.GetAbsMaxValue(spResult.ProcessData.Select(t => t.DifferentialGap).ToList()) as double?;
                }

                //整体磁吸型

                if (epg.GaugeType == ElectricContactPressureGaugeType.OptimizedMagnetism)
                {
                    // The field named Megnetic holds the lower limit here, and
                    // ToleranceOfElectricContactSetPointDeviation holds the upper one.
                    dpgTestData.ToleranceOfElectricContactSetPointDeviationMegnetic = lowDeviationTolerance;
                    dpgTestData.ToleranceOfElectricContactSetPointDeviation = hightDeviationTolerance;
                    dpgTestData.ToleranceOfElectricContactDifferentialGap = dGapTolerance;

                    // NaN marks "no value on this side", which the branches below test to choose
                    // what is reported.
                    double existSetPointDeviationMaxValue = double.NaN;
                    double existSetPointDeviationMinValue = double.NaN;
                    var setPointDeviations = dpgTestData.ElectricContactDataResult.Select(
                        ecpData => ecpData.MaxSetPointDeviation.ToDoubleOrNaN()).ToList();

                    // Set-point deviations are split by magnitude into those above the upper
                    // limit, those below the lower limit and those inside the band.
                    var maxValues = setPointDeviations.Where(
                        value => Math.Abs(value) > dpgTestData.ToleranceOfElectricContactSetPointDeviation).ToList();

                    var minValues = setPointDeviations.Where(
                        value => Math.Abs(value) < dpgTestData.ToleranceOfElectricContactSetPointDeviationMegnetic).ToList();

                    var existValues = setPointDeviations.Where(
                        value => Math.Abs(value) <= dpgTestData.ToleranceOfElectricContactSetPointDeviation
                            && Math.Abs(value) >= dpgTestData.ToleranceOfElectricContactSetPointDeviationMegnetic).ToList();

                    // The largest deviation over the upper limit, rounded by resolution.
                    if (maxValues.Count > 0)
                        existSetPointDeviationMaxValue = dpgTestData.RoundByResolution(DataCalculator.GetAbsMaxValue(maxValues) as double?);

                    // The smallest deviation under the lower limit, rounded by resolution.
                    if (minValues.Count > 0)
                        existSetPointDeviationMinValue = dpgTestData.RoundByResolution(DataCalculator.GetAbsMinValue(minValues) as double?);
                    if (!double.IsNaN(existSetPointDeviationMaxValue) && !double.IsNaN(existSetPointDeviationMinValue))
                    {
                        // With breaches on both sides, the larger breach is reported. Example with
                        // limits 0.064 and 0.008: 0.070 breaches by 0.006 and 0.005 by 0.003, so
                        // 0.070 is reported; on a tie the low-side value is reported.
                        if ((Math.Abs(existSetPointDeviationMaxValue) - dpgTestData.ToleranceOfElectricContactSetPointDeviation) >
                        (dpgTestData.ToleranceOfElectricContactSetPointDeviationMegnetic - Math.Abs(existSetPointDeviationMinValue)))
                        {
                            dpgTestData.MaxElectricContactSetPointDeviation = existSetPointDeviationMaxValue;
                        }
                        else
                        {
                            dpgTestData.MaxElectricContactSetPointDeviation = existSetPointDeviationMinValue;
                        }
                    }
                    else if (double.IsNaN(existSetPointDeviationMaxValue) && !double.IsNaN(existSetPointDeviationMinValue))
                    {
                        dpgTestData.MaxElectricContactSetPointDeviation = existSetPointDeviationMinValue;
                    }
                    else if (!double.IsNaN(existSetPointDeviationMaxValue) && double.IsNaN(existSetPointDeviationMinValue))
                    {
                        dpgTestData.MaxElectricContactSetPointDeviation = existSetPointDeviationMaxValue;
                    }
                    else
                    {
                        // All set points are within the band here. The max is reported when its
                        // margin below the high limit is smaller than the min's margin above the
                        // low limit; otherwise the min is reported.
                        var existMaxValue = DataCalculator.GetAbsMaxValue(
                        existValues);
                        // Example with limits 0.064 and 0.008 and in-band values 0.060 and 0.020:
                        // margins 0.004 and 0.012, so 0.060 is reported. On equal margins the min
                        // is reported.
                        var existMinValue = DataCalculator.GetAbsMinValue(
                        existValues);
                        if ((dpgTestData.ToleranceOfElectricContactSetPointDeviation - Math.Abs(existMaxValue)) <
                             (Math.Abs(existMinValue) - dpgTestData.ToleranceOfElectricContactSetPointDeviationMegnetic))
                        {
                            dpgTestData.MaxElectricContactSetPointDeviation = existMaxValue;
                        }
                        else
                        {
                            dpgTestData.MaxElectricContactSetPointDeviation = existMinValue;
                        }
                    }
                    // The gap maximum comes straight from the set-point maxima, with no band
                    // logic.
                    dpgTestData.MaxElectricContactDifferentialGap = DataCalculator.GetAbsMaxValue(dpgTestData.ElectricContactDataResult.Select(
                            t => t.MaxDifferentialGap).ToList()) as double?;
                }
                else
                {
                    // One limit for both deviation and gap, equal to |span| times accuracy
                    // percent, e.g. 1.6 * 1.6 * 0.01 = 0.0256.
                    dpgTestData.ToleranceOfElectricContactSetPointDeviation
                        = dpgTestData.ToleranceOfElectricContactDifferentialGap = Math.Abs(spBy) * Convert.ToDouble(p.Accuracy.Value) * (0.01);

                    // Non-magnetic gauges report the GetAbsMaxValue result over the set-point
                    // maxima directly.
                    dpgTestData.MaxElectricContactSetPointDeviation = DataCalculator.GetAbsMaxValue(
                        dpgTestData.ElectricContactDataResult.Select(t => t.MaxSetPointDeviation).ToList()) as double?;

                    dpgTestData.MaxElectricContactDifferentialGap = DataCalculator.GetAbsMaxValue(
                        dpgTestData.ElectricContactDataResult.Select(t => t.MaxDifferentialGap).ToList()) as double?;
                }
                // Each contact item passes only when all contact set points passed it.
                dpgTestData.TestItemOfElectricContactSetPointError = dpgTestData.ElectricContactDataResult.All(spResult =>
                        spResult.ResultOfSetPointDeviation == TestItemState.Pass
                    )
                ? TestItemState.Pass : TestItemState.NoPass;

                dpgTestData.TestItemOfElectricContactDifferentialGapError = dpgTestData.ElectricContactDataResult.All(spResult =>
                        spResult.ResultOfDifferentialGap == TestItemState.Pass
                    )
                ? TestItemState.Pass : TestItemState.NoPass;

                // Folds the earlier gauge result in with the two contact items, so a gauge NoPass
                // stays NoPass.
                dpgTestData.Result = new List<TestItemState>
                {
                    dpgTestData.Result,
                    dpgTestData.TestItemOfElectricContactSetPointError,
                    dpgTestData.TestItemOfElectricContactDifferentialGapError
                }.Any(t => t == TestItemState.NoPass)
                    ? TestItemState.NoPass
                    : TestItemState.Pass;
            }
            #endregion
            // Returns true on every path that reaches it; pass or fail is carried in the Result
            // and TestItem fields, not in the return value.
            return true;
        }
    }
}
