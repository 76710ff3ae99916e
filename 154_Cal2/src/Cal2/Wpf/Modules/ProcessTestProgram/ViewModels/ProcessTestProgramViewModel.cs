/*
 * Abstract base for process-type test programs that work with TDAP devices and a multiplex channel
 * switch. Its central job is automatic channel assignment. It drives the source to one calibration
 * point and switches through each scanned channel. A TDAP panel that reports a fresh reading near
 * that point is bound to the current channel. Live readings reach the panels through
 * TDAPDevice_LiveDatasChanged, and MatchingChannel checks their values and timestamps. Panels left
 * without a channel are handed to the manual channel-setting dialog. Further steps are device
 * scanning, which replaces the panel set, loading the TDAP component, and opening the TDAP setting
 * and data center views.
 */
using Cal2.Device.TDAPDevice;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core.Extensions;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.ProcessTestProgram;

using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// Pro 工艺类型：测试校准程式
    /// </summary>
    public abstract class ProcessTestProgramViewModel : ProcessTestProgramBaseViewModel
    {
        /// <summary>
        /// Computed on each read with no backing field, so code that changes the panel set must
        /// raise the change itself, as ScanTDAPDevice does.
        /// </summary>
        public bool EnableSettingTDAPDUT
        {
            get
            {
                return UUTTestPanels != null && UUTTestPanels.Any(t => t.IsTDAPDevice);
            }
        }

        private Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase _CurrentScanChannelInfo;
        /// <summary>
        /// Set during automatic configuration to the channel, or thermocouple sub-channel, being
        /// probed at that moment.
        /// </summary>
        public Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase CurrentScanChannelInfo
        {
            get { return _CurrentScanChannelInfo; }
            set
            {
                SetPropertyValue(ref _CurrentScanChannelInfo, value, () => this.CurrentScanChannelInfo);
            }
        }

        protected override void LoadTDAPComponent(int uutTypeid)
        {
            base.LoadTDAPComponent(uutTypeid);
            // The scan button only appears when scanning is supported, and the helper receives the
            // COM ports used by the test solution's devices.
            if (IsSupportScanTDAPDevice)
            {
                IsShowScanUUTButton = true;
                var occupiedComPorts = GetTestSolutionDevicesCommPorts();
                TDAPComponentHelper.OccupiedComPorts = occupiedComPorts;
            }
        }

        /// <summary>
        /// 扫描TDAP设备
        /// </summary>
        protected virtual void ScanTDAPDevice(UUTType uutType, TdapInstrumentType instrumentType)
        {
            ScanTDAPDevicesViewModel scanTDAPDevicesVm = new ScanTDAPDevicesViewModel(uutType, TDAPComponentHelper);
            var result = _uiVisualizer.ShowDialog("Cal2UI_Scan_TDAPDeviceView", scanTDAPDevicesVm);
            if (result.HasValue && result.Value)
            {
                // A confirmed scan replaces every existing panel; only the checked devices get new
                // panels.
                UUTTestPanels?.Clear();
                foreach (var item in scanTDAPDevicesVm.AvailableList)
                {
                    if (!item.IsChecked) continue;
                    this.AddUUTPanel(item.UUTInfo);
                }
                RaisePropertyChanged(() => EnableSettingTDAPDUT);
            }
        }

        public override void MuiltiChannelSetting()
        {
            var vm = new ProcessMultiplexSwitchChannelsSettingViewModel(this);
            var result = _uiVisualizer.ShowDialog(@"ProcessMultiplexSwitchChannelsSettingView", vm);
            if (result.HasValue && result.HasValue && result.Value)
            {
                SaveStationChannelConfigsForMultiChannelSwitch();
            }
        }

        protected override void TDAPDUTCalibrationSettings()
        {
            var viewModel = new TDAPDUTSettingViewModel(TDAPDeviceCalibrationConfigFilePath);
            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TDAPDUTSettingView", viewModel, View, MyWindow);
        }

        /// <summary>
        /// 自动配置DUT通道
        /// </summary>
        public override void AutoConfigDUTChannel()
        {

            if (UUTTestPanels.Any(t => t.IsTDAPDevice))
            {
                // Without a TDAP helper the TDAP matching is skipped entirely and the method
                // returns, so the final unmatched-panel check below does not run either.
                if (TDAPComponentHelper == null) return;

                ScanedChannelNumber = 0;
                TotalChannelNumber = AllChannels.Count;

                IsOpenAutomaticConfigChannel = true;

                // A zero set point would make the acceptance window in MatchingChannel zero wide,
                // so nothing could ever match; the first non-zero point is used instead, or 10 ℃
                // if there is none.
                var point = CalibrationProfile.Points.Where(t => t.SetPoint != 0).FirstOrDefault() ?? new CalibrationPointInfo(10, "℃");

                //按照uuts的InputSignalType 将通道分为多个单类型的，进行配置
                List<Pro_TemperatureGaugeInfoBase> uutsOfSingleInputType = new List<Pro_TemperatureGaugeInfoBase>();
                // Keeps one representative UUT for each InputSignalType.UUTTypeID, so the source
                // is set once per input type and not once per panel.
                UUTTestPanels.ForEach(t =>
                {
                    if (t.IsTDAPDevice)
                    {
                        // Panels that already have a channel are marked as not scanning and are
                        // never rebound by the loop below.
                        t.IsScanningChannel = t.ChannelInfo == null;
                        var uutInfo = t.UUTInfo as Pro_TemperatureGaugeInfoBase;
                        if (uutInfo != null)
                        {
                            if (!uutsOfSingleInputType.Any(x => x.InputSignalType.UUTTypeID == uutInfo.InputSignalType.UUTTypeID))
                            {
                                uutsOfSingleInputType.Add(uutInfo);
                            }
                        }
                    }
                });

                foreach (var channel in AllChannels)
                {
                    //没匹配到任务通道跳过
                    if (!UUTTestPanels.Any(t => t.IsTDAPDevice && t.ChannelInfo == null)) { ScanedChannelNumber++; continue; }

                    CurrentScanChannelInfo = channel;

                    foreach (var uut in uutsOfSingleInputType)
                    {
                        if (!UUTTestPanels.Any(t => t.IsTDAPDevice && t.UUTInfo is Pro_TemperatureGaugeInfoBase &&
                            (t.UUTInfo as Pro_TemperatureGaugeInfoBase).InputSignalType.UUTTypeID == uut.InputSignalType.UUTTypeID && t.ChannelInfo == null))
                        {
                            // When every panel of this input type is already matched, this
                            // type is skipped and the remaining types are still tried.
                            continue;
                        }

                        // The source output is set for this input type before any channel is
                        // probed, so the matching readings reflect the chosen point.
                        AutoControlSourceOutput(uut, point);

                        #region TC

                        if (uut.IsTCType)
                        {
                            // Thermocouple types are probed on each sub-channel; a TC channel with
                            // a null or empty sub-channel list matches nothing.
                            if (channel.SubChannelInfoList != null && channel.SubChannelInfoList.Count > 0)
                            {
                                foreach (var subChannel in channel.SubChannelInfoList)
                                {
                                    CurrentScanChannelInfo = subChannel;
                                    MatchingChannel(subChannel, point);
                                }
                            }
                        }
                        else
                        {
                            MatchingChannel(channel, point);
                        }

                        #endregion
                    }

                    ScanedChannelNumber++;
                }

                // TDAP panels still without a channel after all channels are tried open the manual
                // multi-channel setting dialog on the UI dispatcher.
                var uutPanels = UUTTestPanels.Where(t => t.IsTDAPDevice && t.ChannelInfo == null).ToList();
                //TDAP设备通道未成功匹配，弹出通道匹配界面
                if (uutPanels != null && uutPanels.Count > 0)
                {
                    if (UUTTestPanels.Any(t => t.ChannelInfo == null))
                    {
                        DispatcherInvoke(new Action(() =>
                        {
                            this.MuiltiChannelSetting();
                        }));
                    }
                }
                IsOpenAutomaticConfigChannel = false;
            }
            //未成功匹配数据采集卡通道，弹出通道匹配界面
            if (UUTTestPanels.Any(t => t.ChannelInfo == null))
            {
                DispatcherInvoke(new Action(() =>
                {
                    this.MuiltiChannelSetting();
                }));
            }
        }

        /// <summary>
        /// Switches the multiplexer to the channel, waits 500 ms, then runs two polling passes.
        /// Each pass binds every unmatched TDAP panel whose latest reading is newer than the switch
        /// and lies strictly within ±20% of the set point. For example, a set point of 10 gives a
        /// window of 8 to 12, so a reading of 11.5 binds and a reading of 12 does not.
        /// </summary>
        private void MatchingChannel(Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase channel, CalibrationPointInfo point)
        {
            (WorkingMultiplexChannelDevice.CommInstance as Cal2.Device.Interfaces.Electrics.IMultiplexChannelSwitch).SwitchChannel(channel);
            // Readings stamped before this moment predate the switch and are ignored.
            DateTime startTime = DateTime.Now;
            System.Threading.Thread.Sleep(500);

            // times starts at 1 and the loop exits when it reaches 3, so the body runs exactly
            // twice.
            int times = 1;
            do
            {
                ButtonEvent();
                UUTTestPanels.AsParallel().ForAll(testPanel =>
                {
                    if (testPanel.IsTDAPDevice && testPanel.ChannelInfo == null)
                    {
                        if (testPanel.LiveDataTime > startTime && !double.IsNaN(testPanel.UUTLiveData) && testPanel.UUTLiveData - point.SetPoint > -Math.Abs(point.SetPoint) / 5 && testPanel.UUTLiveData - point.SetPoint < Math.Abs(point.SetPoint) / 5)
                        {
                            // A channel belongs to one panel only: a panel already holding this
                            // channel number loses it and goes back to scanning before the new
                            // panel takes it.
                            var index = UUTTestPanels.ToList().FindIndex(t => t.ChannelInfo != null && t.ChannelInfo.ChannelNumber == channel.ChannelNumber);
                            if (index != -1)
                            {
                                UUTTestPanels[index].ChannelInfo = null;
                                UUTTestPanels[index].IsScanningChannel = true;
                            }

                            testPanel.ChannelInfo = channel;
                            testPanel.IsScanningChannel = false;
                        }
                    }
                });

                System.Threading.Thread.Sleep(500);

                // Pumps the UI message queue between passes so the window stays responsive during
                // the blocking sleeps.
                Cal2.Util.DispatcherHelper.DoEvents();
                times++;
            } while (times < 3);
        }

        protected override void TDAPDevice_LiveDatasChanged(object sender, LiveDataChangedEventArgs e)
        {
            // Events without a DUT or live data are ignored.
            if (e == null || e.DUT == null || e.DUT.LiveData == null) return;

            var uutTestPanel = UUTTestPanels.Where(t => t.UUTInfo.FactoryNo == e.DUT.SerialNumber).FirstOrDefault();
            // A non-empty device address takes priority: the panel found by serial number is
            // replaced by the address match, which may be null.
            if (!string.IsNullOrEmpty(e.DUT.DeviceAdress)) uutTestPanel = UUTTestPanels.Where(t => t.UUTInfo.DeviceAddress == e.DUT.DeviceAdress).FirstOrDefault();
            if (uutTestPanel == null) return;

            // Only the first channel's value and unit are used; the timestamp is what
            // MatchingChannel compares against its start time.
            double liveData = e.DUT.LiveData.Channels[0].Value;
            int unit = e.DUT.LiveData.Channels[0].UnitId;
            uutTestPanel.UUTLiveData = liveData;
            uutTestPanel.LiveDataTime = e.DUT.LiveDataTime;

            // NaN or infinite readings show "---"; all others are rounded to the panel's UUT
            // decimal digits and followed by the parsed unit text.
            if (double.IsNaN(liveData) || double.IsInfinity(liveData))
                uutTestPanel.UUTLiveDataString = "---";
            else
                uutTestPanel.UUTLiveDataString = String.Format("{0}{1}", DecimalDigitsRound.Round(liveData, uutTestPanel.UUTTestData.UUTDecimalDigits), Selbera.Domain.Unit.Parse(unit).ToString());

        }

        protected override void OpenDataCenter()
        {
            // Opens the data center filtered to the configured UUT type.
            Cal2.Wpf.Modules.DataCenter.ViewModels.SpecifyUUTDataCenterViewModel viewModel = new Cal2.Wpf.Modules.DataCenter.ViewModels.SpecifyUUTDataCenterViewModel(TestConfiguration.UUTType);
            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_DataProgram_SpecifyUUTDataCenterView", viewModel, View, MyWindow);
        }
    }
}
