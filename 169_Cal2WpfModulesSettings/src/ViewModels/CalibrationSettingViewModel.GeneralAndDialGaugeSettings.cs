/*
 * Part of the calibration settings view model: it supplies the bindable state behind the settings
 * screen and a few actions on it. Visibility getters work out their answer on every read, either
 * from the UUT classifications and type codes that UUTTypeHelper reports or from the company
 * edition and license permission of the running product. Plain settings live in backing fields and
 * are written through SetPropertyValue, and one text property parses into its numeric twin.
 * Private methods open modal configuration dialogs through _uiVisualizer and hand any exception to
 * ExceptionHelper, while the dial accuracy methods keep the custom list, the selectable list and
 * the selected value consistent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;

using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.DataAccess.DataClass;
using Cal2.Dongles.Client.Interfaces;
using Selbera.Domain;
using Cal2.MetrologyBase;
using Cal2.Metro;
using Cal2.Wpf.Modules.UUTProfiles.ViewModels;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Util;

namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    public partial class CalibrationSettingViewModel : ModuleViewModel
    {
        #region 方法

        /// <summary>
        /// Writes one settings log entry, but only while GlobalParam.Instance.IsRecordSystemLog is
        /// on; otherwise the call does nothing. The module and function labels come from fixed
        /// resource keys for the calibration settings page. The caller passes only the resource key
        /// of the operation, which is resolved here, so the stored entry holds text in the current
        /// language, not the key.
        /// </summary>
        public void AddSystemLog(string operationTypeResxName)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog log = new SystemLog();
                // All three labels are looked up through LanguageHelper at the moment of logging,
                // so entries written under different UI languages hold different text for the same
                // action.
                string module = LanguageHelper.Instance.GetString("MODULE_CLASS_SETTINGS");
                string function = LanguageHelper.Instance.GetString("MODULE_SETTINGS_CALIBRATION");
                string operationType = LanguageHelper.Instance.GetString(operationTypeResxName);
                // The two trailing arguments are empty strings, so only module, function and
                // operation type carry content in these entries.
                log = SystemLog.CreateLog(module, function, operationType, "", "");
                // A new SystemLogDAO is built on each call, so no data-access object is held
                // between entries.
                SystemLogDAO dao = new SystemLogDAO();
                dao.AddLog(log);
            }
        }

        #endregion

        #region 校准设置

        #region NewFunction

        public bool IsShowBackupSettings
        {
            get
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Shows the pressure panel only when the pressure classification exists and has at least
        /// one UUT type. A missing classification, a null type list and an empty list each collapse
        /// it. The helper is queried on every read, so the answer follows whatever UUTTypeHelper
        /// reports when the binding is evaluated.
        /// </summary>
        public Visibility PressurePanelVisibility
        {
            get
            {
                // The null checks run left to right, so UUTTypeList is only touched once the
                // classification is known to be non-null.
                UUTClassification pressureClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                if (pressureClassification == null || pressureClassification.UUTTypeList == null || pressureClassification.UUTTypeList.Count == 0)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Applies the same three-way check as PressurePanelVisibility, to the temperature
        /// classification.
        /// </summary>
        public Visibility TemperaturePanelVisibility
        {
            get
            {
                UUTClassification temperatureClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
                if (temperatureClassification == null || temperatureClassification.UUTTypeList == null || temperatureClassification.UUTTypeList.Count == 0)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// Applies the same check to the classification keyed by
        /// UUTClassificationConstant.TEMP_FEILD_TEST.
        /// </summary>
        public Visibility TempFieldTestPanelVisibility
        {
            get
            {
                UUTClassification tempFieldTestClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMP_FEILD_TEST);
                if (tempFieldTestClassification == null || tempFieldTestClassification.UUTTypeList == null || tempFieldTestClassification.UUTTypeList.Count == 0)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// Applies the same check to the thermohygrometer classification.
        /// </summary>
        public Visibility ThermohygrometerPanelVisibility
        {
            get
            {
                UUTClassification thermohygrometerClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS);
                if (thermohygrometerClassification == null || thermohygrometerClassification.UUTTypeList == null || thermohygrometerClassification.UUTTypeList.Count == 0)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }


        #region 压力表
        /// <summary>
        /// Tiles test a single UUT type code rather than a whole classification. The tile is
        /// visible only when UUTTypeHelper.IsContain reports that code, so a panel can be shown
        /// while some of its tiles stay collapsed.
        /// </summary>
        public Visibility DialPressureGaugeUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100100) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion 压力表

        #region 精密压力表
        public Visibility PreciseDialPressureGaugeUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100110) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region 数字压力表
        public Visibility DigitalPressureGaugeUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100200) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion 数字压力表

        #region 压力变送器

        #endregion 压力变送器
        public Visibility DigitalEnableBarometerCalibrationAndAdjustmentVisibility
        {
            get
            {
                // Hidden for the Selbera company edition and shown for every other edition; this
                // is the reverse of VerificationLevelVisibility.
                return ACalProductInfo.Company == CompanyName.Selbera ? Visibility.Collapsed : Visibility.Visible;
            }

        }
        /// <summary>
        /// Uses the same single-code rule as the other tiles. A code that UUTTypeHelper does not
        /// contain collapses only this tile.
        /// </summary>
        public Visibility PressureTransmitterUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100300) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #region 压力开关
        public Visibility PressureSwitchUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100400) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion

        #region 电动压力计
        public Visibility PressureSensorUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100600) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region 气体压力控制器
        public Visibility PressureControllerUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100700) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region 数字血压计
        public Visibility SphygmomanometerUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100800) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region 机车压力表
        public Visibility LocomotivePressureGaugeUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(1001000) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region 压力控制单元
        public Visibility IPConvertersUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(1001100) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region 压力调节器
        public Visibility PressureRegulatorUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100900) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Has its own type code, separate from the plain regulator tile above, so the two tiles
        /// are shown or hidden independently.
        /// </summary>
        public Visibility PressureRegulatorWithFlowmeterUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(100910) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        /// <summary>
        /// Reads ACalProductInfo.Company on each access. No change notification for it is raised in
        /// this class, so bindings see the edition as it stands when they evaluate.
        /// </summary>
        public Visibility VerificationLevelVisibility
        {
            get
            {
                return ACalProductInfo.Company == CompanyName.Selbera ? Visibility.Visible : Visibility.Collapsed;
            }
        }


        #region 温度计

        #endregion


        #region 温度过程校准仪

        #endregion

        #region 温度巡检仪

        #endregion

        #region 温度记录仪

        #endregion

        #region 温湿度计
        #endregion

        #region 精密气压计
        public Visibility AneroidBarometerUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(1001200) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region 数字气压计
        public Visibility DigitalBarometerUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(1001210) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region 大气压变送器

        public Visibility AtmosphericPressureSensorUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(1001400) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region 压力扫描器

        public Visibility PressureScannerUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(1001500) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region 血压计模拟器

        public Visibility BloodPressureSimulatorUcTileVisibility
        {
            get
            {
                return UUTTypeHelper.IsContain(1001600) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region ConST特定控件

        /// <summary>
        /// Company-specific switches follow. Some are visible only for Selbera and others, like
        /// this one, are hidden only for Selbera, so check the direction of each one before reusing
        /// it.
        /// </summary>
        public Visibility ConSTCollapsedVisibility
        {
            get
            {
                return ACalProductInfo.Company == CompanyName.Selbera ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Visibility DialGaugeToleranceDecimalDigitsRoundingOffModeVisibility
        {
            get
            {
                return ACalProductInfo.Company == CompanyName.Selbera ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns a bool, unlike the Visibility switches around it, so a binding to a Visibility
        /// target needs a converter. It gives the same answer as PressureScannerSettingItemVisible
        /// and IsConSTSoftware.
        /// </summary>
        public bool DigitalGaugeSettingItemVisible
        {
            get
            {
                return ACalProductInfo.Company == CompanyName.Selbera;
            }
        }

        public bool PressureScannerSettingItemVisible
        {
            get
            {
                return ACalProductInfo.Company == CompanyName.Selbera;
            }
        }

        public Visibility ZeroPointRemarkVisibility
        {
            get
            {
                return ACalProductInfo.Company == CompanyName.Selbera ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility VacuumDirectionCheckSettingVisibility
        {
            get
            {
                return ACalProductInfo.Company == CompanyName.Selbera ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool IsConSTSoftware
        {
            get
            {
                return ACalProductInfo.Company == CompanyName.Selbera;
            }
        }

        /// <summary>
        /// Shows the intelligent recognizer entry in the sales demo version, or when the license
        /// permission for CalibrationSettings_IntelligentRecognizer is DisableEditor or Readonly;
        /// every other permission value collapses it. For example, a non-demo build with Readonly
        /// shows it, and the same build with any other value hides it.
        /// </summary>
        public Visibility IntelligentRecognizerVisibility
        {
            get
            {
                LicenseModulePermission permission = LicenseModuleHelper.GetLicenseModulePermission(
                    LicenseModuleNamePermission.CalibrationSettings_IntelligentRecognizer);
                return (ACalProductInfo.IsSalesDemoVersion ||
                    permission == LicenseModulePermission.DisableEditor ||
                    permission == LicenseModulePermission.Readonly) ?
                    Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion ConST特定控件

        #endregion

        #region 命令
        /// <summary>
        /// Command properties have private setters, so only code inside this partial class can
        /// assign them. The handlers they stand for, such as CertificateUpdateConfig, are private
        /// methods further down.
        /// </summary>
        public IDelegateCommand CertificateUpdateConfigCommand
        {
            get;
            private set;
        }

        public IDelegateCommand RecordUpdateConfigCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Replacing the whole collection goes through SetPropertyValue. Adding or removing items
        /// in the existing collection relies on ObservableCollection's own change events instead.
        /// </summary>
        public ObservableCollection<BusinessType> BusinessTypeList
        {
            get
            {
                return _BusinessTypeList;
            }
            set
            {
                SetPropertyValue(ref _BusinessTypeList, value, "BusinessTypeList");
            }
        }

        public BusinessType SelectedBusinessType
        {
            get
            {
                return _SelectedBusinessType;
            }
            set
            {
                if (SetPropertyValue(ref _SelectedBusinessType, value, "SelectedBusinessType"))
                {

                }
            }
        }

        public bool IsPreviewCalibrationDataFirst
        {
            get
            {
                return _IsPreviewCalibrationDataFirst;
            }
            set
            {
                SetPropertyValue(ref _IsPreviewCalibrationDataFirst, value, "IsPreviewCalibrationDataFirst");
            }
        }

        public bool IsUsingSampleNoReplaceRecordNo
        {
            get
            {
                return _IsUsingSampleNoReplaceRecordNo;
            }
            set
            {
                SetPropertyValue(ref _IsUsingSampleNoReplaceRecordNo, value, "IsUsingSampleNoReplaceRecordNo");
            }
        }

        public bool IsShowVertifierAndCalibratorWhenPrintCert
        {
            get
            {
                return _IsShowVertifierAndCalibratorWhenPrintCert;
            }
            set
            {
                SetPropertyValue(ref _IsShowVertifierAndCalibratorWhenPrintCert, value, "IsShowVertifierAndCalibratorWhenPrintCert");
            }
        }

        /// <summary>
        /// The property is passed to SetPropertyValue as an expression, which a rename updates
        /// along with the property. Setters that pass a string literal, such as
        /// "EnabledExcelPreview", need that literal edited by hand.
        /// </summary>
        public bool IsOneWayCalRoundTrip
        {
            get
            {
                return _IsOneWayCalRoundTrip;
            }
            set
            {
                SetPropertyValue(ref _IsOneWayCalRoundTrip, value, () => IsOneWayCalRoundTrip);
            }
        }

        public bool EnabledExcelPreview
        {
            get
            {
                return _EnabledExcelPreview;
            }
            set
            {
                SetPropertyValue(ref _EnabledExcelPreview, value, "EnabledExcelPreview");
            }
        }

        public bool IsEnableNewUncertaintySystem
        {
            get
            {
                return _IsEnableNewUncertaintySystem;
            }
            set
            {
                SetPropertyValue(ref _IsEnableNewUncertaintySystem, value, () => IsEnableNewUncertaintySystem);
            }
        }

        public bool IsAutoUploadRecordAfterCalibration
        {
            get
            {
                return _IsAutoUploadRecordAfterCalibration;
            }
            set
            {
                SetPropertyValue(ref _IsAutoUploadRecordAfterCalibration, value, () => IsAutoUploadRecordAfterCalibration);
            }
        }

        /// <summary>
        /// 打开认证单更新配置窗口
        /// </summary>
        private void CertificateUpdateConfig()
        {
            try
            {
                // Each call builds a fresh configuration view model, so no dialog state carries
                // over from one opening to the next.
                CertificateUpdateConfigurationViewModel vm =
                    new CertificateUpdateConfigurationViewModel();

                // Passes the view key and the new view model to _uiVisualizer.ShowDialog; the
                // returned result is not read here.
                _uiVisualizer.ShowDialog("Cal2ModuleCertificateUpdateConfigurationView", vm);
            }
            catch (Exception ex)
            {
                // Any exception from building or showing the dialog stops here in ExceptionHelper
                // and does not reach the command that called this method.
                ExceptionHelper.HandleException(ex);
            }
        }

        private void RecordUpdateConfig()
        {
            try
            {
                // Follows the same pattern as CertificateUpdateConfig, with its own view model and
                // view key.
                RecordUpdateConfigurationViewModel vm =
                    new RecordUpdateConfigurationViewModel();

                _uiVisualizer.ShowDialog("Cal2ModuleRecordUpdateConfigurationView", vm);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void EditCalibrationPeriod()
        {
            try
            {
                // Opens the calibration period dialog with a fresh view model. Failures go to
                // ExceptionHelper, as in the other dialog openers.
                CalibratingPeriodManagementViewModel vm =
                    new CalibratingPeriodManagementViewModel();

                bool? result = _uiVisualizer.ShowDialog("CalibratingPeriodManagementView",vm);

                if (result.HasValue && result.Value)
                {
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
       }

        /// <summary>
        /// The pressure and temperature unit lists use two different Unit types from separate
        /// namespaces. They are written fully qualified because both namespaces are imported here
        /// and the bare name Unit would be ambiguous.
        /// </summary>
        public List<Cal2.MetrologyBase.Unit> PressureUnitList
        {
            get
            {
                return _PressureUnitList;
            }
            set
            {
                SetPropertyValue(ref _PressureUnitList, value, "PressureUnitList");
            }
        }

        public Cal2.MetrologyBase.Unit DefaultPressureUnit
        {
            get
            {
                return _DefaultPressureUnit;
            }
            set
            {
                SetPropertyValue(ref _DefaultPressureUnit, value, "DefaultPressureUnit");
            }
        }

        public List<Selbera.Domain.Unit> CalTemperatureUnitList
        {
            get
            {
                return _CalTemperatureUnitList;
            }
            set
            {
                SetPropertyValue(ref _CalTemperatureUnitList, value, "CalTemperatureUnitList");
            }
        }

        public Selbera.Domain.Unit DefaultTemperatureUnit
        {
            get
            {
                return _DefaultTemperatureUnit;
            }
            set
            {
                SetPropertyValue(ref _DefaultTemperatureUnit, value, "DefaultTemperatureUnit");
            }
        }

        /// <summary>
        /// Each NumberSetting property holds the numbering rule for one identifier. Only swapping
        /// in a whole new object goes through this setter; edits made on the existing object do not
        /// pass through it.
        /// </summary>
        public NumberSetting ConsignationNoSetting
        {
            get
            {
                return _ConsignationNoSetting;
            }
            set
            {
                SetPropertyValue(ref _ConsignationNoSetting, value, "ConsignationNoSetting");
            }
        }

        public NumberSetting FactoryNoSetting
        {
            get
            {
                return _FactoryNoSetting;
            }
            set
            {
                SetPropertyValue(ref _FactoryNoSetting, value, "FactoryNoSetting");
            }
        }

        public NumberSetting SampleNoSetting
        {
            get
            {
                return _SampleNoSetting;
            }
            set
            {
                SetPropertyValue(ref _SampleNoSetting, value, "SampleNoSetting");
            }
        }
 
 
        public NumberSetting ReserveNoOneSetting
        {
            get
            {
                return _ReserveNoOneSetting;
            }
            set
            {
                SetPropertyValue(ref _ReserveNoOneSetting, value, "ReserveNoOneSetting");
            }
        }

        public NumberSetting ReserveNoTwoSetting
        {
            get
            {
                return _ReserveNoTwoSetting;
            }
            set
            {
                SetPropertyValue(ref _ReserveNoTwoSetting, value, "ReserveNoTwoSetting");
            }
        }

        public NumberSetting DUTNoSetting
        {
            get
            {
                return _DUTNoSetting;
            }
            set
            {
                SetPropertyValue(ref _DUTNoSetting, value, "DUTNoSetting");
            }
        }

        public IDelegateCommand CalibratorTaskManagementUploadDownloadConfigCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 打开任务管理多校准仪工作模式配置窗口
        /// </summary>
        private void CalibratorTaskManagementDownloadUploadConfig()
        {
            try
            {
                // The view model type is written with its full namespace because it lives in a
                // TaskManagement sub-namespace that is not imported here.
                Cal2.Wpf.Modules.Settings.ViewModels.TaskManagement.CalibratorTaskManagementConfigViewModel vm =
                    new Cal2.Wpf.Modules.Settings.ViewModels.TaskManagement.CalibratorTaskManagementConfigViewModel();

                // Opens modally like the other configuration dialogs; nothing is read back from it
                // here.
                _uiVisualizer.ShowDialog("Cal2UI_Settings_TaskManagement_CalibratorTaskManagementConfigView", vm);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public List<CalibrationIntervalDateType> CalIntervalTypes
        {
            get
            {
                return _CalIntervalTypes;
            }
            set
            {
                SetPropertyValue(ref _CalIntervalTypes, value, "CalIntervalTypes");
            }
        }

        #region 压力仪表设置

        #region 压力表设置

        public IDelegateCommand DialNewAccuracyCommand { get; private set; }
        public IDelegateCommand DialRemoveAccuracyCommand { get; private set; }
        public IDelegateCommand DialAddAccuracyCommand { get; private set; }

        public string DialWordsOfCertificate
        {
            get
            {
                return _DialWordsOfCertificate;
            }
            set
            {
                SetPropertyValue(ref _DialWordsOfCertificate, value, "DialWordsOfCertificate");
            }
        }

        public int DialSetPointNumber
        {
            get
            {
                return _DialSetPointNumber;
            }
            set
            {
                SetPropertyValue(ref _DialSetPointNumber, value, "DialSetPointNumber");
            }
        }

        public List<double> DialEstimatedAccuracyList
        {
            get
            {
                return _DialEstimatedAccuracyList;
            }
            set
            {
                SetPropertyValue(ref _DialEstimatedAccuracyList, value, "DialEstimatedAccuracyList");
            }
        }

        public double DialSelectedEstimatedAccuracy
        {
            get
            {
                return _DialSelectedEstimatedAccuracy;
            }
            set
            {
                SetPropertyValue(ref _DialSelectedEstimatedAccuracy, value, "DialSelectedEstimatedAccuracy");
            }
        }

        /// <summary>
        /// DialRemoveAccuracy treats DialAccuracyList as the selectable list, which can hold system
        /// accuracies, and DialCustomAccuracyList as the user-added subset. A removal takes the
        /// value out of both lists.
        /// </summary>
        public ObservableCollection<double> DialAccuracyList
        {
            get
            {
                return _DialAccuracyList;
            }
            set
            {
                SetPropertyValue(ref _DialAccuracyList, value, "DialAccuracyList");
            }
        }

        public ObservableCollection<double> DialCustomAccuracyList
        {
            get
            {
                return _DialCustomAccuracyList;
            }
            set
            {
                SetPropertyValue(ref _DialCustomAccuracyList, value, "DialCustomAccuracyList");
            }
        }

        /// <summary>
        /// double.NaN marks "no selection". DialRemoveAccuracy sets it when the selectable list
        /// empties, and CanDeleteDialAccuracy reads it back.
        /// </summary>
        public double DialSelectedAccuracy
        {
            get
            {
                return _DialSelectedAccuracy;
            }
            set
            {
                SetPropertyValue(ref _DialSelectedAccuracy, value, "DialSelectedAccuracy");
            }
        }

        /// <summary>
        /// Nullable so that an empty entry can be told apart from zero. CanAddDialAccuracy counts
        /// any entered number as present, including 0.
        /// </summary>
        public double? DialNewAccuracyValue
        {
            get
            {
                return _DialNewAccuracyValue;
            }
            set
            {
                SetPropertyValue(ref _DialNewAccuracyValue, value, "DialNewAccuracyValue");
            }
        }

        /// <summary>
        /// Despite its name this holds a Visibility rather than a bool. DialNewAccuracy toggles it
        /// to show or hide the entry for a new accuracy.
        /// </summary>
        public Visibility IsNewDialAccuracyVisible
        {
            get
            {
                return _IsNewDialAccuracyVisible;
            }
            set
            {
                SetPropertyValue(ref _IsNewDialAccuracyVisible, value, "IsNewDialAccuracyVisible");
            }
        }


        /// <summary>
        /// False only when DialSelectedAccuracy is NaN, the no-selection marker. It does not test
        /// whether the value is a system accuracy; DialRemoveAccuracy checks that separately.
        /// </summary>
        private bool CanDeleteDialAccuracy
        {
            get
            {
                return !double.IsNaN(DialSelectedAccuracy);
            }
        }

        /// <summary>
        /// Checks only that a value has been entered.
        /// </summary>
        private bool CanAddDialAccuracy
        {
            get
            {
                return DialNewAccuracyValue != null;
            }
        }


        public ObservableCollection<DecimalDigitsRoundingOffMode> DialGaugeToleranceDecimalDigitsRoundingOffModes
        {
            get
            {
                return _DialGaugeToleranceDecimalDigitsRoundingOffModes;
            }
            set
            {
                SetPropertyValue(ref _DialGaugeToleranceDecimalDigitsRoundingOffModes, value, () => DialGaugeToleranceDecimalDigitsRoundingOffModes);
            }
        }

        /// <summary>
        /// Chooses how dial-gauge tolerance values are rounded to decimal digits. It is shown only
        /// for the Selbera edition, through
        /// DialGaugeToleranceDecimalDigitsRoundingOffModeVisibility.
        /// </summary>
        public DecimalDigitsRoundingOffMode SelectedDialGaugeToleranceDecimalDigitsRoundingOffMode
        {
            get
            {
                return _SelectedDialGaugeToleranceDecimalDigitsRoundingOffMode;
            }
            set
            {
                SetPropertyValue(ref _SelectedDialGaugeToleranceDecimalDigitsRoundingOffMode, value, () => SelectedDialGaugeToleranceDecimalDigitsRoundingOffMode);
            }
        }

        public bool EnableScaleMultiplier
        {
            get
            {
                return _EnableScaleMultiplier;
            }
            set
            {
                SetPropertyValue(ref _EnableScaleMultiplier, value, "EnableScaleMultiplier");
            }
        }

        public bool DialGaugeZeroPointDisplayAsText
        {
            get
            {
                return _DialGaugeZeroPointDisplayAsText;
            }
            set
            {
                SetPropertyValue(ref _DialGaugeZeroPointDisplayAsText, value, () => DialGaugeZeroPointDisplayAsText);
            }
        }

        /// <summary>
        /// The four zero-point remark strings cover each pairing of with or without Shotpin and
        /// pass or fail. Each one is stored independently.
        /// </summary>
        public string DialGaugeHasShotpinZeroPointPassRemark
        {
            get
            {
                return _DialGaugeHasShotpinZeroPointPassRemark;
            }
            set
            {
                SetPropertyValue(ref _DialGaugeHasShotpinZeroPointPassRemark, value, () => DialGaugeHasShotpinZeroPointPassRemark);
            }
        }

        public string DialGaugeHasShotpinZeroPointFailRemark
        {
            get
            {
                return _DialGaugeHasShotpinZeroPointFailRemark;
            }
            set
            {
                SetPropertyValue(ref _DialGaugeHasShotpinZeroPointFailRemark, value, () => DialGaugeHasShotpinZeroPointFailRemark);
            }
        }

        public string DialGaugeNoShotpinZeroPointPassRemark
        {
            get
            {
                return _DialGaugeNoShotpinZeroPointPassRemark;
            }
            set
            {
                SetPropertyValue(ref _DialGaugeNoShotpinZeroPointPassRemark, value, () => DialGaugeNoShotpinZeroPointPassRemark);
            }
        }

        public string DialGaugeNoShotpinZeroPointFailRemark
        {
            get
            {
                return _DialGaugeNoShotpinZeroPointFailRemark;
            }
            set
            {
                SetPropertyValue(ref _DialGaugeNoShotpinZeroPointFailRemark, value, () => DialGaugeNoShotpinZeroPointFailRemark);
            }
        }

        #endregion 压力表设置

        #region MyRegion

        /// <summary>
        /// Vacuum direction check settings are shown only for the Selbera edition, through
        /// VacuumDirectionCheckSettingVisibility. The normalize helpers below define their allowed
        /// ranges.
        /// </summary>
        public bool IsEnableVacuumDirectionCheck
        {
            get
            {
                return _IsEnableVacuumDirectionCheck;
            }
            set
            {
                SetPropertyValue(ref _IsEnableVacuumDirectionCheck, value, () => IsEnableVacuumDirectionCheck);
            }
        }

        public double VacuumDirectionCheckPositiveUpperLimitThreshold
        {
            get
            {
                return _VacuumDirectionCheckPositiveUpperLimitThreshold;
            }
            set
            {
                SetPropertyValue(ref _VacuumDirectionCheckPositiveUpperLimitThreshold, value, () => VacuumDirectionCheckPositiveUpperLimitThreshold);
            }
        }

        public double VacuumDirectionCheckControlPressure
        {
            get
            {
                return _VacuumDirectionCheckControlPressure;
            }
            set
            {
                SetPropertyValue(ref _VacuumDirectionCheckControlPressure, value, () => VacuumDirectionCheckControlPressure);
            }
        }

        /// <summary>
        /// Text and number are kept in separate fields. A string that
        /// DataConverter.ICStringToDouble parses, for example "-0.05", also sets
        /// VacuumDirectionCheckControlPressure to -0.05. Text that fails to parse is still stored
        /// but leaves the last good number in place.
        /// </summary>
        public string VacuumDirectionCheckControlPressureText
        {
            get
            {
                return _VacuumDirectionCheckControlPressureText;
            }
            set
            {
                SetPropertyValue(ref _VacuumDirectionCheckControlPressureText, value, () => VacuumDirectionCheckControlPressureText);

                // Parsing happens after the text is stored, so the typed text survives even when
                // the number is not updated.
                double number;
                if (DataConverter.ICStringToDouble(value, out number))
                    VacuumDirectionCheckControlPressure = number;
            }
        }

        public string VacuumDirectionCheckPassRemark
        {
            get
            {
                return _VacuumDirectionCheckPassRemark;
            }
            set
            {
                SetPropertyValue(ref _VacuumDirectionCheckPassRemark, value, () => VacuumDirectionCheckPassRemark);
            }
        }

        public string VacuumDirectionCheckFailRemark
        {
            get
            {
                return _VacuumDirectionCheckFailRemark;
            }
            set
            {
                SetPropertyValue(ref _VacuumDirectionCheckFailRemark, value, () => VacuumDirectionCheckFailRemark);
            }
        }

        /// <summary>
        /// Replaces NaN, infinity and negative thresholds with 0.3 and keeps any other value,
        /// including 0. For example, -1 becomes 0.3 and 0.5 stays 0.5.
        /// </summary>
        private double NormalizeVacuumDirectionCheckPositiveUpperLimitThreshold(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value) || value < 0)
                return 0.3;
            else
                return value;
        }

        /// <summary>
        /// Clamps the control pressure to the range -0.1 to 0 and maps NaN or infinity to -0.07.
        /// For example, -0.2 becomes -0.1, 0.05 becomes 0 and -0.05 is kept. The infinity test
        /// comes first, so negative infinity yields -0.07, not -0.1.
        /// </summary>
        private double NormalizeVacuumDirectionCheckControlPressure(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return -0.07;
            else if (value < -0.1)
                return -0.1;
            else if (value > 0)
                return 0;
            else
                return value;
        }


        #endregion

        /// <summary>
        /// Toggles the new-accuracy entry between Visible and Collapsed. Any state other than
        /// Visible, including Hidden, is treated as hidden and becomes Visible.
        /// </summary>
        public void DialNewAccuracy()
        {
            if (IsNewDialAccuracyVisible == Visibility.Visible)
                IsNewDialAccuracyVisible = Visibility.Collapsed;
            else
                IsNewDialAccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// Refuses to delete any value found in the dial gauge's system accuracy list. It warns the
        /// user and leaves both lists and the selection as they were.
        /// </summary>
        public void DialRemoveAccuracy()
        {
            if (GlobalParam.Instance.DialPressureGauge.Accuracy.SystemAccuracyList.Contains(DialSelectedAccuracy))
            {
                // Both texts are resource keys, resolved into the current language at the moment
                // of the warning.
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                // Returning here keeps the system value selected, so pressing remove again shows
                // the same warning.
                return;
            }
            else
            {
                // The value is removed from the custom list before the selectable list.
                // ObservableCollection.Remove drops the first equal entry and returns false when
                // the value is absent, so a value missing from one list is still removed from the
                // other.
                DialCustomAccuracyList.Remove(DialSelectedAccuracy);
                DialAccuracyList.Remove(DialSelectedAccuracy);

                // The selection is reset after the removal so it never points at a deleted value.
                // With [1.0, 1.6] left, 1.0 becomes selected; with nothing left it becomes NaN,
                // which CanDeleteDialAccuracy reads as no selection.
                DialSelectedAccuracy = DialAccuracyList.Count < 1 ? double.NaN : DialAccuracyList[0];
            }
        }

        #endregion 压力仪表设置

        #endregion
    }
}
