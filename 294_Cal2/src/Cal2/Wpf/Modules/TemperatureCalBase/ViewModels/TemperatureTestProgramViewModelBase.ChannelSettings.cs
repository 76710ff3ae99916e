/*
 * Checks and configures the data-acquisition channels that the DUT, standard and cold-end panels
 * use at the current calibration set point. VerifyChannelSetting is the main gate: it recomputes
 * each DUT panel's need for a channel through IsNeedConfigurationDUTChannel, checks for missing
 * channels and cold-junction rules, validates switch items, and calls HasChannelOccupied to find
 * conflicts with channels shared through SharingDeviceManager. ConfigDataAcquisitionChannel opens
 * one of two channel-setting dialogs. When a dialog is accepted it restores the set point's
 * channel configuration and may set NeedRecoverCurrentSetPointRecognizer, a flag that
 * RecoverCurrentSetPointRecognizerConfig resets after rebinding recognizers to DUT panels.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.Views;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Data.Common;

#endregion

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// LEC温度校准程序界面基类
    /// </summary>
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        #region Methods

        /// <summary>
        /// 配置通道
        /// </summary>
        /// <returns></returns>
        public virtual bool VerifyChannelSetting()
        {
            // Collects a missing channel from the DUT, standard and cold-end panels. It is only
            // acted on after the cold-junction rule below, which can return false first.
            bool hasChannelInfoNull = false;
            foreach (TemperatureDUTTestPanel panel in DUTTestPanelList)
            {
                // Each visited panel's IsNeedConfigChannel is rewritten here as a side effect. The
                // loop stops at the first DUT lacking a channel, so panels after it keep their
                // previous value.
                panel.IsNeedConfigChannel = IsNeedConfigurationDUTChannel(CurrentSetPoint, panel.UUTInfo);
                // TDAP devices are skipped, so a missing channel on them never fails verification.
                if (panel.IsNeedConfigChannel && panel.IsTDAPDevice == false)
                {
                    // Multi-channel DUTs are validated by their UUTInfo against the whole
                    // ChannelInfos set. Single-channel DUTs only need a non-null ChannelInfo.
                    if (IsNeedConfigurationDUTMulitChannel(CurrentSetPoint, panel.UUTInfo))
                    {
                        if (panel.UUTInfo.VerifyChannel(panel.ChannelInfos) == false)
                        {               
                            hasChannelInfoNull = true;
                            break;
                        }
                    }
                    else
                    {
                        if (panel.ChannelInfo == null)
                        {
                            hasChannelInfoNull = true;
                            break;
                        }
                    }
                }
            }

            // All with a lambda that always returns true acts as a foreach, so every standard
            // panel is visited and none stops the scan.
            StdTestPanelList.All(
                t =>
                    {
                        if (t.IsNeedConfigChannel)
                        {
                            if (t.ChannelInfo == null) hasChannelInfoNull = true;
                        }
                        return true;
                    });

            //冷端 
            if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.EnabledAutoInnerCoolend || CurrentSetPoint.SubscribedTestSolution.CoolendProfile.IsSeniorCJCConfigModel)
            {
                // When automatic inner cold-junction or the senior CJC model is enabled, any
                // thermocouple channel, standard or DUT, that uses InnerCJC without automatic
                // compensation fails verification at once.
                if (StdTestPanelList.Any(
                    t => t.IsTC && t.ChannelInfo != null && !t.ChannelInfo.HasAutoColdJunctionCompensation && t.ChannelInfo.CJCType == CJCType.InnerCJC) ||
                    DUTTestPanelList.Any(
                            t => t.UUTInfo is TCInfo && t.ChannelInfo != null && !t.ChannelInfo.HasAutoColdJunctionCompensation && t.ChannelInfo.CJCType == CJCType.InnerCJC))
                {
                    return false;
                }
            }
            // The cold-end panel follows the same rule as the standard panels: a channel is
            // required only when it is flagged as needed.
            if (CoolTestDataPanel.IsNeedConfigChannel && CoolTestDataPanel.ChannelInfo == null)
            {
                hasChannelInfoNull = true;
            }
            // Checks run in order: missing channels, then switch-item channel config, then
            // occupancy. The CJC summary string is only rebuilt once all of them pass.
            if (hasChannelInfoNull)
            {
                return false;
            }
            else if (CurrentCalibrationItem.IsSwitchCalibrationItem() && !ValidSwitchCalibrationChannelConfig())
            {
                return false;
            }
            else if (HasChannelOccupied() == true)
            {
                return false;
            }
            else
            {
                // In the senior CJC model, the thermocouple channels that use a fixed
                // cold-junction value are gathered into a display string.
                if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.IsSeniorCJCConfigModel)
                {
                    var mulSWTCList = new List<string>();

                    // Reset first so that a summary from an earlier verification does not survive
                    // when no fixed-CJC channel remains.
                    CoolendFixedCJCTypeBingString = string.Empty;
                    foreach (StandardDeviceTestPanel t in StdTestPanelList)
                    {
                        // Standard panels are recognised as thermocouples by IsTC, and DUTs by
                        // their UUTInfo being TCInfo.
                        if(t.IsTC && t.ChannelInfo != null && t.ChannelInfo.CJCType == CJCType.FixCJC)
                            mulSWTCList.Add(t.ChannelInfo.BindingDescription);
                    }
                    foreach (var t in DUTTestPanelList)
                    {
                        if (t.UUTInfo is TCInfo && t.ChannelInfo != null && t.ChannelInfo.CJCType == CJCType.FixCJC)
                            mulSWTCList.Add(t.ChannelInfo.BindingDescription);
                    }

                    if (mulSWTCList.Count != 0)
                    {
                        // The result looks like "<channel label>:CH1,CH2,<fixed-value
                        // label>:<FixedCoolTemperature>", with the binding descriptions of the
                        // standard channels listed first and the DUT channels after them.
                        CoolendFixedCJCTypeBingString = string.Format("{0}:{1},{2}:{3}",LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_CHANNEL"),string.Join(",",mulSWTCList), LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_TEMP_CJC_MODE_FIXEDVALUE"), CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature);
                    }
                }
                // With the instrument recognizer enabled, verification succeeds only if at least
                // one DUT panel has its own recognizer enabled.
                if (EnableInstrumentRecognizer)
                {
                    return DUTTestPanelList.Any(t => (t as TemperatureDUTWebcamTestPanel).EnableInstrumentRecognizer);
                }
                else
                    return true;
            }
        }

        /// <summary>
        ///  恢复当前设置点的识别仪配置
        /// </summary>
        /// <param name="solutionChannelProfile">正在使用的温度测试方案配置</param>
        public virtual void RecoverCurrentSetPointRecognizerConfig(TemperatureSolutionChannelProfile solutionChannelProfile)
        {
            // Any exception is logged and swallowed. The finally block still clears the recovery
            // flag and refreshes AllTestPanelWithOutRecognizer, so the UI is updated even after a
            // failure.
            try
            {
                
                //firstly.初始化所有TemperatureDUTTestPanel的Recognizer配置
                DUTTestPanelList
                    .All(
                    t =>
                    {
                        (t as TemperatureDUTWebcamTestPanel).ClearRecognizer();
                        // Returning true from All makes it clear the recognizer on every DUT panel
                        // before any is rebound.
                        return true;
                    });
                //then.重新初始化
                Dictionary<string, string> profile = solutionChannelProfile.RecognizerChannelProfiles;
                // Keys are recognizer device serial numbers and values are DUT binding sequence
                // numbers. A null or empty profile leaves all panels without a recognizer.
                if (profile != null && profile.Count > 0)
                {
                    foreach (var item in profile)
                    {
                        //get recognizer device
                        var recognizer =
                            WorkingInstrumentRecognizerList.Where(t => t.DeviceSN == item.Key).FirstOrDefault();
                        //get panel
                        TemperatureDUTWebcamTestPanel panel =
                            DUTTestPanelList.Where(t => t.UUTInfo.BindingSequenceNumber == item.Value).FirstOrDefault() as
                            TemperatureDUTWebcamTestPanel;

                        // Entries whose recognizer is not in WorkingInstrumentRecognizerList, or
                        // whose sequence number matches no webcam DUT panel, are skipped. When
                        // there are duplicates, the first match wins.
                        if (panel == null || recognizer == null) continue;
                        //configure
                        panel.InitializeRecognizer(recognizer);
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                NeedRecoverCurrentSetPointRecognizer = false;
                RaisePropertyChanged(() => AllTestPanelWithOutRecognizer);
            }
        }

        /// <summary>
        /// 配置数据采集通道
        /// </summary>
        /// <param name="isToolbarButton"></param>
        /// <returns></returns>
        public bool ConfigDataAcquisitionChannel(bool isToolbarButton)
        {
            // Convenience overload that discards the smart-connection exit flag.
            bool isExitingSmartConnection;
            return ConfigDataAcquisitionChannel(isToolbarButton, out isExitingSmartConnection);
        }

        /// <summary>
        /// 配置数据采集通道
        /// </summary>
        /// <param name="isToolbarButton"></param>
        /// <param name="isExitingSmartConnection">True-智能互联</param>
        /// <returns></returns>
        public virtual bool ConfigDataAcquisitionChannel(bool isToolbarButton, out bool isExitingSmartConnection)
        {
            // Defaults to false so that every path leaving the method without the standard
            // dialog's confirmation reports no smart-connection exit.
            isExitingSmartConnection = false;

            // Two dialog variants exist: the scanner-capable settings view, or the multi-function
            // settings view, which first reads the channel profile.
            if (IsEnabledChannelConfigWithScan())
            {
                //温度检定软件优化、数据扫描仪支持配置
                TemperatureMulitFunctionChannelSettingWithScanViewModel vm = new TemperatureMulitFunctionChannelSettingWithScanViewModel(this);
                // ShowSubWindow returns a nullable result, and only an explicit true counts as
                // acceptance. A null or false result returns false without restoring the
                // configuration.
                bool? dialogResult = ShowSubWindow(_uiVisualizer, "Cal2UITemperatureMulitFunctionChannelSettingWithScanView", vm);
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    // Only marks the recognizer binding for recovery.
                    // RecoverCurrentSetPointRecognizerConfig is the member that rebinds and clears
                    // this flag.
                    if (EnableInstrumentRecognizer) NeedRecoverCurrentSetPointRecognizer = true;
                    // 恢复当前设置点的配置
                    RecoverCurrentSetPointChannelConfig();
                    vm.Dispose();
                    vm = null;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // The view model receives the subscribed test solution and whether the dialog was
                // opened from the toolbar.
                TemperatureMulitFunctionChannelSettingViewModel vm = new TemperatureMulitFunctionChannelSettingViewModel(this, CurrentSetPoint.SubscribedTestSolution, isToolbarButton);

                // If the view model could not read the channel profile, an error naming the
                // working multimeter is shown on the UI dispatcher and no dialog opens.
                if (vm.ReadingChannelProfileError)
                {
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowError(GetMyWorkingMultimeter().DeviceNameWithSequenceNumber, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_OBTAIN_CHANNEL_CONFIG_MSG"));
                    });

                    return false;
                }
                else
                {
                    bool? dialogResult = ShowSubWindow(_uiVisualizer, "Cal2.Wpf.Modules.TemperatureCalBase.Views.TemperatureMulitFunctionChannelSettingView", vm);
                    if (dialogResult.HasValue && dialogResult.Value)
                    {
                        if (EnableInstrumentRecognizer) NeedRecoverCurrentSetPointRecognizer = true;
                        // 恢复当前设置点的配置
                        RecoverCurrentSetPointChannelConfig();

                        if (vm.ClickedVerifyButton) VerifyChannelData();//if not click VerifyChannel,the color of opening channel is red,else the color is green
                        // The dialog reports whether smart connection was exited before it closed.
                        // This path is the only one that can set the out value to true.
                        isExitingSmartConnection = vm.IsExitSmartConnectionBeforeCloseWindow;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// 判断数据采集通道是否已被占用，并且在校准设置点界面中显示
        /// </summary>
        /// <returns></returns>
        public virtual bool HasChannelOccupied()
        {

            bool hasOccupied = false;
            // Board profiles of the multiplex channel device are matched against the working
            // multi-switch to list channels already held by the sharing manager. This view model
            // is passed in as well.
            List<DataAcquisitionBoardInfo> boardInfos = GetMultiplexChannelDeviceChannelProfile();

            List<DataAcquisitionChannelInfo> channels = SharingDeviceManager.Instance.FindOccupiedChannels(GetMyWorkingMultiSwitch(), boardInfos, this);
            // With no occupied channels, nothing can conflict and the result stays false.
            if (channels != null && channels.Count > 0)
            {
                // A DUT counts as occupied whenever its channel is in the list, regardless of the
                // shared REF/CJC setting. The first hit ends the DUT scan.
                foreach (TemperatureDUTTestPanel uutPanel in DUTTestPanelList)
                {
                    if (uutPanel.ChannelInfo != null)
                    {
                        DataAcquisitionChannelInfo channel = null;
                        // A direct channel is matched by its board number and channel number.
                        if (uutPanel.ChannelInfo is DataAcquisitionChannelInfo)
                        {
                            channel = channels.Where(
                                t =>
                                t.BoardInfo.BoardNumber == (uutPanel.ChannelInfo as DataAcquisitionChannelInfo).BoardInfo.BoardNumber
                                && t.ChannelNumber == (uutPanel.ChannelInfo as DataAcquisitionChannelInfo).ChannelNumber)
                                      .FirstOrDefault();
                        }
                        else if (uutPanel.ChannelInfo is DataAcquisitionSubChannelInfo)
                        {
                            // A sub-channel is matched through its parent channel, so an occupied
                            // parent blocks all of its sub-channels.
                            channel = channels.Where(
                                t =>
                                t.BoardInfo.BoardNumber == (uutPanel.ChannelInfo as DataAcquisitionSubChannelInfo).ParentChannelInfo.BoardInfo.BoardNumber
                                && t.ChannelNumber == (uutPanel.ChannelInfo as DataAcquisitionSubChannelInfo).ParentChannelInfo.ChannelNumber)
                                      .FirstOrDefault();
                        }

                        if (channel != null)
                        {
                            hasOccupied = true;
                            break;
                        }
                    }
                }
                // Standard panels are only checked when they need a channel configured. This loop
                // does not break, but it only ever sets the flag to true.
                foreach (StandardDeviceTestPanel stdPanel in StdTestPanelList)
                {
                    if (stdPanel.IsNeedConfigChannel)
                    {
                        if (stdPanel.ChannelInfo != null)
                        {
                            DataAcquisitionChannelInfo channel = null;
                            if (stdPanel.ChannelInfo is DataAcquisitionChannelInfo)
                            {
                                channel = channels.Where(
                                    t =>
                                    t.BoardInfo.BoardNumber == (stdPanel.ChannelInfo as DataAcquisitionChannelInfo).BoardInfo.BoardNumber
                                    && t.ChannelNumber == (stdPanel.ChannelInfo as DataAcquisitionChannelInfo).ChannelNumber)
                                          .FirstOrDefault();
                            }
                            else if (stdPanel.ChannelInfo is DataAcquisitionSubChannelInfo)
                            {
                                channel = channels.Where(
                                    t =>
                                    t.BoardInfo.BoardNumber == (stdPanel.ChannelInfo as DataAcquisitionSubChannelInfo).ParentChannelInfo.BoardInfo.BoardNumber
                                    && t.ChannelNumber == (stdPanel.ChannelInfo as DataAcquisitionSubChannelInfo).ParentChannelInfo.ChannelNumber)
                                          .FirstOrDefault();
                            }

                            if (channel != null)
                            {
                                // With sharing enabled, a match counts as occupied only if the
                                // instrument holding it is a different instance from this panel's
                                // instrument, compared with !=.
                                if (!GlobalParam.Instance.IsEnableSharedREFAndCJC) hasOccupied = true;  //未共享REF
                                else if (channel.Instrument != stdPanel.ChannelInfo.Instrument) hasOccupied = true;//共享REF(共享REF获取的该通道并非自己配置，而是程序被攻占通道)
                            }
                        }
                    }
                }
                // The cold-end panel uses the same matching and shared-REF rule as the standard
                // panels.
                if (CoolTestDataPanel.IsNeedConfigChannel)
                {
                    if (CoolTestDataPanel.ChannelInfo != null)
                    {
                        DataAcquisitionChannelInfo channel = null;
                        if (CoolTestDataPanel.ChannelInfo is DataAcquisitionChannelInfo)
                        {
                            channel = channels.Where(
                                t =>
                                t.BoardInfo.BoardNumber == (CoolTestDataPanel.ChannelInfo as DataAcquisitionChannelInfo).BoardInfo.BoardNumber
                                && t.ChannelNumber == (CoolTestDataPanel.ChannelInfo as DataAcquisitionChannelInfo).ChannelNumber)
                                      .FirstOrDefault();
                        }
                        else if (CoolTestDataPanel.ChannelInfo is DataAcquisitionSubChannelInfo)
                        {
                            channel = channels.Where(
                                t =>
                                t.BoardInfo.BoardNumber == (CoolTestDataPanel.ChannelInfo as DataAcquisitionSubChannelInfo).ParentChannelInfo.BoardInfo.BoardNumber
                                && t.ChannelNumber == (CoolTestDataPanel.ChannelInfo as DataAcquisitionSubChannelInfo).ParentChannelInfo.ChannelNumber)
                                      .FirstOrDefault();
                        }

                        if (channel != null)
                        {
                            if (!GlobalParam.Instance.IsEnableSharedREFAndCJC) hasOccupied = true;
                            else if (channel.Instrument != CoolTestDataPanel.ChannelInfo.Instrument) hasOccupied = true;//共享REF(共享REF获取的该通道并非自己配置，而是程序被攻占通道)
                        }
                    }
                }
            }

            return hasOccupied;
        }

     


        /// <summary>
        /// 是否需要通道配置、扫描测试点
        /// </summary>
        /// <param name="currentPoint">待校准点</param>
        /// <returns></returns>
        public virtual bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            // Any standard or cold-end panel that needs a channel makes verification necessary,
            // without looking at the DUTs.
            if (StdTestPanelList.Count(t => t.IsNeedConfigChannel) > 0 || CoolTestDataPanel.IsNeedConfigChannel)
            {
                return true;
            }
            else
            {
                foreach (TemperatureCalibrationItem item in CalibrationTask.CalProfile.TestItems)
                {
                    if (item.IsEnable)
                    {
                        GeneralTemperatureTaskCalPointInfo point =
                            item.Points.FirstOrDefault(t => t.InnerID == currentPoint.InnerID);
                        if (point != null)
                        {
                            if (item.Type == TemperatureCalibrationItemType.DigitToAnalogSwitch
                                || item.Type == TemperatureCalibrationItemType.AnalogToDigitSwitch)
                            {
                                continue;
                            }
                        }

                    }
                }

                // Otherwise the result depends only on the DUT panels: any that need a channel, or
                // that are TDAP devices, make verification necessary.
                if (DUTTestPanelList.Any(t => t.IsNeedConfigChannel || t.IsTDAPDevice))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 根据方案判断每个校准点或者项目是否需要配置通道以及测试
        /// </summary>
        /// <param name="currentPoint">当前校准点</param>
        /// <param name="uutInfo">工位信息</param>
        /// <returns>是否需要测试</returns>
        public virtual bool IsNeedConfigurationDUTChannel(GeneralTemperatureTaskCalPointInfo currentPoint, TemperatureUUTInfo uutInfo)
        {
            // The UUT's own flag takes precedence over anything derived from the calibration
            // items.
            if (uutInfo.IsNeedConfigChannel)
            {
                return true;
            }
            else
            {
                // First pass: find the first enabled item containing the current point by InnerID.
                // If it is a switch item whose set-point configs mention this UUTID, return true.
                // Either way, it is remembered as switchItem.
                TemperatureCalibrationItem switchItem = null;
                foreach (TemperatureCalibrationItem item in CalibrationTask.CalProfile.TestItems)
                {
                    if (item.IsEnable)
                    {
                        GeneralTemperatureTaskCalPointInfo point =
                            item.Points.FirstOrDefault(t => t.InnerID == currentPoint.InnerID);
                        if (point != null)
                        {
                            if (item.Type == TemperatureCalibrationItemType.DigitToAnalogSwitch
                                || item.Type == TemperatureCalibrationItemType.AnalogToDigitSwitch)
                            {
                                if (item.SetPointConfigDicts != null && item.SetPointConfigDicts.Values != null &&
                                    item.SetPointConfigDicts.Values.Any(t =>
                                    {
                                        return t.Contains(uutInfo.UUTID);
                                    }))
                                {
                                    return true;
                                }
                            }

                            switchItem = item;
                            break;
                        }
                    }
                }

                // Second pass: other enabled items sharing the point's TestSolutionID. For
                // example, if point P sits in analog-to-digit item X without this UUT, and another
                // analog-to-digit item Y of the same solution lists the UUT, the result is true.
                // If switchItem is not a switch item, this pass can never return true.
                foreach (TemperatureCalibrationItem item in CalibrationTask.CalProfile.TestItems)
                {
                    if (switchItem == item) continue;
                    if (!item.IsEnable) continue;
                    if (item.Points.Count(t => t.TestSolutionID == currentPoint.TestSolutionID) > 0)
                    {
                        if (item.Type == TemperatureCalibrationItemType.DigitToAnalogSwitch
                               || item.Type == TemperatureCalibrationItemType.AnalogToDigitSwitch)
                        {
                            // The item must be of the same switch direction as switchItem, so an
                            // analog-to-digit item never enables a DUT for a digit-to-analog
                            // point.
                            if (switchItem != null && switchItem.Type == item.Type && item.SetPointConfigDicts != null && item.SetPointConfigDicts.Values != null &&
                                item.SetPointConfigDicts.Values.Any(t =>
                                {
                                    return t.Contains(uutInfo.UUTID);
                                }))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 是否配置过DUT通道
        /// </summary>
        /// <param name="temperatureUUTInfo"></param>
        /// <returns></returns>
        public virtual bool IsNeedConfigurationDUTChannel(TemperatureUUTInfo temperatureUUTInfo)
        {
            // RTD and thermocouple UUT types always need DUT channels. Other types need them if
            // any UUT in the task is flagged, or if any enabled item is a switch item.
            if (CalibrationTask.UUTType.IsRTD() || CalibrationTask.UUTType.IsTC())
            {
                return true;
            }
            else
            {
                foreach (TemperatureUUTInfo item in CalibrationTask.UUTList)
                {
                    if (item.IsNeedConfigChannel)
                    {
                        return true;
                    }
                }
                foreach (TemperatureCalibrationItem item in CalibrationTask.CalProfile.TestItems)
                {
                    if (item.IsEnable)
                    {     
                        if (item.Type == TemperatureCalibrationItemType.DigitToAnalogSwitch
                            || item.Type == TemperatureCalibrationItemType.AnalogToDigitSwitch)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        #endregion
    }
}
