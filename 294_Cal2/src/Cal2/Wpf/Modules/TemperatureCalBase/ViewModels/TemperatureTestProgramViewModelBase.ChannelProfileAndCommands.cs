/*
 * Builds and writes the data-acquisition channel profile for the current temperature set point,
 * gathers the cascade-box channels from the multiplex switch, and runs the loop that checks
 * collected data after verification. SetCoolendChannelConfig and
 * IsNeedConfigurationDUTMulitChannel set per-panel flags that WriteChannelProfile later reads to
 * pick which ChannelInfo entries go to the device. InitializeCurrentSetPointChannelProfile lets
 * the user fix the channels if needed and then calls WriteChannelProfile.
 * GetCascadeBoxChannelsInfo reads the switch profile through
 * GetMultiplexChannelDeviceChannelProfile. The file ends with the command properties of the test
 * program view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Threading;
using Cal2.DataAccess;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Temperatures;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpaceModel;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules;
using Cal2.Wpf.Modules.BaseData;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2Chart;
using Microsoft.Win32;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        protected virtual void SetCoolendChannelConfig()
        {
            StringBuilder sb = new StringBuilder();

            // The cold-end flags are only turned on inside this block and never turned off in it,
            // so a true value left by an earlier call stays unless the check at the end of the
            // method clears the channel flag.
            if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile != null)
            {
                if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure)
                {
                    if (!CurrentSetPoint.SubscribedTestSolution.CoolendProfile.EnableInnerCoolend)//启用内部冷端则隐藏冷端温度显示
                    {
                        // A thermocouple UUT needs the cold-end temperature measured on its own
                        // channel, so the cold-end panel joins the profile and its reading is
                        // shown.
                        if (CalibrationTask.UUTType.IsTC())
                        {
                            CoolTestDataPanel.IsNeedConfigChannel = true;
                            IsShowCoolendTemperature = true;
                        }
                        // Any thermocouple standard that uses an internal or external ice box as
                        // reference also needs the cold-end channel, even when the UUT is not a
                        // thermocouple.
                        if (StdTestPanelList.Count(t => (t.ReferenceFeature == TemperatureReferenceFeature.ExternalIceBox ||
                            t.ReferenceFeature == TemperatureReferenceFeature.InternalIceBox) && t.IsTC) > 0)
                        {
                            CoolTestDataPanel.IsNeedConfigChannel = true;
                            IsShowCoolendTemperature = true;
                        }
                    }
                }
                else
                {
                    // With manual cold-end the fixed temperature from the profile is used, unless
                    // the senior CJC model is on; that case is handled below.
                    if (!CurrentSetPoint.SubscribedTestSolution.CoolendProfile.IsSeniorCJCConfigModel)
                        CoolendTemperature = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                    IsShowCoolendTemperature = true;
                }
                // The senior CJC model always shows the cold-end reading and needs its channel,
                // whatever AutoMeasure says.
                if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.IsSeniorCJCConfigModel)
                {
                    IsShowCoolendTemperature = true;
                    CoolTestDataPanel.IsNeedConfigChannel = true;
                }
            }
            // With no thermocouple anywhere (no standard with IsTC and no DUT with TCInfo) the
            // cold-end channel is dropped again, overriding any branch above.
            if (StdTestPanelList.All(t => !t.IsTC) && DUTTestPanelList.All(t => !(t.UUTInfo is TCInfo)))
                CoolTestDataPanel.IsNeedConfigChannel = false;
        }

        public virtual bool IsNeedConfigurationDUTMulitChannel(GeneralTemperatureTaskCalPointInfo currentPoint, TemperatureUUTInfo temperatureUUTInfo)
        {
            // Only a UUT with multichannel enabled can use more than one channel; for any other
            // UUT, WriteChannelProfile sends the single ChannelInfo.
            if (!temperatureUUTInfo.GetEnableMultichannel())
                return false;
            switch (temperatureUUTInfo.UUTType.UUTTypeID)
            {
                case UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER://热电阻温度变送器
                    // True only for this UUT type, while measuring, and when the calibration
                    // profile also has a linearity-verify item; every other case falls through to
                    // false.
                    if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Measure
                        && (CalibrationTask.CalProfile.GetTestItem(TemperatureCalibrationItemType.LinearityVerify) != null))
                    {
                        return true;//热电阻温度变送器测量点扫描切换时的切换值保持和自动扫描一致。
                    }
                    break;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Prepares the channels for the current set point: when the channel setting does not fit,
        /// the user configures the channels once (and the setting is checked again), then the
        /// channel profile is written to the device.
        /// </summary>
        public virtual bool InitializeCurrentSetPointChannelProfile()
        {
            if (!VerifyChannelSetting())
            {
                bool isExitingSmartConnection = false;
                bool configured = false;
                // The channel configuration step runs on the dispatcher thread; its result and the
                // smart-connection flag come back through the captured locals.
                DispatcherInvoke(() =>
                {
                    configured = ConfigDataAcquisitionChannel(false, out isExitingSmartConnection);
                });
                if (!configured)
                    return false;

                if (!VerifyChannelSetting())
                {
                    ShowModalError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_VERIFY_CHANNEL_CONFIG"));
                    return false;
                }

                // The device needs a moment after leaving a smart connection before it takes a
                // profile.
                if (isExitingSmartConnection)
                    Thread.Sleep(2000);
            }
            return WriteChannelProfile();
        }

        /// <summary>
        /// Returns true without writing when there is no multichannel collector, when its comm
        /// instance cannot take a profile, or when no channel needs configuring; false only after
        /// an error message or when the user gives up waiting for the lock.
        /// </summary>
        public virtual bool WriteChannelProfile()
        {
            List<DataAcquisitionChannelInfoBase> channelConfigs;
            if (WorkingMultiChannelTemperatureCollector == null)
            {
                return true;
            }
            // A collector whose comm instance does not implement ISetDataAcquisitionChannelProfile
            // has nothing to write, which counts as success.
            ISetDataAcquisitionChannelProfile setter = WorkingMultiChannelTemperatureCollector.CommInstance as ISetDataAcquisitionChannelProfile;
            if (setter == null)
            {
                return true;
            }

            channelConfigs = new List<DataAcquisitionChannelInfoBase>();
            // The lambda always returns true, so All visits every standard panel and acts as a
            // loop; the list is built in the order standards, cold end, then DUTs.
            StdTestPanelList.All(t =>
            {
                if (t.IsNeedConfigChannel && t.ChannelInfo != null)
                {
                    channelConfigs.Add(t.ChannelInfo);
                }
                return true;
            });

            if (CoolTestDataPanel.IsNeedConfigChannel && CoolTestDataPanel.ChannelInfo != null)
            {
                channelConfigs.Add(CoolTestDataPanel.ChannelInfo);
            }

            foreach (var item in DUTTestPanelList)
            {
                if (item.IsNeedConfigChannel && item.ChannelInfo != null)
                {
                    // For a multichannel DUT every entry of ChannelInfos is sent instead of the
                    // single ChannelInfo.
                    if (IsNeedConfigurationDUTMulitChannel(CurrentSetPoint, item.UUTInfo))
                                        {
                        for (int i = 0; i < item.ChannelInfos.Count; i++)
                                        {
                            channelConfigs.Add(item.ChannelInfos[i]);
                        }
                                    }
                    else channelConfigs.Add(item.ChannelInfo);
                }
            }

            //HACK-20160328:标温扫描箱输出通道1，切换通道2
            if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Q1)
            {
                //匹配2号标温扫描箱且通道1已绑定通道2未绑定的点
                var findChannels = channelConfigs.Where(t => t is DataAcquisitionChannelInfo && (t as DataAcquisitionChannelInfo).BoardInfo.BoardType == DataAcquisitionBoardType.SecondaryBox)?.ToList();
                if (findChannels != null && findChannels.Count() > 0)
                {
                    // Secondary-box channels are grouped per board number; each board with no
                    // channel numbered 2 gets special handling.
                    var groups = findChannels.GroupBy(t => (t as DataAcquisitionChannelInfo).BoardInfo.BoardNumber);
                    foreach (var group in groups)
                    {
                        if (!group.Any(t => (t as DataAcquisitionChannelInfo).ChannelNumber == 2))
                        {
                            // The first channel of the group takes the measuring item, gear and
                            // RTD wire type from the board's entry at index 1 of Channels, and
                            // that same channel object is appended to the list once more.
                            var sou = (group.FirstOrDefault() as DataAcquisitionChannelInfo).BoardInfo.Channels[1];
                            DataAcquisitionChannelInfo dest = group.FirstOrDefault() as DataAcquisitionChannelInfo;

                            dest.MeasuringItem = sou.MeasuringItem;
                            dest.Gear = sou.Gear;
                            dest.RTDWireType = sou.RTDWireType;

                            channelConfigs.Add(dest);
                        }
                    }
                }
            }

            //END-HACK-20160328:标温扫描箱输出通道1，切换通道2

            if (channelConfigs.Count == 0)
                return true;
            // The task name is stored even without a smart connection; only a smart connection
            // gets the time suffix and has it stamped on every channel.
            SmartConnectionTaskName = CalibrationTask.TaskName;
            if (WorkingMultiChannelTemperatureCollector.CommInstance is ISmartConnection)//HACK-20150902-检测连接端,标识任务开始和结束,用在端口管理上。
            {
                // Several tasks can share the same port, so a time of day is appended; for example
                // task "A" started at 14:05:09 becomes "A-140509".
                SmartConnectionTaskName = CalibrationTask.TaskName + "-" + DateTime.Now.ToString("HHmmss");//由于标温的端口复用-需增加标识随机性
                channelConfigs.All(t =>
                {
                    t.InstrumentInfo1 = SmartConnectionTaskName;
                    return true;
                });
            }
            //END-HACK-20150902-检测连接端,标识任务开始和结束,用在端口管理上。
            bool refreshMeasuring = false;//是否重新设置测量方式
            // When the current item needs correction, the device is also told to set the measuring
            // mode again.
            if (CorrectProcessHelper.IsNeedCorrect(CurrentCalibrationItem))
                refreshMeasuring = true;

            if (setter.IsNeedLockDevice)
            {
                string promopt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COLLECTOR_CONFLICT_MSG");
                // For this one collector ID the conflict prompt uses a separate text formatted
                // with the version read from the device.
                if (WorkingMultiChannelTemperatureCollector.ID == "F5D6FF4BF0A94E55851B8A8C1499EA30")//主机软件版本V80生成内容独立进行处理
                    promopt = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONST_685COLLECTOR_CONFLICT_V80_MSG"),
                        WorkingMultiChannelTemperatureCollector.CommInstance.GetDeviceVersion());
                // Each failed lock attempt waits one second; after three failures the user is
                // asked: Yes sets the counter to zero for three more tries, No breaks out and the
                // method returns false.
                int timesRetry = 0;
                do
                {
                    if (LockSharingDevice())
                    {
                        bool wResult = false;
                        try
                        {
                            // Any exception from the device is swallowed, leaving wResult false so
                            // it shows the same error as a refused profile; the finally releases
                            // the lock in either case.
                            wResult = setter.SetChannelProfile(channelConfigs, refreshMeasuring);
                        }
                        catch { }
                        finally
                        {
                            UnLockCurrentPointSharingDevice();
                        }

                        if (!wResult)
                        {
                            ShowModalError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_SET_CHANNEL"));
                            return false;
                        }
                        else
                            return true;
                    }
                    Thread.Sleep(1000);
                    if (++timesRetry >= 3)
                    {
                        // The question defaults to No, so declining stops the retries.
                        if (ShowModalQuestion(promopt, MessageBoxResult.No, HEAT_PRESERVATION_EXTENDED_TIME_S) == MessageBoxResult.Yes)
                        {
                            timesRetry = 0;//再次尝试
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                while (timesRetry < 3);
                if (timesRetry >= 3)
                {
                    return false;
                }
            }
            else
            {
                // Without locking, the profile is written once with no retry and no exception
                // handling.
                Boolean retVal = setter.SetChannelProfile(channelConfigs, refreshMeasuring);

                if (!retVal)
                {
                    ShowModalError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_SET_CHANNEL"));
                    return false;
                }
                return retVal;
            }
            return true;
        }

        /// <summary>
        /// 获得敏捷多路开关的通道配置信息-
        /// 直接读取敏捷开关的通道配置信息
        /// 实例方式下-通道配置由方式决定-需要共享通道信息
        /// </summary>
        public virtual List<DataAcquisitionBoardInfo> GetMultiplexChannelDeviceChannelProfile()
        {
            ConfigurableDevice switchDevice = GetMyWorkingMultiSwitch();
            // A virtual switch gives its profile directly and skips the sharing registry.
            if (switchDevice.CommInstance.IsVirtualed)
            {
                return (switchDevice.CommInstance as IGetDataAcquisitionChannelProfile).GetChannelProfile();
            }
            SharingDevice shareDevice = SharingDeviceManager.Instance.FindSharingDevice(switchDevice);
            // The first caller registers the switch as shared and then looks the registration up
            // again, so the first call already uses it.
            if (shareDevice == null)
            {
                SharingDeviceManager.Instance.AddSharingDevice(switchDevice, this);
                shareDevice = SharingDeviceManager.Instance.FindSharingDevice(switchDevice);
            }
            // Null comes back when the switch cannot communicate or could not be registered as
            // shared.
            if (!HasCommunicationCapability(switchDevice) || shareDevice == null)
            {
                return null;
            }

            IGetDataAcquisitionChannelProfile getter = switchDevice.CommInstance as IGetDataAcquisitionChannelProfile;

            var channelInfos = shareDevice.GetShareChannelProfiles();

            // When no shared profile exists yet, a device with a fixed profile is read directly;
            // otherwise the possibly null shared profile is returned.
            if (channelInfos == null)
            {
                if (getter.FixedChannelProfile)//设备的静态配置需从设备读取
                {
                    return getter.GetChannelProfile();
                }
            }
            return channelInfos;
        }

        /// <summary>
        /// The channels of the cascade box, gathered by GetCascadeBoxChannelsInfo and handed to the
        /// cascade switch for its profile and scans.
        /// </summary>
        public List<DataAcquisitionChannelInfo> SwitchCascadeChannelsInfo { get; private set; }

        /// <summary>
        /// Returns the first channel of each board used by a DUT, set up for fast single readings;
        /// for example DUT channels on board 2 (channels 3 and 5) and board 4 (channel 1) give
        /// board 2 channel 1 and board 4 channel 1.
        /// </summary>
        public List<DataAcquisitionChannelInfo> GetCascadeBoxChannelsInfo()
        {
            DataAcquisitionChannelInfo channelInfo;
            if (SwitchCascadeChannelsInfo == null)
                SwitchCascadeChannelsInfo = new List<DataAcquisitionChannelInfo>();
            // The same list instance is reused and emptied on each call, so
            // SwitchCascadeChannelsInfo always holds only the latest result.
            SwitchCascadeChannelsInfo.Clear();

            List<DataAcquisitionBoardInfo> boardInfos = GetMultiplexChannelDeviceChannelProfile();

            foreach (var item in DUTTestPanelList)
            {
                channelInfo = item.ChannelInfo as DataAcquisitionChannelInfo;

                // DUT panels whose channel is not a DataAcquisitionChannelInfo, or is null, take
                // no part in cascading.
                if (channelInfo == null)
                {
                    continue;
                }
                else if (SwitchCascadeChannelsInfo.Count == 0 || SwitchCascadeChannelsInfo.All(t => t.BoardInfo.BoardNumber != channelInfo.BoardInfo.BoardNumber))
                {
                    // Boards missing from the switch profile, or a null profile, give no cascade
                    // channel and the DUT is skipped.
                    DataAcquisitionChannelInfo cascadeChannelInfo = boardInfos?.FirstOrDefault(t => t.BoardNumber == channelInfo.BoardInfo.BoardNumber)?.Channels.FirstOrDefault(t => t.ChannelNumber == 1);

                    if (cascadeChannelInfo == null)
                        continue;
                    // These settings are written onto the channel objects taken from the profile
                    // list: one reading, fast rate, no reading delay and no compensation interval.
                    cascadeChannelInfo.Times = 1;
                    cascadeChannelInfo.Rate = DataAcquisitionRate.Fast;
                    cascadeChannelInfo.ChannelReadingDealy = 0;
                    cascadeChannelInfo.CompensateInterval = 0;
                    SwitchCascadeChannelsInfo.Add(cascadeChannelInfo);
                }
            }

            // Only the first cascade channel that has a measuring item is marked as the standard
            // sensor channel.
            var dupStandardItem = SwitchCascadeChannelsInfo.Where(t => t.MeasuringItem != null).FirstOrDefault();
            if (dupStandardItem != null)
                dupStandardItem.IsStandardSensorChannel = true;

            return SwitchCascadeChannelsInfo;
        }
        #region "验证数据"
        private bool _IsVerifyCollectDataFinished;
        /// <summary>
        /// Goes through SetPropertyValue with a lambda naming the property; VerifyCollectData sets
        /// it true once a cycle is collected and false when it leaves.
        /// </summary>
        public bool IsVerifyCollectDataFinished
        {
            get
            { return _IsVerifyCollectDataFinished; }
            set
            {
                SetPropertyValue(ref _IsVerifyCollectDataFinished, value,
                    () => IsVerifyCollectDataFinished);
            }
        }
        /// <summary>
        /// 验证任务结束后，启动一周期数据采集判断曲线的情况
        /// </summary>
        public virtual void VerifyCollectDataProcess(GeneralTemperatureTaskCalPointInfo point)
        {
        }
        /// <summary>
        /// Collects one cycle, then waits for the user: Redo clears the data and collects again,
        /// while OK, a stopped task or EnableVerifyCollecteData turning false ends the method.
        /// </summary>
        protected void VerifyCollectData(GeneralTemperatureTaskCalPointInfo point)
        {
            try
            {
                EnableVerifyCollecteData = true;
                InitCollectData(point, 1);
                do
                {
                    // The click flags are cleared before each cycle, so a click from an earlier
                    // wait does not end or repeat this one.
                    IsCollectionPanelClickRedo = false;//重采
                    IsCollectionPanelClickOk = false;
                    IsVerifyCollectDataFinished = false;
                    ClearCollectData(point);//清除已经采集到的数据点；
                    Thread.Sleep(500);
                    AutoCollectOneCycleDataOfIndicator(point, 1);//只是采集一个循环周期的数据
                    IsVerifyCollectDataFinished = true;//是当前采集数据已采集完成———最后再采集一大点或一小点； 
                    StopSimpleDAQScan();//结束采集;
                    while (true)
                    {
                        // Polls every 200 ms; the only exit is through this return, or the break
                        // for Redo that starts the next cycle.
                        if (!IsTaskRunning() || IsCollectionPanelClickOk || !EnableVerifyCollecteData)
                            return;
                        if (IsCollectionPanelClickRedo)//重采
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(200);
                        }
                    }
                }
                while (IsCollectionPanelClickRedo);
            }
            finally
            {
                // The finally resets all flags whether the loop returned or threw, so the next
                // verification starts clean.
                EnableVerifyCollecteData = false;
                IsVerifyCollectDataFinished = false;
                IsCollectionPanelClickRedo = false;
                IsCollectionPanelClickOk = false;
            }
        }
        #endregion
        /// <summary>
        /// 敏捷扫描箱在主流程中启用？
        /// </summary>
        protected bool IsEnabledChannelConfigWithScan()
        {
            // An offline scanner switches the dashboard flag off for good, so later calls return
            // false until something sets it again.
            if (TemperatureCalTaskManager.Instance.DashboardViewModel.IsSetChannelWithScan &&
                !ScannerProvider.ScannerInstance.Online())
            {
                TemperatureCalTaskManager.Instance.DashboardViewModel.IsSetChannelWithScan = false;
            }
            return TemperatureCalTaskManager.Instance.DashboardViewModel.IsSetChannelWithScan;
        }
        #region 命令列表

        /// <summary>
        /// Each command has a private setter, so only code of this class can assign it.
        /// </summary>
        public IDelegateCommand StartCalibrationCommand { get; private set; }

        public IDelegateCommand StopCalibrationCommand { get; private set; }

        public IDelegateCommand ConfigCalibrationTaskCommand { get; private set; }

        public IDelegateCommand ConfigCalibrationStrategyCommand { get; private set; }

        public IDelegateCommand MuiltiChannelSettingCommand { get; private set; }

        public IDelegateCommand CommunicationSettingCommand { get; private set; }
        public IDelegateCommand VerifyChannelCommand { get; private set; }

        public IDelegateCommand CollectDataCommand { get; private set; }

        public IDelegateCommand StopCollectDataCommand { get; private set; }

        public IDelegateCommand SkipCommand { get; private set; }

        public IDelegateCommand SwitchTetsPointCommand { get; private set; }

        public IDelegateCommand SwitchTestSequenceCommand { get; private set; }

        public IDelegateCommand CalRemarkCommand { get; private set; }

        public IDelegateCommand ShowCalibrationRecordCommand { get; private set; }

        public IDelegateCommand ExportRecordCommand { get; private set; }
        public IDelegateCommand TemperatureConversionCommand { get; private set; }

        public IDelegateCommand ActivateTemperatureTestProgramCommand { get; private set; }

        public IDelegateCommand CloseTestProgramCommand { get; private set; }

        public IDelegateCommand SaveManualCollectDataCommand { get; private set; }

        public IDelegateCommand ResetManualCollectDataCommand { get; private set; }

        public IDelegateCommand ShowMoniterPanelCommand { get; private set; }

        public IDelegateCommand ExecuteAutoControlTemperatureCommand { get; private set; }

        public IDelegateCommand SetStandbyTemperatureCommand { get; private set; }

        public IDelegateCommand ManualCollectReferenceDataCommand { get; private set; }

        public IDelegateCommand ManualCollectDUTDataCommand { get; private set; }

        public IDelegateCommand ControlTemperatureRateChangedCommand { get; private set; }

        public IDelegateCommand ConfigCurrentTestSolutionCommand { get; private set; }

        public IDelegateCommand ConfigControlTemperatureParameterCommand { get; private set; }

        public IDelegateCommand SetDefaultViewCommand { get; private set; }

        public IDelegateCommand ExpandBriefViewCommand { get; private set; }

        public IDelegateCommand ShrinkBriefViewCommand { get; private set; }

        public IDelegateCommand CollectionPanelClickOkCommand { get; private set; }

        public IDelegateCommand CollectionPanelClickRedoCommand { get; private set; }

        public IDelegateCommand CollectionPanelSwitchDataModeCommand { get; private set; }

        public IDelegateCommand ShowErrorChartCommand { get; private set; }

        public IDelegateCommand ModifyUUTIndexCommand { get; private set; }

        public IDelegateCommand SaveCalibrationLogsCommand { get; private set; }

        public IDelegateCommand GetTemperatureControllerMessageCommand { get; private set; }

        public IDelegateCommand ControlModelChangedCommand { get; private set; }

        public IDelegateCommand ShowHistoryLogsCommand { get; private set; }

        public IDelegateCommand ShowSingleCollectionLogCommand { get; private set; }

        public IDelegateCommand ShowCalProcessLogsCommand { get; private set; }

        /// <summary>
        /// Unlike the commands, this callback has a public setter, so code outside the class can
        /// install it.
        /// </summary>
        public Action<int> SVPositionChanged { get; set; }

        public IDelegateCommand UploadRecordsCommand { get; private set; }

        public IDelegateCommand SaveCommunicationConfigCommand { get; private set; }

        public IDelegateCommand AutoScanConfigurableDevicesCommand { get; private set; }

        public IDelegateCommand SetDeviceModeToOtherTestPanelCommand { get; private set; }

        public IDelegateCommand CommunicationLinesManagementCommand { get; private set; }

        public IDelegateCommand OpenCollectionPanelCommand { get; private set; }
        #endregion


    }
}
