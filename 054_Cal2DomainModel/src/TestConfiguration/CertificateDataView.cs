/*
 * Presents one calibration data or certificate row for list views, mixing persisted record columns
 * with unmapped, display-only properties. Nullable integer columns such as TestResult,
 * AsFoundResult and CertResult hold status IDs. Read-only wrappers turn those IDs back into
 * CalibrationRecordTestItemStatus values, and a missing value reads as Unknown. IsSelected, Status
 * and CertificateFilePath change through the base SetPropertyValue, while the mapped columns are
 * plain auto-properties. CreateFromCertificate builds a row from a Certificate and its
 * CalibrationRecord: it evaluates the as-found and as-left data and derives the overall result and
 * due date. It also writes that result and related flags back into the record's CalibrationInfo.
 */
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// Members marked NotMapped are left out of the database mapping; they are computed values, UI
    /// state or links to the loaded domain objects.
    /// </summary>
    public class CertificateDataView : SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// 记录编号
        /// </summary>
        public string DataID { get; set; }

        public string DataNumber { get; set; }

        public long UUTClassID { get; set; }

        public long UUTTypeID { get; set; }

        public long? UUTSubTypeID { get; set; }

        public string UUTConfigurationID { get; set; }

        public string SubScriptionSolutionID { get; set; }

        public string TestSolutionID { get; set; }

        public int? DataSource { get; set; }

        /// <summary>
        /// Holds a CalibrationRecordTestItemStatus StatusID; TestResultStatus reads and writes it
        /// as a status object.
        /// </summary>
        public int? TestResult { get; set; }

        /// <summary>
        /// Status IDs of the as-found and as-left evaluations. CreateFromCertificate stores
        /// NotCalibration's ID when a data set is absent or skipped, and AdjustType reads both.
        /// </summary>
        public int? AsFoundResult { get; set; }

        public int? AsLeftResult { get; set; }

        public DateTime? CreateDate { get; set; }

        public DateTime? UpdateDate { get; set; }

        public string Operator { get; set; }

        public string UUTID { get; set; }

        public string UUTFactoryNo { get; set; }

        public string UUTSampleNo { get; set; }

        public string UUTCustomNo { get; set; }

        public string DUTNo { get; set; }

        public string UUTName { get; set; }

        public string UUTModel { get; set; }

        public string UUTManufacturer { get; set; }

        /// <summary>
        /// CreateFromCertificate fills this from the same ConsignationNo as UUTCustomNo.
        /// </summary>
        public string OrderNo { get; set; }

        public string Customer { get; set; }

        public string Verifier { get; set; }

        public DateTime? CalDate { get; set; }

        public DateTime? DueDate { get; set; }

        public string Auditor { get; set; }

        public DateTime? AuditDate { get; set; }


        public string UUTRange { get; set; }

        public string UUTAccuracy { get; set; }

        public string UUTResolution { get; set; }

        public string ScheduleID { get; set; }

        public bool? IsDelete { get; set; }

        public bool? JJGCalibrationMode { get; set; }

        public string ReserveNoOne { get; set; }

        public string ReserveNoTwo { get; set; }

        public string TestBatchNo { get; set; }

        /// <summary>
        /// 标记是否为证书数据
        /// </summary>
        public bool IsCertificateData { get; set; }

        /// <summary>
        /// 证书标识编号
        /// </summary>
        public string CertID { get; set; }

        /// <summary>
        /// 证书编号
        /// </summary>
        public string CertNo { get; set; }

        /// <summary>
        /// 业务类型编号
        /// </summary>
        public int BusinessTypeID { get; set; }

        /// <summary>
        /// 数据格式引用编号
        /// </summary>
        public int? DataFormatID { get; set; }

        /// <summary>
        /// 制证员
        /// </summary>
        public string BuildOperator { get; set; }

        /// <summary>
        /// 证书备注
        /// </summary>
        public string CertRemark { get; set; }

        /// <summary>
        /// 证书结论
        /// </summary>
        public int? CertResult { get; set; }

        /// <summary>
        /// 制证日期
        /// </summary>
        public DateTime BuildDate { get; set; }

        /// <summary>
        /// 证书更新时间
        /// </summary>
        public DateTime CertUpdateDate { get; set; }

        public string UUTConfigurationName { get; set; }

        public bool? CertPrinted { get; set; }

        public bool? DataPrinted { get; set; }

        public bool? LabelPrinted { get; set; }

        public bool? SysTag1 { get; set; }

        public bool? SysTag2 { get; set; }

        public bool? SysTag3 { get; set; }

        public bool? SysTag4 { get; set; }

        public bool? SysTag5 { get; set; }

        public bool? UserTag1 { get; set; }

        public bool? UserTag2 { get; set; }

        public bool? UserTag3 { get; set; }

        public string CertBackupPath { get; set; }

        public string RecordBackupPath { get; set; }

        public string SourceDataID { get; set; }

        public string UUTConfigurationResxName { get; set; }

        public int? UUTConfigurationIndustryTypeID { get; set; }

        public string CalFee { get; set; }

        public string Approver { get; set; }

        public DateTime? ApprovalDate { get; set; }

        /// <summary>
        /// CreateFromCertificate sets this to true whenever Approver is non-empty.
        /// </summary>
        public bool? ApprovalStatus { get; set; }

        [NotMapped]
        public string BindingUUTConfigurationName { get; set; }

        public bool? AuditStatus { get; set; }

        public bool? UploadStatus { get; set; }

        public DateTime? UploadDate { get; set; }

        /// <summary>
        /// 数据是否同步到证书服务器
        /// </summary>
        public bool? CertDataSyncStatus { get; set; }

        /// <summary>
        /// 数据上传时间
        /// </summary>
        public DateTime? CertUploadDate { get; set; }

        /// <summary>
        /// Not stored in the database; it is the sequence position exposed through
        /// ISequencedObject.
        /// </summary>
        [NotMapped]
        public int SequenceNumber { get; set; }

        [NotMapped]
        public BusinessType BusinessType
        {
            get
            {
                // Re-parsed from BusinessTypeID on each read, so it follows any later change to
                // that ID.
                return BusinessType.Parse(BusinessTypeID);
            }
        }

        [NotMapped]
        public CalibrationRecordTestItemStatus TestResultStatus
        {
            get
            {
                if (!TestResult.HasValue)
                    return CalibrationRecordTestItemStatus.Unknown;
                // The stored int is cast to byte before parsing, so status IDs are expected to fit
                // in a byte.
                return CalibrationRecordTestItemStatus.Parse((byte)TestResult.Value);
            }
            set
            {
                // Setting stores only the StatusID, so Unknown is saved as its ID rather than as
                // null.
                TestResult = value.StatusID;
            }
        }

        [NotMapped]
        public CalibrationRecordTestItemStatus AsFoundTestResultStatus
        {
            get
            {
                // A missing as-found result reads as Unknown, as in TestResultStatus.
                if (!AsFoundResult.HasValue)
                    return CalibrationRecordTestItemStatus.Unknown;
                return CalibrationRecordTestItemStatus.Parse((byte)AsFoundResult.Value);
            }
        }

        [NotMapped]
        public CalibrationRecordTestItemStatus CertResultStatus
        {
            get
            {
                if (!CertResult.HasValue)
                    return CalibrationRecordTestItemStatus.Unknown;
                return CalibrationRecordTestItemStatus.Parse((byte)CertResult.Value);
            }
        }
        [NotMapped]
        public Wpf.ModuleBase.UUTType CurrentUUTType
        {
            get
            {
                // Looked up through the helper on every read; the long UUTTypeID is cast to int
                // for that call.
                return Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType((int)UUTTypeID);
            }
        }
        [NotMapped]
        public Wpf.ModuleBase.UUTType CurrentSubUUTType
        {
            get
            {
                // Returns null when there is no sub-type ID, so anything bound to it must allow a
                // null sub-type.
                if (!UUTSubTypeID.HasValue)
                    return null;
                else
                    return Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType((int)UUTSubTypeID.Value);
            }
        }
        /// <summary>
        /// Keeps the source Certificate when the row is built by CreateFromCertificate; otherwise
        /// it stays null.
        /// </summary>
        [NotMapped]
        public Certificate CertificateReference
        {
            get;
            set;
        } = null;

        private bool _IsSelected;
        [NotMapped]
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // Changes go through the base SetPropertyValue, as do Status and
                // CertificateFilePath, unlike the plain auto-properties above.
                SetPropertyValue(ref _IsSelected, value);
            }
        }

        private PrintWorkingStatus _Status;
        [NotMapped]
        public PrintWorkingStatus Status
        {
            get
            {
                return _Status;
            }
            set
            {
                SetPropertyValue(ref _Status, value);
            }
        }

        private string _CertificateFilePath;
        [NotMapped]
        public string CertificateFilePath
        {
            get
            {
                return _CertificateFilePath;
            }
            set
            {
                SetPropertyValue(ref _CertificateFilePath, value);
            }
        }
        [NotMapped]
        public string AdjustType
        {
            get
            {
                // A data set counts as present only when its result has a value other than
                // NotCalibration's ID. Both present gives the combined found/left label, one gives
                // its own label, and none gives an empty string. For example, AsFoundResult =
                // Pass's ID with AsLeftResult = NotCalibration's ID yields the as-found label.
                if (AsFoundResult.HasValue && AsFoundResult.Value != CalibrationRecordTestItemStatus.NotCalibration.StatusID &&
                    AsLeftResult.HasValue && AsLeftResult.Value != CalibrationRecordTestItemStatus.NotCalibration.StatusID)
                {
                    return Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATATYPE_ASFOUNDLEFTDATA");
                }
                else
                {
                    if (AsFoundResult.HasValue && AsFoundResult.Value != CalibrationRecordTestItemStatus.NotCalibration.StatusID)
                    {
                        return Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATATYPE_ASFOUNDDATA");
                    }
                    else if (AsLeftResult.HasValue && AsLeftResult.Value != CalibrationRecordTestItemStatus.NotCalibration.StatusID)
                    {
                        return Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATATYPE_ASLEFTDATA");
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
        }
        /// <summary>
        /// Builds a row from a certificate and its CalRecord, and also updates that record's
        /// CalibrationInfo (CalibrationResult, IsCalculation, NoPassContent) and possibly its
        /// CreateDate. The certificate, CalRecord, CalibrationInfo, UUTConfiguration and UUTInfo
        /// are dereferenced without checks. Only TestConfiguration, its TestSolution, SubUUTType
        /// and the two data sets are tested for null.
        /// </summary>
        public static CertificateDataView CreateFromCertificate(Calibration.Certificate certificate)
        {
            CertificateDataView certItemView = new CertificateDataView();
            certItemView.CertificateReference = certificate;
            certItemView.CertID = certificate.CertID;
            // The row's file path starts as the certificate's backup path, not the record's
            // RecordBackupPath.
            certItemView.CertificateFilePath = certificate.CertBackupPath;

            CalibrationRecord certRecord = certificate.CalRecord;
            certItemView.DataID = certRecord.RecordID;
            if (certRecord.TestConfiguration != null)
            {
                certItemView.SubScriptionSolutionID = certRecord.TestConfiguration.SubscribedTestSolutionID;
                if (certRecord.TestConfiguration.TestSolution != null)
                    certItemView.TestSolutionID = certRecord.TestConfiguration.TestSolution.ID;
            }
            certItemView.DataNumber = certRecord.CalibrationInfo.RecordNo;
            certItemView.BusinessTypeID = certRecord.CalibrationInfo.BusinessType.TypeID;
            certItemView.UUTClassID = certRecord.UUTConfiguration.UUTClassID;
            certItemView.UUTTypeID = certRecord.UUTConfiguration.UUTTypeID;
            if (certRecord.UUTInfo.SubUUTType != null)
                certItemView.UUTSubTypeID = certRecord.UUTInfo.SubUUTType.UUTTypeID;
            certItemView.UUTConfigurationID = certRecord.UUTConfiguration.ID;
            certItemView.ScheduleID = certRecord.UUTInfo.ScheduleID;
            certItemView.UUTID = certRecord.UUTInfo.UUTID;

            // isFoundTestResult stays true only if every evaluated data set passes, and
            // isCalAccuracy only if every evaluated set is valid. resultInfo gathers the localized
            // messages returned by the transfer helpers. If no data set is evaluated, both flags
            // stay true.
            bool isFoundTestResult = true;
            bool isCalAccuracy = true;
            string resultInfo = string.Empty;

            certItemView.CertNo = certRecord.CalibrationInfo.CertificateNo;
            if (certRecord.AsFoundData != null)
            {
                string enResultInfo = string.Empty;
                TestDataBase transTestData = certRecord.AsFoundData;
                // JJG and ISO17025 configurations evaluate the transformed data returned by the
                // matching helper, which may also return a message. Any other standard uses the
                // raw data, and enResultInfo stays empty.
                if (certRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    transTestData = TestDataToJJGDataTransferHelper.GetTransformTestData(certRecord.AsFoundData, certRecord.UUTConfiguration, out enResultInfo);
                else if (certRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                    transTestData = TestDataToISODataTransferHelper.GetTransformTestData(certRecord.AsFoundData, certRecord.UUTConfiguration, out enResultInfo);
                // The stored result comes from the evaluated data, not necessarily from
                // AsFoundData itself.
                certItemView.AsFoundResult = transTestData.TestResult.StatusID;
                // Each message is prefixed with a localized section heading and a CRLF, and the
                // as-left section is appended to the same string.
                if (!string.IsNullOrEmpty(enResultInfo))
                    resultInfo += Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA") + ":\r\n" + enResultInfo;
                if (!transTestData.IsValidData())
                    isCalAccuracy = false;
                if (transTestData.TestResult != CalibrationRecordTestItemStatus.Pass)
                    isFoundTestResult = false;
            }
            else
            {
                // With no as-found data the row records NotCalibration, which AdjustType treats as
                // absent.
                certItemView.AsFoundResult = CalibrationRecordTestItemStatus.NotCalibration.StatusID;
            }

            // A JJG record not in JJG calibration mode ignores as-left data even when it exists,
            // so that data affects neither flag.
            if ((certRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG && !certRecord.JJGCalibrationMode)
                || certRecord.AsLeftData == null)
            {
                certItemView.AsLeftResult = CalibrationRecordTestItemStatus.NotCalibration.StatusID;
            }
            else if (certRecord.AsLeftData != null)
            {
                string enResultInfo = string.Empty;
                TestDataBase transTestData = certRecord.AsLeftData;
                if (certRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    transTestData = TestDataToJJGDataTransferHelper.GetTransformTestData(certRecord.AsLeftData, certRecord.UUTConfiguration, out enResultInfo);
                else if (certRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                    transTestData = TestDataToISODataTransferHelper.GetTransformTestData(certRecord.AsLeftData, certRecord.UUTConfiguration, out enResultInfo);
                certItemView.AsLeftResult = transTestData.TestResult.StatusID;
                if (!string.IsNullOrEmpty(enResultInfo))
                    resultInfo += Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA") + ":\r\n" + enResultInfo;
                if (!transTestData.IsValidData())
                    isCalAccuracy = false;
                if (transTestData.TestResult != CalibrationRecordTestItemStatus.Pass)
                    isFoundTestResult = false;
            }

            // For example, as-found Pass with as-left Fail sets isFoundTestResult to false.
            // TestResult then comes from the record's CalibrationResult, or from AsFoundResult for
            // a JJG record outside JJG mode.
            if (isFoundTestResult)
            {
                certItemView.TestResult = CalibrationRecordTestItemStatus.Pass.StatusID;
            }
            else
            {
                // In this case only the as-found set was evaluated, so its result becomes the
                // overall one.
                if (certRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG && !certRecord.JJGCalibrationMode)
                {
                    certItemView.TestResult = certItemView.AsFoundResult;
                }
                else
                {
                    certItemView.TestResult = certRecord.CalibrationInfo.CalibrationResult.StatusID;
                }
            }
            // Writes the derived result back into the record. TestResult always has a value here,
            // because both branches above set it and AsFoundResult is set on every path.
            certRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.Parse((byte)certItemView.TestResult.Value);
            // IsCalculation is only ever raised here, never cleared, and NoPassContent is replaced
            // only when there is a message.
            if (isCalAccuracy)
                certRecord.CalibrationInfo.IsCalculation = true;
            if (!string.IsNullOrEmpty(resultInfo))
                certRecord.CalibrationInfo.NoPassContent = resultInfo;
            certItemView.UUTName = certRecord.UUTInfo.UUTName;
            certItemView.UUTFactoryNo = certRecord.UUTInfo.FactoryNo;
            certItemView.UUTCustomNo = certRecord.UUTInfo.ConsignationNo;
            certItemView.DUTNo = certRecord.UUTInfo.DUTNo;
            certItemView.UUTSampleNo = certRecord.UUTInfo.SampleNo;
            certItemView.ReserveNoOne = certRecord.UUTInfo.ReserveNoOne;
            certItemView.ReserveNoTwo = certRecord.UUTInfo.ReserveNoTwo;
            certItemView.OrderNo = certRecord.UUTInfo.ConsignationNo;
            certItemView.Customer = certRecord.UUTInfo.Customer;
            certItemView.UUTManufacturer = certRecord.UUTInfo.Manufacturer;
            certItemView.UUTModel = certRecord.UUTInfo.Model;
            certItemView.CalDate = certRecord.CalibrationInfo.CalibrationDate;
            // A due date is kept only when every evaluated data set passed; otherwise it is
            // cleared.
            if (isFoundTestResult)
                certItemView.DueDate = certRecord.CalibrationInfo.DueDate;
            else
                certItemView.DueDate = null;
            certItemView.Auditor = certRecord.CalibrationInfo.Auditor;
            certItemView.AuditDate = certRecord.CalibrationInfo.VerificationDate;
            certItemView.Verifier = certRecord.CalibrationInfo.Verifier;
            certItemView.DataSource = (int)certRecord.DataSource;
            certItemView.TestBatchNo = certRecord.TestBatchNo;
            certItemView.JJGCalibrationMode = certRecord.JJGCalibrationMode;
            certItemView.UUTRange = certRecord.UUTInfo.UUTRangeStr;
            certItemView.UUTAccuracy = certRecord.UUTInfo.AccuracyStr;
            certItemView.UUTResolution = certRecord.UUTInfo.ResolutionStr;
            certItemView.AuditStatus = certRecord.CalibrationInfo.AuditStatus;
            certItemView.UploadStatus = certRecord.CalibrationInfo.UploadStatus;
            certItemView.UploadDate = certRecord.CalibrationInfo.UploadDate;
            certItemView.Approver = certRecord.CalibrationInfo.Approver;
            certItemView.ApprovalDate = certRecord.CalibrationInfo.ApproveDate;
            // Approval is inferred from a non-empty approver name alone, regardless of
            // ApproveDate.
            certItemView.ApprovalStatus = string.IsNullOrEmpty(certItemView.Approver) ? false : true;
            // Only with no record ID do the record and the row get a creation time; otherwise the
            // row's CreateDate stays null. Each DateTime.Now call is read separately, so the two
            // values can differ slightly.
            if (string.IsNullOrEmpty(certItemView.DataID))
            {
                certRecord.CreateDate = DateTime.Now;
                certItemView.CreateDate = DateTime.Now;
            }
            // UpdateDate is always the build time, not a value taken from the record.
            certItemView.UpdateDate = DateTime.Now;
            certItemView.Operator = certRecord.Operator;
            certItemView.IsDelete = false;
            certItemView.CalFee = certRecord.CalibrationInfo.CalFee;
            certItemView.RecordBackupPath = certRecord.RecordBackupPath;
            // These replace the UploadDate and UploadStatus copied from CalibrationInfo above, so
            // the row keeps the record's own upload fields.
            certItemView.UploadDate=certRecord.UploadDate;
            certItemView.UploadStatus = certRecord.UploadStatus;
            return certItemView;
        }
    }

}
