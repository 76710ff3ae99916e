/*
 * Holds whether a calibration point is run and what its status is, and links the two in one
 * direction: turning IsCheck on forces the status to Testing.
 */
using Selbera.ACal.Dto.Data;
using Newtonsoft.Json;
using Selbera.ACal.Dto.Json.Converters;
using Selbera.ACal.Dto.Profiles;

namespace Selbera.ACal.Dto.Reports.TestItem
{
    public class TestItemBase
    {
        private bool _IsCheck;
        /// <summary>
        /// 检定点是否被执行
        /// </summary>
        public bool IsCheck
        {
            get
            {
                return _IsCheck;
            }
            set
            {
                _IsCheck = value;
                // Only a true value touches the status, so clearing IsCheck keeps the old status.
                // When JSON lists IsCheck after TestItemStatus, a stored status is replaced by
                // Testing.
                if (_IsCheck)
                {
                    this.TestItemStatus = IsCheckToTestItemStatus(value);
                }

            }
        }
        /// <summary>
        /// 检定点状态
        /// </summary>
        public TestItemState TestItemStatus { get; set; }

        /// <summary>
        /// 通过检定点是否被执行转换为检定点状态
        /// </summary>
        /// <param name="isCheck">是否被校验</param>
        /// <returns></returns>
        public static TestItemState IsCheckToTestItemStatus(bool isCheck)
        {
            return isCheck ? TestItemState.Testing : TestItemState.NotTesting;
        }


    }
}
