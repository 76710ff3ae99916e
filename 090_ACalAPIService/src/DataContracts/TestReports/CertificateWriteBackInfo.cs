using System;
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.TestReports
{
    /// <summary>
    /// 证书填写信息
    /// </summary>
    public class CertificateWriteBackInfo : ReportWriteBackInfo
    {
        /// <summary>
        /// 制单人
        /// </summary>
        [DataMember]
        public string BuildOperator { get; set; }

        /// <summary>
        /// 制单日期
        /// </summary>
        [DataMember]
        public DateTime BuildDate { get; set; }
    }
}
