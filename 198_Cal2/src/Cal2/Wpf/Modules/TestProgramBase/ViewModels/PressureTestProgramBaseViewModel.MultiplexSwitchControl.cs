/*
 * Manages the pressure multiplex switches of a pressure test program: it picks which switches are
 * in use, opens and initializes them in parallel, and routes each UUT panel to its switch channel.
 * It also configures and reads BELLEMEX switch modes, drives the pilot lamps and shuts the
 * switches down. InitializePressureMultiplexSwitch calls LoadWorkingPressureMultiplexSwitchs to
 * fill WorkingPressureMultiplexSwitchList before opening devices, and most later operations work
 * on that list. SetPressureMultiplexSwitchChannel keeps the active switch in
 * CurrentWorkingPressureMultiplexSwitch, and StopPressureMultiplexSwitch clears it so the next
 * channel switch starts fresh. The rest of the file holds view-bound state for the window title
 * and the adjustment flags.
 */
using Cal2.Core.Extensions;
using Cal2.Device.Base;
using Cal2.Device.Base.Exceptions;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// 压力测试基础类
    /// </summary>
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        #region 属性
        public bool IsShowPressureMultiplexSwitchPanel
        {
            get
            {
                return this._IsShowPressureMultiplexSwitchPanel;
            }
            set
            {
                // The property name is passed as a string, so renaming the property also needs
                // this literal changed or bindings will not refresh.
                base.SetPropertyValue<bool>(ref _IsShowPressureMultiplexSwitchPanel, value, "IsShowPressureMultiplexSwitchPanel");
            }
        }

        /// <summary>
        /// 是否显示PJB通道等待时间按钮
        /// </summary>
        public bool IsShowBELLEMEXChannelDelayButtton
        {
            get
            {
                return this._IsShowBELLEMEXChannelDelayButtton;
            }
            set
            {
                base.SetPropertyValue<bool>(ref _IsShowBELLEMEXChannelDelayButtton, value, () => IsShowBELLEMEXChannelDelayButtton);
            }
        }

        /// <summary>
        /// PJB控制器通道等待时间
        /// </summary>
        public double PJBCHCollectDelayTime
        {
            get
            {
                // When switches are used without automatic channel selection, the global BELLEMEX delay
                // applies. Otherwise the multimeter profile's delay is used, or 1 when there is no
                // configuration or profile.
                return !this.IsShowMultiplexSwitchWithoutAutoChannel ? (TestConfiguration != null && TestConfiguration.MultimeterDataCollectProfile != null ? TestConfiguration.MultimeterDataCollectProfile.CollectDelayTime : 1) : GlobalParam.Instance.BELLEMEXDelayBeforeCollecting;
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Rebuilds WorkingPressureMultiplexSwitchList from scratch on every call, so stale entries
        /// from an earlier configuration never survive.
        /// </summary>
        protected virtual void LoadWorkingPressureMultiplexSwitchs()
        {
            WorkingPressureMultiplexSwitchList = new List<ConfigurableDevice>();
            var configDevice = AllPressureMultiplexSwitchs.FirstOrDefault();
            // Because && binds tighter than ||, the first switch alone is used when channel
            // switching is off, or when that switch reports its channel count itself. If
            // AllPressureMultiplexSwitchs is empty, configDevice is null and a single null entry
            // is added, which the null check in the parallel initialization then skips.
            if (!IsUsingPressureMultiplexSwitchChannel() || configDevice?.CommInstance is IPressureSwitchOfChannelCount && (configDevice.CommInstance as IPressureSwitchOfChannelCount).IsAutoGetChannelCount)
            {
                WorkingPressureMultiplexSwitchList.Add(configDevice);
                return;
            }

            // Otherwise each panel is matched to the switch whose HostDeviceIndex equals the
            // panel's DeviceIndex, keeping first-seen order. For example, panels with DeviceIndex
            // 1, 1, 2 give the list [switch of host 1, switch of host 2], and panels with no
            // matching switch add nothing.
            foreach (var dutPanel in UUTTestPanels)
            {
                var pressureMultiplexSwitch = AllPressureMultiplexSwitchs.FirstOrDefault(t => t.CurrentCommunicationConfig.HostDeviceIndex == dutPanel.DeviceIndex);
                if(pressureMultiplexSwitch == null)
                    continue;
                if (WorkingPressureMultiplexSwitchList.Contains(pressureMultiplexSwitch))
                    continue;
                WorkingPressureMultiplexSwitchList.Add(pressureMultiplexSwitch);
            }
        }

        /// <summary>
        /// 初始化压力多通道开关
        /// </summary>
        /// <returns></returns>
        protected virtual bool InitializePressureMultiplexSwitch()
        {
            // With no working switch there is nothing to initialize, which counts as success
            // rather than failure.
            if (WorkingPressureMultiplexSwitch == null)
                return true;
            // Reloading all switches first means LoadWorkingPressureMultiplexSwitchs picks from an
            // up-to-date set when channel switching is off.
            if (!IsUsingPressureMultiplexSwitchChannel())
                LoadAllPressureMultiplexSwitchs();
            LoadWorkingPressureMultiplexSwitchs();
            //初始化压力多通道开关
            try
            {
                // One argument object is built here and passed to every switch's InitializeDevice
                // call below.
                var args = new DeviceInitializationArgument
                {
                    UUTType = this.TestConfiguration.UUTType,
                    InterfaceTypes = new List<Type> { typeof(IPressureMultiplexSwitch) },
                    IsAllowMultiplexSwitchMode = NeedToMultiplexSwitchMode
                };
                // When the same device serves as both the multimeter and the pressure switch, it
                // is also initialized as a multimeter at the profile's sampling rate.
                var eleSwitch = GetWorkingMultimeter();
                if (eleSwitch != null && WorkingPressureMultiplexSwitch == eleSwitch && TestConfiguration.MultimeterDataCollectProfile != null)
                {
                    args.InterfaceTypes.Add(typeof(IMultimeter));
                    args.MultimeterRate = TestConfiguration.MultimeterDataCollectProfile.Rate;
                }
                // ForAll runs the lambda on several threads, so failures are gathered in a
                // thread-safe bag instead of a List.
                var errorMessages = new ConcurrentBag<string>();
                // For each real switch: create the communication instance, open it, check the
                // device answers, then initialize it. Virtual and null entries are skipped, and
                // any failed step records a message and stops that switch only.
                WorkingPressureMultiplexSwitchList.AsParallel().ForAll(pressureMultiplexSwitch =>
                {
                    if (pressureMultiplexSwitch != null && !pressureMultiplexSwitch.CommInstance.IsVirtualed)
                    {
                        // The default failure text names the switch by its host device index.
                        var fiailedMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED") + System.Environment.NewLine + pressureMultiplexSwitch.CurrentCommunicationConfig.HostDeviceIndex;
                        if (!pressureMultiplexSwitch.CreateCommInstance() || pressureMultiplexSwitch.CommInstance.IsVirtualed || pressureMultiplexSwitch.CurrentCommunicationConfig == null)
                        {
                            errorMessages.Add(fiailedMessage);
                            return;
                        }
                        pressureMultiplexSwitch.CommInstance.InitializeCommunication(pressureMultiplexSwitch.CurrentCommunicationConfig);
                        if (!pressureMultiplexSwitch.CommInstance.Open() || !pressureMultiplexSwitch.CommInstance.IsExist())
                        {
                            errorMessages.Add(fiailedMessage);
                            return;
                        }
                        else if (!pressureMultiplexSwitch.CommInstance.InitializeDevice(args))
                        {
                            // On an initialization failure the exception tree (the exception and
                            // its Children) is flattened into lines prefixed with the device name;
                            // this is null when no InitializeException was set.
                            var errorMessage = args.InitializeException?.AsHierarchical(e => e.Children).ToString(e => pressureMultiplexSwitch.DeviceNameWithSequenceNumber + System.Environment.NewLine + e.Message);
                            fiailedMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED") + System.Environment.NewLine + errorMessage;
                            errorMessages.Add(fiailedMessage);
                        }
                        else
                        {
                            // A successful switch is left keyboard-locked and closed;
                            // StopPressureMultiplexSwitch unlocks the keyboard later.
                            pressureMultiplexSwitch.CommInstance.LockKeyboard(true);
                            pressureMultiplexSwitch.CommInstance.Close();
                        }
                    }
                });

                // All failures are shown together in one error box on the UI thread. The order of
                // messages follows the bag and is not fixed.
                if (errorMessages.Count > 0)
                {
                    var errorMessage = string.Join(System.Environment.NewLine, errorMessages);
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowError(errorMessage);
                    });
                    return false;
                }
                // After a successful start, the first panel's channel is selected when at least
                // one real switch exists; this indexes UUTTestPanels[0], so at least one panel
                // must be present.
                if (NeedToSetMultiplexSwitchChannelWhenCollectData)
                {
                    if (WorkingPressureMultiplexSwitchList.Any(t => !t.CommInstance.IsVirtualed))
                        SetPressureMultiplexSwitchChannel(UUTTestPanels[0]);
                }
                if (NeedToSetMultiplexSwitchChannelPilotLamps)
                {
                    TurnONPilotLamps();
                }
                return true;
            }
            catch (MachineException ex)
            {
                // Only MachineException is caught and logged as a failed start; other exception
                // types propagate to the caller.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 停止压力多通道开关然后关闭通讯
        /// </summary>
        protected virtual void StopPressureMultiplexSwitch()
        {
            // Lamps are turned off first, while the connections are still usable.
            if (NeedToSetMultiplexSwitchChannelPilotLamps)
            {
                TurnOFFPilotLampsAll();
            }
            // Covers every known switch, not just the working list, so switches left over from an
            // earlier setup are also reset and closed.
            AllPressureMultiplexSwitchs.AsParallel().ForAll(pressureMultiplexSwitch =>
            {
                if (pressureMultiplexSwitch.CommInstance != null && !pressureMultiplexSwitch.CommInstance.IsVirtualed)
                {
                    //有可能当前不需要切换开关模式，所以还是要判断NeedToMultiplexSwitchMode
                    if (NeedToMultiplexSwitchMode)
                    {
                        //切断压力多通道开关为单路开关,用于压力多通道开关其他调校切换使用
                        if (pressureMultiplexSwitch.CommInstance is ITestPressureSwitchOfMeasMode)
                            (pressureMultiplexSwitch.CommInstance as ITestPressureSwitchOfMeasMode).SetSingleSwitchMeasMode();
                        //MAC 两路测试需断开主路
                        if (AllPressureMultiplexSwitchs.Count != 1)
                            if (pressureMultiplexSwitch.CommInstance is IPressureSwitchOfMainCircuit)
                            {
                                (pressureMultiplexSwitch.CommInstance as IPressureSwitchOfMainCircuit).DisconnectedMainCircuit();
                            }
                    }
                    //进行所有清理工作后再关闭设备
                    pressureMultiplexSwitch.CommInstance.OnBeforeClose();
                    // Undoes the keyboard lock set during initialization before the connection is
                    // closed.
                    pressureMultiplexSwitch.CommInstance.LockKeyboard(false);
                    pressureMultiplexSwitch.CommInstance.Close();
                }
            });
            // Clearing the active switch makes the next SetPressureMultiplexSwitchChannel call
            // take its first-use path and connect the main circuit again.
            CurrentWorkingPressureMultiplexSwitch = null;
        }

        public virtual void ShowPressureMultiplexSwitchPanel()
        {
            // Expanded, the panel is shown when a working switch exists and the UUT type is one of
            // these: an electric contact dial gauge with a real switch, pressure switches with a
            // real switch, a transmitter, a sensor, or an atmospheric pressure sensor. IsVirtualed
            // is only read for the first two types.
            IsShowPressureMultiplexSwitchPanel = WorkingPressureMultiplexSwitch != null &&
                                                 (!((TestConfiguration.Configuration.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE || WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
                                                   && (TestConfiguration.Configuration.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_SWITCHES || WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
                                                   && TestConfiguration.Configuration.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_TRANSMITTER
                                                   && TestConfiguration.Configuration.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_SENSOR) ||
                                                  TestConfiguration.Configuration.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR);
        }


        #region 压力通道切换
        #region SetPressureMultiplexSwitchChannel

        /// <summary>
        /// 压力多通道开关
        /// </summary>
        public IDelegateCommand EditPressureMultiplexSwitchCommand { get; private set; }

        /// <summary>
        /// 压力通道
        /// </summary>
        public IDelegateCommand PressureMultiplexSwitchSettingsCommand { get; private set; }
        /// <summary>
        /// Pressure multiplexing switch
        /// </summary>
        public void EditPressureMultiplexSwitch()
        {
            // Opens the device-info editor for the current working switch.
            EditLabDeviceInfo(WorkingPressureMultiplexSwitch);
        }

        /// <summary>
        /// The settings view model gets this view model's channel-window opener as an event handler
        /// before Initialize runs, and is shown with MyWindow as its owner.
        /// </summary>
        private void PressureMultiplexSwitchSettings()
        {
            var viewModel = new PressureMultiplexSwitchCalibrationSettingViewModel(TestConfiguration);
            viewModel.OpenConfigPressureMultiplexSwitchChannelWindow += OpenPressureMultiplexSwitchChannelWindow;
            viewModel.Initialize();
            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_PressureMultiplexSwitchCalibrationSettingView", viewModel, View, (MyWindow));
        }
        /// <summary>
        /// Editing is allowed only with at most one working switch, that switch real, and no
        /// calibration running.
        /// </summary>
        public virtual bool CanEditPressureMultiplexSwitchInfo
        {
            get
            {
                // With two or more working switches there is no single device to edit.
                if (WorkingPressureMultiplexSwitchList != null && WorkingPressureMultiplexSwitchList.Count > 1)
                    return false;
                if (WorkingPressureMultiplexSwitch == null || WorkingPressureMultiplexSwitch.CommInstance == null || WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
                    return false;
                return !IsCalibratingStatus();
            }
        }
        /// <summary>
        /// Derived programs override this to skip selecting a channel during initialization.
        /// </summary>
        protected virtual bool NeedToSetMultiplexSwitchChannelWhenCollectData
        {
            get
            {
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Controls both whether initialization allows multiplex mode and whether
        /// StopPressureMultiplexSwitch resets measurement mode and the main circuit.
        /// </summary>
        protected virtual bool NeedToMultiplexSwitchMode
        {
            get { return true; }

        }
        
        #region SetPressureMultiplexSwitchChannel
        /// <summary>
        /// 设置压力多通道开关
        /// </summary>
        protected virtual bool SetPressureMultiplexSwitchChannel(UUTTestPanelViewModelBase uutPanel)
        {
            // Returns false when no switch is loaded, so callers can treat it as a failed switch.
            if (WorkingPressureMultiplexSwitchList == null || WorkingPressureMultiplexSwitchList.Count == 0)
                return false;
            ConfigurableDevice switchInstance = null;
            // A single switch serves every panel whatever its host index; with several switches,
            // the panel's DeviceIndex selects the switch.
            if (WorkingPressureMultiplexSwitchList.Count == 1)
            {
                switchInstance = WorkingPressureMultiplexSwitchList[0];
            }
            else
            {
                switchInstance = WorkingPressureMultiplexSwitchList.FirstOrDefault(t => t.CurrentCommunicationConfig.HostDeviceIndex == uutPanel.DeviceIndex);
            }
            if (switchInstance == null)
                return false;
            // The range check applies only to panels that show a device index. For example, with 8
            // channels, ChannelNum 0 or 9 returns false and 1 to 8 pass.
            if (uutPanel.IsShowDeviceIndex)
                if (1 > uutPanel.ChannelNum || uutPanel.ChannelNum > PressureMultiplexSwitchChannelNums) return false;
            // On first use the chosen switch becomes active, and a switch with a main circuit
            // connects it on the panel's channel; a failed connect returns false.
            if (CurrentWorkingPressureMultiplexSwitch == null)
            {
                CurrentWorkingPressureMultiplexSwitch = switchInstance;
                if (CurrentWorkingPressureMultiplexSwitch.CommInstance is IPressureSwitchOfMainCircuit)
                {
                    if (!(CurrentWorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfMainCircuit).ConnectedMainCircuit(uutPanel.ChannelNum))
                        return false;
                }
            }
            else
            {
                // Moving to a switch on another host disconnects the old switch's main circuit
                // before connecting the new one, so only one main circuit is connected at a time.
                if (CurrentWorkingPressureMultiplexSwitch.CurrentCommunicationConfig.HostDeviceIndex != switchInstance.CurrentCommunicationConfig.HostDeviceIndex)
                {
                    if (CurrentWorkingPressureMultiplexSwitch.CommInstance is IPressureSwitchOfMainCircuit)
                    {
                        if (!(CurrentWorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfMainCircuit).DisconnectedMainCircuit())
                            return false;
                        CurrentWorkingPressureMultiplexSwitch = switchInstance;
                        if (!(CurrentWorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfMainCircuit).ConnectedMainCircuit(uutPanel.ChannelNum))
                            return false;
                    }
                }
            }
            // A virtual switch cannot be driven, so the operator is asked to change the channel by
            // hand; otherwise the channel and board numbers go to the device.
            if (CurrentWorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
            {
                return ManualSwitchingChannel(uutPanel.ChannelNum);
            }
            else
            {
                return (CurrentWorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfSetChannel).SetChannel(uutPanel.ChannelNum, uutPanel.BoardNum);
            }
        }

        /// <summary>
        /// Shows a prompt with a single collect-data button that names the channel as "CH-" plus
        /// its number, for example "CH-3". It returns true only when the dialog result is Yes.
        /// </summary>
        protected virtual bool ManualSwitchingChannel(int channelNum)
        {
            var msg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRESSURE_VIRTUAL_SWITCHMESSAGE"), "CH-" + channelNum);
            var title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COLLECTDxATA");
            var yesButton = new ACalMessageBoxButton
            {
                Content = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_COLLECTDATA"),
                ClickResult = MessageBoxResult.Yes,
                IsDefault = true
            };
            var buttonList = new List<ACalMessageBoxButton> { yesButton };
            var result = ACalMessageBox.Show(title, msg, MessageBoxImage.Asterisk, buttonList, MessageBoxResult.Yes);
            return result == MessageBoxResult.Yes;
        }

        #endregion


        /// <summary>
        /// Switches run one after another; switches without measurement-mode support are skipped.
        /// </summary>
        protected virtual void SetSingleSwitchMeasureMode()
        {
            foreach (var pressureMultiplexSwitch in WorkingPressureMultiplexSwitchList)
            {
                var multiSwitchOfMeasMode = pressureMultiplexSwitch.CommInstance as ITestPressureSwitchOfMeasMode;
                if (multiSwitchOfMeasMode != null) multiSwitchOfMeasMode.SetSingleSwitchMeasMode();
            }
        }

        /// <summary>
        /// Same as SetSingleSwitchMeasureMode, but sets each supporting switch to dual-switch
        /// measurement.
        /// </summary>
        protected virtual void SetDualSwitchMeasureMode()
        {
            foreach (var pressureMultiplexSwitch in WorkingPressureMultiplexSwitchList)
            {
                var multiSwitchOfMeasMode = pressureMultiplexSwitch.CommInstance as ITestPressureSwitchOfMeasMode;
                if (multiSwitchOfMeasMode != null) multiSwitchOfMeasMode.SetDualSwitchMeasMode();
            }
        }
        /// <summary>
        /// 设置压力多通道切通道测量模式
        /// </summary>
        protected virtual void SetPressureMultiplexSwitchTestMode()
        {
            // Does nothing while the pressure multiplex switch is disabled.
            if (!EnabledPressureMultiplexSwitch)
                return;
            // For each BELLEMEX switch, builds one SwitchConfig per panel on that host. Contact
            // pressure gauges always get Single, and pressure switches use their own switch type;
            // panels of other UUT types are left out of the list.
            WorkingPressureMultiplexSwitchList.AsParallel().ForAll(pressureMultiplexSwitch =>
            {
                var switchOfBELLEMEX = pressureMultiplexSwitch.CommInstance as ITestPressureSwitchOfBELLEMEX;
                if (switchOfBELLEMEX != null)
                {
                    var uutPanels = UUTTestPanels.Where(t => t.DeviceIndex == pressureMultiplexSwitch.CurrentCommunicationConfig.HostDeviceIndex).ToList();
                    if (uutPanels != null && uutPanels.Count > 0)
                    {
                        var switchModeList = new List<SwitchConfig>();
                        foreach (var uutPanel in uutPanels)
                        {
                            if (uutPanel.UUTInfo is ElectricContactPressureGaugeInfo)
                            {
                                var switchConfig = new SwitchConfig
                                {
                                    ChannelNum = uutPanel.ChannelNum,
                                    BoardNum = uutPanel.BoardNum,
                                    SwitchType = SwitSubtype.Single
                                };
                                switchModeList.Add(switchConfig);
                            }
                            else if (uutPanel.UUTInfo is PressureSwitchInfo)
                            {
                                var repSwitchInfo = uutPanel.UUTInfo as PressureSwitchInfo;
                                var switchConfig = new SwitchConfig
                                {
                                    ChannelNum = uutPanel.ChannelNum,
                                    BoardNum = uutPanel.BoardNum,
                                    SwitchType = repSwitchInfo.GetSwitchType
                                };
                                switchModeList.Add(switchConfig);
                            }
                        }
                        // Each BELLEMEX switch receives its whole list in one call.
                        switchOfBELLEMEX.SetSwitchMode(switchModeList);
                    }
                }
            });
        }
        /// <summary>
        /// 获取所有多通道开关的当前值
        /// </summary>
        protected virtual void GetPressureMultiplexSwitchValue(List<SwitchValue> switchValues)
        {
            // Each BELLEMEX switch is read on its own thread-pool delegate so that all switches are
            // read at the same time.
            var actionResult = new List<IAsyncResult>();
            // Only the values whose DeviceIndex matches a switch's host index are given to that
            // switch, along with the current reference pressure.
            foreach (var pressureMultiplexSwitch in WorkingPressureMultiplexSwitchList)
            {
                var currentDeviceIndexswitchValues = switchValues.Where(t => t.DeviceIndex == pressureMultiplexSwitch.CurrentCommunicationConfig.HostDeviceIndex).ToList();
                if (currentDeviceIndexswitchValues != null && currentDeviceIndexswitchValues.Count > 0)
                {
                    var switchOfBELLEMEX = pressureMultiplexSwitch.CommInstance as ITestPressureSwitchOfBELLEMEX;
                    if (switchOfBELLEMEX != null)
                    {
                        var action = new Action(() =>
                        {
                            switchOfBELLEMEX.GetSwitchValue(currentDeviceIndexswitchValues, RealReferencePressure);
                        });
                        var result = action.BeginInvoke(null, null);
                        actionResult.Add(result);
                    }
                }
            }
            // When no BELLEMEX read was started, return at once rather than enter the wait loop.
            if (actionResult.Count == 0)
                return;
            // Polls every 50 ms until every read has completed or more than 3 seconds have passed.
            // On timeout it returns while reads may still be running, and EndInvoke is never
            // called, so their results and exceptions are not collected here.
            var now = DateTime.Now;
            while (true)
            {
                System.Threading.Thread.Sleep(50);
                var count = 0;
                foreach (var result in actionResult)
                {
                    if (result.IsCompleted)
                        count++;
                }
                if (count == actionResult.Count)
                {
                    return;
                }
                if ((DateTime.Now - now).TotalSeconds > 3)
                {
                    return;
                }
            }
        }


        #region MainWindow
        /// <summary>
        /// 开启配置压力通道窗口(切开关)
        /// </summary>
        public void SetMultiplexSwitchsChannel()
        {
            // The force flag is set before the channel window is opened.
            isForceOpen = true;
            OpenPressureMultiplexSwitchChannelWindow();
        }
        /// <summary>
        /// 红色指示灯
        /// </summary>
        protected virtual bool NeedToSetMultiplexSwitchChannelPilotLamps
        {
            // Default is false, so pilot lamps are left alone unless a derived program overrides
            // this.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 开绿灯
        /// </summary>
        public void TurnONPilotLamps()
        {
            SetPilotLampsState(true);
        }

        /// <summary>
        /// 关绿灯
        /// </summary>
        public void TurnOFFPilotLamps()
        {
            SetPilotLampsState(false);
        }

        /// <summary>
        /// Each panel's PanelChannelInfo has the form "switch#channel". For every switch, the
        /// entries containing "host#" are picked, and the switch's current lamp array is read and
        /// updated at channel minus 1, then written back. For example, "2#3" on host 2 sets index
        /// 2, and other channels keep their state.
        /// </summary>
        private void SetPilotLampsState(bool lampsState)
        {
            if (!EnabledPressureMultiplexSwitch) return;
            List<string> pilotLampsList = new List<string>();
            foreach (UUTTestPanelViewModelBase uutPanel in UUTTestPanels)
            {
                //UUTTestPanel[0].PanelChannelInfo: "1#1"  (开关号#通道)
                pilotLampsList.Add(uutPanel.PanelChannelInfo);
            }

            // With no panels there is nothing to light, so no switch is touched.
            if (pilotLampsList == null || pilotLampsList.Count == 0)
                return;

            AllPressureMultiplexSwitchs.AsParallel().ForAll(pressureMultiplexSwitch =>
            {
                string deviceIndex = string.Format("{0}#", pressureMultiplexSwitch.CurrentCommunicationConfig.HostDeviceIndex);
                var uutObjecstList = pilotLampsList.Where(t => t.Contains(deviceIndex));//获取当前通过的UUT信息
                if (uutObjecstList != null && uutObjecstList.Count() > 0)
                {
                    if (pressureMultiplexSwitch.CommInstance is ITestPressureSwitchOfLampState)
                    {
                        // Starting from the switch's current lamp state keeps channels outside
                        // this test as they were; if the switch returns null, it is skipped.
                        var SwitchPilotLamps = (pressureMultiplexSwitch.CommInstance as ITestPressureSwitchOfLampState).GetPilotLampState();//该开关指示灯初始状态
                        if (SwitchPilotLamps != null)
                        {
                            foreach (var lamps in uutObjecstList)
                            {
                                //Lamps  格式1#2(开关-通道)
                                int chNum = Convert.ToInt32(lamps.Split('#')[1]) - 1;//通道需-1
                                SwitchPilotLamps[chNum] = lampsState;
                            }
                            (pressureMultiplexSwitch.CommInstance as ITestPressureSwitchOfLampState).SetPilotLampState(SwitchPilotLamps);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 1 - 关闭所有单元的所有指示灯
        /// </summary>
        public void TurnOFFPilotLampsAll()
        {
            // Unlike SetPilotLampsState, this ignores EnabledPressureMultiplexSwitch and acts on
            // every known switch that supports lamps.
            AllPressureMultiplexSwitchs.AsParallel().ForAll(pressureMultiplexSwitch =>
            {
                if (pressureMultiplexSwitch.CommInstance is ITestPressureSwitchOfLampState)
                {
                    (pressureMultiplexSwitch.CommInstance as ITestPressureSwitchOfLampState).TurnOffAllPilotLamps();
                }
            });
        }
        #endregion  //指示灯
        #endregion  //压力通道切换






        /// <summary>
        /// Raises DUTDataInputFocuse only when a handler is attached.
        /// </summary>
        public void EnableDUTDataInputFocuse()
        {
            DUTDataInputFocuse?.Invoke();
        }
        public event DUTDataInputFocuseEventHandler DUTDataInputFocuse;



        #endregion // 方法



        /// <summary>
        /// 视图我的窗口
        /// </summary>
        public Window MyWindow
        {
            // Used as the owner window when the pressure multiplex switch settings view is shown.
            get
            {
                return _MyWindow;
            }
            set
            {
                _MyWindow = value;
            }
        }


        /// <summary>
        /// 标题
        /// </summary>
        public virtual string Title
        {
            // The title is built once, when it is still blank and the UUT type is known: the type
            // name, a localized suffix and, in the sales demo, a demo label. After that the stored
            // value is returned unchanged.
            get
            {
                bool condition1 = string.IsNullOrWhiteSpace(title);
                bool condition2 = TestConfiguration != null;
                bool condition3 = TestConfiguration?.UUTType != null;
                if (condition1 && condition2 && condition3)
                {
                    title = TestConfiguration.UUTType.Name;
                    title += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CALIBRATIONPROGRAM");
                    if (ACalProductInfo.IsSalesDemoVersion)  //Demo
                    {
                        title = title + " - " + LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_DEMOVERSIONLABEL");
                    }
                }
                return title;
            }
        }

        /// <summary>
        /// 后台正在关闭窗口标志
        /// </summary>
        public bool IsClosingWindow
        {
            get { return _IsClosingWindow; }
            set
            {
                base.SetPropertyValue<bool>(ref _IsClosingWindow, value, () => IsClosingWindow);
            }
        }

        /// <summary>
        /// 自动调校使能
        /// </summary>
        public bool AutoAdjustmentEnabled
        {
            get { return _AutoAdjustmentEnabled; }
            set
            {
                base.SetPropertyValue<bool>(ref _AutoAdjustmentEnabled, value, () => AutoAdjustmentEnabled);
            }
        }
        public bool IsPerformAdjustmentBuiness
        {
            get { return _IsPerformAdjustmentBuiness; }
            set
            {
                base.SetPropertyValue<bool>(ref _IsPerformAdjustmentBuiness, value, () => IsPerformAdjustmentBuiness);
            }
        }

        /// <summary>
        /// 校准模式
        /// </summary>
        public bool IsInAdjustmentMode
        {
            get { return _IsInAdjustmentMode; }
            set
            {
                base.SetPropertyValue<bool>(ref _IsInAdjustmentMode, value, () => IsInAdjustmentMode);
            }
        }
        /// <summary>
        /// 校准方式
        /// </summary>
        public CalibrationWay UsingAdjustmentWay
        {
            get { return _UsingAdjustmentWay; }
            set
            {
                // SetPropertyValue returns true only on a real change, so IsPressureAdjustment is
                // recalculated only when the way actually changes.
                if (base.SetPropertyValue<CalibrationWay>(ref _UsingAdjustmentWay, value, () => UsingAdjustmentWay))
                {
                    IsPressureAdjustment = value == CalibrationWay.PressureCalibration;
                }
            }
        }

        /// <summary>
        /// 是否正在加载数据
        /// </summary>
        public bool IsLoadingAdjustmentData
        {
            get { return _IsLoadingAdjustmentData; }
            set
            {
                base.SetPropertyValue<bool>(ref _IsLoadingAdjustmentData, value, () => IsLoadingAdjustmentData);
            }
        }
    }
}
