/*
 * Runs a channel collection test on one data-acquisition board. Each channel's reading is stored
 * by channel and cycle in set point data that is shared with the DUT test data.
 * InitialCalibrationTask loads each point's test solution, picks the current set point, builds the
 * DUT panels and creates the three commands. Calibrate then resets its state and checks the
 * configuration. It lets the user choose a board, waits for the operator on steps 1 and 2, reads
 * every channel once per cycle and saves in step 4. Calibrate shows its dialogs through
 * DispatcherInvoke and polls the StepDone and IsShowChoose flags that the UI commands set.
 * Readings and channel highlight flags reach the bound collection through the WPF dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using System.Collections.ObjectModel;
using Cal2.Windows.Interfaces;
using System.Threading;
using Cal2.Windows.Mvvm;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.CalibrationFurnace
{
    /// <summary>
    /// Non-shared, so each composed instance keeps its own board list, step flags and cycle
    /// counter. It is exported under this view model contract name.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_ChannelCollectDifference_JJF1098_2003TestProgramVM")]
    public class ChannelCollectDifference_JJF1098_2003_TestProgramViewModel : TemperatureTestProgramViewModelBase
    {
        #region Fields

        /// <summary>
        /// Boards offered in the chooser, rebuilt by InitCurrentChannelsInfo without primary boxes.
        /// The first entry marked selected is the board that gets used.
        /// </summary>
        private ObservableCollection<DataAcquisitionBoardInfoBing> _BoardInfoList;
        /// <summary>
        /// Board whose channels Calibrate reads. It is assigned only after
        /// SelectedDataAcquisitionBoard has configured all of its channels and sub-channels.
        /// </summary>
        private DataAcquisitionBoardInfo _BoardInfo;
        /// <summary>
        /// Same collection instance as in the first DUT panel's test data, so readings written here
        /// change that test data directly.
        /// </summary>
        private ObservableCollection<ChannelCollectDifferenceSetPointData> _SetPointDatas;

        private UUTType _AnalogTemperatureSensorType;
        private Temperature _AnalogTemperature;
        private Unit _ToleranceUnit;

        private string _AnalogTemperatureBing;
        #endregion


        #region IDeleteCommand

        /// <summary>
        /// Closes the board chooser by clearing IsShowChoose, which ends the wait loop in
        /// SelectedDataAcquisitionBoard.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Ends the operator step that Calibrate is waiting on by setting StepDone.
        /// </summary>
        public IDelegateCommand StepDownCommand { get; private set; }

        /// <summary>
        /// Saves the current point's data on demand, apart from the automatic save in step 4.
        /// </summary>
        public IDelegateCommand SaveDataCommand { get; private set; }
        #endregion

        #region Props


        /// <summary>
        /// Hidden, in line with ConfigChannelVisibility being collapsed and IsNeedConfigChannel set
        /// to false elsewhere in this class.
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
            get { return "Cal2UI_TemperatureTestProgram_ChannelCollectDifference_TestProgramUserControl"; }
        }


        public override string ListView
        {
            get { return "Cal2UI_TemperatureTestProgram_ChannelCollectDifference_TestProgramUserControl_ListView"; }
        }

        /// <summary>
        /// 试验数据反射对象类型
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                // Must match the casts in InitDUTTestPanel and WriteCurrentSetPointDataToTestData;
                // test data of any other type casts to null there.
                return typeof(JJF1098_2003_ChannelCollectDifference_TestData);
            }
        }

        /// <summary>
        ///  BoardInfoList 测量箱通道列表
        /// </summary>
        public ObservableCollection<DataAcquisitionBoardInfoBing> BoardInfoList
        {
            get
            {
                return _BoardInfoList;
            }
            set
            {
                SetPropertyValue(ref _BoardInfoList, value, "BoardInfoList");
            }
        }
        /// <summary>
        ///  BoardInfo 测量箱
        /// </summary>
        public DataAcquisitionBoardInfo BoardInfo
        {
            get
            {
                return _BoardInfo;
            }
            set
            {
                SetPropertyValue(ref _BoardInfo, value, () => BoardInfo);
            }
        }
        /// <summary>
        ///  SetPointDatas 设定点数据
        /// </summary>
        public ObservableCollection<ChannelCollectDifferenceSetPointData> SetPointDatas
        {
            get
            {
                return _SetPointDatas;
            }
            set
            {
                SetPropertyValue(ref _SetPointDatas, value, () => SetPointDatas);
            }
        }
        /// <summary>
        ///  AnalogTemperatureSensorType 模拟温度传感器
        /// </summary>
        public UUTType AnalogTemperatureSensorType
        {
            get
            {
                return _AnalogTemperatureSensorType;
            }
            set
            {
                SetPropertyValue(ref _AnalogTemperatureSensorType, value, () => AnalogTemperatureSensorType);
            }
        }
        /// <summary>
        ///  AnalogTemperature 模拟温度传感器输出
        /// </summary>
        public Temperature AnalogTemperature
        {
            get
            {
                return _AnalogTemperature;
            }
            set
            {
                SetPropertyValue(ref _AnalogTemperature, value, () => AnalogTemperature);
                // Keeps the display string in step on every set. The value must be non-null here,
                // because ToString is called on it.
                AnalogTemperatureBing = value.ToString();
            }
        }
        /// <summary>
        ///  ToleranceUnit 容差单位
        /// </summary>
        public Unit ToleranceUnit
        {
            get
            {
                return _ToleranceUnit;
            }
            set
            {
                SetPropertyValue(ref _ToleranceUnit, value, () => ToleranceUnit);
            }
        }
        /// <summary>
        ///  AnalogTemperatureBing 模拟温度传感器绑定值
        /// </summary>
        public string AnalogTemperatureBing
        {
            get
            {
                return _AnalogTemperatureBing;
            }
            set
            {
                SetPropertyValue(ref _AnalogTemperatureBing, value, () => AnalogTemperatureBing);
            }
        }

        /// <summary>
        /// Set by SelectedDataAcquisitionBoard, which then waits. OKCommand clears it, and so does
        /// the finally block of Calibrate if a run ends while the chooser is open.
        /// </summary>
        private bool _IsShowChoose = false;
        /// <summary>
        /// 弹出选通道窗口是否显示
        /// </summary>
        public bool IsShowChoose
        {
            get { return _IsShowChoose; }
            set { SetPropertyValue(ref _IsShowChoose, value, () => IsShowChoose); }
        }

        /// <summary>
        /// One-based cycle number shown to the user; "0" means no cycle has started yet.
        /// </summary>
        private string _CurrentCycleStr="0";
        /// <summary>
        /// 前循环次数
        /// </summary>
        public string CurrentCycleStr
        {
            get { return _CurrentCycleStr; }
            set { SetPropertyValue(ref _CurrentCycleStr, value, () => CurrentCycleStr); }
        }


        /// <summary>
        /// True while an operator step waits for StepDownCommand, and during step 4.
        /// </summary>
        private bool _BtnExecutionIsEnable;
        public bool BtnExecutionIsEnable
        {
            get { return _BtnExecutionIsEnable; }
            set
            {
                SetPropertyValue(ref _BtnExecutionIsEnable, value, () => BtnExecutionIsEnable);
                RaisePropertyChanged(() => BtnExecutionIsEnable);

            }
        }

        /// <summary>
        /// Step1 to Step4 mark which of the four stages of Calibrate is running. Each is true only
        /// during its stage, and InitStepState clears all of them.
        /// </summary>
        private bool _Setp1;
        public bool Step1
        {
            get { return _Setp1; }
            set
            {
                SetPropertyValue(ref _Setp1, value, () => Step1);
                RaisePropertyChanged(() => Step1);
            }
        }

        private bool _Setp2;
        public bool Step2
        {
            get { return _Setp2; }
            set
            {
                SetPropertyValue(ref _Setp2, value, () => Step2);
                RaisePropertyChanged(() => Step2);
            }
        }

        private bool _Setp3;
        public bool Step3
        {
            get { return _Setp3; }
            set
            {
                SetPropertyValue(ref _Setp3, value, () => Step3);
                RaisePropertyChanged(() => Step3);
            }
        }

        private bool _Setp4;
        public bool Step4
        {
            get { return _Setp4; }
            set
            {
                SetPropertyValue(ref _Setp4, value, () => Step4);
                RaisePropertyChanged(() => Step4);
            }
        }

        /// <summary>
        /// Set by StepDownCommand and polled by the step loops in Calibrate. It is cleared before
        /// each step so that a press from an earlier step does not end the next one at once.
        /// </summary>
        bool StepDone = false;


        /// <summary>
        /// 获取温度传感器显示类型
        /// </summary>
        public MeasuringGearBase GetMeasuringGearBase
        {
            get
            {
                // The sensor sub-type is mapped to its main UUT type to decide between RTD and TC.
                // The gear comes from an info object built on the sub-type. The result is null
                // when either input is missing or the type is neither RTD nor TC, and channels
                // then get a null gear.
                if (AnalogTemperatureSensorType != null && AnalogTemperature != null)
                {
                    UUTType utype = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTTypeBySubUUTTypeID(AnalogTemperatureSensorType.UUTTypeID);
                    if (utype.IsRTD())
                    {
                        RTDInfo info = new RTDInfo { SubUUTType = AnalogTemperatureSensorType };
                        return info.PresentMeasuringGear;
                    }
                    else if (utype.IsTC())
                    {
                        TCInfo info = new TCInfo { SubUUTType = AnalogTemperatureSensorType };
                        return info.PresentMeasuringGear;
                    }
                }
                return null;
            }
        }

        private string _CurrentStepDescribtion;

        /// <summary>
        /// Set to "Step 1." through "Step 4." by Calibrate as each stage starts.
        /// </summary>
        public string CurrentStepDescribtion
        {
            get { return _CurrentStepDescribtion; }
            set { SetPropertyValue(ref _CurrentStepDescribtion, value, () => CurrentStepDescribtion); }
        }

        #endregion

        #region Init

        public override void InitialCalibrationTask()
        {
            // The channel configuration UI is hidden. The board chosen in
            // SelectedDataAcquisitionBoard supplies the channels instead.
            ConfigChannelVisibility = Visibility.Collapsed;
            //1. 初始所有方案试验数据,保证每次决出结果可用 及校准设备加载
            foreach (TemperatureCalibrationItem proInfo in this.CalibrationTask.CalProfile.TestItems)
            {
                foreach (GeneralTemperatureTaskCalPointInfo sp in proInfo.Points)
                {
                    // Done for every point, not only the current one, so whichever point is chosen
                    // below already has its device configs loaded.
                    sp.SubscribedTestSolution.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);
                }
            }


            //2. 获取当前设定点数，如果获取不到，则根据 LastSetPoint属性取最近的为当前设定点
            bool IsAscCalibration_;
            // When there is no next calibration point, the profile's last set point becomes the
            // current one.
            CurrentSetPoint = GetNextCalibrationPoint(out IsAscCalibration_) as GeneralTemperatureTaskCalPointInfo;
            if (CurrentSetPoint == null)
            {
                CurrentSetPoint = this.CalibrationTask.CalProfile.GetLastSetPoint();
            }

            //初始化测试面板，即待校准的通道序号，UUT信息，以便UI面板中绑定 
            InitDUTTestPanel();

            //设置设定点是升温还是降温过程
            IsAscCalibration = IsAscCalibration_;

            // Runs after IsAscCalibration is assigned, because IsChangingTripForNextSetPoint reads
            // it. Passing true also loads the devices.
            InitCurrentSetPoint(true);

            // The three commands exist only after this call; before InitialCalibrationTask they
            // are null.
            InitDelegateCommand();
        }

        /// <summary>
        /// 初始化当前设定点
        /// </summary>
        /// <param name="initializeTestSolution">是否初始化测试方案与设备</param>
        public override void InitCurrentSetPoint(bool initializeTestSolution)
        {
            // Both direction arrows are hidden each time the set point is initialized.
            IsShowAscTemperatureArrow = IsShowDescTemperatureArrow = false;

            if (CurrentSetPoint != null)
            {
                IsChangingTripSetPoint = IsChangingTripForNextSetPoint(CurrentSetPoint, IsAscCalibration);
                if (initializeTestSolution)
                {
                    //1. 获取方案中的仪器设备对象
                    CurrentSetPoint.SubscribedTestSolution.LoadReferenceConfig();
                    WorkingTestSolution = CurrentSetPoint.SubscribedTestSolution.TestSolution;

                    #region 初始化工作台的电测控制信息

                    //（1） 高精度电测设备
                    WorkingMultimeter = GetWorkingInterfaceDevice(WorkingTestSolution, typeof(IMultimeter).Name);
                    // Each working device is paired with its sharing state, looked up for this
                    // view model. The switch below gets the same treatment.
                    MultimeterState = SharingDeviceManager.Instance.GetSharingDeviceState(WorkingMultimeter, this);

                    //（2） 多路通道切换设备
                    WorkingMultiplexChannelSwitch = GetWorkingInterfaceDevice(WorkingTestSolution, typeof(IMultiplexChannelSwitch).Name);
                    MultiplexChannelSwitchState = SharingDeviceManager.Instance.GetSharingDeviceState(WorkingMultiplexChannelSwitch, this);
                    #endregion
                }

                // Runs whether or not the test solution was reinitialized.
                UpdateCollectionBinding();
            }
        }
        
        /// <summary>
        /// 初始化委托命令
        /// </summary>
        public void InitDelegateCommand()
        {
            //OK按钮
            this.OKCommand = new DelegateCommand(OK);
            this.StepDownCommand = new DelegateCommand(SetpDown);
            this.SaveDataCommand = new DelegateCommand(SaveData);
        }

        /// <summary>
        /// Manual save through SaveDataCommand; it calls the same SaveOnePointData as step 4.
        /// </summary>
        private void SaveData(object obj)
        {
            SaveOnePointData();
        }

        /// <summary>
        /// Only raises StepDone. The waiting loop in Calibrate sees it on its next pass and ends
        /// that stage.
        /// </summary>
        private void SetpDown(object obj)
        {
            StepDone = true;
        }


        /// <summary>
        /// Releases the wait loop in SelectedDataAcquisitionBoard. The choice is whatever
        /// IsSelected flags the user left in BoardInfoList.
        /// </summary>
        private void OK(object obj)
        {
            IsShowChoose = false;
        }


        #endregion

        public void InitCurrentChannelsInfo()
        {
            // The list is rebuilt only when a multiplex switch or a multichannel collector is
            // present. Otherwise BoardInfoList keeps its previous value.
            if ((WorkingMultiplexChannelSwitch != null) || (WorkingMultiChannelTemperatureCollector != null))
            {
                List<DataAcquisitionBoardInfo> dataAcquisitionBoardList = GetMultiplexChannelDeviceChannelProfile();
                List<DataAcquisitionBoardInfoBing> AcquisitionBoardList = new List<DataAcquisitionBoardInfoBing>();
                foreach (var item in dataAcquisitionBoardList)
                {
                    // Primary boxes are left out. For example, a primary box plus two boards
                    // yields two entries, both unselected.
                    if (item.BoardType != DataAcquisitionBoardType.PrimaryBox)
                    {
                         DataAcquisitionBoardInfoBing dataInfo = new DataAcquisitionBoardInfoBing();
                        dataInfo.BoardInfo = item;
                        dataInfo.IsSelected = false; 
                        AcquisitionBoardList.Add(dataInfo);
                    }

                }
                BoardInfoList = new ObservableCollection<DataAcquisitionBoardInfoBing>(AcquisitionBoardList);
            }
        }

        /// <summary>
        /// Rebuilds the board list, preselects an entry and lets the user choose when there is more
        /// than one. It then configures every channel of the chosen board and stores it in
        /// BoardInfo. It returns false when there are no boards, and Calibrate then skips the
        /// measuring stages.
        /// </summary>
        public bool SelectedDataAcquisitionBoard()
        {
            InitCurrentChannelsInfo();

            // Right after the rebuild every entry is unselected, so this selects the first one.
            // With a single board, that is the choice.
            var first = BoardInfoList.Where(t => t.IsSelected == false).FirstOrDefault();
            if (first != null) first.IsSelected = true;
            if (BoardInfoList.Count > 1)
            {
                IsShowChoose = true;
                // Blocks the calibration thread until OK clears IsShowChoose or the task stops.
                // After a stop, configuration still runs on whichever entry is selected.
                do
                {
                    if (!IsContinueRunningTask()) break;
                } while (IsShowChoose);

            }

            if (BoardInfoList.Count > 0)
            {
                // Channel settings follow the main sensor type. RTD channels get auto range and
                // 4-wire. TC channels get auto range. Every channel gets the gear from
                // GetMeasuringGearBase and is enabled.
                UUTType utype = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTTypeBySubUUTTypeID(AnalogTemperatureSensorType.UUTTypeID);
                var boardinfo = BoardInfoList.Where(t => t.IsSelected == true).FirstOrDefault();
                foreach (var channels in boardinfo.BoardInfo.Channels)
                {
                    if (utype.IsRTD())
                    {
                        channels.MeasuringItem = RTDMeasuringGear.AutoRange;
                        channels.RTDWireType = RTDWireType.Wire4.GetWireTypeValue();
                    }
                    else if (utype.IsTC())
                    {
                        channels.MeasuringItem = TCMeasuringGear.AutoRange;
                    }
                    channels.Gear = GetMeasuringGearBase;
                    channels.IsEnable = true;
                    if (channels.SubChannelInfoList != null && channels.SubChannelInfoList.Count > 0)
                    {
                        // Sub-channels get the same settings as their parent channel, so TC
                        // sub-channels can be read one by one in Calibrate.
                        foreach (var subchannels in channels.SubChannelInfoList)
                        {
                            if (utype.IsRTD())
                            {
                                subchannels.MeasuringItem = RTDMeasuringGear.AutoRange;
                                subchannels.RTDWireType = RTDWireType.Wire4.GetWireTypeValue();

                            }
                            else if (utype.IsTC())
                            {
                                subchannels.MeasuringItem = TCMeasuringGear.AutoRange;
                            }
                            subchannels.Gear = GetMeasuringGearBase;
                            subchannels.IsEnable = true;

                        }
                    }

                }
                this.BoardInfo = boardinfo.BoardInfo;
                return true;
            }
            return false;
        }

        public override void InitDUTTestPanel()
        {
            this.DUTTestPanelList = new ObservableCollection<TemperatureDUTTestPanel>();
            // As-left when the task is an as-left calibration, otherwise as-found.
            TestDataType testDataType = (CalibrationTask != null && CalibrationTask.IsAsLeftCalibration) ? TestDataType.AsLeft : TestDataType.AsFound;

            foreach (TemperatureUUTInfo UUT in this.CalibrationTask.UUTList)
            {
                TemperatureDUTTestPanel dutInf = new TemperatureDUTTestPanel(UUT, this, testDataType, null);
                // Per-DUT channel configuration is turned off, matching the hidden configuration
                // UI.
                dutInf.IsNeedConfigChannel = false;
                //加载测试数据
                this.DUTTestPanelList.Add(dutInf);
            }

            if (this.DUTTestPanelList != null && this.DUTTestPanelList.Count > 0)
            {
                // Only the first panel's test data feeds SetPointDatas.
                // WriteCurrentSetPointDataToTestData later gives this same collection to every
                // panel.
                JJF1098_2003_ChannelCollectDifference_TestData testdata = this.DUTTestPanelList[0].TestData as JJF1098_2003_ChannelCollectDifference_TestData;
                SetPointDatas = testdata.TestItemOfChannelCollectDifference.SetPointDatas;
                if (SetPointDatas != null && SetPointDatas.Count > 0)
                {
                    ChannelCollectDifferenceSetPointData setPoint = SetPointDatas[0];
                    // Sensor type, analog temperature and tolerance unit come from the first set
                    // point's profile. Calibrate converts every reading to this tolerance unit.
                    AnalogTemperatureSensorType = (setPoint.CalibrationItemProfile as ChannelCollectDifferenceCalibrationItem).AnalogTemperatureSensorType;
                    AnalogTemperature = (setPoint.CalibrationItemProfile as ChannelCollectDifferenceCalibrationItem).AnalogTemperature;
                    ToleranceUnit = (setPoint.CalibrationItemProfile as ChannelCollectDifferenceCalibrationItem).ElectricalTolerance.Unit;
                    // Each channel is reset to not testing and not passed, with its average and
                    // every cycle reading set to NaN. A new run therefore starts without the
                    // previous run's readings.
                    foreach (var item in setPoint.BoxSetPointDatas)
                    {
                        foreach (var channel in item.ChannelSetPointDatas)
                        {
                            channel.IsTesting = false;
                            channel.IsPassed = false;
                            channel.ChannelCollectAverageValue = Double.NaN;
                            foreach (var datavalue in channel.ChannelCollectDatas)
                            {
                                datavalue.Value = Double.NaN;
                            }
                        }
                    }
                }

            }
        }

        public override void Calibrate()
        {
            // Resets the step flags and the button, rebuilds the DUT panels with cleared readings
            // and sets CurrentCycle to 0 before anything else.
            if (!InitStepState())
                return;
            IsRunning = true;

            try
            {
                bool IsAscCalibration_;
                // A run needs a next calibration point and at least one UUT marked as calibrating.
                bool pointInitialized = GetNextCalibrationPoint(out IsAscCalibration_) != null;
                int calibratingCount = this.DUTTestPanelList.Count(t => t.UUTInfo.IsCalibrating);

                //如果未配置有效的跟踪点，提示用户配置
                if (!pointInitialized || calibratingCount == 0)
                {
                    DispatcherInvoke(() =>
                    {
                        // The user may open task configuration here. Both conditions are checked
                        // again afterwards, and the run ends if either still fails.
                        if (ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASK_CONFIG_REQUIREMENT_MSG"), MessageBoxResult.No, 10) == MessageBoxResult.Yes)
                        {
                            this.ConfigCalibrationTask();
                        }
                    });
                    pointInitialized = GetNextCalibrationPoint(out IsAscCalibration_) != null;
                    calibratingCount = this.DUTTestPanelList.Count(t => t.UUTInfo.IsCalibrating);


                    // This return, like the later ones inside try, still passes through finally,
                    // so StopCalibration runs and the button is disabled.
                    if (!pointInitialized || calibratingCount == 0) return;
                }

                bool taskStandBy = true;

                //初始化数据
                ProgramStatus = TemperatureTestProgramStatus.Initializing;

                //是否继续执行此点校准任务
                if (IsContinueRunningTask())
                {
                    var points = GetNextCalibrationPoint(out IsAscCalibration_);
                    GeneralTemperatureTaskCalPointInfo sps = points as GeneralTemperatureTaskCalPointInfo;

                    // A non-virtual device without a communication config blocks the run. The user
                    // may configure the solution, and answering No ends the run. The check is
                    // repeated after configuring.
                    if (sps.SubscribedTestSolution.NonVirtualDeviceList.Count(t => t.CurrentCommunicationConfig == null) > 0)
                    {
                        if (System.Windows.MessageBoxResult.Yes == ShowModalQuestion(sps.SubscribedTestSolution.Name, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIG_SOLUTION_BEFORE_CAL"), 0))
                        {
                            DispatcherInvoke(() =>
                            {
                                this.ConfigCurrentTestSolution();
                            });
                        }
                        else
                        {
                            return;
                        }

                        if (sps.SubscribedTestSolution.NonVirtualDeviceList.Count(t => t.CurrentCommunicationConfig == null) > 0)
                        {
                            return;
                        }

                    }

                    //初始化测试方案，以及设定点下的仪器设备状态，并初始化通道方案
                    if (ValidateAndInitializeTestSolution() && SelectedDataAcquisitionBoard())
                    {
                        //校准前，电压通断电
                        if (CurrentCycle == 0)
                        {
                            // Step 1 runs only when CurrentCycle is 0, as InitStepState left it.
                            // The loop spins until StepDownCommand sets StepDone or the task
                            // stops. taskStandBy makes the button and description update on the
                            // first pass only.
                            StepDone = false; taskStandBy = true;
                            Step1 = true;
                            do
                            {
                                if (!IsContinueRunningTask()) break;
                                if (taskStandBy)
                                {
                                    BtnExecutionIsEnable = true;
                                    taskStandBy = !taskStandBy;
                                    CurrentStepDescribtion = "Step 1.";
                                }
                            } while (!StepDone);
                            Step1 = false;
                            BtnExecutionIsEnable = false;
                        }


                        //升温
                        StepDone = false; taskStandBy = true;
                        // Step 2 waits on the operator the same way. StepDone is cleared first so
                        // the press that ended step 1 does not also end this step.
                        Step2 = true;
                        do
                        {
                            if (!IsContinueRunningTask()) break;
                            if (taskStandBy)
                            {
                                BtnExecutionIsEnable = true;
                                taskStandBy = !taskStandBy;
                                CurrentStepDescribtion = "Step 2.";
                            }
                        } while (!StepDone);
                        Step2 = false;
                        BtnExecutionIsEnable = false;


                        //采集
                        isAppliedChannelReadingDelay = true;
                        // The main sensor type decides below whether TC sub-channels are read one
                        // by one. For RTD, only parent channels are read.
                        UUTType utype = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTTypeBySubUUTTypeID(AnalogTemperatureSensorType.UUTTypeID);


                        BtnExecutionIsEnable = false;
                        int i = 0;
                        //循环计数
                        while (CurrentCycle < CurrentCalibrationItem.Cycles)
                        {
                            // The loop runs Cycles times from CurrentCycle 0. For Cycles = 3 the
                            // display shows 1, 2, 3, and the loop leaves CurrentCycle at 3.
                            CurrentCycleStr = (CurrentCycle + 1).ToString();

                            DataAcquisitionChannelData ChannelDatas = new DataAcquisitionChannelData();
                            PhysicalQuantity phyquantity = PhysicalQuantity.Empty;

                            Step3 = true;
                            CurrentStepDescribtion = "Step 3."; 
                            // i is the flat row index into the first box's ChannelSetPointDatas
                            // and restarts each cycle. A TC channel with sub-channels uses one
                            // index per sub-channel; any other channel uses one index. For
                            // example, with TC, channel A with 3 sub-channels and channel B give
                            // 0, 1, 2 for A's sub-channels and 3 for B.
                            i = 0;
                            foreach (var Acquisitioninfo in BoardInfo.Channels)
                            {
                                if (Acquisitioninfo.SubChannelInfoList != null && Acquisitioninfo.SubChannelInfoList.Count > 0 && utype.IsTC())
                                {
                                    foreach (var subacquisitioninfo in Acquisitioninfo.SubChannelInfoList)
                                    {

                                        // Marks the row as testing, reads it, writes the value,
                                        // then clears the mark after 10 ms. All three updates go
                                        // through the dispatcher, so they appear on the grid after
                                        // this thread has moved on.
                                        SetCurrentSetPointDatasChannelState(true, i);
                                        //绑定自动采集
                                        object modelsubdata = GetCurrentMeasuringValue(subacquisitioninfo, true);
                                        phyquantity = PhysicalQuantity.Empty;
                                        // A reading arrives either wrapped in
                                        // DataAcquisitionChannelData or as a bare
                                        // PhysicalQuantity, and both are converted to
                                        // ToleranceUnit. With neither, the Value of
                                        // PhysicalQuantity.Empty is written.
                                        if (modelsubdata != null && modelsubdata is DataAcquisitionChannelData && (modelsubdata as DataAcquisitionChannelData).ChannelData != null)
                                        {
                                            ChannelDatas = modelsubdata as DataAcquisitionChannelData;
                                            phyquantity = ChannelDatas.ChannelData.ToOtherUnit(ToleranceUnit);
                                        }
                                        else if (modelsubdata != null && modelsubdata is PhysicalQuantity)
                                        {
                                            phyquantity = modelsubdata as PhysicalQuantity;
                                            phyquantity = phyquantity.ToOtherUnit(ToleranceUnit);
                                        }

                                        double value = phyquantity.Value;
                                        SetValueToSetPointDatas(value, i, true);
                                        System.Threading.Thread.Sleep(10);
                                        SetCurrentSetPointDatasChannelState(false, i);

                                        i++;
                                    }
                                }
                                else
                                {
                                    SetCurrentSetPointDatasChannelState(true, i);
                                    //绑定自动采集
                                    object modeldata = GetCurrentMeasuringValue(Acquisitioninfo, false);
                                    phyquantity = PhysicalQuantity.Empty;
                                    // Same handling as the sub-channel branch; for a null reading
                                    // the is checks are already false.
                                    if (modeldata is DataAcquisitionChannelData && (modeldata as DataAcquisitionChannelData).ChannelData != null)
                                    {
                                        ChannelDatas = modeldata as DataAcquisitionChannelData;
                                        phyquantity = ChannelDatas.ChannelData.ToOtherUnit(ToleranceUnit);
                                    }
                                    else if (modeldata is PhysicalQuantity)
                                    {
                                        phyquantity = modeldata as PhysicalQuantity;
                                        phyquantity = phyquantity.ToOtherUnit(ToleranceUnit);
                                    }

                                    double value = phyquantity.Value;
                                    SetValueToSetPointDatas(value, i, true);
                                    System.Threading.Thread.Sleep(10);
                                    SetCurrentSetPointDatasChannelState(false, i);
                                    i++;
                                }

                            }
                            // Incremented only after all rows of the cycle are queued.
                            // SetValueToSetPointDatas captured the cycle index when queuing, so
                            // those values still go to this cycle's slot.
                            CurrentCycle++;

                        }
                        Step3 = false;
                        // The button is enabled during step 4 and disabled again once
                        // SaveOnePointData returns.
                        BtnExecutionIsEnable = true;

                        isAppliedChannelReadingDelay = false;
                
                        Step4 = true;
                        CurrentStepDescribtion = "Step 4.";
                        // Saves the point once, after all cycles have been read.
                        SaveOnePointData();
                        Step4 = false;
                        BtnExecutionIsEnable = false;
                    }
                }
                // Normal end of the run; the finally block calls StopCalibration again.
                StopCalibration(false, true, false);
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // Other errors stop the run and are logged. A ThreadAbortException is caught
                // without action, and finally still runs.
                StopCalibration(false, true, false);
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                StopCalibration(false, true, false);
                BtnExecutionIsEnable = false;
                // Closes the chooser in case the run ended while SelectedDataAcquisitionBoard was
                // waiting on it.
                if (IsShowChoose) IsShowChoose = false;
            }
        }

        /// <summary>
        /// 设置试验数据到设定点
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="i">通道添加</param>
        private void SetValueToSetPointDatas(double value, int i, bool isCalculate)
        {
            // Queued to the thread pool and then posted to the WPF dispatcher so the collection
            // bound to the grid is only touched on the UI thread. Because of this the write runs
            // after the caller has moved on, so the cycle index is captured when it is queued,
            // and the value lands in the slot of the cycle in which it was read.
            int cycle = CurrentCycle;
            // Only box 0 of set point 0 is written, so i must be within that box's channel list.
            ThreadPool.QueueUserWorkItem((b) =>
            {
                // Installing a DispatcherSynchronizationContext on the pool thread makes the Post
                // below queue its lambda to the application dispatcher.
                System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                System.Threading.SynchronizationContext.Current.Post((pl) =>
                {
                    // Guards the ChannelCollectDatas index, so a captured cycle outside the
                    // configured cycles is discarded instead of indexing past the last cycle slot.
                    if (cycle < CurrentCalibrationItem.Cycles)
                    {
                        SetPointDatas[0].BoxSetPointDatas[0].ChannelSetPointDatas[i].ChannelCollectDatas[cycle].Value = value;
                        if (isCalculate)
                        {
                            // With isCalculate true, Calculate runs after every single reading, so
                            // derived results are refreshed as each value arrives.
                            SetPointDatas[0].Calculate();
                        }
                    }
                }, null);
            });
        }
        private void SetCurrentSetPointDatasChannelState(bool isTesting, int i)
        {
            // Same dispatcher path as SetValueToSetPointDatas, but the cycle is read when the post
            // runs, not captured at queue time. Once the last cycle has raised CurrentCycle to
            // Cycles, state changes still in the queue are dropped.
            ThreadPool.QueueUserWorkItem((b) =>
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                System.Threading.SynchronizationContext.Current.Post((pl) =>
                {
                    if (CurrentCycle < CurrentCalibrationItem.Cycles)
                    {
                        SetPointDatas[0].BoxSetPointDatas[0].ChannelSetPointDatas[i].IsTesting = isTesting;
                    }
                }, null);
            });
        }


        private bool InitStepState()
        {
            // Clears every step flag and the button, rebuilds the panels (which sets all readings
            // to NaN) and zeroes both the cycle count and its display. It returns true in every
            // case.
            Step3 = Step4 = Step2 = Step1 = false;
            BtnExecutionIsEnable = false;
            InitDUTTestPanel();

            this.CurrentCycle = 0;
            CurrentCycleStr = "0";

            return true;
        }

        #region 检查

        /// <summary>
        /// 校准点数据保存方法
        /// </summary>
        /// <param name="dutPanel"></param>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            JJF1098_2003_ChannelCollectDifference_TestData testdata = dutPanel.TestData as JJF1098_2003_ChannelCollectDifference_TestData;

            // Panels whose test data is another type are left unchanged.
            if (testdata == null) return;

            // Every panel receives the same SetPointDatas instance. Calculate then refreshes this
            // panel's results before its record data for dataType is set.
            testdata.TestItemOfChannelCollectDifference.SetPointDatas = SetPointDatas;
            //重新计算数据
            testdata.Calculate();

            dutPanel.SetCalRecordData(dataType);
        }

        /// <summary>
        /// Empty override: for this program, panel test data is not copied back into set point
        /// data.
        /// </summary>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
        }
        #endregion
    }
}
