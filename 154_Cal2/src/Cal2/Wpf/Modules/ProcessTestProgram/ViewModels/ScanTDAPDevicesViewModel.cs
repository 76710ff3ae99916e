/*
 * Backs a dialog that finds TDAP devices through a server connection and turns each one into a
 * checked UUT entry. The second constructor loads the server address, port and disabled components
 * from a per-UUT-type INI file, then starts a background scan thread. That thread connects through
 * ComponentHelper and subscribes to live data. Each live-data event builds a ScanedDevice, either
 * from a stored UUT with the same serial or from the reported DUT fields, and adds it to
 * ScanedDeviceList on the dispatcher unless it is a duplicate. Confirm validates the checked
 * entries into AvailableList before stopping the scan and closing; the settings panel saves to the
 * INI file and rescans.
 */
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.Device;
using Cal2.Device.TDAPDevice;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// 扫描TDAPDevices
    /// </summary>
    public class ScanTDAPDevicesViewModel : ViewModel
    {
        /// <summary>
        /// Filled by MEF composition. EditUUT uses it to show the UUT edit dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #region private fields
        /// <summary>
        /// Set only by the second constructor. OnScanTDAPDevicesInfoChanged uses its UUTTypeID to
        /// accept stored UUTs and to create new UUT info, so it stays null with the parameterless
        /// constructor.
        /// </summary>
        private UUTType uutType = null;

        /// <summary>
        /// Entries are added on the dispatcher by OnScanTDAPDevicesInfoChanged and cleared in place
        /// by Rescan. Confirm reads from it.
        /// </summary>
        private ObservableCollection<ScanedDevice> _ScanedDeviceList = new ObservableCollection<ScanedDevice>();

        /// <summary>
        /// Confirm replaces this field with a new collection on each call, so AvailableList returns
        /// the result of the latest Confirm. No property change is raised for the replacement.
        /// </summary>
        private ObservableCollection<ScanedDevice> _AvailableList = new ObservableCollection<ScanedDevice>();

        private ScanedDevice _SelectedScanedDevice;

        /// <summary>
        /// Toggled by Settings, cleared by ApplySettings and CancelSettings, and set true by the
        /// scan thread when the server connection fails.
        /// </summary>
        private bool _IsOpenSettingsPanel = false;

        /// <summary>
        /// Set true by StartScan. It is cleared by the first valid device report, by a failed
        /// connection, or when Settings is used.
        /// </summary>
        private bool _IsScanning;

        /// <summary>
        /// Replaced on each StartScan after ThreadAbort has handled the previous instance.
        /// </summary>
        private Thread mQTTDeviceScanThread;

        /// <summary>
        /// These defaults stay in effect when the INI file has no IPAddress or Port value.
        /// </summary>
        private const string _DefaultIPAddress = "127.0.0.1";
        private const int _DefaultPort = 1883;
        private string _IPAddress = _DefaultIPAddress;

        private int _Port = _DefaultPort;

        /// <summary>
        /// The second constructor replaces this with "&lt;UUT type name&gt;.ini". Every read and
        /// write prefixes it with CalibrationConfigPath.
        /// </summary>
        private string INIFileName = "TDAPDeviceCalibrationConfig.ini";

        private TDAPComponentHelper _ComponentHelper;

        /// <summary>
        /// Three states: null while connecting, otherwise the result of TDAPDevice.Connect.
        /// </summary>
        private bool? _IsServerConnected;

        /// <summary>
        /// Shows "---" until IsServerConnected is first assigned.
        /// </summary>
        private string _ConnectState = "---";

        /// <summary>
        /// 在线设备数量
        /// </summary>
        private int _OnlineDeviceCount;

        /// <summary>
        /// 在线设备数量Bind值
        /// </summary>
        private string _OnlineDeviceCountBing;

        private string _ManufacturerInfo;
        #endregion

        /// <summary>
        /// 确认扫描设备
        /// </summary>
        public IDelegateCommand ConfirmCommand { get; private set; }

        /// <summary>
        /// 编辑UUT命令
        /// </summary>
        public IDelegateCommand EditUUTCommand { get; private set; }

        /// <summary>
        /// 重置所有信息
        /// </summary>
        public IDelegateCommand ResetCommand { get; private set; }

        /// <summary>
        /// 取消命令
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// 设置命令
        /// </summary>
        public IDelegateCommand SettingCommand { get; private set; }

        /// <summary>
        /// 应用设置
        /// </summary>
        public IDelegateCommand ApplySettingsCommand { get; private set; }

        /// <summary>
        /// 取消应用
        /// </summary>
        public IDelegateCommand CancelSettingsCommand { get; private set; }

        /// <summary>
        /// Runs the same action with the same enable rule as EditUUTCommand, so a double click
        /// behaves like the edit button.
        /// </summary>
        public IDelegateCommand DoubleEditScanedDeviceCommand { get; private set; }

        /// <summary>
        /// 打开Module通讯配置命令。
        /// </summary>
        public IDelegateCommand OpenModuleCommunicationConfigCommand { get; private set; }

        /// <summary>
        /// 已扫描设备列表
        /// </summary>
        public ObservableCollection<ScanedDevice> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            // Replacing the collection raises a change notification. Rescan clears the existing
            // instance instead.
            set { SetPropertyValue(ref _ScanedDeviceList, value, () => this.ScanedDeviceList); }
        }
        /// <summary>
        /// 已扫描可用设备列表
        /// </summary>
        public ObservableCollection<ScanedDevice> AvailableList
        {
            get { return _AvailableList; }
        }

        /// <summary>
        /// 选中已扫描设备
        /// </summary>
        public ScanedDevice SelectedScanedDevice
        {
            get { return _SelectedScanedDevice; }
            set
            {
                // EnableEditUUT depends on the selection, so its notification is raised only when
                // the selection actually changes.
                if (SetPropertyValue(ref _SelectedScanedDevice, value, () => this.SelectedScanedDevice))
                    RaisePropertyChanged(() => this.EnableEditUUT);
            }
        }

        /// <summary>
        /// 是否打开设置面板
        /// </summary>
        public bool IsOpenSettingsPanel
        {
            get { return _IsOpenSettingsPanel; }
            set { SetPropertyValue(ref _IsOpenSettingsPanel, value, () => this.IsOpenSettingsPanel); }
        }

        /// <summary>
        /// IP地址
        /// </summary>
        public string IPAddress
        {
            get { return _IPAddress; }
            set { SetPropertyValue(ref _IPAddress, value, () => this.IPAddress); }
        }

        /// <summary>
        /// 端口号
        /// </summary>
        public int Port
        {
            get { return _Port; }
            set { SetPropertyValue(ref _Port, value, () => this.Port); }
        }

        /// <summary>
        /// 是否启用编辑UUT
        /// </summary>
        public bool EnableEditUUT
        {
            // True only when a device is selected and that device already carries UUT info.
            get { return SelectedScanedDevice != null && SelectedScanedDevice.UUTInfo != null; }
        }

        /// <summary>
        /// 是否启用打开配置信息拦。
        /// </summary>
        public bool EnableOpenModuleConfig
        {
            get { return true; }
        }

        /// <summary>
        /// 是否正在扫描
        /// </summary>
        public bool IsScanning
        {
            get { return _IsScanning; }
            set { SetPropertyValue(ref _IsScanning, value, () => this.IsScanning); }
        }

        public TDAPComponentHelper ComponentHelper
        {
            get { return _ComponentHelper; }
            set { SetPropertyValue(ref _ComponentHelper, value, () => this.ComponentHelper); }
        }

        /// <summary>
        /// 是否已经连接上TDAP服务
        /// </summary>
        public bool? IsServerConnected
        {
            get { return _IsServerConnected; }
            set
            {
                // ConnectState is updated after every assignment, even when the value is
                // unchanged. This setter is also called from the scan thread.
                SetPropertyValue(ref _IsServerConnected, value, () => this.IsServerConnected);
                if (value.HasValue)
                {
                    if (value.Value)
                        this.ConnectState = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_COMMUNICATIONCONNECTED");
                    else
                        this.ConnectState = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_COMMUNICATIONDISCONNECTED");
                }
                else
                {
                    this.ConnectState = LanguageHelper.Instance.GetString("LANG_COMMON_CONNECTING");
                }
            }
        }

        /// <summary>
        /// 状态提示
        /// </summary>
        public string ConnectState
        {
            get { return _ConnectState; }
            set { SetPropertyValue(ref _ConnectState, value, () => this.ConnectState); }
        }

        /// <summary>
        /// 在线设备数量
        /// </summary>
        public int OnlineDeviceCount
        {
            get { return _OnlineDeviceCount; }
            set
            {
                // Keeps the string mirror in step with the count. For example, a count of 3 sets
                // "3", and the mirror is only written when the count changes.
                if (SetPropertyValue(ref _OnlineDeviceCount, value, () => this.OnlineDeviceCount))
                    OnlineDeviceCountBing = value.ToString();
            }
        }

        /// <summary>
        /// 在线设备数量Bind值
        /// </summary>
        public string OnlineDeviceCountBing
        {
            get { return _OnlineDeviceCountBing; }
            set { SetPropertyValue(ref _OnlineDeviceCountBing, value, () => this.OnlineDeviceCountBing); }
        }

        /// <summary>
        /// Manufacturer + Model
        /// </summary>
        public string ManufacturerInfo
        {
            get { return _ManufacturerInfo; }
            set { SetPropertyValue(ref _ManufacturerInfo, value, () => this.ManufacturerInfo); }
        }

        public ScanTDAPDevicesViewModel()
        {
            // Only wires the commands and does not scan. The two-argument constructor chains here,
            // then loads settings and starts scanning.
            ConfirmCommand = new DelegateCommand(Confirm);
            CancelCommand = new DelegateCommand(Cancel);
            // Edit is enabled only while EnableEditUUT is true.
            EditUUTCommand = new DelegateCommand(EditUUT, () => EnableEditUUT);
            DoubleEditScanedDeviceCommand = new DelegateCommand(EditUUT, () => EnableEditUUT);
            ResetCommand = new DelegateCommand(Reset);
            SettingCommand = new DelegateCommand(Settings);
            ApplySettingsCommand = new DelegateCommand(ApplySettings);
            CancelSettingsCommand = new DelegateCommand(CancelSettings);
            OpenModuleCommunicationConfigCommand = new DelegateCommand(OpenModuleCommunicationConfig);
        }

        /// <summary>
        /// The caller's componentHelper becomes the shared helper that the scan thread, the
        /// settings panel and the live-data handler all use.
        /// </summary>
        public ScanTDAPDevicesViewModel(UUTType uutType, TDAPComponentHelper componentHelper)
            : this()
        {
            this.uutType = uutType;
            // For example, a UUT type named "X" reads from and writes to "X.ini".
            INIFileName = string.Format("{0}.ini", uutType.Name);
            try
            {
                // All three values come from the "ComponentSettings" section that ApplySettings
                // writes.
                string ip = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "IPAddress");
                string port = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "Port");
                string disableComponent = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "DisableComponents");

                // An empty or missing value keeps the default address.
                if (!string.IsNullOrEmpty(ip))
                    this.IPAddress = ip;
                // int.Parse throws on a non-numeric port value. The catch then logs it, skips
                // the rest of the block and still assigns ComponentHelper.
                if (!string.IsNullOrEmpty(port))
                    this.Port = int.Parse(port);
                // Contains on the comma-joined text is a substring test. With "AB,CD" stored,
                // components named "AB", "CD" or "B" are all unchecked.
                if (componentHelper.ComponentInfoList != null)
                {
                    componentHelper.ComponentInfoList.ForEach(t =>
                    {
                        if (disableComponent.Contains(t.Name))
                            t.Checked = false;
                    });
                }
                // The helper is assigned on both the normal and the exception path, so StartScan
                // always has it.
                this.ComponentHelper = componentHelper;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                this.ComponentHelper = componentHelper;
            }
            // Scanning begins as soon as the dialog's view model is built.
            this.StartScan();
        }

        /// <summary>
        /// Accepts only when every checked, complete entry has the required text fields and all of
        /// them share one InputSignalString.
        /// </summary>
        private void Confirm()
        {
            bool isSuccess = true;
            try
            {
                // Starting from a fresh collection means a retried Confirm does not keep entries
                // from an earlier, failed attempt.
                _AvailableList = new ObservableCollection<ScanedDevice>();

                string inputsignal = string.Empty;
                foreach (var item in ScanedDeviceList)
                {
                    // Unchecked entries and entries without device or UUT info are skipped
                    // silently.
                    if (item.DeviceInfo == null || item.UUTInfo == null || !item.IsChecked)
                        continue;

                    // Only Pro_TemperatureGaugeInfoBase fields are validated. For another info
                    // type utt is null, the next access throws, and the catch logs it and leaves
                    // the dialog open.
                    var utt = item.UUTInfo as Pro_TemperatureGaugeInfoBase;
                    if (string.IsNullOrEmpty(utt.UUTName) || string.IsNullOrEmpty(utt.InputSignalString) ||
                        string.IsNullOrEmpty(utt.ResolutionStr) || string.IsNullOrEmpty(utt.AccuracyStr) ||
                        utt.InputSignalType == null || string.IsNullOrWhiteSpace(utt.FactoryNo))
                    {
                        // An incomplete entry opens the edit dialog for that device, then is
                        // tested again. The second test checks the same text fields but not
                        // InputSignalType.
                        SelectedScanedDevice = item;
                        EditUUT();
                        utt = item.UUTInfo as Pro_TemperatureGaugeInfoBase;
                        if (string.IsNullOrEmpty(utt.UUTName) || string.IsNullOrEmpty(utt.InputSignalString) ||
                            string.IsNullOrEmpty(utt.AccuracyStr) || string.IsNullOrEmpty(utt.ResolutionStr) || string.IsNullOrWhiteSpace(utt.FactoryNo))
                        {
                            // A device left incomplete after editing ends Confirm without closing
                            // the dialog.
                            isSuccess = false;
                            return;
                        }
                    }

                    // The first accepted device fixes the input signal. For example, if the first
                    // is "A" and a later one is "B", a warning is shown and nothing closes.
                    if (string.IsNullOrEmpty(inputsignal))
                        inputsignal = utt.InputSignalString;
                    else if (inputsignal != utt.InputSignalString)
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRANGEERROR"));
                        isSuccess = false;
                        return;
                    }

                    _AvailableList.Add(item);
                }
                // With no usable entries an info message is shown, but isSuccess stays true, so
                // the dialog still closes with true and an empty AvailableList.
                if (_AvailableList.Count == 0)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NODEVICESCANING"));
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                isSuccess = false;
            }
            finally
            {
                // Scanning stops and the dialog closes on success only. A logged exception or a
                // validation failure sets isSuccess false and leaves the dialog open.
                if (isSuccess)
                {
                    // Live data is stopped and the handler detached before the close request is
                    // raised.
                    this.StopScanTDAPDevice();
                    this.RaiseCloseRequest(true);
                }
            }
        }

        /// <summary>
        /// Always stops live data and closes with false, even if aborting the thread fails.
        /// </summary>
        private void Cancel()
        {
            try
            {
                this.ThreadAbort();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                this.StopScanTDAPDevice();
                this.RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// The TDAP fields are captured before the dialog opens because a new UUT info object
        /// replaces the old one after editing, and they are then restored onto it.
        /// </summary>
        private void EditUUT()
        {
            try
            {
                Cal2.DomainModel.UUT uut = SelectedScanedDevice.UUTInfo.UUT;

                bool isTdapDevice = SelectedScanedDevice.UUTInfo.IsTDAPDevice;
                string deviceAddress = SelectedScanedDevice.UUTInfo.DeviceAddress;
                TdapDCInfo tdapDeviceInfo = SelectedScanedDevice.UUTInfo.TdapDCInfo;

                if (uut == null)
                {
                    // Entries that have never been converted have no UUT yet, so one is built from
                    // the info.
                    uut = SelectedScanedDevice.UUTInfo.ConvertToUUT();
                }
                // The flag is set on the UUT handed to EditUUTViewModel. Its effect lies in that
                // view model.
                uut.IsScanEdit = true;
                EditUUTViewModel editUutViewModel = new EditUUTViewModel(uut)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT")
                };
                bool? ret = _uiVisualizer.ShowDialog("EditUUTView", editUutViewModel);
                // Only an explicit true result applies the edit. Cancel or null leaves the
                // existing info untouched.
                if (ret != null && (bool)ret)
                {
                    SelectedScanedDevice.UUTInfo = UUTBaseInfo.CreateInstance(editUutViewModel.UUT);
                    // The TDAP address and DC info are copied back only for TDAP devices.
                    if (isTdapDevice)
                    {
                        SelectedScanedDevice.UUTInfo.IsTDAPDevice = isTdapDevice;
                        SelectedScanedDevice.UUTInfo.DeviceAddress = deviceAddress;
                        SelectedScanedDevice.UUTInfo.TdapDCInfo = tdapDeviceInfo;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Reset saves the current panel values and rescans, exactly as applying the settings does.
        /// </summary>
        private void Reset()
        {
            this.ApplySettings();
        }

        /// <summary>
        /// Clears IsScanning and toggles the panel, but leaves the scan thread and live-data
        /// subscription running.
        /// </summary>
        private void Settings()
        {
            this.IsScanning = false;
            this.IsOpenSettingsPanel = !IsOpenSettingsPanel;
        }

        /// <summary>
        /// Persists address, port and unchecked components, closes the panel, then restarts the
        /// scan with the new values.
        /// </summary>
        private void ApplySettings()
        {
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "IPAddress", IPAddress);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "Port", Port.ToString());
            // Names of unchecked components are joined with commas. For example, with A checked
            // and B and C unchecked, this writes "B,C".
            string disableComponent = string.Join<string>(",", ComponentHelper.ComponentInfoList.Where(t => !t.Checked).Select(t => t.Name).ToList());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "DisableComponents", disableComponent);
            IsOpenSettingsPanel = false;
            this.Rescan();
        }

        private void CancelSettings()
        {
            IsOpenSettingsPanel = false;
        }

        /// <summary>
        /// Live data is stopped and the handler detached first, so the list is cleared and the
        /// count reset before the new scan can add entries.
        /// </summary>
        private void Rescan()//重新扫描
        {
            try
            {
                this.StopScanTDAPDevice();
                ScanedDeviceList.Clear();
                this.OnlineDeviceCount = 0;
                this.StartScan();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// The command parameter comes from the binding. Anything that is not a TDAPComponentInfo
        /// is ignored.
        /// </summary>
        private void OpenModuleCommunicationConfig(object paramter)
        {
            TDAPComponentInfo component = paramter as TDAPComponentInfo;
            if (component != null)
            {
                this.ComponentHelper.SetCommunicationConfig(component);
            }
        }

        /// <summary>
        /// Aborts the previous scan thread if it is still alive. The 500 ms wait runs every time,
        /// even when there is no thread.
        /// </summary>
        private void ThreadAbort()
        {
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

        /// <summary>
        /// State is reset on the caller's thread and the connection work runs on a new thread. With
        /// the sleep in ThreadAbort and the one at the end, the caller waits at least about one
        /// second.
        /// </summary>
        private void StartScan()
        {
            try
            {
                this.IsScanning = true;
                // A null value shows the connecting text until the thread reports the connect
                // result.
                this.IsServerConnected = null;

                this.ThreadAbort();
                mQTTDeviceScanThread = new Thread(() =>
                {
                    // Order on the thread: reset the components, create their instances, connect
                    // them to the server, wait 200 ms, then connect the device itself.
                    this.ComponentHelper.RestComponentInfo();
                    this.ComponentHelper.CreateComponentInstance();
                    this.ComponentHelper.ConnectTDAPServer(IPAddress, Port);
                    Thread.Sleep(200);
                    // The result drives IsServerConnected and therefore the ConnectState text.
                    this.IsServerConnected = this.ComponentHelper.TDAPDevice.Connect(IPAddress, Port);
                    // The handler is attached whether or not Connect succeeded. Each StartScan
                    // attaches it once, and StopScanTDAPDevice detaches it once.
                    this.ComponentHelper.TDAPDevice.LiveDatasChanged += TDAPDevice_LiveDatasChanged;
                    if (this.IsServerConnected.Value)
                    {
                        this.ComponentHelper.TDAPDevice.StartGetLiveData();
                    }
                    else
                    {
                        this.IsScanning = false;
                        // The message box and the settings panel are opened through the dispatcher
                        // because this code runs on the scan thread.
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TDAP_MQTT_SERVER_CONECTTING"));
                            IsOpenSettingsPanel = true;
                        });
                    }
                });
                // As a background thread it does not keep the process alive after the UI exits.
                mQTTDeviceScanThread.IsBackground = true;
                mQTTDeviceScanThread.Start();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// Exceptions from building an entry are logged here and do not reach the code that raised
        /// the event.
        /// </summary>
        private void TDAPDevice_LiveDatasChanged(object sender, LiveDataChangedEventArgs e)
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
        /// Also public, so live data can be pushed in directly. Null data and DUTs without a serial
        /// number are ignored.
        /// </summary>
        public void OnScanTDAPDevicesInfoChanged(TdapDeviceLiveData deviceLiveData)
        {
            if (deviceLiveData == null)
                return;
            TdapDUTInfo dutInfo = deviceLiveData.DUTInfo;
            if (dutInfo == null || string.IsNullOrEmpty(dutInfo.SerialNumber))//仅设备编号不为空的时候，才使用
                return;
            // The first valid report ends the scanning indicator, even though more devices may
            // still arrive.
            this.IsScanning = false;
            ScanedDevice scanedDevice = new ScanedDevice();
            scanedDevice.DeviceInfo = new ConfigurableDevice();
            // A stored UUT with the same factory number is reused only if it belongs to this
            // dialog's UUT type. Otherwise a new entry is built from the reported fields.
            var uut = UUTDAO.GetUUTByFactoryNo(dutInfo.SerialNumber);
            if (uut != null && uut.UUTTypeID.Value == this.uutType.UUTTypeID)
            {
                scanedDevice.UUTInfo = UUTBaseInfo.CreateInstance(uut);
                scanedDevice.UUTInfo.IsTDAPDevice = true;
                scanedDevice.UUTInfo.TdapDCInfo = deviceLiveData.DCInfo;
                scanedDevice.UUTInfo.DeviceAddress = dutInfo.DeviceAddress;
                scanedDevice.IsChecked = true;
            }
            else
            {
                // New UUT info of this dialog's type is filled in from the DUT's name, serial,
                // address, manufacturer, model and range.
                var uutInfo = UUTBaseInfo.CreateInstance(this.uutType.UUTTypeID);
                uutInfo.UUTName = dutInfo.Name;
                uutInfo.FactoryNo = dutInfo.SerialNumber;
                uutInfo.TdapDCInfo = deviceLiveData.DCInfo;
                uutInfo.DeviceAddress = dutInfo.DeviceAddress;
                uutInfo.Manufacturer = dutInfo.Manufacturer;
                uutInfo.Model = dutInfo.Model;
                if (uutInfo is Pro_GaugeInfoBase)
                {
                    (uutInfo as Pro_GaugeInfoBase).InputSignalLRV = dutInfo.Range.Lrv;
                    (uutInfo as Pro_GaugeInfoBase).InputSignalURV = dutInfo.Range.Urv;
                    (uutInfo as Pro_GaugeInfoBase).InputSignalUnit = Unit.Parse(dutInfo.Range.UnitId);
                    (uutInfo as Pro_GaugeInfoBase).FullScaleAccuracy = dutInfo.Accuracy;
                }
                if (uutInfo is Pro_TemperatureGaugeInfoBase)
                {
                    int inputSignalType;
                    // An InputType of 0 is replaced by the fixed default subtype code before the
                    // lookup.
                    if (dutInfo.InputType == 0)//采集到InputType = 0时，设定默认值20020000
                        inputSignalType = 20020000;
                    else
                        inputSignalType = (int)dutInfo.InputType;
                    (uutInfo as Pro_TemperatureGaugeInfoBase).InputSignalType = UUTTypeHelper.GetUUTSubType(inputSignalType);
                    (uutInfo as Pro_TemperatureGaugeInfoBase).InputSignalLRV = dutInfo.Range.Lrv;
                    (uutInfo as Pro_TemperatureGaugeInfoBase).InputSignalURV = dutInfo.Range.Urv;
                    (uutInfo as Pro_TemperatureGaugeInfoBase).InputSignalUnit = Unit.Parse(dutInfo.Range.UnitId);
                    (uutInfo as Pro_TemperatureGaugeInfoBase).FullScaleAccuracy = dutInfo.Accuracy;
                }
                if (uutInfo is Pro_TemperatureTransmitterGaugeInfo)
                {
                    // R4_20mA and I4_20mA give a 4–20 mA output, and R0_10V gives 0–10 V. Other
                    // output types leave the output range unset.
                    if (dutInfo.OutputType == TdapDataType.R4_20mA || dutInfo.OutputType == TdapDataType.I4_20mA)
                    {
                        (uutInfo as Pro_GaugeInfoBase).OutputSignalLRV = 4;
                        (uutInfo as Pro_GaugeInfoBase).OutputSignalURV = 20;
                        (uutInfo as Pro_GaugeInfoBase).OutputSignalUnit = Unit.Parse("mA");
                    }
                    else if (dutInfo.OutputType == TdapDataType.R0_10V)
                    {
                        (uutInfo as Pro_GaugeInfoBase).OutputSignalLRV = 0;
                        (uutInfo as Pro_GaugeInfoBase).OutputSignalURV = 10;
                        (uutInfo as Pro_GaugeInfoBase).OutputSignalUnit = Unit.Parse("V");
                    }
                }
                else if (uutInfo is Pro_TemperatureIndicatorGaugeInfo)
                {
                    (uutInfo as Pro_TemperatureIndicatorGaugeInfo).SelectedControlModelType = ProcessControlModeType.NumericType;
                }
                else if (uutInfo is Pro_TemperatureDisplayGaugeInfo)
                {
                    // Display gauges get a fixed subtype instead of one derived from the DUT.
                    uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(40006010);
                }
                uutInfo.IsTDAPDevice = true;
                // A UUT is built right away so EditUUT can use it without converting.
                uutInfo.UUT = uutInfo.ConvertToUUT();
                scanedDevice.UUTInfo = uutInfo;
                scanedDevice.IsChecked = true;
            }
            // The duplicate check and list update run on the dispatcher because live data arrives
            // off the UI thread.
            DispatcherInvoke(() =>
            {
                bool isSafe = false;
                // Duplicates are keyed on DeviceAddress when one is reported, otherwise on serial.
                // For example, two reports with address "X" keep only the first, even if their
                // serials differ.
                if (!string.IsNullOrEmpty(dutInfo.DeviceAddress))//设备通讯地址不为空时，这判断DeviceAddress，否则仅判断设备编号
                    isSafe = !ScanedDeviceList.Any(t => t.UUTInfo.DeviceAddress == dutInfo.DeviceAddress);
                else
                    isSafe = !ScanedDeviceList.Any(t => t.UUTInfo.FactoryNo == dutInfo.SerialNumber);
                if (isSafe)
                {
                    ScanedDeviceList.Add(scanedDevice);
                    // The list is re-sequenced after each addition, and the online count is taken
                    // from the list size.
                    SequencingService.SetCollectionSequence(ScanedDeviceList);
                    this.OnlineDeviceCount = ScanedDeviceList.Count;
                    if (deviceLiveData.DCInfo != null)//统计采集到DCInfo数量
                    {
                        // Components are matched ignoring case and spaces, so "My Comp" matches
                        // "MYCOMP". A match is marked connected and counts one more DUT.
                        var dcinfo = ComponentHelper.ComponentInfoList.Where(t => t.Name.ToUpper().Replace(" ", "") == deviceLiveData.DCInfo.Name.ToUpper().Replace(" ", "")).FirstOrDefault();
                        if (dcinfo != null)
                        {
                            if (!dcinfo.ServiceConnectState)
                                dcinfo.ServiceConnectState = true;
                            dcinfo.DUTCount += 1;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Null-guarded, so it is harmless before a helper or device exists. It does not abort the
        /// scan thread.
        /// </summary>
        private void StopScanTDAPDevice()
        {
            if (this.ComponentHelper != null && this.ComponentHelper.TDAPDevice != null)
            {
                this.ComponentHelper.TDAPDevice.StopGetLiveData();
                this.ComponentHelper.TDAPDevice.LiveDatasChanged -= TDAPDevice_LiveDatasChanged;
            }
        }
    }
}
