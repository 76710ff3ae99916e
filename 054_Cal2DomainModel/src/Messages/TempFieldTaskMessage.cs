/*
 * Defines two temperature-field calibration messages, each pairing a constant type ID with data
 * set once in its constructor. One carries a single device under test, and the other carries the
 * ID of the task to start.
 */
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Messages
{
    /// <summary>
    /// 新建一个温场均匀度和波动度校准任务消息
    /// </summary>
    public class TempFieldTaskMessage
    {
        /// <summary>
        /// 新建一个温场均匀度和波动度校准任务消息类型ID
        /// </summary>
        public const string MESSAGE_NEW_TASK_ID = "TEMPFIELD_NEW_TASK_MESSAGE";

        private UUTBaseInfo _DUT;
        public UUTBaseInfo DUT
        {
            get { return _DUT; }
        }

        /// <summary>
        /// The argument is stored as given, with no null check, and DUT exposes it read-only
        /// afterwards.
        /// </summary>
        public TempFieldTaskMessage(UUTBaseInfo uutList)
        {
            _DUT = uutList;
        }
    }

    /// <summary>
    /// 通知开始执行温场均匀度和波动度校准任务消息
    /// </summary>
    public class StartTempFieldTaskMessage
    {
        /// <summary>
        /// 通知开始执行温场均匀度和波动度校准任务消息类型ID
        /// </summary>
        public const string MESSAGE_START_CALTASK_ID = "TEMPFIELD_START_CALTASK_MESSAGE";

        public string CalTaskID { get; set; }
        public StartTempFieldTaskMessage(string taskID)
        {
            CalTaskID = taskID;
        }

    }
}
