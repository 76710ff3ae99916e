using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.UI;
using Cal2.Wpf.ModuleBase.Databases;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;


namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 证书数据
    /// </summary>
    public class CertificateData : SimpleViewModel, ISequencedObject
    {

        public string CertID { get; set; }

        public string CertNo { get; set; }

        /// <summary>
        /// 业务类型ID
        /// </summary>
        public int BusinessTypeID { get; set; }

        /// <summary>
        /// 数据格式ID
        /// </summary>
        public int? DataFormatID { get; set; }

        public string BuildOperator { get; set; }

        public string CertRemark { get; set; }

        public int? CertResult { get; set; }

        /// <summary>
        /// BuildDate and UpdateDate are not nullable, so they must be set before saving or they
        /// hold DateTime.MinValue.
        /// </summary>
        public DateTime BuildDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public string DataID { get; set; }

        /// <summary>
        /// 源校准记录数据DataID
        /// </summary>
        public string SourceDataID { get; set; }

        /// <summary>
        /// 证书是否已经打印
        /// </summary>
        public bool? CertPrinted { get; set; }

        /// <summary>
        /// 数据是否已经打印
        /// </summary>
        public bool? DataPrinted { get; set; }

        /// <summary>
        /// 标签是否已经打印
        /// </summary>
        public bool? LabelPrinted { get; set; }

        /// <summary>
        /// 系统标签1
        /// </summary>
        public bool? SysTag1 { get; set; }

        /// <summary>
        /// 系统标签2
        /// </summary>
        public bool? SysTag2 { get; set; }

        /// <summary>
        /// 系统标签3
        /// </summary>
        public bool? SysTag3 { get; set; }

        /// <summary>
        /// 系统标签4
        /// </summary>
        public bool? SysTag4 { get; set; }

        /// <summary>
        /// 系统标签5
        /// </summary>
        public bool? SysTag5 { get; set; }

        /// <summary>
        /// 用户标签1
        /// </summary>
        public bool? UserTag1 { get; set; }

        /// <summary>
        /// 用户标签2
        /// </summary>
        public bool? UserTag2 { get; set; }

        /// <summary>
        /// 用户标签3
        /// </summary>
        public bool? UserTag3 { get; set; }

        public string CertBackupPath { get; set; }

        public string RecordBackupPath { get; set; }

        public string CertDataXml { get; set; }

        public bool? CertDataSyncStatus { get; set; }

        public DateTime? CertUploadDate { get; set; }

        #region 快捷导航

        private int _SequenceNumber;
        /// <summary>
        /// NotMapped: the position in the navigation order is set at runtime and never stored.
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue<int>(ref _SequenceNumber, value, "SequenceNumber"); }
        }
        #endregion
    }
}
