using System;
using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 用户标准器数据
    /// </summary>
    public class MyCalibratorCalData
    {
        /// <summary> 操作员ID </summary>
        public string NewUserID { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public string DataID { get; set; }
        /// <summary>
        /// Holds the time the record was queued, alongside the operator and record IDs.
        /// </summary>
        public DateTime AddQueueTime { get; set; }
    }
}
