/*
 * Calculates reading and hysteresis errors for a pressure transmitter calibration, updating the
 * test data in place. It takes the device from the report's DUT info and the readings from the
 * test data. It rounds every ascending and descending point and fills in any missing reference
 * output from the reference pressure. It then compares each point's errors, also given as a
 * percent of the span, with the device's tolerance. The points are rolled up into pass or fail and
 * maxima for each pressure result set, then for the whole test, and finally into td.Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Dto.Reports.Pressures;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Calculators.Pressures;

namespace Selbera.Metrology.Calculators.Pressures
{
    [TestDataCalculator(TestDataModel.PressureTransmitter)]
    public class PressureTransmitterCalculator : ITestDataCalculator
    {
        /// <summary>
        /// Returns false without changing anything when the report's DUT is not a
        /// PressureTransmitter or td is not TransmitterPressureTestData. Otherwise it returns true,
        /// whether the result is Pass or NoPass.
        /// </summary>
        public virtual bool Calculate(TestDataBase td, TestReport report)
        {
            PressureTransmitter p = report.DUTInfo as PressureTransmitter;

            TransmitterPressureTestData transmitterTestData = td as TransmitterPressureTestData;

            if (p == null || transmitterTestData == null)
                return false;

            // The span is the divisor for every percent value, so for electric signal data the
            // errors are percent of the output signal span. A zero span gives infinite or NaN
            // percents under double division. Example: an error of 0.05 over a span of 16 gives
            // 0.3125 before rounding.
            double range = p.Range.GetSpan();

            if (p.IsElectricSignalData)
                range = p.OutputSignalRange.GetSpan();

            ServiceCondition condition = p.Condition;

            foreach (var spResult in transmitterTestData.PressureDataResult)
            {
                foreach (var spData in spResult.ProcessData)
                {
                    // The inputs are rounded before any arithmetic, so every error below comes
                    // from the rounded values rather than the raw ones.
                    spData.AscUUTValue = transmitterTestData.RoundUUTValue(spData.AscUUTValue);
                    spData.DescUUTValue = transmitterTestData.RoundUUTValue(spData.DescUUTValue);
                    spData.AscRefValue = transmitterTestData.RoundRefValue(spData.AscRefValue);
                    spData.DescRefValue = transmitterTestData.RoundRefValue(spData.DescRefValue);
                    spData.AscRefOutputValue = transmitterTestData.RoundUUTValue(spData.AscRefOutputValue);
                    spData.DescRefOutputValue = transmitterTestData.RoundUUTValue(spData.DescRefOutputValue);

                    #region if DMM is null

                    // A reference output that converts to NaN is treated as not measured. It is
                    // calculated from the rounded reference pressure with the transmitter's
                    // PressureToEMF, and this calculated value is not rounded again.
                    if (double.IsNaN(DoubleExtensions.ToDoubleOrNaN(spData.AscRefOutputValue)))
                    {
                        spData.AscRefOutputValue = p.PressureToEMF(DoubleExtensions.ToDoubleOrNaN(spData.AscRefValue));
                    }

                    if (double.IsNaN(DoubleExtensions.ToDoubleOrNaN(spData.DescRefOutputValue)))
                    {
                        spData.DescRefOutputValue = p.PressureToEMF(DoubleExtensions.ToDoubleOrNaN(spData.DescRefValue));
                    }

                    #endregion

                    //示值误差 = UUT值 - 计算值
                    spData.AscReadingError = transmitterTestData.RoundUUTValue(spData.AscUUTValue - spData.AscRefOutputValue);
                    // Percent of span uses the signed error, so the percent keeps the direction of
                    // the deviation.
                    spData.AscReadingErrorPercent = transmitterTestData.RoundErrorPercent(spData.AscReadingError / range * 100);

                    spData.DescReadingError = transmitterTestData.RoundUUTValue(spData.DescUUTValue - spData.DescRefOutputValue);
                    spData.DescReadingErrorPercent = transmitterTestData.RoundErrorPercent(spData.DescReadingError / range * 100);

                    spData.ReadingError = new List<double>() { DoubleExtensions.ToDoubleOrNaN(spData.AscReadingError), DoubleExtensions.ToDoubleOrNaN(spData.DescReadingError) }.GetAbsMaxValue();
                    spData.ReadingErrorPercent = transmitterTestData.RoundErrorPercent(spData.ReadingError / range * 100);

                    // Hysteresis is the ascending error minus the descending error, taken as a
                    // magnitude. Example: UUT readings 12.05 and 12.02 against reference outputs
                    // 12.00 and 12.00 give 0.03.
                    spData.HysteresisError = System.Math.Abs(transmitterTestData.RoundUUTValue((spData.AscUUTValue - spData.DescUUTValue) - (spData.AscRefOutputValue - spData.DescRefOutputValue)));
                    spData.HysteresisErrorPercent = transmitterTestData.RoundErrorPercent(spData.HysteresisError / range * 100);

                    // The tolerance depends only on the transmitter, so every point gets the same
                    // value.
                    spData.ToleranceOfReading = PressureToleranceCalculator.GetTransmitterPressureTolerance(p);
                    spData.ToleranceOfHysteresisError = System.Math.Abs(DoubleExtensions.ToDoubleOrNaN(spData.ToleranceOfReading));

                    // For initial verification the hysteresis limit is tightened to 80% of the
                    // reading tolerance, for example 0.08 becomes 0.064.
                    if (condition == ServiceCondition.InitialVerfication)
                        spData.ToleranceOfHysteresisError = spData.ToleranceOfHysteresisError * 0.8;
                }

                // A set passes only if every point is within tolerance. A NaN error fails the
                // comparison and therefore gives NoPass.
                spResult.ResultOfReadingError = spResult.ProcessData.All(spData => System.Math.Abs(DoubleExtensions.ToDoubleOrNaN(spData.ReadingError)) <= spData.ToleranceOfReading) ? TestItemState.Pass : TestItemState.NoPass;
                spResult.ResultOfHysteresisError = spResult.ProcessData.All(spData => System.Math.Abs(DoubleExtensions.ToDoubleOrNaN(spData.HysteresisError)) <= spData.ToleranceOfHysteresisError) ? TestItemState.Pass : TestItemState.NoPass;

                //平均值[UUT显示]
                spResult.AscAverageValue = transmitterTestData.RoundUUTValue(spResult.ProcessData.Average(t => t.AscUUTValue));
                spResult.DescAverageValue = transmitterTestData.RoundUUTValue(spResult.ProcessData.Average(t => t.DescUUTValue));
                // The overall average is the mean of the two already-rounded stroke averages,
                // rounded once more.
                spResult.AverageValue = transmitterTestData.RoundUUTValue((spResult.AscAverageValue + spResult.DescAverageValue) / 2);

                spResult.MaxReadingError = spResult.ProcessData.Select(t => t.ReadingError).ToList().GetAbsMaxValue();
                spResult.MaxReadingErrorPercent = transmitterTestData.RoundErrorPercent(spResult.MaxReadingError / range * 100);

                spResult.MaxHysteresisError = spResult.ProcessData.Select(t => t.HysteresisError).ToList().GetAbsMaxValue();
                spResult.MaxHysteresisErrorPercent = transmitterTestData.RoundErrorPercent(spResult.MaxHysteresisError / range * 100);
            }

            // These are the test-wide maxima, taken from each set's maximum. The percent maximum
            // is taken separately, so it may come from a different set than the absolute maximum.
            transmitterTestData.MaxReadingError = transmitterTestData.PressureDataResult.Select(t => t.MaxReadingError).ToList().GetAbsMaxValue();
            transmitterTestData.MaxReadingErrorPercent = transmitterTestData.PressureDataResult.Select(t => t.MaxReadingErrorPercent).ToList().GetAbsMaxValue();

            transmitterTestData.MaxHysteresisError = transmitterTestData.PressureDataResult.Select(t => t.MaxHysteresisError).ToList().GetAbsMaxValue();
            transmitterTestData.MaxHysteresisErrorPercent = transmitterTestData.PressureDataResult.Select(t => t.MaxHysteresisErrorPercent).ToList().GetAbsMaxValue();

            // The reported tolerance belongs to the point whose reading error exactly equals the
            // overall maximum. Sets with no such point contribute 0, so the result is 0 when
            // nothing matches. Max throws on an empty PressureDataResult.
            transmitterTestData.ToleranceOfReading = transmitterTestData.PressureDataResult.Max(spResult =>
            {
                var found = spResult.ProcessData.FirstOrDefault(spData => spData.ReadingError == transmitterTestData.MaxReadingError);
                return found != null ? found.ToleranceOfReading : 0;
            });
            transmitterTestData.ToleranceOfHysteresisError = transmitterTestData.PressureDataResult.Max(spResult =>
            {
                var found = spResult.ProcessData.FirstOrDefault(spData => spData.HysteresisError == transmitterTestData.MaxHysteresisError);
                return found != null ? found.ToleranceOfHysteresisError : 0;
            });

            // The whole test passes an item only if every set passed it.
            transmitterTestData.TestItemOfReadingError = transmitterTestData.PressureDataResult.All(spResult => spResult.ResultOfReadingError == TestItemState.Pass) ? TestItemState.Pass : TestItemState.NoPass;
            transmitterTestData.TestItemOfHysteresisError = transmitterTestData.PressureDataResult.All(spResult => spResult.ResultOfHysteresisError == TestItemState.Pass) ? TestItemState.Pass : TestItemState.NoPass;

            // The overall result is NoPass if either the reading or the hysteresis item failed.
            td.Result = new List<TestItemState>() { transmitterTestData.TestItemOfReadingError, transmitterTestData.TestItemOfHysteresisError }.Any(t => t == TestItemState.NoPass) ? TestItemState.NoPass : TestItemState.Pass;

            return true;
        }
    }
}
