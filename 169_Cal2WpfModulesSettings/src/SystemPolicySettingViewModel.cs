/*
 * Backs the system-policy settings dialog. It loads the global system policy into editable
 * properties on a background thread, lets the view change them, and on OK writes them back into
 * the GlobalParam singleton and persists them. The constructor creates the option lists and
 * commands, then starts Refresh, which calls GlobalParamDAO.LoadSystemPolicy and copies each
 * GlobalParam value into this model. Nested settings objects are copied into fresh instances, so
 * edits do not touch GlobalParam before saving. OK runs Save, which validates the auto-lock time,
 * copies every property back, persists, logs and closes with a true result; Cancel closes with
 * false and writes nothing.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.SecurityControl;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.FaceRecognition;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Selbera.Domain;
using Unit = Cal2.MetrologyBase.Unit;

namespace Cal2.Wpf.Modules.Settings
{
    /// <summary>
    /// Each settable property stores into its backing field through SetPropertyValue, which raises
    /// change notification. A few setters add side effects: the business-type flags keep
    /// CheckedBusinessTypeList in step, the three lock parts rebuild the lock prompt, and the
    /// face-recognition flag checks its prerequisites before accepting true.
    /// </summary>
    public class SystemPolicySettingViewModel : ViewModel
    {
        #region 字段
        /// <summary>
        /// Filled by MEF composition through the Import attribute; until the model is composed it
        /// holds the null it is initialised with.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// This model's own copy of the profile display settings. Refresh builds it as a new
        /// instance, and Save copies the three business-type flags into it before assigning it to
        /// GlobalParam.
        /// </summary>
        private ProfileParameterDisplaySetting _ProfileParameterDisplay;
        /// <summary>
        /// The three show flags start true and are replaced from the loaded profile in
        /// InitializeCheckedBusinessTypeList; after that, each true flag has a matching entry in
        /// _CheckedBusinessTypeList.
        /// </summary>
        private bool _IsShowVerification = true;
        private bool _IsShowCalibration = true;
        private bool _IsShowTest = true;
        private bool _IsSameAsAddedDutList = false;
        /// <summary>
        /// Holds one BusinessType entry per enabled show flag. AllowChangeBusinessTypeList uses its
        /// count to refuse clearing the last one.
        /// </summary>
        private ObservableCollection<BusinessType> _CheckedBusinessTypeList;
        private List<Unit> _TemperatureUnitList;
        private Unit _AmbientTemperatureUnit;
        private List<ServiceConditionType> _ServiceConditionList;
        private ServiceConditionType _DefaultServiceCondition;
        private bool _IsUseSpecificFieldAsRecordNo;
        /// <summary>
        /// Refresh places only number settings whose IsUsing is true here, and the
        /// IsUseSpecificFieldAsRecordNo setter picks its fallback selection from this list.
        /// </summary>
        private ObservableCollection<NumberSetting> _RecordNoFields;
        private NumberSetting _SelectedRecordNoField;
        private bool _IsOnlyNewTempUUTInTestCenter;
        private bool _IsUseRecordNoAsCertNo;
        private bool _UserDataIsolation;
        private bool _IsEnableReferenceUnnecessary;
        private bool _IsNoSupportMultiIndustryStandard;
        private bool _CalDateOnlyToadyOrLater;
        private bool _IsCurrentDateAsReciveDate;
        private bool _AutoSaveTextCalData;
        private List<string> _CertificateMsgFormatList;
        private string _SelectedCertificateMsgFormat;
        private bool _IsCalibrationMode;
        private bool _IsEnableEditCalDataInDataCenter;
        private ApprovalModel _ApprovalModel;
        private bool _IsEnableBlankTemplate;
        private bool _IsEnableRePrintingRecord;
        private bool _IsEnableRePrintingCert;
        private bool _IsProtectExcelWorksheet;
        private string _PasswordOfProtectingExcelWorksheet = "";
        private bool _IsEnableSelfLogs;
        private bool _IsEnableLockWindows;
        /// <summary>
        /// The lock time is kept as three separate parts for editing. Save recombines them into
        /// seconds, and GetAutoLockTimer splits the stored seconds back into parts.
        /// </summary>
        private int _LockTimerHour;
        private int _LockTimerMinute;
        private int _LockTimerSecond;
        /// <summary>
        /// Rebuilt from a localized format string whenever any of the three lock parts actually
        /// changes.
        /// </summary>
        private string _AutoLockSettingPrompt;
        /// <summary>
        /// This model's copy of the password rules, filled field by field in Refresh so that edits
        /// stay local until Save.
        /// </summary>
        private PasswordSecuritySettings _PasswordSecurity;
        /// <summary>
        /// True while Refresh is loading on its background thread; its finally block resets it.
        /// </summary>
        private bool _IsWaittingStatus;
        private bool _IsPermitRevokeAudit;
        private bool _IsPermitRevokeApprove;
        private bool _IsAllowSelectAuditUser;
        private bool _IsOnlyExporPDF;
        private bool _IsOnlyAdminManageDatabase;
        private bool _NotAllowOprExportPrintReport;
        private bool _OnlyAuditedReportCanExportPrint;

        private bool _AllowNotCalculateCalibrationCycle;
        private bool _AllowEmptyRecordNumber;
        private bool _IsEnableRecordID;
        private bool _CalibrationFinishStatusEditable;
        private bool _IsFaceRecognitionEnabled;
        /// <summary>
        /// Loaded in Refresh but not written back by Save; it only controls whether the
        /// face-recognition option is offered in the view.
        /// </summary>
        private bool _IsShowFaceRecognitionEnabled;
        private bool _IsShowErrorLineDataLable;

        private bool _IsShowSupplyBlowdownConfig;
        private bool _IsBackupTimeOnlyDisplayDate;
        private bool _IsCertIndependentAudit;
        private bool _AllowAuditorSame = false;
        #endregion

        #region 属性
        /// <summary>获取或设置OK命令.</summary>
        public IDelegateCommand OKCommand { get; private set; }
        /// <summary>获取或设置Cancel命令..</summary>
        public IDelegateCommand CancelCommand { get; private set; }
        /// <summary>获取或设置设置窗口的标题.</summary>
        public string Title { get; set; }

        /// <summary>获取或设置配置参数显示设定.</summary>
        public ProfileParameterDisplaySetting ProfileParameterDisplay
        {
            get { return _ProfileParameterDisplay; }
            // Replacing the whole object does not update the three show flags.
            // InitializeCheckedBusinessTypeList reads them once, right after Refresh assigns this
            // property.
            set { SetPropertyValue(ref _ProfileParameterDisplay, value, () => ProfileParameterDisplay); }
        }

        /// <summary> 获取或设置 最终选择作为业务类型独显地支持业务类型集合.</summary>
        public ObservableCollection<BusinessType> CheckedBusinessTypeList
        {
            // Returns the live collection that the flag setters add to and remove from. The whole
            // collection is only replaced in InitializeCheckedBusinessTypeList.
            get { return _CheckedBusinessTypeList; }
            set { SetPropertyValue(ref _CheckedBusinessTypeList, value, () => CheckedBusinessTypeList); }
        }

        /// <summary>
        /// 是否显示"是/否"的选项 — 验证。
        /// </summary>
        public bool IsShowVerification
        {
            get { return _IsShowVerification; }
            set
            {
                // Refuses to clear the flag when it is the last enabled business type. On refusal,
                // neither the backing field nor the list changes.
                if (AllowChangeBusinessTypeList(value))
                {
                    SetPropertyValue(ref _IsShowVerification, value, () => IsShowVerification);
                    // Keeps CheckedBusinessTypeList in step with the flag: clearing it removes the
                    // Verification entry, and setting it adds the entry.
                    if (!value)
                    {
                        CheckedBusinessTypeList.Remove(BusinessType.Verification);
                    }
                    else
                    {
                        CheckedBusinessTypeList.Add(BusinessType.Verification);
                    }
                }
                return;
            }
        }

        /// <summary>
        /// 是否显示"是/否"的选项 — 校准。
        /// </summary>
        public bool IsShowCalibration
        {
            get { return _IsShowCalibration; }
            set
            {
                // Same guard and list upkeep as IsShowVerification, applied to the Calibration
                // entry.
                if (AllowChangeBusinessTypeList(value))
                {
                    SetPropertyValue(ref _IsShowCalibration, value, () => IsShowCalibration);
                    if (!value)
                    {
                        CheckedBusinessTypeList.Remove(BusinessType.Calibration);
                    }
                    else
                    {
                        CheckedBusinessTypeList.Add(BusinessType.Calibration);
                    }
                }

                return;
            }
        }

        /// <summary>
        /// 是否显示"是/否"的选项 — 测试。
        /// </summary>
        public bool IsShowTest
        {
            get { return _IsShowTest; }
            set
            {
                // Same guard and list upkeep as IsShowVerification, applied to the Test entry.
                if (AllowChangeBusinessTypeList(value))
                {
                    SetPropertyValue(ref _IsShowTest, value, () => IsShowTest);
                    if (!value)
                    {
                        CheckedBusinessTypeList.Remove(BusinessType.Test);
                    }
                    else
                    {
                        CheckedBusinessTypeList.Add(BusinessType.Test);
                    }
                }
                return;
            }
        }

        /// <summary>
        /// 获取或设置温度数据的单位列表。
        /// </summary>
        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            // The unit list comes from Unit.GetTemperatureUnits in the constructor. Refresh and
            // Save only move AmbientTemperatureUnit between this model and GlobalParam.
            set { SetPropertyValue(ref _TemperatureUnitList, value, () => TemperatureUnitList); }
        }

        /// <summary>
        /// 获取或设置检测环境温度的单位。
        /// </summary>
        public Unit AmbientTemperatureUnit
        {
            get { return _AmbientTemperatureUnit; }
            set { SetPropertyValue(ref _AmbientTemperatureUnit, value, () => AmbientTemperatureUnit); }
        }

        /// <summary>
        /// 获取或设置养护条件类型的列表。
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            // Filled once in the constructor from ServiceConditionType.GetServiceConditionType.
            // DefaultServiceCondition is loaded from and saved to GlobalParam on its own.
            set { SetPropertyValue(ref _ServiceConditionList, value, () => ServiceConditionList); }
        }

        /// <summary>
        /// 获取或设置默认的养护条件。
        /// </summary>
        public ServiceConditionType DefaultServiceCondition
        {
            get { return _DefaultServiceCondition; }
            set { SetPropertyValue(ref _DefaultServiceCondition, value, () => DefaultServiceCondition); }
        }

        /// <summary>
        /// 获取或设置一个值是否使用指定的字段作为编号。
        /// </summary>
        public bool IsUseSpecificFieldAsRecordNo
        {
            get { return _IsUseSpecificFieldAsRecordNo; }
            set
            {
                SetPropertyValue(ref _IsUseSpecificFieldAsRecordNo, value, () => IsUseSpecificFieldAsRecordNo);
                // When the option is turned on and the current selection is not in RecordNoFields,
                // the first field is selected instead. For example, with fields A and B and a null
                // selection, Contains fails and A becomes selected; with an empty list the
                // selection is left unchanged.
                if (_IsUseSpecificFieldAsRecordNo)
                {
                    if (RecordNoFields.Count > 0 && !RecordNoFields.Contains(SelectedRecordNoField))
                    {
                        SelectedRecordNoField = RecordNoFields.First();
                    }
                }
            }
        }

        /// <summary>
        /// 编号字段列表。
        /// </summary>
        public ObservableCollection<NumberSetting> RecordNoFields
        {
            get { return _RecordNoFields; }
            set { SetPropertyValue(ref _RecordNoFields, value, () => RecordNoFields); }
        }

        /// <summary>
        /// 选中的记录编号字段。
        /// </summary>
        public NumberSetting SelectedRecordNoField
        {
            get { return _SelectedRecordNoField; }
            // Save stores only the ID of this field, or -1 when it is null.
            set { SetPropertyValue(ref _SelectedRecordNoField, value, () => SelectedRecordNoField); }
        }

        /// <summary>
        /// 获取或设置一个值是否选择只新建临时被检对象。
        /// </summary>
        public bool IsOnlyNewTempUUTInTestCenter
        {
            get { return _IsOnlyNewTempUUTInTestCenter; }
            set { SetPropertyValue(ref _IsOnlyNewTempUUTInTestCenter, value, () => IsOnlyNewTempUUTInTestCenter); }
        }

        /// <summary>
        /// 获取或设置一个值记录编号等于证书编号。
        /// </summary>
        public bool IsUseRecordNoAsCertNo
        {
            get { return _IsUseRecordNoAsCertNo; }
            set { SetPropertyValue(ref _IsUseRecordNoAsCertNo, value, () => IsUseRecordNoAsCertNo); }
        }

        /// <summary>
        /// 获取或设置一个值是否启用用户数据隔离。
        /// </summary>
        public bool UserDataIsolation
        {
            get { return _UserDataIsolation; }
            set { SetPropertyValue(ref _UserDataIsolation, value, () => UserDataIsolation); }
        }

        /// <summary>
        /// 获取或设置是否允许使用不原件进行数据校准。
        /// </summary>
        public bool IsEnableReferenceUnnecessary
        {
            get { return _IsEnableReferenceUnnecessary; }
            set { SetPropertyValue(ref _IsEnableReferenceUnnecessary, value, () => IsEnableReferenceUnnecessary); }
        }

        /// <summary>
        /// 是否支持多工业规范
        /// </summary>
        public bool IsNoSupportMultiIndustryStandard
        {
            get { return _IsNoSupportMultiIndustryStandard; }
            set { SetPropertyValue(ref _IsNoSupportMultiIndustryStandard, value, () => IsNoSupportMultiIndustryStandard); }
        }

        /// <summary>
        /// 获取或设置能够选择校准时间的类型。
        /// </summary>
        public bool CalDateOnlyToadyOrLater
        {
            get { return _CalDateOnlyToadyOrLater; }
            set { SetPropertyValue(ref _CalDateOnlyToadyOrLater, value, () => CalDateOnlyToadyOrLater); }
        }

        /// <summary>
        /// 获取或设置能够接受日期作为当前日期类型。
        /// </summary>
        public bool IsCurrentDateAsReciveDate
        {
            get { return _IsCurrentDateAsReciveDate; }
            set { SetPropertyValue(ref _IsCurrentDateAsReciveDate, value, () => IsCurrentDateAsReciveDate); }
        }

        /// <summary>
        /// 标准器所选即已选
        /// </summary>
        public bool IsSameAsAddedDutList
        {
            get { return _IsSameAsAddedDutList; }
            set { SetPropertyValue(ref _IsSameAsAddedDutList, value, () => IsSameAsAddedDutList); }
        }

        /// <summary>
        /// 获取或设置能够自然保存的数据校准类型。
        /// </summary>
        public bool AutoSaveTextCalData
        {
            get { return _AutoSaveTextCalData; }
            set { SetPropertyValue(ref _AutoSaveTextCalData, value, () => AutoSaveTextCalData); }
        }

        /// <summary>
        /// 获取或设置证书信息格式类型的列表。
        /// </summary>
        public List<string> CertificateMsgFormatList
        {
            get { return _CertificateMsgFormatList; }
            set { SetPropertyValue(ref _CertificateMsgFormatList, value, () => CertificateMsgFormatList); }
        }

        /// <summary>
        /// 获取或设置选择的证书信息格式。
        /// </summary>
        public string SelectedCertificateMsgFormat
        {
            get { return _SelectedCertificateMsgFormat; }
            set { SetPropertyValue(ref _SelectedCertificateMsgFormat, value, () => SelectedCertificateMsgFormat); }
        }

        /// <summary>
        /// 动态控制控件显示与否
        /// </summary>
        public Visibility DefaultBizTypeVisibility
        {
            get
            {
                // Visible only when the product's company equals one specific CompanyName value.
                // The same comparison drives the other company-based visibility properties below.
                return ACalProductInfo.Company == CompanyName.巽航 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 获取或设置标识是否为计量管理模式。
        /// </summary>
        public bool IsCalibrationMode
        {
            get { return _IsCalibrationMode; }
            set { SetPropertyValue(ref _IsCalibrationMode, value, () => IsCalibrationMode); }
        }

        /// <summary>
        /// 获取或设置是否允许在数据中心编辑校准数据。
        /// </summary>
        public bool IsEnableEditCalDataInDataCenter
        {
            get { return _IsEnableEditCalDataInDataCenter; }
            set { SetPropertyValue(ref _IsEnableEditCalDataInDataCenter, value, () => IsEnableEditCalDataInDataCenter); }
        }

        /// <summary>
        /// 获取或设置审批的方式。
        /// </summary>
        public ApprovalModel ApprovalModel
        {
            get { return _ApprovalModel; }
            set { SetPropertyValue(ref _ApprovalModel, value, () => ApprovalModel); }
        }

        /// <summary>
        /// 允许生成空白校准模板
        /// </summary>
        public bool IsEnableBlankTemplate
        {
            get { return _IsEnableBlankTemplate; }
            set { SetPropertyValue(ref _IsEnableBlankTemplate, value, () => IsEnableBlankTemplate); }
        }

        /// <summary>
        /// 允许重打记录
        /// </summary>
        public bool IsEnableRePrintingRecord
        {
            get { return _IsEnableRePrintingRecord; }
            set { SetPropertyValue(ref _IsEnableRePrintingRecord, value, () => IsEnableRePrintingRecord); }
        }

        /// <summary>
        /// 允许重打证书
        /// </summary>
        public bool IsEnableRePrintingCert
        {
            get { return _IsEnableRePrintingCert; }
            set { SetPropertyValue(ref _IsEnableRePrintingCert, value, () => IsEnableRePrintingCert); }
        }

        /// <summary>
        /// 保护Excel工作簿
        /// </summary>
        public bool IsProtectExcelWorksheet
        {
            get { return _IsProtectExcelWorksheet; }
            set { SetPropertyValue(ref _IsProtectExcelWorksheet, value, () => IsProtectExcelWorksheet); }
        }

        /// <summary>
        /// 保护工作簿密码
        /// </summary>
        public string PasswordOfProtectingExcelWorksheet
        {
            get { return _PasswordOfProtectingExcelWorksheet; }
            set { SetPropertyValue(ref _PasswordOfProtectingExcelWorksheet, value, () => PasswordOfProtectingExcelWorksheet); }
        }

        /// <summary>
        /// 允许记录自身日志
        /// </summary>
        public bool IsEnableSelfLogs
        {
            get { return _IsEnableSelfLogs; }
            set { SetPropertyValue(ref _IsEnableSelfLogs, value, () => IsEnableSelfLogs); }
        }

        /// <summary>
        /// 允许启用自动锁定窗口
        /// </summary>
        public bool IsEnableLockWindows
        {
            get { return _IsEnableLockWindows; }
            set { SetPropertyValue(ref _IsEnableLockWindows, value, () => IsEnableLockWindows); }
        }

        /// <summary>
        /// 自动锁定时间小时数
        /// </summary>
        public int LockTimerHour
        {
            get { return _LockTimerHour; }
            set
            {
                if (SetPropertyValue(ref _LockTimerHour, value, () => LockTimerHour))
                {
                    // SetPropertyValue returns true only on a real change, so the prompt is
                    // reformatted only then. The localized format receives hour, minute and
                    // second, in that order.
                    AutoLockSettingPrompt = string.Format(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_AUTOLOCKTIMERPROMPT"), LockTimerHour, LockTimerMinute, LockTimerSecond);
                }
            }
        }

        /// <summary>
        /// 自动锁定时间分钟数
        /// </summary>
        public int LockTimerMinute
        {
            get { return _LockTimerMinute; }
            set
            {
                if (SetPropertyValue(ref _LockTimerMinute, value, () => LockTimerMinute))
                {
                    // Same prompt rebuild as LockTimerHour, triggered by a change in the minute
                    // part.
                    AutoLockSettingPrompt = string.Format(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_AUTOLOCKTIMERPROMPT"), LockTimerHour, LockTimerMinute, LockTimerSecond);
                }
            }
        }

        /// <summary>
        /// 自动锁定时间秒数
        /// </summary>
        public int LockTimerSecond
        {
            get { return _LockTimerSecond; }
            set
            {
                if (SetPropertyValue(ref _LockTimerSecond, value, () => LockTimerSecond))
                {
                    // Same prompt rebuild as LockTimerHour, triggered by a change in the second
                    // part.
                    AutoLockSettingPrompt = string.Format(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_AUTOLOCKTIMERPROMPT"), LockTimerHour, LockTimerMinute, LockTimerSecond);
                }
            }
        }

        /// <summary>
        /// 自动锁定时间提示信息
        /// </summary>
        public string AutoLockSettingPrompt
        {
            get { return _AutoLockSettingPrompt; }
            // Set by the three lock-part setters rather than loaded or saved itself.
            set { SetPropertyValue(ref _AutoLockSettingPrompt, value, () => AutoLockSettingPrompt); }
        }

        /// <summary>
        /// 获取或设置密码安全设置。
        /// </summary>
        public PasswordSecuritySettings PasswordSecurity
        {
            get { return _PasswordSecurity; }
            set { SetPropertyValue(ref _PasswordSecurity, value, () => PasswordSecurity); }
        }

        /// <summary>
        /// 获取或设置是否处于系统配置正在等待状态。
        /// </summary>
        public bool IsWaittingStatus
        {
            get { return _IsWaittingStatus; }
            set { SetPropertyValue(ref _IsWaittingStatus, value, () => IsWaittingStatus); }
        }

        /// <summary>
        /// 允许撤销审核
        /// </summary>
        public bool IsPermitRevokeAudit
        {
            get { return _IsPermitRevokeAudit; }
            set { SetPropertyValue(ref _IsPermitRevokeAudit, value, () => IsPermitRevokeAudit); }
        }

        /// <summary>
        /// 允许撤销批准
        /// </summary>
        public bool IsPermitRevokeApprove
        {
            get { return _IsPermitRevokeApprove; }
            set { SetPropertyValue(ref _IsPermitRevokeApprove, value, () => IsPermitRevokeApprove); }
        }

        /// <summary>
        /// 允许撤销批准设置项是否显示
        /// </summary>
        public Visibility IsPermitRevokeApproveVisibility
        {
            // Shown for the same single company value as DefaultBizTypeVisibility and hidden
            // otherwise.
            get { return ACalProductInfo.Company == CompanyName.巽航 ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// 允许选择审核人
        /// </summary>
        public bool IsAllowSelectAuditUser
        {
            get { return _IsAllowSelectAuditUser; }
            set { SetPropertyValue(ref _IsAllowSelectAuditUser, value, () => IsAllowSelectAuditUser); }
        }

        /// <summary>
        /// 只允许导出PDF
        /// </summary>
        public bool IsOnlyExporPDF
        {
            get { return _IsOnlyExporPDF; }
            set { SetPropertyValue(ref _IsOnlyExporPDF, value, () => IsOnlyExporPDF); }
        }

        /// <summary>
        /// 只允许管理员操作数据库
        /// </summary>
        public bool IsOnlyAdminManageDatabase
        {
            get { return _IsOnlyAdminManageDatabase; }
            set { SetPropertyValue(ref _IsOnlyAdminManageDatabase, value, () => IsOnlyAdminManageDatabase); }
        }

        /// <summary>
        /// 只允许管理员操作数据库设置项在当前产品授权版本中是否允许显示。
        /// </summary>
        public bool IsShowOnlyAdminManageDatabase
        {
            get
            {
                // True for every installed SoftVersion except one specific edition value; for that
                // edition the option is hidden.
                return !ACalInstallerProfile.Current.InstallerParameter.SoftVersion.Equals(Dongles.Client.Interfaces.WelteNixwareVersion.单机版);
            }
        }

        /// <summary>
        /// 不允许操作员导出与打印报告
        /// </summary>
        public bool NotAllowOprExportPrintReport
        {
            get { return _NotAllowOprExportPrintReport; }
            set { SetPropertyValue(ref _NotAllowOprExportPrintReport, value, () => NotAllowOprExportPrintReport); }
        }

        /// <summary>
        /// 仅已审核的报告可导出与打印
        /// </summary>
        public bool OnlyAuditedReportCanExportPrint
        {
            get { return _OnlyAuditedReportCanExportPrint; }
            set { SetPropertyValue(ref _OnlyAuditedReportCanExportPrint, value, () => OnlyAuditedReportCanExportPrint); }
        }

        /// <summary>
        /// 保存时允许不计算校准周期
        /// </summary>
        public bool AllowNotCalculateCalibrationCycle
        {
            get { return _AllowNotCalculateCalibrationCycle; }
            set { SetPropertyValue(ref _AllowNotCalculateCalibrationCycle, value, () => AllowNotCalculateCalibrationCycle); }
        }

        /// <summary>
        /// 设置是否允许编号系统输入空白。
        /// </summary>
        public bool AllowEmptyRecordNumber
        {
            get { return _AllowEmptyRecordNumber; }
            set { SetPropertyValue(ref _AllowEmptyRecordNumber, value, () => AllowEmptyRecordNumber); }
        }

        /// <summary>
        /// 高级设置-保存前的业务校验,自定义记录号功能,开启记录号系统输入为空不强制提示。
        /// </summary>
        public bool IsEnableRecordID
        {
            get { return _IsEnableRecordID; }
            set { SetPropertyValue(ref _IsEnableRecordID, value, () => IsEnableRecordID); }
        }
        /// <summary>
        /// 获取或设置校准结论是否可编辑。
        /// </summary>
        public bool CalibrationFinishStatusEditable
        {
            get { return _CalibrationFinishStatusEditable; }
            set { SetPropertyValue(ref _CalibrationFinishStatusEditable, value, () => CalibrationFinishStatusEditable); }
        }

        /// <summary>
        /// 获取或设置是否启用人脸识别。
        /// </summary>
        public bool IsFaceRecognitionEnabled
        {
            get { return _IsFaceRecognitionEnabled; }
            set
            {
                // Prerequisites are checked in order: IsWindows7SP1OrLater, then Is461Installed,
                // then IsVCRedist2015To2022Installed. The first failing check shows a localized
                // message and forces the value to false; only a true value is tested, so disabling
                // never shows a message.
                if (value && !FaceRecognitionHelper.IsWindows7SP1OrLater())
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_WINDOWSTOOOLD"));
                    // The forced false still goes through SetPropertyValue below, so bindings are
                    // notified that the value did not become true.
                    value = false;
                }

                else if (value && !FaceRecognitionHelper.Is461Installed())
                {
                    ACalMessageBox.ShowInfoWithLink(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_NOTINSTALLFRAMEWORK461"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_FRAMEWORK461LINK"));
                    value = false;
                }
                else if (value && !FaceRecognitionHelper.IsVCRedist2015To2022Installed())
                {
                    ACalMessageBox.ShowInfoWithLink(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_NOTINSTALLVCREDIST"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_FACE_FRAMEWORKVCREDISTLINK"));
                    value = false;
                }
                // Also runs when Refresh loads a stored true value, so a machine that no longer
                // meets the checks gets the option turned off with a message.
                SetPropertyValue(ref _IsFaceRecognitionEnabled, value, () => IsFaceRecognitionEnabled);
            }
        }

        /// <summary>
        /// 获取或设置系统设置页面中启用人脸识别的设置项是否需要显示
        /// </summary>
        public bool IsShowFaceRecognitionEnabled
        {
            get { return _IsShowFaceRecognitionEnabled; }
            // Read-only as far as saving goes: Refresh loads it, and Save never copies it back.
            set { SetPropertyValue(ref _IsShowFaceRecognitionEnabled, value, () => IsShowFaceRecognitionEnabled); }
        }

        /// <summary>
        /// 获取或设置数据表格显示误差行数据标签。
        /// </summary>
        public bool IsShowErrorLineDataLable
        {
            get { return _IsShowErrorLineDataLable; }
            set { SetPropertyValue(ref _IsShowErrorLineDataLable, value, () => IsShowErrorLineDataLable); }
        }

        /// <summary>
        /// 获取或设置是否显示供气吹扫次数。
        /// </summary>
        public bool IsShowSupplyBlowdownConfig
        {
            get { return _IsShowSupplyBlowdownConfig; }
            set { SetPropertyValue(ref _IsShowSupplyBlowdownConfig, value, () => IsShowSupplyBlowdownConfig); }
        }
        /// <summary>
        /// 备份时间只显示年月日
        /// </summary>
        public bool IsBackupTimeOnlyDisplayDate
        {
            get { return _IsBackupTimeOnlyDisplayDate; }
            set { SetPropertyValue(ref _IsBackupTimeOnlyDisplayDate, value, () => IsBackupTimeOnlyDisplayDate); }
        }

        /// <summary>
        /// 证书独立审核设置项。
        /// </summary>
        public bool IsCertIndependentAudit
        {
            get { return _IsCertIndependentAudit; }
            set { SetPropertyValue(ref _IsCertIndependentAudit, value, () => IsCertIndependentAudit); }
        }

        /// <summary>
        /// 证书审核人与批准人始终保持一致
        /// </summary>
        public bool AllowAuditorSame
        {
            get { return _AllowAuditorSame; }
            set { SetPropertyValue(ref _AllowAuditorSame, value, () => AllowAuditorSame); }
        }

        /// <summary>
        /// 证书独立审核设置项在当前产品授权版本中是否允许显示。
        /// </summary>
        public Visibility IsCertIndependentAuditVisibility
        {
            get
            {
                return ACalProductInfo.Company == CompanyName.巽航 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 指定公司版本时隐藏相关控件
        /// </summary>
        public Visibility ConSTCollapsedVisibility
        {
            get
            {
                // Inverse of the other company tests: collapsed for that company and visible for
                // all others.
                return ACalProductInfo.Company == CompanyName.巽航 ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        #endregion

        #region 构造方法
        /// <summary> 构造方法.</summary>
        public SystemPolicySettingViewModel()
        {
            // The title string is also used as the caption of the business-type warning in
            // AllowChangeBusinessTypeList.
            Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_SYSTEM_POLICY");
            // The option lists are filled once here; Refresh only sets the selected values from
            // GlobalParam.
            TemperatureUnitList = Unit.GetTemperatureUnits();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Created empty before Refresh starts, so that the dispatched Clear and Add and the
            // IsUseSpecificFieldAsRecordNo setter have a collection to work on.
            RecordNoFields = new ObservableCollection<NumberSetting>();
            // 命令。
            OKCommand = new DelegateCommand(OK);
            // Both commands close the dialog through RaiseCloseRequest; only OK's path saves.
            CancelCommand = new DelegateCommand(Cancel);
            // 刷新数据。
            Refresh();
        }
        #endregion

        #region 方法

        /// <summary> 接受方法.</summary>
        public void OK()
        {
            // The dialog closes only when Save reports success. Failed validation, a failed save
            // or an exception keeps it open with the edits intact.
            if (Save())
            {
                RaiseCloseRequest(true);
            }
        }

        /// <summary> 取消方法.</summary>
        public void Cancel()
        {
            // Closes without saving. Edits live in this model and its own copies, so GlobalParam
            // keeps the values loaded by Refresh.
            RaiseCloseRequest(false);
        }

        /// <summary> 刷新数据.</summary>
        private void Refresh()
        {
            // Loading runs on a new thread. Only the RecordNoFields collection changes are routed
            // through DispatcherInvoke; every other property is set directly from this thread.
            Thread thread = new Thread(() =>
            {
                // 等待执行加载。
                try
                {
                    // Set first so the view can show a busy state for the whole load; the finally
                    // block clears it even when loading throws.
                    IsWaittingStatus = true;
                    // Reads the stored policy into GlobalParam.Instance; every value below is then
                    // copied from that singleton.
                    GlobalParamDAO.LoadSystemPolicy();
                    // A fresh instance is filled field by field rather than sharing GlobalParam's
                    // object, so edits stay local until Save. When the global object is null, the
                    // new instance keeps its own defaults.
                    ProfileParameterDisplay = new ProfileParameterDisplaySetting();
                    if (GlobalParam.Instance.ProfileParameterDisplay != null)
                    {
                        ProfileParameterDisplay.IsShowVerification = GlobalParam.Instance.ProfileParameterDisplay.IsShowVerification;
                        ProfileParameterDisplay.IsShowCalibration = GlobalParam.Instance.ProfileParameterDisplay.IsShowCalibration;
                        ProfileParameterDisplay.IsShowTest = GlobalParam.Instance.ProfileParameterDisplay.IsShowTest;
                        ProfileParameterDisplay.IsShowCalPlace = GlobalParam.Instance.ProfileParameterDisplay.IsShowCalPlace;
                        ProfileParameterDisplay.IsShowApprover = GlobalParam.Instance.ProfileParameterDisplay.IsShowApprover;
                        ProfileParameterDisplay.IsShowAtmosphere = GlobalParam.Instance.ProfileParameterDisplay.IsShowAtmosphere;
                        ProfileParameterDisplay.IsEnableEditDUTInDataCenter = GlobalParam.Instance.ProfileParameterDisplay.IsEnableEditDUTInDataCenter;
                        ProfileParameterDisplay.IsEnableEditBaseInfoInDataCenter = GlobalParam.Instance.ProfileParameterDisplay.IsEnableEditBaseInfoInDataCenter;
                        ProfileParameterDisplay.IsEnableEditStandardInDataCenter = GlobalParam.Instance.ProfileParameterDisplay.IsEnableEditStandardInDataCenter;
                        ProfileParameterDisplay.IsEnableEditMeasurementInDataCenter = GlobalParam.Instance.ProfileParameterDisplay.IsEnableEditMeasurementInDataCenter;
                        ProfileParameterDisplay.IsEnableEditRemarkInDataCenter = GlobalParam.Instance.ProfileParameterDisplay.IsEnableEditRemarkInDataCenter;
                        ProfileParameterDisplay.IsEnableEditMoreInfoInDataCenter = GlobalParam.Instance.ProfileParameterDisplay.IsEnableEditMoreInfoInDataCenter;
                        ProfileParameterDisplay.IsPasswordRequiredInCalibration = GlobalParam.Instance.ProfileParameterDisplay.IsPasswordRequiredInCalibration;
                    }
                    // Must follow the ProfileParameterDisplay copy above, because it reads the
                    // three show flags from it.
                    InitializeCheckedBusinessTypeList();
                    AmbientTemperatureUnit = GlobalParam.Instance.AmbientTemperatureUnit;
                    DefaultServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                    // Holds every number setting; the dispatched block below filters it by
                    // IsUsing.
                    List<NumberSetting> dutNoList = GlobalParam.Instance.NumberSettingList;

                    // Clear runs before the adds, so a repeated Refresh does not duplicate
                    // entries. Fields whose IsUsing is false are skipped.
                    DispatcherInvoke(() =>
                    {
                        RecordNoFields.Clear();
                        foreach (NumberSetting item in dutNoList)
                        {
                            if (item.IsUsing)
                                RecordNoFields.Add(item);
                        }
                    });
                    // The selection is assigned before IsUseSpecificFieldAsRecordNo, so that
                    // setter's fallback to the first field checks the loaded selection rather than
                    // a null one.
                    SelectedRecordNoField = GlobalParam.Instance.SelectedRecordNoField;
                    IsUseSpecificFieldAsRecordNo = GlobalParam.Instance.IsUseSpecificFieldAsRecordNo;
                    IsOnlyNewTempUUTInTestCenter = GlobalParam.Instance.IsOnlyNewTempUUTInTestCenter;
                    IsUseRecordNoAsCertNo = GlobalParam.Instance.IsUseRecordNoAsCertNo;
                    UserDataIsolation = GlobalParam.Instance.UserDataIsolation;
                    IsEnableReferenceUnnecessary = GlobalParam.Instance.IsEnableReferenceUnnecessary;
                    IsNoSupportMultiIndustryStandard = GlobalParam.Instance.IsNoSupportMultiIndustryStandard;
                    CalDateOnlyToadyOrLater = GlobalParam.Instance.CalDateOnlyToadyOrLater;
                    IsCurrentDateAsReciveDate = GlobalParam.Instance.IsCurrentDateAsReciveDate;
                    IsSameAsAddedDutList = GlobalParam.Instance.IsSameAsAddedDutList;
                    AutoSaveTextCalData = GlobalParam.Instance.AutoSaveTextCalData;
                    // The list holds every CertficateMessageFormat name, and the selection is the
                    // stored value's name. Save parses it back with Enum.TryParse.
                    CertificateMsgFormatList = new List<string>(Enum.GetNames(typeof(CertficateMessageFormat)));
                    SelectedCertificateMsgFormat = GlobalParam.Instance.SelectedCertificateMsgFormat.ToString();
                    IsCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
                    IsEnableEditCalDataInDataCenter = GlobalParam.Instance.IsEnableEditCalDataInDataCenter;
                    ApprovalModel = GlobalParam.Instance.ApprovalModel;
                    IsEnableBlankTemplate = GlobalParam.Instance.IsEnableBlankTemplate;
                    IsEnableRePrintingRecord = GlobalParam.Instance.IsEnableRePrintingRecord;
                    IsEnableRePrintingCert = GlobalParam.Instance.IsEnableRePrintingCert;
                    IsProtectExcelWorksheet = GlobalParam.Instance.IsProtectExcelWorksheet;
                    PasswordOfProtectingExcelWorksheet = GlobalParam.Instance.PasswordOfProtectingExcelWorksheet;
                    IsEnableSelfLogs = GlobalParam.Instance.IsEnableSelfLogs;
                    // Loaded before the lock parts; the parts are split from AutoLockTimer whether
                    // or not locking is enabled.
                    IsEnableLockWindows = GlobalParam.Instance.IsEnableLockWindows;
                    // Splits the stored AutoLockTimer seconds into hour, minute and second; each
                    // part that changes also rebuilds AutoLockSettingPrompt.
                    GetAutoLockTimer();
                    // A new copy of the password rules, as with ProfileParameterDisplay. A null
                    // global value leaves the new instance's defaults in place.
                    PasswordSecurity = new PasswordSecuritySettings();
                    if (GlobalParam.Instance.PasswordSecurity != null)
                    {
                        PasswordSecurity.IsPasswordLengthLimitEnabled = GlobalParam.Instance.PasswordSecurity.IsPasswordLengthLimitEnabled;
                        PasswordSecurity.PasswordMinLength = GlobalParam.Instance.PasswordSecurity.PasswordMinLength;
                        PasswordSecurity.PasswordMaxLength = GlobalParam.Instance.PasswordSecurity.PasswordMaxLength;
                        PasswordSecurity.IsPasswordWrongNoLoginEnabled = GlobalParam.Instance.PasswordSecurity.IsPasswordWrongNoLoginEnabled;
                        PasswordSecurity.PasswordWrongCount = GlobalParam.Instance.PasswordSecurity.PasswordWrongCount;
                        PasswordSecurity.IsVerifyPasswordCompositionEnabled = GlobalParam.Instance.PasswordSecurity.IsVerifyPasswordCompositionEnabled;
                        PasswordSecurity.IsVerifyUpperLetters = GlobalParam.Instance.PasswordSecurity.IsVerifyUpperLetters;
                        PasswordSecurity.IsVerifyLowerLetters = GlobalParam.Instance.PasswordSecurity.IsVerifyLowerLetters;
                        PasswordSecurity.IsVerifyNumbers = GlobalParam.Instance.PasswordSecurity.IsVerifyNumbers;
                        PasswordSecurity.IsVerifySymbol = GlobalParam.Instance.PasswordSecurity.IsVerifySymbol;
                        PasswordSecurity.PasswordCompositionTypeCount = GlobalParam.Instance.PasswordSecurity.PasswordCompositionTypeCount;
                    }
                    IsPermitRevokeAudit = GlobalParam.Instance.IsPermitRevokeAudit;
                    IsPermitRevokeApprove = GlobalParam.Instance.IsPermitRevokeApprove;
                    IsAllowSelectAuditUser = GlobalParam.Instance.IsAllowSelectAuditUser;
                    IsOnlyExporPDF = GlobalParam.Instance.IsOnlyExporPDF;
                    IsOnlyAdminManageDatabase = GlobalParam.Instance.IsOnlyAdminManageDatabase;
                    NotAllowOprExportPrintReport = GlobalParam.Instance.NotAllowOprExportPrintReport;
                    OnlyAuditedReportCanExportPrint = GlobalParam.Instance.OnlyAuditedReportCanExportPrint;
                    IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
                    AllowNotCalculateCalibrationCycle = GlobalParam.Instance.AllowNotCalculateCalibrationCycle;
                    AllowEmptyRecordNumber = GlobalParam.Instance.AllowEmptyRecordNumber;
                    IsEnableRecordID = GlobalParam.Instance.IsEnableRecordID;
                    CalibrationFinishStatusEditable = GlobalParam.Instance.CalibrationFinishStatusEditable;
                    IsShowSupplyBlowdownConfig = GlobalParam.Instance.IsShowSupplyBlowdownConfig;
                    IsBackupTimeOnlyDisplayDate = GlobalParam.Instance.IsBackupTimeOnlyDisplayDate;
                    IsCertIndependentAudit = GlobalParam.Instance.IsCertIndependentAudit;
                    AllowAuditorSame = GlobalParam.Instance.AllowAuditorSame;
                    IsShowFaceRecognitionEnabled = GlobalParam.Instance.IsShowFaceRecognitionEnabled;
                    // Assigned last and through the setter, so a loaded true value is re-checked
                    // against the face-recognition prerequisites. It may become false, with a
                    // message.
                    IsFaceRecognitionEnabled = GlobalParam.Instance.IsFaceRecognitionEnabled;
                }
                catch (Exception e)
                {
                    // A failure stops the load at that point. Properties set before it keep their
                    // loaded values, and the rest keep what they held before.
                    ExceptionHelper.HandleException(e);
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            });
            // A background thread, so an unfinished load does not keep the process alive at exit.
            thread.IsBackground = true;
            #region 设置线程池的语言
            // Applied to the thread object before Start, so it is in place before the loading code
            // runs.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            #endregion
            thread.Start();
        }

        /// <summary> 保存数据.</summary>
        /// <returns>布尔類型。 如果返回真，保存成功。</returns>
        private bool Save()
        {
            try
            {
                // The lock time is checked only when locking is enabled; with locking disabled,
                // any part values pass.
                if (IsEnableLockWindows)
                {
                    // Total seconds from the three parts. For example, 0 h, 1 min and 40 s give 40
                    // + 60 = 100, which is rejected, while 41 s gives 101, which passes.
                    int lockTimer = LockTimerSecond + LockTimerMinute * 60 + LockTimerHour * 3600;
                    if (lockTimer <= 100)
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_TIMER_SO_SHORT"));
                        // Returning here leaves GlobalParam unchanged, because nothing has been
                        // copied into it yet.
                        return false;
                    }
                }
                // The edited flags are copied into this model's profile copy, which is then
                // assigned to GlobalParam further down.
                ProfileParameterDisplay.IsShowVerification = IsShowVerification;
                ProfileParameterDisplay.IsShowCalibration = IsShowCalibration;
                ProfileParameterDisplay.IsShowTest = IsShowTest;
                GlobalParam.Instance.AmbientTemperatureUnit = AmbientTemperatureUnit;
                GlobalParam.Instance.DefaultServiceCondition = DefaultServiceCondition;
                // Only the field's ID is stored, and -1 is written when nothing is selected.
                GlobalParam.Instance.SelectedRecordNoFieldID = (SelectedRecordNoField != null) ? SelectedRecordNoField.ID : -1;
                GlobalParam.Instance.IsUseSpecificFieldAsRecordNo = IsUseSpecificFieldAsRecordNo;
                GlobalParam.Instance.IsOnlyNewTempUUTInTestCenter = IsOnlyNewTempUUTInTestCenter;
                GlobalParam.Instance.IsUseRecordNoAsCertNo = IsUseRecordNoAsCertNo;
                GlobalParam.Instance.UserDataIsolation = UserDataIsolation;
                GlobalParam.Instance.IsEnableReferenceUnnecessary = IsEnableReferenceUnnecessary;
                GlobalParam.Instance.IsNoSupportMultiIndustryStandard = IsNoSupportMultiIndustryStandard;
                GlobalParam.Instance.CalDateOnlyToadyOrLater = CalDateOnlyToadyOrLater;
                GlobalParam.Instance.IsCurrentDateAsReciveDate = IsCurrentDateAsReciveDate;
                GlobalParam.Instance.IsSameAsAddedDutList = IsSameAsAddedDutList;
                GlobalParam.Instance.AutoSaveTextCalData = AutoSaveTextCalData;
                CertficateMessageFormat tempCertMsgFormat;
                // When the text does not parse, the previous global format is left as it was.
                if (Enum.TryParse<CertficateMessageFormat>(SelectedCertificateMsgFormat, out tempCertMsgFormat))
                {
                    GlobalParam.Instance.SelectedCertificateMsgFormat = tempCertMsgFormat;
                }
                GlobalParam.Instance.IsCalibrationMode = IsCalibrationMode;
                GlobalParam.Instance.IsEnableEditCalDataInDataCenter = IsEnableEditCalDataInDataCenter;
                GlobalParam.Instance.ApprovalModel = ApprovalModel;
                GlobalParam.Instance.IsEnableBlankTemplate = IsEnableBlankTemplate;
                GlobalParam.Instance.IsEnableRePrintingRecord = IsEnableRePrintingRecord;
                GlobalParam.Instance.IsEnableRePrintingCert = IsEnableRePrintingCert;
                GlobalParam.Instance.IsProtectExcelWorksheet = IsProtectExcelWorksheet;
                GlobalParam.Instance.PasswordOfProtectingExcelWorksheet = PasswordOfProtectingExcelWorksheet;
                GlobalParam.Instance.IsEnableSelfLogs = IsEnableSelfLogs;
                GlobalParam.Instance.IsEnableLockWindows = IsEnableLockWindows;
                // AutoLockTimer is written only while locking is enabled, so turning locking off
                // leaves the previous AutoLockTimer value in GlobalParam.
                if (IsEnableLockWindows)
                {
                    // Same sum as the validation above; for example, 1 h, 2 min and 5 s give 3600
                    // + 120 + 5 = 3725.
                    GlobalParam.Instance.AutoLockTimer = LockTimerSecond + LockTimerMinute * 60 + LockTimerHour * 3600;
                }
                // Hands over this model's copies by reference, so after this point GlobalParam and
                // this model share these two instances.
                GlobalParam.Instance.ProfileParameterDisplay = ProfileParameterDisplay;
                GlobalParam.Instance.PasswordSecurity = PasswordSecurity;
                GlobalParam.Instance.IsPermitRevokeAudit = IsPermitRevokeAudit;
                GlobalParam.Instance.IsPermitRevokeApprove = IsPermitRevokeApprove;
                GlobalParam.Instance.IsAllowSelectAuditUser = IsAllowSelectAuditUser;
                GlobalParam.Instance.IsOnlyExporPDF = IsOnlyExporPDF;
                GlobalParam.Instance.IsOnlyAdminManageDatabase = IsOnlyAdminManageDatabase;
                GlobalParam.Instance.NotAllowOprExportPrintReport = NotAllowOprExportPrintReport;
                GlobalParam.Instance.OnlyAuditedReportCanExportPrint = OnlyAuditedReportCanExportPrint;
                GlobalParam.Instance.IsShowErrorLineDataLable = IsShowErrorLineDataLable;
                GlobalParam.Instance.AllowNotCalculateCalibrationCycle = AllowNotCalculateCalibrationCycle;
                GlobalParam.Instance.AllowEmptyRecordNumber = AllowEmptyRecordNumber;
                GlobalParam.Instance.IsEnableRecordID = IsEnableRecordID;
                GlobalParam.Instance.CalibrationFinishStatusEditable = CalibrationFinishStatusEditable;
                GlobalParam.Instance.IsShowSupplyBlowdownConfig = IsShowSupplyBlowdownConfig;
                GlobalParam.Instance.IsBackupTimeOnlyDisplayDate = IsBackupTimeOnlyDisplayDate;
                GlobalParam.Instance.IsCertIndependentAudit = IsCertIndependentAudit;
                GlobalParam.Instance.AllowAuditorSame = AllowAuditorSame;
                GlobalParam.Instance.IsFaceRecognitionEnabled = IsFaceRecognitionEnabled;
                // Persists everything copied into GlobalParam above. The log entry is added and
                // true is returned only when this reports success.
                bool saveResult = GlobalParamDAO.SaveSystemPolicy();
                if (saveResult)
                {
                    AddSystemLog("LANG_MODULESETTINGS_SYSTEM_POLICY");
                    return true;
                }

            }
            catch (Exception e)
            {
                // An exception from any step is handled here and turns into a false result, which
                // keeps the dialog open.
                ExceptionHelper.HandleException(e);
            }
            return false;
        }

        /// <summary>获取业务类型独选数据.</summary>
        private void InitializeCheckedBusinessTypeList()
        {
            // The flags are written through SetPropertyValue, so the flag setters do not run here.
            // The at-least-one warning is not triggered, the list is not added to twice, and the
            // view is still notified of the loaded values.
            CheckedBusinessTypeList = new ObservableCollection<BusinessType>();

            // Each flag is loaded and its list entry added in the order Verification, Calibration,
            // Test, so the list follows that order on load.
            SetPropertyValue(ref _IsShowVerification, ProfileParameterDisplay.IsShowVerification, () => IsShowVerification);
            if (_IsShowVerification)
            {
                CheckedBusinessTypeList.Add(BusinessType.Verification);
            }

            SetPropertyValue(ref _IsShowCalibration, ProfileParameterDisplay.IsShowCalibration, () => IsShowCalibration);
            if (_IsShowCalibration)
            {
                CheckedBusinessTypeList.Add(BusinessType.Calibration);
            }

            SetPropertyValue(ref _IsShowTest, ProfileParameterDisplay.IsShowTest, () => IsShowTest);
            if (_IsShowTest)
            {
                CheckedBusinessTypeList.Add(BusinessType.Test);
            }
        }

        /// <summary>允许更改应用类型列表.</summary>
        /// <returns>布尔类型。 更改应用类型列表。</returns>
        /// <param name="isChecked">应用类型添加。</param>
        private bool AllowChangeBusinessTypeList(bool isChecked)
        {
            // Only unchecking is tested. When one entry or none is left, clearing would leave no
            // business type, so a warning is shown and false is returned. For example, with only
            // Test listed, unchecking Test is refused; with Test and Calibration listed, it is
            // allowed.
            if (!isChecked && CheckedBusinessTypeList?.Count <= 1)
            {
                // The warning uses the dialog title as its caption; checking a flag never reaches
                // this branch.
                ACalMessageBox.ShowWarning(Title, LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_PLEASESELECTATLEASTONEBUSINESSTYPE"));
                return false;
            }
            return true;
        }

        /// <summary>获取自动锁定时间.</summary>
        private void GetAutoLockTimer()
        {
            try
            {
                // AutoLockTimer is in seconds. For 3725, the second is 3725 % 60 = 5, the minute
                // is (3725 / 60 = 62) % 60 = 2, and the hour is 3725 / 3600 = 1; integer division
                // drops the remainders.
                LockTimerSecond = GlobalParam.Instance.AutoLockTimer % 60;
                LockTimerMinute = (GlobalParam.Instance.AutoLockTimer / 60) % 60;
                LockTimerHour = (GlobalParam.Instance.AutoLockTimer / 3600) % 60;
            }
            catch (Exception e)
            {
                // A failure here leaves the parts that were already set, and the prompt built from
                // them, as they are.
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary> 添加系统日志.</summary>
        /// <param name="operationTypeResxName">操作类型的语言资源名称。</param>
        public void AddSystemLog(string operationTypeResxName)
        {
            // Nothing is logged unless system logging is enabled globally.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog logModel = new SystemLog();
                string sourceValue = LanguageHelper.Instance.GetString("MODULE_CLASS_SETTINGS");
                string sourceDetail = LanguageHelper.Instance.GetString("MODULE_SETTINGS_CALIBRATION");
                string operationType = LanguageHelper.Instance.GetString(operationTypeResxName);
                // Builds the entry from localized settings-module source strings and the localized
                // operation name passed in, with empty strings for the last two arguments. The
                // result replaces the SystemLog created above.
                logModel = SystemLog.CreateLog(sourceValue, sourceDetail, operationType, "", "");
                SystemLogDAO systemLogDAO = new SystemLogDAO();
                // Written through a new SystemLogDAO on each call. Save calls this only after a
                // successful SaveSystemPolicy.
                systemLogDAO.AddLog(logModel);
            }
        }

        #endregion
    }
}
