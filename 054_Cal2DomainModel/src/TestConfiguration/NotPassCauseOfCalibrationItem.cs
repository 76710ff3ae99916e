/*
 * Holds one reason text for a failed calibration item, keyed by a string ID and tied to a UUT
 * class and type by integer IDs. Only Content and SequenceNumber go through SetPropertyValue; the
 * rest are plain properties.
 */
using System;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Common;
using Cal2.Core.Interfaces;
using Cal2.Core;
namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 不合格原因项目
    /// </summary>
    public class NotPassCauseOfCalibrationItem : SimpleViewModel, ISequencedObject
    {
        public string ID { get; set; }
        public int UUTClassID { get; set; }
        public int UUTTypeID { get; set; }
        /// <summary>
        /// 条目代码
        /// </summary>
        public string ItemCode { get; set; }
        private string _Content;
        /// <summary>
        /// 内容
        /// </summary>
        public string Content
        {
            get { return _Content; }
            set { SetPropertyValue(ref _Content, value, () => Content); }
        }

        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// The property is excluded from mapping, so this position lives only in memory and is not
        /// stored with the record.
        /// </summary>
        private int _SequenceNumber;
        /// <summary>
        /// 排列序号
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); }
        }
    }
}
