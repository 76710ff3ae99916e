/*
 * A result item judged by a yes/no verdict. Setting IsPass also sets the status to Pass or NoPass,
 * but only while IsCheck is true.
 */
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.TestItem
{
    /// <summary>
    /// 检定结果项目
    /// </summary>
    public class TestResultItemWithBool : TestResultItemBase
    {
        private bool _IsPass;
        /// <summary>
        /// 是否合格
        /// </summary>
        public bool IsPass
        {
            get
            {
                return _IsPass;
            }
            set
            {
                _IsPass = value;
                // Order matters here: if IsPass is set before IsCheck, the status is left alone,
                // and a later IsCheck = true then overwrites it with Testing.
                if (this.IsCheck)
                {
                    this.TestItemStatus = IsPassToTestItemStatus(value);
                }
            }
        }

        /// <summary>
        /// 检定结果项目状态转换为是否合格
        /// </summary>
        /// <param name="testItemStatus">检定点状态</param>
        /// <returns></returns>
        public static bool TestItemStatusToIsPass(TestItemState testItemStatus)
        {
            // Only Pass maps to true; Testing, NoPass and any other state give false.
            return testItemStatus == TestItemState.Pass ? true : false;
        }

        /// <summary>
        /// 通过检定结果是否合格转换为检定项目状态
        /// </summary>
        /// <param name="isPassed">是否合格</param>
        /// <returns></returns>
        public static TestItemState IsPassToTestItemStatus(bool isPassed)
        {
            return isPassed ? TestItemState.Pass : TestItemState.NoPass;
        }


    }
}
