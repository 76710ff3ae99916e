/*
 * Runs a dialog that scans for devices reported over a TDAP server connection and turns them into
 * a checked list of units under test for calibration. The typed constructor reads the server
 * address, port and disabled component names from a per-UUT-type ini file, applies them to the
 * supplied TDAPComponentHelper, and calls StartScan. StartScan starts a background thread that
 * creates the components, connects and subscribes to live data. Each live-data event reaches
 * OnScanTDAPDevicesInfoChanged, which matches the device, builds or refreshes its UUT info and
 * adds new entries on the UI thread. Confirm, Cancel and Closing all stop live data and dispose
 * the components, and applying settings rewrites the ini file and restarts the scan.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media.Animation;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device;
using Cal2.Device.Base;
using Cal2.DomainModel.TestConfiguration;
using TDAPDevice = Cal2.Device.TDAPDevice;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>TDAP设备扫描器</summary>
    public class ScanTDAPDevicesViewModel : ViewModel
    {
        /// <summary>
        /// Filled by MEF composition; EditUUT uses it to show the edit dialog, so an instance that
        /// was never composed cannot edit.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        /// <summary>UUT类型</summary>
        private UUTType uutType = null;
        #region 属性
        /// <summary>已扫描的设备列表</summary>
        private ObservableCollection<ScanedDevice> _ScanedDeviceList = new ObservableCollection<ScanedDevice>();

        public IDelegateCommand ConfirmCommand { get; private set; }
        public IDelegateCommand EditUUTCommand { get; private set; }
        public IDelegateCommand ResetCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand ClosingCommand { get; private set; }
        public IDelegateCommand SettingCommand { get; private set; }
        public IDelegateCommand ApplySettingsCommand { get; private set; }
        public IDelegateCommand CancelSettingsCommand { get; private set; }
        /// <summary>
        /// Runs the same EditUUT handler as EditUUTCommand, with the same EnableEditUUT condition,
        /// so double-clicking a row and pressing the button behave alike.
        /// </summary>
        public IDelegateCommand DoubleEditScanedDeviceCommand { get; private set; }
        /// <summary>
        /// Takes the command parameter; only a TDAPComponentInfo parameter does anything, and any
        /// other value is ignored.
        /// </summary>
        public IDelegateCommand OpenModuleCommunicationConfigCommand { get; private set; }

        /// <summary>
        /// Holds at most one entry per device address, or per serial number when a device reports
        /// no address. Entries are added only through the dispatcher, and Rescan clears the list.
        /// </summary>
        public ObservableCollection<ScanedDevice> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set
            {
                SetPropertyValue(ref _ScanedDeviceList, value, () => ScanedDeviceList);
            }
        }

        /// <summary>
        /// Confirm replaces this field with a new collection instead of filling the old one. The
        /// property has no setter notification, so callers should read it after the dialog has
        /// closed.
        /// </summary>
        private ObservableCollection<ScanedDevice> _AvailableList = new ObservableCollection<ScanedDevice>();

        public ObservableCollection<ScanedDevice> AvailableList
        {
            get { return _AvailableList; }
        }

        private ScanedDevice _SelectedScanedDevice;
        public ScanedDevice SelectedScanedDevice
        {
            get
            {
                return _SelectedScanedDevice;
            }
            set
            {
                // EditUUT's enable state depends on the selection, so it is announced again
                // whenever SetPropertyValue reports a change.
                if (SetPropertyValue(ref _SelectedScanedDevice, value, () => SelectedScanedDevice))
                {
                    RaisePropertyChanged(() => EnableEditUUT);
                }
            }
        }

        private bool _IsOpenSettingsPanel = false;

        public bool IsOpenSettingsPanel
        {
            get { return _IsOpenSettingsPanel; }
            set
            {
                SetPropertyValue(ref _IsOpenSettingsPanel, value, () => IsOpenSettingsPanel);
            }
        }
        
        /// <summary>
        /// Default address, kept unless the ini file holds a non-empty IPAddress entry.
        /// </summary>
        private string _IPAddress = "127.0.0.1";
        public string IPAddress
        {
            get { return _IPAddress; }
            set
            {
                SetPropertyValue(ref _IPAddress, value, () => IPAddress);
            }
        }
        
        /// <summary>
        /// Default port, kept unless the ini file holds a non-empty Port entry.
        /// </summary>
        private int _Port = 1883;
        public int Port
        {
            get { return _Port; }
            set
            {
                SetPropertyValue(ref _Port, value, () => Port);
            }
        }

        /// <summary>是否启用编辑UUT按钮</summary>
        public bool EnableEditUUT
        {
            get
            {
                // Both checks are needed because EditUUT reads members of UUTInfo directly from
                // the selected entry.
                return SelectedScanedDevice != null && SelectedScanedDevice.UUTInfo != null;
            }
        }

        /// <summary>是否启用打开模块通信配置按钮</summary>
        public bool EnableOpenModuleConfig
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The typed constructor replaces this with "&lt;UUT type name&gt;.ini"; the file is always
        /// read from and written under CalibrationConfigPath.
        /// </summary>
        private string INIFileName = "TDAPDeviceCalibrationConfig.ini";

        private bool _IsScanning;
        /// <summary>是否正在扫描柜体上的表</summary>
        public bool IsScanning
        {
            get { return _IsScanning; }
            set
            {
                // StartScan sets this to true. It is cleared when the first valid live data
                // arrives, when the server connection fails, or when the settings panel is
                // toggled.
                SetPropertyValue(ref _IsScanning, value, () => IsScanning);
            }
        }

        /// <summary>
        /// Only one scan thread is tracked; StartScan aborts the previous thread before storing a
        /// new one.
        /// </summary>
        private Thread mQTTDeviceScanThread;

        private TDAPComponentHelper _ComponentHelper;

        public TDAPComponentHelper ComponentHelper
        {
            get { return _ComponentHelper; }
            set
            {
                SetPropertyValue(ref _ComponentHelper, value, () => ComponentHelper);
            }
        }

        /// <summary>
        /// Three states: null while connecting, then the result of TDAPDevice.Connect. The scan
        /// thread writes this value, so ConnectState also changes from that thread.
        /// </summary>
        private bool? _IsServerConnected;

        public bool? IsServerConnected
        {
            get { return _IsServerConnected; }
            set
            {
                SetPropertyValue(ref _IsServerConnected, value, () => IsServerConnected);

                // Maps each state to a localized status text: true means connected, false means
                // disconnected, and null means connecting.
                if (value != null)
                {
                    if ((bool)value)
                        ConnectState = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_COMMUNICATIONCONNECTED");
                    else
                        ConnectState = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_COMMUNICATIONDISCONNECTED");
                }
                else
                {
                    ConnectState = LanguageHelper.Instance.GetString("LANG_COMMON_CONNECTING");
                }
            }
        }

        private string _ConnectState = "---";

        public string ConnectState
        {
            get { return _ConnectState; }
            set
            {
                SetPropertyValue(ref _ConnectState, value, () => ConnectState);                
            }
        }

        private int _OnlineDeviceCount;
        /// <summary>联机设备数</summary>
        public int OnlineDeviceCount
        {
            get { return _OnlineDeviceCount; }
            set
            {
                // The text copy is refreshed only when the number actually changes.
                if (SetPropertyValue(ref _OnlineDeviceCount, value, () => OnlineDeviceCount))
                    OnlineDeviceCountBing = value.ToString();
            }
        }

        private string _OnlineDeviceCountBing;
        /// <summary>文本显示的联机设备数</summary>
        public string OnlineDeviceCountBing
        {
            get { return _OnlineDeviceCountBing; }
            set
            {
                SetPropertyValue(ref _OnlineDeviceCountBing, value, () => OnlineDeviceCountBing);
            }
        }
        private string _ManufacturerInfo;

        public string ManufacturerInfo
        {
            get { return _ManufacturerInfo; }
            set
            {
                SetPropertyValue(ref _ManufacturerInfo, value, () => ManufacturerInfo);
            }
        }
        #endregion


        #region 构造函数
        /// <summary>
        /// Wires every command. Both edit commands use EnableEditUUT as their can-execute check,
        /// and the typed constructor chains here first.
        /// </summary>
        public ScanTDAPDevicesViewModel()
        {
            ConfirmCommand = new DelegateCommand(Confirm);
            CancelCommand = new DelegateCommand(Cancel);
            ClosingCommand = new DelegateCommand(Closing);
            EditUUTCommand = new DelegateCommand(EditUUT, () => EnableEditUUT);
            DoubleEditScanedDeviceCommand = new DelegateCommand(EditUUT, () => EnableEditUUT);
            ResetCommand = new DelegateCommand(Reset);
            SettingCommand = new DelegateCommand(Settings);
            ApplySettingsCommand = new DelegateCommand(ApplySettings);
            CancelSettingsCommand = new DelegateCommand(CancelSettings);
            OpenModuleCommunicationConfigCommand = new DelegateCommand(OpenModuleCommunicationConfig);
        }

        public ScanTDAPDevicesViewModel(UUTType uutType, TDAPComponentHelper componentHelper)
            :this()
        {
            this.uutType = uutType;
            // For example, a UUT type named "TTransmitter" reads and writes "TTransmitter.ini".
            INIFileName = string.Format("{0}.ini", uutType.Name);
            try
            {
                // All three settings come from the "ComponentSettings" section written by
                // ApplySettings.
                var iPAddress = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "IPAddress");
                var port = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "Port");
                var disableComponent = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "DisableComponents");
                if (!string.IsNullOrEmpty(iPAddress))
                    IPAddress = iPAddress;
                if (!string.IsNullOrEmpty(port))
                    Port = int.Parse(port);
                if (componentHelper.ComponentInfoList != null)
                {
                    componentHelper.ComponentInfoList.ForEach(t =>
                    {
                        // The stored value is a comma-separated list of names. A component is
                        // unchecked only when its Name matches an entry exactly, so "A,B" unchecks
                        // A and B.
                        if(disableComponent.Split(',').Contains(t.Name))
                            t.Checked = false;
                    });
                }
                ComponentHelper = componentHelper;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                // Assigning the helper in both paths means StartScan below always has one to work
                // with.
                ComponentHelper = componentHelper;
            }
            // Scanning begins during construction, before the dialog is shown.
            StartScan();
        }
        #endregion

        #region 方法

        #region 按钮操作
        /// <summary>确认按钮处理</summary>
        private void Confirm()
        {
            try
            {
                try
                {
                    // Only entries that have device info and UUT info and are checked are kept.
                    _AvailableList = new ObservableCollection<ScanedDevice>();
                    foreach (var scanedDevice in ScanedDeviceList)
                    {
                        if (scanedDevice.DeviceInfo == null || scanedDevice.UUTInfo == null || !scanedDevice.IsChecked)
                        { continue;}
                        _AvailableList.Add(scanedDevice);
                    }

                    // An empty result only shows a message; the finally block still closes the
                    // dialog with true.
                    if (_AvailableList.Count == 0)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NODEVICESCANING"));
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            finally
            {
                // The finally block stops live data, disposes the components and closes the dialog
                // even if the filtering above throws.
                StopScanTDAPDevice();
                ComponentHelper.DisposeComponent();
                RaiseCloseRequest(true);
            }
        }

        /// <summary>取消按钮处理</summary>
        private void Cancel()
        {
            try
            {
                try
                {
                    // Aborts the scan thread first; this includes a fixed 500 ms pause.
                    ThreadAbort();

                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            finally
            {
                StopScanTDAPDevice();
                ComponentHelper.DisposeComponent();
                // Closes with false so the caller can tell cancelling apart from Confirm.
                RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// Handles the window closing itself: it releases the device and components but raises no
        /// close request.
        /// </summary>
        private void Closing()
        {                
            StopScanTDAPDevice();
            ComponentHelper.DisposeComponent();
        }

        /// <summary>编辑UUT处理</summary>
        private void EditUUT()
        {
            try
            {
                // The TDAP fields are captured before the dialog opens so they can be copied onto
                // the new UUTInfo that replaces the old one after a successful edit.
                var uut = SelectedScanedDevice.UUTInfo.UUT;
                bool isTdap = SelectedScanedDevice.UUTInfo.IsTDAPDevice;
                string deviceAddress = SelectedScanedDevice.UUTInfo.DeviceAddress;
                TdapDCInfo tdapInfo = SelectedScanedDevice.UUTInfo.TdapDCInfo;
                // A scanned unit may have no UUT object yet, so one is built from the info.
                if (uut == null)
                {
                    uut = SelectedScanedDevice.UUTInfo.ConvertToUUT();
                }
                uut.IsScanEdit = true;
                EditUUTViewModel editUUTViewModel = new EditUUTViewModel(uut);
                editUUTViewModel.Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT");
                bool? result = _uiVisualizer.ShowDialog("EditUUTView", editUUTViewModel);
                // Only an explicit true result applies the edit; null or false leaves the entry
                // untouched.
                if (result.HasValue && (bool)result)
                {
                    SelectedScanedDevice.UUTInfo = UUTBaseInfo.CreateInstance(editUUTViewModel.UUT);
                    // The saved address and DC info are restored only for TDAP entries.
                    if (isTdap)
                    {
                        SelectedScanedDevice.UUTInfo.IsTDAPDevice = isTdap;
                        SelectedScanedDevice.UUTInfo.DeviceAddress = deviceAddress;
                        SelectedScanedDevice.UUTInfo.TdapDCInfo = tdapInfo;
                    }

                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>重置处理</summary>
        private void Reset()
        {
            // Reset is the same as applying the settings: the ini file is rewritten and the scan
            // restarts.
            ApplySettings();
        }

        private void Settings()
        {
            // Toggling the panel clears IsScanning but does not stop the scan thread or the
            // live-data subscription.
            IsScanning = false;
            IsOpenSettingsPanel = !IsOpenSettingsPanel;
        }

        private void ApplySettings()
        {
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings",
                        "IPAddress", IPAddress);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings",
                        "Port", Port.ToString());

            // Only unchecked components are saved. For example, A unchecked and B checked gives
            // "A", which the constructor splits back on commas.
            var comString = string.Join(",", ComponentHelper.ComponentInfoList
                .Where(t => !t.Checked)
                        .Select(t => t.Name)
                        .ToList());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings",
                                    "DisableComponents", comString);

            // The panel closes before Rescan, which blocks for at least 500 ms inside StartScan.
            IsOpenSettingsPanel = false;
            Rescan();
        }

        private void CancelSettings()
        {
            IsOpenSettingsPanel = false;
        }

        /// <summary>
        /// Live data is stopped before the components are disposed, and the list and count are
        /// cleared before a fresh StartScan, so old and new devices are never mixed.
        /// </summary>
        private void Rescan()
        {
            
            try
            {
                StopScanTDAPDevice();
                ComponentHelper.DisposeComponent();
                ScanedDeviceList.Clear();
                OnlineDeviceCount = 0;
                StartScan();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void OpenModuleCommunicationConfig(object paramter)
        {
            var item = paramter as TDAPComponentInfo;
            if (item != null)
            {
                ComponentHelper.SetCommunicationConfig(item);
            }
        }
        #endregion
               
        /// <summary>
        /// 扫描动作强制线程退出
        /// </summary>
        private void ThreadAbort()
        {
            // The thread is aborted only if it is still alive. The 500 ms pause always runs, even
            // when there is no thread.
            try
            {
                if (mQTTDeviceScanThread != null && mQTTDeviceScanThread.IsAlive)
                {
                    mQTTDeviceScanThread.Abort();
                }
                Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        
        private void StartScan()
        {
            try
            {
                // Both flags are set before the thread starts so the UI shows the connecting state
                // at once.
                IsScanning = true;
                IsServerConnected = null;
                // Ends any earlier scan thread so only one thread feeds live data.
                ThreadAbort();
                mQTTDeviceScanThread = new Thread(() =>
                {
                    // Order on the thread: reset component info, create the instances, connect the
                    // components to the server, wait 200 ms, then connect the TDAPDevice itself.
                    ComponentHelper.RestComponentInfo();
                    ComponentHelper.CreateComponentInstance();
                    ComponentHelper.ConnectTDAPServer(IPAddress, Port);
                    Thread.Sleep(200);
                    IsServerConnected = ComponentHelper.TDAPDevice.Connect(IPAddress, Port);
                    // The handler is attached whether or not the connection succeeded;
                    // StopScanTDAPDevice detaches it.
                    ComponentHelper.TDAPDevice.LiveDatasChanged += TDAPDevice_LiveDatasChanged;
                    if (IsServerConnected.Value)
                    {
                        ComponentHelper.TDAPDevice.StartGetLiveData();
                    }
                    else
                    {
                        IsScanning = false;
                        // On failure the message box and the opening of the settings panel are
                        // sent to the UI thread, because this code runs on the scan thread.
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TDAP_MQTT_SERVER_CONECTTING"));
                            IsOpenSettingsPanel = true;
                        });
                    }
                });
                // A background thread does not keep the process alive when the application exits.
                mQTTDeviceScanThread.IsBackground = true;
                mQTTDeviceScanThread.Start();

            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            // The caller, including the constructor, is blocked for 500 ms after the thread
            // starts.
            Thread.Sleep(500);
        }

        /// <summary>
        /// Exceptions are logged here so they do not reach whoever raised the live-data event.
        /// </summary>
        private void TDAPDevice_LiveDatasChanged(object sender, TDAPDevice.LiveDataChangedEventArgs e)
        {
            try
            {
                OnScanTDAPDevicesInfoChanged(e.DUT.LiveData);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Ignores data with no DUT info or an empty serial number. Valid data either refreshes an
        /// existing entry or creates a new one.
        /// </summary>
        public void OnScanTDAPDevicesInfoChanged(TdapDeviceLiveData deviceLiveData)
        {
            if (deviceLiveData == null)
                return;
            var dut = deviceLiveData.DUTInfo;
            if (dut == null || string.IsNullOrEmpty(dut.SerialNumber))
                return;
            // The first valid device ends the "scanning" state.
            IsScanning = false;
            ScanedDevice scanedDevice = null;
            bool isNotExist = false;
            // The match key is the device address when one is reported, otherwise the serial
            // number. For example, address "3" finds an existing entry with DeviceAddress "3" even
            // if its serial number differs.
            if (!string.IsNullOrEmpty(dut.DeviceAddress))
            {
                scanedDevice = ScanedDeviceList.FirstOrDefault(t => t.UUTInfo.DeviceAddress == dut.DeviceAddress);
            }
            else
            {
                scanedDevice = ScanedDeviceList.FirstOrDefault(t => t.UUTInfo.FactoryNo == dut.SerialNumber);
            }
            if (scanedDevice == null)
            {
                isNotExist = true;
                scanedDevice = new ScanedDevice();
            }
            // DeviceInfo is replaced on every event; Confirm skips entries without it.
            scanedDevice.DeviceInfo = new ConfigurableDevice();
            var tempUUT = UUTDAO.GetUUTByFactoryNo(dut.SerialNumber);
            // A stored unit with this serial number is used only if its type matches the dialog's
            // UUT type; otherwise a temporary unit is built from the reported values.
            if (tempUUT != null && tempUUT.UUTTypeID.Value == uutType.UUTTypeID)
            {
                scanedDevice.UUTInfo = UUTBaseInfo.CreateInstance(tempUUT);
                scanedDevice.UUTInfo.IsTDAPDevice  = true;
                scanedDevice.UUTInfo.UUT.IsTDAPUUT = true;
                scanedDevice.UUTInfo.TdapDCInfo = deviceLiveData.DCInfo;
                scanedDevice.UUTInfo.DeviceAddress = dut.DeviceAddress;
                // IsChecked is set only on first discovery, so a row the user unchecked stays
                // unchecked on later events.
                if (isNotExist)
                    scanedDevice.IsChecked = true;
            }
            else
            {
                
                // Builds a temporary unit of the dialog's UUT type from the DUT's name, serial
                // number, manufacturer and model.
                UUTBaseInfo uutInfo = UUTBaseInfo.CreateInstance(uutType.UUTTypeID);
                uutInfo.UUTName = dut.Name;
                uutInfo.FactoryNo = dut.SerialNumber;
                uutInfo.Manufacturer = dut.Manufacturer;
                uutInfo.Model = dut.Model;
                uutInfo.SampleNo = "";
                if (uutInfo is TemperatureTransmitterInfo)
                {
                    // Output signal mapping: temperature output gives a temperature signal,
                    // current gives 4 to 20 mA, voltage gives 1 to 5 V, and anything else gives a
                    // default Signal.
                    if (dut.OutputType == TdapDataType.Temperature)
                    {
                        (uutInfo as TemperatureTransmitterInfo).OutputSignal = new Signal() { Type = SignalType.Temperature };
                    }
                    else if (dut.OutputType == TdapDataType.Current)
                    {
                        (uutInfo as TemperatureTransmitterInfo).OutputSignal = new Signal()
                        { LRV = 4, URV = 20, Unit = "mA", Type = SignalType.ElectricSignal };
                    }
                    else if (dut.OutputType == TdapDataType.Voltage)
                    {
                        (uutInfo as TemperatureTransmitterInfo).OutputSignal = new Signal()
                        { LRV = 1, URV = 5, Unit = "V", Type = SignalType.ElectricSignal };
                    }
                    else
                    {
                        (uutInfo as TemperatureTransmitterInfo).OutputSignal = new Signal();
                    }
                    (uutInfo as TemperatureTransmitterInfo).MeasureRange = new TemperatureRange(dut.Range.Lrv, dut.Range.Urv, Unit.Parse(dut.Range.UnitId));
                    (uutInfo as TemperatureTransmitterInfo).ElectricalResolution = 3.0; //固定均可
                    (uutInfo as TemperatureTransmitterInfo).Resolution = 2.0;//固定均可
                    // The fixed resolution of 2.0 is replaced only when the reported value is
                    // neither NaN nor zero.
                    if (!double.IsNaN(dut.Resolution) && dut.Resolution != 0.0)
                    {
                        (uutInfo as TemperatureTransmitterInfo).Resolution = dut.Resolution;
                    }
                    uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(22001010);
                    uutInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_TRANSMITTER);
                    //基本精度等级转成单值
                    double value = 1.0;
                    // Accuracy is stored as a full-span value. For example, a reported 0.5 gives
                    // FullSpan 0.5, while NaN or 0 gives 1.0.
                    if (!double.IsNaN(dut.Accuracy) && dut.Accuracy != 0.0)
                    {
                        value = dut.Accuracy;
                    }
                    (uutInfo as TemperatureTransmitterInfo).Accuracy = new TemperatureAccuracy()
                    {
                        Type = TemperatureAccuracyType.FullSpan,
                        Value = value,
                        UUTTypeID = uutType.UUTTypeID
                    };
                }
                uutInfo.IsTDAPDevice = true;
                uutInfo.UUT = uutInfo.ConvertToUUT();
                uutInfo.UUT.IsTDAPUUT = true;
                // The calibration interval comes from the configured period for this unit; if none
                // is found it defaults to 12 months.
                var dicketOfCalInterval = CalibratingPeriodDAO.GetData(uutInfo.UUT);
                if (dicketOfCalInterval != null)
                {
                    uutInfo.UUT.CalIntervalObject = dicketOfCalInterval.Value;
                    uutInfo.UUT.CalIntervalDateTypeObject = dicketOfCalInterval.DateType;
                }
                else
                {
                    //未在UUT参考校准周期配置中找到设置 //赋默值，默认为12个月
                    uutInfo.UUT.CalIntervalObject = 12;
                    uutInfo.UUT.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                }
                // For an entry already in the list, the unit built above is discarded. Only the DC
                // info, address, IDs and temporary flags of the existing UUTInfo are refreshed.
                if (isNotExist)
                    scanedDevice.UUTInfo = uutInfo;
                scanedDevice.UUTInfo.TdapDCInfo = deviceLiveData.DCInfo;
                scanedDevice.UUTInfo.DeviceAddress = dut.DeviceAddress;
                // The temporary unit gets a fresh ID on every scan event, even when the device is
                // already listed.
                scanedDevice.UUTInfo.UUT.UUTID = Cal2Guid.NewGuid();//每次必须强制重新生成UUTID，防止由于内存缓存导致UUTID一直停留在第一次打开模块时自动创建的ID上
                // UUTInfo.UUTID is kept equal to the new UUT ID.
                scanedDevice.UUTInfo.UUTID = scanedDevice.UUTInfo.UUT.UUTID;
                scanedDevice.UUTInfo.UUT.IsTemporaryUUT = true;
                scanedDevice.UUTInfo.IsTempUUT = true;
                if (isNotExist)
                    scanedDevice.IsChecked = true;
            }

            // List changes happen on the UI thread, and only newly found devices are added;
            // existing entries were updated in place above.
            DispatcherInvoke(() =>
            {
                if (isNotExist)
                {
                    ScanedDeviceList.Add(scanedDevice);
                    ScanedDeviceList.SetCollectionSequence();
                    // The online count always equals the number of listed devices.
                    OnlineDeviceCount = ScanedDeviceList.Count;
                    if (deviceLiveData.DCInfo != null)
                    {
                        // Chambers are matched by name ignoring case and spaces, so "Dry Well 1"
                        // matches "DRYWELL1". Each new device marks its chamber connected and adds
                        // one to its DUTCount.
                        var chamber = ComponentHelper.ComponentInfoList.Where(t => t.Name.ToUpper().Replace(" ", "") == deviceLiveData.DCInfo.Name.ToUpper().Replace(" ", "")).FirstOrDefault();
                        if (chamber != null)
                        {
                            if (!chamber.ServiceConnectState)
                                chamber.ServiceConnectState = true;
                            chamber.DUTCount++;
                        }
                    }
                }
            });

        }

        /// <summary>
        /// Skips the work when there is no helper or device. It stops live data and detaches the
        /// handler but does not end the scan thread.
        /// </summary>
        private void StopScanTDAPDevice()
        {
            if (ComponentHelper != null && ComponentHelper.TDAPDevice != null)
            {
                ComponentHelper.TDAPDevice.StopGetLiveData();
                ComponentHelper.TDAPDevice.LiveDatasChanged -= TDAPDevice_LiveDatasChanged;
            }
        }
        #endregion
    }
}
