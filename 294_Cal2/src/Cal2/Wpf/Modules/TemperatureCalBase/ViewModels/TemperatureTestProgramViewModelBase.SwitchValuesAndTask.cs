/*
 * Reads the on/off state of each calibrating device channel from the temperature collector and
 * turns it into a confirmed switch state on that channel's panel. Raw readings come from a
 * multimeter channel, from a multi-channel collector or from a cascaded secondary box.
 * SetDUTSwitchStatus debounces each reading per panel using the panel's IsSwitchAction and
 * SwitchActionTime fields, which every read path updates. Each read loop checks the ProgramStatus
 * predicates below and stops early once the program leaves its running states. The rest of the
 * class part holds task-name properties and the sharing-device lock members, which reuse those
 * predicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.ModuleBase.Localization;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {

        /// <summary>
        /// 设置受试设备开关状态
        /// </summary>
        /// <param name="dutPanel"></param>
        /// <param name="currentStatus"></param>
        /// <param name="isReset"></param>
        public void SetDUTSwitchStatus(TemperatureDUTTestPanel dutPanel, SwitchStatus currentStatus, bool isReset)
        {
            // A reset forgets any pending change and takes the reading as the new baseline.
            if (isReset)
            {
                dutPanel.IsSwitchAction = false;
                dutPanel.SwitchStatus = currentStatus;
                dutPanel.SwitchActionTime = null;
            }
            else
            {
                // Outside a reset a change goes through a debounce. Example, with a multi-switch
                // data interface: at 0 ms the reading differs, so the time and standard
                // temperature are stored. At 300 ms it still differs and nothing happens. At 600
                // ms it still differs and the change is accepted. If the reading matches the old
                // state again at 300 ms, the timer is cleared and the next difference starts over.
                if (dutPanel.SwitchStatus != currentStatus)
                {
                    if (dutPanel.SwitchActionTime == null)
                    {
                        dutPanel.SwitchActionTime = DateTime.Now;
                        // The standard temperature is captured when the change is first seen, not
                        // when it is confirmed 500 ms later.
                        dutPanel.TemperatureValue = StandardTemperature;
                        // Without a multi-switch data interface there is no debounce, and the
                        // first differing reading is accepted at once.
                        if (!HasReadingMultiSwitchChannelDataInterface())
                        {
                            dutPanel.SwitchStatus = currentStatus;
                            dutPanel.IsSwitchAction = true;
                        }
                    }
                    else if (!dutPanel.IsSwitchAction && (DateTime.Now - dutPanel.SwitchActionTime.Value).TotalMilliseconds > 500)
                    {
                        dutPanel.SwitchStatus = currentStatus;
                        dutPanel.IsSwitchAction = true;
                    }
                }
                else
                {
                    // Once a change has been accepted, the stored time is kept even if the reading
                    // later returns to the same state.
                    if (!dutPanel.IsSwitchAction)
                    {
                        dutPanel.SwitchActionTime = null;
                    }
                }
            }
        }

        /// <summary>
        /// 读取温度采集的开关量值
        /// </summary>
        /// <param name="isReset"></param>
        public void ReadMultimeterDutSwitchValue(bool isReset)
        {
            var runningDutChanels = DUTTestPanelList.Where(t => t.IsCalibrating(CurrentSetPoint));
            // Every branch of the lambda returns true, so All never stops early and each
            // calibrating channel is visited.
            var result = runningDutChanels.All(t =>
            {
                // A channel whose change was already accepted is skipped, unless this is a reset.
                if (!isReset && t.IsSwitchAction)
                {
                    return true;
                }

                if (!HasCommunicationCapability(WorkingMultiplexChannelSwitch))
                {
                    return true;
                }

                SwitchValue switchValue = null;
                int count = 0;
                // A null reading is retried. The count goes from 1 to 5 on successive nulls and
                // the loop exits after the fifth, so a channel gets at most five attempts before
                // it is marked Unknown.
                do
                {
                    if (!IsContinueRunningTask())
                    {
                        return true;
                    }

                    switchValue = GetMultimeterSwitchValue(t.ChannelInfo);
                    if (switchValue is null)
                    {
                        count++;
                    }
                } while (switchValue is null && count <= 4);
                var currentStatus = SwitchStatus.Unknown;
                if (switchValue != null)
                {
                    currentStatus = switchValue.CurrentStatus;
                }

                SetDUTSwitchStatus(t, currentStatus, isReset);
                return true;
            });

            // Process info is added for the whole panel list, including channels that are not
            // calibrating at this set point.
            AddSwitchCalProcessInfo(DUTTestPanelList);
        }

        /// <summary>
        /// Returns false only when the collector has the effective-reading interface and that
        /// interface rejects the standard channel together with the calibrating device channels. In
        /// that case a localized error dialog is shown first.
        /// </summary>
        protected bool ValidSwitchCalibrationChannelConfig()
        {
            // A missing collector, a failed comm instance or a collector without the interface is
            // not treated as an error, so the method returns true.
            if (WorkingMultiChannelTemperatureCollector is null || !WorkingMultiChannelTemperatureCollector.CreateCommInstance())
            {
                return true;
            }

            var commInst = WorkingMultiChannelTemperatureCollector.CommInstance as IEffectiveReadingTemperatureSwitchValue;
            if (null == commInst)
            {
                return true;
            }

            if (!commInst.IsEffectiveSwitchChannelConfig(StandardTestDataPanel.ChannelInfo, DUTTestPanelList.Where(t => t.IsCalibrating(CurrentSetPoint)).Select(t => t.ChannelInfo).ToList()))
            {
                ShowModalError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SECONDARYBOX_SWITCH_CHANNEL_ERROR"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when the collector can communicate and implements the effective switch-reading
        /// interface. For the one collector ID checked below, the standard channel must also sit on
        /// a SecondaryBox board.
        /// </summary>
        public bool HasReadingMultiSwitchChannelDataInterface()
        {
            if (HasCommunicationCapability(WorkingMultiChannelTemperatureCollector) &&
                WorkingMultiChannelTemperatureCollector.CommInstance is IEffectiveReadingTemperatureSwitchValue)
            {
                if (WorkingMultiChannelTemperatureCollector.ID ==
                    "F5D6FF4BF0A94E55851B8A8C1499EA30")//二次箱的温度采集器兼容
                {
                    if (StandardTestDataPanel.ChannelInfo is DataAcquisitionChannelInfo info &&
                        info.BoardInfo.BoardType ==
                        DataAcquisitionBoardType.SecondaryBox)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the collector's cascade interface reports support for extended channels. For
        /// the listed collector ID, every panel in DUTTestPanelList must be on a SecondaryBox
        /// board, whether or not it is calibrating.
        /// </summary>
        public bool HasReadingCascadeChannelDataInterface()
        {
            if (HasCommunicationCapability(WorkingMultiChannelTemperatureCollector) &&
                WorkingMultiChannelTemperatureCollector.CommInstance is
                    IReadingCascadeChannelTemperatureSwitchValue &&
                (WorkingMultiChannelTemperatureCollector.CommInstance as
                    IReadingCascadeChannelTemperatureSwitchValue).CanSupportExtendedChannels)
            {
                if (WorkingMultiChannelTemperatureCollector.ID == "F5D6FF4BF0A94E55851B8A8C1499EA30")
                {
                    return DUTTestPanelList.All(t =>
                        t.ChannelInfo is DataAcquisitionChannelInfo info &&
                        info.BoardInfo.BoardType ==
                            DataAcquisitionBoardType.SecondaryBox);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// 采集扩展通道数据
        /// </summary>
        /// <returns></returns>
        public List<DataAcquisitionChannelData> ReadTemperatureCollectorSwitchValue()
        {
            // Channels on SecondaryBox boards are read as one cascade batch. Every other
            // calibrating channel is read one at a time. Both results go into one list.
            var channelValues = new List<DataAcquisitionChannelData>();
            var device = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultiChannelTemperatureCollector);
            var dutChannels = DUTTestPanelList.Where(t => t.IsCalibrating(CurrentSetPoint)).Select(t => t.ChannelInfo)
                .ToList();
            var uutChannels =
                new List<DataAcquisitionChannelInfo>();
            foreach (var item in dutChannels)
            {
                // These settings are written onto the calibrating panels' own channel info
                // objects, so they stay in effect after this call.
                item.DataFilterMethod = DataCollectorFilteringMethod.None;
                item.Rate = DataAcquisitionRate.Fast;
                item.Times = 1;
                if (item is DataAcquisitionChannelInfo info &&
                    info.BoardInfo.BoardType ==
                    DataAcquisitionBoardType.SecondaryBox)
                {
                    uutChannels.Add(info);
                }
            }

            if (uutChannels.Count > 0)
            {
                foreach (var item in uutChannels)
                {
                    dutChannels.Remove(item);
                }
            }

            if (WorkingMultiChannelTemperatureCollector.CommInstance is IReadingMultiChannelData instance)
            {
                foreach (var item in dutChannels)
                {
                    if (device != null)
                    {
                        // When a sharing device exists, each channel is switched to first, and a
                        // channel whose scan fails or reports an error is skipped without a
                        // reading.
                        var scanSwitch = device.ScanChannelOfMultiTemperatureCollector(item);
                        if (scanSwitch == null || !scanSwitch.IsCorrect)
                        {
                            continue;
                        } 
                    }

                    device?.DelayOfMultiTemperatureCollector(item);
                    // A fixed 100 ms pause comes after the collector delay and before the channel
                    // is read.
                    Thread.Sleep(100);
                    DataAcquisitionChannelData data = instance.GetSwitchChannelData(item);

                    // The stop check runs after each read. If the task has stopped, null is
                    // returned and readings gathered so far are discarded.
                    if (!IsContinueRunningTask())
                    {
                        return null;
                    }

                    if (data != null)
                    {
                        channelValues.Add(data);
                    }
                }
            }

            if (uutChannels.Count > 0 &&
                HasCommunicationCapability(WorkingMultiChannelTemperatureCollector) &&
                WorkingMultiChannelTemperatureCollector.CommInstance is
                    IReadingCascadeChannelTemperatureSwitchValue &&
                (WorkingMultiChannelTemperatureCollector.CommInstance as
                IReadingCascadeChannelTemperatureSwitchValue).CanSupportExtendedChannels)
            {
                // Runs before the scan starts, and the scan is given SwitchCascadeChannelsInfo.
                GetCascadeBoxChannelsInfo();
                // The shared device's working comm instance is preferred. The collector's own
                // instance is used only when no sharing device is found.
                var temSwitch = device != null
                    ? (device.WorkingDevice.CommInstance as IReadingCascadeChannelTemperatureSwitchValue)
                    : (WorkingMultiChannelTemperatureCollector.CommInstance as IReadingCascadeChannelTemperatureSwitchValue);
                temSwitch.StartScanSwitchChannels(SwitchCascadeChannelsInfo);
                // The batch request names all calibrating channels, not only the SecondaryBox ones
                // split off above.
                var calibrationData = temSwitch.GetChannelsSwitchData(SwitchCascadeChannelsInfo, DUTTestPanelList.Where(t => t.IsCalibrating(CurrentSetPoint)).Select(t => t.ChannelInfo).ToList());
                if (calibrationData != null)
                {
                    channelValues.AddRange(calibrationData.SwitchChannelData);
                }

                // Scanning is stopped after the read whether or not data came back.
                temSwitch.StopScanSwitchChannels();

            }

            return channelValues;
        }

        /// <summary>
        /// Reads every calibrating channel in one request through the shared device and returns
        /// null if there is no sharing device or the channel scan fails. The cascade interface is
        /// tried first. Otherwise the effective-reading interface is used.
        /// </summary>
        public virtual MultiSwitchCalibrationData ReadSwitchCalibrationDataEfficiently()
        {
            var device = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultiChannelTemperatureCollector);

            if (device == null) return null;

            if (HasReadingCascadeChannelDataInterface())
            {
                var temSwitch =
                    (device.WorkingDevice.CommInstance as IReadingCascadeChannelTemperatureSwitchValue);
                return temSwitch.GetChannelsSwitchData(SwitchCascadeChannelsInfo, DUTTestPanelList.Where(t => t.IsCalibrating(CurrentSetPoint)).Select(t => t.ChannelInfo).ToList());
            }

            var commInst = device.WorkingDevice.CommInstance as IEffectiveReadingTemperatureSwitchValue;

            // The scan targets the standard channel, or the first device panel's channel when the
            // standard panel needs no channel configuration.
            DataAcquisitionChannelInfo boardInfo = StandardTestDataPanel.ChannelInfo as DataAcquisitionChannelInfo;
            if (!StandardTestDataPanel.IsNeedConfigChannel)
            {
                boardInfo = DUTTestPanelList.FirstOrDefault().ChannelInfo as DataAcquisitionChannelInfo;
            }

            // This is computed before the scan so it compares against the channel the device had
            // selected before this call. The extra settle delay is only added when the channel
            // changes.
            var isDelay = !ReferenceEquals(device.CurrentChannelInfo, boardInfo);
            if (!device.ScanSwitchChannelEfficiently(boardInfo))
            {
                return null;
            }

            #region 加延时

            if (isDelay)
            {
                Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChannelReadingDealy);
            }

            // The collector delay always runs, using a fast rate and the board channel's reading
            // count.
            device.DelayOfMultiTemperatureCollector(new DataAcquisitionChannelInfo { Rate = DataAcquisitionRate.Fast, Times = boardInfo.Times });

            #endregion

            // The read always passes the standard panel's channel, even when the scan used a
            // device panel's channel.
            return commInst.GetChannelSwitchData(StandardTestDataPanel.ChannelInfo as DataAcquisitionChannelInfo, DUTTestPanelList.Where(t => t.IsCalibrating(CurrentSetPoint)).Select(t => t.ChannelInfo).ToList());
        }

        #region IProgramName

        public override string Name
        {
            get
            {
                // Without a task, the object's ToString text is shown instead.
                if (CalibrationTask == null)
                    return ToString();
                return CalibrationTask.TaskName;
            }
        }

        public override string HeaderTip
        {
            get { return ""; }
        }

        #endregion

        #region 任务属性

        private TemperatureCalTask _CalibrationTask;
        /// <summary>
        /// 校准任务
        /// </summary>
        public TemperatureCalTask CalibrationTask
        {
            get => _CalibrationTask;
            set => SetPropertyValue(ref _CalibrationTask, value);
        }

        private string _SmartConnectionTaskName;
        /// <summary>
        /// 寄存当前活动正在进行的智能连接任务
        /// </summary>
        public string SmartConnectionTaskName
        {
            get => _SmartConnectionTaskName;
            set => SetPropertyValue(ref _SmartConnectionTaskName, value, () => SmartConnectionTaskName);
        }

        /// <summary>
        /// Localized prefix followed by the task name. Unlike Name, this has no fallback when
        /// CalibrationTask is unset.
        /// </summary>
        public string TaskMessageTitle
        {
            get { return LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FROM_TASK") + $"{CalibrationTask.TaskName}"; }
        }

        public bool IsReadingBoardInfo
        {
            get => _IsReadingBoardInfo;
            set => SetPropertyValue(ref _IsReadingBoardInfo, value);
        }
        #endregion

        #region 业务逻辑

        /// <summary>
        /// 验证当前是否仍然是采集状态
        /// 用于采集是否要继续读数，结束时修改界面参数
        /// </summary>
        /// <returns></returns>
        public virtual bool IsContinueRunningTask()
        {
            bool isContinue = false;
            if (ProgramStatus != TemperatureTestProgramStatus.Finished
                && ProgramStatus != TemperatureTestProgramStatus.Stopped
                && ProgramStatus != TemperatureTestProgramStatus.Stopping
                && ProgramStatus != TemperatureTestProgramStatus.NoStartup
                && ProgramStatus != TemperatureTestProgramStatus.ProgramException)
            {
                isContinue = true;
            }

            return isContinue;
        }

        /// <summary>
        /// 采集状态是否开始工作
        /// </summary>
        /// <returns></returns>
        public virtual bool IsCollectProgram()
        {
            // True only during the five collection-phase statuses, which include
            // StoppingCollectingData.
            bool isContinue = false;
            if ((ProgramStatus == TemperatureTestProgramStatus.CollectingData ||
                    ProgramStatus == TemperatureTestProgramStatus.StoppingCollectingData ||
                    ProgramStatus == TemperatureTestProgramStatus.CapturingSwitchAction||
                  ProgramStatus == TemperatureTestProgramStatus.WaittingCollectionDevice) ||
                ProgramStatus == TemperatureTestProgramStatus.ChannelVerifing)
            {
                isContinue = true;
            }

            return isContinue;
        }

        /// <summary>
        /// 判断采集程序是否还在运行
        /// 对话框显示后的响应
        /// </summary>
        /// <returns></returns>
        public virtual bool IsTaskRunning()
        {
            // Same as IsContinueRunningTask, except that Stopping still counts as running.
            bool isContinue = false;
            if (ProgramStatus != TemperatureTestProgramStatus.Finished && ProgramStatus != TemperatureTestProgramStatus.Stopped && ProgramStatus != TemperatureTestProgramStatus.NoStartup &&ProgramStatus != TemperatureTestProgramStatus.ProgramException)
            {
                isContinue = true;
            }

            return isContinue;
        }

        /// <summary>
        /// 验证当前是否仍然是采集状态
        /// 用于gf检查是否继续控制
        /// </summary>
        /// <returns></returns>
        public virtual bool IsContinueCollectingData()
        {
            // Like IsContinueRunningTask, but StoppingCollectingData also counts as no longer
            // collecting.
            bool isContinue = false;
            if (ProgramStatus != TemperatureTestProgramStatus.Finished
                && ProgramStatus != TemperatureTestProgramStatus.Stopped
                && ProgramStatus != TemperatureTestProgramStatus.Stopping
                && ProgramStatus != TemperatureTestProgramStatus.NoStartup
                && ProgramStatus != TemperatureTestProgramStatus.ProgramException
                && ProgramStatus != TemperatureTestProgramStatus.StoppingCollectingData)
            {
                isContinue = true;
            }

            return isContinue;
        }


        private void ActivateTemperatureTestProgram()
        {
            // Passes this view model's task to the task manager so that the task's program window
            // is activated.
            TemperatureCalTaskManager.Instance.ActivateTestProgramWindow(CalibrationTask);
        }

        #endregion

        #region ILockSharingDeviceViewModel成员

        bool ILockSharingDeviceViewModel.IsRunning()
        {
            return IsRunning;
        }

        bool ILockSharingDeviceViewModel.IsContinueRunning()
        {
            // The sharing-device lock sees Stopping as not running on, because this uses
            // IsContinueRunningTask rather than IsTaskRunning.
            return IsContinueRunningTask();
        }

        bool ILockSharingDeviceViewModel.IsEnabledDeviceSharingMode()
        {
            return IsEnabledDeviceSharingMode;
        }

        #endregion
    }
}
