/*
 * Scans for pressure transmitter units under test, reconciles the scan with the existing test
 * panels or stations, and cleans up their device connections. ScanUUT collects the open
 * connections of A11-type panels and passes them to the scan dialog. After the user confirms,
 * matching panels are dropped and rebuilt from the scanned devices, or each enabled station
 * receives its scanned device. Panels whose accuracy type the configuration cannot create are left
 * out and reported. Other members release A11 connections before closing or starting a new
 * calibration, validate devices and multiplex channels, wait for the reference pressure to settle,
 * and feed TDAP live readings into matching panels.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Data;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Timers;
using System.Threading;
using System.Text;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel;
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Device;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Communications;
using Cal2.Device.TDAPDevice;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.UUT;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration;


namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    public partial class ISO17025_GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region 資料收集
        /// <summary>
        /// Non-station mode reconciles by index: every panel that matches a scanned device is
        /// removed, and every scanned device with a supported accuracy type is added back as a new
        /// panel. Station mode hands scanned devices to the stations and then adds the same new
        /// panels.
        /// </summary>
        public override void ScanUUT()
        {
            //讀取mutiplexswitch
            List<ISolutionDevice> scanDevices = new List<ISolutionDevice>();
            {
                //選擇是否需開啟搜尋連線的UUT介面
                //進行搜尋UUT連線設備WIN32ComInstance
                if (this.UUTTestPanels.Count > 0)
                {
                    // The foreach casts each panel, so a panel of any other type throws here,
                    // outside the try.
                    foreach (ISO17025_PressureTransmitterTestPanelViewModel panel in this.UUTTestPanels)
                    {
                        if (panel.TransmitterCommType == PressureTransmitterCommType.A11)
                        {
                            //將UUT WIN32ComInstance加入搜尋設備中    
                            try
                            {
                                // A panel with no multimeter or comm instance throws, and the
                                // empty catch skips that panel.
                                if (panel.WorkingMultimeter.CommInstance.Online)
                                {
                                    // Several panels can share one multimeter connection, so each
                                    // instance is passed to the dialog only once.
                                    if (!scanDevices.Contains(panel.WorkingMultimeter.CommInstance))
                                        scanDevices.Add(panel.WorkingMultimeter.CommInstance);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                //取得已啟用的Pressure Multiplexswitch設備
                if (EnabledPressureMultiplexSwitch && (AllPressureMultiplexSwitchs == null || AllPressureMultiplexSwitchs.Count == 0))
                    LoadAllPressureMultiplexSwitchs();

                //顯示搜尋UUT介面
                ScanPressureTransmitterViewModel scanPressureTransmitterViewModel = new ScanPressureTransmitterViewModel(UsingSolutionDevices, AllMultimeters, this.TestConfiguration.Configuration, scanDevices, false,EnabledPressureMultiplexSwitch,AllPressureMultiplexSwitchs, TDAPComponentHelper);
                // A null TestConfiguration gives null == false, which is false, so the traditional
                // per-panel path is taken.
                bool isStationMode = (this.TestConfiguration?.UsingTraditionalModel == false) && IsSupportStation;
                if (isStationMode)
                {
                    //輪流搜尋每一站
                    scanPressureTransmitterViewModel.Stations = new ObservableCollection<string>(TestProgramStations.Where(t=>t.Enabled).Select(t=>t.Name));
                    // Together with IsStationMode, this makes the dialog tag scanned devices with
                    // a station name, which the station loop below matches on.
                    scanPressureTransmitterViewModel.IsShowSelectStation = true;
                    scanPressureTransmitterViewModel.IsStationMode = true;
                }
                // Only an explicit true, meaning the dialog was confirmed, applies the scan; false
                // or null leaves panels and stations unchanged.
                bool? result = ModuleManager.Instance.ShowView(this._uiVisualizer, @"Cal2UI_TestProgram_ScanPressureTransmitterView", scanPressureTransmitterViewModel, this.View, this.MyWindow);

                //移除已搜尋到的UUT
                if (result.HasValue && result.Value)
                {
                    // Counting down keeps RemoveAt(i) from shifting panels that are still to be
                    // visited; with 3 panels, i runs 2, 1, 0.
                    for (int i = isStationMode ? 0 : UUTTestPanels.Count - 1; i >= 0; i--)
                    {
                        // In station mode this block does not depend on i, and the outer loop
                        // makes a single pass. Every enabled station gets the first scanned
                        // device with its name.
                        if (isStationMode)
                        {
                            foreach (var station in TestProgramStations)
                            {
                                if (station.Enabled)
                                {
                                    var stationScanDevice = scanPressureTransmitterViewModel.ScanedDeviceList.FirstOrDefault(t => t.StationName == station.Name);
                                    PressureTransmitterStationViewModel pressureTransmitterStation;
                                    // Stations that are not PressureTransmitterStationViewModel,
                                    // or have no scanned device with their name, keep their
                                    // current UUT.
                                    if (stationScanDevice != null && (pressureTransmitterStation = station as PressureTransmitterStationViewModel) != null)
                                    {
                                            pressureTransmitterStation.SetScanUUTToStation(stationScanDevice);
                                    }
                                }
                            }
                        }
                        else
                        {
                            var uutPanel = UUTTestPanels[i] as ISO17025_PressureTransmitterTestPanelViewModel;

                            foreach (var device in scanPressureTransmitterViewModel.AvailableList)
                            {
                                try
                                {
                                    // A match is by factory number, or by UUTID when both are
                                    // non-empty, so two empty UUTIDs never count as a match. An
                                    // exception here, such as a null UUTInfo, skips only that
                                    // device.
                                    if (device.UUTInfo.FactoryNo.Equals(uutPanel.UUTInfo.FactoryNo) || (!string.IsNullOrEmpty(uutPanel.UUTInfo.UUTID) && !string.IsNullOrEmpty(device.UUTInfo.UUTID) && device.UUTInfo.UUTID.Equals(uutPanel.UUTInfo.UUTID)))
                                    {
                                        // The inner loop stops after this removal, so index i
                                        // is removed only once.
                                        this.UUTTestPanels.RemoveAt(i);
                                        break;
                                    }
                                    else
                                    {
                                        // The fallback match needs both communication configs and
                                        // applies only when both use a serial port; it then
                                        // compares the port and the 64-bit address.
                                        if (uutPanel.WorkingMultimeter != null && uutPanel.WorkingMultimeter.CurrentCommunicationConfig != null && device.CommConfig != null)
                                        {
                                            if (uutPanel.WorkingMultimeter.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.SerialPort && uutPanel.WorkingMultimeter.CurrentCommunicationConfig.CommunicationMode == device.CommConfig.CommunicationMode)
                                            {
                                                // SameArray walks the panel's Address64 and compares
                                                // each byte with the scanned address at the same
                                                // index.
                                                if (uutPanel.WorkingMultimeter.CurrentCommunicationConfig.SerialPort == device.CommConfig.SerialPort && SameArray(uutPanel.Address64, device.CommConfig.Address64))
                                                {
                                                    // The removed panel comes back below as a new panel
                                                    // built from the same scanned device.
                                                    this.UUTTestPanels.RemoveAt(i);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    //取得所有支援MTypes
                    var supportedMTypeList = this.TestConfiguration.Configuration.GetAccuracyTypeList();
                    // Every skipped gauge is collected here, while canNotCreateMTypeList keeps
                    // each unsupported type once. Two skipped devices of one type give one type
                    // entry and two gauge entries.
                    var noTraceableAccuracyList = new List<PressureGaugeInfo>();
                    var canNotCreateMTypeList = new List<AccuracyType>();
                    //加入搜尋到的設備
                    foreach (ScanedDevice scanDevice in scanPressureTransmitterViewModel.AvailableList)
                    {
                        //不加入精準度未支援的設備
                        if (scanDevice.UUTInfo is PressureGaugeInfo)
                        {
                            PressureGaugeInfo pressurInfo = scanDevice.UUTInfo as PressureGaugeInfo;
                            // A gauge with no accuracy or an unknown accuracy type is not filtered
                            // and gets a panel.
                            if (pressurInfo.Accuracy != null && pressurInfo.Accuracy.Type.IsUnknown() == false)
                            {
                                if (!supportedMTypeList.Contains(pressurInfo.Accuracy.Type))
                                {
                                    if (!canNotCreateMTypeList.Contains(pressurInfo.Accuracy.Type))
                                        canNotCreateMTypeList.Add(pressurInfo.Accuracy.Type);
                                    noTraceableAccuracyList.Add(pressurInfo);
                                    continue;
                                }

                            }
                        }

                        // The cast assumes CreateUUTTestPanel returns the ISO17025 panel type; any
                        // other result makes newPanel null, and the next line throws.
                        var newPanel = this.CreateUUTTestPanel(scanDevice.UUTInfo) as ISO17025_PressureTransmitterTestPanelViewModel;
                        newPanel.CommAddress = scanDevice.UUTCommAddress;
                        // Every panel added by one scan gets the instrument type chosen in the
                        // dialog.
                        newPanel.TransmitterCommType = scanPressureTransmitterViewModel.SelectedInstrumentType;
                        newPanel.WorkingMultimeter = scanDevice.DeviceInfo;
                        //設定ParallelcollectorBoard , Channel設定
                        newPanel.DeviceIndex = scanDevice.MCSDIndex;
                        // DeviceIndex and ChannelNum are later read by
                        // ConfigPressureMultiplexSwitchChannel, where 0 in either one means the
                        // channel is not set.
                        newPanel.ChannelNum = scanDevice.MCSDChannelIndex;
                        if (newPanel.TransmitterCommType == PressureTransmitterCommType.A11)
                        {
                            // Storing Address64 is what lets the serial port fallback above match
                            // this panel on a later scan.
                            newPanel.Address64 = scanDevice.CommConfig.Address64;
                        }
                        else
                        {
                            //如果選擇的是小金屬盒的接頭,必須要把搜尋到的相同的接頭的UUT有設定到測試設備拿掉,
                            for (int i = this.UUTTestPanels.Count - 1; i >= 0; i--)
                            {
                                // This runs before newPanel is added, so only existing panels
                                // using the same device ID lose their multimeter, and the device
                                // is left to the new panel alone.
                                var panel = this.UUTTestPanels[i] as ISO17025_PressureTransmitterTestPanelViewModel;
                                if (panel.WorkingMultimeter != null && panel.WorkingMultimeter.ID == scanDevice.DeviceInfo.ID)
                                {
                                    panel.WorkingMultimeter = null;
                                }
                            }
                        }

                        // The TDAP flag makes the panel a target for TDAPDevice_LiveDatasChanged
                        // and for the live data validity timer.
                        if (scanDevice.UUTInfo.IsTDAPDevice)
                            newPanel.IsTDAPDevice = true;

                        this.UUTTestPanels.Add(newPanel);
                    }
                    // The user sees the supported types together with the skipped types and
                    // gauges.
                    this.ShowCannotAddingUUTList(supportedMTypeList, canNotCreateMTypeList, noTraceableAccuracyList);
                    if (this.UUTTestPanels.Count == 0)
                    {
                        try
                        {
                            // With no panels left, the first scanned device's connection is
                            // closed. An empty AvailableList throws on [0], and the catch ignores
                            // it.
                            if (scanPressureTransmitterViewModel.AvailableList[0].DeviceInfo.CommInstance.Online)
                            {
                                scanPressureTransmitterViewModel.AvailableList[0].DeviceInfo.CommInstance.Close();
                                scanPressureTransmitterViewModel.AvailableList[0].DeviceInfo.CommInstance.Dispose();
                            }
                        }
                        catch
                        {
                        }
                    }
                }

            }
        }

        /// <summary>
        /// With fieldbus remote communication, data collection skips setting the multiplex switch
        /// channel; otherwise the channel is set for each collection.
        /// </summary>
        protected override bool NeedToSetMultiplexSwitchChannelWhenCollectData
        {
            get
            {
                if(EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Follows the same rule as the property above: multiplex switch mode is off only for
        /// fieldbus remote communication.
        /// </summary>
        protected override bool NeedToMultiplexSwitchMode
        {
            get
            {
                if (EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// On a removal, this frees the parallel collector channel that the removed panel used by
        /// clearing its ChannelControl. Only the first removed item is read. A missing board or
        /// channel, a null channel selection, or a panel of another type throws and is ignored.
        /// </summary>
        protected override void UUTTestPanels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.UUTTestPanels_CollectionChanged(sender, e);
            try
            {
                if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    var removedPanel = (e.OldItems.SyncRoot as object[])[0] as ISO17025_PressureTransmitterTestPanelViewModel;
                    //執行脈衝追蹤需求去除SwitchChannel
                    if (removedPanel.SelectedParallelCollectorBoardParameterInfo != null)
                    {
                        //移除以前連線通道設為單一模式
                        int boardPosition = removedPanel.SelectedParallelCollectorBoardParameterInfo.Positioin;
                        int channelPosition = removedPanel.SelectedParallelCollectorChannelParameterInfo.Positioin;
                        ((ParallelCollectorChannelParameterViewModel)ParallelCollectorBoardParameters.Where(t => t.Positioin == boardPosition).First().ChannelInfoList.Where(t => t.Positioin == channelPosition).First()).ChannelControl = null;
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        #region on operating
        /// <summary>
        /// A11 connections are closed and disposed before the base close logic runs. A panel whose
        /// connection is missing or fails is skipped, so one bad panel does not stop the others.
        /// </summary>
        protected override void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            if (this.UUTTestPanels.Count > 0)
            {
                foreach (ISO17025_PressureTransmitterTestPanelViewModel panel in this.UUTTestPanels)
                {
                    if (panel.TransmitterCommType == PressureTransmitterCommType.A11)
                    {
                        //將UUT WIN32ComInstance從搜尋設備中移除
                        try
                        {
                            if (panel.WorkingMultimeter.CommInstance.Online)
                            {
                                panel.WorkingMultimeter.CommInstance.Close();
                                panel.WorkingMultimeter.CommInstance.Dispose();
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // The base close runs in every case, even after failed disposals.
            base.OnClosingWindow(e);
        }

        /// <summary>
        /// Releases the A11 connections the same way as window closing, then lets the base start
        /// the new calibration.
        /// </summary>
        public override void NewCalibration(bool prompt)
        {
            if (this.UUTTestPanels.Count > 0)
            {
                foreach (ISO17025_PressureTransmitterTestPanelViewModel panel in this.UUTTestPanels)
                {
                    if (panel.TransmitterCommType == PressureTransmitterCommType.A11)
                    {
                        //將UUT WIN32ComInstance從搜尋設備中移除
                        try
                        {
                            if (panel.WorkingMultimeter.CommInstance.Online)
                            {
                                panel.WorkingMultimeter.CommInstance.Close();
                                panel.WorkingMultimeter.CommInstance.Dispose();
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
            base.NewCalibration(prompt);
        }



        /// <summary>
        /// 陣列值內容否一樣
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private bool SameArray(byte[] a, byte[] b)
        {
            // Loops over a's length only, so an empty a returns true, and the first unequal byte
            // returns false.
            for (int i = 0; i < a.Count(); i++)
            {
                if (a[i] != b[i]) return false;
            }
            return true;
        }
        /// <summary>
        /// Returns false for a null or empty panel list, and false as soon as any panel lacks a
        /// multimeter or comm instance or has a virtual one.
        /// </summary>
        private bool IsAllCanCommunicate()
        {
            if (this.UUTTestPanels == null || this.UUTTestPanels.Count == 0)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                {
                    ISO17025_PressureTransmitterTestPanelViewModel panel = this.UUTTestPanels[i] as ISO17025_PressureTransmitterTestPanelViewModel;
                    if (panel.WorkingMultimeter == null || panel.WorkingMultimeter.CommInstance == null || panel.WorkingMultimeter.CommInstance.IsVirtualed)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// After the base checks pass, each panel of the transmitter type checked here must have a
        /// real, non-virtual comm instance that implements IMultimeter. The first panel that fails
        /// shows a warning and makes validation fail.
        /// </summary>
        public override bool ValidUUTInfo()
        {
            if (!base.ValidUUTInfo())
            {
                return false;
            }
            ISO17025_PressureTransmitterTestPanelViewModel firstPanel = this.UUTTestPanels[0] as ISO17025_PressureTransmitterTestPanelViewModel;
            if (this.UUTTestPanels.Count>0)
            {
                foreach (ISO17025_PressureTransmitterTestPanelViewModel panel in this.UUTTestPanels)
                { 
                    // Assumes each panel's UUTInfo is a PressureTransmitterInfo; any other type
                    // makes p null, and the next line throws.
                    var p = panel.UUTInfo as PressureTransmitterInfo;
                    if (p.TransmitterType.UUTTypeID == 10030020 && ((panel.WorkingMultimeter == null || panel.WorkingMultimeter.CommInstance == null || panel.WorkingMultimeter.CommInstance.IsVirtualed || !(panel.WorkingMultimeter.CommInstance is IMultimeter))))
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTRANSIMTTERDEVICE"));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The channel dialog opens only when multiplex switch channels are in use and DUT channels
        /// are not already assigned; cancelling it aborts with false.
        /// </summary>
        protected override bool ConfigPressureMultiplexSwitchChannel()
        {
            if (this.IsUsingPressureMultiplexSwitchChannel() && !IsAssignDUTChannel())
            {
                if (this.OpenPressureMultiplexSwitchChannelWindow())
                {
                    StringBuilder sbNotConfigInfo = new StringBuilder();
                    foreach (var panel in UUTTestPanels)
                    {
                        // Panels that need no channel are skipped. A panel that needs one is
                        // listed when its device index or channel number is still 0.
                        if (!panel.UUTInfo.IsNeedConfigChannel) continue;
                        else if (panel.DeviceIndex == 0 || panel.ChannelNum == 0)
                        {
                            sbNotConfigInfo.Append("," + panel.PanelName);
                        }
                    }
                    if (!string.IsNullOrEmpty(sbNotConfigInfo.ToString()))
                    {
                        // Each name is added with a leading comma, so removing the first character
                        // turns ",A,C" into "A,C".
                        string panelNames = sbNotConfigInfo.ToString().Remove(0, 1);
                        string alert = string.Format(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_CASCADE_DEVICE_SETTINGCHANNEL_MSG"), panelNames);
                        MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), alert);
                        // Answering No aborts; answering Yes continues even though some channels
                        // are not set.
                        if (result == MessageBoxResult.No)
                        {
                            return false;
                        }
                    }
                }
                else return false;
            }
            return true;
        }

        /// <summary>
        /// The wait happens only when the controller supports IWaitZero, a non-empty reference
        /// pressure exists, and at least one panel has a valid multimeter; otherwise the method
        /// returns true at once. Any exception is logged and returns false.
        /// </summary>
        protected override bool IsZero()
        {
            try
            {
                if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance is IWaitZero && this.RealReferencePressure != null && !this.RealReferencePressure.IsEmpty() && this.UUTTestPanels.FirstOrDefault(uutTestPanel => (uutTestPanel as ISO17025_PressureTransmitterTestPanelViewModel).IsValidMultimeter) != null)
                {
                    // Precision becomes the smallest tolerance at the current set point across all
                    // panels. A NaN tolerance never replaces a number, because comparisons with
                    // NaN are false. Tolerances 0.05 and 0.02 give 0.02.
                    double precision = double.NaN;
                    for (int i = 0; i < this.UUTTestPanels.Count; i++)
                    {
                        var uutInfo = this.UUTTestPanels[i].UUTInfo as PressureTransmitterInfo;
                        double p = uutInfo.GetPressureToleranceValue(this.CurrentSetPoint.SetPoint, double.NaN);
                        if (double.IsNaN(precision) || precision > p) precision = p;
                    }

                    // When no panel yields a tolerance, there is nothing to wait for.
                    if (double.IsNaN(precision)) return true;

                    // The loop polls every 100 ms and ends after 60 s or once keeps exceeds 5,
                    // which takes 6 passing readings in a row, about 0.6 s. Any failing reading
                    // resets keeps to 0, and a timeout still returns true.
                    DateTime limitTime = DateTime.Now.AddSeconds(60); //60秒
                    bool openFlag = false;
                    int keeps = 0;
                    do
                    {
                        Thread.Sleep(100);
                        // The test is the signed difference of reference pressure minus set point
                        // against the tolerance.
                        openFlag = (this.RealReferencePressure.P - this.CurrentSetPoint.SetPoint) <= precision;
                        if (openFlag) keeps++; else keeps = 0;
                    } while (DateTime.Now <= limitTime && keeps <= 5);
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Finds the TDAP panel whose factory number equals the device serial number. It sets the
        /// reference value to the reference pressure converted to the transmitter's electrical
        /// output, then takes the matching live channel value. Errors are swallowed so a bad event
        /// does not disturb the device callback.
        /// </summary>
        protected override void TDAPDevice_LiveDatasChanged(object sender, Cal2.Device.TDAPDevice.LiveDataChangedEventArgs e)
        {
            try
            {
                if (e == null || e.DUT == null || e.DUT.LiveData == null) return;
                UUTTestPanelViewModelBase panel = this.UUTTestPanels.Where(t => t.UUTInfo.FactoryNo == e.DUT.SerialNumber && t.IsTDAPDevice).FirstOrDefault();
                if (panel == null) return;
                PressureTransmitterInfo info = panel.UUTInfo as PressureTransmitterInfo;
                // The digit count comes from the resolution. The reference is shown with one extra
                // decimal, so 3 digits gives a 4-decimal reference and a 3-decimal UUT value.
                int digits = DecimalDigitsRound.GetDataDigits(info.Resolution);
                panel.RefValue = DecimalDigitsRound.RoundDouble(info.PressureToEMF(this.RealReferencePressure.P), digits + 1);
                if (!double.IsNaN(panel.RefValue)) panel.RefValueString = panel.RefValue.ToString(string.Format("F{0}", digits + 1));

                // Outputs in V or mA pick the voltage or current channel. Any other output type or
                // unit falls back to DataTypeUnknown.
                TdapDataType type = TdapDataType.DataTypeUnknown;
                if (info.OutputSignal.Type == SignalType.ElectricSignal)
                {
                    if (info.OutputSignal.Unit == "V") type = TdapDataType.Voltage;
                    else if (info.OutputSignal.Unit == "mA") type = TdapDataType.Current;
                }
                // DataTypeUnknown matches only a channel that reports the unknown type, so an
                // unsupported output usually leaves the panel value unchanged.
                TdapChannelData channelData = e.DUT.LiveData.Channels.Where(t => t.Type == type).FirstOrDefault();
                if (channelData != null)
                {
                    panel.UUTValue = channelData.Value;
                    panel.UUTValueString = panel.UUTValue.ToString(string.Format("F{0}", digits));
                    // LiveDataTime is what UpdateUUTLiveDataValidityTimerThread compares against
                    // liveDataLimitTime.
                    panel.LiveDataTime = e.DUT.LiveDataTime;
                }
            }
            catch { }
        }

        /// <summary>
        /// A panel's live data counts as valid while its last reading is newer than
        /// liveDataLimitTime. Valid data confirms the UUT value unless the pressure controller is
        /// virtual. Stale data clears the confirmation and records the time elapsed since the limit
        /// in WaiteForTime.
        /// </summary>
        void UpdateUUTLiveDataValidityTimerThread(object sender, ElapsedEventArgs e)
        {
            // AsParallel with ForAll updates the panels on PLINQ worker threads, not on the thread
            // that owns the panel list.
            this.UUTTestPanels.Where(t => t.IsTDAPDevice).AsParallel().ForAll(t =>
            {
                t.IsLiveDataValid = t.LiveDataTime > liveDataLimitTime;
                if (t.IsLiveDataValid)
                {
                    if (!IsVirtualPressureController) t.IsConfirmUUTValue = true;
                }
                else
                {
                    t.IsConfirmUUTValue = false;
                    t.WaiteForTime = DateTime.Now - liveDataLimitTime;
                }
            });
        }

        #endregion

        #region Initial

        /// <summary>
        /// Adds nothing to the base initialization.
        /// </summary>
        public override void InitializeTestProgram()
        {
            

            base.InitializeTestProgram();
        }

        /// <summary>
        /// 初始化選擇設備後的介面
        /// </summary>
        public override void InitialInstrumentReader()
        {
            //先初始化DBInstance
            base.InitialInstrumentReader();

            //判斷是否過新舊站流程
            if (base.IsGen2Recognizer && base.TestConfiguration?.UsingTraditionalModel == true)
            {
                // A Gen2 recognizer forces station mode even when the configuration asks for the
                // traditional model.
                base.TestConfiguration.UsingTraditionalModel = false;
            }
            if (base.TestConfiguration.UsingTraditionalModel == false)
            {
                // Station mode swaps in the station view and turns on IsSupportStation, which
                // ScanUUT checks to decide how to apply scan results.
                _View = "Cal2UI_PressureTestProgram_ISO17025_PressureTransmitterTestProgramStationView";
                IsSupportStation = true;
                this.StationSetting = new PressureTransmitterStationModeConfigViewModel(base.IsGen2Recognizer, base.TestConfiguration);
            }
        }

        /// <summary>
        /// Builds the same station config type that InitialInstrumentReader assigns to
        /// StationSetting.
        /// </summary>
        protected override PressureStationModeConfigBaseViewModel CreatePressureStationModeConfigVm()
        {
            return new PressureTransmitterStationModeConfigViewModel(base.IsGen2Recognizer, base.TestConfiguration);
        }

        #endregion

        #region ProgramAction
        /// <summary>
        /// 開啟證書查詢
        /// </summary>
        public override void OpenDataCenter()
        {
            // The certificate query view is opened filtered to the configured UUT type.
            SpecifyUUTDataCenterViewModel viewModel = new SpecifyUUTDataCenterViewModel(TestConfiguration.UUTType);
            ModuleManager.Instance.ShowView(this._uiVisualizer, @"Cal2UI_DataProgram_SpecifyUUTDataCenterView", viewModel, this.View, this.MyWindow);
        }

        #endregion

        #region 額外的查詢option
        public override StationSelectionDUTFieldVisibilityState GetDUTFieldVisibility()
        {
            // Fields that have a global numbering setting are visible only when both the display
            // flag and that setting's IsUsing are true. Customer, name, manufacturer and model
            // depend on the display flag alone.
            return new StationSelectionDUTFieldVisibilityState
            {
                ConsignationNoVisibility = DUTFiledSetting.Instance.ConsignationNoVisibility && GlobalParam.Instance.ConsignationNoSetting.IsUsing,
                SampleNoVisibility = DUTFiledSetting.Instance.SampleNoVisibility && GlobalParam.Instance.SampleNoSetting.IsUsing,
                DUTNoVisibility = DUTFiledSetting.Instance.DUTNoVisibility && GlobalParam.Instance.DUTNoSetting.IsUsing,
                CustomerVisibility = DUTFiledSetting.Instance.CustomerVisibility,
                DUTNameVisibility = DUTFiledSetting.Instance.DUTNameVisibility,
                FactoryNoVisibility = DUTFiledSetting.Instance.FactoryNoVisibility && GlobalParam.Instance.FactoryNoSetting.IsUsing,
                ManufacturerVisibility = DUTFiledSetting.Instance.ManufacturerVisibility,
                DUTModelVisibility = DUTFiledSetting.Instance.DUTModelVisibility,
                ReserveNoOneVisibility = DUTFiledSetting.Instance.ReserveNoOneVisibility && GlobalParam.Instance.ReserveNoOneSetting.IsUsing,
                ReserveNoTwoVisibility = DUTFiledSetting.Instance.ReserveNoTwoVisibility && GlobalParam.Instance.ReserveNoTwoSetting.IsUsing
            };
        }
        #endregion

        #region Station

        /// <summary>
        /// A station is created with the auto reader when one is supplied, and without it when the
        /// reader is null.
        /// </summary>
        protected override PressureTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            if (autoReader == null)
            {
                return new PressureTransmitterStationViewModel(this);
            }
            else
            {
                return new PressureTransmitterStationViewModel(this, autoReader);
            }
        }


        /// <summary>
        /// Adds nothing beyond the base station initialization.
        /// </summary>
        protected override void InitialTestProgramStation(PressureTestProgramStationViewModel station, int stationNumber, bool isReload = false)
        {
            base.InitialTestProgramStation(station, stationNumber, isReload);


        }

        #endregion

        #region Open Station Config
        /// <summary>
        /// Delegates to the base station configuration.
        /// </summary>
        public override void OpenStationConfig()
        {
            base.OpenStationConfig();
        }
        #endregion
    }
}
