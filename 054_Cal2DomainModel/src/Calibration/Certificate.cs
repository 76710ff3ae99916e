/*
 * Describes one issued certificate as a bindable object: its numbers, operator, dates, business
 * type, data format, result, serialized data, audit and upload state, and the calibration record
 * it belongs to. The data constructor copies a CertificateData row field by field, parsing stored
 * IDs into BusinessType, TestDataType and CalibrationRecordTestItemStatus values. SequenceNumber
 * serves ISequencedObject. IsTestResult, IsAudit and IsApproval read the linked record's
 * CalibrationInfo, so CalRecord and its CalibrationInfo must be set before they are called.
 */
using System;
using Cal2.Core.Interfaces;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// 证书信息
    /// </summary>
    public class Certificate:SimpleViewModel,ISequencedObject
	{
        /// <summary>
        /// 证书ID
        /// </summary>
        public string CertID
        {
            set { this.SetPropertyValue(ref this._CertID, value, () => this.CertID); }
            get { return this._CertID; }
        }
        private string _CertID;

        /// <summary>
        /// 证书编号
        /// </summary>
        public string CertNo
        {
            set { this.SetPropertyValue(ref this._CertNo, value, () => this.CertNo); }
            get { return this._CertNo; }
        }
        private string _CertNo;

        /// <summary>
        /// 制证人
        /// </summary>
        public string BuildOperator
        {
            set { this.SetPropertyValue(ref this._BuildOperator, value, () => this.BuildOperator); }
            get { return this._BuildOperator; }
        }
        private string _BuildOperator;

        /// <summary>
        /// 备注
        /// </summary>
        public string CertRemark
        {
            set { this.SetPropertyValue(ref this._CertRemark, value, () => this.CertRemark); }
            get { return this._CertRemark; }
        }
        private string _CertRemark;

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime BuildDate
        {
            // BuildDate, UpdateDate and the audit, sync, upload and path properties are plain
            // auto-properties and do not go through SetPropertyValue like the rest.
            set;
            get;
        }

        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateDate
        {
            set;
            get;
        }

        /// <summary>
        /// 证书类型
        /// </summary>
        public Cal2.DomainModel.TestConfiguration.BusinessType BusinessType
        {
            set { this.SetPropertyValue(ref this._BusinessType, value, () => this.BusinessType); }
            get { return this._BusinessType; }
        }
        private Cal2.DomainModel.TestConfiguration.BusinessType _BusinessType;

        /// <summary> 底层检测数据格式。</summary>
        public TestDataType DataFormat
        {
            // Keeps its default value when the source row has no data-format ID.
            get { return _DataFormat; }
            set { this.SetPropertyValue(ref this._DataFormat, value, () => this.DataFormat); }
        }
        private TestDataType _DataFormat;

        /// <summary> 是否启用了替换数据格式功能。</summary>
        public bool IsEnableChangeDataFormat
        {
            get { return _IsEnableChangeDataFormat; }
            set { SetPropertyValue(ref _IsEnableChangeDataFormat, value, () => IsEnableChangeDataFormat); }
        }
        private bool _IsEnableChangeDataFormat;
        

        /// <summary>
        /// 证书测试结果
        /// </summary>
        public CalibrationRecordTestItemStatus CertResult
        {
            set { this.SetPropertyValue(ref this._CertResult, value, () => this.CertResult); }
            get { return this._CertResult; }
        }
        private CalibrationRecordTestItemStatus _CertResult;

        /// <summary>
        /// 证书数据序列化
        /// </summary>
        public string CertDataXml
        {
            // Serialized certificate data kept as text. The constructor copies it verbatim and
            // nothing here parses it.
            set { this.SetPropertyValue(ref this._CertDataXml, value, () => this.CertDataXml); }
            get { return this._CertDataXml; }
        }
        private string _CertDataXml;

        /// <summary>
        /// 证书对应的检定记录
        /// </summary>
        public CalibrationRecord CalRecord
        {
            set { this.SetPropertyValue(ref this._CalRecord, value, () => this.CalRecord); }
            get { return this._CalRecord; }
        }
        private CalibrationRecord _CalRecord;

        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime? CertAuditDate
        {
            // The data constructor does not fill this property, so it stays null for certificates
            // built from CertificateData. CertAuditor and CertAuditStatus behave the same way.
            set;
            get;
        }

        /// <summary>
        /// 审核人
        /// </summary>
        public string CertAuditor
        {
            set;
            get;
        }

        /// <summary>
        /// 证书是否审核
        /// </summary>
        public bool? CertAuditStatus
        {
            get;
            set;
            
        }

        /// <summary>
        /// 数据是否同步
        /// </summary>
        public bool? CertDataSyncStatus
        {
            set;
            get;

        }

        /// <summary>
        /// 上传时间
        /// </summary>
        public DateTime? CertUploadDate
        {
            set;
            get;
        }

        /// <summary>
        /// 证书的备份地址
        /// </summary>
        public string CertBackupPath
        {
            set;
            get;
        }

        /// <summary>
        /// 原始记录文件地址
        /// </summary>
        public string RecordFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// 原始记录数据ID 。
        /// </summary>
        public string SourceDataID
        {
            get { return _SourceDataID; }
            set { SetPropertyValue(ref _SourceDataID, value, () => SourceDataID); }
        }
        string _SourceDataID;
    
        /// <summary>
        /// Leaves every property at its default, with SequenceNumber 0.
        /// </summary>
        public Certificate() { }

        /// <summary>
        /// Builds the certificate from a stored row and links it to the given record.
        /// BusinessTypeID is always parsed, while DataFormatID and CertResult are parsed only when
        /// present.
        /// </summary>
        public Certificate(CertificateData certData,CalibrationRecord record)
        {
            CertID = certData.CertID;
            CertNo = certData.CertNo;
            CertRemark = certData.CertRemark;
            BuildDate = certData.BuildDate;
            BuildOperator = certData.BuildOperator;
            BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Parse(certData.BusinessTypeID);

            // A null ID skips parsing and keeps the default DataFormat.
            if (certData.DataFormatID.HasValue) DataFormat = TestDataType.Parse(certData.DataFormatID.Value);

            UpdateDate = certData.UpdateDate;
            CalRecord = record;

            // A missing result becomes Unknown. Otherwise the stored number is cast to byte before
            // parsing.
            if (!certData.CertResult.HasValue)
                CertResult = CalibrationRecordTestItemStatus.Unknown;
            else
                CertResult = CalibrationRecordTestItemStatus.Parse((byte)certData.CertResult.Value);

            // The serialized data, sync status, upload date, backup path and source data ID are
            // copied as stored, without checks.
            CertDataXml = certData.CertDataXml;
            CertDataSyncStatus = certData.CertDataSyncStatus;
            CertUploadDate = certData.CertUploadDate;
            CertBackupPath = certData.CertBackupPath;
            SourceDataID = certData.SourceDataID;
        }


        /// <summary>
        /// Implements ISequencedObject and starts at 0.
        /// </summary>
        public int SequenceNumber
        {
            get
            {
                return _SequenceNumber;
            }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }
        private int _SequenceNumber = 0;

        /// <summary> 检定工作是否审批通过。</summary>
        public bool IsApproval()
        {
            // True only when the record has a result, the audit and approval statuses are both
            // non-null, and the auditor and approver names are both non-empty. A null CalRecord or
            // CalibrationInfo throws NullReferenceException on the first test.
            if (CalRecord.CalibrationInfo.CalibrationResult.HasResult == true && 
                CalRecord.CalibrationInfo.AuditStatus != null && 
                CalRecord.CalibrationInfo.ApprovalStatus != null && 
                string.IsNullOrEmpty(CalRecord.CalibrationInfo.Auditor) == false && 
                string.IsNullOrEmpty(CalRecord.CalibrationInfo.Approver) == false)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// A weaker test than IsApproval. It needs a result, a non-null audit status and a
        /// non-empty auditor name, and ignores the approval fields, so every record that passes
        /// IsApproval also passes this.
        /// </summary>
        public bool IsAudit()
        {
            if (CalRecord.CalibrationInfo.CalibrationResult.HasResult == true &&
                 CalRecord.CalibrationInfo.AuditStatus != null && string.IsNullOrEmpty(CalRecord.CalibrationInfo.Auditor) == false)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Reports only whether the linked record has a calibration result. It throws if CalRecord
        /// is null.
        /// </summary>
        public bool IsTestResult()
        {
            return CalRecord.CalibrationInfo.CalibrationResult.HasResult;
        }


    }
}
