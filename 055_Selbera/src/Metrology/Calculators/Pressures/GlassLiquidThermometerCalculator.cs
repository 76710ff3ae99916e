/*
 * Checks that a report and its test data have the glass liquid thermometer types, returning false
 * if either does not and true otherwise.
 */
using System.Diagnostics.Contracts;

using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Temperatures;
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.Metrology.Calculators.Pressures
{
    [TestDataCalculator(TestDataModel.GlassLiquidThermometerTestData_JJG130_2011)]
    public class GlassLiquidThermometerCalculator : ITestDataCalculator
    {
        public bool Calculate(TestDataBase testdata, TestReport report)
        {
            var dutinfo = report.DUTInfo as GlassLiquidThermometerInfo;
            var data = testdata as GlassLiquidThermometerTestData_JJG130_2011;
            // Each as cast yields null for a null input or another type, so either case ends here
            // with false.
            if (dutinfo == null || data == null)
                return false;

            if(data.TestItemOfIndicator != null)
            {
                
            }

            // True follows whenever both casts succeed, whatever the indicator item holds.
            return true;
        }
    }
}
