/*
 * A result item whose verdict comes from comparing a numeric error with a tolerance. The error
 * arrives as text through ErrorStr, and IsPassed decides the verdict and records Pass or NoPass.
 */
using System;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.TestItem
{
    /// <summary>
    /// 检定结果项目
    /// </summary>
    public class TestResultItemWithError : TestResultItemBase
    {
        public bool IsPass { get; set; }

        /// <summary>
        /// 示值误差
        /// </summary>
        public double? Error { get; private set; } = double.NaN;

        private string _ErrorStr;

        /// <summary>
        /// 输入误差
        /// </summary>
        public string ErrorStr
        {
            get
            {
                return _ErrorStr;
            }
            set
            {
                _ErrorStr = value;
                double result;
                // TryParse uses the current culture. On failure Error keeps its previous value, so
                // setting "0.3" and then "abc" leaves 0.3.
                if (Double.TryParse(_ErrorStr, out result))
                {
                    Error = result;
                }
            }
        }

        /// <summary>
        /// 误差容差
        /// </summary>
        public ToleranceValue Tolerance { get; set; }

        /// <summary>
        /// 计算结果是否符合误差要求
        /// </summary>
        /// <returns></returns>
        public bool IsPassed()
        {
            // An unchecked item counts as passed and is marked NotTesting.
            if (!IsCheck)
            {
                TestItemStatus = TestItemState.NotTesting;
                return true;
            }

            // A missing tolerance or a still-NaN error fails the item without changing
            // TestItemStatus.
            if (Tolerance == null || !Error.HasValue || double.IsNaN(Error.Value))
            {
                return false;
            }

            bool result = Tolerance.IsPassed(Error.Value);
            TestItemStatus = result ? TestItemState.Pass : TestItemState.NoPass;
            return result;
        }
    }
}
