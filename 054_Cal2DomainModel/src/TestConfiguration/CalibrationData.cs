/*
 * Holds one calibration record as a flat set of mostly nullable columns, plus a few computed
 * properties marked NotMapped so that Entity Framework leaves them out of the table. Raw stored
 * codes (TestResult, UUTServiceConditionID, CertGenerated) are turned into status objects or
 * localized text each time they are read, and the status setters write codes back, so a wrapper
 * and its backing code cannot drift apart. SequenceNumber and Configuration write through the base
 * class's SetPropertyValue. Every other property is a plain auto-property.
 * CalibrationDataView.CreateFromCalibrationData copies a subset of these members into a lighter
 * view object.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;
using System.Xml.Serialization;

using Cal2.Util;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;


namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 校准记录数据
    /// </summary>
    public class CalibrationData : SimpleViewModel, ISequencedObject
    {

        public string DataID {get;set;}

        public string DataNumber { get; set; }

        public long UUTClassID { get; set; }

        public long UUTTypeID { get; set; }

        public long? UUTSubTypeID { get; set; }

        public string UUTConfigurationID { get; set; }

        public string SubScriptionSolutionID { get; set; }

        public string TestSolutionID { get; set; }

        public int? DataSource { get; set; }

        /// <summary>
        /// Raw numeric result code. Read and write it through TestResultStatus to work with the
        /// status object instead of the number.
        /// </summary>
        public int? TestResult { get; set; }

        public byte[] UUTInfo { get; set; }

        public byte[] CalInfo { get; set; }

        public byte[] AsFoundData { get; set; }

        public byte[] AsLeftData { get; set; }

        /// <summary>
        /// AsFoundResult and AsLeftResult hold codes comparable with
        /// CalibrationRecordTestItemStatus.StatusID, which CalibrationDataView.AdjustType tests
        /// against NotCalibration.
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

        public bool? CertGenerated { get; set; }

        public bool? IsDelete { get; set; }

        public bool? JJGCalibrationMode { get; set; }

        public string ReserveNoOne { get; set; }

        public string ReserveNoTwo { get; set; }

        public string TestBatchNo { get; set; }

        public bool IsCertificateData { get; set; }

        public bool? AuditStatus { get; set; }

        public bool? UploadStatus { get; set; }

        public DateTime? UploadDate { get; set; }

        public string RecordBackupPath { get; set; }

        public int? BusinessTypeID { get; set; }

        public string CertNo { get; set; }

        public string BriefReport { get; set; }

        public string CertDataXml { get; set; }

        public bool? CertDataSyncStatus { get; set; }

        public string CalFee { get; set; }

        public string CalTaskID { get; set; }

        public string Approver { get; set; }

        public DateTime? ApprovalDate { get; set; }

        public bool? ApprovalStatus { get; set; }

        public string UUTOutputRange { get; set; }

        public int? UUTServiceConditionID { get; set; }

        public string UUTInstallMode { get; set; }

        public string UUTInstallLocation { get; set; }

        public string UUTConnectionType { get; set; }

        public string UUTOtherInformation { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// 数据是否已经打印
        /// </summary>
        public bool? DataPrinted { get; set; }

        /// <summary>
        /// 证书是否已经打印
        /// </summary>
        public bool? CertPrinted { get; set; }

        /// <summary>
        /// 标签是否已经打印
        /// </summary>
        public bool? LabelPrinted { get; set; }
        #region 快捷导航

        /// <summary>
        /// Backing field for a position that exists only in memory. NotMapped keeps it out of the
        /// database, yet CalibrationDataView.CreateFromCalibrationData still copies it across.
        /// </summary>
        private int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue<int>(ref _SequenceNumber, value, "SequenceNumber"); }
        }
        #endregion
        #region 配置文件信息

        /// <summary>
        /// Unlike the other entity columns, this navigation-style property writes through
        /// SetPropertyValue. It carries no NotMapped attribute and is not copied into
        /// CalibrationDataView.
        /// </summary>
        private UUTConfiguration _Configuration;
        public UUTConfiguration Configuration
        {
            get { return _Configuration; }
            set { SetPropertyValue<UUTConfiguration>(ref _Configuration, value, "Configuration"); }
        }
        #endregion
        #region 状态

        [NotMapped]
        public CalibrationRecordTestItemStatus TestResultStatus
        {
            get
            {
                // A missing code maps to the Unknown status instead of being parsed.
                if (TestResult == null) return CalibrationRecordTestItemStatus.Unknown;
                // The int is narrowed to a byte before parsing. Under the default unchecked
                // context only the low 8 bits survive, so a stored 300 would be parsed as 44.
                return CalibrationRecordTestItemStatus.Parse((byte)TestResult.Value);
            }
            set
            {
                // When value is null the current TestResultStatus is read back, which writes the
                // existing code again and leaves TestResult unchanged. Otherwise value's StatusID
                // replaces the code.
                TestResult = ((CalibrationRecordTestItemStatus?)value ?? TestResultStatus).StatusID;
            }
        }

        [NotMapped]
        public string TagOfCertGenerated
        {
            get 
            {
                // Both null and false yield the localized NO text. Only an explicit true yields
                // YES.
                if (CertGenerated != null && CertGenerated.Value) return LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
                else return LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
            }
        }

        [NotMapped]
        public ServiceConditionType UUTServiceCondition
        {
            get
            {
                // A missing ID maps to ServiceConditionType.Unknown instead of being looked up.
                if(UUTServiceConditionID == null) return ServiceConditionType.Unknown;
                return ServiceConditionType.GetServiceConditionType(UUTServiceConditionID.Value);
            }
            set
            {
                // Only the ID is kept, so a read after this call looks the type up again by that
                // ID.
                UUTServiceConditionID = value.ID;
            }
        }
        #endregion
    }
}
