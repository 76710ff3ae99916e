/*
 * Prepares the calibration settings view model before any stored settings are read. It fills the
 * lookup lists the view binds to, including interval types, pressure units, K/C/F temperature
 * units, rounding modes and numerical symbols. For each instrument kind it creates a
 * new/remove/add command trio over that kind's accuracy list, plus commands that open the
 * configuration dialogs. It then hides every "new accuracy" entry and points each selection at the
 * first list entry, or NaN while the list is still empty. It decides whether the uncertainty model
 * is shown and calls LoadAllSettings last, so that call finds every command and default already in
 * place.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Views;
using Cal2.Wpf.Modules.Settings.Views;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    // ReSharper disable ReturnTypeCanBeEnumerable.Global
    public partial class CalibrationSettingViewModel : ModuleViewModel
    {
        #region Fields

        /// <summary>
        /// When MEF composes this instance it sets the imported field, and that happens after the
        /// constructor returns. Only code that runs later, such as the dialog commands, can rely on
        /// it. The explicit null initializer keeps the compiler from warning that the field is
        /// never assigned.
        /// </summary>
        [Import]
        // ReSharper disable InconsistentNaming
        private IUIVisualizer _uiVisualizer = null;
        // ReSharper restore InconsistentNaming

        private ObservableCollection<double> _DialCustomAccuracyList = new ObservableCollection<double>();
        /// <summary>
        /// Default for the vacuum direction check threshold, held until a stored value is assigned.
        /// </summary>
        private double _VacuumDirectionCheckPositiveUpperLimitThreshold = 0.3;
        /// <summary>
        /// The numeric control pressure and its text form below start out as the same value. Keep
        /// both initializers in step when either default changes.
        /// </summary>
        private double _VacuumDirectionCheckControlPressure = -0.07;
        private string _VacuumDirectionCheckControlPressureText = "-0.07";
        /// <summary>
        /// Each instrument kind has its own custom accuracy list, created empty rather than null.
        /// Adds and bindings can use it before any settings are loaded.
        /// </summary>
        private ObservableCollection<double> _PrecisionCustomAccuracyList = new ObservableCollection<double>();

        private ObservableCollection<double> _Precision300CustomAccuracyList = new ObservableCollection<double>();

        private ObservableCollection<double> _TransmitterCustomAccuracyList = new ObservableCollection<double>();
        /// <summary>
        /// Digital stability options start switched off. Their notes start as empty strings rather
        /// than null, so text bindings and string operations have a value to work on.
        /// </summary>
        private bool _DigitalStabliltyIsStandardTestMethod = false;
        private bool _DigitalIsCheckStabilityBelowZeroPointZeroFive = false;
        private string _DigitalStabilityNoteFirst = string.Empty;
        private string _DigitalStabilityNoteAdjusted = string.Empty;
        private ObservableCollection<double> _DigitalCustomAccuracyList = new ObservableCollection<double>();
        private ObservableCollection<double> _SwitchCustomAccuracyList = new ObservableCollection<double>();
        /// <summary>
        /// Starts false, so the original-data-only option is off until a loaded or user value
        /// changes it.
        /// </summary>
        private bool _IsOnlyShowOriginalData = false;

        private ObservableCollection<double> _PressureSensorCustomAccuracyList = new ObservableCollection<double>();

        private ObservableCollection<double> _PressureControllerCustomAccuracyList = new ObservableCollection<double>();

        /// <summary>
        /// The pressure controller "new accuracy" entry gets its hidden state only from this
        /// initializer. The constructor's later block, which collapses each other kind's entry and
        /// sets its selection, does not touch the pressure controller.
        /// </summary>
        private Visibility _IsNewPressureControllerAccuracyVisible = Visibility.Collapsed;

        private ObservableCollection<double> _SphygmomanometerCustomAccuracyList = new ObservableCollection<double>();

        private ObservableCollection<double> _LocomotivePressureGaugeCustomAccuracyList = new ObservableCollection<double>();

        private ObservableCollection<double> _IPConvertersCustomAccuracyList = new ObservableCollection<double>();

        private ObservableCollection<double> _RegulatorCustomAccuracyList = new ObservableCollection<double>();

        private ObservableCollection<double> _RegulatorWithFlowmeterCustomAccuracyList = new ObservableCollection<double>();

        private ObservableCollection<double> _FlowmeterCustomAccuracyList = new ObservableCollection<double>();

        private ObservableCollection<double> _DigitalBarometerCustomAccuracyList = new ObservableCollection<double>();

        private ObservableCollection<double> _AtmosphericPressureSensorCustomAccuracyList = new ObservableCollection<double>();

        private ObservableCollection<double> _PressureScannerCustomAccuracyList = new ObservableCollection<double>();
        /// <summary>
        /// These flags start false. The constructor may switch the uncertainty model flag on from
        /// the trial level or the INI setting before LoadAllSettings runs.
        /// </summary>
        private bool _RangeOf90To100PercentNotDownGradeCalculate = false;
        private bool _ShowCheckUncertaintyModel = false;
        private bool _IsShowTrialUncertainty = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Commands are created before LoadAllSettings is called, so they are in place when the
        /// settings are loaded.
        /// </summary>
        public CalibrationSettingViewModel()
        {
            // Set before anything else, so that LoadAllSettings, called at the end of the
            // constructor, runs with the first-load state.
            isFirstLoad = true;

            CalIntervalTypes = CalibrationIntervalDateType.GetData();

            PressureUnitList = Cal2.MetrologyBase.Unit.GetPressureUnits();

            // The cast to DomainUnitCollectionBase throws InvalidCastException here if Units is
            // another type, and that would fail the whole constructor. Copying UnitsArrayKCF into
            // a new List gives the view a list of its own instead of binding to the array.
            CalTemperatureUnitList = new System.Collections.Generic.List<Selbera.Domain.Unit>(((DomainUnitCollectionBase)TemperatureUnitCollection.Units).UnitsArrayKCF);

            //输出公式里的温度
            TempUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);

            // The item order sets the order offered in the view. This general list has all four
            // modes.
            DecimalDigitsRoundingOffModes = new ObservableCollection<DecimalDigitsRoundingOffMode> 
            {
                DecimalDigitsRoundingOffMode.Preserve,
                DecimalDigitsRoundingOffMode.SameAsReferenceValue,
                DecimalDigitsRoundingOffMode.SameAsDutValue,
                DecimalDigitsRoundingOffMode.SameAsLongest
            };

            // The dial gauge tolerance list leaves out SameAsReferenceValue, so that mode cannot
            // be chosen for dial gauge tolerances.
            DialGaugeToleranceDecimalDigitsRoundingOffModes = new ObservableCollection<DecimalDigitsRoundingOffMode> 
            {
                DecimalDigitsRoundingOffMode.Preserve,
                DecimalDigitsRoundingOffMode.SameAsDutValue,
                DecimalDigitsRoundingOffMode.SameAsLongest
            };

            // RefreshCommand reruns the same LoadAllSettings that the constructor calls last, so a
            // refresh reloads every setting rather than one section.
            NumericalSymbolTypes = NumericalSymbolType.GetNumericalSymbolTypes();
            RefreshCommand = new DelegateCommand(LoadAllSettings);
            SaveCommand = new DelegateCommand(Save);

            #region 任务管理 上传下载服务配置
            // Opens the configuration for task management upload and download; like the next two
            // commands it runs with no parameter.
            CalibratorTaskManagementUploadDownloadConfigCommand = new DelegateCommand(CalibratorTaskManagementDownloadUploadConfig);
            #endregion 
            #region 证书自动上传服务配置
            CertificateUpdateConfigCommand = new DelegateCommand(CertificateUpdateConfig);
            #endregion 证书自动上传服务配置

            #region 原始记录 上传下载服务配置
            RecordUpdateConfigCommand = new DelegateCommand(RecordUpdateConfig);
            #endregion 原始记录 上传下载服务配置

            #region 指示值误差准确度
            DialNewAccuracyCommand = new DelegateCommand(DialNewAccuracy);
            // The can-execute lambdas read CanDeleteDialAccuracy and CanAddDialAccuracy each time
            // the command is asked. They are not evaluated once here, so the buttons follow the
            // current state of those properties. The same pattern repeats for every instrument
            // kind below.
            DialRemoveAccuracyCommand = new DelegateCommand(DialRemoveAccuracy, () => CanDeleteDialAccuracy);
            DialAddAccuracyCommand = new DelegateCommand(DialAddAccuracy, () => CanAddDialAccuracy);
            #endregion

            #region 精密压力表
            // Precision pressure gauges keep a list and commands of their own, separate from the
            // 300 variant that follows.
            PrecisionNewAccuracyCommand = new DelegateCommand(PrecisionNewAccuracy);
            PrecisionRemoveAccuracyCommand = new DelegateCommand(PrecisionRemoveAccuracy, () => CanDeletePrecisionAccuracy);
            PrecisionAddAccuracyCommand = new DelegateCommand(PrecisionAddAccuracy, () => CanAddPrecisionAccuracy);
            #endregion

            #region 精密压力表300
            Precision300NewAccuracyCommand = new DelegateCommand(Precision300NewAccuracy);
            Precision300RemoveAccuracyCommand = new DelegateCommand(Precision300RemoveAccuracy, () => CanDeletePrecision300Accuracy);
            Precision300AddAccuracyCommand = new DelegateCommand(Precision300AddAccuracy, () => CanAddPrecision300Accuracy);
            #endregion

            #region 变送器
            // The transmitter trio follows the same new/remove/add pattern, with its own
            // can-delete and can-add properties.
            TransmitterNewAccuracyCommand = new DelegateCommand(TransmitterNewAccuracy);
            TransmitterRemoveAccuracyCommand = new DelegateCommand(TransmitterRemoveAccuracy, () => CanDeleteTransmitterAccuracy);
            TransmitterAddAccuracyCommand = new DelegateCommand(TransmitterAddAccuracy, () => CanAddTransmitterAccuracy);
            #endregion

            #region 压力数字
            DigitalNewAccuracyCommand = new DelegateCommand(DigitalNewAccuracy);
            DigitalRemoveAccuracyCommand = new DelegateCommand(DigitalRemoveAccuracy, () => CanDeleteDigitalAccuracy);
            DigitalAddAccuracyCommand = new DelegateCommand(DigitalAddAccuracy, () => CanAddDigitalAccuracy);
            #endregion

            #region 电气压力表

            // The switch trio works on the switch accuracy list, which is separate from the
            // digital list above.
            SwitchNewAccuracyCommand = new DelegateCommand(SwitchNewAccuracy);
            SwitchRemoveAccuracyCommand = new DelegateCommand(SwitchRemoveAccuracy, () => CanDeleteSwitchAccuracy);
            SwitchAddAccuracyCommand = new DelegateCommand(SwitchAddAccuracy, () => CanAddSwitchAccuracy);

            #endregion


            #region 压力传感器
            PressureSensorNewAccuracyCommand = new DelegateCommand(PressureSensorNewAccuracy);
            PressureSensorRemoveAccuracyCommand = new DelegateCommand(PressureSensorRemoveAccuracy, () => CanDeletePressureSensorAccuracy);
            PressureSensorAddAccuracyCommand = new DelegateCommand(PressureSensorAddAccuracy, () => CanAddPressureSensorAccuracy);
            #endregion

            #region 压力控制器
            // These commands are created like the others, but the pressure controller selection is
            // not initialised later in this constructor.
            PressureControllerNewAccuracyCommand = new DelegateCommand(PressureControllerNewAccuracy);
            PressureControllerRemoveAccuracyCommand = new DelegateCommand(PressureControllerRemoveAccuracy, () => CanDeletePressureControllerAccuracy);
            PressureControllerAddAccuracyCommand = new DelegateCommand(PressureControllerAddAccuracy, () => CanAddPressureControllerAccuracy);
            #endregion

            #region 血压计
            SphygmomanometerNewAccuracyCommand = new DelegateCommand(SphygmomanometerNewAccuracy);
            SphygmomanometerRemoveAccuracyCommand = new DelegateCommand(SphygmomanometerRemoveAccuracy, () => CanDeleteSphygmomanometerAccuracy);
            SphygmomanometerAddAccuracyCommand = new DelegateCommand(SphygmomanometerAddAccuracy, () => CanAddSphygmomanometerAccuracy);
            #endregion

            #region 调节器
            RegulatorNewAccuracyCommand = new DelegateCommand(RegulatorNewAccuracy);
            RegulatorRemoveAccuracyCommand = new DelegateCommand(RegulatorRemoveAccuracy, () => CanDeleteRegulatorAccuracy);
            RegulatorAddAccuracyCommand = new DelegateCommand(RegulatorAddAccuracy, () => CanAddRegulatorAccuracy);
            #endregion

            #region 带流量计调节器
            RegulatorWithFlowmeterNewAccuracyCommand = new DelegateCommand(RegulatorWithFlowmeterNewAccuracy);
            RegulatorWithFlowmeterRemoveAccuracyCommand = new DelegateCommand(RegulatorWithFlowmeterRemoveAccuracy, () => CanDeleteRegulatorWithFlowmeterAccuracy);
            RegulatorWithFlowmeterAddAccuracyCommand = new DelegateCommand(RegulatorWithFlowmeterAddAccuracy, () => CanAddRegulatorWithFlowmeterAccuracy);
            #endregion

            #region 流量计
            FlowmeterNewAccuracyCommand = new DelegateCommand(FlowmeterNewAccuracy);
            FlowmeterRemoveAccuracyCommand = new DelegateCommand(FlowmeterRemoveAccuracy, () => CanDeleteFlowmeterAccuracy);
            FlowmeterAddAccuracyCommand = new DelegateCommand(FlowmeterAddAccuracy, () => CanAddFlowmeterAccuracy);

            // Flowmeters are the only kind with a second command trio, for the medium density
            // list. Its selection is handled apart from the accuracy selection below.
            FlowmeterNewDensityCommand = new DelegateCommand(FlowmeterNewDensity);
            FlowmeterRemoveDensityCommand = new DelegateCommand(FlowmeterRemoveDensity, () => CanDeleteFlowmeterDensity);
            FlowmeterAddDensityCommand = new DelegateCommand(FlowmeterAddDensity, () => CanAddFlowmeterDensity);
            #endregion

            #region 电接点压力计
            LocomotivePressureGaugeNewAccuracyCommand = new DelegateCommand(LocomotivePressureGaugeNewAccuracy);
            LocomotivePressureGaugeRemoveAccuracyCommand = new DelegateCommand(LocomotivePressureGaugeRemoveAccuracy, () => CanDeleteLocomotivePressureGaugeAccuracy);
            LocomotivePressureGaugeAddAccuracyCommand = new DelegateCommand(LocomotivePressureGaugeAddAccuracy, () => CanAddLocomotivePressureGaugeAccuracy);
            #endregion

            #region IP转换器
            // The IP converter trio follows the same pattern, with its own can-delete and can-add
            // properties.
            IPConvertersNewAccuracyCommand = new DelegateCommand(IPConvertersNewAccuracy);
            IPConvertersRemoveAccuracyCommand = new DelegateCommand(IPConvertersRemoveAccuracy, () => CanDeleteIPConvertersAccuracy);
            IPConvertersAddAccuracyCommand = new DelegateCommand(IPConvertersAddAccuracy, () => CanAddIPConvertersAccuracy);
            #endregion

            #region 数字仪表的气压标准器
            DigitalBarometerNewAccuracyCommand = new DelegateCommand(DigitalBarometerNewAccuracy);
            DigitalBarometerRemoveAccuracyCommand = new DelegateCommand(DigitalBarometerRemoveAccuracy, () => CanDeleteDigitalBarometerAccuracy);
            DigitalBarometerAddAccuracyCommand = new DelegateCommand(DigitalBarometerAddAccuracy, () => CanAddDigitalBarometerAccuracy);
            #endregion

            #region 大气压力传感器
            AtmosphericPressureSensorNewAccuracyCommand = new DelegateCommand(AtmosphericPressureSensorNewAccuracy);
            AtmosphericPressureSensorRemoveAccuracyCommand = new DelegateCommand(AtmosphericPressureSensorRemoveAccuracy, () => CanDeleteAtmosphericPressureSensorAccuracy);
            AtmosphericPressureSensorAddAccuracyCommand = new DelegateCommand(AtmosphericPressureSensorAddAccuracy, () => CanAddAtmosphericPressureSensorAccuracy);
            #endregion

            #region 压力扫描阀
            PressureScannerNewAccuracyCommand = new DelegateCommand(PressureScannerNewAccuracy);
            PressureScannerRemoveAccuracyCommand = new DelegateCommand(PressureScannerRemoveAccuracy, () => CanDeletePressureScannerAccuracy);
            PressureScannerAddAccuracyCommand = new DelegateCommand(PressureScannerAddAccuracy, () => CanAddPressureScannerAccuracy);
            #endregion

            // A plain dialog-opening command with no can-execute check, like the system
            // configuration commands that follow.
            OpenINTELRConfigWindowCommand = new DelegateCommand(OpenINTELRConfigWindow);

            #region 系统配置温度单位编辑
            // Opens the editor for temperature instrument levels; the commands from here to the
            // system policy command each open one configuration editor.
            EditTempUUTCalLevelCommand = new DelegateCommand(EditTempUUTCalLevel);
            #endregion

            #region 系统配置温度计算参数配置
            EditTempCalParameterCommand = new DelegateCommand(EditTempCalParameter);
            #endregion

            #region 系统配置温度计算参数引线配置
            EditTempCompensatingCableCommand = new DelegateCommand(EditTempCompensatingCable);
            #endregion

            #region 系统配置温湿度计算参数
            EditThermohyCalParameterCommand = new DelegateCommand(EditThermohyCalParameter); 
            #endregion

            #region 系统配置场模型
            EditFieldModelDiagramCommand = new DelegateCommand(EditFieldModelDiagram);
            #endregion

            #region 系统配置检定周期设置
            EditCalibrationPeriodCommand = new DelegateCommand(EditCalibrationPeriod);
            #endregion

            #region 系统配置测量不确定度管理
            // Opens uncertainty management; whether its entry is offered depends on
            // ShowCheckUncertaintyModel, set near the end of this constructor.
            ManageUncertaintyCommand = new DelegateCommand(ManageUncertainty);
            #endregion

            #region 系统配置不确定度试验切换等级
            TrialUncertaintyCommand = new DelegateCommand(TrialUncertainty);
            #endregion

            #region 计算方式设置
            // The generic command hands the binding's command parameter to EditCalculationMethod
            // as a string. The view therefore decides which calculation method is edited through
            // that parameter.
            EditCalculationMethodCommand = new DelegateCommand<string>(EditCalculationMethod);
            #endregion

            #region 系统配置参考值舍化规则
            ReferenceValueRoundingMethodConfigCommand = new DelegateCommand(ReferenceValueRoundingMethodConfig);//系统配置参考值舍化规则
            #endregion

            #region 系统配置校准标准器
            // Bound to EditMeasurementStandar, defined below, which opens the measurement standard
            // management dialog.
            EditMeasurementStandarCommand = new DelegateCommand(EditMeasurementStandar);//系统配置校准标准器
            #endregion

            #region 系统配置试验溶液

            EditTempFieldProbeTestSolutionsCommand = new DelegateCommand(EditTempFieldTestSolutions);
            #endregion

            #region 系统配置-系统策略
            EditSystemPolicyCommand = new DelegateCommand(EditSystemPolicy);
            #endregion
            // Every "new accuracy" input starts collapsed, so each kind shows only its existing
            // list until the user asks to add a value.
            this.IsNewDialAccuracyVisible = Visibility.Collapsed;
            // At construction time the lists are usually still empty, since LoadAllSettings has not run
            // yet. In that case the selection becomes NaN instead of an index error. Because NaN
            // never equals any list value, nothing appears selected until a later selection is
            // made.
            this.DialSelectedAccuracy = this.DialAccuracyList != null && this.DialAccuracyList.Count > 0 ? this.DialAccuracyList[0] : double.NaN;

            // Each later kind repeats the dial pattern: collapse the entry, then select the first
            // item or NaN when the list is null or empty.
            this.IsNewPrecisionAccuracyVisible = Visibility.Collapsed;
            this.PrecisionSelectedAccuracy = this.PrecisionAccuracyList != null && this.PrecisionAccuracyList.Count > 0 ? this.PrecisionAccuracyList[0] : double.NaN;

            this.IsNewPrecision300AccuracyVisible = Visibility.Collapsed;
            this.Precision300SelectedAccuracy = this.Precision300AccuracyList != null && this.Precision300AccuracyList.Count > 0 ? this.Precision300AccuracyList[0] : double.NaN;

            this.IsNewTransmitterAccuracyVisible = Visibility.Collapsed;
            this.TransmitterSelectedAccuracy = this.TransmitterAccuracyList != null && this.TransmitterAccuracyList.Count > 0 ? this.TransmitterAccuracyList[0] : double.NaN;

            this.IsNewDigitalAccuracyVisible = Visibility.Collapsed;
            this.DigitalSelectedAccuracy = this.DigitalAccuracyList != null && this.DigitalAccuracyList.Count > 0 ? this.DigitalAccuracyList[0] : double.NaN;

            this.IsNewSwitchAccuracyVisible = Visibility.Collapsed;
            this.SwitchSelectedAccuracy = this.SwitchAccuracyList != null && this.SwitchAccuracyList.Count > 0 ? this.SwitchAccuracyList[0] : double.NaN;

            this.IsNewPressureSensorAccuracyVisible = Visibility.Collapsed;
            this.PressureSensorSelectedAccuracy = this.PressureSensorAccuracyList != null && this.PressureSensorAccuracyList.Count > 0 ? this.PressureSensorAccuracyList[0] : double.NaN;

            this.IsNewSphygmomanometerAccuracyVisible = Visibility.Collapsed;
            this.SphygmomanometerSelectedAccuracy = this.SphygmomanometerAccuracyList != null && this.SphygmomanometerAccuracyList.Count > 0 ? this.SphygmomanometerAccuracyList[0] : double.NaN;

            this.IsNewRegulatorAccuracyVisible = Visibility.Collapsed;
            this.RegulatorSelectedAccuracy = this.RegulatorAccuracyList != null && this.RegulatorAccuracyList.Count > 0 ? this.RegulatorAccuracyList[0] : double.NaN;

            this.IsNewRegulatorWithFlowmeterAccuracyVisible = Visibility.Collapsed;
            this.RegulatorWithFlowmeterSelectedAccuracy = this.RegulatorWithFlowmeterAccuracyList != null && this.RegulatorWithFlowmeterAccuracyList.Count > 0 ? this.RegulatorWithFlowmeterAccuracyList[0] : double.NaN;

            this.IsNewFlowmeterAccuracyVisible = Visibility.Collapsed;
            this.FlowmeterSelectedAccuracy = this.FlowmeterAccuracyList != null && this.FlowmeterAccuracyList.Count > 0 ? this.FlowmeterAccuracyList[0] : double.NaN;
            this.IsNewFlowmeterDensityVisible = Visibility.Collapsed;
            // The medium density selection falls back to null rather than NaN, because the ternary
            // with a list element only compiles when that element type accepts null.
            this.SelectedMediumDensity = this.MediumDensityList != null && this.MediumDensityList.Count > 0 ? this.MediumDensityList[0] : null;

            this.IsNewLocomotivePressureGaugeAccuracyVisible = Visibility.Collapsed;
            this.LocomotivePressureGaugeSelectedAccuracy = this.LocomotivePressureGaugeAccuracyList != null && this.LocomotivePressureGaugeAccuracyList.Count > 0 ? this.LocomotivePressureGaugeAccuracyList[0] : double.NaN;

            this.IsNewIPConvertersAccuracyVisible = Visibility.Collapsed;
            this.IPConvertersSelectedAccuracy = this.IPConvertersAccuracyList != null && this.IPConvertersAccuracyList.Count > 0 ? this.IPConvertersAccuracyList[0] : double.NaN;

            this.IsNewDigitalBarometerAccuracyVisible = Visibility.Collapsed;
            this.DigitalBarometerSelectedAccuracy = this.DigitalBarometerAccuracyList != null && this.DigitalBarometerAccuracyList.Count > 0 ? this.DigitalBarometerAccuracyList[0] : double.NaN;

            this.IsNewAtmosphericPressureSensorAccuracyVisible = Visibility.Collapsed;
            this.AtmosphericPressureSensorSelectedAccuracy = this.AtmosphericPressureSensorAccuracyList != null && this.AtmosphericPressureSensorAccuracyList.Count > 0 ? this.AtmosphericPressureSensorAccuracyList[0] : double.NaN;

            this.IsNewPressureScannerAccuracyVisible = Visibility.Collapsed;
            this.PressureScannerSelectedAccuracy = this.PressureScannerAccuracyList != null && this.PressureScannerAccuracyList.Count > 0 ? this.PressureScannerAccuracyList[0] : double.NaN;

            // A trial uncertainty level of zero or more switches the uncertainty model on. A
            // negative level leaves the flag at its initial false. For example, level 0 sets it to
            // true and level -1 leaves it false.
            if (!(GlobalParam.GetTrialUncertaintyLevel() < 0))
                ShowCheckUncertaintyModel = true;

            //添加配置项，用于显示仪器测量不确定度和不确定度管理模块
            string ShowUncertaintyModel = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Setting", "IsShowSystemProfile");
            // ReadINIValue can give null when the setting is absent. The check keeps Equals from
            // being called on null, and a missing key then changes nothing.
            if (ShowUncertaintyModel != null)
            {
                // Only the exact text "1" counts. The compound OR can switch the flag on but never
                // off. If the trial level has already turned it on and the INI value is "0", it
                // stays true.
                ShowCheckUncertaintyModel |= ShowUncertaintyModel.Equals("1");
            }

            // LoadAllSettings runs last, after every command and default selection is in place,
            // and replaces the accuracy lists with the stored settings.
            LoadAllSettings();
        }

        /// <summary>
        /// Opens the measurement standard management dialog through the imported _uiVisualizer. Any
        /// exception, including one raised while the dialog runs, is passed to ExceptionHelper
        /// instead of reaching the command.
        /// </summary>
        private void EditMeasurementStandar()
        {
            try
            {
                // A new view model is created on each call, so no dialog state carries over from
                // one opening to the next.
                var msmVM = new MeasurementStandardManagementViewModel();
                // The string must match the name under which the view is registered with the
                // visualizer. If _uiVisualizer has not been imported, this call throws and the
                // catch below handles it.
                var result = _uiVisualizer.ShowDialog("MeasurementStandarManagementView", msmVM);
                if (result != null && (bool)result)
                {
                }
            }
            catch (Exception exc)
            {

                // Handing the exception to ExceptionHelper keeps a failure in the dialog from
                // ending the command that called this method.
                ExceptionHelper.HandleException(exc);
            }
        }
        #endregion

        #region Properties
        #region 此处变异部分，也可以使用工厂模式的单例，自动匹配标准器、电气压力表两个菜单；
        /// <summary>
        /// Read fresh from the current installer profile on every get, so the value is not cached
        /// and follows the profile's SoftVersion.
        /// </summary>
        public bool IsXCal
        {
            // True only when the installed software version equals the XCal15 value. Every other
            // version gives false.
            get { return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Cal2.Dongles.Client.Interfaces.WelteNixwareVersion.XCal15; }
        }
        #endregion
        #endregion
    }
}
