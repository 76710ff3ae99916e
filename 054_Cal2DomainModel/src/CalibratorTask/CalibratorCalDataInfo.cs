using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.CalibratorTask
{
    /// <summary>
    /// 下载到校准器的校准记录. The calibrator sets IsDownload when it took the record and
    /// IsDeleted when it removed it.
    /// </summary>
    public class CalibratorCalDataInfo
    {
        public CalibratorCalDataInfo(CalibrationData calData)
        {
            CalData = calData;
            DataId = calData == null ? null : calData.DataID;
        }

        /// <summary>
        /// 校准记录
        /// </summary>
        public CalibrationData CalData { get; set; }

        /// <summary>
        /// 记录ID (the record's DataID)
        /// </summary>
        public string DataId { get; set; }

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
