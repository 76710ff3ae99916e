/*
 * Computes the results of a dial pressure gauge test in place. For each pressure-result group, it
 * rounds the raw readings and converts the reference pressures into the gauge's scale units. From
 * these it derives each point's reading error, tapped change and hysteresis, plus non-linear error
 * for Grid300 gauges when that item is tested. It then rolls the points up into group maxima and
 * pass/fail states, and the groups into test-wide maxima and an overall result. Tolerances are
 * computed once by GetToleranceOfReading and GetToleranceOfTapping and copied onto every point.
 * PressureToScaleValue rescales pressures only for Grid300 gauges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using Selbera.ACal.Dto.Base.Rounds;

namespace Selbera.Metrology.Calculators.Pressures
{
    /// <summary>
    ///具体的计算项目(压力)
    /// </summary>
    [TestDataCalculator(TestDataModel.DialPressureGauge_JJG49_2013)]
    public class DialPressureGaugeCalculator_JJG49_2013 : ITestDataCalculator
    {
        /// <summary>
        /// Writes every result into the testdata object and its groups and points, and returns true
        /// whenever it completes without throwing.
        /// </summary>
        public virtual bool Calculate(TestDataBase testdata, TestReport report)
        {
            // DUTInfo must be a PreciseDialPressureGauge and testdata a
            // DialPressureGaugeTestData_JJG49_2013; otherwise the `as` casts yield null and the
            // first member access throws.
            var guage = report.DUTInfo as PreciseDialPressureGauge;
            // The span is the denominator for every percent value below, so a zero span gives
            // infinite or NaN percentages.
            var guageSpan = guage.Range.GetSpan();
            var td = testdata as DialPressureGaugeTestData_JJG49_2013;

            var toleranceOfReading = GetToleranceOfReading(guage);
            // The hysteresis limit is the magnitude of the reading limit, so the two items share
            // one allowance.
            var toleranceOfHysteresisError = Math.Abs(toleranceOfReading);
            var toleranceOfTapping = GetToleranceOfTapping(guage, td.SystemAccuracyLevelList_300Box, td.SystemAccuracyToleranceOfTappingList_300Box);

            foreach (var spResult in td.PressureDataResult)
            {
                // Counts the position within ProcessData so the non-linear step can reach the
                // previous point; it restarts at 0 for each group.
                var setPointIndex = 0;
                foreach (var spData in spResult.ProcessData)
                {
                    // Readings and references are rounded and written back before any difference
                    // is taken, so every derived error is built from the stored, rounded values.
                    spData.AscNotTappedValue = td.RoundByResolution(spData.AscNotTappedValue);
                    spData.DescNotTappedValue = td.RoundByResolution(spData.DescNotTappedValue);
                    spData.AscUUTValue = td.RoundByResolution(spData.AscUUTValue);
                    spData.DescUUTValue = td.RoundByResolution(spData.DescUUTValue);
                    spData.AscRefValue = td.RoundRefValue(spData.AscRefValue);
                    spData.DescRefValue = td.RoundRefValue(spData.DescRefValue);
                    var ascRefScaleValue = default(double);
                    var descRefScaleValue = default(double);
                    // With RefValueCalculating on, each direction uses its own measured reference;
                    // otherwise both directions use the group's nominal set point, making their
                    // references equal.
                    if (td.RefValueCalculating)
                    {
                        ascRefScaleValue = PressureToScaleValue(guage, spData.AscRefValue.ToDoubleOrNaN());
                        descRefScaleValue = PressureToScaleValue(guage, spData.DescRefValue.ToDoubleOrNaN());
                    }
                    else
                    {
                        ascRefScaleValue = descRefScaleValue = PressureToScaleValue(guage, spResult.SetPoint.ToDoubleOrNaN());
                    }

                    // When not-tapped readings count, each direction's error is the value
                    // GetAbsMaxValue picks from the not-tapped and tapped errors, so the worse of
                    // the two readings decides.
                    if (td.NotTappedValueCalculating)
                    {//无扰动
                        spData.AscReadingError = new List<double>
                        {
                            td.RoundUUTValue(spData.AscNotTappedValue - ascRefScaleValue),
                            td.RoundUUTValue(spData.AscUUTValue - ascRefScaleValue)
                        }.GetAbsMaxValue();
                        spData.DescReadingError = new List<double>
                        {
                            td.RoundUUTValue(spData.DescNotTappedValue - descRefScaleValue),
                            td.RoundUUTValue(spData.DescUUTValue - descRefScaleValue)
                        }.GetAbsMaxValue();
                    }
                    else
                    {
                        spData.AscReadingError = td.RoundUUTValue(spData.AscUUTValue - ascRefScaleValue);
                        spData.DescReadingError = td.RoundUUTValue(spData.DescUUTValue - descRefScaleValue);
                    }
                    spData.ToleranceOfReading = toleranceOfReading;
                    spData.ToleranceOfHysteresisError = toleranceOfHysteresisError;
                    spData.ToleranceOfTappedChanges = toleranceOfTapping;

                    // The altitude correction is added after rounding, so the corrected error is
                    // not rounded again.
                    spData.AscReadingError += spData.AltitudeCorrection;
                    spData.DescReadingError += spData.AltitudeCorrection;

                    // Tapped change is the tapped reading minus the not-tapped one, e.g. 10.05 −
                    // 10.02 = 0.03.
                    spData.AscTappedChangeValue = td.RoundUUTValue(spData.AscUUTValue - spData.AscNotTappedValue);
                    spData.DescTappedChangeValue = td.RoundUUTValue(spData.DescUUTValue - spData.DescNotTappedValue);

                    spData.ReadingError = new List<double> { spData.AscReadingError.ToDoubleOrNaN(), spData.DescReadingError.ToDoubleOrNaN() }.GetAbsMaxValue();
                    spData.TappedChanges = new List<double> { spData.AscTappedChangeValue.ToDoubleOrNaN(), spData.DescTappedChangeValue.ToDoubleOrNaN() }.GetAbsMaxValue();

                    // Hysteresis removes any difference between the two references from the
                    // reading difference. For example, ascending 50.02 and descending 50.06 with
                    // both references at 50 give |−0.04| = 0.04. With nominal set points the
                    // references cancel.
                    spData.HysteresisError = Math.Abs(td.RoundByResolution(spData.AscUUTValue - spData.DescUUTValue - (ascRefScaleValue - descRefScaleValue)));

                    // Errors are expressed as a percentage of span, e.g. 0.15 over a span of 60
                    // gives 0.25.
                    spData.AscReadingErrorPercent = td.RoundErrorPercent((spData.AscReadingError / guageSpan) * 100);
                    spData.DescReadingErrorPercent = td.RoundErrorPercent((spData.DescReadingError / guageSpan) * 100);
                    spData.ReadingErrorPercent = td.RoundErrorPercent((spData.ReadingError / guageSpan) * 100);

                    spData.HysteresisErrorPercent = td.RoundErrorPercent((spData.HysteresisError / guageSpan) * 100);
                    spData.TappedChangesPercent = td.RoundErrorPercent((spData.TappedChanges / guageSpan) * 100);
                    // Non-linear error is computed only for Grid300 gauges when that item is not
                    // NotTesting.
                    if (guage.GuageType == PreciseDialPressureGaugesType.Grid300 &&
                        td.TestItemOfNonLinear != TestItemState.NotTesting)
                    { //数字真空压力计非线性误差计算
                        // The first point has no predecessor, so its NonLinearError and
                        // ToleranceOfNonLinear are left as they were.
                        if (setPointIndex != 0)
                        {
                            var lastSetPointData = spResult.ProcessData[setPointIndex - 1];
                            // With RefValueCalculating off, both "previous" scale values come from
                            // the current group's set point rather than from the previous point.
                            var lastScaleValue = PressureToScaleValue(guage, td.RefValueCalculating
                            ? lastSetPointData.AscRefValue.ToDoubleOrNaN()
                            : spResult.SetPoint.ToDoubleOrNaN());
                            var lastSetPointValue = PressureToScaleValue(guage, td.RefValueCalculating
                            ? lastSetPointData.DescRefValue.ToDoubleOrNaN()
                            : spResult.SetPoint.ToDoubleOrNaN());
                            // The limit is the smaller of the ascending scale step and one tenth
                            // of the descending step. For example, steps of 30 and 30 give min(30,
                            // 3) = 3.
                            var nonLinearCmpValue = Math.Min(ascRefScaleValue - lastScaleValue, (descRefScaleValue - lastSetPointValue) / 10);
                            spData.ToleranceOfNonLinear = DecimalDigitsRound.RoundDoubleDataByResolution(nonLinearCmpValue, 1, td.EstimatedAccuracy);

                            // Collects step-to-step increments of the readings in each direction,
                            // and of the not-tapped readings when they count.
                            var values = new List<double>();
                            values.Add(spData.AscUUTValue.ToDoubleOrNaN() - lastSetPointData.AscUUTValue.ToDoubleOrNaN());
                            values.Add(spData.DescUUTValue.ToDoubleOrNaN() - lastSetPointData.DescUUTValue.ToDoubleOrNaN());
                            if (td.NotTappedValueCalculating)
                            {
                                values.Add(spData.AscNotTappedValue.ToDoubleOrNaN() - lastSetPointData.AscNotTappedValue.ToDoubleOrNaN());
                                values.Add(spData.DescNotTappedValue.ToDoubleOrNaN() - lastSetPointData.DescNotTappedValue.ToDoubleOrNaN());
                            }
                            // Non-linear error is the spread of those increments, e.g. increments
                            // 30.1 and 29.9 give 0.2.
                            spData.NonLinearError = DecimalDigitsRound.RoundDoubleDataByResolution(values.Max() - values.Min(), 1, td.EstimatedAccuracy);
                        }
                    }
                    setPointIndex++;
                }
                // A group passes an item only if every point's |value| ≤ |tolerance|; a value that
                // converts to NaN makes the comparison false and the group fails.
                spResult.ResultOfReadingError = spResult.ProcessData.All(spData => Math.Abs(spData.ReadingError.ToDoubleOrNaN()) <= Math.Abs(spData.ToleranceOfReading.ToDoubleOrNaN()))
                 ? TestItemState.Pass : TestItemState.NoPass;
                spResult.ResultOfTappedChanges = spResult.ProcessData.All(spData => Math.Abs(spData.TappedChanges.ToDoubleOrNaN()) <= Math.Abs(spData.ToleranceOfTappedChanges.ToDoubleOrNaN()))
                ? TestItemState.Pass : TestItemState.NoPass;
                spResult.ResultOfHysteresisError = spResult.ProcessData.All(spData => Math.Abs(spData.HysteresisError.ToDoubleOrNaN()) <= Math.Abs(spData.ToleranceOfHysteresisError.ToDoubleOrNaN()))
                ? TestItemState.Pass : TestItemState.NoPass;

                spResult.AscAverageValue = td.RoundByResolution(spResult.ProcessData.Average(t => t.AscUUTValue));
                spResult.DescAverageValue = td.RoundByResolution(spResult.ProcessData.Average(t => t.DescUUTValue));
                // The overall average is the mean of the two directional averages, rounded again
                // by resolution.
                spResult.AverageValue = td.RoundByResolution((spResult.AscAverageValue + spResult.DescAverageValue) / 2);

                spResult.MaxReadingError = spResult.ProcessData.Select(t => t.ReadingError).ToList().GetAbsMaxValue();
                spResult.MaxHysteresisError = spResult.ProcessData.Select(t => t.HysteresisError).ToList().GetAbsMaxValue();
                spResult.MaxTappingChanges = spResult.ProcessData.Select(t => t.TappedChanges).ToList().GetAbsMaxValue();

                spResult.MaxReadingErrorPercent = td.RoundErrorPercent((spResult.MaxReadingError / guageSpan) * 100);
                spResult.MaxHysteresisErrorPercent = td.RoundErrorPercent((spResult.MaxHysteresisError / guageSpan) * 100);
                spResult.MaxTappedChangesPercent = td.RoundErrorPercent((spResult.MaxTappingChanges / guageSpan) * 100);
                //非线性误差,需要保存到spResult节点上
                if (guage.GuageType == PreciseDialPressureGaugesType.Grid300 &&
                        td.TestItemOfNonLinear != TestItemState.NotTesting)
                {
                    // The first point of each group, skipped above, still takes part in this All
                    // check with whatever values it holds.
                    spResult.ResultOfNonLinear = spResult.ProcessData.All(spData => Math.Abs(spData.NonLinearError.ToDoubleOrNaN()) <= Math.Abs(spData.ToleranceOfNonLinear.ToDoubleOrNaN()))
                        ? TestItemState.Pass : TestItemState.NoPass;
                    spResult.MaxNonLinear = spResult.ProcessData.Select(t => t.NonLinearError).ToList().GetAbsMaxValue();
                }
            }

            // Test-wide maxima are taken across the group maxima using the same GetAbsMaxValue
            // selection.
            td.MaxReadingError = td.PressureDataResult.Select(t => t.MaxReadingError).ToList().GetAbsMaxValue();
            td.MaxHysteresisError = td.PressureDataResult.Select(t => t.MaxHysteresisError).ToList().GetAbsMaxValue();
            td.MaxTappedChanges = td.PressureDataResult.Select(t => t.MaxTappingChanges).ToList().GetAbsMaxValue();

            td.MaxReadingErrorPercent = td.PressureDataResult.Select(t => t.MaxReadingErrorPercent).ToList().GetAbsMaxValue();
            td.MaxHysteresisErrorPercent = td.PressureDataResult.Select(t => t.MaxHysteresisErrorPercent).ToList().GetAbsMaxValue();
            td.MaxTappedChangesPercent = td.PressureDataResult.Select(t => t.MaxTappedChangesPercent).ToList().GetAbsMaxValue();

            //判断结论
            td.ToleranceOfReading = toleranceOfReading;
            // The same limits that were copied onto each point are stored at test level for the
            // report.
            td.ToleranceOfHysteresisError = toleranceOfHysteresisError;
            td.ToleranceOfTappedChanges = toleranceOfTapping;
            // An item passes at test level only if every group passed it.
            td.TestItemOfReadingError = td.PressureDataResult.All(spResult => spResult.ResultOfReadingError == TestItemState.Pass) ? TestItemState.Pass : TestItemState.NoPass;
            td.TestItemOfHysteresisError = td.PressureDataResult.All(spResult => spResult.ResultOfHysteresisError == TestItemState.Pass) ? TestItemState.Pass : TestItemState.NoPass;
            td.TestItemOfTappedChanges = td.PressureDataResult.All(spResult => spResult.ResultOfTappedChanges == TestItemState.Pass) ? TestItemState.Pass : TestItemState.NoPass;
            if (guage.GuageType == PreciseDialPressureGaugesType.Grid300 &&
                td.TestItemOfNonLinear != TestItemState.NotTesting)
            {
                // This overwrites TestItemOfNonLinear, whose earlier value decided whether the
                // block runs at all.
                td.TestItemOfNonLinear = td.PressureDataResult.All(spResult => spResult.ResultOfNonLinear == TestItemState.Pass) ? TestItemState.Pass : TestItemState.NoPass;
                td.MaxNonLinearError = td.PressureDataResult.Select(t => t.MaxNonLinear).ToList().GetAbsMaxValue();
                // For each group, the lambda takes the ToleranceOfReading of the first point whose
                // NonLinearError equals the test maximum, or 0 if none matches. The largest of
                // these values across groups is kept.
                td.ToleranceOfNonLinearError = td.PressureDataResult.Max(spResult =>
                {
                    var maxNonLinearData = spResult.ProcessData.FirstOrDefault(spData => spData.NonLinearError == td.MaxNonLinearError);
                    return maxNonLinearData != null ? maxNonLinearData.ToleranceOfReading : 0;
                });
            }

            // The overall result is NoPass if any of the seven items is NoPass; NotTesting items
            // do not cause failure.
            td.Result = new List<TestItemState>() {
                     td.TestItemOfAppearanceCheck,
                     td.TestItemOfIndicatorSmothness,
                     td.TestItemOfIsPassZeroError,
                     td.TestItemOfNonLinear,
                     td.TestItemOfReadingError,
                     td.TestItemOfHysteresisError,
                     td.TestItemOfTappedChanges
                 }.Any(t => t == TestItemState.NoPass)
                ? TestItemState.NoPass
                : TestItemState.Pass;
            return true;
        }
        /// <summary>
        ///     示值误差允许值 = 量程 × 准确度级别 %，保留8位小数
        /// </summary>
        private double GetToleranceOfReading(PreciseDialPressureGauge guage)
        {
            // For example, a span of 1.6 and accuracy 0.25 give 1.6 × 0.25 × 0.01 = 0.004, rounded
            // to 8 decimals.
            var toleranceOfReading = Math.Round(guage.Range.GetSpan() * Convert.ToDouble(guage.Accuracy.Value) * 0.01, 8);
            // Grid300 gauges are judged on the 0–300 scale produced by PressureToScaleValue, so
            // the limit becomes 300 × accuracy %, e.g. 0.1 gives 0.3, without the 8-decimal
            // rounding.
            if (guage.GuageType == PreciseDialPressureGaugesType.Grid300)
                toleranceOfReading = 300 * Convert.ToDouble(guage.Accuracy.Value) * 0.01; //(300kpa)
            return toleranceOfReading;
        }

        /// <summary>
        ///     示值变化量 =示值误差的1/2
        /// </summary>
        private double GetToleranceOfTapping(PreciseDialPressureGauge guage, List<double> systemAccuracyLevelList, List<double> systemAccuracyToleranceOfTappingList)
        {
            var accuracy = Convert.ToDouble(guage.Accuracy.Value);
            // General gauges allow half the reading limit, e.g. a span of 10 and accuracy 0.4 give
            // 0.02.
            if (guage.GuageType == PreciseDialPressureGaugesType.General)
            {
                return Math.Round(Math.Abs(guage.Range.GetSpan() *
                                           accuracy * 0.01 / 2), 8);
            }
            else
            {
                // Other types look the accuracy up by exact double equality in the level list. The
                // matching index is used in the tolerance list, so both lists must be kept
                // parallel. Without a match, half the accuracy value itself is returned.
                if (systemAccuracyLevelList.Contains(accuracy))
                    return systemAccuracyToleranceOfTappingList[systemAccuracyLevelList.IndexOf(accuracy)];
                else
                    return accuracy / 2;
            }
        }
        /// <summary>
        /// 根据标准压力告诉精密压力表，计算出参考转度值
        /// </summary>
        private double PressureToScaleValue(PreciseDialPressureGauge guage, double pressure)
        {
            // Non-Grid300 gauges keep the pressure unchanged, so their errors stay in pressure
            // units.
            var referedScaleValue = pressure;
            if (guage.GuageType == PreciseDialPressureGaugesType.Grid300)
                referedScaleValue = Math.Round(pressure / guage.Range.GetSpan() * 300, 8); //指示值(参考值:)
            return referedScaleValue;
        }
    }
}
