/*
 * Extends the base digital pressure gauge calculation with stability results and new tolerances.
 * It runs the base calculation first, then re-derives each pressure point's stability error and
 * its percent of span, and reduces these to overall maxima. It then sets the zero shift, static
 * pressure zero and stability tolerances from the reading tolerance, runs the zero shift and
 * static pressure zero steps, and judges stability against its tolerance. Last, it recombines the
 * seven item states into one overall result.
 */
using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Reports.TestItem;
using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Pressures;

namespace Selbera.Metrology.Calculators.Pressures
{
    [TestDataCalculator(TestDataModel.DigitalPressureGauge_JJG875_2005)]
    public class DigitalPressureGaugeCalculator_JJG875_2019 : DigitalPressureGaugeCalculator
    {
        public override bool Calculate(TestDataBase testdata, TestReport report)
        {
            //call base
            var result = base.Calculate(testdata, report);

            //零偏计算：修改为取最大允许误差的1/2
            //静压零点计算：取最大允许误差
            //稳定性：取最大允许误差
            //结果判定：经修改删除了再现性/不确定度项

            var dut = report.DUTInfo as DigitalPressureGauge;
            var data = testdata as DigitalPressureGaugeTestData_JJG875_2019;

            // Returning false here comes after the base calculation has already written its
            // results, so the data may be partly updated.
            if (dut == null || data == null)
                return false;

            // Full-scale span of the instrument range, used as the denominator for every percent
            // below: an error of 0.02 on a span of 10 gives 0.2%.
            double range = dut.Range.GetSpan();
            foreach (var spRes in data.PressureDataResult)
            {
                // Stability errors are only recomputed when the item is tested; otherwise a point
                // keeps whatever the base calculation stored.
                if (!(data.TestItemOfStability == TestItemState.NotTesting))
                {
                    // Each direction's error is rounded in place before it is read as a number, so
                    // the stored value and the value compared are the same.
                    spRes.AscStabilityError = data.RoundUUTValue(spRes.AscStabilityError);
                    var v1 = spRes.AscStabilityError.ToDoubleOrNaN();
                    spRes.DescStabilityError = data.RoundUUTValue(spRes.DescStabilityError);
                    var v2 = spRes.DescStabilityError.ToDoubleOrNaN();

                    // A point whose ascending or descending error does not parse keeps its earlier
                    // maximum and percent.
                    if (!double.IsNaN(v1) && !double.IsNaN(v2))
                    {
                        var v = DataCalculator.GetAbsMaxValue(new List<double>() { v1, v2 });
                        // The combined value of the two directions is rounded the same way as the
                        // inputs before the percent is taken from it.
                        spRes.MaxStabilityValueError = data.RoundUUTValue(v);
                        spRes.MaxStabilityValueErrorPercent = data.RoundErrorPercent((spRes.MaxStabilityValueError / range) * 100);
                    }
                }
            }

            // The overall maxima take in every point, including points skipped by the checks
            // above.
            data.MaxStabilityValueError = DataCalculator.GetAbsMaxValue(data.PressureDataResult.Select(t => t.MaxStabilityValueError).ToList());
            data.MaxStabilityValueErrorPercent = DataCalculator.GetAbsMaxValue(data.PressureDataResult.Select(t => t.MaxStabilityValueErrorPercent).ToList());
            // All three tolerances derive from the reading tolerance, sign dropped. A reading
            // tolerance of -0.05 or 0.05 gives 0.025 for zero shift and 0.05 for the other two,
            // and a non-numeric reading tolerance makes all three NaN.
            data.ToleranceOfZeroShiftValue = Math.Abs(data.ToleranceOfReading.ToDoubleOrNaN()) / 2.0;
            data.ToleranceOfStaticPressureZero = Math.Abs(data.ToleranceOfReading.ToDoubleOrNaN());
            data.ToleranceOfStability = Math.Abs(data.ToleranceOfReading.ToDoubleOrNaN());
            // These set-then-calculate pairs run only after the tolerance fields above have been
            // assigned.
            data.SetZeroShiftValue();
            data.CalculateZeroShift();
            data.SetStaticPressureZeroPercentValue();
            data.CalculateStaticPressureZero();
            // A stability item that is not tested stays so; otherwise it ends Pass or NotPass, and
            // a NaN maximum fails.
            if (data.TestItemOfStability != TestItemState.NotTesting)
                data.TestItemOfStability = Math.Abs(data.MaxStabilityValueError.ToDoubleOrNaN()) <= data.ToleranceOfStability ? TestItemState.Pass : TestItemState.NoPass;

            // A single NoPass among the seven items fails the whole result. NotTesting and any
            // other state do not, so seven untested items yield Pass.
            data.Result = new List<TestItemState>() { data.TestItemOfReadingError, data.TestItemOfHysteresisError, data.TestItemOfZeroShift, data.TestItemOfStaticPressureZero , data.TestItemOfStability, data.TestItemOfAppearanceCheck, data.TestItemOfInsulationResistance }.Any(t => t == TestItemState.NoPass) ? TestItemState.NoPass : TestItemState.Pass;

            // Returns the base result, which nothing computed in this method changes.
            return result;
        }

    }

}
