/*
 * Holds the bindable state and command slots of a partial WPF view model that runs a calibration
 * test program: button visibilities, enable flags, cycle and channel counters, elapsed time,
 * save-option choices and device collections. Most setters go through SetPropertyValue and, only
 * when it returns true, update dependent properties, so one assignment can fan out to many others.
 * The ProgramStatus setter is the hub: each status change rewrites button visibility, toolbar
 * flags and the Can/Is flags the view binds to. Command properties have private setters, so they
 * are assigned only inside this class. GetTDAPDUTCalibrationConfig copies collection timing values
 * from an INI file into instance properties.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;

#endregion

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public abstract partial class ProcessTestProgramBaseViewModel :
        TestProgramViewModelBase
    {
        public event DUTDataInputFocuseEventHandler DUTDataInputFocuse;

        #region property


        /// <summary>
        /// Plain get/set with no SetPropertyValue call, so no change notification is raised when
        /// the window is replaced.
        /// </summary>
        public Window MyWindow
        {
            get { return _MyWindow; }
            set { _MyWindow = value; }
        }

        /// <summary>
        /// Protected so a derived class can point View at a different view name; View has no setter
        /// of its own.
        /// </summary>
        protected string _View = "ProcessTestProgramBaseView";

        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Recomputed on every read from ACalProductInfo.Company and never raised as changed, so
        /// bindings see only the value at first read unless re-queried.
        /// </summary>
        public bool IsConSTSoftware
        {
            get
            {
                return ACalProductInfo.Company ==
                       CompanyName.ConST;
            }
        }


        /// <summary>
        /// Either date setter can complete the pair, so start and finish may be set in any order
        /// and the elapsed text appears once both are present.
        /// </summary>
        public DateTime? StartTestDate
        {
            get { return _StartTestDate; }
            set
            {
                if (SetPropertyValue(ref _StartTestDate, value, "StartTestDate"))
                {
                    // The elapsed text is rewritten only when both dates exist and finish is not
                    // before start; otherwise TestElapsedTime keeps whatever text it had.
                    if (_StartTestDate != null && _FinishTestDate != null &&
                        (_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0)
                    {
                        var elapsed = _FinishTestDate.Value - _StartTestDate.Value;
                        // Example: start 10:00:00.000 and finish 11:02:03.045 give "01:02:03.045".
                        // TimeSpan.Hours is 0 to 23, so whole days are not part of the text.
                        TestElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}",
                            elapsed.Hours,
                            elapsed.Minutes,
                            elapsed.Seconds,
                            elapsed.Milliseconds);
                    }
                }
            }
        }


        /// <summary>
        /// Same calculation as StartTestDate, repeated so that whichever date arrives second
        /// triggers the update.
        /// </summary>
        public DateTime? FinishTestDate
        {
            get { return _FinishTestDate; }
            set
            {
                if (SetPropertyValue(ref _FinishTestDate, value, "FinishTestDate"))
                {
                    if (_StartTestDate != null && _FinishTestDate != null &&
                        (_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0)
                    {
                        var elapsed = _FinishTestDate.Value - _StartTestDate.Value;
                        TestElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}",
                            elapsed.Hours,
                            elapsed.Minutes,
                            elapsed.Seconds,
                            elapsed.Milliseconds);
                    }
                }
            }
        }


        /// <summary>
        /// The date setters write this but never clear it, so setting a date to null leaves the
        /// previous elapsed text on screen.
        /// </summary>
        public string TestElapsedTime
        {
            get { return _TestElapsedTime; }
            set { SetPropertyValue(ref _TestElapsedTime, value, "TestElapsedTime"); }
        }


        public bool IsMultichannel
        {
            get { return _IsMultichannel; }
            set { SetPropertyValue(ref _IsMultichannel, value, "IsMultichannel"); }
        }


        public ObservableCollection<ConfigurableDevice> UsingSolutionDevices
        {
            get { return _UsingSolutionDevices; }
            set { SetPropertyValue(ref _UsingSolutionDevices, value, "UsingSolutionDevices"); }
        }

        public string CurrentTestItemText
        {
            get
            {
                return _CurrentTestItemText;
            }
            set
            {
                SetPropertyValue(ref _CurrentTestItemText, value, "CurrentTestItemText");
            }
        }

        /// <summary>
        /// Empty hook that the ProgramStatus setter calls on every status change, before any button
        /// or toolbar update; a derived class overrides it to fill CurrentTestItemText for the new
        /// status.
        /// </summary>
        public virtual void SetCurrentTestItemText()
        {
        }


        /// <summary>
        /// Every status change recomputes button visibility, toolbar flags and the Can/Is flags
        /// below; statuses not named in any branch leave visibility untouched but still recompute
        /// the flags after the branches.
        /// </summary>
        public TestProgramStatus ProgramStatus
        {
            get { return _ProgramStatus; }
            set
            {
                if (SetPropertyValue(ref _ProgramStatus, value, "ProgramStatus"))
                {
                    SetCurrentTestItemText();
                    // Active statuses: show Pause and Stop, hide Start and Continue, and hide the
                    // UUT toolbar so the device list cannot be edited mid-run.
                    if (_ProgramStatus == TestProgramStatus.Initializing
                        || _ProgramStatus == TestProgramStatus.Calibrating
                        || _ProgramStatus == TestProgramStatus.Pausing
                        || _ProgramStatus == TestProgramStatus.Stopping
                        || _ProgramStatus == TestProgramStatus.OverPressure)
                    {
                        StartButtonVisibility = ContinueButtonVisibility = Visibility.Collapsed;
                        PauseButtonVisibility = StopButtonVisibility = Visibility.Visible;

                        if (TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES)
                        {
                            IsShowSetPointControlToolbar = false;
                        }

                        // For controller and electric-contact dial gauge UUT types the set-point
                        // toolbar flag keeps the value it already had; every other type ends this
                        // block with it set to true.
                        if (TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_CONTROLLER)
                        {
                        }
                        else if (TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                        {
                        }
                        else
                        {
                            IsShowSetPointControlToolbar = true;
                        }

                        IsShowUUTToolbar = false;                          
                    }
                    else if (_ProgramStatus == TestProgramStatus.Finished
                             || _ProgramStatus == TestProgramStatus.Stopped
                             || _ProgramStatus == TestProgramStatus.NoStartup)
                    {
                        StartButtonVisibility = Visibility.Visible;
                        ContinueButtonVisibility = PauseButtonVisibility = StopButtonVisibility = Visibility.Collapsed;
                        ProcessControllerRunState = false;
                        IsShowSetPointControlToolbar = false;
                        IsOpenDataInputPanel = false;
                        if (_ProgramStatus == TestProgramStatus.Finished)
                        {
                            // 当校准完成时，移动鼠标到不连接任何控件的一个位置
                            AutomationHelper.SetCursorPos(100, 440);
                        }
                        // The UUT toolbar comes back only here, so the Paused branch leaves it
                        // hidden after an active status.
                        IsShowUUTToolbar = true;
                    }
                    else if (_ProgramStatus == TestProgramStatus.Paused)
                    {
                        ContinueButtonVisibility = StopButtonVisibility = Visibility.Visible;
                        StartButtonVisibility = PauseButtonVisibility = Visibility.Collapsed;
                    }


                    // Collection is enabled in exactly two statuses, Calibrating and
                    // CollectingData; every other status disables it.
                    EnableCollection = _ProgramStatus == TestProgramStatus.Calibrating ||
                                       _ProgramStatus == TestProgramStatus.CollectingData;

                    // Chained assignment gives all five flags the same value, the negation of
                    // IsCalibratingStatus(), re-evaluated on every status change.
                    CanSelectMeasurementStandard = CanSelectReference = CanSetCalibrationProfile = CanExit =
                        CanAddUUT = !IsCalibratingStatus();

                    // Stop is unavailable only while stopping, after finishing, or while setting
                    // the solenoid valve; Stopped is not in the list, so the flag is true in
                    // Stopped.
                    IsStopCalibration = _ProgramStatus != TestProgramStatus.Stopping
                                        && _ProgramStatus != TestProgramStatus.Finished
                                        && _ProgramStatus != TestProgramStatus.SetSolenoidValve;

                    // Same exclusions as Stop plus Pausing, so a second pause cannot be issued
                    // while one is in progress.
                    IsPauseCalibration = _ProgramStatus != TestProgramStatus.Stopping
                                         && _ProgramStatus != TestProgramStatus.Finished
                                         && _ProgramStatus != TestProgramStatus.SetSolenoidValve
                                         && _ProgramStatus != TestProgramStatus.Pausing;

                    // Continue has the narrowest exclusion list, Stopping and SetSolenoidValve, so
                    // it stays enabled in Finished.
                    IsContinueCalibration = _ProgramStatus != TestProgramStatus.Stopping
                                            && _ProgramStatus != TestProgramStatus.SetSolenoidValve;

                    // Raised so bindings re-read this value after the status change, since nothing
                    // in this setter assigns it.
                    RaisePropertyChanged(() => IsPromptStartCalibration);
                    // Any exception from the sleep call is swallowed, so the status change and all
                    // flag updates above stay in effect.
                    try
                    {
                        DispatcherSleeper.Sleep(0);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Starts false and is forced back to false by the ProgramStatus setter on Finished,
        /// Stopped and NoStartup.
        /// </summary>
        private bool _ProcessControllerRunState = false;

        public bool ProcessControllerRunState
        {
            get { return _ProcessControllerRunState; }
            set { SetPropertyValue(ref _ProcessControllerRunState, value, "ProcessControllerRunState"); }
        }


        /// <summary>
        /// BindingCycleInfo is computed from this and CycleCount, so each of them raises it by name
        /// when it changes.
        /// </summary>
        public int CycleIndex
        {
            get { return _CycleIndex; }
            set
            {
                if (SetPropertyValue(ref _CycleIndex, value, "CycleIndex"))
                {
                    RaisePropertyChanged("BindingCycleInfo");
                }
            }
        }

        private int _CycleCount = 0;

        public int CycleCount
        {
            get { return _CycleCount; }
            set
            {
                if (SetPropertyValue(ref _CycleCount, value, "CycleCount"))
                {
                    RaisePropertyChanged("BindingCycleInfo");
                }
            }
        }

        /// <summary>
        /// Shows "---" when either value is below 1; index 2 with count 5 gives "2 / 5". The index
        /// is not checked against the count, so 6 with 5 gives "6 / 5".
        /// </summary>
        public string BindingCycleInfo
        {
            get { return (CycleIndex < 1 || CycleCount < 1) ? "---" : string.Format("{0} / {1}", CycleIndex, CycleCount); }
        }


        /// <summary>
        /// Changing this raises BindingChannelInfo, which is computed from it.
        /// </summary>
        public int ChannelIndex
        {
            get { return _ChannelIndex; }
            set
            {
                if (SetPropertyValue(ref _ChannelIndex, value, "ChannelIndex"))
                {
                    RaisePropertyChanged("BindingChannelInfo");
                }
            }
        }


        /// <summary>
        /// Changing this raises BindingChannelInfo, which is computed from it.
        /// </summary>
        public int ChannelCount
        {
            get { return _ChannelCount; }
            set
            {
                if (SetPropertyValue(ref _ChannelCount, value, "ChannelCount"))
                {
                    RaisePropertyChanged("BindingChannelInfo");
                }
            }
        }

        /// <summary>
        /// Same rule as BindingCycleInfo: "---" unless both index and count are at least 1,
        /// otherwise "index / count", e.g. "1 / 4".
        /// </summary>
        public string BindingChannelInfo
        {
            get
            {
                return (ChannelIndex < 1 || ChannelCount < 1)
                    ? "---"
                    : string.Format("{0} / {1}", ChannelIndex, ChannelCount);
            }
        }


        public CalibrationPointInfo CurrentSetPoint
        {
            get { return _CurrentSetPoint; }
            set { SetPropertyValue(ref _CurrentSetPoint, value, "CurrentSetPoint"); }
        }

        /// <summary>
        /// Starts collapsed, so cycle info is not shown until something sets this to Visible.
        /// </summary>
        private Visibility _CycleInfoVisibility = Visibility.Collapsed;

        public Visibility CycleInfoVisibility
        {
            get { return _CycleInfoVisibility; }
            set { SetPropertyValue(ref _CycleInfoVisibility, value, "CycleInfoVisibility"); }
        }


        public bool IsCheckDisplayValue
        {
            get { return _IsCheckDisplayValue; }
            set { SetPropertyValue(ref _IsCheckDisplayValue, value, () => IsCheckDisplayValue); }
        }


        public bool IsConverselyCalibration
        {
            get { return _IsConverselyCalibration; }
            set { SetPropertyValue(ref _IsConverselyCalibration, value, () => IsConverselyCalibration); }
        }



        public bool IsShowSource
        {
            get { return _IsShowSource; }
            set { SetPropertyValue(ref _IsShowSource, value, () => IsShowSource); }
        }

        /// <summary>
        /// Initial layout before any status change: Start visible, Stop and Continue Hidden.
        /// </summary>
        private Visibility _StartButtonVisibility = Visibility.Visible;

        public Visibility StartButtonVisibility
        {
            get { return _StartButtonVisibility; }
            set { SetPropertyValue(ref _StartButtonVisibility, value, "StartButtonVisibility"); }
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the button's layout space until the first status change
        /// sets it to Collapsed.
        /// </summary>
        private Visibility _StopButtonVisibility = Visibility.Hidden;

        public Visibility StopButtonVisibility
        {
            get { return _StopButtonVisibility; }
            set { SetPropertyValue(ref _StopButtonVisibility, value, "StopButtonVisibility"); }
        }


        /// <summary>
        /// Virtual, so a derived class can change how pause visibility is stored or shown; the
        /// ProgramStatus setter assigns through this property and reaches any override.
        /// </summary>
        public virtual Visibility PauseButtonVisibility
        {
            get { return _PauseButtonVisibility; }
            set { SetPropertyValue(ref _PauseButtonVisibility, value, "PauseButtonVisibility"); }
        }

        private Visibility _ContinueButtonVisibility = Visibility.Hidden;

        public Visibility ContinueButtonVisibility
        {
            get { return _ContinueButtonVisibility; }
            set { SetPropertyValue(ref _ContinueButtonVisibility, value, "ContinueButtonVisibility"); }
        }



        public CalibrationProfileBase CalibrationProfile
        {
            get { return _CalibrationProfile; }
            set { SetPropertyValue(ref _CalibrationProfile, value, "CalibrationProfile"); }
        }


        public string ProfileButtonCaption
        {
            get { return _ProfileButtonCaption; }
            set { SetPropertyValue(ref _ProfileButtonCaption, value, "ProfileButtonCaption"); }
        }

        /// <summary>
        /// Each command has a private setter, so these are assigned only inside this class.
        /// </summary>
        public IDelegateCommand ShowPendingUUTWindowCommand { get; private set; }

        public IDelegateCommand AddUUTTestQueueCommand { get; private set; }

        public IDelegateCommand SelectReferenceCommand { get; private set; }

        public IDelegateCommand SelectMeasurementStandardCommand { get; private set; }

        public IDelegateCommand ActiveLoadedCommand { get; private set; }

        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        public IDelegateCommand StartCalibrationCommand { get; private set; }

        public IDelegateCommand StopCalibrationCommand { get; private set; }

        public IDelegateCommand PauseCalibrationCommand { get; private set; }

        public IDelegateCommand ContinueCalibrationCommand { get; private set; }

        public IDelegateCommand CalibrationProfileCommand { get; private set; }

        public IDelegateCommand NewCalibrationCommand { get; private set; }

        public IDelegateCommand SaveCalibrationCommand { get; private set; }

        public IDelegateCommand CancelSaveCommand { get; private set; }

        public IDelegateCommand OpenSavePanelCommand { get; private set; }

        public IDelegateCommand OpenDataInputPanelCommand { get; private set; }

        public IDelegateCommand ExitCommand { get; private set; }

        public IDelegateCommand ScanUUTCommand { get; private set; }

        public IDelegateCommand NewUUTCommand { get; private set; }

        public IDelegateCommand BatchNewUUTCommand { get; private set; }

        public IDelegateCommand AddDatabaseUUTCommand { get; private set; }

        public IDelegateCommand AddUUTCommand { get; private set; }

        public IDelegateCommand ViewUserUUTCommand { get; private set; }

        public IDelegateCommand OpenBrowserCommand { get; private set; }

        public IDelegateCommand ClearUUTPanelsCommand { get; private set; }

        public IDelegateCommand ConfirmDataInputCommand { get; private set; }

        public IDelegateCommand CalRemarkCommand { get; private set; }

        public IDelegateCommand SelectWizardDUTCommand { get; private set; }

        public IDelegateCommand DoubleEditWizardUUTCommand { get; private set; }

        public IDelegateCommand ShowTipsCommand { get; private set; }

        public IDelegateCommand ShowManualControlProcessPanelCommand { get; private set; }

        public IDelegateCommand ExecuteResetControlProcessCommand { get; private set; }

        public IDelegateCommand ExecuteManualControlProcessCommand { get; private set; }

        public IDelegateCommand ManualControlTemperatureLargeUpCommand { get; private set; }

        public IDelegateCommand ManualControlTemperatureLargeDownCommand { get; private set; }

        public IDelegateCommand ManualControlTemperatureSmallUpCommand { get; private set; }

        public IDelegateCommand ManualControlTemperatureSmallDownCommand { get; private set; }

        public IDelegateCommand MuiltiChannelSettingCommand { get; private set; }

        public IDelegateCommand TDAPDUTSettingsCommand { get; private set; }
        /// <summary>
        /// Reads three integers from the CollectSetting section of the INI file at
        /// TDAPDeviceCalibrationConfigFilePath. Without the file nothing changes, and each key is
        /// handled on its own, so one bad key does not block the others.
        /// </summary>
        public virtual void GetTDAPDUTCalibrationConfig()
        {
            bool hasFile = File.Exists(TDAPDeviceCalibrationConfigFilePath);
            //打开校准配置文件
            if (hasFile)
            {
                string delayBeforeCollect = INIFile.ReadINIValue(TDAPDeviceCalibrationConfigFilePath, "CollectSetting", "DelayBeforeCollect");
                // An empty or missing value is skipped, leaving the current DelayBeforeCollect
                // unchanged.
                if (!string.IsNullOrEmpty(delayBeforeCollect))
                {
                    int result;
                    // A text such as "500" sets 500; text that int.TryParse rejects, such as "5s",
                    // leaves the current value unchanged.
                    bool isParse = int.TryParse(delayBeforeCollect, out result);
                    if (isParse)
                    {
                        this.DelayBeforeCollect = result;
                    }
                }

                // Same parse rule as above; only a valid integer replaces UploadTimeout.
                string uploadTimeout = INIFile.ReadINIValue(TDAPDeviceCalibrationConfigFilePath, "CollectSetting", "UploadTimeout");
                if (!string.IsNullOrEmpty(uploadTimeout))
                {
                    int result;
                    bool isParse = int.TryParse(uploadTimeout, out result);
                    if (isParse)
                    {
                        this.UploadTimeout = result;
                    }
                }

                // Same parse rule again; only a valid integer replaces CollectRetryTimes.
                string collectRetryTimes = INIFile.ReadINIValue(TDAPDeviceCalibrationConfigFilePath, "CollectSetting", "CollectRetryTimes");
                if (!string.IsNullOrEmpty(collectRetryTimes))
                {
                    int result;
                    bool isParse = int.TryParse(collectRetryTimes, out result);
                    if (isParse)
                    {
                        this.CollectRetryTimes = result;
                    }
                }
            }
        }

        public bool IsOpenSavePanel
        {
            get { return _IsOpenSavePanel; }
            set { SetPropertyValue(ref _IsOpenSavePanel, value, "IsOpenSavePanel"); }
        }

        /// <summary>
        /// Computed on each read, not stored; the UUTTestPanels setter raises it by name when the
        /// collection is replaced.
        /// </summary>
        public bool CanStartCalibration
        {
            get
            {
                // In station mode, start needs at least one station that is enabled, has a panel
                // and whose panel reports IsUUTInfoValid.
                if (IsSupportStation)
                {
                    return TestProgramStations != null &&
                           TestProgramStations.Count(t => t.Enabled && t.UUTPanel != null && (t.UUTPanel as ProcessUUTTestPanelViewModelBase).IsUUTInfoValid) >
                           0;
                }
                else
                    return UUTTestPanels != null && UUTTestPanels.Count > 0;
            }
        }


        /// <summary>
        /// Written by the ProgramStatus setter on every status change.
        /// </summary>
        public bool IsStopCalibration
        {
            get { return _IsStopCalibration; }
            set { SetPropertyValue(ref _IsStopCalibration, value, "IsStopCalibration"); }
        }


        public bool IsPauseCalibration
        {
            get { return _IsPauseCalibration; }
            set { SetPropertyValue(ref _IsPauseCalibration, value, "IsPauseCalibration"); }
        }


        public bool IsContinueCalibration
        {
            get { return _IsContinueCalibration; }
            set { SetPropertyValue(ref _IsContinueCalibration, value, "IsContinueCalibration"); }
        }


        /// <summary>
        /// True once any panel is ticked for saving; the loop stops at the first ticked panel. Null
        /// or empty panels give false.
        /// </summary>
        public bool CanSaveInSavePanel
        {
            get
            {
                if (UUTTestPanels == null || UUTTestPanels.Count == 0) return false;

                bool result = false;
                foreach (var uutTestPanel in UUTTestPanels)
                {
                    if (uutTestPanel.IsCheckedSave)
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// These enable flags start true and are overwritten with !IsCalibratingStatus() on each
        /// status change.
        /// </summary>
        private bool _CanSelectReference = true;

        public bool CanSelectReference
        {
            get { return _CanSelectReference; }
            set { SetPropertyValue(ref _CanSelectReference, value, "CanSelectReference"); }
        }

        private bool _CanSelectMeasurementStandard = true;

        public bool CanSelectMeasurementStandard
        {
            get { return _CanSelectMeasurementStandard; }
            set { SetPropertyValue(ref _CanSelectMeasurementStandard, value, "CanSelectMeasurementStandard"); }
        }


        public bool CanSetCalibrationProfile
        {
            get { return _CanSetCalibrationProfile; }
            set { SetPropertyValue(ref _CanSetCalibrationProfile, value, "CanSetCalibrationProfile"); }
        }

        /// <summary>
        /// False while calibrating or when there is no panel collection; otherwise true only if at
        /// least one panel exists.
        /// </summary>
        public bool CanNewCalibration
        {
            get
            {
                if (UUTTestPanels == null || IsCalibratingStatus()) return false;
                return UUTTestPanels.Count > 0;
            }
        }


        /// <summary>
        /// Saving is allowed only in Finished or Stopped and only with at least one panel; every
        /// other status gives false.
        /// </summary>
        public bool CanSaveCalibrationData
        {
            get
            {
                if (_ProgramStatus == TestProgramStatus.Finished ||
                    _ProgramStatus == TestProgramStatus.Stopped)
                {
                    if (UUTTestPanels == null || UUTTestPanels.Count == 0) return false;
                        return true;
                }
                return false;
            }
        }

        private bool _CanExit = true;

        public bool CanExit
        {
            get { return _CanExit; }
            set { SetPropertyValue(ref _CanExit, value, "CanExit"); }
        }

        private bool _CanAddUUT = true;

        public bool CanAddUUT
        {
            get { return _CanAddUUT; }
            set { SetPropertyValue(ref _CanAddUUT, value, "CanAddUUT"); }
        }

        /// <summary>
        /// Unlike CanAddUUT, this is computed on each read rather than stored.
        /// </summary>
        public bool CanScanUUT
        {
            get
            {
                return !IsCalibratingStatus();
            }
        }

        /// <summary>
        /// Clearing needs both a non-calibrating status and at least one panel to clear.
        /// </summary>
        public bool CanClearUUTPanels
        {
            get
            {
                if (IsCalibratingStatus()) return false;
                return UUTTestPanels != null && UUTTestPanels.Count > 0;
            }
        }

        /// <summary>
        /// Starts true; ProgramStatus hides it in active statuses and shows it again in terminal
        /// ones.
        /// </summary>
        private bool _IsShowUUTToolbar = true;

        public bool IsShowUUTToolbar
        {
            get { return _IsShowUUTToolbar; }
            set { SetPropertyValue(ref _IsShowUUTToolbar, value, "IsShowUUTToolbar"); }
        }

        /// <summary>
        /// These optional toolbar buttons all start hidden and are shown only when something sets
        /// them to true.
        /// </summary>
        private bool _IsShowScanUUTButton = false;

        public bool IsShowScanUUTButton
        {
            get { return _IsShowScanUUTButton; }
            set { SetPropertyValue(ref _IsShowScanUUTButton, value, "IsShowScanUUTButton"); }
        }


        public bool IsOpenWizardSelectDUT
        {
            get { return _IsOpenWizardSelectDUT; }
            set { SetPropertyValue(ref _IsOpenWizardSelectDUT, value, "IsOpenWizardSelectDUT"); }
        }

        private bool _IsShowEndAscButton = false;

        public bool IsShowEndAscButton
        {
            get { return _IsShowEndAscButton; }
            set { SetPropertyValue(ref _IsShowEndAscButton, value, "IsShowEndAscButton"); }
        }

        private bool _IsShowOpenDataInputPanelButton = false;

        public bool IsShowOpenDataInputPanelButton
        {
            get { return _IsShowOpenDataInputPanelButton; }
            set { SetPropertyValue(ref _IsShowOpenDataInputPanelButton, value, () => IsShowOpenDataInputPanelButton); }
        }

        private bool _IsShowTipButton = false;

        public bool IsShowTipButton
        {
            get { return _IsShowTipButton; }
            set { SetPropertyValue(ref _IsShowTipButton, value, () => IsShowTipButton); }
        }


        public bool IsShowManualControlProcessButton
        {
            get { return _IsShowManualControlProcessButton; }
            set
            {
                SetPropertyValue(ref _IsShowManualControlProcessButton, value, "IsShowManualControlProcessButton");
            }
        }


        public bool IsShowManualControlProcessPanel
        {
            get { return _IsShowManualControlProcessPanel; }
            set
            {
                SetPropertyValue(ref _IsShowManualControlProcessPanel, value,
                    "IsShowManualControlProcessPanel");
            }
        }


        /// <summary>
        /// ExecuteManualControlProcess runs only when SetPropertyValue returns true, so each
        /// accepted value goes straight to the process.
        /// </summary>
        public double ManualControlProcessValue
        {
            get { return _ManualControlProcessValue; }
            set
            {
                if (SetPropertyValue(ref _ManualControlProcessValue, value, "ManualControlProcessValue"))
                {
                    // Apply the new manual process set value.
                    ExecuteManualControlProcess();
                }
            }
        }

        /// <summary>
        /// Starts at 0.1.
        /// </summary>
        private double _ManualControlProcessInterval = 0.1;

        public double ManualControlProcessInterval
        {
            get { return _ManualControlProcessInterval; }
            set
            {
                SetPropertyValue(ref _ManualControlProcessInterval, value, "ManualControlProcessInterval");
            }
        }


        /// <summary>
        /// Set from ProgramStatus: false in terminal statuses, and in active statuses true except
        /// for controller and dial gauge types, which keep their current value.
        /// </summary>
        public bool IsShowSetPointControlToolbar
        {
            get { return _IsShowSetPointControlToolbar; }
            set { SetPropertyValue(ref _IsShowSetPointControlToolbar, value, "IsShowSetPointControlToolbar"); }
        }


        /// <summary>
        /// InitDataInputPanel runs only when the panel is opened; closing just stores false.
        /// Terminal statuses close the panel.
        /// </summary>
        public bool IsOpenDataInputPanel
        {
            get { return _IsOpenDataInputPanel; }
            set
            {
                if (SetPropertyValue(ref _IsOpenDataInputPanel, value, "IsOpenDataInputPanel"))
                {
                    if (value)
                        InitDataInputPanel();
                }
            }
        }


        /// <summary>
        /// Virtual so a derived class can react to collection being enabled or disabled;
        /// ProgramStatus assigns it on every status change.
        /// </summary>
        public virtual bool EnableCollection
        {
            get { return _EnableCollection; }
            set
            {
                SetPropertyValue(ref _EnableCollection, value, "EnableCollection");
            }
        }

        private bool _IsOpenAddUUTMenu = false;

        public bool IsOpenAddUUTMenu
        {
            get { return _IsOpenAddUUTMenu; }
            set { SetPropertyValue(ref _IsOpenAddUUTMenu, value, "IsOpenAddUUTMenu"); }
        }


        /// <summary>
        /// Replacing the collection moves the CollectionChanged handler from the old collection to
        /// the new one, so only the current collection drives panel-dependent state.
        /// </summary>
        public ObservableCollection<UUTTestPanelViewModelBase> UUTTestPanels
        {
            get { return _UUTTestPanels; }
            set
            {
                // Detach from the old collection first; any exception during detach is swallowed
                // so the replacement still goes ahead.
                if (_UUTTestPanels != null)
                {
                    try
                    {
                        _UUTTestPanels.CollectionChanged -= UUTTestPanels_CollectionChanged;
                    }
                    catch
                    {
                    }
                }

                if (SetPropertyValue(ref _UUTTestPanels, value, "UUTTestPanels"))
                {
                    value.CollectionChanged += UUTTestPanels_CollectionChanged;
                    // CanStartCalibration and the prompt properties are computed from the panels,
                    // so they are raised by name after a replacement.
                    RaisePropertyChanged("CanStartCalibration");
                    RaisePropertyChanged("IsPromptAddUUT");
                    RaisePropertyChanged(()=>IsPromptStartCalibration);
                }
            }
        }


        public UUTTestPanelViewModelBase CurrentUUTTestPanel
        {
            get { return _CurrentUUTTestPanel; }
            set { SetPropertyValue(ref _CurrentUUTTestPanel, value, () => CurrentUUTTestPanel); }
        }


        /// <summary>
        /// The three save options act as radio buttons: setting one to true sets the other two to
        /// false, then pushes the choice to the panels. Setting one to false changes nothing else,
        /// so all three can be false.
        /// </summary>
        public bool IsAsFoundSaveOption
        {
            get { return _IsAsFoundSaveOption; }
            set
            {
                if (SetPropertyValue(ref _IsAsFoundSaveOption, value, "IsAsFoundSaveOption"))
                {
                    if (value)
                    {
                        // The nested setters receive false, so they do not cascade further or call
                        // SetUUTSaveFormat again.
                        IsAsLeftSaveOption = IsAsFoundAsLeftSaveOption = false;
                        SetUUTSaveFormat();
                    }
                }
            }
        }


        public bool IsAsLeftSaveOption
        {
            get { return _IsAsLeftSaveOption; }
            set
            {
                if (SetPropertyValue(ref _IsAsLeftSaveOption, value, "IsAsLeftSaveOption"))
                {
                    if (value)
                    {
                        // Same exclusive rule as IsAsFoundSaveOption, from the As Left side.
                        IsAsFoundSaveOption = IsAsFoundAsLeftSaveOption = false;
                        SetUUTSaveFormat();
                    }
                }
            }
        }


        public bool IsAsFoundAsLeftSaveOption
        {
            get { return _IsAsFoundAsLeftSaveOption; }
            set
            {
                if (SetPropertyValue(ref _IsAsFoundAsLeftSaveOption, value, "IsAsFoundAsLeftSaveOption"))
                {
                    if (value)
                    {
                        // Same exclusive rule; the combined option later maps to both found and
                        // left on each panel.
                        IsAsFoundSaveOption = IsAsLeftSaveOption = false;
                        SetUUTSaveFormat();
                    }
                }
            }
        }

        /// <summary>
        /// Copies the current option onto every panel: As Found gives found true and left false, As
        /// Left gives found false and left true, and the combined option gives both true. With all
        /// three false, every panel gets false and false.
        /// </summary>
        private void SetUUTSaveFormat()
        {
            // && binds tighter than ||: panels are updated unless station mode is on with the
            // non-traditional model, and even then if a StationSetting exists with station-level
            // adjust type disabled.
            if (!(!TestConfiguration.UsingTraditionalModel && IsSupportStation) || StationSetting != null && !StationSetting.EnableSettingAdjustTypeAtStation)
            {
                foreach (var uutTestPanel in UUTTestPanels)
                {
                    // As Found保存按钮对应At Found和As Found/Left两个值
                    uutTestPanel.IsAsFoundSaveOption = IsAsFoundSaveOption || IsAsFoundAsLeftSaveOption;

                    // As Left保存按钮对应At Left和As Found/Left两个值
                    uutTestPanel.IsAsLeftSaveOption = IsAsLeftSaveOption || IsAsFoundAsLeftSaveOption;
                }
            }
        }


        public ObservableCollection<ConfigurableDevice> AllMultimeters
        {
            get { return _AllMultimeters; }
            set { SetPropertyValue(ref _AllMultimeters, value, "AllMultimeters"); }
        }


        public ObservableCollection<ConfigurableDevice> AllMultiSource
        {
            get { return _AllMultiSource; }
            set { SetPropertyValue(ref _AllMultiSource, value, () => AllMultiSource); }
        }


        /// <summary>
        /// Replacing the reference collection moves the CollectionChanged handler and re-raises the
        /// prompts that depend on references.
        /// </summary>
        public ObservableCollection<ConfigurableDevice> UsingReferences
        {
            get { return _UsingReferences; }
            set
            {
                // Detaching is skipped when the same instance is assigned again, so the handler
                // stays attached; any detach exception is swallowed.
                if (_UsingReferences != null && !ReferenceEquals(_UsingReferences, value))
                {
                    try
                    {
                        _UsingReferences.CollectionChanged -= UsingReferences_CollectionChanged;
                    }
                    catch
                    {
                    }
                }

                if (SetPropertyValue(ref _UsingReferences, value, "UsingReferences"))
                {
                    // A null collection may be assigned; it simply gets no handler.
                    if (_UsingReferences != null)
                        _UsingReferences.CollectionChanged += UsingReferences_CollectionChanged;
                    RaisePropertyChanged("IsPromptAddReference");
                    RaisePropertyChanged(() => IsPromptAddUUT);
                    RaisePropertyChanged(() => IsPromptStartCalibration);
                }
            }
        }


        public string MeasurementReferenceDeviceID
        {
            get { return _MeasurementReferenceDeviceID; }
            set
            {
                SetPropertyValue(ref _MeasurementReferenceDeviceID,
                    value, "MeasurementReferenceDeviceID");
            }
        }

        /// <summary>
        /// Plain auto-properties without change notification, so bindings are not told when these
        /// lists are replaced.
        /// </summary>
        public List<string> UsingMeasurementStandards { get; set; }

        public List<MeasurementStandardInfo> UsingMeasurementStandardInfos { get; set; }

        #endregion
    }
}
