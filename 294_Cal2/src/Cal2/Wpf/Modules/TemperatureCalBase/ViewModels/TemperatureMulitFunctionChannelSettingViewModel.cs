/*
 * Backs a dialog that assigns the channels of a multiplexed data-acquisition device to the
 * standards, units under test and cold-junction entries of one subscribed test solution inside a
 * temperature calibration task. The constructor fills the DUT list, reads the tip setting and then
 * calls RecoverChannelConfig. That method resets the lists, decides which panels show, reads board
 * and channel data from the working switch, splits channels into available and occupied ones, and
 * moves saved assignments into SelectedChannels. Only when that read succeeds are the recognizer
 * panels loaded. BuildChannelProfile turns the current selection back into a
 * TemperatureSolutionChannelProfile, which Save checks for cold-junction conflicts and persists,
 * and which DownloadChannelConfig writes to the device. OK and Close close the view window and set
 * the smart-connection exit flag when the window is in that mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel;
using Cal2.Wpf.Modules.TemperatureCalBase.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Data.Common;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// Holds the dialog state: the end-info lists the user can bind to channels, the board list
    /// with available and occupied channels, the selected channels, and visibility flags that the
    /// view binds to.
    /// </summary>
    public class TemperatureMulitFunctionChannelSettingViewModel : ViewModel
    {
        #region 私有属性

        private string _Title;//设置通道Dialog 的标题
        private TemperatureTestProgramViewModelBase _TaskProgramViewModel;//温度通道分配窗口的ViewModel
        private TemperatureCalTask _CalibrationTask;//taskViewModel中的CalibrationTask
        private SubscribedTestSolutionDataView _SubscribedTestSolution;    //当前TS
        /// <summary>
        /// Set to true by RecoverChannelConfig when communication checks fail or no channel data
        /// comes back; the constructor reads it to decide whether to load the recognizer panels.
        /// </summary>
        private bool _ReadingChannelProfileError;//获取通道资料出错
        private bool _IsExitSmartConnectionBeforeCloseWindow; //是否退出自动联机模式
        private ConfigurableDevice _MultiplexChannelDevice;    //多功能板
        private bool _IsShowPowerSupplyOption;//是否显示专用切换 通用切换 的选择(默认不显示)
        private bool _IsShowDownChannelProfileButton;//是否显示读写按钮
        private bool _IsShowVerifyChannelButton;//是否显示“校验通道分配按钮”(只用于工具栏出现)
        private bool _IsShowStartSmartConnection;//是否显示"智能连接按钮"
        private bool _IsShowStopSmartConnection;//是否显示"退出智能联机模式"
        private bool _ClickedVerifyButton = false;  //是否点击了校验通道分配按钮
        private bool _IsShowTip;//是否显示通道设置提示
        private bool _IsShowRecognizerProfileTable;//是否显示仪器辨别器配置表

        //标准器、被检仪器的列表
        private ObservableCollection<EndInfoBase> _UUTList = new ObservableCollection<EndInfoBase>();
        /// <summary>
        /// Replaced with a new empty collection on every RecoverChannelConfig call and then filled
        /// on the dispatcher thread.
        /// </summary>
        private ObservableCollection<EndInfoBase> _StandardEndInfoList = new ObservableCollection<EndInfoBase>();
        /// <summary>
        /// Also replaced on every RecoverChannelConfig call; it holds at most one entry, built from
        /// the solution's coolend profile.
        /// </summary>
        private ObservableCollection<EndInfoBase> _CoolEndInfoList = new ObservableCollection<EndInfoBase>();

        /// <summary>
        /// Filled only when the task view model has the instrument recognizer enabled, with one
        /// entry per DUT test panel.
        /// </summary>
        private ObservableCollection<TemperatureDUTWebcamTestPanel> _UUTWebcamList = new ObservableCollection<TemperatureDUTWebcamTestPanel>();

        private bool _IsShowStandardList = false;//是否显示标准器列表(当存在标准器需要配置ConfigChannel的时候，显示)
        private bool _IsShowCoolList = false;//是否显示冷端补偿列表(当存在冷端配置需要配置Channel分配的时候，显示)
        private bool _IsShowDUTList = false;//是否显示被检仪器列表(当存在被检仪器列表的时候，显示)
        private bool _IsShowInstrumentPanel = false;//是否显示整个Tabcontrol（除去设备识别界面）

        /// <summary>
        /// Index 0 is the smart-connection tab; the SelectedTestIndex setter shows the start button
        /// only for that index.
        /// </summary>
        private int _SelectedTestIndex;//智能连接，工装对位 界面切换Tabcontrol

        private bool _IsShowAvailableChannel = true;  //是否显示列表 机箱通道、没有被占用的电流通道列表
        /// <summary>
        /// True is saved as PowerSupply 0 and false as 1, both in BuildChannelProfile and when a
        /// saved profile is restored.
        /// </summary>
        private bool _IsSecondaryBoxPowerSupply = true;//是否启用情箱供电模块
        /// <summary>
        /// RecoverChannelConfig adds one binding per board that reports at least one channel; each
        /// binding splits that board's channels into available and occupied lists.
        /// </summary>
        private ObservableCollection<DataAcquisitionBoardInfoBinding> _BoardInfoList = new ObservableCollection<DataAcquisitionBoardInfoBinding>();//多功能板模组列表(机箱连接)
        /// <summary>
        /// Filled from the saved profile by RecoverChannelConfig; BuildChannelProfile and Save read
        /// this list to produce and check the profile.
        /// </summary>
        private ObservableCollection<DataAcquisitionChannelInfoBinding> _SelectedChannels = new ObservableCollection<DataAcquisitionChannelInfoBinding>();//被选中的通道列表
        private ObservableCollection<ConfigurableDevice> _SelectedRecognizers = new ObservableCollection<ConfigurableDevice>();//仪器识别器列表
        #endregion

        #region 通用属性
        /// <summary>
        /// The three commands are created first in the constructor and call OK, Close and CloseTip.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CloseCommand { get; private set; }
        public IDelegateCommand CloseTipCommand { get; private set; }

        /// <summary>
        /// 窗口标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set
            {
                // The constructor sets the title to the localized board-settings text followed by
                // " - " and the solution name.
                SetPropertyValue(ref _Title, value, () => Title);
            }
        }

        /// <summary>
        /// 温度序列的ViewModel
        /// </summary>
        public TemperatureTestProgramViewModelBase TaskProgramViewModel
        {
            get { return _TaskProgramViewModel; }
        }

        /// <summary>
        /// taskViewModel中的CalibrationTask
        /// </summary>
        public TemperatureCalTask CalibrationTask
        {
            get { return _CalibrationTask; }
            // Taken from the task view model in the constructor; RecoverChannelConfig and Save
            // each check it for null and fall back to the solution's default profile or skip
            // saving the task.
            set { SetPropertyValue(ref _CalibrationTask, value, () => CalibrationTask); }
        }

        /// <summary>
        /// 当前TS
        /// </summary>
        public SubscribedTestSolutionDataView SubscribedTestSolution
        {
            get { return _SubscribedTestSolution; }
            set { SetPropertyValue(ref _SubscribedTestSolution, value, () => SubscribedTestSolution); }
        }

        /// <summary>
        /// 获取通道资料出错
        /// </summary>
        public bool ReadingChannelProfileError
        {
            get { return _ReadingChannelProfileError; }
            set { SetPropertyValue(ref _ReadingChannelProfileError, value, () => ReadingChannelProfileError); }
        }

        /// <summary>
        /// 是否退出自动联机模式
        /// </summary>
        public bool IsExitSmartConnectionBeforeCloseWindow
        {
            get { return _IsExitSmartConnectionBeforeCloseWindow; }
            set { SetPropertyValue(ref _IsExitSmartConnectionBeforeCloseWindow, value, () => IsExitSmartConnectionBeforeCloseWindow); }
        }

        /// <summary>
        /// 多功能板
        /// </summary>
        public ConfigurableDevice MultiplexChannelDevice
        {
            get { return _MultiplexChannelDevice; }
            set { SetPropertyValue(ref _MultiplexChannelDevice, value, () => MultiplexChannelDevice); }
        }

        /// <summary>
        /// 被检仪器列表
        /// </summary>
        public ObservableCollection<EndInfoBase> UUTList
        {
            get { return _UUTList; }
            set { SetPropertyValue(ref _UUTList, value, () => UUTList); }
        }

        /// <summary>
        /// 标准器列表
        /// </summary>
        public ObservableCollection<EndInfoBase> StandardEndInfoList
        {
            get { return _StandardEndInfoList; }
            set { SetPropertyValue(ref _StandardEndInfoList, value, () => StandardEndInfoList); }
        }

        /// <summary>
        /// Cool列表
        /// </summary>
        public ObservableCollection<EndInfoBase> CoolEndInfoList
        {
            get { return _CoolEndInfoList; }
            set { SetPropertyValue(ref _CoolEndInfoList, value, () => CoolEndInfoList); }
        }

        /// <summary>
        /// 标准器、被检仪器、冷端的全部列表
        /// </summary>
        public ObservableCollection<EndInfoBase> AllEndInfoList
        {
            // Builds a new collection on every read, with standards first, then units under test,
            // then cool entries; changes to the returned collection do not reach the three source
            // lists, and no change notice is raised for this property.
            get
            {
                ObservableCollection<EndInfoBase> endinfoList = new ObservableCollection<EndInfoBase>();
                if (StandardEndInfoList != null)
                {
                    // All() serves here only as a loop: the lambda always returns true, so every
                    // element is visited and added.
                    StandardEndInfoList.All(t => { endinfoList.Add(t); return true; });
                }
                if (UUTList != null)
                {
                    UUTList.All(t => { endinfoList.Add(t); return true; });
                }
                if (CoolEndInfoList != null)
                {
                    CoolEndInfoList.All(t => { endinfoList.Add(t); return true; });
                }
                return endinfoList;
            }
        }

        public ObservableCollection<TemperatureDUTWebcamTestPanel> UUTWebcamList
        {
            get { return _UUTWebcamList; }
            set { SetPropertyValue(ref _UUTWebcamList, value, () => UUTWebcamList); }
        }

        /// <summary>
        /// 是否显示标准器列表(当存在标准器需要配置ConfigChannel的时候，显示)
        /// </summary>
        public bool IsShowStandardList
        {
            get { return _IsShowStandardList; }
            set
            {
                SetPropertyValue(ref _IsShowStandardList, value, () => IsShowStandardList);
            }
        }

        /// <summary>
        /// 是否显示冷端补偿列表(当存在冷端配置需要配置Channel分配的时候，显示)
        /// </summary>
        public bool IsShowCoolList
        {
            get { return _IsShowCoolList; }
            set
            {
                // IsShowEachChannelCJCTypeConfig is derived from this flag, so its change notice
                // is raised only when the value really changed.
                if (SetPropertyValue(ref _IsShowCoolList, value, () => IsShowCoolList))
                    RaisePropertyChanged(() => IsShowEachChannelCJCTypeConfig);
            }
        }

        /// <summary>
        /// 是否显示每个通道的CJC类型配置
        /// </summary>
        public bool IsShowEachChannelCJCTypeConfig
        {
            // True only when the solution's coolend profile uses the senior CJC model and the cool
            // list is shown; only a change to IsShowCoolList raises a notice for it.
            get { return SubscribedTestSolution.CoolendProfile.IsSeniorCJCConfigModel && IsShowCoolList; }
        }

        /// <summary>
        /// 是否显示被检仪器列表(当存在被检仪器列表的时候，显示)
        /// </summary>
        public bool IsShowDUTList
        {
            get { return _IsShowDUTList; }
            set { SetPropertyValue(ref _IsShowDUTList, value, () => IsShowDUTList); }
        }

        /// <summary>
        /// 是否显示整个Tabcontrol（除去设备识别界面）
        /// </summary>
        public bool IsShowInstrumentPanel
        {
            get { return _IsShowInstrumentPanel; }
            set
            {
                SetPropertyValue(ref _IsShowInstrumentPanel, value, () => IsShowInstrumentPanel);
                // Hiding the instrument panel forces tab 1, and through the SelectedTestIndex
                // setter this also hides the start-smart-connection button.
                if (!value) SelectedTestIndex = 1;
            }
        }

        //多功能板---
        /// <summary>
        /// 是否显示列表 机箱通道、没有被占用的电流通道列表
        /// </summary>
        public bool IsShowAvailableChannel
        {
            get { return _IsShowAvailableChannel; }
            set { SetPropertyValue(ref _IsShowAvailableChannel, value, () => IsShowAvailableChannel); }
        }

        /// <summary>
        /// 是否启用情箱供电模块
        /// </summary>
        public bool IsSecondaryBoxPowerSupply
        {
            get { return _IsSecondaryBoxPowerSupply; }
            set { SetPropertyValue(ref _IsSecondaryBoxPowerSupply, value, () => IsSecondaryBoxPowerSupply); }
        }

        /// <summary>
        /// 是否显示专用 通用切换 的选择框
        /// </summary>
        public bool IsShowPowerSupplyOption
        {
            get { return _IsShowPowerSupplyOption; }
            set { SetPropertyValue(ref _IsShowPowerSupplyOption, value, () => IsShowPowerSupplyOption); }
        }

        /// <summary>
        /// 是否显示读写按钮
        /// </summary>
        public bool IsShowDownChannelProfileButton
        {
            get { return _IsShowDownChannelProfileButton; }
            set { SetPropertyValue(ref _IsShowDownChannelProfileButton, value, () => IsShowDownChannelProfileButton); }
        }

        /// <summary>
        /// 所有的多功能板模组列表(机箱连接)
        /// </summary>
        public ObservableCollection<DataAcquisitionBoardInfoBinding> BoardInfoList
        {
            get { return _BoardInfoList; }
            set { SetPropertyValue(ref _BoardInfoList, value, () => BoardInfoList); }
        }

        /// <summary>
        /// 所有勾选的多功能通道
        /// </summary>
        public ObservableCollection<DataAcquisitionChannelInfoBinding> SelectedChannels
        {
            get { return _SelectedChannels; }
            set { SetPropertyValue(ref _SelectedChannels, value, () => SelectedChannels); }
        }

        /// <summary>
        /// 所有勾选的设备识别器
        /// </summary>
        public ObservableCollection<ConfigurableDevice> SelectedRecognizers
        {
            get { return _SelectedRecognizers; }
            set { SetPropertyValue(ref _SelectedRecognizers, value, () => SelectedRecognizers); }
        }

        /// <summary>
        /// 是否显示“校验通道分配按钮”(只用于工具栏出现)
        /// </summary>
        public bool IsShowVerifyChannelButton
        {
            get { return _IsShowVerifyChannelButton; }
            set { SetPropertyValue(ref _IsShowVerifyChannelButton, value, () => IsShowVerifyChannelButton); }
        }

        /// <summary>
        /// 是否显示"智能连接按钮"
        /// </summary>
        public bool IsShowStartSmartConnection
        {
            get { return _IsShowStartSmartConnection; }
            set { SetPropertyValue(ref _IsShowStartSmartConnection, value, () => IsShowStartSmartConnection); }
        }

        /// <summary>
        /// 是否显示"退出智能联机模式"
        /// </summary>
        public bool IsShowStopSmartConnection
        {
            get { return _IsShowStopSmartConnection; }
            set { SetPropertyValue(ref _IsShowStopSmartConnection, value, () => IsShowStopSmartConnection); }
        }

        /// <summary>
        /// 是否点击了校验通道分配按钮
        /// </summary>
        public bool ClickedVerifyButton
        {
            get { return _ClickedVerifyButton; }
            set { SetPropertyValue(ref _ClickedVerifyButton, value, () => ClickedVerifyButton); }
        }

        /// <summary>
        /// 是否显示通道设置提示
        /// </summary>
        public bool IsShowTip
        {
            get { return _IsShowTip; }
            set { SetPropertyValue(ref _IsShowTip, value, () => IsShowTip); }
        }

        /// <summary>
        /// 是否启用通用REF跟通用CJC
        /// </summary>
        public bool IsEnableSharedREFAndCJC
        {
            // Read from the global settings on every access; no change notice is raised for it.
            get { return GlobalParam.Instance.IsEnableSharedREFAndCJC; }
        }

        /// <summary>
        /// 是否显示仪器辨别器配置表
        /// </summary>
        public bool IsShowRecognizerProfileTable
        {
            get { return _IsShowRecognizerProfileTable; }
            set { SetPropertyValue(ref _IsShowRecognizerProfileTable, value, () => IsShowRecognizerProfileTable); }
        }

        /// <summary>
        /// 智能连接，工装对位 界面切换Tabcontrol
        /// </summary>
        public int SelectedTestIndex
        {
            get { return _SelectedTestIndex; }
            set
            {
                SetPropertyValue(ref _SelectedTestIndex, value, () => SelectedTestIndex);
                // Index 0 shows the start button and any other index hides it;
                // RecoverChannelConfig and InitializeDUTWebcamTestPanel can override this
                // afterwards.
                IsShowStartSmartConnection = value == 0 ? true : false;
            }
        }


        #endregion

        #region 构造函数
        /// <summary>
        /// 温度序列通道配置的构造函数
        /// </summary>
        /// <param name="taskViewModel">温度序列的ViewModel</param>
        /// <param name="subscribedTestSolution">当前TS</param>
        /// <param name="isToolbarButton">是否工具栏按钮</param>
        public TemperatureMulitFunctionChannelSettingViewModel(TemperatureTestProgramViewModelBase taskViewModel, SubscribedTestSolutionDataView subscribedTestSolution, bool isToolbarButton)
        {
            // Commands are wired before any loading, so they exist even if the later loading logs
            // an error.
            this.OKCommand = new DelegateCommand(this.OK);
            this.CloseCommand = new DelegateCommand(this.Close);
            this.CloseTipCommand = new DelegateCommand(this.CloseTip);

            // Assigned to the field because the property has no setter; the methods below reach
            // the task view model through it.
            this._TaskProgramViewModel = taskViewModel;
            CalibrationTask = taskViewModel.CalibrationTask;
            TemperatureCalibrationItem SwitchItem = CalibrationTask.CalProfile.GetTestItem(TemperatureCalibrationItemType.Switch);

            SubscribedTestSolution = subscribedTestSolution;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_BOARDSETTINGS") + " - " + subscribedTestSolution.Name;
            // The verify-channel button appears only when the dialog was opened from the toolbar
            // and the task view model also allows it.
            IsShowVerifyChannelButton = isToolbarButton && taskViewModel.IsShowVerifyChannelButton;

            //初始化被检仪器配置Panel
            InitializeDUTList();
            // Any stored value other than "1" shows the tip; CloseTip writes "1" when the user
            // hides it.
            string value = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "CloseTempChannelTip");
            IsShowTip = value.Equals("1") ? false : true;

            //配置通道
            RecoverChannelConfig();
            // The RecoverChannelConfig call above runs after InitializeDUTList so that UUTList is
            // already filled when IsShowDUTList is computed; the recognizer panels load only when
            // no read error was flagged.
            if (!ReadingChannelProfileError)//加载通道配置成功
            {
                //初始化设备识别器配置
                InitializeDUTWebcamTestPanel();
            }
        }

        /// <summary>
        /// 初始化被检仪器候选配置列表
        /// </summary>
        private void InitializeDUTList()
        {
            // A fresh list is built on each call; a null or empty UUT list in the task leaves it
            // empty.
            UUTList = new ObservableCollection<EndInfoBase>();
            if (CalibrationTask.UUTList != null && CalibrationTask.UUTList.Count > 0)
            {
                // The switch item and the THMetrology item decide below which kinds of entries
                // each unit under test receives.
                TemperatureCalibrationItem SwitchItem = CalibrationTask.CalProfile.GetTestItem(TemperatureCalibrationItemType.Switch);
                TemperatureCalibrationItem DUTItem = CalibrationTask.CalProfile.GetTestItem(TemperatureCalibrationItemType.THMetrology);

                foreach (TemperatureUUTInfo UUTInfo in CalibrationTask.UUTList)
                {
                    // A plain DUT entry is added only when the task view model says this UUT needs
                    // a channel and the task either has no switch item or also has a THMetrology
                    // item, so a switch-only task adds entries only through the set-point loop
                    // below.
                    if (_TaskProgramViewModel.IsNeedConfigurationDUTChannel(UUTInfo)
                        && (SwitchItem == null || DUTItem != null))
                    {
                        //解析数字式温度变送器(比如变压器绕组，数字式的变压器绕组：TeletransmissionSignalType.Multiplexed)
                        if (UUTInfo is TransformerWindingThermometerInfo
                            && (UUTInfo as TransformerWindingThermometerInfo).SignalInfo.SignalType == TeletransmissionSignalType.Multiplexed)
                        {
                            // A multiplexed winding thermometer gets one entry per signal, and
                            // signals of type Thermometer are skipped; two analog signals plus one
                            // Thermometer signal give two entries.
                            foreach (var item in (UUTInfo as TransformerWindingThermometerInfo).SignalInfo.MultiplexedSignalInfoList)
                            {
                                if (item.SignalType == TeletransmissionSignalType.Thermometer)
                                {
                                    //数字信号输出的温度计，目前不需要做通道分配
                                    continue;
                                }
                                else
                                    UUTList.Add(new DUTEndInfo(UUTInfo, item));
                            }
                        }
                        else
                        {
                            // Every other qualifying UUT gets a single entry that carries no
                            // signal or point.
                            UUTList.Add(new DUTEndInfo(UUTInfo));
                        }
                    }

                    // With a switch item, the same UUT can gain one more entry per switch point
                    // whose config lists its UUT ID and whose test solution uses the same
                    // multi-channel device as this dialog's solution.
                    if (SwitchItem != null)
                    {
                        foreach (TemperatureSwitchCalPointInfo points in SwitchItem.Points)
                        {
                            // A point is skipped when it has no config entry, when the entry is
                            // null, or when the entry does not contain this UUT ID.
                            if (!SwitchItem.SetPointConfigDicts.ContainsKey(points.InnerID))
                                continue;
                            if (SwitchItem.SetPointConfigDicts[points.InnerID] == null)
                                continue;
                            if (!SwitchItem.SetPointConfigDicts[points.InnerID].Contains(UUTInfo.UUTID))
                                continue;
                            bool isSameDevice = false;
                            // A missing device or missing communication data throws
                            // ArgumentNullException; it is logged, and isSameDevice stays false so
                            // the point is skipped.
                            try
                            {
                                isSameDevice = IsEqualMultiChannelDeviceInstance(SubscribedTestSolution, points.SubscribedTestSolution);
                            }
                            catch (ArgumentNullException ex)
                            {
                                Cal2Logger.Instance.Exception(ex);
                            }
                            if (isSameDevice)
                            {
                                UUTList.Add(new DUTEndInfo(UUTInfo, points));
                            }
                        }
                    }
                }
            }
        }

        private void InitializeDUTWebcamTestPanel()
        {
            // Nothing changes when the recognizer is disabled; in that case the list and the
            // selected tab keep their earlier values.
            if (TaskProgramViewModel.EnableInstrumentRecognizer)
            {
                UUTWebcamList.Clear();
                foreach (var dutTestPanel in TaskProgramViewModel.DUTTestPanelList)
                {
                    // Each DUT test panel of the task view model is added through an as-cast to
                    // the webcam panel type.
                    TemperatureDUTWebcamTestPanel tempDUTWebcamTestPanel = dutTestPanel as TemperatureDUTWebcamTestPanel;
                    UUTWebcamList.Add(tempDUTWebcamTestPanel);
                }

                // The recognizer tab (1) opens when any panel is already entered; otherwise tab 0
                // opens, and its setter shows the start-smart-connection button.
                if (UUTWebcamList.Any(t => t.IsPanelEnter))
                    SelectedTestIndex = 1;
                else
                    SelectedTestIndex = 0;

                // The recognizer profile table shows only when at least one panel was added.
                IsShowRecognizerProfileTable = UUTWebcamList.Count > 0;
            }
        }

        /// <summary>
        /// 是否同一个设备实例
        /// </summary>
        /// <param name="currentSetPointTs">当前设定点TS</param>
        /// <param name="targetSetPointTs">被检设定点TS</param>
        /// <returns></returns>
        public bool IsEqualMultiChannelDeviceInstance(SubscribedTestSolutionDataView currentSetPointTs, SubscribedTestSolutionDataView targetSetPointTs)
        {
            // Two solutions share a device when device ID, communication mode and binding config
            // all match; if either device or its communication data is missing,
            // ArgumentNullException is thrown, which InitializeDUTList catches and logs.
            ConfigurableDevice currentSetPointDevice = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(currentSetPointTs.TestSolution, new Type[] { typeof(IMultiplexChannelSwitch), typeof(IMultiChannelTemperatureCollector) });
            // Both lookups use the same interface list, so the first switch or multi-channel
            // temperature collector found in each solution is compared.
            ConfigurableDevice targetSetPointDevice = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(targetSetPointTs.TestSolution, new Type[] { typeof(IMultiplexChannelSwitch), typeof(IMultiChannelTemperatureCollector) });

            if (currentSetPointDevice != null
                && currentSetPointDevice.CommInstance != null
                && currentSetPointDevice.CurrentCommunicationConfig != null
                && targetSetPointDevice != null
                && targetSetPointDevice.CommInstance != null
                && targetSetPointDevice.CurrentCommunicationConfig != null
                )
            {
                // All three values must match; the same DeviceID with a different
                // CommunicationMode gives false.
                if (currentSetPointDevice.CommInstance.DeviceID == targetSetPointDevice.CommInstance.DeviceID
                    && currentSetPointDevice.CurrentCommunicationConfig.CommunicationMode == targetSetPointDevice.CurrentCommunicationConfig.CommunicationMode
                    && currentSetPointDevice.CurrentCommunicationConfig.BindingConfigInfo == targetSetPointDevice.CurrentCommunicationConfig.BindingConfigInfo)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
                throw new ArgumentNullException();
        }
        #endregion

        #region 方法
        /// <summary>
        /// 还原机箱插板通道
        /// </summary>
        public void RecoverChannelConfig()
        {
            // Any exception in the steps below is logged and swallowed; the catch does not set the
            // error flag, so the flag keeps the value it had when the exception was thrown.
            try
            {
                // Flags and lists are reset first, so a repeated call starts from hidden panels
                // and empty standard, cool and selected-channel lists.
                ReadingChannelProfileError = false;

                StandardEndInfoList = new ObservableCollection<EndInfoBase>();
                CoolEndInfoList = new ObservableCollection<EndInfoBase>();
                SelectedChannels = new ObservableCollection<DataAcquisitionChannelInfoBinding>();
                // The reference configuration is reloaded before the visibility flags and the
                // cool-end entries are computed from the solution.
                SubscribedTestSolution.LoadReferenceConfig();
                IsShowDownChannelProfileButton = false;
                IsShowStandardList = false;
                IsShowCoolList = false;
                IsShowDUTList = false;
                IsShowPowerSupplyOption = false;
                //被检仪器与标准器
                if (_TaskProgramViewModel != null)
                {
                    // The DUT list shows only when InitializeDUTList produced at least one entry.
                    IsShowDUTList = UUTList.Count > 0;
                    IsShowStandardList = _TaskProgramViewModel.StdTestPanelList.Count(t => t.IsNeedConfigChannel) > 0;

                    bool enableTC = false; //强调被检温度计有热电偶 或者 标准器温度计有热电偶，才需要配置

                    // A thermocouple on either side turns on cold-junction handling: a standard
                    // panel marked IsTC, or a DUT panel whose UUT is TCInfo.
                    if (_TaskProgramViewModel.StdTestPanelList.Count(t => t.IsTC) > 0)
                    {
                        enableTC = true;
                    }
                    foreach (TemperatureDUTTestPanel temperatureDUTTestPanel in _TaskProgramViewModel.DUTTestPanelList)
                    {
                        if (temperatureDUTTestPanel.UUTInfo is TCInfo)
                        {
                            enableTC = true;
                            break;
                        }
                    }

                    // The cool list needs a thermocouple and a cool panel that needs a channel. It
                    // then shows when the inner coolend is disabled or the senior CJC model is on,
                    // so EnableInnerCoolend true with the senior model off keeps it hidden.
                    if (enableTC && _TaskProgramViewModel.CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        if (!_TaskProgramViewModel.CoolTestDataPanel.CoolendProfile.EnableInnerCoolend)
                        {
                            IsShowCoolList = true;
                        }
                        else if (_TaskProgramViewModel.CoolTestDataPanel.CoolendProfile.IsSeniorCJCConfigModel)
                        {
                            IsShowCoolList = true;
                        }
                    }
                }

                // Showing no list at all hides the whole panel, and that setter moves the tab to
                // index 1.
                IsShowInstrumentPanel = IsShowStandardList || IsShowCoolList || IsShowDUTList;

                // The end-info entries are created on the UI thread, since the view binds to these
                // collections.
                DispatcherInvoke(() =>
                {
                    if (IsShowStandardList)
                    {
                        if (_TaskProgramViewModel != null)
                        {
                            // With one standard panel its entry carries no index. With more,
                            // entries are numbered from 1 and panels without a reference are
                            // skipped, so panels [A, no reference, B] give A→1 and B→2.
                            int index = 0;
                            foreach (StandardDeviceTestPanel item in _TaskProgramViewModel.StdTestPanelList)
                            {
                                if (item.Reference == null)
                                    continue;
                                if (_TaskProgramViewModel.StdTestPanelList.Count == 1)
                                    StandardEndInfoList.Add(new StandardEndInfo(item.Reference));
                                else if (_TaskProgramViewModel.StdTestPanelList.Count > 1)
                                    StandardEndInfoList.Add(new StandardEndInfo(item.Reference, index += 1));
                            }
                        }
                    }
                    // The single cool entry wraps the solution's coolend profile.
                    if (IsShowCoolList)
                        CoolEndInfoList.Add(new CoolEndInfo(SubscribedTestSolution.CoolendProfile));
                });//处理界面产生对象

                //寻找工作切换器，读写通道资料
                MultiplexChannelDevice = _TaskProgramViewModel.GetMyWorkingMultiSwitch();
                // FixedChannelProfile on the switch's reader decides whether communication is
                // verified before the channel data is read.
                IGetDataAcquisitionChannelProfile CommInstance = MultiplexChannelDevice.CommInstance as IGetDataAcquisitionChannelProfile;
                List<DataAcquisitionBoardInfo> dataAcquisitionBoardInfoList = null; ;

                if (!CommInstance.FixedChannelProfile)//自动连接切换器
                {
                    // errorReason collects detail from the verification calls, but the message box
                    // below shows only a fixed localized text.
                    StringBuilder errorReason = new StringBuilder();
                    // The collector is verified first. The switch is verified only when there is
                    // no collector or the collector passed, so at most one failure sets the flag.
                    if (_TaskProgramViewModel.WorkingMultiChannelTemperatureCollector != null && !_TaskProgramViewModel.VerifyShareDeviceCommunication(MultiplexChannelDevice, _TaskProgramViewModel.InitializeMultiChannelTemperatureCollector, errorReason))
                    {
                        ReadingChannelProfileError = true;
                    }
                    else if (_TaskProgramViewModel.WorkingMultiplexChannelSwitch != null && !_TaskProgramViewModel.VerifyShareDeviceCommunication(MultiplexChannelDevice, _TaskProgramViewModel.InitializeWorkingMultiplexChannelSwitch, errorReason))
                    {
                        ReadingChannelProfileError = true;
                    }

                    // With a collector, the switch's smart-connection mode is closed before the
                    // read; a failed close also counts as a read error.
                    if (_TaskProgramViewModel.WorkingMultiChannelTemperatureCollector != null)
                    {
                        if (!ExitSmartConnectionMode())
                        {
                            ReadingChannelProfileError = true;
                        }
                    }

                    // On error the message is shown on the UI thread and the method returns early,
                    // leaving boards and selections empty; the constructor then skips the
                    // recognizer panels.
                    if (ReadingChannelProfileError)
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowError(MultiplexChannelDevice.DeviceNameWithSequenceNumber, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_OBTAIN_CHANNEL_CONFIG_MSG"));
                        });
                        return;
                    }

                    // Reading happens only after all checks above have passed.
                    dataAcquisitionBoardInfoList = _TaskProgramViewModel.GetMultiplexChannelDeviceChannelProfile();
                }
                else//固定通道配置，直接获取通道资料
                {
                    // A fixed profile is read directly, with no communication check and no exit
                    // from smart-connection mode.
                    dataAcquisitionBoardInfoList = _TaskProgramViewModel.GetMultiplexChannelDeviceChannelProfile();
                }

                // Only a null result is an error; an empty list passes this check and simply
                // yields no boards.
                if (dataAcquisitionBoardInfoList == null)
                {
                    ReadingChannelProfileError = true;
                    return;//没有获取到通道资料
                }

                // The download button shows only when the device can accept a written channel
                // profile.
                ISetDataAcquisitionChannelProfile MultiSwitchChannelProfile = MultiplexChannelDevice.CommInstance as ISetDataAcquisitionChannelProfile;
                if (MultiSwitchChannelProfile != null)
                {
                    IsShowDownChannelProfileButton = true;
                }

                // This runs after IsShowInstrumentPanel may have moved to tab 1 and hidden the
                // start button, so a device with smart connection shows the start button again.
                ISmartConnection SmartConnection = MultiplexChannelDevice.CommInstance as ISmartConnection;
                if (SmartConnection != null)
                {
                    IsShowStartSmartConnection = true; IsShowStopSmartConnection = false;
                }

                //获得已被其他TS占用的通道
                List<DataAcquisitionChannelInfo> existedItems = new List<DataAcquisitionChannelInfo>();
                // With no task view model the occupied list stays empty, and every channel counts
                // as available.
                if (_TaskProgramViewModel != null)
                    existedItems = SharingDeviceManager.Instance.FindOccupiedChannels(MultiplexChannelDevice, dataAcquisitionBoardInfoList, _TaskProgramViewModel);

                if (dataAcquisitionBoardInfoList != null && dataAcquisitionBoardInfoList.Count > 0)
                {
                    // The power-supply choice shows only when a secondary-box board is present and
                    // the calibration task's UUT type is the temperature transmitter type.
                    IsShowPowerSupplyOption = dataAcquisitionBoardInfoList.Exists(t => t.BoardType == DataAcquisitionBoardType.SecondaryBox) && _TaskProgramViewModel.CalibrationTask.UUTType.UUTTypeID == UUTTypeConstant.T_TRANSMITTER;

                    foreach (DataAcquisitionBoardInfo boardInfo in dataAcquisitionBoardInfoList)
                    {
                        DataAcquisitionBoardInfoBinding boardInfoBinding = new DataAcquisitionBoardInfoBinding(boardInfo);
                        if (boardInfo.Channels != null && boardInfo.Channels.Count > 0)
                        {
                            // A board binding is added only when its channel list is non-null and
                            // non-empty; boards without channels never reach BoardInfoList.
                            int count = 0;
                            foreach (DataAcquisitionChannelInfo channelInfo in boardInfo.Channels)
                            {
                                count++;
                                DataAcquisitionChannelInfoBinding channelInfoBinding = new DataAcquisitionChannelInfoBinding(channelInfo);
                                // Sub-channels are wrapped into bindings so BuildChannelProfile
                                // can later read each one's associated end info.
                                if (channelInfo.SubChannelInfoList != null && channelInfo.SubChannelInfoList.Count > 0)
                                {
                                    foreach (DataAcquisitionSubChannelInfo subChannelInfo in channelInfo.SubChannelInfoList)
                                    {
                                        DataAcquisitionSubChannelInfoBinding subChannelInfoBind = new DataAcquisitionSubChannelInfoBinding(subChannelInfo);
                                        channelInfoBinding.SubChannelInfoList.Add(subChannelInfoBind);
                                    }
                                }
                                // A channel counts as occupied when the occupied list holds the
                                // same board number and channel number; board 2 channel 5 found
                                // there goes to OccupiedChannels with its shared flag copied.
                                DataAcquisitionChannelInfo occupyItem = existedItems.Where(t => t.BoardInfo.BoardNumber == channelInfoBinding.ChannelInfo.BoardInfo.BoardNumber && t.ChannelNumber == channelInfoBinding.ChannelInfo.ChannelNumber).FirstOrDefault();
                                if (occupyItem == null)//可用通道
                                {
                                    boardInfoBinding.AvaiableChannels.Add(channelInfoBinding);
                                }
                                else
                                {
                                    channelInfoBinding.IsSharedChannel = occupyItem.IsSharedChannel;
                                    boardInfoBinding.OccupiedChannels.Add(channelInfoBinding);
                                }
                            }

                            if (count > 0)
                                BoardInfoList.Add(boardInfoBinding);
                        }
                    }
                }

                // The saved profile comes from the task, keyed by solution ID and device ID, or
                // from the solution's default when there is no task.
                TemperatureSolutionChannelProfile ChannelProfile = null;
                if (CalibrationTask != null)
                {
                    ChannelProfile = CalibrationTask.GetChannelProfile(SubscribedTestSolution.SolutionID, MultiplexChannelDevice.CommInstance.DeviceID);
                }
                else
                {
                    ChannelProfile = SubscribedTestSolution.DefaultChannelProfile;
                }

                if (ChannelProfile != null)
                {
                    //专用 通用切换 的选择框
                    IsSecondaryBoxPowerSupply = ChannelProfile.PowerSupply == 0 ? true : false;

                    // Each saved channel goes back to the first board of the same type and number
                    // whose available list has that channel number. Channels now occupied by other
                    // solutions, or no longer reported, are not restored.
                    if (ChannelProfile.AllChannels != null && ChannelProfile.AllChannels.Count > 0 &&
                        BoardInfoList != null && BoardInfoList.Count > 0)
                    {
                        foreach (DataAcquisitionChannelProfile channelProfile in ChannelProfile.AllChannels)
                        {
                            foreach (DataAcquisitionBoardInfoBinding boardInfoBinding in BoardInfoList)
                            {
                                if (boardInfoBinding.AvaiableChannels != null && boardInfoBinding.AvaiableChannels.Count > 0)
                                {
                                    if (boardInfoBinding.BoardInfo.BoardType == channelProfile.BoardType
                                        && boardInfoBinding.BoardInfo.BoardNumber == channelProfile.BoardNumber)
                                    {
                                        DataAcquisitionChannelInfoBinding ChannelInfoBinding = boardInfoBinding.AvaiableChannels.Where(t => t.ChannelInfo.ChannelNumber == channelProfile.ChannelNumber).FirstOrDefault();
                                        if (ChannelInfoBinding != null)
                                        {
                                            // Moving the binding out of the available list keeps a
                                            // channel from appearing both as available and as
                                            // selected.
                                            boardInfoBinding.AvaiableChannels.Remove(ChannelInfoBinding);
                                            //冷端补偿类型
                                            if (SubscribedTestSolution.CoolendProfile.CJCTypeList.Any(t => t.ID == channelProfile.SelectedCJCType.ID))
                                                ChannelInfoBinding.SelectedCJCType = SubscribedTestSolution.CoolendProfile.CJCTypeList.FirstOrDefault(t => t.ID == channelProfile.SelectedCJCType.ID);
                                            else ChannelInfoBinding.SelectedCJCType = SubscribedTestSolution.CoolendProfile.CJCTypeList.FirstOrDefault();

                                            SelectedChannels.Add(ChannelInfoBinding);

                                            // The break ends the board search once a match is
                                            // found, so each saved channel is placed at most once.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 解除切换器的联机模式
        /// </summary>
        /// <returns></returns>
        public bool ExitSmartConnectionMode()
        {
            // Called by RecoverChannelConfig when a collector is present. It returns true when
            // there is nothing to close, meaning the switch has no communication capability or no
            // smart-connection support.
            ConfigurableDevice multiSwitchDevice = TaskProgramViewModel.GetMyWorkingMultiSwitch();
            if (!TaskProgramViewModel.HasCommunicationCapability(multiSwitchDevice))
                return true;

            ISmartConnection smartConnection = multiSwitchDevice.CommInstance as ISmartConnection;
            if (smartConnection == null)
                return true;

            ISmartConnection ISmartConnection = multiSwitchDevice.CommInstance as ISmartConnection;
            if (ISmartConnection != null)//切换器设备存在智能联机模式的
            {
                // Otherwise the result of closing the smart connection on the device is returned.
                return smartConnection.CloseSmartConnection();
            }
            else
                return true;
        }

        /// <summary>
        /// 下载切换器通道配置
        /// </summary>
        /// <returns> 配置成功结果 </returns>
        public bool DownloadChannelConfig()
        {
            //寻找工作切换器，读写通道资料
            MultiplexChannelDevice = _TaskProgramViewModel.GetMyWorkingMultiSwitch();
            // A device that cannot accept a channel profile makes this method return false without
            // touching the task view model.
            ISetDataAcquisitionChannelProfile CommInstance = MultiplexChannelDevice.CommInstance as ISetDataAcquisitionChannelProfile;
            if (CommInstance != null)
            {
                StringBuilder errorReason = new StringBuilder();
                // The profile is built from the current dialog state and applied to the current
                // set-point config before WriteChannelProfile runs; the write result is returned.
                _TaskProgramViewModel.RecoverCurrentSetPointChannelConfig(BuildChannelProfile());//只管配置机箱通道资料
                return _TaskProgramViewModel.WriteChannelProfile();
            }

            return false;
        }

        /// <summary>
        /// 封装通道分配界面到TemperatureSolutionChannelProfile对象
        /// </summary>
        /// <returns></returns>
        private TemperatureSolutionChannelProfile BuildChannelProfile()
        {
            // Creates one channel record per selected channel, copying board number, serial
            // number, board type, channel number, the associated instrument, the CJC type and any
            // sub-channels.
            TemperatureSolutionChannelProfile channelProfile = new TemperatureSolutionChannelProfile();
            channelProfile.DataAcquisitionDeviceSystemID = MultiplexChannelDevice.CommInstance.DeviceID;
            // Uses the same mapping that RecoverChannelConfig reads back: secondary-box supply is
            // 0 and any other choice is 1.
            channelProfile.PowerSupply = (Byte)(IsSecondaryBoxPowerSupply ? 0 : 1);
            if (SelectedChannels != null && SelectedChannels.Count > 0)
            {
                foreach (DataAcquisitionChannelInfoBinding channelInfoBinding in SelectedChannels)
                {
                    DataAcquisitionChannelProfile profile = new DataAcquisitionChannelProfile();
                    profile.BoardNumber = channelInfoBinding.ChannelInfo.BoardInfo.BoardNumber;
                    profile.BoardSerialNumber = channelInfoBinding.ChannelInfo.BoardInfo.SerialNumber;
                    profile.BoardType = channelInfoBinding.ChannelInfo.BoardInfo.BoardType;
                    profile.ChannelNumber = channelInfoBinding.ChannelInfo.ChannelNumber;
                    // The associated end info passes through EndInfoBase.CreatInstance before it
                    // is stored in the profile.
                    profile.AssociateInstrument = EndInfoBase.CreatInstance(channelInfoBinding.AssociatedEndInfo);
                    profile.SubChannelProfile = new List<DataAcquisitionSubChannelProfile>();

                    profile.SelectedCJCType = channelInfoBinding.SelectedCJCType;

                    if (channelInfoBinding.SubChannelInfoList != null && channelInfoBinding.SubChannelInfoList.Count > 0)
                    {
                        foreach (DataAcquisitionSubChannelInfoBinding item in channelInfoBinding.SubChannelInfoList)
                        {
                            DataAcquisitionSubChannelProfile subprofile = new DataAcquisitionSubChannelProfile();
                            // Each sub-channel records its parent channel number, so the hierarchy
                            // survives the flat profile structure.
                            subprofile.ParentChannelNumber = item.ChannelInfo.ParentChannelInfo.ChannelNumber;
                            subprofile.ChannelNumber = item.ChannelInfo.ChannelNumber;
                            subprofile.AssociateInstrument = EndInfoBase.CreatInstance(item.AssociatedEndInfo);
                            profile.SubChannelProfile.Add(subprofile);
                        }
                    }

                    channelProfile.AllChannels.Add(profile);
                }
            }

            // With the recognizer enabled, each recognizer whose DUT name is neither empty nor
            // "---" adds a mapping from its serial number to that DUT name.
            if (TaskProgramViewModel.EnableInstrumentRecognizer)
            {
                foreach (RecognizerInfo item in TaskProgramViewModel.WorkingInstrumentRecognizerList)
                {
                    if (string.IsNullOrEmpty(item.DUTName) || item.DUTName == "---")
                        continue;
                    channelProfile.RecognizerChannelProfiles.Add(item.DeviceSN, item.DUTName);
                }
            }
            return channelProfile;
        }

        /// <summary>
        /// 确定保存并退出
        /// </summary>
        public void OK()
        {
            // The window closes only after a successful save; a rejected or failed save keeps the
            // dialog open.
            if (Save())
            {
                var window = this.MyViewWindow as TemperatureMulitFunctionChannelSettingView;
                // The smart-connection exit flag is set before Close(true), so it is already set
                // when the window closes.
                if (window.IsSmartConnectionMode)
                    IsExitSmartConnectionBeforeCloseWindow = true;
                window.Close(true);
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public bool Save()
        {
            //保存配置到设定点TS
            TemperatureSolutionChannelProfile channelProfile = BuildChannelProfile();

            // Collects descriptions of thermocouple channels that lack hardware cold-junction
            // compensation. Channels with no end info, non-thermocouple standards and
            // non-thermocouple DUTs are skipped; cool entries are still checked.
            List<string> numbers = new List<string>();
            foreach (DataAcquisitionChannelInfoBinding item in SelectedChannels)
            {
                if (item.AssociatedEndInfo == null)
                    continue;
                if (item.AssociatedEndInfo is StandardEndInfo && !(item.AssociatedEndInfo as StandardEndInfo).IsTC) //排除掉非热电偶
                    continue;
                if (item.AssociatedEndInfo is DUTEndInfo && !((item.AssociatedEndInfo as DUTEndInfo).DUTInfo is TCInfo)) //排除掉非热电偶
                    continue;
                // In senior mode a channel is flagged only when it lacks auto compensation and
                // InnerCJC is selected for it; with auto inner coolend it is flagged whenever it
                // lacks auto compensation; otherwise no channel is flagged.
                if (SubscribedTestSolution.CoolendProfile.IsSeniorCJCConfigModel)
                {
                    if (!item.ChannelInfo.HasAutoColdJunctionCompensation
                        && item.SelectedCJCType.Type == CJCType.InnerCJC)
                        numbers.Add(item.ChannelInfo.Description);
                }
                else if (SubscribedTestSolution.CoolendProfile.EnabledAutoInnerCoolend)
                {
                    if (!item.ChannelInfo.HasAutoColdJunctionCompensation)
                        numbers.Add(item.ChannelInfo.Description);
                }
            }
            // For example, a thermocouple DUT on channel "CH3" with no auto compensation and
            // InnerCJC in senior mode is listed here; the warning names it and the save stops
            // before anything is stored.
            if (numbers != null && numbers.Count > 0)
            {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                    string.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_TEMP_CJC_MODE_ENABLE_AUTO_INNER"), string.Join(",", numbers)));
                return false;
            }

            bool Result = false;
            // The task is saved first; if that fails the method returns false before the
            // solution's default profile is changed.
            if (CalibrationTask != null)
            {
                CalibrationTask.SetChannelProfile(SubscribedTestSolution.SolutionID, channelProfile);
                Result = CalibrationTaskDataDAO.Save(CalibrationTask);
                if (!Result) return false;
            }

            // The in-memory default is updated even when there is no task, so the next
            // RecoverChannelConfig without a task restores this selection.
            SubscribedTestSolution.DefaultChannelProfile = channelProfile;

            // The subscription is reloaded by ID, its reference XML is rebuilt from the solution
            // (now holding the new default profile) and copied back, and it is stamped with the
            // current time and the login user.
            TestSolutionSubScription MyTestSolutionSubScription = TestSolutionSubScriptionDAO.GetTestSolutionSubScription(SubscribedTestSolution.SubScriptionID);
            if (MyTestSolutionSubScription != null)
            {
                MyTestSolutionSubScription.ReferenceConfigXML = SubscribedTestSolution.BuildReferenceConfigXML();
                SubscribedTestSolution.ReferenceConfigXML = MyTestSolutionSubScription.ReferenceConfigXML;
                MyTestSolutionSubScription.UpdateDate = DateTime.Now;
                IApp app = System.Windows.Application.Current as IApp;
                MyTestSolutionSubScription.Operator = app.LoginUser;
            }
            // The overall result is whatever the subscription save returns.
            return TestSolutionSubScriptionDAO.Save(MyTestSolutionSubScription);
        }

        /// <summary>
        /// 取消退出
        /// </summary>
        public void Close()
        {
            // Same smart-connection handling as OK, but the window closes with false and nothing
            // is saved.
            var window = this.MyViewWindow as TemperatureMulitFunctionChannelSettingView;
            if (window.IsSmartConnectionMode)
                IsExitSmartConnectionBeforeCloseWindow = true;
            window.Close(false);
        }

        public void CloseTip()
        {
            // Toggles the tip and stores "1" when it is hidden and "0" when it is shown; the
            // constructor hides the tip only for "1".
            IsShowTip = !IsShowTip;
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "CloseTempChannelTip", IsShowTip ? "0" : "1");
        }

        #endregion
    }
}
