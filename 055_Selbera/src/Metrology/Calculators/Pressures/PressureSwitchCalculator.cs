/*
 * Evaluates a pressure-switch calibration run. It rounds each recorded set and reset reading, then
 * derives the dead band, the deviations from the nominal set point, and percentages of the
 * instrument span. Results roll up from each reading to its set point and then to the whole test.
 * Calculate returns false, having changed nothing, unless the report's device is a PressureSwitch
 * and the test data is SwitchPressureTestData whose profile is a PressureSwitchTestProfile.
 * Dead-band limits and control type come from the profile's set-point entries, and set-point
 * tolerances come from a PressureToleranceCalculator built from the device range and accuracy.
 */
using System;
using System.Linq;
using Selbera.ACal.Calculators.Pressures;
using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Profiles.Pressures;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;

namespace Selbera.Metrology.Calculators.Pressures
{
    [TestDataCalculator(TestDataModel.PressureSwitch)]
    public class PressureSwitchCalculator : ITestDataCalculator
    {
        #region ITestDataCalculator Members

        /// <summary>
        /// Writes every result back into the passed test data objects in place and returns true
        /// once all levels have been computed.
        /// </summary>
        public virtual bool Calculate(TestDataBase td, TestReport report)
        {
            var p = report.DUTInfo as PressureSwitch;
            var spTestData = td as SwitchPressureTestData;

            if (!(p != null && spTestData != null && spTestData.Profile as PressureSwitchTestProfile != null))
                return false;

            // Span of the device range, used as the divisor for every percentage below; for
            // example, a range of 0 to 10 gives 10.
            var fullBenchValue = Math.Abs(p.Range.UpperValue - p.Range.LowerValue);

            var toleranceCalculator = new PressureToleranceCalculator(p.Range, p.Accuracy);

            foreach (var spResult in spTestData.PressureDataResult)
            {
                foreach (var spData in spResult.ProcessData)
                {
                    // Readings are rounded first so that the dead band and deviations below are
                    // derived from the rounded values.
                    spData.SetValue = spTestData.RoundRefValue(spData.SetValue);
                    spData.ResetValue = spTestData.RoundRefValue(spData.ResetValue);

                    // Unsigned gap between switching and resetting; for example, set 5.2 and reset
                    // 4.9 give a dead band of 0.3.
                    spData.SetPointDeadBand = spTestData.RoundRefValue(Math.Abs(spData.SetValue.ToDoubleOrNaN() - spData.ResetValue.ToDoubleOrNaN()));

                    // Signed deviations from the nominal set point; with set point 5.0 the example
                    // gives +0.2 for set and -0.1 for reset.
                    spData.SetPointSetValueDeviation = spTestData.RoundRefValue(spData.SetValue - spResult.SetPoint);
                    spData.SetPointResetValueDeviation = spTestData.RoundRefValue(spData.ResetValue - spResult.SetPoint);

                    // The tolerance is evaluated at the nominal set point, which is passed as both
                    // arguments.
                    spData.ToleranceOfSetPoint = toleranceCalculator.GetTolerance(spResult.SetPoint.ToDoubleOrNaN(), spResult.SetPoint.ToDoubleOrNaN());
                    // Takes the first profile entry with an equal set point; if none matches, the
                    // dead-band limits and SetPointDeviation of this reading are not assigned
                    // here.
                    var swInfo = ((PressureSwitchTestProfile)spTestData.Profile).SetPoints
                        .Where(t => t.SetPoint == spResult.SetPoint).FirstOrDefault();

                    #region GetTolerances

                    if (swInfo != null)
                    {
                        spData.ToleranceOfDeadBandMin = swInfo.DeadBandMin;
                        spData.ToleranceOfDeadBandMax = swInfo.DeadBandMax;

                        // A High switch is judged on its set reading (+0.2 in the example), a Low
                        // switch on its reset reading (-0.1). HighAndLow and any other control
                        // type pass both deviations to DataCalculator.GetAbsMaxValue.
                        switch (swInfo.ControlType)
                        {
                            case PressureSwitchSetPointControlType.High:
                                spData.SetPointDeviation = spData.SetPointSetValueDeviation;
                                break;
                            case PressureSwitchSetPointControlType.Low:
                                spData.SetPointDeviation = spData.SetPointResetValueDeviation;
                                break;
                            case PressureSwitchSetPointControlType.HighAndLow:
                                spData.SetPointDeviation = DataCalculator.GetAbsMaxValue(new System.Collections.Generic.List<double>() { spData.SetPointSetValueDeviation.ToDoubleOrNaN(), spData.SetPointResetValueDeviation.ToDoubleOrNaN() });
                                break;
                            default:
                                spData.SetPointDeviation = DataCalculator.GetAbsMaxValue(new System.Collections.Generic.List<double>() { spData.SetPointSetValueDeviation.ToDoubleOrNaN(), spData.SetPointResetValueDeviation.ToDoubleOrNaN() });
                                break;
                        }
                    }

                    #endregion GetTolerances

                    #region CalculatePercentage

                    // Deviation as a percentage of span; for example, 0.2 / 10 * 100 gives 2.
                    spData.SetPointDeviationPercent = spTestData.RoundErrorPercent(spData.SetPointDeviation / fullBenchValue * 100);

                    #endregion CalculatePercentage

                    #region Evaluate

                    // A dead band inside the limits gives a deviation of zero. Outside them, the
                    // deviation is the distance to the bound it crossed; for example, limits 0.1
                    // to 0.25 and a band of 0.3 give 0.05.
                    if (spData.SetPointDeadBand >= spData.ToleranceOfDeadBandMin &&
                        spData.SetPointDeadBand <= spData.ToleranceOfDeadBandMax)
                    {
                        spData.SetPointDeadBandDeviation = spTestData.RoundRefValue(0);
                    }
                    else if (spData.SetPointDeadBand < spData.ToleranceOfDeadBandMin) spData.SetPointDeadBandDeviation = Math.Abs(spTestData.RoundRefValue(spData.SetPointDeadBand - spData.ToleranceOfDeadBandMin));
                    else if (spData.SetPointDeadBand > spData.ToleranceOfDeadBandMax) spData.SetPointDeadBandDeviation = Math.Abs(spTestData.RoundRefValue(spData.SetPointDeadBand - spData.ToleranceOfDeadBandMax));

                    #endregion Evaluate
                }

                // Averages of the rounded set and reset readings across all readings for this set
                // point.
                spResult.AscAverageValue = spTestData.RoundRefValue(spResult.ProcessData.Average(t => t.SetValue));
                spResult.DescAverageValue = spTestData.RoundRefValue(spResult.ProcessData.Average(t => t.ResetValue));

                // A set point passes only if every reading's absolute deviation is within that
                // reading's own tolerance.
                spResult.ResultOfSetPointDeviation = spResult.ProcessData.All(spData => Math.Abs(spData.SetPointDeviation.ToDoubleOrNaN()) <= spData.ToleranceOfSetPoint.ToDoubleOrNaN()) ? TestItemState.Pass : TestItemState.NoPass;
                // The dead-band check passes only if every reading has a dead-band deviation of
                // zero.
                spResult.ResultOfSetPointDeadBand = spResult.ProcessData.All(spData => spData.SetPointDeadBandDeviation == 0) ? TestItemState.Pass : TestItemState.NoPass;

                #region GetMaximumStatistics

                // Per-set-point maxima are taken with DataCalculator.GetAbsMaxValue over that set
                // point's readings and scaled by the same span.
                spResult.MaxSetPointDeviation = DataCalculator.GetAbsMaxValue(spResult.ProcessData.Select(t => t.SetPointDeviation).ToList());
                spResult.MaxSetPointDeviationPercent = spTestData.RoundErrorPercent(spResult.MaxSetPointDeviation / fullBenchValue * 100);

                spResult.MaxSetPointDeadBandDeviation = DataCalculator.GetAbsMaxValue(spResult.ProcessData.Select(t => t.SetPointDeadBandDeviation).ToList());
                spResult.MaxSetPointDeadBandDeviationPercent = spTestData.RoundErrorPercent(spResult.MaxSetPointDeadBandDeviation / fullBenchValue * 100);

                #endregion GetMaximumStatistics
            }

            // Test-wide maxima are taken from the per-set-point maxima computed in the loop, so
            // this must run after the loop.
            spTestData.MaxSetPointDeviation = DataCalculator.GetAbsMaxValue(spTestData.PressureDataResult.Select(t => t.MaxSetPointDeviation).ToList());
            spTestData.MaxSetPointDeviationPercent = spTestData.RoundErrorPercent(spTestData.MaxSetPointDeviation / fullBenchValue * 100);

            spTestData.MaxSetPointDeadBandDeviation = DataCalculator.GetAbsMaxValue(spTestData.PressureDataResult.Select(t => t.MaxSetPointDeadBandDeviation).ToList());
            spTestData.MaxSetPointDeadBandDeviationPercent = spTestData.RoundErrorPercent(spTestData.MaxSetPointDeadBandDeviation / fullBenchValue * 100);

            #region GetTolerance

            // For each set point, the first reading whose deviation equals the test-wide maximum
            // supplies its tolerance, or 0.0 if none does; the largest of these is reported.
            spTestData.ToleranceOfSetPointDeviation = spTestData.PressureDataResult.Max(spResult =>
            {
                var spData = spResult.ProcessData.FirstOrDefault(d => d.SetPointDeviation == spTestData.MaxSetPointDeviation);
                return spData != null ? spData.ToleranceOfSetPoint : 0.0;
            });
            // Same matching approach for the lower dead-band limit, keyed on the test-wide maximum
            // dead-band deviation.
            spTestData.ToleranceOfSetPointDeadBandMin = spTestData.PressureDataResult.Max(spResult =>
            {
                var spData = spResult.ProcessData.FirstOrDefault(d => d.SetPointDeadBandDeviation == spTestData.MaxSetPointDeadBandDeviation);
                return spData != null ? spData.ToleranceOfDeadBandMin : 0.0;
            });
            // Same matching approach for the upper dead-band limit.
            spTestData.ToleranceOfSetPointDeadBandMax = spTestData.PressureDataResult.Max(spResult =>
            {
                var spData = spResult.ProcessData.FirstOrDefault(d => d.SetPointDeadBandDeviation == spTestData.MaxSetPointDeadBandDeviation);
                return spData != null ? spData.ToleranceOfDeadBandMax : 0.0;
            });

            #endregion GetTolerance

            #region Evaluate

            // Each test item passes only if every set point passed that check.
            spTestData.TestItemOfSetPointDeviation = spTestData.PressureDataResult.All(spResult => spResult.ResultOfSetPointDeviation == TestItemState.Pass) ? TestItemState.Pass : TestItemState.NoPass;
            spTestData.TestItemOfSetPointDeadBand = spTestData.PressureDataResult.All(spResult => spResult.ResultOfSetPointDeadBand == TestItemState.Pass) ? TestItemState.Pass : TestItemState.NoPass;

            // The overall result is NoPass if either test item failed, otherwise Pass.
            spTestData.Result = new[] { spTestData.TestItemOfSetPointDeviation, spTestData.TestItemOfSetPointDeadBand }.Any(t => t == TestItemState.NoPass) ? TestItemState.NoPass : TestItemState.Pass;

            #endregion Evaluate

            return true;
        }

        #endregion ITestDataCalculator Members
    }
}
