/*
 * Angular adjustment item that adds a standard value and a deviation; both start as NaN, so
 * HasValue is true before any measurement.
 */
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Reports.TestItem;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class JJF1908_2021_AngularAdjustmentTestDataItem : TestResultItemWithValue
    {
        /// <summary>
        /// 标准值
        /// </summary>
        public double? StandardValue { get; set; } = double.NaN;
        /// <summary>
        /// 偏差
        /// </summary>
        public double? DeviationValue { get; set; } = double.NaN;
    }
}
