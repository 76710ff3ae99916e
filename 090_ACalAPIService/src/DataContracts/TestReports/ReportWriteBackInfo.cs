/*
 * Per-report write-back values: record and certificate numbers, three signer names and three
 * dates. The dates are non-nullable DateTime, so an omitted date holds DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.TestReports
{
    public class ReportWriteBackInfo
    {
        [DataMember]
        public string ID { get; set; }
        [DataMember]
        public string RecordNo { get; set; }
        [DataMember]
        public string CertificateNo { get; set; }
        [DataMember]
        public string Verifier { get; set; }
        [DataMember]
        public string Auditor { get; set; }
        [DataMember]
        public string Approver { get; set; }
        [DataMember]
        public DateTime CalibrationDate { get; set; }
        [DataMember]
        public DateTime AuditDate { get; set; }
        [DataMember]
        public DateTime ApproveDate { get; set; }
    }
}
