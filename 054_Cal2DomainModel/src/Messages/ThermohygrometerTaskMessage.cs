/*
 * Defines two thermohygrometer calibration messages, each pairing a constant type ID with data set
 * in its constructor. One carries the collection of devices under test for a new task, and the
 * other carries the ID of the task to start.
 */
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Messages
{
    /// <summary>
    /// 新建一个温湿度计校准任务消息
    /// </summary>
    public class ThermohygrometerTaskMessage
    {
        /// <summary>
        /// 新建一个温湿度计校准任务消息类型ID
        /// </summary>
        public const string MESSAGE_NEW_TASK_ID = "THERMOHYGROMETER_NEW_TASK_MESSAGE";

        private System.Collections.ObjectModel.ObservableCollection<UUTBaseInfo> _UUTList;
        public System.Collections.ObjectModel.ObservableCollection<UUTBaseInfo> UUTList
        {
            get { return _UUTList; }
        }

        /// <summary>
        /// The collection is kept by reference, not copied, and a null argument is stored without
        /// any check.
        /// </summary>
        public ThermohygrometerTaskMessage(System.Collections.ObjectModel.ObservableCollection<UUTBaseInfo> uutList)
        {
            _UUTList = uutList;
        }
    }

    /// <summary>
    /// 通知开始执行温湿度计校准任务消息
    /// </summary>
    public class StartThermohygrometerCalTaskMessage
    {
        /// <summary>
        /// 通知开始执行温湿度计校准任务消息类型ID
        /// </summary>
        public const string MESSAGE_START_CALTASK_ID = "THERMOHYGROMETER_START_CALTASK_MESSAGE";

        public string CalTaskID { get; set; }

        /// <summary>
        /// CalTaskID has a public setter, so the ID given here can still be replaced after the
        /// message is built.
        /// </summary>
        public StartThermohygrometerCalTaskMessage(string taskID)
        {
            CalTaskID = taskID;
        }
    }
}
