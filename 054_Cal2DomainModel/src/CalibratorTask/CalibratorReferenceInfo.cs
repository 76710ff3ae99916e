using System;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.CalibratorTask
{
    /// <summary>
    /// 下载到校准器的标准器. The calibrator sets IsDownload when it took the reference and
    /// IsDeleted when it removed it.
    /// </summary>
    public class CalibratorReferenceInfo
    {
        /// <summary>
        /// The task ID is the device's ID if it parses as a Guid; otherwise a new Guid is used.
        /// </summary>
        public CalibratorReferenceInfo(LabDevice reference)
        {
            Reference = reference;
            Guid id;
            TaskId = reference != null && Guid.TryParse(reference.DeviceID, out id) ? id : Guid.NewGuid();
        }

        /// <summary>
        /// 标准器
        /// </summary>
        public LabDevice Reference { get; set; }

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
