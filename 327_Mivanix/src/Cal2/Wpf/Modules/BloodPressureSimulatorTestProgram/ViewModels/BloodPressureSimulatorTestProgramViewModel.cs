/*
 * Runs the calibration workflow for a blood pressure simulator across one or more UUT test panels.
 * It also holds the bindable state that a station view reads. CalibrationProcess first resets the
 * flags and displays, copies the DUT unit and business type into the panels' test data, and
 * decides which test items to run. It then runs those items in a fixed order: static pressure
 * error, then the simulated blood pressure range, repeatability and pulse rate error items (which
 * share fast-reading acquisition), then air tightness. Finally it calculates results and stamps
 * the finish time. The property setters keep dependent flags such as CanCalNextPoint and the panel
 * visibility in step, and they close the panels' waveform writers whenever a reading flag is
 * turned off.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.Views;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestItem;

// ReSharper disable once CheckNamespace
namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2BloodPressureSimulatorTestProgramVM")]
    public partial class BloodPressureSimulatorTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        
        #region 输出
        /// <summary>
        /// Holds the view key assigned in the constructor; the View override only returns it, so
        /// the station view name is fixed for each instance.
        /// </summary>
        private string _View;

        public override string View { get { return _View; } }
        #endregion

        #region validate
        /// <summary>
        /// Set at the start of CalibrationProcess from the first panel's UUT range unit, then
        /// copied by name into every panel's static pressure input unit so that all panels enter
        /// readings in the same unit.
        /// </summary>
        public Cal2.MetrologyBase.Unit DUTUnit { get; set; }

        private Cal2.MetrologyBase.TimeSeriesDataCollector controlStabilityCollector = null;
        #endregion

        #region 属性

        /// <summary>
        /// Starts on the ascending stroke.
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;
        public TestStroke CurrStroke
        {
            get { return _CurrStroke; }
            set { SetPropertyValue(ref _CurrStroke, value); }
        }

        private int _PointCount = 0;
        /// <summary>
        /// Raises change notifications for CanCalPreviousPoint and CanCalNextPoint only when
        /// SetPropertyValue reports a real change, so bindings re-read those getters. Assigning the
        /// same count again raises nothing extra. CalibrationProcess sets this from the static
        /// pressure error item's point count.
        /// </summary>
        public int PointCount
        {
            get { return _PointCount; }
            set
            {
                if (SetPropertyValue(ref _PointCount, value))
                {
                    RaisePropertyChanged("CanCalPreviousPoint");
                    RaisePropertyChanged("CanCalNextPoint");
                }
            }
        }
        private int _CurrentControlTestItemSetPointIndex;

        /// <summary>
        /// Uses the expression-based SetPropertyValue overload, so the property name comes from the
        /// lambda rather than a string literal.
        /// </summary>
        public int CurrentControlTestItemSetPointIndex
        {
            get { return _CurrentControlTestItemSetPointIndex; }
            set
            {
                SetPropertyValue(ref _CurrentControlTestItemSetPointIndex, value, () => CurrentControlTestItemSetPointIndex);
            }
        }

        private ObservableCollection<ReCalibrationTestItemStatus> _ReTestTestItems;
        /// <summary>
        /// CalibrationProcess reads this collection when it decides whether a run is a
        /// recalibration. If it is null or empty, recalibration mode is cancelled even when a
        /// station panel is flagged for retest.
        /// </summary>
        public ObservableCollection<ReCalibrationTestItemStatus> ReTestTestItems
        {
            get
            {
                return _ReTestTestItems;
            }
            set
            {
                SetPropertyValue(ref _ReTestTestItems, value, () => ReTestTestItems);
            }
        }

        private int _CurrentControlTestItemSetPointCount;
        /// <summary>
        /// Like PointCount, it re-notifies the two point-navigation flags only when the stored
        /// value actually changes.
        /// </summary>
        public int CurrentControlTestItemSetPointCount
        {
            get { return _CurrentControlTestItemSetPointCount; }
            set
            {
                if (SetPropertyValue(ref _CurrentControlTestItemSetPointCount, value, () => CurrentControlTestItemSetPointCount))
                {
                    RaisePropertyChanged("CanCalPreviousPoint");
                    RaisePropertyChanged("CanCalNextPoint");
                }
            }
        }

        private bool _CanCalPreviousPoint = false;
        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the test reads as (not Calibrating and not
        /// OverPressure) or CollectingData. For example, Calibrating returns false, but
        /// CollectingData returns the stored flag regardless of the other two states.
        /// </summary>
        public override bool CanCalPreviousPoint
        {
            get
            {
                if (ProgramStatus != TestProgramStatus.Calibrating && ProgramStatus != TestProgramStatus.OverPressure
                    || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    return _CanCalPreviousPoint;
                }
                else
                {
                    return false;
                }
            }
        }

        private bool _CanCalNextPoint = false;
        /// <summary>
        /// Uses the same status gate as CanCalPreviousPoint, then adds item checks. With no current
        /// item or no profile it returns false. For the static pressure error item, a profile with
        /// fewer than two points (for example one point) also blocks moving to the next point.
        /// </summary>
        public override bool CanCalNextPoint
        {
            get
            {
                if (ProgramStatus != TestProgramStatus.Calibrating && ProgramStatus != TestProgramStatus.OverPressure
                    || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    if (CurrentControlTestItem == null || CalibrationProfile == null)
                        return false;

                    if (CurrentControlTestItem.TestItemID == TestItemCodeConstant.BLOODPRESSURESIMULATOR_STATICPRESSUREERROR)
                    {
                        if (CalibrationProfile.Points == null || CalibrationProfile.Points.Count < 2)
                            return false;
                    }
                    return _CanCalNextPoint;
                }
                else
                {
                    return false;
                }
            }
        }


        private int _FunctionTabIndex = 0;
        public int FunctionTabIndex
        {
            get { return _FunctionTabIndex; }
            set { SetPropertyValue(ref _FunctionTabIndex, value); }
        }

        private Cal2.DomainModel.Calibration.Profiles.TestItemCalibrationPointSettings _CurrentControlTestItem;
        public Cal2.DomainModel.Calibration.Profiles.TestItemCalibrationPointSettings CurrentControlTestItem
        {
            get { return _CurrentControlTestItem; }
            // The item caption is rebuilt only when the selected item really changes. Assigning
            // null, as the finally block of CalibrationProcess does, goes through
            // SetCurrentTestItemText, which leaves the text unchanged in that case.
            set
            {
                if (SetPropertyValue(ref _CurrentControlTestItem, value))
                {
                    SetCurrentTestItemText();
                }
            }
        }

        /// <summary>
        /// A null ProgramStatus clears the caption. Otherwise a non-null item produces its name in
        /// square brackets followed by CRLF, for example "[Static pressure]\r\n". If the status is
        /// set but the item is null, the previous text is kept.
        /// </summary>
        public override void SetCurrentTestItemText()
        {
            if (ProgramStatus == null)
            {
                CurrentTestItemText = "";
            }
            else if (CurrentControlTestItem != null)
            {
                CurrentTestItemText = string.Format("[{0}]\r\n", CurrentControlTestItem.TestItemName);
            }
        }

        private bool _IsCalibrationControlFunction = false;
        public bool IsCalibrationControlFunction
        {
            get
            {
                return _IsCalibrationControlFunction;
            }
            // Unlike most setters here, the visibility notification is raised on every assignment,
            // even when the value does not change.
            set
            {
                SetPropertyValue(ref _IsCalibrationControlFunction, value);
                RaisePropertyChanged(() => IsShowDynamicPressureHighSpeedAcquisitionModulePanel);
            }
        }

        /// <summary>
        /// The high-speed acquisition panel is shown exactly when the calibration control function
        /// is on. CalibrationProcess turns it on only after a fast-reading module is found, and
        /// turns it off for air tightness.
        /// </summary>
        public override bool IsShowDynamicPressureHighSpeedAcquisitionModulePanel
        {
            get
            {
                return IsCalibrationControlFunction;
            }
        }
        /// <summary>
        /// Created eagerly, so the toolbar exists before any calibration. CalibrationProcess
        /// refills it with the item name at the start of the static pressure and air tightness
        /// items, and blanks it in its finally block.
        /// </summary>
        private UcBloodTestProgramStationPointToolbarViewModel _UcBloodTestStationPointToolbarViewModel = new UcBloodTestProgramStationPointToolbarViewModel();

        public UcBloodTestProgramStationPointToolbarViewModel UcBloodTestStationPointToolbarViewModel
        {
            get { return _UcBloodTestStationPointToolbarViewModel; }
            set { SetPropertyValue(ref _UcBloodTestStationPointToolbarViewModel, value); }
        }

        private bool _IsShowStepPromptInfo = false;
        public bool IsShowStepPromptInfo
        {
            get
            {
                return _IsShowStepPromptInfo;
            }
            set
            {
                SetPropertyValue(ref _IsShowStepPromptInfo, value, () => IsShowStepPromptInfo);
            }
        }

        private string _StepPromptInfo;
        public string StepPromptInfo
        {
            get
            {
                return _StepPromptInfo;
            }
            set
            {
                SetPropertyValue(ref _StepPromptInfo, value, () => StepPromptInfo);
            }
        }
        #endregion
        /// <summary>
        /// Fixes the station view key and binds each command to its handler. The commands exist
        /// from construction on, so the view can bind to them before any calibration starts.
        /// </summary>
        public BloodPressureSimulatorTestProgramViewModel()
        {
            _View = "Cal2UI_PressureTestProgram_BloodPressureSimulatorTestProgramStationView";
            CloseStepPromptInfoCommand = new DelegateCommand(CloseStepPromptInfo);
            SetSimulateBloodPressureRangePassResultCommand = new Cal2.Windows.Mvvm.DelegateCommand(SetSimulateBloodPressureRangePassResult);
            SetSimulateBloodPressureRangeUnPassResultCommand = new Cal2.Windows.Mvvm.DelegateCommand(SetSimulateBloodPressureRangeUnPassResult);
            ConfirmInputAirTightnessTestDataCommand = new DelegateCommand(ConfirmInputAirTightnessTestData);
        }

        #region 命令
        public IDelegateCommand CloseStepPromptInfoCommand { get; private set; }

        #endregion

        #region 校准


        #region 声光报警
        /// <summary>
        /// A per-instance helper for the audio and visual alarms.
        /// </summary>
        ACalAlarmAudioHelper AudioHelper = new ACalAlarmAudioHelper();
        #endregion

        private bool _IsFastReadingMode = false;
        public bool IsFastReadingMode
        {
            get { return _IsFastReadingMode; }
            set
            {
                SetPropertyValue(ref _IsFastReadingMode, value);
            }
        }
        private object fastReadingLock = new object();


        /// <summary>
        /// 模拟血压波形数据
        /// </summary>
        private bool _IsReadingSimulatorBloodPressureWaveFormData;
        public bool IsReadingSimulatorBloodPressureWaveFormData
        {
            get { return _IsReadingSimulatorBloodPressureWaveFormData; }
            // Only a real transition to false closes the writers, both the false and the true
            // variant, on every panel. Null panels are skipped. The cast in the foreach loop
            // assumes that every panel is a BloodPressureSimulatorTestPanelViewModel.
            set
            {
                if (SetPropertyValue(ref _IsReadingSimulatorBloodPressureWaveFormData, value, () => IsReadingSimulatorBloodPressureWaveFormData))
                {
                    if (!value)
                    {
                        foreach (BloodPressureSimulatorTestPanelViewModel panel in UUTTestPanels)
                        {
                            if (panel != null)
                            {
                                panel.CloseWriter(false); panel.CloseWriter(true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 是否计算幅值
        /// </summary>
        private bool _IsCalculateAmplitude;
        public bool IsCalculateAmplitude
        {
            get { return _IsCalculateAmplitude; }
            set
            {
                SetPropertyValue(ref _IsCalculateAmplitude, value, () => IsCalculateAmplitude);
            }
        }


        /// <summary>
        /// 压力重复性波形数据
        /// </summary>
        private bool _IsReadingPressureRepeatabilityWaveFormData;
        public bool IsReadingPressureRepeatabilityWaveFormData
        {
            get { return _IsReadingPressureRepeatabilityWaveFormData; }
            set
            {
                // Assigns directly, with no change notification, so the UI is not told about this
                // flag. Every false assignment, including a repeated one, closes only the
                // false-variant writer of each panel.
                _IsReadingPressureRepeatabilityWaveFormData = value; 
                if (!value)
                {
                    foreach (BloodPressureSimulatorTestPanelViewModel panel in UUTTestPanels)
                    {
                        if (panel != null)
                            panel.CloseWriter(false);
                    }
                }
            }
        }

        /// <summary>
        /// 脉率误差波形数据
        /// </summary>
        private bool _IsReadingPulseRateErrorWaveFormData;
        public bool IsReadingPulseRateErrorWaveFormData
        {
            get { return _IsReadingPulseRateErrorWaveFormData; }
            set
            {
                // Same pattern as the repeatability flag: no notification, and the false-variant
                // writer of each panel is closed on every false assignment.
                _IsReadingPulseRateErrorWaveFormData = value;
                if (!value)
                {
                    foreach (BloodPressureSimulatorTestPanelViewModel panel in UUTTestPanels)
                    {
                        if (panel != null)
                            panel.CloseWriter(false);
                    }
                }
            }
        }
        /// <summary>
        /// The "mm:ss"-style default shown before a pulse rate error test; CalibrationProcess
        /// resets it to this value at the start of each run.
        /// </summary>
        private string _PulseRateErrorTestTimeDisplay = "00:00";
        public string PulseRateErrorTestTimeDisplay
        {
            get { return _PulseRateErrorTestTimeDisplay; }
            set
            {
                SetPropertyValue(ref _PulseRateErrorTestTimeDisplay, value, () => PulseRateErrorTestTimeDisplay);
            }
        }

        /// <summary>
        /// "---" is the placeholder shown until a waveform count is known; CalibrationProcess
        /// resets it at the start of each run.
        /// </summary>
        private string _PulseRateErrorWaveformCount = "---";
        public string PulseRateErrorWaveformCount
        {
            get { return _PulseRateErrorWaveformCount; }
            set
            {
                SetPropertyValue(ref _PulseRateErrorWaveformCount, value, () => PulseRateErrorWaveformCount);
            }
        }
        /// <summary>
        /// 气密所里性实时采集数据
        /// </summary>
        private bool _IsReadingLiveDataOfAirTightnessTestItem;
        public bool IsReadingLiveDataOfAirTightnessTestItem
        {
            get { return _IsReadingLiveDataOfAirTightnessTestItem; }
            set
            {
                // Same pattern as the other live-data flags: a plain assignment, with the
                // false-variant writers closed whenever the flag is set to false.
                _IsReadingLiveDataOfAirTightnessTestItem = value;
                if (!value)
                {
                    foreach (BloodPressureSimulatorTestPanelViewModel panel in UUTTestPanels)
                    {
                        if (panel != null)
                            panel.CloseWriter(false);
                    }
                }
            }
        }

        /// <summary>
        /// The stable-duration display for air tightness; it is reset to "00:00" at the start of
        /// each calibration.
        /// </summary>
        private string _AirTightnessStableDurationDisplay = "00:00";
        public string AirTightnessStableDurationDisplay
        {
            get { return _AirTightnessStableDurationDisplay; }
            set
            {
                SetPropertyValue(ref _AirTightnessStableDurationDisplay, value, () => AirTightnessStableDurationDisplay);
            }
        }
        /// <summary>
        /// 气密性试验时长
        /// </summary>
        private string _AirTightnessTestDurationDisplay = "00:00";
        public string AirTightnessTestDurationDisplay
        {
            get { return _AirTightnessTestDurationDisplay; }
            set
            {
                SetPropertyValue(ref _AirTightnessTestDurationDisplay, value, () => AirTightnessTestDurationDisplay);
            }
        }
        /// <summary>
        /// 气密性试验数据是否保存
        /// </summary>
        private bool _IsSavingLiveDataOfAirTightnessTestItem;
        public bool IsSavingLiveDataOfAirTightnessTestItem
        {
            get { return _IsSavingLiveDataOfAirTightnessTestItem; }
            set
            {
                // A plain field-backed property with no change notification, so bindings only see
                // the value when they re-read it.
                _IsSavingLiveDataOfAirTightnessTestItem = value;
            }
        }

 
        /// <summary>
        /// 手工判定测试项目结果
        /// </summary>
        private bool _IsShowManuallyDeterminedSimulateBloodPressureRangeResult;
        public bool IsShowManuallyDeterminedSimulateBloodPressureRangeResult
        {
            get { return _IsShowManuallyDeterminedSimulateBloodPressureRangeResult; }
            // Controls whether the manual pass or fail buttons for the simulated blood pressure
            // range item are shown; it is hidden at the start of each calibration.
            set { SetPropertyValue(ref _IsShowManuallyDeterminedSimulateBloodPressureRangeResult, value, () => IsShowManuallyDeterminedSimulateBloodPressureRangeResult); }
        }

        /// <summary>
        /// 设置测试通过
        /// </summary>
        public IDelegateCommand SetSimulateBloodPressureRangePassResultCommand { get; set; }

        /// <summary>
        /// 设置测试不通过
        /// </summary>
        public IDelegateCommand SetSimulateBloodPressureRangeUnPassResultCommand { get; set; }
        /// <summary>
        /// 是否正在配置快速读取模式
        /// </summary>
        private bool IsFastReadingConfiging = false;

        /// <summary>
        /// 气密性采集操作
        /// </summary>
        private bool _IsOpenAirTightnessDataInputPanel = false;
        /// <summary>
        /// Controls the air tightness data entry panel; its confirm action is
        /// ConfirmInputAirTightnessTestDataCommand.
        /// </summary>
        public bool IsOpenAirTightnessDataInputPanel
        {
            get { return _IsOpenAirTightnessDataInputPanel; }
            set
            {
                SetPropertyValue(ref _IsOpenAirTightnessDataInputPanel, value, () => IsOpenAirTightnessDataInputPanel);
            }
        }

        public IDelegateCommand ConfirmInputAirTightnessTestDataCommand { get; private set; }
        #endregion

    

        private bool firstActivated = true;
        /// <summary>
        /// 校准工作流程
        /// </summary>
        public override void CalibrationProcess()
        {
            // The whole workflow runs inside one try block, so any early return still reaches the
            // finally block. That block closes fast reading and clears the toolbar and the current
            // item on every exit path, including stop, a declined prompt and an exception.
            try
            {
                #region 初始化工作环境
                // The status is set first, so the point-navigation getters report false while the
                // environment is being prepared.
                ProgramStatus = TestProgramStatus.Calibrating;

                
                IsCalibrationControlFunction = false;

                #region 初始化状态
                // Assumes that at least one panel exists and that the first panel's UUTInfo is a
                // BloodPressureSimulatorInfo; its range unit becomes the shared DUT unit.
                var uutInfo = UUTTestPanels[0].UUTInfo as BloodPressureSimulatorInfo;
                DUTUnit = uutInfo.Range.Unit;

                foreach (var t in UUTTestPanels)
                {
                    (t as BloodPressureSimulatorTestPanelViewModel).DutStaticPressureInputUnit = DUTUnit.Name;
                }
                // Clears the prompts, reading flags, timers and counters left over from a previous
                // run. Setting the reading flags to false also closes any open panel writers
                // through their setters.
                IsShowStepPromptInfo = false;
                StepPromptInfo = string.Empty;
                IsShowManuallyDeterminedSimulateBloodPressureRangeResult = false;

                IsReadingSimulatorBloodPressureWaveFormData = false;
                IsCalculateAmplitude = false;
                IsReadingPressureRepeatabilityWaveFormData = false;
                IsReadingPulseRateErrorWaveFormData = false;
                IsReadingLiveDataOfAirTightnessTestItem = false;

                IsSavingLiveDataOfAirTightnessTestItem = false;
                PulseRateErrorTestTimeDisplay = "00:00";
                PulseRateErrorWaveformCount = "---";
                AirTightnessStableDurationDisplay = "00:00";
                AirTightnessTestDurationDisplay = "00:00";
                IsShowReCalibrationOfMultipleTestItem = false;

                #endregion



                var profile = CalibrationProfile as BloodPressureSimulatorCalibrationProfile;
                // Only the first panel's test data gets the business type and the profile. An
                // unknown business type falls back to Verification.
                var uutTestData = UUTTestPanels[0].UUTTestData as JJF1626_2017_TestData;
                if (!BusinessType.IsUnknown())
                    uutTestData.BusinessType = BusinessType;
                else
                    uutTestData.BusinessType = BusinessType.Verification;
                uutTestData.Profile = profile;

                uutInfo.WorkMeidum = TestConfiguration.WorkMedium;

                #region 初始化测试计时
                // Every panel's test timer is initialised, not just the first one's, so each UUT
                // tracks its own test time.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJF1626_2017_TestData data = UUTTestPanels[i].UUTTestData as JJF1626_2017_TestData;
                    data.InitializeTestTimer();
                }
                #endregion

                #region 计算最大允许误差<参考最大允许误差>
                // Tolerances are calculated on the first panel's data after the profile is
                // attached, because the calculation is done on that data.
                uutTestData.CalculateTolerance();
                #endregion


                #region 计算需要校准的测试项目的数目和名称列表
                //先判断是否是重新校准，如果有重新校准，以重新校准的测试项目为准，
                bool isRecalibration = false;
                // A run counts as a recalibration only if some station's panel is marked for
                // retest and ReTestTestItems has entries. Otherwise every item is judged by the
                // normal profile rules in GetTestItemTestStatus.
                if (TestProgramStations != null && TestProgramStations.Count > 0)
                {
                    isRecalibration = TestProgramStations.Any(station => station.UUTPanel.IsRetest);
                    if (isRecalibration && (ReTestTestItems == null || ReTestTestItems.Count == 0))
                        isRecalibration = false;
                }

                // Each flag decides whether its item runs in this pass; the blocks below test
                // these flags in a fixed order.
                bool startTestForStaticPressureError = GetTestItemTestStatus(isRecalibration, profile.TestItemOfStaticPressureError);;
                bool isTestItemOfSimulateBloodPressureRangeTest = GetTestItemTestStatus(isRecalibration, profile.TestItemOfSimulateBloodPressureRange);
                bool isTestItemOfBloodRepeatabilityTest = GetTestItemTestStatus(isRecalibration, profile.TestItemOfBloodRepeatability);
                bool isTestItemOfPulseRateErrorTest = GetTestItemTestStatus(isRecalibration, profile.TestItemOfPulseRateError);
                bool isTestItemOfAirTightnessTest = GetTestItemTestStatus(isRecalibration, profile.TestItemOfAirTightness);


                // Clears only the chart lines of the items about to run, on the UI thread through
                // DispatcherInvoke, so results of items that are skipped stay visible.
                for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
                {
                    DispatcherInvoke(() => (UUTTestPanels[uutIndex] as BloodPressureSimulatorTestPanelViewModel).ClearAllChartLine(isTestItemOfSimulateBloodPressureRangeTest, isTestItemOfBloodRepeatabilityTest, isTestItemOfPulseRateErrorTest, isTestItemOfAirTightnessTest));
                }

                #endregion
                #endregion

                #region 静态压力示值误差
                if (startTestForStaticPressureError)
                {
                    uutTestData.TestItemOfStaticPressureError = CalibrationRecordTestItemStatus.InCalibration;
                    // Shows the item name on the toolbar with empty values. The set-point toolbar
                    // stays hidden until the operator confirms the prompt.
                    UcBloodTestStationPointToolbarViewModel.Updata(profile.TestItemOfStaticPressureError.TestItemName, null, "", "", "", false, "", true, "");
                    
                    IsShowSetPointControlToolbar = false;

                    DispatcherInvoke(() => {
                        foreach (BloodPressureSimulatorTestPanelViewModel item in UUTTestPanels)
                        {
                            item.SelectTabIndex = 0;
                        }
                        
                    });
                    var msg = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_STATICPRESSURE_PROMPT");
                    // If the operator declines the step prompt, the whole calibration ends here.
                    // The finally block still runs its cleanup.
                    if (!OpenStepPrompt(msg, msg))
                    {
                        return;
                    }
                    // The set-point toolbar is revealed and data collection is enabled only after
                    // confirmation, so no points are taken before the operator is ready.
                    IsShowSetPointControlToolbar = true;

                    ProgramStatus = TestProgramStatus.Calibrating;
                    EnableCollection = true;
                    CurrentControlTestItem = profile.TestItemOfStaticPressureError;
                    FunctionTabIndex = 0;
                    // The cycle and point counts come from the static pressure item. Setting
                    // PointCount also refreshes the point-navigation flags.
                    CycleCount = profile.TestItemOfStaticPressureError.Cycles;
                    PointCount = profile.TestItemOfStaticPressureError.Points.Count;

                    // Pause and stop are checked both before and after each cycle. A pause calls
                    // SetPauseStatus before continuing, and a stop returns at once. For example,
                    // with Cycles = 2, CycleIndex takes the values 1 and 2.
                    for (int curCycle = 0; curCycle < CycleCount; curCycle++)
                    {
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        CycleIndex = curCycle + 1;

                        // Set to -1 before each cycle so that point indexing restarts from the
                        // beginning in CalibrateIndicatorErrorPointsForCurrentCycle.
                        PointIndex = -1;
                        CalibrateIndicatorErrorPointsForCurrentCycle();
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                    }
                    // After the last cycle, the input panel is closed and the controller reading
                    // and state flags are cleared before the item's data is saved.
                    IsOpenDataInputPanel = false;
                    RealControllerValue = null;
                    PressureControllerControlState = PressureControllerStableState = PressureControllerMeasureState = false;

                    SaveCurrentTestDataStatus();
                }
                #endregion

                // Reset before the blood pressure items, so fast reading counts as on only if it
                // is set up successfully below.
                IsFastReadingMode = false;
                #region 模拟测试压力 血压误差 脉率误差
                // All three blood pressure items share one communication check and one
                // fast-reading setup, so these run once if any of the three is selected.
                if (isTestItemOfSimulateBloodPressureRangeTest || isTestItemOfBloodRepeatabilityTest || isTestItemOfPulseRateErrorTest)
                {
                    //进行血压校准需要检查下位机基准通讯状态
                    if (!IsCommuncationReference())
                    {
                        return;
                    }

                    //进行血压校准需要让下位机进入测量模式
                    if (!Cal2.Device.Base.SystemTestDevice.IsTestMode)
                    {
                        if (WorkingPressureController != null && WorkingPressureController.CommInstance != null
                            && !WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            var defaultTryTime = 0;
                            // The post-increment test allows up to four SetMeasureMode attempts.
                            // When all four fail, the counter ends at 4 (the checks see 0, 1, 2,
                            // 3), so the error branch below fires. If attempt k succeeds, the
                            // break leaves the counter at k-1, which is at most 3.
                            do
                            {
                                if ((WorkingPressureController.CommInstance as Cal2.Device.Interfaces.Pressure.IPressureController).SetMeasureMode())
                                {
                                    break;
                                }
                            } while (defaultTryTime++ < 3);
                            // If measure mode cannot be set, the operator is told on the UI thread
                            // and the calibration ends.
                            if (defaultTryTime > 3)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION",
                                    "LANG_MODULE_TESTPROGRAME_SETMEASUREMODEERROR_REFERENCE");
                                });
                                return;
                            }
                        }


                        // The fast-reading interface is taken from the acquisition module's
                        // CommInstance, or from its HostDevice if only the host implements it. If
                        // neither does, fast reading stays off and the panel stays hidden.
                        var pressureModule = WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance as Cal2.Device.Interfaces.Pressure.IFastReadingPressure;
                        if (pressureModule == null)
                        {
                            if (WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance.HostDevice is Cal2.Device.Interfaces.Pressure.IFastReadingPressure)
                            {
                                pressureModule = WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance.HostDevice as Cal2.Device.Interfaces.Pressure.IFastReadingPressure;
                            }
                        }

                        if (pressureModule != null)
                        {
                            IsCalibrationControlFunction = true;
                            IsFastReadingConfiging = true;
                            Cal2.MetrologyBase.PressureRange currentRange = Cal2.MetrologyBase.PressureRange.Empty;
                            // Uses the profile range unless an adjustment is running or no profile
                            // exists. In those cases it falls back to the first UUT's range, whose
                            // unit is passed to SetFastReadingMode.
                            if (!IsStartAdjustment && CalibrationProfile != null)
                                currentRange = CalibrationProfile.Range;
                            else
                                currentRange = (this.UUTTestPanels[0].UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.BloodPressureSimulatorInfo).Range;

                            pressureModule.Frequency = 100;
                            // The device's return value decides IsFastReadingMode. A false result
                            // shows a reference-firmware message but does not stop the
                            // calibration.
                            IsFastReadingMode = pressureModule.SetFastReadingMode(true, currentRange.Unit);
                            if (!_IsFastReadingMode)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION",
                                    "LANG_MODULE_TESTPROGRAME_PRESSURECONTROLLER_REFERENCEFIRMWARE_VERSIONTOOLOW");
                                });
                            }
                            // Cleared once setup finishes, whether or not fast reading was
                            // enabled.
                            IsFastReadingConfiging = false;
                        }
                            
                    }
                }

                //测试压力模拟血压误差
                if (isTestItemOfSimulateBloodPressureRangeTest)
                {
                    // Each blood pressure item follows the same pattern: select the item, mark it
                    // InCalibration in the test data, and run its process. A false result from the
                    // process ends the calibration without saving that item.
                    CurrentControlTestItem = profile.TestItemOfSimulateBloodPressureRange;
                    uutTestData.TestItemOfSimulateBloodPressureRange = CalibrationRecordTestItemStatus.InCalibration;
                    if (!SimulateBloodPressureRangeCalProcess())
                        return;

                    // Turning waveform reading off closes both writers of each panel before the
                    // data status is saved.
                    IsReadingSimulatorBloodPressureWaveFormData = false;

                    SaveCurrentTestDataStatus();
                }
                //重复性测试
                if (isTestItemOfBloodRepeatabilityTest)
                {
                    // Repeatability is marked on the TestItemOfRepeatability status field and
                    // saved only if its process returns true.
                    CurrentControlTestItem = profile.TestItemOfBloodRepeatability;
                    uutTestData.TestItemOfRepeatability = CalibrationRecordTestItemStatus.InCalibration;
                    if (!SimulateBloodPressureRepeatabilityCalProcess())
                        return;
                    SaveCurrentTestDataStatus();
                }
                //测试脉率误差
                if (isTestItemOfPulseRateErrorTest)
                {
                    // The pulse rate error item uses the same stop-on-false rule as the two items
                    // above.
                    CurrentControlTestItem = profile.TestItemOfPulseRateError;
                    uutTestData.TestItemOfPulseRateError = CalibrationRecordTestItemStatus.InCalibration;
                    if (!SimulateBloodPressurePlusRateErrorCalProcess())
                        return;
                    SaveCurrentTestDataStatus();
                }
                // Fast reading is closed before the air tightness item runs, since that item does
                // not use the high-speed panel. The finally block closes it again on every exit
                // path.
                CloseFastReading();
                #endregion

                #region 气密性测试项目
                if (isTestItemOfAirTightnessTest)
                {
                    // Air tightness turns off the control function and the controller control
                    // state, and puts the profile's set point on the toolbar.
                    CurrentControlTestItem = profile.TestItemOfAirTightness;
                    IsCalibrationControlFunction = false;
                    PressureControllerControlState = false;
                    UcBloodTestStationPointToolbarViewModel.Updata(profile.TestItemOfAirTightness.TestItemName, null, "", "", "", false, "", true, profile.AirTightnessSetPoint.ToString());
                    uutTestData.TestItemOfAirTightness = CalibrationRecordTestItemStatus.InCalibration;
                    // AirTightnessTestByDUT selects the manual process; otherwise the automatic
                    // one runs. If either returns false, the calibration ends before results are
                    // calculated.
                    if (!profile.AirTightnessTestByDUT)
                    {
                        if (!AirTightnessAutoCalProcess())
                            return;
                    }
                    else
                    {
                        if (!AirTightnessManualCalProcess())
                            return;
                    }
                }
                #endregion

                #region 计算静压值的测量本底噪声,误差显示X,Y,
                // Results are calculated for every panel only after all selected items have
                // completed. Any early return above skips this step and the finish time.
                foreach (var t in UUTTestPanels)
                {
                    (t.UUTTestData as JJF1626_2017_TestData).Calculate();
                }
                #endregion

                // Each panel gets its own finish time, taken from the current time for each one.
                for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
                {
                    JJF1626_2017_TestData data = UUTTestPanels[uutIndex].UUTTestData as JJF1626_2017_TestData;
                    data.FinishTestDate = DateTime.Now;
                }

                #region 校准完成

                // Finished is set only here, on a full pass. Stopped or aborted runs keep their
                // earlier status.
                ProgramStatus = TestProgramStatus.Finished;
                #endregion
            }
            catch (Cal2.Exceptions.UserException)
            {
                // A UserException ends the workflow quietly, without logging.
                return;
            }
            catch (Exception ex)
            {
                // Other exceptions are logged only while the run is still active. Errors raised
                // during or after a stop or a finish are ignored.
                if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped
                    && ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            finally
            {
                // Cleanup on every exit: close fast reading, blank the toolbar, hide the DUT
                // controller toolbar, and clear the current item. Clearing the item leaves the
                // text alone, so the caption is emptied explicitly on the next line.
                CloseFastReading();
                UcBloodTestStationPointToolbarViewModel.Updata(null, null, "", "", "", false, "", true, "");
                IsShowDUTPressureControllerToolbar = false;
                CurrentControlTestItem = null;
                CurrentTestItemText = "";
            }
        }


   
    }
}
