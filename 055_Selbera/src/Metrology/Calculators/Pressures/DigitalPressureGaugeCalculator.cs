/*
 * Computes calibration results for a digital pressure gauge from paired ascending and descending
 * readings. The gauge's range and accuracy come from report.DUTInfo, and the set-point data comes
 * from the test data's PressureDataResult. For each reading row it rounds the values, derives the
 * reading error, the hysteresis error and their percent of span, and sets the tolerance. Each set
 * point then gets pass/fail results, averages and maxima, and these roll up into overall maxima,
 * tolerances and a final result. Every result is written back into the test data objects in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Calculators.Pressures;
using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;

namespace Selbera.Metrology.Calculators.Pressures
{
    /// <summary>
    /// The attribute ties this calculator to the DigitalPressureGauge test-data model.
    /// </summary>
    [TestDataCalculatorAttribute(TestDataModel.DigitalPressureGauge)]
    public class DigitalPressureGaugeCalculator : ITestDataCalculator
    {
        /// <summary>
        /// The method expects td to be DigitalPressureGaugeTestData and report.DUTInfo to be a
        /// DigitalPressureGauge, because both are cast with as and then used without null checks.
        /// </summary>
        public virtual bool Calculate(TestDataBase td, TestReport report)
        {
            DigitalPressureGauge pressureGauge = report.DUTInfo as DigitalPressureGauge;

            PressureToleranceCalculator toleranceCalculator = new PressureToleranceCalculator(pressureGauge.Range,
                pressureGauge.Accuracy);
            // The span is the denominator for every percentage below: a range of 0 to 10 gives 10,
            // so an error of 0.05 becomes 0.5 percent.
            double totalRange = pressureGauge.Range.UpperValue - pressureGauge.Range.LowerValue;
            DigitalPressureGaugeTestData dpgTestData = td as DigitalPressureGaugeTestData;
            foreach (DigitalPressureGaugeSetPointFinalResult outPut in dpgTestData.PressureDataResult)
            {
                foreach (DigitalPressureGaugeSetPointData process in outPut.ProcessData)
                {
                    // The raw values are rounded before any error is derived, so errors are
                    // computed from the same values that are reported.
                    process.AscUUTValue = dpgTestData.RoundUUTValue(process.AscUUTValue);
                    process.DescUUTValue = dpgTestData.RoundUUTValue(process.DescUUTValue);
                    process.AscRefValue = dpgTestData.RoundRefValue(process.AscRefValue);
                    process.DescRefValue = dpgTestData.RoundRefValue(process.DescRefValue);
                    // The error is UUT minus reference, re-rounded to UUT precision: UUT 10.02
                    // with reference 10.00 gives 0.02.
                    process.AscReadingError = dpgTestData.RoundUUTValue(process.AscUUTValue - process.AscRefValue);
                    process.DescReadingError = dpgTestData.RoundUUTValue(process.DescUUTValue - process.DescRefValue);
                    // The tolerance depends only on the set point and the ascending reference, and
                    // the descending reference is not used.
                    process.ToleranceOfReading =
                        toleranceCalculator.GetTolerance(outPut.SetPoint.ToDoubleOrNaN(), process.AscRefValue.ToDoubleOrNaN());
                    //Modify @2012-03-27
                    //Modify To Using Absolute Value
                    process.ToleranceOfHysteresisError = Math.Abs(process.ToleranceOfReading.ToDoubleOrNaN());
                    // Ascending and descending errors are combined through GetAbsMaxValue, and the
                    // pass check below applies Math.Abs to the result, so the value may keep its
                    // sign.
                    process.ReadingError =
                        DataCalculator.GetAbsMaxValue(new List<double>
                                                          {
                                                              process.AscReadingError.ToDoubleOrNaN(),
                                                              process.DescReadingError.ToDoubleOrNaN()
                                                          });


                    // The error is expressed as a percent of span: 0.02 / 10 * 100 = 0.2.
                    process.AscReadingErrorPercent = dpgTestData.RoundErrorPercent(process.AscReadingError/totalRange*100);

                    process.DescReadingErrorPercent = dpgTestData.RoundErrorPercent(process.DescReadingError/totalRange*100);

                    // The reference difference is subtracted so that a change in reference between
                    // directions cancels: UUT 10.03/10.01 with references 10.00/10.00 gives 0.02.
                    process.HysteresisError =
                        Math.Abs(dpgTestData.RoundUUTValue(process.AscUUTValue - process.DescUUTValue - (process.AscRefValue - process.DescRefValue)));
                    process.HysteresisErrorPercent =
                        dpgTestData.RoundErrorPercent(process.HysteresisError/totalRange*100);
                }
                // A set point passes only if every row is within tolerance, and a NaN on either
                // side fails the comparison. An empty ProcessData gives Pass.
                outPut.ResultOfReadingError =outPut.ProcessData.All(spData => Math.Abs(spData.ReadingError.ToDoubleOrNaN()) <= spData.ToleranceOfReading.ToDoubleOrNaN())
                                                                                    ? TestItemState.Pass
                                                                                    : TestItemState.NoPass;

                //修正结果判断
                outPut.ResultOfHysteresisError = outPut.ProcessData.All(spData => Math.Abs(spData.HysteresisError.ToDoubleOrNaN()) <= spData.ToleranceOfHysteresisError.ToDoubleOrNaN())
                                                        ? TestItemState.Pass
                                                        : TestItemState.NoPass;

                //每点的平均值
                outPut.AscAverageValue = dpgTestData.RoundUUTValue(outPut.ProcessData.Average(t => t.AscUUTValue));
                // Both averages are taken from UUT values that were already rounded in the loop
                // above.
                outPut.DescAverageValue =dpgTestData.RoundUUTValue(outPut.ProcessData.Average(t => t.DescUUTValue));

                // The overall average is the mean of the two directional averages, rounded again.
                outPut.AverageValue =dpgTestData.RoundUUTValue((outPut.AscAverageValue + outPut.DescAverageValue) / 2);

                //每个测试点的误差计算
                outPut.MaxReadingError =DataCalculator.GetAbsMaxValue(outPut.ProcessData.Select(t => t.ReadingError).ToList());

                // The maximum percent is derived from the per-point maximum error, not from the
                // per-row percents.
                outPut.MaxReadingErrorPercent = dpgTestData.RoundErrorPercent(outPut.MaxReadingError / totalRange * 100);
                outPut.MaxHysteresisError = DataCalculator.GetAbsMaxValue(outPut.ProcessData.Select(t => t.HysteresisError).ToList());
                outPut.MaxHysteresisErrorPercent = dpgTestData.RoundErrorPercent(outPut.MaxHysteresisError / totalRange * 100);
            }

            
            // The overall maxima come from the per-set-point maxima, and the maximum percent is
            // picked separately rather than recomputed from the overall error.
            dpgTestData.MaxReadingError = DataCalculator.GetAbsMaxValue(dpgTestData.PressureDataResult.Select(t => t.MaxReadingError).ToList());
            dpgTestData.MaxReadingErrorPercent = DataCalculator.GetAbsMaxValue(dpgTestData.PressureDataResult.Select(t => t.MaxReadingErrorPercent).ToList());
            dpgTestData.MaxHysteresisError = DataCalculator.GetAbsMaxValue(dpgTestData.PressureDataResult.Select(t => t.MaxHysteresisError).ToList());
            dpgTestData.MaxHysteresisErrorPercent = DataCalculator.GetAbsMaxValue(dpgTestData.PressureDataResult.Select(t => t.MaxHysteresisErrorPercent).ToList());

            // The reported tolerance belongs to the row whose ReadingError equals the overall
            // maximum exactly. Set points with no such row contribute 0, and Max keeps the largest
            // value.
            dpgTestData.ToleranceOfReading =
                dpgTestData.PressureDataResult.Max(spResult =>
                                                   {
                                                       DigitalPressureGaugeSetPointData spData = spResult.ProcessData.FirstOrDefault(t => t.ReadingError ==
                                                           dpgTestData.MaxReadingError);
                                                       if (spData == null)
                                                       {
                                                           return 0d;
                                                       }
                                                       return spData.ToleranceOfReading;
                                                   });

            dpgTestData.ToleranceOfHysteresisError =
                dpgTestData.PressureDataResult.Max(spResult =>
                { 
                    // Hysteresis tolerance is chosen the same way, matched on exact equality with
                    // MaxHysteresisError.
                    DigitalPressureGaugeSetPointData spData = spResult.ProcessData.FirstOrDefault(t => t.HysteresisError ==
                        dpgTestData.MaxHysteresisError);
                    if (spData == null )
                    {
                        return 0d;
                    }
                    return spData.ToleranceOfHysteresisError;
                });
            
            // The reading test passes only if every set point passed, and an empty
            // PressureDataResult gives Pass.
            dpgTestData.TestItemOfReadingError =
                dpgTestData.PressureDataResult.All(spResult => spResult.ResultOfReadingError == TestItemState.Pass)
                    ? TestItemState.Pass
                    : TestItemState.NoPass;

            // The hysteresis test is aggregated across set points the same way as the reading
            // test.
            dpgTestData.TestItemOfHysteresisError =
                dpgTestData.PressureDataResult.All(spResult => spResult.ResultOfHysteresisError == TestItemState.Pass)
                    ? TestItemState.Pass
                    : TestItemState.NoPass;

            // The final result is NoPass if either test item failed.
            dpgTestData.Result = new List<TestItemState> {dpgTestData.TestItemOfReadingError, dpgTestData.TestItemOfHysteresisError}.Any(t => t == TestItemState.NoPass)
                                     ? TestItemState.NoPass
                                     : TestItemState.Pass;
            // The method returns true whenever it finishes, so failure is reported through Result
            // rather than the return value.
            return true;
        }
    }
}
