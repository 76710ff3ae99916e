/*
 * Computes verification results for a pressure switch from its test data and combines them into
 * one overall verdict. Calculate requires the report's device to be a PressureSwitch and the data
 * to be SwitchPressureTestData_JJG544_2011. It then has the data object evaluate its control
 * range, setpoints and insulation resistance in turn, and finally sets data.Result from the item
 * states.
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
    /// 压力开关检定结果计算（JJG544-2011）
    /// </summary>
    [TestDataCalculator(TestDataModel.PressureSwitch_JJG544_2011)]
    public class PressureSwitchCalculator_JJG544_2011 : PressureSwitchCalculator
    {
        #region ITestDataCalculator 成员

        public override bool Calculate(TestDataBase testdata, TestReport report)
        {
            bool result = true;

            PressureSwitch dut = report.DUTInfo as PressureSwitch;
            var data = testdata as SwitchPressureTestData_JJG544_2011;

            // If the device or data has the wrong type, the method returns false before any item
            // state is touched.
            if (dut == null || data == null)
                return false;

            var dutPressureRange = dut.Range.GetSpan();

            var toleranceCalculator = new PressureToleranceCalculator(dut.Range, dut.Accuracy);

            //误差计算
            data.CalculateToleranceOfPressureControlRange();
            data.IsPassPressureControlRange();
            data.CalculateAllSetpoints(dut);
            data.IsPassInsulationResistance();

            //报告最终结果
            data.Result = new List<TestItemState>(){
                data.TestItemOfPressureControlRange,
                data.TestItemOfSetPointDeviation,
                data.TestItemOfRepeatabilityError,
                data.TestItemOfDifferentialGap,
                data.TestItemOfAppearanceCheck,
                data.TestItemOfInsulationResistance,
                data.TestItemOfInsulationStrength}.Any(t => t == TestItemState.NoPass) ?
                        TestItemState.NoPass : TestItemState.Pass;

            // This is true whenever the type checks pass. Pass or fail is carried in data.Result
            // instead, where any NoPass item fails the whole and items left None or Pass do not.
            return result;
        }

        #endregion

    }
}
