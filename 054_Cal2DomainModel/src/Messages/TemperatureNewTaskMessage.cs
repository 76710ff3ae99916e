/*
 * Defines two temperature calibration messages, each pairing a constant type ID with data fixed in
 * its constructor. One carries the collection of devices under test for a new task, and the other
 * carries the ID of the task to start.
 */
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Messages
{
    /// <summary>
    /// 新建一个温度校准任务消息
    /// </summary>
    public class TemperatureNewTaskMessage
    {
        /// <summary>
        /// 新建一个温度校准任务消息类型ID
        /// </summary>
        public const string MESSAGE_NEW_TASK_ID = "TEMPERATURE_NEW_TASK_MESSAGE";

        private System.Collections.ObjectModel.ObservableCollection<UUTBaseInfo> _UUTList;
        public System.Collections.ObjectModel.ObservableCollection<UUTBaseInfo> UUTList
        {
            get { return _UUTList; }
        }

        /// <summary>
        /// Keeps the caller's collection by reference rather than copying it, so later additions or
        /// removals by the sender show through UUTList.
        /// </summary>
        public TemperatureNewTaskMessage(System.Collections.ObjectModel.ObservableCollection<UUTBaseInfo> uutList)
        {
            _UUTList = uutList;
        }
    }

    /// <summary>
    /// 通知开始执行温度校准任务消息
    /// </summary>
    public class StartTemperatureCalTaskMessage
    {
        /// <summary>
        /// 通知开始执行温度校准任务消息类型ID
        /// </summary>
        public const string MESSAGE_START_CALTASK_ID = "TEMPERATURE_START_CALTASK_MESSAGE";

        public string CalTaskID { get; set; }

        public StartTemperatureCalTaskMessage(string taskID)
        {
            CalTaskID = taskID;
        }
    }
}
