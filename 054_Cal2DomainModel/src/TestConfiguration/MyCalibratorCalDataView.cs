/*
 * A flattened, read-only view of one calibration data record, listed in a data grid that supports
 * sequencing and selection. Most members are plain auto-properties that raise no change
 * notification. Only SequenceNumber and IsSelected notify. The [NotMapped] members are left out of
 * the entity mapping. They turn stored numeric codes into domain status objects and localized
 * display text.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Core.Interfaces;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;


namespace Cal2.DomainModel.TestConfiguration
{
	public class MyCalibratorCalDataView : SimpleViewModel, ISequencedObject, ISelectedObject
	{
		public string DataID { get; set; }

		public string UUTID { get; set; }

		public string ScheduleID { get; set; }

		public string DataNumber { get; set; }

		public long UUTClassID { get; set; }

		public long UUTTypeID { get; set; }

		public string UUTConfigurationID { get; set; }

		public string SubScriptionSolutionID { get; set; }

		public string TestSolutionID { get; set; }

		public int? DataSource { get; set; }

		public int? TestResult { get; set; }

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

		public bool IsCertificateData { get; set; }

		public bool? CertGenerated { get; set; }

		public string UUTConfigurationName { get; set; }

		public string UUTConfigurationResxName { get; set; }

		/// <summary>
		/// A display name set by the UI, not read from storage.
		/// </summary>
		[NotMapped]
		public string BindingUUTConfigurationName { get; set; }

		public bool? AuditStatus { get; set; }

		public bool? UploadStatus { get; set; }

		public DateTime? UploadDate { get; set; }

		public string RecordBackupPath { get; set; }

		public int? UUTConfigurationIndustryTypeID { get; set; }

		public int? BusinessTypeID { get; set; }

		/// <summary>
		/// A missing BusinessTypeID counts as Verification. Any other value is resolved by
		/// BusinessType.Parse.
		/// </summary>
		public BusinessType BizType
		{
			get
			{
				if (!BusinessTypeID.HasValue)
					return BusinessType.Verification;

				return BusinessType.Parse(BusinessTypeID.Value);
			}
		}

		public string CertNo { get; set; }

		public string CalFee { get; set; }

		public string CalTaskID { get; set; }

		public string Approver { get; set; }

		public DateTime? ApprovalDate { get; set; }

		public bool? ApprovalStatus { get; set; }

		public string NewUserID { get; set; }

		/// <summary>
		/// This is non-nullable, so an unset value reads as DateTime.MinValue.
		/// </summary>
		public DateTime AddQueueTime { get; set; }

		[NotMapped]
		public int SequenceNumber
		{
			get { return _SequenceNumber; }
			set { SetPropertyValue<int>(ref _SequenceNumber, value, "SequenceNumber"); }
		}

		private int _SequenceNumber;

		[NotMapped]
		public CalibrationRecordTestItemStatus TestResultStatus
		{
			get
			{
				// A null TestResult is reported as Unknown, without calling Parse.
				if (!TestResult.HasValue)
					return CalibrationRecordTestItemStatus.Unknown;

				// The byte cast keeps the low eight bits in the default unchecked context, so 256
				// would be parsed as 0.
				return CalibrationRecordTestItemStatus.Parse((byte)(TestResult.Value));
			}
			set
			{
				// Assigning null is ignored, and TestResult keeps its old value. No notification
				// is raised, because TestResult is a plain property.
				if (value != null)
					TestResult = value.StatusID;
			}
		}

		[NotMapped]
		public string TagOfCertGenerated
		{
			// Only true shows "yes". Both false and null show "no".
			get { return CertGenerated == true ? LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES") : LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"); }
		}

		private bool _IsSelected;

		[NotMapped]
		public bool IsSelected
		{
			get { return _IsSelected; }
			set { SetPropertyValue<bool>(ref _IsSelected, value, "IsSelected"); }
		}

		/// <summary>
		/// 校准与示值  检测  检定数据的类型
		/// </summary>
		[NotMapped]
		public string AdjustType
		{
			get
			{
				// A side counts as present when its result is non-null and not NotCalibration.
				// Both sides present gives the as-found/left text. If only AsFound is present, the
				// result is the as-found text. For example, AsFound set to NotCalibration with
				// AsLeft present gives the as-left text. If neither is present, the result is an
				// empty string.
				if (AsFoundResult != null && AsFoundResult != CalibrationRecordTestItemStatus.NotCalibration.StatusID &&
					AsLeftResult != null && AsLeftResult != CalibrationRecordTestItemStatus.NotCalibration.StatusID)
				{
					return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATATYPE_ASFOUNDLEFTDATA");
				}
				else if (AsFoundResult != null && AsFoundResult != CalibrationRecordTestItemStatus.NotCalibration.StatusID)
				{
					return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATATYPE_ASFOUNDDATA");
				}
				else if (AsLeftResult != null && AsLeftResult != CalibrationRecordTestItemStatus.NotCalibration.StatusID)
				{
					return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATATYPE_ASLEFTDATA");
				}
				else
				{
					return "";
				}
			}
		}

	}
}
