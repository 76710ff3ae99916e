using Cal2.DomainModel.Calibration;

namespace Cal2.DomainModel.CalibratorTask
{
    /// <summary>
    /// 下载到校准器的温度校准任务. The calibrator sets IsDownload when it took the task and
    /// IsDeleted when it removed it.
    /// </summary>
    public class CalibratorCalTaskInfo
    {
        public CalibratorCalTaskInfo(TemperatureCalTask calTask)
        {
            CalTask = calTask;
        }

        /// <summary>
        /// 校准任务
        /// </summary>
        public TemperatureCalTask CalTask { get; set; }

        /// <summary>
        /// 是否已下载到校准器
        /// </summary>
        public bool IsDownload { get; set; }

        /// <summary>
        /// 是否已从校准器删除
        /// </summary>
        public bool IsDeleted { get; set; }
    }
}
