/*
 * Adds a calibration item code and a free-text note to the inherited check flag and status.
 */
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.TestItem
{
    /// <summary>
    /// 检定结果项目
    /// </summary>
    public class TestResultItemBase : TestItemBase
    {
        public string CalibrationItemCode { get; set; }

        public string Note { get; set; }
    }
}
