using System;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.CalibratorTask
{
    /// <summary>
    /// 下载到校准器的被检仪表任务. The calibrator sets IsDownload when it took the task and
    /// IsDeleted when it removed it.
    /// </summary>
    public class CalibratorTaskInfo
    {
        /// <summary>
        /// A task for the UUT. The task ID is the UUT's ID if it parses as a Guid; otherwise a new
        /// Guid is used.
        /// </summary>
        public CalibratorTaskInfo(UUT uut, string operatorName)
        {
            UUT = uut;
            Operator = operatorName;
            Guid id;
            if (uut != null)
            {
                UUTType = uut.CurrentUUTType;
                TaskId = Guid.TryParse(uut.UUTID, out id) ? id : Guid.NewGuid();
            }
            else
            {
                TaskId = Guid.NewGuid();
            }
        }

        /// <summary>
        /// A task known only by its type and ID, e.g. to remove it from the calibrator.
        /// </summary>
        public CalibratorTaskInfo(UUTType uutType, Guid taskId)
        {
            UUTType = uutType;
            TaskId = taskId;
        }

        /// <summary>
        /// 被检仪表
        /// </summary>
        public UUT UUT { get; set; }

        /// <summary>
        /// 被检仪表类型
        /// </summary>
        public UUTType UUTType { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public Guid TaskId { get; set; }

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
