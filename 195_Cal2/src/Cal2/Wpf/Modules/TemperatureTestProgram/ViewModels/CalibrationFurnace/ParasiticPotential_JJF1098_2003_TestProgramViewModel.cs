/*
 * Measures a parasitic potential on each channel of a multiplex switch board and guides the
 * operator through eight numbered steps, as a WPF view model. InitialCalibrationTask must run
 * first: it resolves the multimeter and multiplex switch, builds the DUT panels and board list,
 * and creates the commands and the countdown timer. Calibrate calls CalibrationProcess once per
 * cycle, and each call sweeps every channel and stores one value per channel into the shared
 * SetPointDatas. Between cycles Calibrate waits out a power-off period; once no further cycle is
 * needed it saves the point, or wipes the results and measures again when a retest is requested.
 * Waiting steps poll in busy loops until the operator's commands set StepDone or clear
 * ContinueWaiting, or until a one-second System.Timers.Timer counts CountDownTimeSpan down to
 * zero. Bound data is written through the WPF dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.Device.Base.Multimeters;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using System.Timers;
using System.Windows;
using System.Threading;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Util;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using Cal2.MetrologyBase;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.CalibrationFurnace
{
    /// <summary>
    /// NonShared creation gives each MEF import its own instance, so the step flags, timer and
    /// counters below belong to a single view.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2Temperature_ParasiticPotential_JJF1098_2003TestProgramVM")]
    public class ParasiticPotential_JJF1098_2003_TestProgramViewModel : TemperatureTestProgramViewModelBase
    {
        /// <summary>
        /// Seconds each channel or sub-channel is read for in step 5. It is 60 until
        /// InitDUTTestPanel copies the profile's value over it.
        /// </summary>
        int _ChannelDwellTime = 60;
        /// <summary>
        /// Minutes of the step 3 countdown. InitDUTTestPanel replaces the default with the
        /// profile's value.
        /// </summary>
        int _WaitMinutesAfterShortConnection = 20;
        /// <summary>
        /// Minutes of the step 6 countdown between cycles. InitDUTTestPanel replaces the default
        /// with the profile's value.
        /// </summary>
        int _WaitMinutesAfterOutage = 5;
        /// <summary>
        /// Decimal places used when the live reading is rounded for display. Nothing in this class
        /// changes it.
        /// </summary>
        int _Digits = 4;

        /// <summary>
        /// Cleared by ManuallySwitchChannelsCommand to end a countdown wait early. Each countdown
        /// sets it back to true when it starts.
        /// </summary>
        bool ContinueWaiting = true;
        /// <summary>
        /// Set by StepDownCommand when the operator confirms a step. Every confirm-wait loop clears
        /// it first, so an earlier click cannot satisfy a later step.
        /// </summary>
        bool StepDone = false;
        /// <summary>
        /// Zero duration that the waiting loops compare CountDownTimeSpan against.
        /// </summary>
        TimeSpan ZeroTimeSpan = new TimeSpan(0, 0, 0);
        /// <summary>
        /// Fires every 1000 ms on a thread-pool thread and takes one second off CountDownTimeSpan.
        /// Each waiting step starts it and stops it again afterward.
        /// </summary>
        protected System.Timers.Timer countDownTimerThread;
        string _CountDownTime = "00:00";
        string _CurrentChannelPPValue = "0.0000";
        TimeSpan _CountDownTimeSpan;
        bool _CanSetCurrentCycle = true;
        bool _IsRetesting = false;
        /// <summary>
        /// One-based cycle number bound to the UI. CurrentCycle holds the zero-based value.
        /// </summary>
        int _CurrentCycleBing;
        string _CurrentStepDescribtion;


        /// <summary>
        /// 开关通道命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand ManuallySwitchChannelsCommand { get; private set; }
        /// <summary>
        /// Confirms the current operator step by setting StepDone.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand StepDownCommand { get; private set; }
        /// <summary>
        /// Copies the one-based CurrentCycleBing into the zero-based CurrentCycle, so the operator
        /// can choose which cycle is measured next.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand CurrentCycleNumberChangedCommand { get; private set; }
        /// <summary>
        /// The verify-channel button is always hidden for this test program.
        /// </summary>
        public override bool IsShowVerifyChannelButton
        {
            get
            {
                return false;
            }
        }
        public override string View
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_ParasiticPotential_TestProgramUserControl";
            }
        }
        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_ParasiticPotential_TestProgramUserControl_ListView";
            }
        }
        /// <summary>
        /// InitDUTTestPanel and WriteCurrentSetPointDataToTestData cast each panel's test data to
        /// this same type.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1098_2003_ParasiticPotential_TestData);
            }
        }
        /// <summary>
        /// Step 5 builds its countdown as new TimeSpan(0, 0, ChannelDwellTime), so the value is in
        /// seconds.
        /// </summary>
        public int ChannelDwellTime
        {
            get { return _ChannelDwellTime; }
            set
            {
                SetPropertyValue<int>(ref _ChannelDwellTime, value, () => ChannelDwellTime);
            }
        }
        /// <summary>
        /// Step 3 builds new TimeSpan(0, value, 0) from this, so the value is in minutes.
        /// </summary>
        public int WaitMinutesAfterShortConnection
        {
            get { return _WaitMinutesAfterShortConnection; }
            set
            {
                SetPropertyValue<int>(ref _WaitMinutesAfterShortConnection, value, () => WaitMinutesAfterShortConnection);
            }
        }
        /// <summary>
        /// Step 6 builds new TimeSpan(0, value, 0) from this, so the value is in minutes.
        /// </summary>
        public int WaitMinutesAfterOutage
        {
            get { return _WaitMinutesAfterOutage; }
            set
            {
                SetPropertyValue<int>(ref _WaitMinutesAfterOutage, value, () => WaitMinutesAfterOutage);
            }
        }
        public int Digits
        {
            get { return _Digits; }
            set
            {
                SetPropertyValue<int>(ref _Digits, value, () => Digits);
            }
        }
        /// <summary>
        /// Both the timer thread and the calibration thread write this. Every set also refreshes
        /// the text form in CountDownTime.
        /// </summary>
        public TimeSpan CountDownTimeSpan
        {
            get { return _CountDownTimeSpan; }
            set
            {
                SetPropertyValue<TimeSpan>(ref _CountDownTimeSpan, value, () => CountDownTimeSpan);
                // Only the Minutes and Seconds components are printed, two digits each. A
                // 20-minute span shows 20:00, and 65 seconds shows 01:05.
                CountDownTime = string.Format("{0:D2}:{1:D2}", _CountDownTimeSpan.Minutes, _CountDownTimeSpan.Seconds);
            }
        }

        /// <summary>
        /// 绑定的循环次数
        /// </summary>
        public int CurrentCycleBing
        {
            get
            {
                return _CurrentCycleBing;
            }
            set
            {
                // While a cycle is being measured, CanSetCurrentCycle is false and writes from the
                // UI are dropped silently, so the bound number cannot move mid-cycle.
                if (!CanSetCurrentCycle)
                {
                    return;
                }
                SetPropertyValue<int>(ref _CurrentCycleBing, value, () => CurrentCycleBing);
            }
        }
        public string CountDownTime
        {
            get { return _CountDownTime; }
            set
            {
                SetPropertyValue<string>(ref _CountDownTime, value, () => CountDownTime);
            }
        }
        public string CurrentStepDescribtion
        {
            get { return _CurrentStepDescribtion; }
            set
            {
                SetPropertyValue<string>(ref _CurrentStepDescribtion, value, () => CurrentStepDescribtion);
            }
        }
        /// <summary>
        /// 数据采集板信息列表
        /// </summary>
        ObservableCollection<DataAcquisitionBoardInfo> _BoardInfoList;
        /// <summary>
        /// Boards reported by the multiplex switch. Step 5 measures only the first of them, which
        /// is held in BoardInfo.
        /// </summary>
        public ObservableCollection<DataAcquisitionBoardInfo> BoardInfoList
        {
            get { return _BoardInfoList; }
            set
            {
                SetPropertyValue<ObservableCollection<DataAcquisitionBoardInfo>>(ref _BoardInfoList, value, "BoardInfoList");
            }
        }
        /// <summary>
        /// 当前数据采集板信息
        /// </summary>
        DataAcquisitionBoardInfo _BoardInfo;
        public DataAcquisitionBoardInfo BoardInfo
        {
            get { return _BoardInfo; }
            set
            {
                SetPropertyValue<DataAcquisitionBoardInfo>(ref _BoardInfo, value, () => BoardInfo);
            }
        }
        /// <summary>
        /// 寄生电位测试数据
        /// </summary>
        ObservableCollection<ParasiticPotentialSetPointData> _SetPointDatas;
        /// <summary>
        /// Taken from the first DUT panel's test data. The measurement code writes only into
        /// SetPointDatas[0].BoxSetPointDatas[0].
        /// </summary>
        public ObservableCollection<ParasiticPotentialSetPointData> SetPointDatas
        {
            get { return _SetPointDatas; }
            set
            {
                SetPropertyValue<ObservableCollection<ParasiticPotentialSetPointData>>(ref _SetPointDatas, value, () => SetPointDatas);
            }
        }
        /// <summary>
        /// Latest reading of the active channel as rounded text. SetCurrentChannelPPValue sets it
        /// through the dispatcher.
        /// </summary>
        public string CurrentChannelPPValue
        {
            get { return _CurrentChannelPPValue; }
            set
            {
                SetPropertyValue<string>(ref _CurrentChannelPPValue, value, () => CurrentChannelPPValue);
            }
        }
        Unit _PPUnit;
        public Unit PPUnit
        {
            get
            {
                Unit ppUnit;
                // The unit is parsed anew on every get and falls back to Unit.unknown. Each
                // reading is converted to it before being shown and stored.
                if (Unit.TryParse("μV", out ppUnit))
                    _PPUnit = ppUnit;
                else
                    _PPUnit = Unit.unknown;
                return _PPUnit;
            }
        }
        /// <summary>
        /// Turned off when step 4 ends and back on just before CurrentCycleBing is updated at the
        /// end of a cycle.
        /// </summary>
        public bool CanSetCurrentCycle
        {
            get
            {
                return _CanSetCurrentCycle;
            }
            set
            {
                SetPropertyValue<bool>(ref _CanSetCurrentCycle, value, () => CanSetCurrentCycle);
            }
        }
        bool _BtnExecutionIsEnable;
        /// <summary>
        /// Turned on for the steps the operator confirms (1, 2, 4 and 7) and off once each of them
        /// ends.
        /// </summary>
        public bool BtnExecutionIsEnable
        {
            get { return _BtnExecutionIsEnable; }
            set
            {
                SetPropertyValue<bool>(ref _BtnExecutionIsEnable, value, () => BtnExecutionIsEnable);
                RaisePropertyChanged(() => BtnExecutionIsEnable);
            }
        }
        bool _BtnSkipIsEnable;
        /// <summary>
        /// On during the countdown waits of steps 3, 5 and 6, where clearing ContinueWaiting ends
        /// the wait early.
        /// </summary>
        public bool BtnSkipIsEnable
        {
            get { return _BtnSkipIsEnable; }
            set
            {
                SetPropertyValue<bool>(ref _BtnSkipIsEnable, value, () => BtnSkipIsEnable);
                RaisePropertyChanged(() => BtnSkipIsEnable);
            }
        }
        /// <summary>
        /// Calibrate sets this when SaveOnePointData asks for a retest. InitDUTTestPanel then wipes
        /// the stored results.
        /// </summary>
        public bool IsRetesting
        {
            get
            {
                return _IsRetesting;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsRetesting, value, () => IsRetesting);
            }
        }
        /// <summary>
        /// Backing flags for Step1 to Step8. Each flag is true only while its step runs, so the
        /// view can mark the active step.
        /// </summary>
        bool _Setp1;
        bool _Setp2;
        bool _Setp3;
        bool _Setp4;
        bool _Setp5;
        bool _Setp6;
        bool _Setp7;
        bool _Setp8;
        public bool Step1
        {
            get { return _Setp1; }
            set
            {
                SetPropertyValue<bool>(ref _Setp1, value, () => Step1);
                RaisePropertyChanged(() => Step1);
            }
        }
        public bool Step2
        {
            get { return _Setp2; }
            set
            {
                SetPropertyValue<bool>(ref _Setp2, value, () => Step2);
                RaisePropertyChanged(() => Step2);
            }
        }
        public bool Step3
        {
            get { return _Setp3; }
            set
            {
                SetPropertyValue<bool>(ref _Setp3, value, () => Step3);
                RaisePropertyChanged(() => Step3);
            }
        }
        public bool Step4
        {
            get { return _Setp4; }
            set
            {
                SetPropertyValue<bool>(ref _Setp4, value, () => Step4);
                RaisePropertyChanged(() => Step4);
            }
        }
        public bool Step5
        {
            get { return _Setp5; }
            set
            {
                SetPropertyValue<bool>(ref _Setp5, value, () => Step5);
                RaisePropertyChanged(() => Step5);
            }
        }
        public bool Step6
        {
            get { return _Setp6; }
            set
            {
                SetPropertyValue<bool>(ref _Setp6, value, () => Step6);
                RaisePropertyChanged(() => Step6);
            }
        }
        public bool Step7
        {
            get { return _Setp7; }
            set
            {
                SetPropertyValue<bool>(ref _Setp7, value, () => Step7);
                RaisePropertyChanged(() => Step7);
            }
        }
        public bool Step8
        {
            get { return _Setp8; }
            set
            {
                SetPropertyValue<bool>(ref _Setp8, value, () => Step8);
                RaisePropertyChanged(() => Step8);
            }
        }

        /// <summary>
        /// 初始化校准任务
        /// </summary>
        public override void InitialCalibrationTask()
        {
            // Channel configuration is hidden here, and the DUT panels below are also built with
            // IsNeedConfigChannel false.
            ConfigChannelVisibility = System.Windows.Visibility.Collapsed;
            foreach (TemperatureCalibrationItem item in CalibrationTask.CalProfile.TestItems)
            {
                foreach (GeneralTemperatureTaskCalPointInfo point in item.Points)
                {
                    // Every point's test solution loads its device configuration before the
                    // current point is chosen and initialized.
                    point.SubscribedTestSolution.LoadConfig(
                        TestConfigurationGlobal.AllConfigurableDeviceList);
                }
            }
            bool isAsc;
            // The next point still to calibrate becomes current. When none remains, the profile's
            // last point is used, so CurrentSetPoint is still filled.
            CurrentSetPoint = GetNextCalibrationPoint(out isAsc) as GeneralTemperatureTaskCalPointInfo;
            if (CurrentSetPoint == null)
            {
                CurrentSetPoint = CalibrationTask.CalProfile.GetLastSetPoint();
            }
            InitDUTTestPanel();
            IsAscCalibration = isAsc;
            // InitCurrentSetPoint(true) resolves WorkingMultiplexChannelSwitch, which
            // InitCurrentChannelsInfo needs, so these two calls must stay in this order.
            InitCurrentSetPoint(true);
            InitCurrentChannelsInfo();

            ManuallySwitchChannelsCommand = new Cal2.Windows.Mvvm.DelegateCommand(ManuallySwitchChannels);
            StepDownCommand = new Cal2.Windows.Mvvm.DelegateCommand(SetpDown);
            CurrentCycleNumberChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand(CurrentCycleNumberChanged);
            // The timer is created and wired here but started only by the waiting steps.
            // Calibrate's finally block uses it, so this method must run before Calibrate.
            countDownTimerThread = new System.Timers.Timer(1000);
            countDownTimerThread.Elapsed += new System.Timers.ElapsedEventHandler(TimerThread_Elapsed_CountDown);
        }
        private void CurrentCycleNumberChanged(object obj)
        {
            // Example: the operator enters 2, so the next cycle measured has index 1.
            CurrentCycle = CurrentCycleBing - 1;
        }
        private void SetpDown(object obj)
        {
            StepDone = true;
        }
        private void ManuallySwitchChannels(object obj)
        {
            ContinueWaiting = false;
        }
        private void TimerThread_Elapsed_CountDown(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Nothing here stops at zero. The waiting loops stop the timer themselves once they
            // see the span at or below zero.
            CountDownTimeSpan -= new TimeSpan(0, 0, 1);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitDUTTestPanel()
        {
            // The panels are rebuilt on every call, including each InitStepState, so earlier panel
            // objects are replaced.
            DUTTestPanelList = new ObservableCollection<TemperatureDUTTestPanel>();
            // As-left data is used when the task is flagged as an as-left calibration; otherwise
            // as-found data is used.
            TestDataType dataType =
                CalibrationTask != null && CalibrationTask.IsAsLeftCalibration ?
                TestDataType.AsLeft : TestDataType.AsFound;
            foreach (var uut in CalibrationTask.UUTList)
            {
                TemperatureDUTTestPanel dutPanel =
                    new TemperatureDUTTestPanel(
                        uut,
                        this,
                        dataType,
                        null);
                dutPanel.IsNeedConfigChannel = false;
                DUTTestPanelList.Add(dutPanel);
            }
            if (DUTTestPanelList != null && DUTTestPanelList.Count > 0)
            {
                // The first panel's test data supplies the set-point collection that the whole
                // measurement writes into. WriteCurrentSetPointDataToTestData later hands that
                // same collection to every panel.
                var localTestData = (DUTTestPanelList[0].TestData as JJF1098_2003_ParasiticPotential_TestData);
                SetPointDatas = localTestData.TestItemOfParasiticPotential.SetPointDatas;
                if (SetPointDatas != null && SetPointDatas.Count > 0)
                {
                    var tempSetPointData = SetPointDatas[0];
                    // The profile's parameters replace the field defaults, so the countdowns
                    // follow the calibration item rather than 60 s, 20 min and 5 min.
                    ChannelDwellTime = (tempSetPointData.CalibrationItemProfile as ParasiticPotentialCalibrationItem).ChannelDwellTime;
                    WaitMinutesAfterOutage = (tempSetPointData.CalibrationItemProfile as ParasiticPotentialCalibrationItem).WaitMinutesAfterOutage;
                    WaitMinutesAfterShortConnection = (tempSetPointData.CalibrationItemProfile as ParasiticPotentialCalibrationItem).WaitMinutesAfterShortConnection;
                    foreach (var box in tempSetPointData.BoxSetPointDatas)
                    {
                        foreach (var channel in box.ChannelSetPointDatas)
                        {
                            // No channel stays marked as under test after a rebuild.
                            channel.IsTesting = false;
                            // On a retest, every cycle value becomes NaN and the pass flag and
                            // maximum are reset, so the rejected run's values are discarded before
                            // measuring again.
                            if (IsRetesting)
                            {
                                channel.IsParasiticPotentialPassed = false;
                                channel.ParasiticPotentialDataMax = double.NaN;
                                foreach (var item in channel.ParasiticPotentialDatas)
                                    item.Value = double.NaN;
                            }
                        }
                    }
                }
            }
        }
        public void InitCurrentChannelsInfo()
        {
            // Without a multiplex switch, the board list keeps its previous contents and BoardInfo
            // is not assigned.
            if (WorkingMultiplexChannelSwitch != null)
            {
                List<DataAcquisitionBoardInfo> localProfile = GetMultiplexChannelDeviceChannelProfile();
                BoardInfoList = new ObservableCollection<DataAcquisitionBoardInfo>(localProfile);
                if (BoardInfoList.Count > 0)
                {
                    foreach (var board in BoardInfoList)
                    {
                        foreach (var channel in board.Channels)
                        {
                            // Each channel is put on the 100 mV voltage range, matching the range
                            // CalibrationProcess sets on the multimeter; each sub-channel gets
                            // auto range.
                            channel.Gear = VoltageMeasuringGear.U100mV;
                            if (channel.SubChannelInfoList != null && channel.SubChannelInfoList.Count > 0)
                            {
                                foreach (var subchannel in channel.SubChannelInfoList)
                                {
                                    subchannel.Gear = TCMeasuringGear.AutoRange;
                                }
                            }
                        }
                    }
                    // Only the first board becomes BoardInfo, the board that step 5 walks through.
                    BoardInfo = BoardInfoList[0];
                }
            }
        }
        public override List<DataAcquisitionBoardInfo> GetMultiplexChannelDeviceChannelProfile()
        {
            // The switch's communication instance must implement IGetDataAcquisitionChannelProfile
            // for the profile to be read.
            IGetDataAcquisitionChannelProfile multiplexChannelDevice = WorkingMultiplexChannelSwitch.CommInstance as IGetDataAcquisitionChannelProfile;
            return multiplexChannelDevice.GetChannelProfile();
        }

        /// <summary>
        /// 初始化当前温度点
        /// </summary>
        /// <param name="initializeTestSolution"></param>
        public override void InitCurrentSetPoint(bool initializeTestSolution)
        {
            // Both temperature-direction arrows are hidden for this test.
            IsShowAscTemperatureArrow = IsShowDescTemperatureArrow = false;
            if (CurrentSetPoint != null)
            {
                // IsAscCalibration must already be set, as InitialCalibrationTask does just before
                // calling this method.
                IsChangingTripSetPoint = IsChangingTripForNextSetPoint(CurrentSetPoint, IsAscCalibration);

                if (initializeTestSolution)
                {
                    // The point's reference configuration is loaded, then the multimeter and the
                    // multiplex switch are looked up by interface name in that solution, along
                    // with their sharing state for this view model.
                    CurrentSetPoint.SubscribedTestSolution.LoadReferenceConfig();
                    WorkingTestSolution = CurrentSetPoint.SubscribedTestSolution.TestSolution;
                    WorkingMultimeter = GetWorkingInterfaceDevice(this.WorkingTestSolution, typeof(IMultimeter).Name);
                    MultimeterState = SharingDeviceManager.Instance.GetSharingDeviceState(WorkingMultimeter, this);
                    WorkingMultiplexChannelSwitch = GetWorkingInterfaceDevice(this.WorkingTestSolution, typeof(IMultiplexChannelSwitch).Name);
                    MultiplexChannelSwitchState = SharingDeviceManager.Instance.GetSharingDeviceState(WorkingMultiplexChannelSwitch, this);
                }
                UpdateCollectionBinding();
            }
        }
        public void InitStepState()
        {
            // Every step flag is cleared in one chained assignment before a run or a retest.
            Step8 = Step7 = Step6 = Step5 = Step4 = Step3 = Step2 = Step1 = false;
            BtnSkipIsEnable = false;
            // Rebuilding the panels here is what wipes old results when IsRetesting is true.
            InitDUTTestPanel();
        }
        /// <summary>
        /// 校准流程
        /// </summary>
        public override void Calibrate()
        {
            // InitStepState runs before IsRetesting is cleared, so if the previous run ended after
            // a retest request, its data is wiped again here.
            InitStepState();
            IsRetesting = false;
            IsRunning = true;
            try
            {
                bool isAsc;
                // A run needs a point still to calibrate and at least one DUT marked as
                // calibrating.
                bool isNext = GetNextCalibrationPoint(out isAsc) != null;
                int i = DUTTestPanelList.Count(t => t.UUTInfo.IsCalibrating);
                if (!isNext || i == 0)
                {
                    // The configuration question runs on the UI thread through DispatcherInvoke.
                    // Both counts are then taken again, because configuring may change them.
                    DispatcherInvoke(
                        () =>
                        {
                            if (ShowModalQuestion(
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASK_CONFIG_REQUIREMENT_MSG"),
                                MessageBoxResult.No,
                                10
                                ) == MessageBoxResult.Yes)
                            {
                                ConfigCalibrationTask();
                            }
                        });
                    isNext = GetNextCalibrationPoint(out isAsc) != null;
                    i = DUTTestPanelList.Count(t => t.UUTInfo.IsCalibrating);
                    if (!isNext || i == 0)
                    {
                        return;
                    }
                }

                bool isSaveSuccessful = false;
                ProgramStatus = TemperatureTestProgramStatus.Initializing;
                CalibrationPointInfo nextTask = GetNextCalibrationPoint(out isAsc);
                GeneralTemperatureTaskCalPointInfo firstcp = nextTask as GeneralTemperatureTaskCalPointInfo;
                // If any non-virtual device in the first point's solution has no communication
                // settings, the operator is asked to configure them. A refusal, or devices still
                // unconfigured afterward, ends the run without measuring.
                if (firstcp.SubscribedTestSolution.NonVirtualDeviceList.Count(t => t.CurrentCommunicationConfig == null) > 0)
                {
                    if (ShowModalQuestion(
                            firstcp.SubscribedTestSolution.Name,
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIG_SOLUTION_BEFORE_CAL"), 0
                        ) == MessageBoxResult.Yes)
                    {
                        DispatcherInvoke(
                            () =>
                            {
                                ConfigCurrentTestSolution();
                            });
                        if (firstcp.SubscribedTestSolution.NonVirtualDeviceList.Count(t => t.CurrentCommunicationConfig == null) > 0)
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                // Like every early return in this method, this one still passes through the
                // finally block below.
                if (!ValidateAndInitializeTestSolution())
                {
                    return;
                }
            bool flag;
            // Each pass measures one full cycle. It then either waits out a power-off period
            // before the next cycle, or saves the point.
            while (true)
            {
                // A false result means the cycle was abandoned: a stop was requested, OpenZero was
                // given up on, or an exception occurred. The loop then ends.
                if (!CalibrationProcess())
                {
                    break;
                }
                SetPointCalibrationReturnType returnType = SetPointCalibrationReturnType.NoRequestContinueWaiting;
                // Another cycle follows only while CurrentCycle is below the item's Cycles and the
                // first box's data is not yet valid. Example with Cycles 3: after the first cycle
                // CurrentCycle is 1, so steps 6 and 7 run before cycle two.
                if (CurrentCycle < CurrentCalibrationItem.Cycles && !SetPointDatas[0].BoxSetPointDatas[0].ValidData())
                {
                    ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PARASITICPOTENTIAL_POWER_OFF"));
                    StartStateTime = DateTime.Now;
                    System.Threading.Thread.Sleep(20);
                    flag = true;
                    Step6 = true;
                    StepDone = false;
                    BtnExecutionIsEnable = false;
                    // Polling loop. The first pass shows the skip button, arms the countdown from
                    // WaitMinutesAfterOutage and starts the timer. Later passes only check for a
                    // stop until the countdown reaches zero or the operator skips.
                    do
                    {
                        if (!IsContinueRunningTask())
                        {
                            return;
                        }
                        if (flag)
                        {
                            BtnSkipIsEnable = true;
                            ContinueWaiting = true;
                            CountDownTimeSpan = new TimeSpan(0, WaitMinutesAfterOutage, 0);
                            countDownTimerThread.Start();
                            flag = !flag;
                            CurrentStepDescribtion = "Step 6.";
                        }
                    } while (CountDownTimeSpan > new TimeSpan(0, 0, 0) && ContinueWaiting);
                    BtnSkipIsEnable = false;
                    Step6 = false;
                    BtnExecutionIsEnable = true;
                    CountDownTimeSpan = new TimeSpan(0, 0, 0);
                    countDownTimerThread.Stop();
                }
                else
                {
                    // Step 8 saves the point, and SaveOnePointData decides between finishing and a
                    // retest.
                    Step8 = true;
                    CurrentStepDescribtion = "Step 8.";
                    returnType = SaveOnePointData();
                    Step8 = false;
                    BtnExecutionIsEnable = false;
                    // On NeedRetest, InitStepState wipes the stored data and the loop measures
                    // again. Any other result ends the run.
                    if (returnType == SetPointCalibrationReturnType.NeedRetest)
                    {
                        IsRetesting = true;
                        InitStepState();
                    }
                    else
                    {
                        break;
                    }
                }
                // Reached only after the step 6 wait, because a retest carries NeedRetest and
                // every other save result has already left the loop. Step 7 holds until the
                // operator confirms.
                if (returnType == SetPointCalibrationReturnType.NoRequestContinueWaiting)
                {
                    StepDone = false;
                    flag = true;
                    Step7 = true;
                    do
                    {
                        if (!IsContinueRunningTask())
                        {
                            return;
                        }
                        if (flag)
                        {
                            BtnExecutionIsEnable = true;
                            flag = !flag;
                            CurrentStepDescribtion = "Step 7.";
                        }
                    } while (!StepDone);
                    Step7 = false;
                    BtnExecutionIsEnable = false;
                }
            }
            StopCalibration(isSaveSuccessful, true, false);
            }
            catch (System.Threading.ThreadAbortException)
            {
                //do nothing;
            }
            catch (Exception ex)
            {
                StopCalibration(false, true,false);//重试的话，清除已经做的临时数据
                ClearSetPointDatasIsTesting();
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // Runs on every exit, whether normal, an early return or an exception: calibration
                // is stopped, test marks are cleared, the timer is halted and the countdown
                // zeroed.
                StopCalibration(false, true,false);
                ClearSetPointDatasIsTesting();
                BtnExecutionIsEnable = false;
                countDownTimerThread.Stop();
                CountDownTimeSpan = new TimeSpan(0, 0, 0);
                if (WorkingMultimeter != null)
                {
                    // OpenZero is called, and when it returns true, CloseZero follows. The same
                    // pair ends each cycle in CalibrationProcess.
                    if ((WorkingMultimeter.CommInstance as IMultiZero).OpenZero())
                    {
                        (WorkingMultimeter.CommInstance as IMultiZero).CloseZero();
                    }
                }
            }
        }
        /// <summary>
        /// 当前循环中遍历每一个通道进行寄生电位测试
        /// </summary>
        /// <returns></returns>
        public bool CalibrationProcess()
        {
            try
            {
                ProgramStatus = TemperatureTestProgramStatus.Initializing;
              
                // The multimeter is put on slow acquisition and the 100 mV range at the start of
                // every cycle.
                SetMultimeterMeasuringRate(DataAcquisitionRate.Slow);
                SetMultimeterMeasuringGear(VoltageMeasuringGear.U100mV);

                if (!IsContinueRunningTask())
                {
                    return false;
                }
                bool flag = true;
                // Step 1 is asked for only on the first cycle, when CurrentCycle is 0. Later
                // cycles begin at step 2.
                if (CurrentCycle == 0)
                {
                    StepDone = false;
                    flag = true;
                    Step1 = true;
                    // Confirm-wait loop. The first pass enables the execute button and sets the
                    // step text; the loop then spins, checking for a stop, until the operator sets
                    // StepDone.
                    do
                    {
                        if (!IsContinueRunningTask())
                        {
                            return false;
                        }
                        if (flag)
                        {
                            BtnExecutionIsEnable = true;
                            flag = !flag;
                            CurrentStepDescribtion = "Step 1.";
                        }
                    } while (!StepDone);
                    Step1 = false;
                    BtnExecutionIsEnable = false;
                }
                BtnSkipIsEnable = false;
                if (!IsContinueRunningTask())
                {
                    return false;
                }
                StepDone = false;
                flag = true;
                Step2 = true;
                do
                {
                    if (!IsContinueRunningTask())
                    {
                        return false;
                    }
                    if (flag)
                    {
                        BtnExecutionIsEnable = true;
                        flag = !flag;
                        CurrentStepDescribtion = "Step 2.";
                    }
                } while (!StepDone);
                Step2 = false;
                BtnExecutionIsEnable = false;
                StartStateTime = DateTime.Now;
                Thread.Sleep(20);
                flag = true;
                Step3 = true;
                StepDone = false;
                // Step 3 counts down WaitMinutesAfterShortConnection minutes unless the operator
                // skips; 20 minutes is 1200 timer ticks.
                do
                {
                    if (!IsContinueRunningTask())
                    {
                        return false;
                    }
                    if (flag)
                    {
                        BtnSkipIsEnable = true;
                        ContinueWaiting = true;
                        CountDownTimeSpan = new TimeSpan(0, WaitMinutesAfterShortConnection, 0);
                        countDownTimerThread.Start();
                        flag = !flag;
                        CurrentStepDescribtion = "Step 3.";
                    }
                } while (CountDownTimeSpan > ZeroTimeSpan && ContinueWaiting);
                BtnSkipIsEnable = false;
                Step3 = false;
                // The execute button is turned on here, before step 4, so the operator can confirm
                // that step.
                BtnExecutionIsEnable = true;
                CountDownTimeSpan = new TimeSpan(0, 0, 0);
                countDownTimerThread.Stop();
                ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PARASITICPOTENTIAL_ZERO_TIPS"));
                StepDone = false;
                flag = true;
                Step4 = true;
                do
                {
                    if (!IsContinueRunningTask())
                    {
                        return false;
                    }
                    if (flag)
                    {
                        // OpenZero is retried until it returns true. A Yes to the first question
                        // retries; any other answer asks a second question. Anything but Yes there
                        // abandons the cycle, while Yes carries on without a successful OpenZero.
                        while (!(WorkingMultimeter.CommInstance as IMultiZero).OpenZero())
                        {
                            if (
                                ShowModalQuestion(
                                    LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_ParasiticPotential_ZERO_ERROR1"),
                                    MessageBoxResult.Yes, 0
                                ) != MessageBoxResult.Yes
                            )
                            {
                                if (
                                    ShowModalQuestion(
                                        LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_ParasiticPotential_ZERO_ERROR2"),
                                        MessageBoxResult.No, 0
                                    ) != MessageBoxResult.Yes
                                )
                                {
                                    return false;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        flag = !flag;
                        CurrentStepDescribtion = "Step 4.";
                    }
                } while (!StepDone);
                Step4 = false;
                BtnExecutionIsEnable = false;
                // From here until the cycle counter advances, UI edits of the cycle number are
                // ignored.
                CanSetCurrentCycle = false;

                try
                {
                    // Set for the whole channel sweep and reset in the finally block below, even
                    // if the sweep exits early.
                    isAppliedChannelReadingDelay = true;
                    var vRecords = new List<double>();
                    PhysicalQuantity record;
                    // Counts measured points across channels and sub-channels alike and maps each
                    // to ChannelSetPointDatas[channelIndex]. Two channels with three sub-channels
                    // each give indices 0 to 5.
                    int channelIndex = 0;
                    Step5 = true;
                    CurrentStepDescribtion = "Step 5.";
                    foreach (DataAcquisitionChannelInfo channel in BoardInfo.Channels)
                    {
                        // A channel with sub-channels has each sub-channel measured in turn;
                        // otherwise the channel itself is measured. Both branches do the same work
                        // for each point.
                        if (channel.SubChannelInfoList != null && channel.SubChannelInfoList.Count > 0)
                        {
                            foreach (DataAcquisitionSubChannelInfo subChannel in channel.SubChannelInfoList)
                            {
                                vRecords.Clear();
                                // The point is marked as under test and the live value reset
                                // before the switch moves to it.
                                SetCurrentSetPointDatasChannelState(true, channelIndex);
                                SetCurrentChannelPPValue(0);
                                MultiplexChangeChannel(subChannel);

                                // Dwell countdown in seconds; with the default of 60, the timer
                                // ticks 60 times.
                                CountDownTimeSpan = new TimeSpan(0, 0, ChannelDwellTime);
                                countDownTimerThread.Start();
                                ContinueWaiting = true;
                                BtnSkipIsEnable = true;
                                StartStateTime = DateTime.Now;
                                // The outer loop takes one reading per pass until the dwell
                                // countdown ends. A skip ends it at the top of the next pass.
                                do
                                {
                                    if (!IsContinueRunningTask())
                                    {
                                        return false;
                                    }
                                    if (!ContinueWaiting)
                                    {
                                        break;
                                    }
                                    DateTime TimetStart = DateTime.Now;
                                    TimeSpan TimeSpan = new TimeSpan();
                                    // Waits up to 5 s between readings. It ends early when the
                                    // countdown is exactly zero, or after a skip once a reading
                                    // exists, so a skip during the first wait still lets one
                                    // reading be taken. A 60 s dwell gives roughly twelve
                                    // readings.
                                    do
                                    {
                                        if (!IsContinueRunningTask())
                                        {
                                            return false;
                                        }
                                        TimeSpan = DateTime.Now - TimetStart;
                                        //第一测量点，最大等待读值时间为5s
                                        if (!ContinueWaiting && vRecords.Count > 0)
                                        {
                                            break;
                                        }
                                        //当倒计时结束，读值为零的情况下，最大等待读值时间为5s，否则跳出循环
                                        if (CountDownTimeSpan == ZeroTimeSpan)
                                        {
                                            break;
                                        }
                                    } while (TimeSpan.TotalMilliseconds < 5000);
                                    // The reading is converted to PPUnit before it is shown and
                                    // kept.
                                    record = (WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue();
                                    //统一单位 3档单位为V 其他为μV
                                    var newrecord = record.ToOtherUnit(PPUnit);
                                    var newrecordvalue = newrecord.Value;
                                    SetCurrentChannelPPValue(newrecordvalue);
                                    vRecords.Add(newrecordvalue);
                                }
                                while (CountDownTimeSpan > ZeroTimeSpan);
                                BtnSkipIsEnable = false;
                                CountDownTimeSpan = new TimeSpan(0, 0, 0);
                                countDownTimerThread.Stop();

                                // The channel's result for this cycle is the largest absolute
                                // reading: readings of 1.2, -3.5 and 2.0 give 3.5.
                                var value = Math.Abs(vRecords.Select(t => Math.Abs(t)).Max());
                                // Written into the slot for the current cycle and recalculated.
                                // The call waits for the UI thread when made from another thread.
                                SetValueToSetPointDatas(value, channelIndex, true);
                                SetCurrentSetPointDatasChannelState(false, channelIndex);
                                channelIndex++;
                            }
                        }
                        else
                        {
                            // Same sequence as the sub-channel branch, for a channel that has no
                            // sub-channels.
                            vRecords.Clear();
                            SetCurrentSetPointDatasChannelState(true, channelIndex);
                            SetCurrentChannelPPValue(0);
                            MultiplexChangeChannel(channel);

                            CountDownTimeSpan = new TimeSpan(0, 0, ChannelDwellTime);
                            countDownTimerThread.Start();
                            ContinueWaiting = true;
                            BtnSkipIsEnable = true;
                            StartStateTime = DateTime.Now;
                            do
                            {
                                if (!IsContinueRunningTask())
                                {
                                    return false;
                                }
                                if (!ContinueWaiting)
                                {
                                    break;
                                }
                                DateTime TimetStart = DateTime.Now;
                                TimeSpan TimeSpan = new TimeSpan();
                                do
                                {
                                    if (!IsContinueRunningTask())
                                    {
                                        return false;
                                    }
                                    TimeSpan = DateTime.Now - TimetStart;
                                    //第一测量点，最大等待读值时间为5s
                                    if (!ContinueWaiting && vRecords.Count > 0)
                                    {
                                        break;
                                    }
                                    //当倒计时结束，读值为零的情况下，最大等待读值时间为5s，否则跳出循环
                                    if (CountDownTimeSpan == ZeroTimeSpan)
                                    {
                                        break;
                                    }
                                } while (TimeSpan.TotalMilliseconds < 5000);
                                record = (WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue();
                                //统一单位 3档单位为V 其他为μV
                                var newrecord = record.ToOtherUnit(PPUnit);
                                var newrecordvalue = newrecord.Value;
                                SetCurrentChannelPPValue(newrecordvalue);
                                vRecords.Add(newrecordvalue);
                            }
                            while (CountDownTimeSpan > ZeroTimeSpan);
                            BtnSkipIsEnable = false;
                            CountDownTimeSpan = new TimeSpan(0, 0, 0);
                            countDownTimerThread.Stop();

                            var value = Math.Abs(vRecords.Select(t => Math.Abs(t)).Max());
                            SetValueToSetPointDatas(value, channelIndex, true);
                            SetCurrentSetPointDatasChannelState(false, channelIndex);
                            channelIndex++;
                        }
                    }
                    Step5 = false;
                    BtnExecutionIsEnable = true;
                }
                finally
                {
                    isAppliedChannelReadingDelay = false;
                }
                // OpenZero and CloseZero run after every sweep and again in the finally block.
                if (WorkingMultimeter != null)
                {
                    if ((WorkingMultimeter.CommInstance as IMultiZero).OpenZero())
                    {
                        (WorkingMultimeter.CommInstance as IMultiZero).CloseZero();
                    }
                }
                System.Threading.Thread.Sleep(20);
                // The counter advances only after a complete sweep. CanSetCurrentCycle must be
                // true before CurrentCycleBing is set, or the setter would drop the value.
                // Example: CurrentCycle 0 becomes 1 and the view shows 2.
                CurrentCycle++;
                CanSetCurrentCycle = true;
                CurrentCycleBing = CurrentCycle + 1;
                // The point data is stored and the whole task persisted after every cycle, not
                // only at the end of the run.
                SaveCurrentPointData();
                CalibrationTaskDataDAO.Save(CalibrationTask);
                return true;
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as false, which ends Calibrate's loop. The
                // finally block below still runs.
                ClearSetPointDatasIsTesting();
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
            finally
            {
                // Same cleanup as Calibrate's finally block, run after every cycle whether or not
                // it succeeded.
                ClearSetPointDatasIsTesting();
                BtnExecutionIsEnable = false;
                countDownTimerThread.Stop();
                CountDownTimeSpan = new TimeSpan(0, 0, 0);
                if (WorkingMultimeter != null)
                {
                    if ((WorkingMultimeter.CommInstance as IMultiZero).OpenZero())
                    {
                        (WorkingMultimeter.CommInstance as IMultiZero).CloseZero();
                    }
                }
            }
        }
        /// <summary>
        /// 设置每一个测量点的数据
        /// </summary>
        /// <param name="value"></param>
        /// <param name="i"></param>
        public void SetValueToSetPointDatas(double value, int i, bool isCalculate)
        {
            // Set-point data are bound to the UI, so the write is posted to the WPF dispatcher
            // rather than run on the calibration thread. The cycle is taken when the call is made,
            // and a caller off the UI thread waits until the write has run.
            int cycle = CurrentCycle;
            // The posted write signals this after it runs or throws, so a waiting caller is
            // released either way.
            var written = new ManualResetEventSlim(false);
            ThreadPool.QueueUserWorkItem(o =>
            {
                // The pool thread gets a dispatcher context so that Post hands the delegate to the
                // WPF dispatcher queue.
                SynchronizationContext.SetSynchronizationContext(
                    new DispatcherSynchronizationContext(Application.Current.Dispatcher));
                SynchronizationContext.Current.Post(pl =>
                {
                    try
                    {
                        // Writes are dropped once the cycle reaches the configured number of
                        // cycles, which keeps the index within ParasiticPotentialDatas.
                        if (cycle < CurrentCalibrationItem.Cycles)
                        {
                            // Example: i 3 and cycle 1 write the second cycle's value of the
                            // fourth point. When isCalculate is true, SetPointDatas[0].Calculate
                            // then runs on the UI thread as well.
                            SetPointDatas[0].BoxSetPointDatas[0].ChannelSetPointDatas[i].ParasiticPotentialDatas[cycle].Value = value;
                            if (isCalculate)
                            {
                                SetPointDatas[0].Calculate();
                            }
                        }
                    }
                    finally
                    {
                        written.Set();
                    }
                }, null);
            });
            // A caller already on the UI thread does not wait. The posted write needs that same
            // dispatcher, so waiting there would never end.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                written.Wait();
            }
        }
        public void SetCurrentSetPointDatasChannelState(bool isTesting, int i)
        {
            // Nothing waits for this post, and the cycle check reads CurrentCycle when the post
            // runs, not when it was queued. ClearSetPointDatasIsTesting resets every mark
            // regardless.
            ThreadPool.QueueUserWorkItem(o =>
            {
                SynchronizationContext.SetSynchronizationContext(
                    new DispatcherSynchronizationContext(Application.Current.Dispatcher));
                SynchronizationContext.Current.Post(pl =>
                {
                    if (CurrentCycle < CurrentCalibrationItem.Cycles)
                    {
                        SetPointDatas[0].BoxSetPointDatas[0].ChannelSetPointDatas[i].IsTesting = isTesting;
                    }
                }, null);
            });
        }
        public void SetCurrentChannelPPValue(double value)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                SynchronizationContext.SetSynchronizationContext(
                    new DispatcherSynchronizationContext(Application.Current.Dispatcher));
                SynchronizationContext.Current.Post(pl =>
                {
                  
                    // Posted the same way and not awaited. The value is rounded to Digits places
                    // and stored as text.
                    CurrentChannelPPValue = DecimalDigitsRound.Round(value, Digits);
                }, null);
            });
        }
        /// <summary>
        /// 清除当前测量数据的状态
        /// </summary>
        public void ClearSetPointDatasIsTesting()
        {
            // Unlike the posting helpers above, this runs directly on the calling thread. It
            // resets only the first box of the first set point, the box that measurement marks.
            if (SetPointDatas.Count > 0 && SetPointDatas[0].BoxSetPointDatas.Count > 0)
            {
                foreach (var channel in SetPointDatas[0].BoxSetPointDatas[0].ChannelSetPointDatas)
                {
                    channel.IsTesting = false;
                }
            }
        }

        //来测试结果写入校准数据
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // Panels whose test data is not of the parasitic-potential type are left untouched.
            var localTestData = dutPanel.TestData as JJF1098_2003_ParasiticPotential_TestData;
            if (localTestData == null)
                return;
            // Each panel's test item is pointed at the shared SetPointDatas collection, so all
            // panels reference the same results before Calculate and SetCalRecordData run.
            localTestData.TestItemOfParasiticPotential.SetPointDatas = SetPointDatas;
            localTestData.Calculate();
            dutPanel.SetCalRecordData(dataType);
        }
        //来自标注装置的数据写入测试结果
        public override void WriteDutTestDataToSetPointData(Cal2.DomainModel.Calibration.SetPointData.Temperatures.TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
        }
    }
}
