/*
 * Registered for the IPConverterTestData_JJG23_1989 model but performs no calculation: Calculate
 * reads neither argument, changes nothing and reports success.
 */
using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Calculators.Pressures;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.Metrology.Calculators.Pressures
{
    /// <summary>
    /// 补偿式变送器检定结果计算（JJG23-1989）
    /// </summary>
    [TestDataCalculator(TestDataModel.IPConverterTestData_JJG23_1989)]
    public class IPConverterCalculator_JJG23_1989 : ITestDataCalculator
    {
        #region ITestDataCalculator 成员

        /// <summary>
        /// Returns true for any input, including null data or report, because neither is used.
        /// </summary>
        public bool Calculate(TestDataBase data, TestReport report)
        {
            return true;           
        }

        #endregion
    }
}
