/*
 * Holds the bindable settings a WPF view edits for a pressure station's working mode, and raises
 * property-change notifications through the ViewModel base. The settings cover business type,
 * calibration place, work medium, calibration method, reference stability, exercise,
 * over-pressure, altitude correction, certificate display flags, environment alarm limits,
 * reference groups, the recognizer, service-condition filtering of calibration items and shortcut
 * keys. Most properties are plain stored values, but several are linked. CalibrationMethod and
 * IsConverselyCalibration read and write the same two fields, filtered through IsTelveriaSoftware.
 * CalibrationItemList is rebuilt whenever UUTConfiguration or SelectedServiceCondition is
 * assigned. Some setters also switch on a matching toolbar flag or notify a derived property.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.DomainModel.Common;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public partial class PressureStationModeConfigBaseViewModel : ViewModel
    {
        //业务类型是否显示
        public Visibility BizTypeVisibility
        {
            // Exposed as a WPF Visibility value rather than a bool, so a view can bind it to an
            // element's Visibility without a converter.
            get { return _BizTypeVisibility; }
            set { SetPropertyValue(ref _BizTypeVisibility, value); }
        }

        /// <summary>
        /// The current business type is stored separately from BusinessTypeList, and nothing here
        /// checks that the selection is one of the listed entries.
        /// </summary>
        public Cal2.DomainModel.TestConfiguration.BusinessType BusinessType
        {
            get { return _BusinessType; }
            set { SetPropertyValue(ref _BusinessType, value); }
        }

        public ObservableCollection<Cal2.DomainModel.TestConfiguration.BusinessType> BusinessTypeList
        {
            get { return _BusinessTypeList; }
            set { SetPropertyValue(ref _BusinessTypeList, value); }
        }

        public ObservableCollection<CustomizedBusinessConfiguration> CustomizedBusinessConfigurationList
        {
            get { return _CustomizedBusinessConfigurationList; }
            // This setter passes an expression naming the property, a second SetPropertyValue form
            // used throughout the class. Several other setters use the form without it.
            set { SetPropertyValue(ref _CustomizedBusinessConfigurationList, value, () => CustomizedBusinessConfigurationList); }
        }

        /// <summary>
        /// All commands in this class have private setters, so only the class itself can assign
        /// them. A view binds to whatever instance is present when it reads the property.
        /// </summary>
        public IDelegateCommand OnBusinessTypeCheckedCommand { get; private set; }

        //调整类型是否显示在工作站
        public Visibility AdjustTypeVisibility
        {
            get { return _AdjustTypeVisibility; }
            set { SetPropertyValue(ref _AdjustTypeVisibility, value, () => AdjustTypeVisibility); }
        }

        /// <summary>
        /// This is a plain flag paired with AdjustTypeVisibility. The setter does not change the
        /// visibility; the two values are stored independently.
        /// </summary>
        public bool EnableSettingAdjustTypeAtStation
        {
            get { return _EnableSettingAdjustTypeAtStation; }
            set { SetPropertyValue(ref _EnableSettingAdjustTypeAtStation, value, () => EnableSettingAdjustTypeAtStation); }
        }

        //工作工位工作地点

        public bool IsCalPlaceDisplayOnToolbar
        {
            get { return _IsCalPlaceDisplayOnToolbar; }
            set
            {
                // The toolbar flag is forced on only when SetPropertyValue reports a real change
                // and the new value is true. Turning the calibration place off the toolbar leaves
                // IsShowWindowCommandCalPlace as it was, so the window command stays shown until
                // cleared directly.
                if (SetPropertyValue(ref _IsCalPlaceDisplayOnToolbar, value, () => IsCalPlaceDisplayOnToolbar))
                {
                    if (_IsCalPlaceDisplayOnToolbar) IsShowWindowCommandCalPlace = true;
                }
            }
        }

        public bool IsShowCalPlace
        {
            get { return _IsShowCalPlace; }
            set { SetPropertyValue(ref _IsShowCalPlace, value, () => IsShowCalPlace); }
        }

        /// <summary>
        /// This setter only stores the flag. Replacing CalPlaceList through its own setter does not
        /// set IsCalPlaceListChanged here.
        /// </summary>
        public bool IsCalPlaceListChanged
        {
            get { return _IsCalPlaceListChanged; }
            set { SetPropertyValue(ref _IsCalPlaceListChanged, value, () => IsCalPlaceListChanged); }
        }

        public ObservableCollection<string> CalPlaceList
        {
            get { return _CalPlaceList; }
            set { SetPropertyValue(ref _CalPlaceList, value, () => CalPlaceList); }
        }

        /// <summary>
        /// CalPlace is not checked against CalPlaceList, so it can hold a place that is not in the
        /// list, or null.
        /// </summary>
        public string CalPlace
        {
            get { return _CalPlace; }
            set { SetPropertyValue(ref _CalPlace, value, () => CalPlace); }
        }

        //审核老师的显示与选择

        public string Auditor
        {
            get { return _Auditor; }
            set { SetPropertyValue(ref _Auditor, value, () => Auditor); }
        }

        /// <summary>
        /// This property has no backing field and its value is computed on each read. The setters
        /// of IsUsingSpecifiedReferences and SettingWorkMediumBeforeCal raise its change
        /// notification, which keeps bindings current.
        /// </summary>
        public bool IsShowWorkMediumConfig
        {
            // Without specified references the work medium configuration is always shown. With
            // them, SettingWorkMediumBeforeCal decides: for example, specified references on with
            // the setting off gives false.
            get { return IsUsingSpecifiedReferences ? SettingWorkMediumBeforeCal : true; }
        }

        //校准时是否显示工作介质的选择
        public bool WorkMediumVisibility
        {
            get { return _WorkMediumVisibility; }
            set
            {
                // As with IsCalPlaceDisplayOnToolbar, only a changed value of true turns on
                // IsShowWindowCommandWorkMedium. Setting false never turns it off.
                if (SetPropertyValue(ref _WorkMediumVisibility, value, () => WorkMediumVisibility))
                    if (value) IsShowWindowCommandWorkMedium = true;
            }

        }

        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value); }
        }

        public string WorkMedium
        {
            get { return _WorkMedium; }
            set { SetPropertyValue(ref _WorkMedium, value); }
        }

        //显示校准的工作方式配置
        public bool IsShowCalibration
        {
            get { return _IsShowCalibration; }
            set { SetPropertyValue(ref _IsShowCalibration, value); }
        }

        //校准方式

        public ObservableCollection<PressureCalibrationMethod> CalibrationMethodList
        {
            get { return _CalibrationMethodList; }
            set { SetPropertyValue(ref _CalibrationMethodList, value); }
        }

        /// <summary>
        /// Two fields back this property: the stored method and _IsConverselyCalibration. The
        /// getter combines them, so the value read can differ from the stored method.
        /// </summary>
        public PressureCalibrationMethod CalibrationMethod
        {
            get {
                // The stored method is re-parsed from its ID on every read, so the comparisons
                // below work on the result of PressureCalibrationMethod.Parse.
                var temp = PressureCalibrationMethod.Parse(_CalibrationMethod.ID);
                // When IsTelveriaSoftware is set, DUTTargetingWithFix is never shown; it reads as
                // plain DUTTargeting.
                if (IsTelveriaSoftware && temp == PressureCalibrationMethod.DUTTargetingWithFix)
                    return PressureCalibrationMethod.DUTTargeting;
                else if (temp == PressureCalibrationMethod.StandardTargeting && _IsConverselyCalibration)
                    return IsTelveriaSoftware ? PressureCalibrationMethod.DUTTargeting : PressureCalibrationMethod.DUTTargetingWithFix;
                else return temp;
            }
            // Property-change events are raised only for what actually changed, judged on both the
            // stored fields and the effective values.
            set
            {
                // The old effective values must be read before the fields are overwritten, because
                // the getters depend on both fields and on IsTelveriaSoftware.
                var mOld = CalibrationMethod;
                var cOld = IsConverselyCalibration;
                // Only the ID of the incoming value is used, and the method is parsed from it.
                var mNew = PressureCalibrationMethod.Parse(value.ID);
                // This applies the same rule as the getter, so under IsTelveriaSoftware
                // DUTTargetingWithFix is never stored.
                if (IsTelveriaSoftware && mNew == PressureCalibrationMethod.DUTTargetingWithFix) mNew = PressureCalibrationMethod.DUTTargeting;
                // change1 compares the raw stored field, while change3 compares the effective
                // value seen through the getter. Either one triggers the notification, so a bound
                // view is refreshed even if only the stored field moved.
                var change1 = _CalibrationMethod != mNew;
                // The converse flag is derived from the new method, which keeps the two fields
                // consistent: StandardTargeting gives false, and any other method gives true.
                var cNew = mNew != PressureCalibrationMethod.StandardTargeting;
                var change2 = _IsConverselyCalibration != cNew;
                _CalibrationMethod = mNew;
                _IsConverselyCalibration = cNew;
                var change3 = mOld != CalibrationMethod;
                var change4 = cOld != IsConverselyCalibration;
                // Worked case: with IsTelveriaSoftware true, the stored value DUTTargeting, and
                // the flag true, assigning DUTTargetingWithFix maps to DUTTargeting. change1
                // through change4 are then all false, so no event is raised.
                if (change1 || change3) { RaisePropertyChanged(() => CalibrationMethod); }
                if (change2 || change4) { RaisePropertyChanged(() => IsConverselyCalibration); }
            }
        }

        public bool IsConverselyCalibration
        {
            // IsConverselyCalibration has no field of its own and is read from the effective
            // CalibrationMethod. Any method other than StandardTargeting counts as converse.
            get { return CalibrationMethod != PressureCalibrationMethod.StandardTargeting; }
            // Writing goes through the CalibrationMethod setter, so both notifications are handled
            // there. Setting true always picks DUTTargeting under IsTelveriaSoftware, or
            // DUTTargetingWithFix otherwise. For example, without IsTelveriaSoftware, writing true
            // while the method is DUTTargeting switches it to DUTTargetingWithFix.
            set { CalibrationMethod = value ? (IsTelveriaSoftware ? PressureCalibrationMethod.DUTTargeting : PressureCalibrationMethod.DUTTargetingWithFix) : PressureCalibrationMethod.StandardTargeting; }
        }

        //参考数字表
        public bool IsJudgeIntelligentReaderExist
        {
            // These are simple stored flags with no linked behaviour in their setters.
            get { return _IsJudgeIntelligentReaderExist; }
            set { SetPropertyValue(ref _IsJudgeIntelligentReaderExist, value); }
        }

        //手自动
        public bool IsAutomatic
        {
            get { return _IsAutomatic; }
            set { SetPropertyValue(ref _IsAutomatic, value); }
        }

        //压力源是否能达到稳定要求
        public bool CanPressureControllerGetStable
        { 
            // This flag and IsReferenceJudgeStable are stored independently of the numeric
            // stability settings that follow, which keep their values when either flag is off.
            get { return _CanPressureControllerGetStable; }
            set { SetPropertyValue(ref _CanPressureControllerGetStable, value); }
        }
        public bool IsReferenceJudgeStable
        {
            get { return _IsReferenceJudgeStable; }
            set { SetPropertyValue(ref _IsReferenceJudgeStable, value); }
        }
        /// <summary>
        /// The stability and deviation values are stored exactly as given, with no range or sign
        /// checks in these setters.
        /// </summary>
        public double StabilityParameter
        {
            get { return _StabilityParameter; }
            set { SetPropertyValue(ref _StabilityParameter, value, () => StabilityParameter); }
        }
        public double AllowDeviationParameter
        {
            get { return _AllowDeviationParameter; }
            set { SetPropertyValue(ref _AllowDeviationParameter, value, () => AllowDeviationParameter); }
        }
        /// <summary>
        /// NegativeAllowDeviationParameter is kept even while this flag is false. The flag does not
        /// clear it or copy it from AllowDeviationParameter.
        /// </summary>
        public bool IsEnableNegativeAllowDeviationParameter
        {
            get { return _IsEnableNegativeAllowDeviationParameter; }
            set { SetPropertyValue(ref _IsEnableNegativeAllowDeviationParameter, value, () => IsEnableNegativeAllowDeviationParameter); }
        }
        public double NegativeAllowDeviationParameter             
        { 
            get { return _NegativeAllowDeviationParameter; }
            set { SetPropertyValue(ref _NegativeAllowDeviationParameter, value, () => NegativeAllowDeviationParameter); }
        }
        /// <summary>
        /// The data-size and collection-time limits are integers stored without bounds checks, so
        /// zero or negative values are accepted here.
        /// </summary>
        public int LimitDataSize
        {
            get { return _LimitDataSize; }
            set { SetPropertyValue(ref _LimitDataSize, value, () => LimitDataSize); }
        }
        public int LimitCollectionTime
        {
            get { return _LimitCollectionTime; }
            set { SetPropertyValue(ref _LimitCollectionTime, value, () => LimitCollectionTime); }
        }

        public IDelegateCommand ReferenceStableConfigCommand { get; private set; }

        /// <summary>
        /// IsShowExercise and EnableExercise are separate flags. ExerciseCount is stored whether or
        /// not exercise is enabled.
        /// </summary>
        public bool IsShowExercise
        {
            get { return _IsShowExercise; }
            set { SetPropertyValue(ref _IsShowExercise, value); }
        }
        public bool EnableExercise
        {
            get { return _EnableExercise; }
            set { SetPropertyValue(ref _EnableExercise, value); }
        }
        public int ExerciseCount
        {
            get { return _ExerciseCount; }
            set { SetPropertyValue(ref _ExerciseCount, value, () => ExerciseCount); }
        }
        public bool IsDefaultDescEqualAsc
        {
            get { return _IsDefaultDescEqualAsc; }
            set { SetPropertyValue(ref _IsDefaultDescEqualAsc, value); }
        }
        public bool IsSwitchMeasureMode
        {
            get { return _IsSwitchMeasureMode; }
            set { SetPropertyValue(ref _IsSwitchMeasureMode, value); }
        }

        /// <summary>
        /// 精密时候是否启动再次判稳超压程序
        /// </summary>
        public bool IsOverPressure
        {
            // The first over-pressure set: IsOverPressure with OverPercent and OverDuration.
            get { return _IsOverPressure; }
            set { SetPropertyValue(ref _IsOverPressure, value); }
        }

        /// <summary>
        /// 精密时候是否启动再次判稳超压程序
        /// </summary>
        public bool IsOverPressure2
        {
            // The second over-pressure set: IsOverPressure2 with OverPercent2 and OverDuration2.
            // It is stored separately from the first set, and neither setter affects the other.
            get { return _IsOverPressure2; }
            set { SetPropertyValue(ref _IsOverPressure2, value); }
        }

        /// <summary>
        /// The percentages and durations are not validated or linked to their enabling flags.
        /// </summary>
        public double OverPercent
        {
            get { return _OverPercent; }
            set { SetPropertyValue(ref _OverPercent, value); }
        }
        public double OverPercent2
        {
            get { return _OverPercent2; }
            set { SetPropertyValue(ref _OverPercent2, value); }
        }

        public double OverDuration
        {
            get { return _OverDuration; }
            set { SetPropertyValue(ref _OverDuration, value); }
        }
        public double OverDuration2
        {
            get { return _OverDuration2; }
            set { SetPropertyValue(ref _OverDuration2, value); }
        }

        /// <summary>
        /// This read-only value is computed from the current TestConfiguration's profile and has no
        /// field or change notification of its own.
        /// </summary>
        public bool IsComRange
        {
            get
            {
                // The null-conditional access and the 'as' cast make a missing configuration, a
                // null profile, or a profile of another type all yield null.
                var profile = TestConfiguration?.Profile as PressureCalibrationProfile;
                // In each of those cases IsComRange reports false instead of throwing.
                if (profile == null)
                    return false;
                return profile.IsComRange;
            }
        }

        //启用高度差修正
        public bool IsEnableAltitudeCorrection
        {
            // The altitude-correction inputs are only stored here. No correction is calculated in
            // these properties, and the values are kept when the feature is disabled.
            get { return _IsEnableAltitudeCorrection; }
            set { SetPropertyValue(ref _IsEnableAltitudeCorrection, value); }
        }
        public double GravityAcceleration
        {
            get { return _GravityAcceleration; }
            set { SetPropertyValue(ref _GravityAcceleration, value); }
        }
        public int RelativeMolecularMass
        {
            get { return _RelativeMolecularMass; }
            set { SetPropertyValue(ref _RelativeMolecularMass, value); }
        }
        public double DeltaH
        {
            get { return _DeltaH; }
            set { SetPropertyValue(ref _DeltaH, value); }
        }
        public double MediumDensity
        {
            get { return _MediumDensity; }
            set { SetPropertyValue(ref _MediumDensity, value); }
        }
        /// <summary>
        /// This is a stored flag alongside MediumDensity, and neither setter updates the other.
        /// </summary>
        public bool IsGasMediume
        {
            get { return _IsGasMediume; }
            set { SetPropertyValue(ref _IsGasMediume, value); }
        }

        /// <summary>
        /// The correction and alarm-setting commands are exposed for binding, and their handlers
        /// are not part of these properties.
        /// </summary>
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }

        public IDelegateCommand EnvironmentDeviceAlarmSettingCommand { get; private set; }

        //是否将校准日期显示在校准证书上
        public bool IsShowCalDate
        {
            // Each certificate display flag is a simple stored bool that notifies through
            // SetPropertyValue.
            get { return _IsShowCalDate; }
            set { SetPropertyValue(ref _IsShowCalDate, value); }
        }

        //是否将校准师显示在校准证书上
        public bool IsShowVerifier
        {
            get { return _IsShowVerifier; }
            set { SetPropertyValue(ref _IsShowVerifier, value); }
        }
        //1.5.4是否显示审核老师
        public bool IsShowAuditor
        {
            get { return _IsShowAuditor; }
            set { SetPropertyValue(ref _IsShowAuditor, value); }
        }
        //是否将服务条款显示在校准证书上
        public bool IsShowBusinessType
        {
            get { return _IsShowBusinessType; }
            set { SetPropertyValue(ref _IsShowBusinessType, value); }
        }
        /// <summary>
        /// IsShowBizType is a bool separate from BizTypeVisibility and IsShowBusinessType, and none
        /// of the three setters update the others.
        /// </summary>
        public bool IsShowBizType
        {
            get { return _IsShowBizType; }
            set { SetPropertyValue(ref _IsShowBizType, value); }
        }
        //是否启用环境条件显示设置
        public bool IsShowWindowCommandEnvironmentInfo
        {
            get { return _IsShowWindowCommandEnvironmentInfo; }
            set { SetPropertyValue(ref _IsShowWindowCommandEnvironmentInfo, value); }
        }
        /// <summary>
        /// Besides direct assignment, this flag is switched on by WorkMediumVisibility becoming
        /// true. IsShowWindowCommandCalPlace is switched on the same way by
        /// IsCalPlaceDisplayOnToolbar.
        /// </summary>
        public bool IsShowWindowCommandWorkMedium
        {
            get { return _IsShowWindowCommandWorkMedium; }
            set { SetPropertyValue(ref _IsShowWindowCommandWorkMedium, value, () => IsShowWindowCommandWorkMedium); }
        }
        public bool IsShowWindowCommandCalPlace
        {
            get { return _IsShowWindowCommandCalPlace; }
            set { SetPropertyValue(ref _IsShowWindowCommandCalPlace, value, () => IsShowWindowCommandCalPlace); }
        }
        public bool IsShowEnviromentDeviceOverRangeAlarmConfig
        {
            get { return _IsShowEnviromentDeviceOverRangeAlarmConfig; }
            set { SetPropertyValue(ref _IsShowEnviromentDeviceOverRangeAlarmConfig, value, () => IsShowEnviromentDeviceOverRangeAlarmConfig); }
        }
        /// <summary>
        /// The alarm switch does not clear or validate the limits below them.
        /// </summary>
        public bool IsEnableEnvironmentInfoOverRangeAlarm
        {
            get { return _IsEnableEnvironmentInfoOverRangeAlarm; }
            set { SetPropertyValue(ref _IsEnableEnvironmentInfoOverRangeAlarm, value, () => IsEnableEnvironmentInfoOverRangeAlarm); }
        }
        /// <summary>
        /// Each lower and upper limit is stored independently, and nothing here checks that lower
        /// is at most upper.
        /// </summary>
        public double HumidityAlarmLower
        {
            get { return _HumidityAlarmLower; }
            set { SetPropertyValue(ref _HumidityAlarmLower, value, () => HumidityAlarmLower); }
        }
        public double HumidityAlarmUpper
        {
            get { return _HumidityAlarmUpper; }
            set { SetPropertyValue(ref _HumidityAlarmUpper, value, () => HumidityAlarmUpper); }
        }
        public double AtmosphereAlarmLower
        {
            get { return _AtmosphereAlarmLower; }
            set { SetPropertyValue(ref _AtmosphereAlarmLower, value, () => AtmosphereAlarmLower); }
        }
        public double AtmosphereAlarmUpper
        {
            get { return _AtmosphereAlarmUpper; }
            set { SetPropertyValue(ref _AtmosphereAlarmUpper, value, () => AtmosphereAlarmUpper); }
        }
        public double TemperatureAlarmLower
        {
            get { return _TemperatureAlarmLower; }
            set { SetPropertyValue(ref _TemperatureAlarmLower, value, () => TemperatureAlarmLower); }
        }
        public double TemperatureAlarmUpper
        {
            get { return _TemperatureAlarmUpper; }
            set { SetPropertyValue(ref _TemperatureAlarmUpper, value, () => TemperatureAlarmUpper); }
        }

        #region 标准器组

        //是否是标准器组
        public bool IsPressureTestSolution
        {
            // The flags and the device ID in this region are plain stored values.
            get { return _IsPressureTestSolution; }
            set { SetPropertyValue(ref _IsPressureTestSolution, value); }
        }

        //测量标准设备ID
        public string MeasurementReferenceDeviceID
        {
            get { return _MeasurementReferenceDeviceID; }
            set { SetPropertyValue(ref _MeasurementReferenceDeviceID, value); }
        }

        //使用指定的参考器组或者标准器单台
        public bool IsUsingSpecifiedReferences
        {
            get { return _IsUsingSpecifiedReferences; }
            set {
                // The result of SetPropertyValue is ignored, so SpecifiedReferencesConfig runs
                // whenever true is assigned, even if the value was already true.
                SetPropertyValue(ref _IsUsingSpecifiedReferences, value);
                if (value)
                {
                    SpecifiedReferencesConfig();
                }
                // This notification is raised on every assignment, because IsShowWorkMediumConfig
                // depends on this flag.
                RaisePropertyChanged(() => IsShowWorkMediumConfig);
            }
        }

        //校准前是否设置工作介质
        public bool SettingWorkMediumBeforeCal
        {
            get { return _SettingWorkMediumBeforeCal; }
            set
            {
                SetPropertyValue(ref _SettingWorkMediumBeforeCal, value, () => SettingWorkMediumBeforeCal);
                // IsShowWorkMediumConfig reads this flag only while IsUsingSpecifiedReferences is
                // true, but the notification is raised on every assignment.
                RaisePropertyChanged(() => IsShowWorkMediumConfig);
            }
        }

        public bool IsAddInnerModuleInfo
        {
            get { return _IsAddInnerModuleInfo; }
            set { SetPropertyValue(ref _IsAddInnerModuleInfo, value); }
        }

        /// <summary>
        /// These accessors list set before get, which makes no difference to behaviour.
        /// </summary>
        public ObservableCollection<ConfigurableDevice> UsingReferences
        {
            set { SetPropertyValue(ref _UsingReferences, value); }
            get { return _UsingReferences; }
        }

        public ObservableCollection<UsingPressureReferenceGroup> UsingReferenceGroups
        {
            set { SetPropertyValue(ref _UsingReferenceGroups, value); }
            get { return _UsingReferenceGroups; }
        }

        public TesSolutionUsingRefrenceGroupViewModel TestSolutionUsingLabDeviceGroupViewModel
        {
            get { return _TestSolutionUsingLabDeviceGroupViewModel; }
            set { SetPropertyValue(ref _TestSolutionUsingLabDeviceGroupViewModel, value, () => TestSolutionUsingLabDeviceGroupViewModel); }
        }

        public ObservableCollection<MeasurementStandardInfo> TestSolutionMStandarInfoList
        {
            get { return _TestSolutionMStandarInfoList; }
            set
            {
                SetPropertyValue(ref _TestSolutionMStandarInfoList, value, () => TestSolutionMStandarInfoList);
            }
        }

        /// <summary>
        /// This value is derived from SelectedMStandarInfo and is true whenever an item is
        /// selected.
        /// </summary>
        public bool CanOperateMeasurementStandar
        {
            get { return SelectedMStandarInfo != null; }

        }

        public MeasurementStandardInfo SelectedMStandarInfo
        {
            get { return _SelectedMStandarInfo; }
            set
            {
                // The selected item is not checked against TestSolutionMStandarInfoList.
                SetPropertyValue(ref _SelectedMStandarInfo, value, () => SelectedMStandarInfo);
            }
        }

        public IDelegateCommand AddMeasurementStandarCommand { get; private set; }


        public IDelegateCommand EditMeasurementStandarCommand { get; private set; }


        public IDelegateCommand DeleteMeasurementStandarCommand { get; private set; }

        public IDelegateCommand DoubleEditMeasurementStandarCommand { get; private set; }
        #endregion

        #region IntelligentRecognizer
        /// <summary>
        /// IsShowScannerConfig depends on this flag, so a change notification for it is raised
        /// after every assignment.
        /// </summary>
        public bool IsGen2Recognizer
        {
            get { return _IsGen2Recognizer; }
            set
            {
                SetPropertyValue(ref _IsGen2Recognizer, value, () => IsGen2Recognizer);
                RaisePropertyChanged(() => IsShowScannerConfig);
            }
        }

        public bool IsRecognizerChanged
        {
            get { return _IsRecognizerChanged; }
            // This is a stored flag, and the recognizer settings do not set it here.
            set { SetPropertyValue(ref _IsRecognizerChanged, value, () => IsRecognizerChanged); }
        }

        public IDelegateCommand RecognizerCommConfigCommand { get; private set; }

        public IDelegateCommand OpenINTELRConfigWindowCommand { get; private set; }

        public IDelegateCommand ManageDictionaryCommand { get; private set; }
        #endregion


        public UUTConfiguration UUTConfiguration
        {
            get { return _UUTConfiguration; }
            set{
                // The new configuration is stored first. CalibrationItemList is then rebuilt with
                // only the items whose ServiceCondition equals the current
                // SelectedServiceCondition.
                SetPropertyValue(ref _UUTConfiguration, value);
                // If the new configuration or its item list is null, CalibrationItemList keeps its
                // previous contents instead of being cleared.
                if (value != null && value.CalibrationItemList != null)
                {
                    // A new collection is created each time, so a view bound to
                    // CalibrationItemList gets a fresh instance and a change notification.
                    CalibrationItemList = new ObservableCollection<CalibrationItem>(value.CalibrationItemList.Where(
                     t => t.ServiceCondition == SelectedServiceCondition));
                }
            }
        }


        public ObservableCollection<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value); }
        }
        public ServiceConditionType SelectedServiceCondition
        {
            get { return _SelectedServiceCondition; }
            set
            {
                // The filter uses the new value, so setting UUTConfiguration and
                // SelectedServiceCondition in either order ends with the same filtered list. For
                // example, items with service conditions A, B and A give two items when A is
                // selected.
                SetPropertyValue(ref _SelectedServiceCondition, value);
                // When no configuration or item list is available, the filter step is skipped and
                // the old list stays as it was.
                if (UUTConfiguration != null && UUTConfiguration.CalibrationItemList != null)
                    CalibrationItemList = new ObservableCollection<CalibrationItem>(UUTConfiguration.CalibrationItemList.Where(
                                    t => t.ServiceCondition == value));
            }
        }
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            // CalibrationItemList can also be assigned directly, and a later change to either
            // filter input replaces that assignment.
            set { SetPropertyValue(ref _CalibrationItemList, value); }
        }


        //是否显示快捷键功能
        public bool IsShowShortcutKeyTabItem
        {
            // This flag controls the shortcut-key tab. The individual shortcut flags that follow
            // are stored whether or not the tab is shown.
            get { return _IsShowShortcutKeyTabItem; }
            set { SetPropertyValue(ref _IsShowShortcutKeyTabItem, value, () => IsShowShortcutKeyTabItem); }
        }

        //开始校准快捷键
        public bool IsEnableStartCalibrationShortcutKey
        {
            // Each shortcut flag is an independent stored bool that notifies by name, and none of
            // the setters affect the others.
            get { return _IsEnableStartCalibrationShortcutKey; }
            set { SetPropertyValue(ref _IsEnableStartCalibrationShortcutKey, value, () => IsEnableStartCalibrationShortcutKey); }
        }

        //停止校准快捷键
        public bool IsEnableStopCalibrationShortcutKey
        {
            get { return _IsEnableStopCalibrationShortcutKey; }
            set { SetPropertyValue(ref _IsEnableStopCalibrationShortcutKey, value, () => IsEnableStopCalibrationShortcutKey); }
        }
       
        //暂停校准快捷键
        public bool IsEnablePauseCalibrationShortcutKey
        {
            get { return _IsEnablePauseCalibrationShortcutKey; }
            set { SetPropertyValue(ref _IsEnablePauseCalibrationShortcutKey, value, () => IsEnablePauseCalibrationShortcutKey); }
        }

        //工作工位向右移动快捷键
        public bool IsEnableStationMoveRightShortcutKey
        {
            get { return _IsEnableStationMoveRightShortcutKey; }
            set { SetPropertyValue(ref _IsEnableStationMoveRightShortcutKey, value, () => IsEnableStationMoveRightShortcutKey); }
        }

        //工作工位向左移动快捷键
        public bool IsEnableStationMoveLeftShortcutKey
        {
            get { return _IsEnableStationMoveLeftShortcutKey; }
            set { SetPropertyValue(ref _IsEnableStationMoveLeftShortcutKey, value, () => IsEnableStationMoveLeftShortcutKey); }
        }

        //工作工位向下移动快捷键
        public bool IsEnableStationMoveDownShortcutKey
        {
            get { return _IsEnableStationMoveDownShortcutKey; }
            set { SetPropertyValue(ref _IsEnableStationMoveDownShortcutKey, value, () => IsEnableStationMoveDownShortcutKey); }
        }
    }
}
