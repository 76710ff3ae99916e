/*
 * Finishes verification of a pressure transmitter after the base transmitter calculation. It
 * evaluates static pressure error against its tolerance and checks insulation resistance against
 * its limit. It then sets data.Result to NoPass if any listed item failed, and to Pass otherwise.
 * The base result is returned unchanged unless the device or data has the wrong type.
 */
using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Calculators.Pressures;
using Selbera.ACal.Dto.Base.Rounds;
using System;

namespace Selbera.Metrology.Calculators.Pressures
{
    /// <summary>
    /// 压力变送器检定结果计算（JJG882-2019）
    /// </summary>
    [TestDataCalculator(TestDataModel.PressureTransmitter_JJG882_2004)]
    public class PressureTransmitterCalculator_JJG882_2019 : PressureTransmitterCalculator
    {
        #region ITestDataCalculator 成员

        public override bool Calculate(TestDataBase testdata, TestReport report)
        {
            // The base calculation runs before the type checks, so it has already run even when
            // this method then returns false.
            bool result = base.Calculate(testdata, report);

            PressureTransmitter dut = report.DUTInfo as PressureTransmitter;
            var data = testdata as TransmitterPressureTestData_JJG882_2019;

            if (dut == null || data == null)
                return false;

            //测试范围计算
            var dutPressureRange = dut.Range.GetSpan();

            //如果是电信号传感器，使用输出电信号跨度
            if (dut.IsElectricSignalData)
                dutPressureRange = dut.OutputSignalRange.GetSpan();

            //静压误差容许值的计算
            if (data.TestItemOfStaticPressure != TestItemState.None)
            {
                data.CalculateStaticPressureTolerance(false, dut);
                // The value that CalculateStaticPressureTolerance leaves in
                // LowerOrRangeChangeValue is used as the static pressure error; a value that
                // cannot be converted becomes NaN.
                var toleranceValue = data.LowerOrRangeChangeValue.ToDoubleOrNaN();

                data.MaxStaticPressureError = data.RoundUUTValue(toleranceValue);
                // The percentage is the error divided by the span chosen above. For example, an
                // error of 0.08 on an output whose span is 16 gives 0.5 before rounding.
                data.MaxStaticPressureErrorPercent = data.RoundErrorPercent(data.MaxStaticPressureError / dutPressureRange * 100);

                // The absolute error is compared, so negative errors are judged the same way; a
                // NaN error fails the comparison and marks the item NoPass.
                data.TestItemOfStaticPressure =
                    Math.Abs(data.MaxStaticPressureError.ToDoubleOrNaN()) <= data.ToleranceOfStaticPressure ? TestItemState.Pass : TestItemState.NoPass;
            }

            //绝缘检测
            if (data.TestItemOfInsulationResistance != TestItemState.None)
                data.TestItemOfInsulationResistance =
                    (data.InsulationResistanceValue >= data.InsulationResistanceLimitValue) &&
                    data.InsulationResistanceValue != null && data.InsulationResistanceLimitValue != null
                    ? TestItemState.Pass : TestItemState.NoPass;

            //报告最终结果
            data.Result = new List<TestItemState>(){data.TestItemOfReadingError,
                                     data.TestItemOfHysteresisError,
                                     data.TestItemOfStaticPressure,
                                     data.TestItemOfAppearanceCheck,
                                     data.TestItemOfTightness,
                                     data.TestItemOfInsulationResistance,
                                     data.TestItemOfInsulationStrength}
                                    .Any(t => t == TestItemState.NoPass) ?
                                                TestItemState.NoPass : TestItemState.Pass;

            return result;
        }

        #endregion
    }
}
