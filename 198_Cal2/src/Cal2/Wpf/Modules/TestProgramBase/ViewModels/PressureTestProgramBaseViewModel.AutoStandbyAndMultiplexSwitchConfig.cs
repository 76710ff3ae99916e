/*
 * Builds the auto-reader description of a unit under test, runs a background loop that puts the
 * auto readers into standby and wakes them, and configures pressure multiplex switch channels for
 * the test panels. The standby loop shares the isStandbyMode, isReceiveTaskFromAutoReader and
 * lastCalibratingTime fields with the two helpers that switch the readers. Channel setup starts
 * from ConfigPressureMultiplexSwitchChannel, which opens a dialog or assigns channels
 * automatically. The result is then written back to the test configuration, the current
 * calibration solution and its saved subscription. Device discovery opens each configured switch,
 * keeps only those that answer, and closes them again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Cal2.Core;
using Cal2.Device.Base;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.Communications;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess.Config;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// Command exposed to the view for setting switch channels; it can only be assigned from
        /// inside the class.
        /// </summary>
        public IDelegateCommand SetMultiplexSwitchsChannelCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// The switch device currently chosen for the test; the channel-count property and device
        /// discovery both read its CommInstance and communication config.
        /// </summary>
        public ConfigurableDevice WorkingPressureMultiplexSwitch
        {
            get { return _WorkingPressureMultiplexSwitch; }
            set
            {
                if (SetPropertyValue(ref _WorkingPressureMultiplexSwitch, value, "WorkingPressureMultiplexSwitch"))
                {}
            }
        }

        /// <summary>
        /// Maps a unit's info onto an AutoReaderDutInfo and returns null for anything that is not a
        /// PressureGaugeInfo. The meter type starts as Simulate with stop pin true, and the subtype
        /// checks below may change these. Lrv, Urv and Resolution are divided by the dial scale
        /// multiplier when one applies. For example, with zero 0, span 16 and multiplier 10, Lrv is
        /// 0 and Urv is 1.6, rounded to seven decimals.
        /// </summary>
        public static AutoReaderDutInfo BuildAutoReaderDutInfo(UUTBaseInfo uutInfo)
        {
            var uutRealInfo = uutInfo as PressureGaugeInfo;
            if (uutRealInfo != null)
            {
                var gaugeType = MeterType.Simulate;
                var isStopPin = true;
                double? scale = null;
                var zero = uutRealInfo.Range.Down.P;
                var span = uutRealInfo.Range.Up.P;
                var unit = uutRealInfo.Range.Unit.Name;
                var dialGaugeInfo = uutRealInfo as DialPressureGaugeInfo;
                if (dialGaugeInfo != null)
                {
                    gaugeType = MeterType.DialPressureGauge;
                    isStopPin = uutRealInfo.StopPin;
                    // The multiplier is taken only when the global dial-gauge setting enables it;
                    // otherwise scale stays null and the range is passed through unchanged.
                    if (GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier)scale = dialGaugeInfo.ScaleMultiplier;
                }
                else if (uutInfo as PrecisionPressureGaugeInfo != null)
                {
                    gaugeType = MeterType.PrecisionPressureGauge;
                    isStopPin = (uutInfo as PrecisionPressureGaugeInfo).StopPin;
                }
                else if (uutInfo as DigitalPressureGaugeInfo != null)
                {
                    gaugeType = MeterType.DigitalPressureGauge;
                }
                else
                {
                    // A transmitter is reported as a digital gauge. When it carries
                    // electric-signal data, its output-signal LRV, URV and unit replace the
                    // pressure range.
                    var pressureTransInfo = uutInfo as PressureTransmitterInfo;
                    if (pressureTransInfo != null)
                    {
                        gaugeType = MeterType.DigitalPressureGauge;
                        if (pressureTransInfo.IsElectricSignalData)
                        {
                            zero = pressureTransInfo.OutputSignal.LRV;
                            span = pressureTransInfo.OutputSignal.URV;
                            unit = pressureTransInfo.OutputSignal.Unit;
                        }
                    }
                }

                // Sensor type A maps to signal type 1 and D maps to 2; any other sensor type
                // leaves it at 0.
                var sensorType = (uutInfo as PressureGaugeInfo).SensorType;
                var signalType = 0;
                if (sensorType == PressureSensorType.A)
                {
                    signalType = 1;
                }
                else if (sensorType == PressureSensorType.D)
                {
                    signalType = 2;
                }

                // Only verification-level and full-span accuracy types supply a full-span
                // percentage. Any other type sends 0, while AccuracyType below still carries the
                // real type.
                var accuracy = 0d;
                if (uutRealInfo.Accuracy.Type == AccuracyType.VerificationLevel || uutRealInfo.Accuracy.Type == AccuracyType.FullSpan)
                {
                    accuracy = uutRealInfo.Accuracy.FSPercent;
                }

                // Service condition is matched by ID against the three known types; no match
                // leaves Unknown.
                var usageType = UsageType.Unknown;
                if (uutRealInfo.ServiceCondition.ID == ServiceConditionType.FirstCalibration.ID)
                {
                    usageType = UsageType.FirstCalibration;
                }
                else if (uutRealInfo.ServiceCondition.ID == ServiceConditionType.InServiceCalibration.ID)
                {
                    usageType = UsageType.InServiceCalibration;
                }
                else if (uutRealInfo.ServiceCondition.ID == ServiceConditionType.FollowUpCalibration.ID)
                {
                    usageType = UsageType.FollowUpCalibration;
                }

                var adi = new AutoReaderDutInfo
                {
                    Type = gaugeType,
                    UUTID = uutInfo.UUTID,
                    Sn = uutInfo.FactoryNo,
                    SignalType = signalType,
                    Lrv = scale.HasValue ? Math.Round(zero / scale.Value, 7) : zero,
                    Urv = scale.HasValue ? Math.Round(span / scale.Value, 7) : span,
                    Unit = unit,
                    Accuracy = accuracy,
                    IsShotpin = isStopPin,
                    SampleNo = uutInfo.SampleNo,
                    ConsignationNo = uutInfo.ConsignationNo,
                    ReserveNoOne = uutInfo.ReserveNoOne,
                    ReserveNoTwo = uutInfo.ReserveNoTwo,
                    Name = uutInfo.UUTName,
                    Customer = uutInfo.Customer,
                    Model = uutInfo.Model,
                    Manufacturer = uutInfo.Manufacturer,
                    Usage = usageType,
                    AccuracyType = uutRealInfo.Accuracy.Type,
                    ScaleMultiplier = scale,
                };
                // Resolution is first rounded by the gauge's own pressure rounding and then scaled
                // in the same way as Lrv and Urv.
                var resolution = uutRealInfo.PressureRound(uutRealInfo.Resolution);
                adi.Resolution = scale.HasValue ? Math.Round(resolution / scale.Value, 7) : resolution;
                // Set points and cycle count are attached only when the unit has a DUT profile;
                // otherwise SetPointInfo is left unset.
                if (uutInfo.DUTProfile != null)
                {
                    adi.SetPointInfo = new SetPointInfo
                    {
                        Cycles = uutInfo.DUTProfile.Cycles,
                        Points = uutInfo.DUTProfile.Points.Select(t => t.SetPoint).ToList(),
                    };
                }
                return adi;
            }
            return null;
        }

         /// <summary>
         /// Defaults to false; derived view models return true when their test program works with
         /// auto readers.
         /// </summary>
         public virtual bool IsSupportAutoReader()
        {
            return false;
        }

        /// <summary>
        /// Does nothing unless auto standby is enabled globally. A new background thread is started
        /// only when no monitor thread exists or the previous one has ended, so repeated calls do
        /// not start two loops. The stop flag is cleared before the start so the new loop does not
        /// exit at once.
        /// </summary>
        public void StartAutoStandbyMonitor()
        {
            if (GlobalParam.Instance.AutoStandbyEnabled)//如果系统启用了自动待机监视功能
            {
                if (autoStandbyMonitor == null || !autoStandbyMonitor.IsAlive)
                {
                    isStopAutoStandbyMonitor = false;
                    autoStandbyMonitor = new Thread(AutoStandbyMonitor) { IsBackground = true };
                    autoStandbyMonitor.Start();
                }
            }
        }

        /// <summary>
        /// Only sets the flag. The loop sees it at its next check, which can be up to about five
        /// seconds later because of the sleeps inside the loop.
        /// </summary>
        public void StopAutoStandbyMonitor()
        {
            isStopAutoStandbyMonitor = true;
        }

        /// <summary>
        /// Polls until auto standby is turned off globally or the stop flag is set. While
        /// calibrating, it keeps the readers active and rechecks every five seconds. When idle, it
        /// measures idle time from the last user input, capped by the time since the last
        /// auto-reader task, and from a stopwatch that runs only while the window is minimized.
        /// Once either measure exceeds the configured wait, the readers go to standby.
        /// </summary>
        public virtual void AutoStandbyMonitor()
        {
            var sw = Stopwatch.StartNew();
            // Clearing this at start means idle time is limited only by user input until an
            // auto-reader task arrives.
            lastCalibratingTime = null;
            while (GlobalParam.Instance.AutoStandbyEnabled && !isStopAutoStandbyMonitor)
            {
                // lastCalibratingTime is set only the first time a task flag is seen, so the idle
                // cap counts from when the task arrived.
                if (isReceiveTaskFromAutoReader)
                {
                    if (!lastCalibratingTime.HasValue)
                    {
                        lastCalibratingTime = DateTime.Now;
                    }
                }

                if (IsCalibratingStatus())//如果正在检定，设置检定表为工作状态
                {
                    if (isStandbyMode)
                    {
                        SetAutoReaderActive();
                    }
                    Thread.Sleep(5000);

                    // Pushes the idle reference forward after each calibrating interval so idle
                    // time restarts from the end of calibration.
                    if (isReceiveTaskFromAutoReader)
                    {
                        lastCalibratingTime = DateTime.Now;
                    }
                }
                else//如果系统没有操作，最小化后计时
                {
                    // WindowState must be read on the UI thread, so the check is marshalled
                    // through the dispatcher. A null window counts as not minimized.
                    DispatcherInvoke(() => isMinimized = MyWindow?.WindowState == WindowState.Minimized);

                    // The minimized stopwatch runs only while the window is minimized and no
                    // auto-reader task is pending. Any other state stops it and resets it to zero.
                    if (isMinimized && !isReceiveTaskFromAutoReader)
                    {
                        if (!sw.IsRunning)
                        {
                            sw.Start();
                        }
                    }
                    else
                    {
                        if (sw.IsRunning)
                        {
                            sw.Stop();
                            sw.Reset();
                        }
                    }

                    // The value is compared directly against second counts, so it is treated as
                    // seconds since the last user input.
                    var lastInputTime = User32Extension.GetLastInputTime();
                    if (lastCalibratingTime.HasValue)
                    {
                        // Recent auto-reader activity shortens the idle time. For example, with
                        // input idle for 700 s and a task 120 s ago, lastInputTime becomes 120.
                        var s = (int)(DateTime.Now - lastCalibratingTime.Value).TotalSeconds;
                        if (lastInputTime > s)
                        {
                            lastInputTime = s;
                        }
                    }
                    // The wait setting is in minutes; for example, 10 gives a limit of 600 seconds
                    // for both idle measures.
                    var test = GlobalParam.Instance.AutoStandbyWaitingTime * 60;
                    if (lastInputTime > test || sw.Elapsed.TotalSeconds > test)
                    {
                        // Entering standby drops the pending-task flag and the idle reference, so
                        // the next task starts a fresh count.
                        isReceiveTaskFromAutoReader = false;
                        lastCalibratingTime = null;
                        SetAutoReaderStandby();
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        // Called on every idle pass that has not yet timed out. It only sends
                        // resume commands when the readers are in standby, so it does nothing
                        // otherwise.
                        SetAutoReaderActive();
                        Thread.Sleep(5000);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the flag before sending commands so the monitor resumes the readers on its next
        /// calibrating or non-expired pass.
        /// </summary>
        private void SetAutoReaderStandby()
        {
            isStandbyMode = true;
            //设置检定表进入待机状态
            if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
            {
                // Readers are switched concurrently, and Parallel.ForEach returns only after every
                // call has finished.
                Parallel.ForEach(AutoReaderVmList, autoReader =>
                {
                    autoReader.SetStandbyMode();
                });
            }
            else
            {
                Parallel.ForEach(TestProgramStations, station => station.AutoReader.SetStandbyMode());
            }
        }

        /// <summary>
        /// Resume commands are sent only when coming out of standby. The flag is cleared in every
        /// case.
        /// </summary>
        private void SetAutoReaderActive()
        {
            if (isStandbyMode)
            {
                //设置检定表进入工作状态
                if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
                {
                    Parallel.ForEach(AutoReaderVmList, autoReader =>
                    {
                        autoReader.ResumingFromStandbyMode();
                    });
                }
                else
                {
                    Parallel.ForEach(TestProgramStations, station => station.AutoReader.ResumingFromStandbyMode());
                }
            }
            isStandbyMode = false;
        }

        #region 路点切换配置
        /// <summary>
        /// Changing this also raises a change notification for IsShowNormalMultimeterValuePanel,
        /// because that panel's visibility depends on it.
        /// </summary>
        public bool EnabledPressureMultiplexSwitch
        {
            get { return _EnabledPressureMultiplexSwitch; }
            set
            {
                if (SetPropertyValue(ref _EnabledPressureMultiplexSwitch, value, () => EnabledPressureMultiplexSwitch))
                {
                    RaisePropertyChanged(() => IsShowNormalMultimeterValuePanel);
                }
            }
        }

        /// <summary>
        /// True only when switching is enabled and more than one panel exists; a null panel list
        /// gives false.
        /// </summary>
        public bool EnabledPressureMultiplexSwitch_MoreThenOneUUT
        {
            get
            {
                return EnabledPressureMultiplexSwitch && UUTTestPanels != null && UUTTestPanels.Count > 1;
            }
        }

        public List<ConfigurableDevice> AllPressureMultiplexSwitchs
        {
            get
            {
                return _AllPressureMultiplexSwitchs;
            }
            set
            {
                SetPropertyValue(ref _AllPressureMultiplexSwitchs, value, () => AllPressureMultiplexSwitchs);
            }
        }

        public List<ConfigurableDevice> WorkingPressureMultiplexSwitchList
        {
            get
            {
                return _WorkingPressureMultiplexSwitchList;
            }
            set
            {
                if (SetPropertyValue(ref _WorkingPressureMultiplexSwitchList, value, "WorkingPressureMultiplexSwitchList"))
                {
                }
            }
        }

        /// <summary>
        /// Plain setter with no change notification, so bindings do not refresh when it is
        /// assigned.
        /// </summary>
        public ConfigurableDevice CurrentWorkingPressureMultiplexSwitch
        {
            get { return _CurrentWorkingPressureMultiplexSwitch; }
            set { _CurrentWorkingPressureMultiplexSwitch = value; }
        }

        /// <summary>
        /// Reports channels from the discovered Channels list when the switch finds its channel
        /// count automatically, and from ChannelCount otherwise. It returns 0 when there is no comm
        /// instance or no channel list. Any exception, including one raised when the comm instance
        /// lacks IPressureSwitchOfChannelCount, also gives 0.
        /// </summary>
        public int PressureMultiplexSwitchChannelNums
        {
            get
            {
                try
                {
                    if (WorkingPressureMultiplexSwitch?.CommInstance != null)
                    {
                        if ((WorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfChannelCount).IsAutoGetChannelCount)
                        {
                            if ((WorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfChannelCount).Channels == null)
                            {
                                return 0;
                            }
                            return (WorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfChannelCount).Channels.Count;
                        }
                        return (WorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfChannelCount).ChannelCount;
                    }
                }
                catch
                {
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns null while the instrument recogniser is enabled. Otherwise it returns the first
        /// device of the first solution config whose interface ID equals the
        /// IPressureMultiplexSwitch type name. It also returns null when that config has no devices
        /// or no such config exists.
        /// </summary>
        public virtual ConfigurableDevice GetWorkingPressureMultiplexSwitch(CalibrationPointInfo calPoint)
        {

            if (EnabledInstrumentReconginer) return null;

            foreach (InterfaceDeviceConfigViewModel pressureMultiplexSwitchSolution in TestConfiguration.TestSolution.SolutionConfigs)
            {
                if (pressureMultiplexSwitchSolution.InterfaceInfo.InterfaceID.Equals(typeof(IPressureMultiplexSwitch).Name))
                {
                    if (pressureMultiplexSwitchSolution.InterfaceSolutionDevices == null || pressureMultiplexSwitchSolution.InterfaceSolutionDevices.Count == 0)return null;
                    return pressureMultiplexSwitchSolution.InterfaceSolutionDevices[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the list of switches that answer when opened. In cascade mode each cascade device
        /// gets its own clone of the working switch, and all of them are probed on separate
        /// threads. Otherwise only the working switch itself is probed. The ConcurrentBag lets
        /// probing threads add devices at the same time, and its order is not fixed.
        /// </summary>
        protected virtual void LoadAllPressureMultiplexSwitchs()
        {
            var communicablePressureMultiplexSwitchs = new ConcurrentBag<ConfigurableDevice>();
            var tasks = new List<IAsyncResult>();
            Action<CascadeCommConfig, CascadeDeviceCommConfig> createDeviceAction = (ccConfig, t) =>
            {
                ConfigurableDevice dev = null;
                try
                {
                    // Each clone gets its own communication config and a fresh comm instance, so
                    // probing one cascade member leaves the working switch's connection untouched.
                    dev = WorkingPressureMultiplexSwitch.Clone() as ConfigurableDevice;
                    dev.CurrentCommunicationConfig = ccConfig.GetCommConfig(t);
                    dev.CommInstance = null;
                    dev.CreateCommInstance();
                    dev.CommInstance.InitializeCommunication(dev.CurrentCommunicationConfig);
                    // A device is kept only if it both opens and reports that it exists. Any
                    // exception during probing drops that device silently.
                    if (dev.CommInstance.Open() && dev.CommInstance.IsExist())
                    {
                        if (dev.CommInstance is IPressureSwitchOfMainCircuit) // 断开路点主控板和前置控制控制板之间的连接
                        {
                            (dev.CommInstance as IPressureSwitchOfMainCircuit).DisconnectedMainCircuit();
                        }
                        communicablePressureMultiplexSwitchs.Add(dev);

                        // Outside test mode, the device code read from the hardware is used to
                        // find the lab device record. A new record is created and saved when none
                        // exists, and it is attached only if the save succeeds.
                        if (!SystemTestDevice.IsTestMode)
                        {
                            var strDeviceNo = dev.CommInstance.GetDeviceCode();
                            dev.LabDeviceInfo = LabDeviceDAO.GetLabDeviceByDeviceNo(dev.ID, strDeviceNo);
                            if (dev.LabDeviceInfo == null)
                            {
                                var labDevInfo = dev.CreateLabDeviceInstance();
                                labDevInfo.DeviceNo = strDeviceNo;
                                if (LabDeviceDAO.Save(labDevInfo)) dev.LabDeviceInfo = labDevInfo;
                            }
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // The connection is closed whether probing succeeds or fails; the listed
                    // devices are stored closed.
                    dev?.CommInstance?.Close();
                }
            };

            if (WorkingPressureMultiplexSwitch.CurrentCommunicationConfig.CommunicationModeID == CommunicationMode.Cascade.ID)
            {
                var ccConfig = CascadeCommConfig.LoadConfig(WorkingPressureMultiplexSwitch.CurrentCommunicationConfig.CascadeConfig);
                int count = 0;
                // Each cascade config gets a background thread. The counter is incremented after
                // the probe action, and that action catches its own exceptions, so each thread is
                // counted once.
                ccConfig.DeviceConfigs.AsParallel().ForAll(cdcc =>
                {
                    var thread = new Thread(() =>
                    {
                        createDeviceAction(ccConfig, cdcc);
                        Interlocked.Increment(ref count);
                    });
                    thread.IsBackground = true;
                    thread.Start();
                });

                // Polls every millisecond until every probe thread has finished, so the list below
                // is built only from completed probes.
                do
                {
                    Thread.Sleep(1);
                }
                while (Volatile.Read(ref count) < ccConfig.DeviceConfigs.Count);
            }
            else
            {
                var dev = WorkingPressureMultiplexSwitch;
                dev.CommInstance.InitializeCommunication(dev.CurrentCommunicationConfig);
                // The single non-cascade switch is always given host index 1.
                dev.CurrentCommunicationConfig.HostDeviceIndex = 1;
                try
                {
                    if (dev.CommInstance.Open() && dev.CommInstance.IsExist())
                    {
                        communicablePressureMultiplexSwitchs.Add(dev);
                    }
                }
                catch
                {
                }
                finally
                {
                    dev.CommInstance.Close();
                }
            }
            AllPressureMultiplexSwitchs = new List<ConfigurableDevice>(communicablePressureMultiplexSwitchs);
        }

        /// <summary>
        /// Reloads the switches and hands them to the settings dialog sorted by host device index,
        /// since discovery order is not fixed.
        /// </summary>
        private void RefreshLoadAllPressureMultiplexSwitchsEvent(PressureMultiplexSwitchChannelsSettingViewModel vm)
        {
            LoadAllPressureMultiplexSwitchs();
            vm.AllPressureMultiplexSwitchs = AllPressureMultiplexSwitchs.OrderBy(t => t.CurrentCommunicationConfig.HostDeviceIndex).ToList();
        }

        protected virtual bool IsUsingPressureMultiplexSwitchChannel()
        {
            return IsShowPressureMultiplexSwitchPanel;
        }

        /// <summary>
        /// Returns true when channels are not in use or every panel already has a device and
        /// channel. Otherwise it opens the channel window. Cancelling returns false. Confirming
        /// with panels still unassigned shows a warning listing them and returns false.
        /// </summary>
        protected virtual bool ConfigPressureMultiplexSwitchChannel()
        {
            if (IsUsingPressureMultiplexSwitchChannel() && !IsAssignDUTChannel())
            {
                if (OpenPressureMultiplexSwitchChannelWindow())
                {
                    if (!IsAssignDUTChannel())
                    {
                        var stationsSb = new StringBuilder();
                        foreach (UUTTestPanelViewModelBase uutVm in UUTTestPanels)
                        {
                            if (uutVm.DeviceIndex == 0 || uutVm.ChannelNum == 0)
                            {
                                // Builds a comma-led list of panel names; at least one panel
                                // matches here, so the leading comma removed below always exists.
                                // For example, panels A and B give ",A,B", which becomes "A,B".
                                stationsSb.Append("," + uutVm.PanelName);
                            }
                        }
                        string strMessage = string.Format(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_CASCADE_DEVICE_SETTINGCHANNEL_WRONG_MSG"), stationsSb.ToString().Remove(0, 1));
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), strMessage);
                        return false;
                    }
                }
                else return false;
            }
            return true;
        }

        /// <summary>
        /// A panel counts as unassigned when its device index or channel number is 0. With no
        /// panels this returns true.
        /// </summary>
        protected virtual bool IsAssignDUTChannel()
        {
            foreach (UUTTestPanelViewModelBase uutVm in UUTTestPanels)
            {
                if (uutVm.DeviceIndex == 0 || uutVm.ChannelNum == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Switches that find their channel count automatically are treated as one device at host
        /// index 1. Every panel is tied to that device and its index field is hidden. Other
        /// switches show the device-index column and open the multi-device settings dialog. Each
        /// path that returns true saves the station channel configs first.
        /// </summary>
        protected bool OpenPressureMultiplexSwitchChannelWindow()
        {
            if (WorkingPressureMultiplexSwitch != null && WorkingPressureMultiplexSwitch.CommInstance is IPressureSwitchOfChannelCount && (WorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfChannelCount).IsAutoGetChannelCount)
            {
                AllPressureMultiplexSwitchs = new List<ConfigurableDevice>();
                WorkingPressureMultiplexSwitch.CurrentCommunicationConfig.HostDeviceIndex = 1;
                AllPressureMultiplexSwitchs.Add(WorkingPressureMultiplexSwitch);
                foreach (UUTTestPanelViewModelBase uutVm in UUTTestPanels)
                {
                    uutVm.IsShowDeviceIndex = false;
                    uutVm.DeviceIndex = 1;
                }

                // A forced open is one-shot: the flag is cleared before showing the dialog, so the
                // next call goes back to automatic assignment.
                if (isForceOpen)
                {
                    isForceOpen = false;
                    var settingVm = new MultiplexSwitchChannelsSettingViewModel(UUTTestPanels, WorkingPressureMultiplexSwitch);
                    var b = _uiVisualizer.ShowDialog("MultiplexSwitchChannelsSettingView", settingVm);
                    if (b.HasValue && b.HasValue && b.Value)
                    {
                        SaveStationChannelConfigsForMultiChannelSwitch();
                        return true;
                    }
                    return false;
                }

                // Automatic assignment runs only when every panel still has channel 0. Any manual
                // assignment leaves the existing choices as they are.
                var usedChannelNums = UUTTestPanels.Select(t => t.ChannelNum).Distinct().ToList();
                if (usedChannelNums.Count == 1 && usedChannelNums[0] == 0)
                {
                    var channels = (WorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfChannelCount).Channels;
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        if (channels != null && i < channels.Count)
                        {
                            // Picks the first free channel whose measuring capabilities include
                            // the panel's current gear. Setting Instrument afterwards marks the
                            // channel as taken for later panels. Panels past the channel count
                            // stop the loop, and a panel with no matching channel stays
                            // unassigned.
                            var channel = channels.Where(t => t.Instrument == null && t.MeasuringCapabilitys.Contains(UUTTestPanels[i].UUTInfo.PresentMeasuringGear)).FirstOrDefault();
                            if (channel != null)
                            {
                                UUTTestPanels[i].BoardNum = channel.BoardInfo.BoardNumber.Value;
                                UUTTestPanels[i].ChannelNum = channel.ChannelNumber;
                                UUTTestPanels[i].ChannelName = channel.Description;
                                channel.Instrument = UUTTestPanels[i].UUTInfo;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                SaveStationChannelConfigsForMultiChannelSwitch();
                return true;
            }

            foreach (UUTTestPanelViewModelBase uutVm in UUTTestPanels)
            {
                uutVm.IsShowDeviceIndex = true;
            }

            var setVM = new PressureMultiplexSwitchChannelsSettingViewModel(UUTTestPanels, this);
            // The dialog raises this event to rediscover devices. It is also called once here so
            // the dialog opens with a current list.
            setVM.RefreshLoadAllPressureMultiplexSwitchsEvent += new Action<PressureMultiplexSwitchChannelsSettingViewModel>(RefreshLoadAllPressureMultiplexSwitchsEvent);
            RefreshLoadAllPressureMultiplexSwitchsEvent(setVM);
            var a = _uiVisualizer.ShowDialog("PressureMultiplexSwitchChannelsSettingView", setVM);
            if (a.HasValue && a.HasValue && a.Value)
            {
                SaveStationChannelConfigsForMultiChannelSwitch();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs only in station mode without the traditional model. It saves one entry per panel
        /// with its name, device index, board, channel name and number. The same collection is set
        /// on the test configuration and the current calibration solution, and the solution's
        /// reference XML is rebuilt from it. Any exception stops the save without being reported.
        /// </summary>
        private void SaveStationChannelConfigsForMultiChannelSwitch()
        {
            try
            {
                if (IsSupportStation && !TestConfiguration.UsingTraditionalModel)
                {
                    var stationChannelConfigsForMultiChannelSwitch = new ObservableCollection<StationChannelConfigForMultiChannelSwitch>();
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        var model = new StationChannelConfigForMultiChannelSwitch()
                        {
                            StationName = UUTTestPanels[i].PanelName,
                            DeviceIndex = UUTTestPanels[i].DeviceIndex,
                            BoardNum = UUTTestPanels[i].BoardNum,
                            ChannelName = UUTTestPanels[i].ChannelName,
                            ChannelNum = UUTTestPanels[i].ChannelNum
                        };
                        stationChannelConfigsForMultiChannelSwitch.Add(model);
                    }

                    TestConfiguration.StationChannelConfigsForMultiChannelSwitch = stationChannelConfigsForMultiChannelSwitch;
                    StationSetting.CurrentCalibrationSolution.StationChannelConfigsForMultiChannelSwitch = stationChannelConfigsForMultiChannelSwitch;
                    StationSetting.CurrentCalibrationSolution.ReferenceConfigXML = StationSetting.CurrentCalibrationSolution.BuildReferenceConfigXML();
                    // The saved subscription is looked up by the solution's subscription ID. When
                    // it exists, it receives the new XML, the current time and the logged-in user
                    // before being saved.
                    var testSolutionSubscription = TestSolutionSubScriptionDAO.GetTestSolutionSubScription(StationSetting.CurrentCalibrationSolution.SubScriptionID);
                    if (testSolutionSubscription != null)
                    {
                        testSolutionSubscription.ReferenceConfigXML = StationSetting.CurrentCalibrationSolution.ReferenceConfigXML;
                        testSolutionSubscription.UpdateDate = DateTime.Now;
                        testSolutionSubscription.Operator = "";
                        var app = Application.Current as IApp;
                        testSolutionSubscription.Operator = app.LoginUser;
                    }

                    if (testSolutionSubscription != null)
                    {
                        if (TestSolutionSubScriptionDAO.Save(testSolutionSubscription))
                        {
                        }
                    }
                }

            }
            catch
            {

            }
        }

        #endregion
    }
}
