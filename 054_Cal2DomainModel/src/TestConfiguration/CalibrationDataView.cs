/*
 * Defines a flattened, display-oriented copy of a calibration record, meant for lists where rows
 * can be selected, moved or copied. It drops the byte-array payloads and the Configuration object
 * of CalibrationData, and adds configuration names, a computed business type, a derived
 * adjustment-type label and lookups of the device type and subtype. Instances are normally built
 * by CreateFromCalibrationData, which copies a subset of fields one by one. Members it does not
 * set, such as the configuration names, industry type, Version, RecordFilePath and IsSelected,
 * must be filled in separately by the caller. The status getters and setters mirror those of
 * CalibrationData, so both classes translate codes the same way.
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
    public class CalibrationDataView : SimpleViewModel, ISequencedObject, ISelectedObject
    {

        #region 属性

        #region CalibrationData 属性

        public string DataID { get; set; }

        public string UUTID { get; set; }

        public string ScheduleID { get; set; }

        public string DataNumber { get; set; }

        public long UUTClassID { get; set; }

        public long UUTTypeID { get; set; }

        public long? UUTSubTypeID { get; set; }

        public string UUTConfigurationID { get; set; }

        public string SubScriptionSolutionID { get; set; }

        public string TestSolutionID { get; set; }

        public int? DataSource { get; set; }

        /// <summary>
        /// Raw result code behind TestResultStatus. CreateFromCalibrationData assigns it directly
        /// after the status, so the raw value is what the view ends up holding.
        /// </summary>
        public int? TestResult { get; set; }

        /// <summary>
        /// Together with AsLeftResult, this drives the AdjustType label.
        /// </summary>
        public int? AsFoundResult { get; set; }

        public int? AsLeftResult { get; set; }

        public DateTime? CreateDate { get; set; }

        public DateTime? UpdateDate { get; set; }

        public string Operator { get; set; }

        public DateTime? CalDate { get; set; }

        public DateTime? DueDate { get; set; }

        public string UUTFactoryNo { get; set; }

        public string UUTSampleNo { get; set; }

        public string UUTCustomNo { get; set; }


        public string DUTNo { get; set; }

        public string ReserveNoOne { get; set; }

        public string ReserveNoTwo { get; set; }

        public string UUTName { get; set; }

        public string UUTModel { get; set; }

        public string UUTManufacturer { get; set; }

        public string OrderNo { get; set; }

        public string Customer { get; set; }

        public string Verifier { get; set; }

        public string Auditor { get; set; }

        public DateTime? AuditDate { get; set; }

        public string UUTRange { get; set; }

        public string UUTAccuracy { get; set; }

        public string UUTResolution { get; set; }

        public bool? IsDelete { get; set; }

        public string TestBatchNo { get; set; }

        public bool? JJGCalibrationMode { get; set; }

        /// <summary>
        /// 是否是证书数据
        /// </summary>
        public bool IsCertificateData { get; set; }

        public bool? CertGenerated { get; set; }

        #endregion

        #region UUTConfiguration 属性
        /// <summary>
        /// 名称
        /// </summary>
        public string UUTConfigurationName { get; set; }

        /// <summary>
        /// 名称于单词资源类型名称
        /// </summary>
        public string UUTConfigurationResxName { get; set; }

        /// <summary>
        /// 绑定于数据视图的UUT配置方法名称
        /// </summary>
        [NotMapped]
        public string BindingUUTConfigurationName { get; set; }
        #endregion
        /// <summary>
        /// The audit, upload and approval flags are nullable, so null means the state was never
        /// recorded, which is distinct from false.
        /// </summary>
        public bool? AuditStatus { get; set; }

        public bool? UploadStatus { get; set; }

        public DateTime? UploadDate { get; set; }

        public string RecordBackupPath { get; set; }

        /// <summary>
        /// 委托单位工业分类 冗余  
        /// </summary>
        public int? UUTConfigurationIndustryTypeID { get; set; }

        public int? BusinessTypeID { get; set; }

        /// <summary>
        /// Computed on each read from BusinessTypeID and has no setter, so changing the business
        /// type means changing BusinessTypeID.
        /// </summary>
        public BusinessType BizType
        {
            get
            {
                // A record with no stored business type is treated as Verification. Any stored
                // number is handed to BusinessType.Parse.
                if (BusinessTypeID == null)
                    return BusinessType.Verification;
                else
                    return BusinessType.Parse(BusinessTypeID.Value);
            }

        }

        /// <summary>
        /// 证书编号
        /// </summary>
        public string CertNo { get; set; }

        /// <summary>
        /// 简单报告
        /// </summary>
        public string BriefReport { get; set; }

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
        #endregion

        #region 快捷导航

        /// <summary>
        /// In-memory list position. NotMapped keeps it out of persistence, and
        /// CreateFromCalibrationData carries over the source record's value.
        /// </summary>
        private int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue<int>(ref _SequenceNumber, value, "SequenceNumber"); }
        }
        #endregion

        #region 状态

        [NotMapped]
        public CalibrationRecordTestItemStatus TestResultStatus
        {
            get
            {
                // A missing code reads as Unknown, matching CalibrationData.TestResultStatus.
                if (TestResult == null) return CalibrationRecordTestItemStatus.Unknown;
                // The narrowing cast keeps only the low byte under the default unchecked context,
                // so 256 would parse as 0.
                return CalibrationRecordTestItemStatus.Parse((byte)TestResult.Value);
            }
            set
            {
                // A null value rewrites the current code unchanged. Otherwise the new status's
                // StatusID overwrites TestResult.
                TestResult = ((CalibrationRecordTestItemStatus?)value ?? TestResultStatus).StatusID;
            }
        }

        [NotMapped]
        public string TagOfCertGenerated
        {
            get
            {
                // Null and false both show the localized NO text. Only true shows YES.
                if (CertGenerated != null && CertGenerated.Value) return LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
                else return LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
            }
        }
        #endregion

        #region 导出证书使用字段
        /// <summary>
        /// Unlike its neighbours, this setter assigns the field directly instead of calling
        /// SetPropertyValue. The path is never filled by CreateFromCalibrationData.
        /// </summary>
        private string _RecordFilePath;
        [NotMapped]
        public string RecordFilePath
        {
            get { return _RecordFilePath; }
            set { _RecordFilePath = value; }
        }
        #endregion

        #region 选定记录移动和复制使用字段
        /// <summary>
        /// Selection flag used when moving or copying chosen records. It starts as false on every
        /// new view, because CreateFromCalibrationData does not set it.
        /// </summary>
        private bool _IsSelected;
        [NotMapped]
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue<bool>(ref _IsSelected, value, "IsSelected"); }
        }

        #endregion
        #region 手动输入的校准数据类型
        /// <summary>
        /// Classifies what kind of manually entered data the record carries. A result counts as
        /// present only when it is non-null and differs from NotCalibration.StatusID.
        /// </summary>
        [NotMapped]
        public string AdjustType
        {
            get
            {
                // Both results present wins first. For example, AsFound 2 and AsLeft 3, with
                // neither equal to NotCalibration, give the combined as-found/as-left label.
                if (AsFoundResult != null && AsFoundResult.Value != CalibrationRecordTestItemStatus.NotCalibration.StatusID && AsLeftResult != null &&
                    AsLeftResult.Value != CalibrationRecordTestItemStatus.NotCalibration.StatusID)
                {
                    return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATATYPE_ASFOUNDLEFTDATA");
                }
                else if (AsFoundResult != null && AsFoundResult.Value != CalibrationRecordTestItemStatus.NotCalibration.StatusID)
                {
                    // Reached when only the as-found result counts, for instance when AsLeftResult
                    // is null or equals NotCalibration.
                    return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATATYPE_ASFOUNDDATA");
                }
                else if (AsLeftResult != null && AsLeftResult.Value != CalibrationRecordTestItemStatus.NotCalibration.StatusID)
                {
                    // Reached when the as-found result is absent or NotCalibration but the as-left
                    // result counts.
                    return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATATYPE_ASLEFTDATA");
                }
                else
                {
                    // Neither result counts, so the label is empty instead of being a localized
                    // string.
                    return "";
                }
            }
        }

        [NotMapped]
        public ServiceConditionType UUTServiceCondition
        {
            get
            {
                // A missing ID reads as ServiceConditionType.Unknown.
                if (UUTServiceConditionID == null) return ServiceConditionType.Unknown;
                return ServiceConditionType.GetServiceConditionType(UUTServiceConditionID.Value);
            }
            set
            {
                // Storing value.ID means that assigning a condition whose ID is set overwrites any
                // UUTServiceConditionID assigned earlier.
                UUTServiceConditionID = value.ID;
            }
        }

        [NotMapped]
        public UUTType CurrentUUTType
        {
            get
            {
                // UUTTypeID is a long but the lookup takes an int. The unchecked cast keeps only
                // the low 32 bits of larger IDs.
                return UUTTypeHelper.GetUUTType((int)UUTTypeID);
            }
        }


        [NotMapped]
        public UUTType CurrentSubUUTType
        {
            get
            {
                // With no subtype the result is null instead of a lookup, so callers must check
                // for null.
                if (UUTSubTypeID == null) return null;
                return UUTTypeHelper.GetUUTSubType((int)UUTSubTypeID.Value);
            }
        }

        #endregion

        /// <summary>
        /// 从校准记录数据Entity对象构建CalibrationDataView对象
        /// </summary>
        /// <param name="calibrationData"></param>
        /// <returns></returns>
        public static CalibrationDataView CreateFromCalibrationData(CalibrationData calibrationData)
        {
            // The object initializer assigns in the order written. UUTServiceCondition runs after
            // UUTServiceConditionID and rewrites it with the condition's ID, so a null source ID
            // ends up as whatever ID ServiceConditionType.Unknown carries. TestResult is assigned
            // after TestResultStatus, so the raw source code is kept as-is. A null calibrationData
            // throws NullReferenceException on the first member access.
            CalibrationDataView view = new CalibrationDataView()
            {
                DataID = calibrationData.DataID,
                DataNumber = calibrationData.DataNumber,
                CertNo = calibrationData.CertNo,
                UUTID = calibrationData.UUTID,
                UUTFactoryNo = calibrationData.UUTFactoryNo,
                UUTSampleNo = calibrationData.UUTSampleNo,
                UUTCustomNo = calibrationData.UUTCustomNo,
                DUTNo = calibrationData.DUTNo,
                OrderNo = calibrationData.OrderNo,
                ReserveNoOne = calibrationData.ReserveNoOne,
                ReserveNoTwo = calibrationData.ReserveNoTwo,
                UUTName = calibrationData.UUTName,
                UUTModel = calibrationData.UUTModel,
                Customer = calibrationData.Customer,
                UUTManufacturer = calibrationData.UUTManufacturer,
                UUTRange = calibrationData.UUTRange,
                UUTAccuracy = calibrationData.UUTAccuracy,
                UUTResolution = calibrationData.UUTResolution,
                UUTOutputRange = calibrationData.UUTOutputRange,
                CalFee = calibrationData.CalFee,
                UUTInstallMode = calibrationData.UUTInstallMode,
                UUTInstallLocation = calibrationData.UUTInstallLocation,
                UUTConnectionType = calibrationData.UUTConnectionType,
                UUTOtherInformation = calibrationData.UUTOtherInformation,
                CalTaskID = calibrationData.CalTaskID,
                UUTServiceConditionID = calibrationData.UUTServiceConditionID,
                UUTServiceCondition = calibrationData.UUTServiceCondition,
                BusinessTypeID = calibrationData.BusinessTypeID,
                TestResultStatus = calibrationData.TestResultStatus,
                ScheduleID = calibrationData.ScheduleID,
                TestBatchNo = calibrationData.TestBatchNo,
                JJGCalibrationMode = calibrationData.JJGCalibrationMode,

                UUTClassID = calibrationData.UUTClassID,
                UUTTypeID = calibrationData.UUTTypeID,
                UUTSubTypeID = calibrationData.UUTSubTypeID,
                UUTConfigurationID = calibrationData.UUTConfigurationID,
                SubScriptionSolutionID = calibrationData.SubScriptionSolutionID,
                TestSolutionID = calibrationData.TestSolutionID,

                DataSource = calibrationData.DataSource,
                TestResult = calibrationData.TestResult,
                AsFoundResult = calibrationData.AsFoundResult,
                AsLeftResult = calibrationData.AsLeftResult,
                
                Operator = calibrationData.Operator,
                Verifier = calibrationData.Verifier,
                Auditor = calibrationData.Auditor,
                Approver = calibrationData.Approver,

                
                CreateDate = calibrationData.CreateDate,
                UpdateDate = calibrationData.UpdateDate,
                CalDate = calibrationData.CalDate,
                DueDate = calibrationData.DueDate,
                AuditDate = calibrationData.AuditDate,
                AuditStatus = calibrationData.AuditStatus,
                ApprovalDate = calibrationData.ApprovalDate,
                ApprovalStatus = calibrationData.ApprovalStatus,
                UploadStatus = calibrationData.UploadStatus,
                UploadDate = calibrationData.UploadDate,
                SequenceNumber = calibrationData.SequenceNumber,

                IsDelete = calibrationData.IsDelete,

                IsCertificateData = calibrationData.IsCertificateData,
                CertGenerated = calibrationData.CertGenerated,

                RecordBackupPath = calibrationData.RecordBackupPath,
                BriefReport = calibrationData.BriefReport
            };

            // The returned view shares the string references of the source, but later changes to
            // the source's value-type fields are not reflected here.
            return view;
        }
    }
}
