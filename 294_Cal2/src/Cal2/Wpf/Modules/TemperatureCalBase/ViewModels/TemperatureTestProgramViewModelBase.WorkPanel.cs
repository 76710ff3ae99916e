/*
 * Holds the bindable state of the temperature work panel: the standard, DUT and cooling device
 * panels, the program status, and the text and flags for fluctuation, control deviation,
 * calibration direction and the current point, cycle and group. Every setter goes through
 * SetPropertyValue, and several treat its true result as a change and raise notifications for
 * properties derived from the new value. ProgramStatus carries the main logic: it logs each
 * status, refuses most transitions while stopping, and switches the start, stop and skip buttons,
 * the stop flag and manual temperature control. IsRunning and IsVerifyingChannel together drive
 * IsShowVerifyChannelButton.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase
    {
        #region Property
        /// <summary>
        /// Panel for the first standard temperature device.
        /// </summary>
        private StandardDeviceTestPanel _StandardTestDataPanel;
        /// <summary>
        /// 标准温度设备数据Panel
        /// </summary>
        public StandardDeviceTestPanel StandardTestDataPanel
        {
            get
            {
                return _StandardTestDataPanel;
            }
            set
            {
                SetPropertyValue(ref _StandardTestDataPanel, value, "StandardTestDataPanel");
            }
        }

        /// <summary>
        /// Second standard device panel, held separately from the first.
        /// </summary>
        private StandardDeviceTestPanel _StandardTestDataPanel2;
        /// <summary>
        /// 第二个标准温度设备数据Panel
        /// </summary>
        public StandardDeviceTestPanel StandardTestDataPanel2
        {
            get
            {
                return _StandardTestDataPanel2;
            }
            set
            {
                SetPropertyValue(ref _StandardTestDataPanel2, value, "StandardTestDataPanel2");
            }
        }

        /// <summary>
        /// 标准温度设备数据Panel列表
        /// </summary>
        public ObservableCollection<StandardDeviceTestPanel> StdTestPanelList
        {
            get
            {
                return _StdTestPanelList;
            }
            set
            {
                SetPropertyValue(ref _StdTestPanelList, value, "StdTestPanelList");
            }
        }

        /// <summary>
        /// 被检表测试信息
        /// </summary>
        public ObservableCollection<TemperatureDUTTestPanel> DUTTestPanelList
        {
            // The list every communication routine filters; a polling or verification task copies
            // its panels into its own list, so swapping this collection does not affect tasks
            // already started.
            get
            {
                return _DUTTestPanelList;
            }
            set
            {
                SetPropertyValue(ref _DUTTestPanelList, value, "DUTTestPanelList");
            }
        }

        /// <summary>
        /// Panel for the cooling device.
        /// </summary>
        private CoolDeviceTestPanel _CoolTestDataPanel;
        /// <summary>
        /// 冷却设备数据Panel
        /// </summary>
        public CoolDeviceTestPanel CoolTestDataPanel
        {
            get
            {
                return _CoolTestDataPanel;
            }
            set
            {
                SetPropertyValue(ref _CoolTestDataPanel, value, "CoolTestDataPanel");
            }
        }

        /// <summary>
        /// Backing field; the setter below decides whether a new status is accepted.
        /// </summary>
        private TemperatureTestProgramStatus _ProgramStatus;
        /// <summary>
        /// 温度试业程序状态
        /// </summary>
        /// <remarks>通常与按钮类的可用性有关</remarks>
        public new TemperatureTestProgramStatus ProgramStatus
        {
            get
            {
                return _ProgramStatus;
            }
            // This setter turns each assigned status into process-log entries, button states and
            // control flags.
            set
            {

                // Every status other than NoStartup is logged with its name before the Stopping
                // check, so a value rejected there is still logged.
                if (value != TemperatureTestProgramStatus.NoStartup) AddProcessInfo(CreateGeneralProcessInfo(value.Name, string.Format(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_ENTERNEWSTATUS"), value.Name)), true);
                // While Stopping, only Stopped, ProgramException, Finished or NoStartup is
                // accepted; setting Calibrating, for example, returns here, the status stays
                // Stopping and IsProgramCollectingDataStatus is not notified.
                if(_ProgramStatus == TemperatureTestProgramStatus.Stopping)
                {
                    if (value != TemperatureTestProgramStatus.Stopped
                    && value != TemperatureTestProgramStatus.ProgramException
                    && value != TemperatureTestProgramStatus.Finished
                    && value != TemperatureTestProgramStatus.NoStartup) return;
                }
                

                // Button and flag updates run only when the stored status actually changed;
                // assigning the same status again does none of them.
                if (SetPropertyValue(ref _ProgramStatus, value, "ProgramStatus"))
                {
                    // Running statuses show the stop button, and the finished group below shows
                    // the start button. Statuses in neither group, such as ProgramException or
                    // WaitTemperatureController, leave both buttons as they were.
                    if (_ProgramStatus == TemperatureTestProgramStatus.Initializing
                     || _ProgramStatus == TemperatureTestProgramStatus.Calibrating
                     || _ProgramStatus == TemperatureTestProgramStatus.Stopping)
                    {
                        StartButtonVisibility = Visibility.Collapsed;
                        StopButtonVisibility = Visibility.Visible;
                    }
                    else if (_ProgramStatus == TemperatureTestProgramStatus.Finished
                       || _ProgramStatus == TemperatureTestProgramStatus.Stopped
                       || _ProgramStatus == TemperatureTestProgramStatus.NoStartup)
                    {
                        StartButtonVisibility = Visibility.Visible;
                        StopButtonVisibility = Visibility.Collapsed;
                        // The skip-waiting button is hidden only for the finished group and is
                        // never shown by this setter.
                        SkipWaitingTimeVisibility = Visibility.Collapsed;
                    }

                    // True for every status but Stopping and Finished, Stopped included. The next
                    // line allows manual temperature control only while IsRunning holds and the
                    // status is not WaitTemperatureController, reading IsRunning as it stands at
                    // this moment.
                    IsStopCalibration = _ProgramStatus != TemperatureTestProgramStatus.Stopping && _ProgramStatus != TemperatureTestProgramStatus.Finished;

                    //启用程控查控制及控制偏差按钮可用（运行中且满足自身控制状态添加”等待温控自身控制完状态“）
                    CanManualControlTemperature = IsRunning && value != TemperatureTestProgramStatus.WaitTemperatureController;
                    // Refreshes the fluctuation display for the new status; any failure is
                    // swallowed so the status change itself still completes.
                    try
                    {
                        UpdateMeasuringFluctuation();
                        DispatcherSleeper.Sleep(0);
                    }
                    catch
                    {

                    }
                }
                // Raised whenever the setter gets past the Stopping check, changed or not, so
                // bindings on the derived status re-read it.
                RaisePropertyChanged(() => IsProgramCollectingDataStatus);
            }
        }

        /// <summary>
        /// 是否正在运行
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return _IsRunning;
            }
            set
            {
                // IsShowVerifyChannelButton is computed from IsRunning, so its change is announced
                // with it.
                if (SetPropertyValue(ref _IsRunning, value, "IsRunning"))
                    RaisePropertyChanged(() => IsShowVerifyChannelButton);
            }
        }

        /// <summary>
        /// The verify-channel button shows while the program neither runs nor verifies channels;
        /// programs that never verify channels override it with false.
        /// </summary>
        public virtual bool IsShowVerifyChannelButton
        {
            get { return !IsRunning && !IsVerifyingChannel; }
        }

        /// <summary>
        /// 是否正在自动校验通道
        /// </summary>
        public bool IsVerifyingChannel
        {
            get
            {
                return _IsVerifyingChannel;
            }
            set
            {
                // Same dependency as IsRunning: the verify-channel button is computed from this
                // flag too.
                if (SetPropertyValue(ref _IsVerifyingChannel, value, "IsVerifyingChannel"))
                    RaisePropertyChanged(() => IsShowVerifyChannelButton);
            }
        }

        /// <summary>
        /// True when the current set point needs no acquisition channels (every DUT is read by eye
        /// and the solution has no temperature sensor), so the channel devices are not checked.
        /// </summary>
        public bool IsNotNeedChannels { get; set; }

        private int _SelectedListViewTabIndex;
        /// <summary>
        /// 当前选中的ListView的Tab索引
        /// </summary>
        public int SelectedListViewTabIndex
        {
            get
            {
                return _SelectedListViewTabIndex;
            }
            set
            {
                SetPropertyValue(ref _SelectedListViewTabIndex, value, () => SelectedListViewTabIndex);
            }
        }

        /// <summary>
        /// 当前波动性
        /// </summary>
        public string CurrentFluctuation
        {
            // Fluctuation is kept twice, as display text here and as a number in
            // CurrentFluctuationValue; neither setter updates the other.
            get
            {
                return _CurrentFluctuation;
            }
            set
            {
                SetPropertyValue(ref _CurrentFluctuation, value, () => CurrentFluctuation);
            }
        }

        /// <summary>
        /// 当前波动性Value
        /// </summary>
        public double CurrentFluctuationValue
        {
            get
            {
                return _CurrentFluctuationValue;
            }
            set
            {
                SetPropertyValue(ref _CurrentFluctuationValue, value, () => CurrentFluctuationValue);
            }
        }

        /// <summary>
        /// 估计波动性上限指标
        /// </summary>
        public string CurrentFluctuationLimitStr
        {
            // Limit text shown beside the fluctuation; it is set independently of the measured
            // values.
            get { return _CurrentFluctuationLimitStr; }
            set { SetPropertyValue(ref _CurrentFluctuationLimitStr, value, () => CurrentFluctuationLimitStr); }
        }       

        /// <summary>
        /// 当前波动性计算耗时
        /// </summary>
        public string CurrentFluctuationLimitTime
        {
            get { return _CurrentFluctuationLimitTime; }
            set { SetPropertyValue(ref _CurrentFluctuationLimitTime, value, () => CurrentFluctuationLimitTime); }
        }

        /// <summary>
        /// 实际设定的温度值
        /// </summary>
        public string ReallySetTempearture
        {
            get
            {
                return _ReallySetTempearture;
            }
            set
            {
                SetPropertyValue(ref _ReallySetTempearture, value, () => ReallySetTempearture);
            }
        }

        /// <summary>
        /// Numeric control deviation; the text in CurrentControlDeviation is a separate field and
        /// is not updated from it.
        /// </summary>
        private double _CurrentControlDeviationValue;
        /// <summary>
        /// 当前控制偏差值
        /// </summary>
        public double CurrentControlDeviationValue
        {
            get
            {
                return _CurrentControlDeviationValue;
            }
            set
            {
                SetPropertyValue(ref _CurrentControlDeviationValue, value, () => CurrentControlDeviationValue);
            }
        }

        /// <summary>
        /// 当前控制偏差
        /// </summary>
        public string CurrentControlDeviation
        {
            get
            {
                return _CurrentControlDeviation;
            }
            set
            {
                SetPropertyValue(ref _CurrentControlDeviation, value, () => CurrentControlDeviation);
            }
        }

        private string _CurrentControlDeviationHistoryInfo;
        /// <summary>
        /// 当前控制偏差 距离最近5分钟内，默认取5个数据，最小值-最大值
        /// </summary>
        public string CurrentControlDeviationHistoryInfo
        {
            get
            {
                return _CurrentControlDeviationHistoryInfo;
            }
            set
            {
                SetPropertyValue(ref _CurrentControlDeviationHistoryInfo, value, () => CurrentControlDeviationHistoryInfo);
            }
        }

        /// <summary>
        /// Header text for the deviation history line.
        /// </summary>
        private string _CurrentControlDeviationHistoryInfoHeader;
        /// <summary>
        /// 当前控制偏差标题
        /// </summary>
        public string CurrentControlDeviationHistoryInfoHeader
        {
            get { return _CurrentControlDeviationHistoryInfoHeader; }
            set { SetPropertyValue(ref _CurrentControlDeviationHistoryInfoHeader, value, () => CurrentControlDeviationHistoryInfoHeader); }
        }

        /// <summary>
        /// 估计控制偏差上限指标
        /// </summary>
        public string CurrentControlDeviationLimitStr
        {
            get { return _CurrentControlDeviationLimitStr; }
            set { SetPropertyValue(ref _CurrentControlDeviationLimitStr, value, () => CurrentControlDeviationLimitStr); }
        }       

        /// <summary>
        /// 是否显示下端的控制偏差信息列表（如CurrentControlDeviationHistoryInfo等）
        /// </summary>
        public bool IsShowControlDeviationInfo
        {
            get { return _IsShowControlDeviationInfo; }
            set { SetPropertyValue(ref _IsShowControlDeviationInfo, value, () => IsShowControlDeviationInfo); }
        }

        /// <summary>
        /// Shows or hides the toggle for the deviation list whose visibility is
        /// IsShowControlDeviationInfo.
        /// </summary>
        private bool _IsShowControlDeviationToggleButton;
        /// <summary>
        /// 是否显示显示或隐藏下端的控制偏差信息列表切换按钮
        /// </summary>
        public bool IsShowControlDeviationToggleButton
        {
            get { return _IsShowControlDeviationToggleButton; }
            set { SetPropertyValue(ref _IsShowControlDeviationToggleButton, value, () => IsShowControlDeviationToggleButton); }
        }

        /// <summary>
        /// 正在过温
        /// </summary>
        public bool RunningOverTemperatureTest
        {
            // Over-temperature and cooling runs each have their own flag; nothing in these setters
            // keeps them mutually exclusive.
            get
            {
                return _RunningOverTemperatureTest;
            }
            set
            {
                SetPropertyValue(ref _RunningOverTemperatureTest, value, "RunningOverTemperatureTest");
            }

        }

        /// <summary>
        /// 正在降温
        /// </summary>
        public bool RunningCooling
        {
            get
            {
                return _RunningCooling;
            }
            set
            {
                SetPropertyValue(ref _RunningCooling, value, "RunningCooling");
            }

        }

        /// <summary>
        /// Set independently of the descending arrow and of IsAscCalibration, so both arrows can be
        /// on or off together.
        /// </summary>
        private bool _IsShowAscTemperatureArrow;
        /// <summary>
        /// 显示校准温度状态为升温指示箭头
        /// </summary>
        public bool IsShowAscTemperatureArrow
        {
            get
            {
                return _IsShowAscTemperatureArrow;
            }
            set
            {
                SetPropertyValue(ref _IsShowAscTemperatureArrow, value, "IsShowAscTemperatureArrow");
            }
        }

        private bool _IsShowDescTemperatureArrow;
        /// <summary>
        /// 显示校准温度状态为降温指示箭头
        /// </summary>
        public bool IsShowDescTemperatureArrow
        {
            get
            {
                return _IsShowDescTemperatureArrow;
            }
            set
            {
                SetPropertyValue(ref _IsShowDescTemperatureArrow, value, "IsShowDescTemperatureArrow");
            }
        }

        /// <summary>
        /// 当前项目文本信息
        /// </summary>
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
        /// 当前校准方向(升温、降温)
        /// </summary>
        public bool IsAscCalibration
        {
            get
            {
                return _IsAscCalibration;
            }
            set
            {
                if (SetPropertyValue(ref _IsAscCalibration, value, "IsAscCalibration"))
                {
                }
            }
        }

        /// <summary>
        /// 是否在改变跳闸点
        /// </summary>
        public bool IsChangingTripSetPoint
        {
            get
            {
                return _IsChangingTripSetPoint;
            }
            set
            {
                if (SetPropertyValue(ref _IsChangingTripSetPoint, value, "IsChangingTripSetPoint"))
                {
                }
            }
        }

        /// <summary>
        /// 当前点号（包含所有项目的所有点号，例如1,2,3,4,5,6,7,8,1,2...，而非CurrentSetPoint.Index这种跟项目相关的索引编号）
        /// </summary>
        public int PointIndex
        {
            get
            {
                return _PointIndex;
            }
            set
            {
                // Availability of the previous and next navigation depends on the point index, so
                // both are announced after each change; an unchanged index raises nothing.
                if (SetPropertyValue(ref _PointIndex, value, "PointIndex"))
                {
                    //设置导航按钮属性状态
                    RaisePropertyChanged("CanCalPreviousPoint");
                    RaisePropertyChanged("CanCalNextPoint");

                }

            }
        }

        /// <summary>
        /// 当前测试循环次数
        /// </summary>
        public int CurrentCycle
        {
            // Cycle count for display; changing it triggers no other notification.
            get
            {
                return _CurrentCycle;
            }
            set
            {
                SetPropertyValue(ref _CurrentCycle, value, "CurrentCycle");
            }
        }

        /// <summary>
        /// 当前测试组别索引（零基）
        /// </summary>
        public int CurrentGroupIndex
        {
            get
            {
                return _CurrentGroupIndex;
            }
            set
            {
                if (SetPropertyValue(ref _CurrentGroupIndex, value, () => CurrentGroupIndex))
                {
                    // The group text is rebuilt only when the index changes, with indexes below 1
                    // shown as 1: 0 and 1 both give group 1, and 3 gives group 3.
                    var index = CurrentGroupIndex < 1 ? 1 : CurrentGroupIndex;
                    this.CurrentGroupInfo = string.Format(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_GROUP_N"), index);
                }

            }
        }

        /// <summary>
        /// 当前组别信息
        /// </summary>
        public string CurrentGroupInfo
        {
            // Normally written by CurrentGroupIndex; a value set directly is replaced at the next
            // index change.
            get
            {
                return _CurrentGroupInfo;
            }
            set
            {
                SetPropertyValue(ref _CurrentGroupInfo, value, () => CurrentGroupInfo);
            }
        }

        /// <summary>
        /// 是否显示当前测试组别信息
        /// </summary>
        public bool IsShowTestGroupInfo
        {
            get
            {
                return _IsShowTestGroupInfo;
            }
            set
            {
                if (SetPropertyValue(ref _IsShowTestGroupInfo, value, () => IsShowTestGroupInfo))
                {
                }
            }
        }

        /// <summary>
        /// 是否显示当前测试项目信息
        /// </summary>
        public bool IsShowTestItemInfo
        {
            get
            {
                return _IsShowTestItemInfo;
            }
            set
            {
                if (SetPropertyValue(ref _IsShowTestItemInfo, value, () => IsShowTestItemInfo))
                {
                }
            }
        }
        #endregion

    }
}
