using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.TestItem
{
    /// <summary>
    /// 检定结果项目
    /// </summary>
    public class TestResultItemWithValue : TestResultItemBase
    {
        /// <summary>
        /// 测量量
        /// </summary>
        public double? Value { get; set; } = double.NaN;

        /// <summary>
        /// 测量量
        /// </summary>
        public double? DefaultValue { get; set; } = double.NaN;

        /// <summary>
        /// 测量结果的单位
        /// </summary>
        public string Unit { get; set; }
    }
}
