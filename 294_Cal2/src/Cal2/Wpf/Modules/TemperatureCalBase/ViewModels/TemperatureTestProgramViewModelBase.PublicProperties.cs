/*
 * Holds the bindable state of an abstract temperature calibration test program view model, split
 * across partial class files; this part has its public properties. Most properties store a value
 * through SetPropertyValue, and several setters also update related properties. Choosing a set
 * point picks the matching calibration item, which then sets which panels are shown and the item
 * text. The CurrentPointCalibrateProcess setter runs the per-set-point state machine under a lock
 * and maps each process step to a ProgramStatus, timer flags and chart marks. Raw temperature
 * values are turned into display strings here, and a placeholder is shown when there is no
 * reading.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Wpf.Modules.TemperatureCalBase.Helper;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.Wpf.Business.Base;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;


namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// Temperature test program view model base.
    /// </summary>
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        #region [ Public Properties ]

        private TemperatureCalibrationItem _CurrentCalibrationItem;
        /// <summary>
        /// Runs its side effects before the field is stored, so the panel flag, item text and group
        /// flag are already set when the change is announced. IsSwitchItem is computed from this
        /// property, so the setter raises its change by hand.
        /// </summary>
        public TemperatureCalibrationItem CurrentCalibrationItem
        {
            get { return _CurrentCalibrationItem; }
            set
            {
                // Cleared first so that any value that is not a TemperatureSwitchCalibrationItem,
                // including null, hides the switch detection panel.
                IsShowSwitchActionDetectionPanel = false;
                if (value is TemperatureSwitchCalibrationItem)
                {
                    IsShowSwitchActionDetectionPanel = true;
                }

                // The item name is shown only when the profile has more than one test item. For
                // example, a profile with exactly one test item gets an empty text even when value
                // has a name, and so does a null value.
                if (CalibrationTask != null && CalibrationTask.CalProfile != null && CalibrationTask.CalProfile.TestItems != null && CalibrationTask.CalProfile.TestItems.Count > 1 && value != null)
                {
                    //根据校准项目文本
                    SetCurrentCalibrationItemText(value.Name);
                }
                else
                {
                    SetCurrentCalibrationItemText("");
                }
                // Groups of 1 hides the group info and 3 shows it. A null value leaves
                // IsShowTestGroupInfo as it was.
                if (value != null) IsShowTestGroupInfo = value.Groups > 1;
                SetPropertyValue(ref _CurrentCalibrationItem, value, () => CurrentCalibrationItem);
                // IsSwitchItem has no backing field, so nothing else would tell bindings that it
                // changed.
                RaisePropertyChanged("IsSwitchItem");
            }
        }

        public bool IsSwitchItem
        {
            // Checks the item's Type enum rather than its runtime class, which is what the setter
            // above uses to show the detection panel.
            get { return (CurrentCalibrationItem != null && CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Switch); }
        }

        private GeneralTemperatureTaskCalPointInfo _CurrentSetPoint;
        /// <summary>
        /// Selecting a set point also selects its calibration item and copies its SetPoint into
        /// CustomSetPointTemperature.
        /// </summary>
        public GeneralTemperatureTaskCalPointInfo CurrentSetPoint
        {
            get
            {

                return _CurrentSetPoint;
            }
            set
            {
                    if (value != null)
                    {
                        // A non-null value needs CalibrationTask and its CalProfile to be
                        // non-null, because neither is checked on this path.
                        // CurrentCalibrationItem is assigned before _CurrentSetPoint, so code that
                        // runs during that assignment still sees the previous set point.
                        CurrentCalibrationItem = CalibrationTask.CalProfile.GetTestItem(value);
                        CustomSetPointTemperature = value.SetPoint;
                    }
                    else
                    {
                        CurrentCalibrationItem = null;
                    }
                
                SetPropertyValue(ref _CurrentSetPoint, value, "CurrentSetPoint");
            }
        }

        private SetPointCalibrateProcess _CurrentPointCalibrateProcess;
        /// <summary>
        /// Steps of one set point's calibration. Each accepted step changes ProgramStatus, the
        /// state timer and the keep-temperature flag on the dispatcher before the new step is
        /// stored.
        /// </summary>
        public SetPointCalibrateProcess CurrentPointCalibrateProcess
        {
            get {
                return _CurrentPointCalibrateProcess; }
            set
            {
                // The lock makes the guard check, the dispatched update and the field store one
                // unit against other callers that use the same locker.
                lock (locker)
                {
                    // After a forced collection starts, only Over, StopCollectingData or
                    // SetTemperature can replace it. Any other value is dropped here before
                    // anything changes. For example, moving from ForceCollectingData to
                    // CollectingData leaves the state as it was.
                    if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.ForceCollectingData)
                    {
                        if (value != SetPointCalibrateProcess.Over && value != SetPointCalibrateProcess.StopCollectingData &&
                            value != SetPointCalibrateProcess.SetTemperature)
                        {
                            return;
                        }
                    }

                    // Every accepted step first clears EnabledStateTime and
                    // IsKeepTemperatureStatus. Only the cases that set them again keep the state
                    // timer running or the keep-temperature flag on.
                    DispatcherInvoke(new Action(() =>
                        {
                            EnabledStateTime = false;
                            IsKeepTemperatureStatus = false;
                            switch (value)
                            {
                                // These three steps all show ControllingTemperature and hide the
                                // stop-collect button.
                                case SetPointCalibrateProcess.SetTemperature:
                                case SetPointCalibrateProcess.DelayAfterSetTemperature:
                                case SetPointCalibrateProcess.BeforeCalFluctuationLimits:
                                    ProgramStatus = TemperatureTestProgramStatus.ControllingTemperature;
                                    StopCollectDataButtonVisibility = Visibility.Collapsed;
                                    break;
                                // Steps with an empty case keep the current ProgramStatus, but the
                                // state timer and keep-temperature flag are still cleared above.
                                case SetPointCalibrateProcess.JudgeControlDeviation:
                                    break;
                                case SetPointCalibrateProcess.HeatPreservationTime:
                                    ProgramStatus = TemperatureTestProgramStatus.KeepTemperature;
                                    // Keep-temperature starts timing from now, with a zero
                                    // expansion span and a countdown of TimeSpan.MaxValue. It also
                                    // records a TemperatureKeeping entry in the process info.
                                    StartStateTime = DateTime.Now;
                                    HeatPreservationExpandTimeSpan = TimeSpan.Zero;
                                    HeatPreservationCountdown = TimeSpan.MaxValue;
                                    EnabledStateTime = true;

                                    IsKeepTemperatureStatus = true;

                                    AddCalProcessInfo(CalProcessStateType.TemperatureKeeping, "", true);
                                    break;
                                case SetPointCalibrateProcess.JudgingStableBeforeCollectingData:
                                    ProgramStatus = TemperatureTestProgramStatus.WaittingCollectionDevice;
                                    break;
                                // Normal collection restarts the state timer, sets the cycle
                                // counter back to 0 and prepares collection for the current set
                                // point.
                                case SetPointCalibrateProcess.CollectingData:
                                    EnabledStateTime = true;
                                    StartStateTime = DateTime.Now;
                                    ProgramStatus = TemperatureTestProgramStatus.WaittingCollectionDevice;
                                    CurrentCycle = 0;

                                    // CurrentSetPoint is read when the dispatched delegate runs,
                                    // not when the step was requested.
                                    InitCollectData(CurrentSetPoint);
                                    break;
                                case SetPointCalibrateProcess.Over:
                                    // Ending the point removes the set-value line and both limit
                                    // lines from the chart, and hides the stop-collect button.
                                    RemoveMarkLine(setValueLineName);
                                    RemoveMarkLine(upMarkLineName);
                                    RemoveMarkLine(bottomMarkLineName);
                                    StopCollectDataButtonVisibility = Visibility.Collapsed;
                                    break;
                                // Does the same setup as CollectingData. The difference is the
                                // guard at the top of this setter, which locks the state until
                                // Over, StopCollectingData or SetTemperature arrives.
                                case SetPointCalibrateProcess.ForceCollectingData:
                                    EnabledStateTime = true;
                                    StartStateTime = DateTime.Now;
                                    ProgramStatus = TemperatureTestProgramStatus.WaittingCollectionDevice;
                                    CurrentCycle = 0;

                                    InitCollectData(CurrentSetPoint);
                                    break;
                                case SetPointCalibrateProcess.CollectingCoolEnd:
                                    break;
                                case SetPointCalibrateProcess.OverTemperature:
                                    ProgramStatus = TemperatureTestProgramStatus.OverTemperature;
                                    break;
                                // Shows KeepTemperature and restarts the state timer. Unlike
                                // HeatPreservationTime, it leaves IsKeepTemperatureStatus false
                                // and does not reset the countdown or the expansion span.
                                case SetPointCalibrateProcess.OverTemperatureDurationTimne:
                                    ProgramStatus = TemperatureTestProgramStatus.KeepTemperature;
                                    EnabledStateTime = true;
                                    StartStateTime = DateTime.Now;
                                    break;
                                case SetPointCalibrateProcess.ForceSkipOverTemperature:
                                    break;
                                case SetPointCalibrateProcess.CapturingSwitchAction:
                                    ProgramStatus = TemperatureTestProgramStatus.CapturingSwitchAction;
                                    break;
                                case SetPointCalibrateProcess.IsTemperatureControllerSeized:
                                    break;
                                case SetPointCalibrateProcess.StopCollectingData:
                                    // Sets the stopping status and turns the state timer off. The
                                    // stop-collect button visibility is left unchanged here.
                                    ProgramStatus = TemperatureTestProgramStatus.StoppingCollectingData;
                                    EnabledStateTime = false;
                                    break;
                            }
                        }));
                    // The step is stored after DispatcherInvoke returns, still inside the lock.
                    SetPropertyValue(ref _CurrentPointCalibrateProcess, value, "CurrentPointCalibrateProcess");
                }
            }
        }

        private TemperatureCalibrationParameter _CurrentCalibrationParameter;
        public TemperatureCalibrationParameter CurrentCalibrationParameter
        {
            get { return _CurrentCalibrationParameter; }
            set { SetPropertyValue(ref _CurrentCalibrationParameter, value, "CurrentCalibrationParameter"); }
        }

        public DateTime PointCalDelayBeginTime
        {
            get { return _PointCalDelayBeginTime; }
            set { SetPropertyValue(ref _PointCalDelayBeginTime, value, "PointCalDelayBeginTime"); }
        }

        private double _DelayMinutesBeforeJudgeBalance;
        public double DelayMinutesBeforeJudgeBalance
        {
            get { return _DelayMinutesBeforeJudgeBalance; }
            set { SetPropertyValue(ref _DelayMinutesBeforeJudgeBalance, value, "DelayMinutesBeforeJudgeBalance"); }
        }

        private bool _IsKeepTemperatureStatus;
        public bool IsKeepTemperatureStatus
        {
            get { return _IsKeepTemperatureStatus; }
            set { SetPropertyValue(ref _IsKeepTemperatureStatus, value, "IsKeepTemperatureStatus"); }
        }

        public DateTime BeginHeatPreservationTime
        {
            get { return _BeginHeatPreservationTime; }
            set { SetPropertyValue(ref _BeginHeatPreservationTime, value, "BeginHeatPreservationTime"); }
        }
        private TimeSpan _HeatPreservationTimeSpan;
        public TimeSpan HeatPreservationTimeSpan
        {
            get { return _HeatPreservationTimeSpan; }
            set { SetPropertyValue(ref _HeatPreservationTimeSpan, value, "HeatPreservationTimeSpan"); }
        }
        public TimeSpan HeatPreservationExpandTimeSpan
        {
            get { return _HeatPreservationExpandTimeSpan; }
            set { SetPropertyValue(ref _HeatPreservationExpandTimeSpan, value, "HeatPreservationExpandTimeSpan"); }
        }

        private TimeSpan _HeatPreservationCountdown;
        public TimeSpan HeatPreservationCountdown
        {
            get { return _HeatPreservationCountdown; }
            set { SetPropertyValue(ref _HeatPreservationCountdown, value, () => HeatPreservationCountdown); }
        }

        public DateTime LastCollectCJCTime
        {
            get { return _LastCollectCJCTime; }
            set { SetPropertyValue(ref _LastCollectCJCTime, value, "LastCollectCJCTime"); }
        }

        public bool CanManualControlTemperature
        {
            get { return _CanManualControlTemperature; }
            set { SetPropertyValue(ref _CanManualControlTemperature, value, () => CanManualControlTemperature); }
        }

        public string CurrentTemperatureValueString
        {
            get { return _CurrentTemperatureValueString; }
            set { SetPropertyValue(ref _CurrentTemperatureValueString, value, () => CurrentTemperatureValueString); }
        }

        private string _CurrentTemperatureUnitString;
        public string CurrentTemperatureUnitString
        {
            get { return _CurrentTemperatureUnitString; }
            set { SetPropertyValue(ref _CurrentTemperatureUnitString, value, () => CurrentTemperatureUnitString); }
        }

        private string _CoolendFixedCJCTypeBingString;
        public string CoolendFixedCJCTypeBingString
        {
            get { return _CoolendFixedCJCTypeBingString; }
            set { SetPropertyValue(ref _CoolendFixedCJCTypeBingString, value, () => CoolendFixedCJCTypeBingString); }
        }


        /// <summary>
        /// Placeholder-aware coolend text. Setting it to "---" also clears the coolend unit, so a
        /// stale unit is not shown next to the placeholder.
        /// </summary>
        public string CoolendTemperatureString
        {
            get { return _CoolendTemperatureString; }
            set
            {
                SetPropertyValue(ref _CoolendTemperatureString, value, () => CoolendTemperatureString);
                if (value == @"---") CoolendUnitString = "";
            }
        }

        private string _CoolendUnitString;
        public string CoolendUnitString
        {
            get { return _CoolendUnitString; }
            set { SetPropertyValue(ref _CoolendUnitString, value, () => CoolendUnitString); }
        }


        private Temperature _CurrentTemperature;
        /// <summary>
        /// The raw reading behind the CurrentTemperatureValueString and
        /// CurrentTemperatureUnitString display pair.
        /// </summary>
        public Temperature CurrentTemperature
        {
            get { return _CurrentTemperature; }
            set
            {
                // The two display strings are refreshed only when SetPropertyValue returns true.
                if (SetPropertyValue(ref _CurrentTemperature, value, "CurrentTemperature"))
                {
                    // A null or empty reading shows "---" with no unit. Otherwise the value is
                    // formatted by GetTemperatureString and the unit comes from Unit.Display.
                    if (value == null || value.IsEmpty())
                    {
                        CurrentTemperatureValueString = @"---";
                        CurrentTemperatureUnitString = "";
                    }
                    else
                    {
                              CurrentTemperatureValueString = GetTemperatureString(value);
                              CurrentTemperatureUnitString = value.Unit.Display;
                    }
                }

            }
        }

        /// <summary>
        /// Picks which source feeds the current reading. Only the Reference source shows the
        /// temperature standard panel, and every other source hides it.
        /// </summary>
        public TemperatureDataSource CurrentTemperatureDataSource
        {
            get
            {
                return _CurrentTemperatureDataSource;
            }
            set
            {
                SetPropertyValue(ref _CurrentTemperatureDataSource, value, () => CurrentTemperatureDataSource);
                if (value == Cal2.MetrologyBase.Temperatures.TemperatureDataSource.Reference) IsShowTemperatureStandardPanel = true;
                else IsShowTemperatureStandardPanel = false;
            }
        }

        private Temperature _StandardTemperature;
        public Temperature StandardTemperature
        {
            get
            {
                return _StandardTemperature;
            }
            set
            {
                // The standard's reading becomes the current reading only while the data source is
                // Reference. With any other source, StandardTemperature is stored but not
                // mirrored.
                if (SetPropertyValue(ref _StandardTemperature, value, () => StandardTemperature))
                {
                    if (CurrentTemperatureDataSource == Cal2.MetrologyBase.Temperatures.TemperatureDataSource.Reference) CurrentTemperature = value;
                }
            }
        }

        private Temperature _CoolendTemperature;
        /// <summary>
        /// Unlike CurrentTemperature, the display strings here are refreshed on every assignment,
        /// whether or not SetPropertyValue stored a change.
        /// </summary>
        public Temperature CoolendTemperature
        {
            get { return _CoolendTemperature; }
            set
            {
                SetPropertyValue(ref _CoolendTemperature, value, "CoolendTemperature");
                // Going through CoolendTemperatureString means the "---" placeholder also clears
                // CoolendUnitString.
                if (value == null || value.IsEmpty()) CoolendTemperatureString = "---";
                else
                {
                    // The number is rounded to ControllerDisplayDecimals places, so it matches the
                    // precision used for controller readings.
                    CoolendTemperatureString = Cal2.Util.DecimalDigitsRound.Round(value.Value, ControllerDisplayDecimals);
                    CoolendUnitString = value.Unit.Display;
                }
            }
        }

        private bool _IsShowCoolendTemperature;
        public bool IsShowCoolendTemperature
        {
            get { return _IsShowCoolendTemperature; }
            set { SetPropertyValue(ref _IsShowCoolendTemperature, value, "IsShowCoolendTemperature"); }
        }

        private bool _IsAutoCollectingOneCycleData;
        public bool IsAutoCollectingOneCycleData
        {
            get { return _IsAutoCollectingOneCycleData; }
            set { SetPropertyValue(ref _IsAutoCollectingOneCycleData, value, "IsAutoCollectingOneCycleData"); }

        }

        /// <summary>
        /// This is a plain property that raises no change notification. The effective mode shown in
        /// the UI comes from IsEnabledDeviceSharingMode instead.
        /// </summary>
        public bool EnabledDeviceSharingMode
        {
            get { return _EnabledDeviceSharingMode; }
            set { _EnabledDeviceSharingMode = value; }
        }

        /// <summary>
        /// Falls back to sharing (true) when no set point is selected or the set point has no
        /// subscribed solution. Otherwise the solution's EnabledDeviceShareStrategy decides. It
        /// raises no change notification of its own.
        /// </summary>
        public bool IsEnabledDeviceSharingMode
        {
            get
            {
                if (CurrentSetPoint == null || CurrentSetPoint.SubscribedTestSolution == null) return true;
                return CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.EnabledDeviceShareStrategy;
            }
        }

        /// <summary>
        /// The label and the tooltip below both follow IsEnabledDeviceSharingMode, so they always
        /// show the same mode.
        /// </summary>
        public string DeviceSharingModeStr
        {
            get
            {
                if (IsEnabledDeviceSharingMode) return LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_OTHERS_TSOLUTION_RUNMODE_SHARE");
                else return LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_OTHERS_TSOLUTION_RUNMODE_PRIVATE");
            }
        }

        public string DeviceSharingModeToolTip
        {
            get
            {
                if (IsEnabledDeviceSharingMode) return LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_OTHERS_TSOLUTION_RUNMODE_SHARE_TIP");
                else return LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_OTHERS_TSOLUTION_RUNMODE_PRIVATE_TIP");
            }
        }

        private MultiSwitchCalibrationData _SwitchCalibrationData;
        public MultiSwitchCalibrationData SwitchCalibrationData
        {
            get
            {
                return _SwitchCalibrationData;
            }
            set
            {
                SetPropertyValue(ref _SwitchCalibrationData, value, () => SwitchCalibrationData);
            }
        }

        private TemperatureRange _SwitchActionDetectionRange;
        public TemperatureRange SwitchActionDetectionRange
        {
            get
            {
                return _SwitchActionDetectionRange;
            }
            set
            {
                SetPropertyValue(ref _SwitchActionDetectionRange, value, () => SwitchActionDetectionRange);
            }
        }

        public bool IsShowSwitchActionDetectionPanel
        {
            get { return _IsShowSwitchActionDetectionPanel; }
            set { SetPropertyValue(ref _IsShowSwitchActionDetectionPanel, value, () => IsShowSwitchActionDetectionPanel); }
        }

        /// <summary>
        /// True only while the program runs or verifies a channel and ProgramStatus matches
        /// CollectingData or ChannelVerifing. The match compares status IDs, not object references.
        /// </summary>
        public bool IsProgramCollectingDataStatus
        {
            get
            {
                // A null ProgramStatus gives false rather than an exception.
                return (IsRunning || IsVerifyingChannel) && ProgramStatus != null && (ProgramStatus.ID == TemperatureTestProgramStatus.CollectingData.ID || ProgramStatus.ID == TemperatureTestProgramStatus.ChannelVerifing.ID);
            }
        }

        //增强显示每次采集数据的时间
        public ObservableCollection<string> CollectionTimesBinding
        {
            get { return _CollectionTimesBinding; }
            set { SetPropertyValue(ref _CollectionTimesBinding, value, "CollectionTimesBinding"); }
        }

        private bool _IsOpenDataCollectionPanel;
        public bool IsOpenDataCollectionPanel
        {
            get { return _IsOpenDataCollectionPanel; }
            set { SetPropertyValue(ref _IsOpenDataCollectionPanel, value, () => IsOpenDataCollectionPanel); }
        }

        private bool _IsCollectionPanelClickOk;
        public bool IsCollectionPanelClickOk
        {
            get { return _IsCollectionPanelClickOk; }
            set { SetPropertyValue(ref _IsCollectionPanelClickOk, value, () => IsCollectionPanelClickOk); }
        }

        private bool _IsCollectionPanelClickRedo;
        public bool IsCollectionPanelClickRedo
        {
            get { return _IsCollectionPanelClickRedo; }
            set { SetPropertyValue(ref _IsCollectionPanelClickRedo, value, () => IsCollectionPanelClickRedo); }
        }

        /// <summary>
        /// Nullable, so bindings can tell an unset choice (null) from an explicit true or false.
        /// </summary>
        public bool? IsOriginalData
        {
            get { return _IsOriginalData; }
            set { SetPropertyValue(ref _IsOriginalData, value, () => IsOriginalData); }
        }

        private bool _IsAutoCollectDataFinished;
        public bool IsAutoCollectDataFinished
        {
            get { return _IsAutoCollectDataFinished; }
            set { SetPropertyValue(ref _IsAutoCollectDataFinished, value, () => IsAutoCollectDataFinished); }
        }

        private bool _IsStartCollectDataFinishedCountDown;
        public bool IsStartCollectDataFinishedCountDown
        {
            get { return _IsStartCollectDataFinishedCountDown; }
            set { SetPropertyValue(ref _IsStartCollectDataFinishedCountDown, value, () => IsStartCollectDataFinishedCountDown); }
        }

        /// <summary>
        /// Stored as ushort, so the countdown is limited to 0 through 65535 seconds.
        /// </summary>
        public ushort CollectDataFinishedCountDownSeconds
        {
            get { return _CollectDataFinishedCountDownSeconds; }
            set { SetPropertyValue(ref _CollectDataFinishedCountDownSeconds, value, () => CollectDataFinishedCountDownSeconds); }
        }

        public bool IsSaveManualCollectData
        {
            get { return _IsSaveManualCollectData; }
            set { SetPropertyValue(ref _IsSaveManualCollectData, value, () => IsSaveManualCollectData); }
        }


        public bool IsShowErrorChart
        {
            get { return _IsShowErrorChart; }
            set { SetPropertyValue(ref _IsShowErrorChart, value, () => IsShowErrorChart); }
        }

        public bool IsCanManualCollectData
        {
            get { return _IsCanManualCollectData; }
            set { SetPropertyValue(ref _IsCanManualCollectData, value, () => IsCanManualCollectData); }
        }


        /// <summary>
        /// Null by default. Derived view models override it to supply their test data type.
        /// </summary>
        public virtual Type TestDataReflectionType => null;

        /// <summary>
        /// Takes the visual test items from the first DUT panel that has test data.
        /// </summary>
        public ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                if (DUTTestPanelList != null)
                {
                    var panel = DUTTestPanelList.FirstOrDefault(t => t.TestData != null);
                    if (panel != null)
                    {
                        var result = panel.TestData;
                        if (result != null)
                        {
                            return result.VisualTestItems;
                        }
                    }
                }
                // Without such a panel, a new empty collection is returned on every read. Items
                // added to it are not kept, and each read gives bindings a different instance.
                return new ObservableCollection<TestItemBase>();
            }
        }

        private AlarmBeepHelper _AlarmHelper;
        public AlarmBeepHelper AlarmHelper
        {
            get
            {
                return _AlarmHelper;
            }
            set
            {
                SetPropertyValue(ref _AlarmHelper, value, "AlarmHelper");
            }
        }

        /// <summary>
        /// The default switch-calibration temperature change rate is 1.0 in degrees C, and derived
        /// classes may override it.
        /// </summary>
        protected virtual Temperature CalSwitchTempChangeRate => new Temperature(1.0, Selbera.Domain.Thermology.TemperatureUnit.C);

        public int SelectedErrorChartUUTIndex
        {
            get { return _SelectedErrorChartUUTIndex; }
            set
            {
                SetPropertyValue(ref _SelectedErrorChartUUTIndex, value, "SelectedErrorChartUUTIndex", true);
            }
        }

        public ACalAlarmAudioHelper AudioHelper { get; set; }

        #endregion [ Public Properties ]
    }
}
