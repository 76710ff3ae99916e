/*
 * Backs a dialog that picks how one configurable device communicates (serial port, USB or ZigBee,
 * network, Bluetooth, GPIB, host relay, cascade or custom) and edits the settings for that mode.
 * The constructor fills the view from the device's saved CommunicationConfiguration, or, when none
 * exists, from the per-device serial, network and USB defaults. SaveConfig copies the edited
 * values back into that configuration, and ValidCommunicationConfig checks the fields the chosen
 * mode needs. Verify, the scan and binding commands and the cascade and custom dialogs validate
 * and save before they act, so they see current values. Mode-dependent Visibility properties are
 * computed on read and refreshed together by CommunicationModeSelectChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Device.Communications;
using SerialPortServerType = Cal2.Device.Communications.SerialPortServerType;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures.SolutionDevice;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.IO.USB;
using System.Collections.Generic;
using Cal2.Device.Interfaces.MultiMedia;
using Cal2.DomainModel.ViewModels;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.TestConfiguration.ViewModels
{
    /// <summary>
    /// Edits one ConfigurableDevice per instance. Edits stay in this object's fields until
    /// SaveConfig writes them into _Device.CurrentCommunicationConfig, and SaveConfig creates that
    /// configuration if the device has none yet.
    /// </summary>
    public class CommunicationConfigurationViewModel : ViewModel
    {
        #region Private Fields

        private ObservableCollection<CommunicationMode> _CommunicationModeList;
        private CommunicationMode _SelectedCommunicationMode;
        private ObservableCollection<ConfigurableDevice> _HostToRelayDeviceList;
        private ConfigurableDevice _SelectedHostToRelayDevice;
        private ObservableCollection<SerialPortServerType> _SerialPortServerTypeList;
        private SerialPortServerType _SelectedSerialPortServerType;
        private List<string> _SerialPortList;
        private string _DeviceNameWithSequenceNumber;
        /// <summary>
        /// Starting address of 255. The constructor sets it again: to the saved address, to 0xFF
        /// when nothing is saved, or to 1 or a parsed value when per-device serial settings exist.
        /// </summary>
        private int _DeviceAddress = 255;
        private int _ChannelNumber = 1;
        private bool _IsSpecifiedDeviceAddress;
        private string _SelectedSerialPort;
        private string _SelectedBLEDSerialPort;
        private string _IPAddress;
        private string _Vid;
        private string _Pid;
        /// <summary>
        /// Default network port. The constructor puts "8000" back when a saved configuration has a
        /// blank port.
        /// </summary>
        private string _Port = "8000";
        private string _UsbLocation;
        private string _BLEMacAddress;
        private string _GPIBAddress;
        /// <summary>
        /// Key into a scanned BLE device's Advertisement table. OpenScanBLEDeviceViewModel reads
        /// element 4 under this key to fill Mid.
        /// </summary>
        private byte manufacturerSpecificData = 0xFF;
        private ConfigurableDevice _Device;
        private int _BorderThickness;
        private bool _IsLoadAdaptationCommandInfo;
        /// <summary>
        /// Serial settings object shared across the session. It can come from the saved
        /// configuration, from SerialPortConfig.LoadSerialPortConfig by device ID, from the
        /// auto-adaptation dialog or from the serial port dialog. SaveConfig assigns this same
        /// object to the device configuration.
        /// </summary>
        private SerialPortConfig _SerialPortConfig;
        private bool _IsVerified;
        /// <summary>
        /// Enables the Verify button. Verify clears it at the start and sets it again on every exit
        /// path, so the command cannot be started twice while a probe runs.
        /// </summary>
        private bool _IsVerifyCommandEnable = true;
        private bool _IsBLED;
        /// <summary>
        /// Filled by MEF composition; it starts null. Every command that shows a dialog goes
        /// through it, so composition must finish before those commands run.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        private Visibility _VerifyVisibility = Visibility.Visible;

        #endregion

        /// <summary>
        /// Leaves _Device null and every command property unset. Only the two-argument constructor
        /// wires commands and loads state.
        /// </summary>
        public CommunicationConfigurationViewModel()
        {
        }

        public CommunicationConfigurationViewModel(ConfigurableDevice device, ObservableCollection<ConfigurableDevice> hostList, ObservableCollection<ConfigurableDevice> onlineTemperatureController)
            : this(device, hostList)
        {
        }

        /// <summary>
        /// Loads the view state in a fixed order: commands, comm instance, mode list, host list,
        /// serial ports, saved or default settings, and finally the visibility refresh. Later steps
        /// read values that earlier steps set, such as CommunicationModeList and SerialPortList.
        /// </summary>
        public CommunicationConfigurationViewModel(ConfigurableDevice device, ObservableCollection<ConfigurableDevice> hostList)
        {
            _Device = device;
            CommunicationModeSelectChangedCommand = new DelegateCommand(CommunicationModeSelectChanged);
            VerifyCommand = new DelegateCommand(Verify);
            AutoAdaptationCommand = new DelegateCommand(AutoAdaptation);
            SerialPortConfigCommand = new DelegateCommand(SerialPortConfig);
            BLEDSerialPortConfigCommand = new DelegateCommand(BLEDSerialPortConfig);
            BlueToothScanCommand = new DelegateCommand(BlueToothScanList);
            BindingGPIBAddressCommand = new DelegateCommand(BindingGPIBAddress);
            BindingUsbLocationCommand = new DelegateCommand(BindingUsbLocation);
            CascadeConfigCommand = new DelegateCommand(CascadeConfig);
            CustomConfigCommand = new DelegateCommand(CustomConfig);
            // A comm instance is created on demand. The second null check covers the case where
            // creation still leaves none, and the mode list then falls back to every available
            // mode.
            if (device.CommInstance == null)
                device.CreateCommInstance();
            if (device.CommInstance != null)
            {
                CommunicationModeList = device.CommInstance.SupportCommModes;
                SelectedCommunicationMode = device.CommInstance.DefaultCommMode;
            }
            else
            {
                CommunicationModeList = new ObservableCollection<CommunicationMode>(CommunicationMode.GetAvailableModes());
            }

            // Assigns the field rather than the property, so no PropertyChanged is raised for the
            // host list during construction.
            _HostToRelayDeviceList = hostList;

            // Port names are read once here. SerialPortList is not refreshed later, and
            // ValidCommunicationConfig judges driver problems from this snapshot.
            SerialPortList = new List<string>(SerialPort.GetPortNames());

            DeviceNameWithSequenceNumber = device.DeviceNameWithSequenceNumber;

            // With a saved configuration, every field is restored from it. Without one, the else
            // branch builds defaults from the comm instance's per-device files.
            if (device.CurrentCommunicationConfig != null)
            {

                // Matches the saved mode by ID rather than by reference. If no ID matches, the
                // DefaultCommMode chosen above stays selected.
                for (int i = 0; i < CommunicationModeList.Count; i++)
                {
                    if (CommunicationModeList[i].ID.Equals(device.CurrentCommunicationConfig.CommunicationModeID))
                    {
                        SelectedCommunicationMode = CommunicationModeList[i];
                        break;
                    }
                }

                DeviceAddress = device.CurrentCommunicationConfig.DeviceAddress;
                SelectedSerialPort = device.CurrentCommunicationConfig.SerialPort;
                SelectedBLEDSerialPort = device.CurrentCommunicationConfig.BLEDSerialPort;
                IPAddress = device.CurrentCommunicationConfig.IPAddress;

                // A saved port that is null, empty or whitespace, such as "  ", becomes "8000".
                Port = device.CurrentCommunicationConfig.Port;
                if (string.IsNullOrWhiteSpace(Port))
                {
                    Port = "8000";
                }

                Vid = device.CurrentCommunicationConfig.Vid;
                Pid = device.CurrentCommunicationConfig.Pid;
                IsSpecifiedDeviceAddress = device.CurrentCommunicationConfig.IsSpecifiedDeviceAddress;
                ChannelNumber = device.CurrentCommunicationConfig.ChannelNumber;
                _SerialPortConfig = device.CurrentCommunicationConfig.SerialPortConfig;
                UsbLocation = device.CurrentCommunicationConfig.Location;
                BLEMacAddress = device.CurrentCommunicationConfig.BLEMacAddress;
                GPIBAddress = device.CurrentCommunicationConfig.GPIBAddress;
                Mid = device.CurrentCommunicationConfig.Mid;
                AdvVersion = device.CurrentCommunicationConfig.AdvVersion;
                IsBLED = device.CurrentCommunicationConfig.IsBLEDevice;

                // A saved configuration that lacks serial settings gets the per-device defaults.
                // When those defaults say the address is specified, DeviceAddress becomes 1 and
                // replaces the address restored above.
                if (_SerialPortConfig == null && device.CommInstance != null)
                {
                    _SerialPortConfig = Cal2.Device.Communications.SerialPortConfig.LoadSerialPortConfig(device.CommInstance.DeviceID);

                    if (_SerialPortConfig != null)
                    {
                        IsSpecifiedDeviceAddress = _SerialPortConfig.IsSpecifiedDeviceAddress;
                        if (IsSpecifiedDeviceAddress)
                            DeviceAddress = 0x01;
                    }
                }
               
                // The relay host is found by matching SequenceNumber to the saved HostDeviceIndex.
                // If nothing matches, no host is selected.
                foreach (ConfigurableDevice item in _HostToRelayDeviceList)
                {
                    if (item.SequenceNumber == device.CurrentCommunicationConfig.HostDeviceIndex)
                    {
                        SelectedHostToRelayDevice = item;
                        break;
                    }
                }

            }
            else
            {
                // No saved configuration exists, so the device's default mode is used, or the
                // first listed mode when there is no comm instance.
                if (device.CommInstance != null)
                {
                    SelectedCommunicationMode = device.CommInstance.DefaultCommMode;
                }
                else
                {
                    // Requires the mode list to hold at least one entry, because indexing an empty
                    // list throws.
                    SelectedCommunicationMode = CommunicationModeList[0];
                }
                IsSpecifiedDeviceAddress = false;
                if (_HostToRelayDeviceList != null && _HostToRelayDeviceList.Count > 0)
                    SelectedHostToRelayDevice = _HostToRelayDeviceList[0];
                // The no-configuration default of 255. It is replaced below when per-device serial
                // settings load.
                DeviceAddress = 0xFF;
                ChannelNumber = 1;

                if (device.CommInstance != null)
                {
                    _SerialPortConfig = Cal2.Device.Communications.SerialPortConfig.LoadSerialPortConfig(device.CommInstance.DeviceID);
                    if (_SerialPortConfig != null)
                    {
                        IsSpecifiedDeviceAddress = _SerialPortConfig.IsSpecifiedDeviceAddress;
                        // Picks the address from the serial defaults. For example, specified with
                        // "3" gives 3. Specified with "" or "x3", or not specified at all, gives
                        // 1, because the else branch sets 1 whenever parsing is skipped or fails.
                        int specifiedDeviceAddress = 0x01;
                        if (IsSpecifiedDeviceAddress && !string.IsNullOrEmpty(_SerialPortConfig.SpecifiedDeviceAddress) && int.TryParse(_SerialPortConfig.SpecifiedDeviceAddress, out specifiedDeviceAddress))
                            DeviceAddress = specifiedDeviceAddress;
                        else
                            DeviceAddress = 1;

                    }
                    // A per-device network port, when one exists, replaces the "8000" default.
                    NetworkConfig networkConfig = NetworkConfig.LoadNetworkConfig(device.CommInstance.DeviceID);
                    if (networkConfig != null)
                    {
                        Port = networkConfig.Port;
                    }

                    // In this branch Vid and Pid have not been assigned yet, so the per-device USB
                    // defaults fill them.
                    if (string.IsNullOrEmpty(Vid) || string.IsNullOrEmpty(Pid))
                    {
                        string deviceID = device.CommInstance.DeviceID;
                        USBConfig usbConfig = USBConfig.LoadUSBConfig(deviceID);
                        Vid = usbConfig.Vid;
                        Pid = usbConfig.Pid;
                    }
                }

                // Preselects the first detected port. It stays null when no ports exist, and
                // validation then reports both problems.
                if (SerialPortList.Count > 0)
                {
                    SelectedSerialPort = SerialPortList[0];
                }
            }

            // Computed once here from the comm instance's type. It is an auto-property and is not
            // raised again later.
            AutoAdaptationVisibility = (device.CommInstance is IAdaptiveCommandDevice) ? Visibility.Visible : Visibility.Collapsed;

            // Passes false so construction only raises the visibility notifications and skips the
            // driver check that a user-driven mode change performs.
            CommunicationModeSelectChanged(false);
        }

        /// <summary>
        /// Parameterless overload for DelegateCommand, so a mode change made in the view also runs
        /// driver detection.
        /// </summary>
        void CommunicationModeSelectChanged()
        {
            CommunicationModeSelectChanged(true);
        }

        /// <summary>
        /// The visibility getters store nothing and derive their value from
        /// SelectedCommunicationMode, so each must be raised here after any mode change.
        /// BlueSerialPortVisibility is also raised by IsBLED's setter.
        /// </summary>
        void CommunicationModeSelectChanged(bool detectDriver = true)
        {
            RaisePropertyChanged("RS232ConfigVisibility");
            RaisePropertyChanged("BlueScanVisibility");
            RaisePropertyChanged("BlueSerialPortVisibility");
            RaisePropertyChanged("ZigbeeConfigVisibility");
            RaisePropertyChanged("SocketConfigVisibility");
            RaisePropertyChanged("HostConfigVisibility");
            RaisePropertyChanged("DeviceAddressVisibility");
            RaisePropertyChanged("ChannalNoVisibility");
            RaisePropertyChanged(() => GPIBVisibility);
            RaisePropertyChanged(() => CascadeConfigVisibility);
            RaisePropertyChanged(() => UsbLocationVisibility);
            RaisePropertyChanged(() => CustomConfigVisibility);

            if (SelectedCommunicationMode != null)
            {
                // Verify is hidden for Cascade and Custom, the two modes whose own configuration
                // buttons are shown by CascadeConfigVisibility and CustomConfigVisibility.
                VerifyVisibility = (SelectedCommunicationMode.ID == CommunicationMode.Cascade.ID ||
                                    SelectedCommunicationMode.ID == CommunicationMode.Custom.ID) ? Visibility.Collapsed : Visibility.Visible;
            }

            // Driver detection depends on the modes the device supports, not on the selected one.
            // It runs when USB is supported, or when the serial port is supported and the comm
            // instance implements IUSBLanlaNorommPort.
            if (detectDriver && _Device != null && CommunicationModeList != null && (CommunicationModeList.Count(t => t.ID == CommunicationMode.USB.ID) > 0 ||
                (CommunicationModeList.Count(t => t.ID == CommunicationMode.SerialPort.ID) > 0 && _Device.CommInstance is IUSBLanlaNorommPort)))
            {
                _Device.DetectDriverStatus();
            }
        }

        #region Verify

        /// <summary>
        /// Validates and saves first so the scan dialog works from the current settings. On OK it
        /// binds the chosen device's Location, or clears it when binding was declined. Cancel
        /// leaves UsbLocation unchanged.
        /// </summary>
        private void BindingUsbLocation()
        {
            if (!ValidCommunicationConfig())
                return;
            SaveConfig();
            ScanUSBDeviceViewModel viewModel = new ScanUSBDeviceViewModel(_Device);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_ScanUSBDeviceView", viewModel, MyViewWindow);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                if (viewModel.BindingPort)
                {
                    this.UsbLocation = viewModel.SelectedScanedDevice.CommConfig.Location;
                }
                else
                {
                    this.UsbLocation = string.Empty;
                }
            }
        }

        /// <summary>
        /// Follows the same flow as BindingUsbLocation, but for the GPIB address of the scanned
        /// device.
        /// </summary>
        private void BindingGPIBAddress()
        {
            if (!ValidCommunicationConfig())
                return;
            SaveConfig();
            ScanGPIBDeviceViewModel viewModel = new ScanGPIBDeviceViewModel(_Device);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_ScanGPIBDeviceView", viewModel, MyViewWindow);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                if (viewModel.BindingPort)
                {
                    this.GPIBAddress = viewModel.SelectedScanedDevice.GPIBAddress;
                }
                else
                {
                    this.GPIBAddress = string.Empty;
                }
            }
        }

        /// <summary>
        /// Writes every edited field into the device configuration, creating it when missing. Empty
        /// view values overwrite saved ones, because each assignment is unconditional.
        /// </summary>
        public void SaveConfig()
        {
            if (_Device.CurrentCommunicationConfig == null)
                _Device.CurrentCommunicationConfig = new CommunicationConfiguration();
            // For a BLE adapter, the serial port is found again on every save. It is the text
            // inside the parentheses of the first matching device's friendly name, so "Adapter
            // (COM7)" splits into "COM7)" and becomes "COM7". With no match, "COM1" is used.
            if (IsBLED)
            {

                List<DeviceProperties> Dw = new List<DeviceProperties>();
                // Searches with the fixed VID/PID pair shown. Dw receives every matching device,
                // and only the first is used.
                USBDevice.Find(9304, 1, ref Dw);
                if (Dw.Count > 0)
                {
                    string[] comBLEComport = Dw[0].FriendlyName.Split('(');
                    SelectedBLEDSerialPort = comBLEComport[1].Replace(")", "");
                }
                else
                {
                    SelectedBLEDSerialPort = "COM1";
                }

            }


            // The order of these copies does not matter. They only transfer view values, and none
            // of them reads another's result.
            _Device.CurrentCommunicationConfig.CommunicationMode = this.SelectedCommunicationMode;
            _Device.CurrentCommunicationConfig.DeviceAddress = this.DeviceAddress;
            _Device.CurrentCommunicationConfig.SerialPortServerType = this.SelectedSerialPortServerType;
            _Device.CurrentCommunicationConfig.IsSpecifiedDeviceAddress = this.IsSpecifiedDeviceAddress;
            _Device.CurrentCommunicationConfig.SerialPort = this.SelectedSerialPort;
            _Device.CurrentCommunicationConfig.BLEDSerialPort = this.SelectedBLEDSerialPort;
            _Device.CurrentCommunicationConfig.IPAddress = this.IPAddress;
            _Device.CurrentCommunicationConfig.Port = this.Port;
            _Device.CurrentCommunicationConfig.Vid = this.Vid;
            _Device.CurrentCommunicationConfig.Pid = this.Pid;
            _Device.CurrentCommunicationConfig.Location = this.UsbLocation;
            _Device.CurrentCommunicationConfig.BLEMacAddress = this.BLEMacAddress;
            _Device.CurrentCommunicationConfig.Mid = this.Mid;
            _Device.CurrentCommunicationConfig.AdvVersion = this.AdvVersion;
            _Device.CurrentCommunicationConfig.IsBLEDevice = this.IsBLED;
            _Device.CurrentCommunicationConfig.GPIBAddress = GPIBAddress;
            _Device.CurrentCommunicationConfig.ChannelNumber = this.ChannelNumber;
            _Device.CurrentCommunicationConfig.SerialPortConfig = _SerialPortConfig;
            // For these four device IDs, DTR and RTS are reloaded from the per-device serial
            // defaults. Because the configuration holds the same object as _SerialPortConfig, this
            // also replaces the values the serial dialog set.
            var devicId = _Device.CommInstance != null ? _Device.CommInstance.DeviceID : null;
            if (devicId == "SHIMADEN_Currency" || devicId == "SR23" || devicId == "SRS10A" || devicId == "FP93")
            {
                _Device.CurrentCommunicationConfig.SerialPortConfig.DtrEnable = Cal2.Device.Communications.SerialPortConfig.LoadSerialPortConfig(_Device.CommInstance.DeviceID).DtrEnable;
                _Device.CurrentCommunicationConfig.SerialPortConfig.RtsEnable = Cal2.Device.Communications.SerialPortConfig.LoadSerialPortConfig(_Device.CommInstance.DeviceID).RtsEnable;
            }
              
           

            // HostDeviceIndex changes only when a host is selected. Otherwise the previously saved
            // index is kept.
            if (SelectedHostToRelayDevice != null)
                _Device.CurrentCommunicationConfig.HostDeviceIndex = SelectedHostToRelayDevice.SequenceNumber;
        }

        /// <summary>
        /// Builds an error message for the selected mode and returns true only when it stays empty.
        /// Modes other than serial, ZigBee or USB, network and host relay pass without checks. The
        /// showErrorMessageBox flag only decides whether a message box appears.
        /// </summary>
        public bool ValidCommunicationConfig(bool showErrorMessageBox = true)
        {
            string message = "";
            if (SelectedCommunicationMode == CommunicationMode.SerialPort)
            {
                // A missing port and an empty port list add up. With no ports and none selected,
                // the message holds the empty-port line followed by the verification-failed line
                // and two bullet causes.
                if (string.IsNullOrEmpty(SelectedSerialPort))
                {
                    message = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_SERIALPORTCANNOTBEEMPTY");
                }
                if (SerialPortList == null || SerialPortList.Count == 0)
                {
                    message += Environment.NewLine + LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONNOTPASS");
                    message += Environment.NewLine + "* " + LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DRIVERNOTINSTALLEDCORRECTLY");
                    message += Environment.NewLine + "* " + LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DAMAGEDORPOORLYCONNECTEDCABLES");
                }
            }
            else if (SelectedCommunicationMode == CommunicationMode.ZIGBEE ||
                SelectedCommunicationMode == CommunicationMode.USB)
            {
                // Vid and Pid are parsed as hexadecimal only to check their format. For example,
                // "1A2B" passes, while "G1" fails to parse and "10000" overflows 16 bits, and each
                // failure appends its own line.
                if (string.IsNullOrEmpty(Vid) || string.IsNullOrEmpty(Pid))
                {
                    message = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VIDORPIDCANNOTBEEMPTY");
                }
                else
                {
                    // The parsed values are not used afterwards. Only the exceptions matter.
                    ushort nVid = 0;
                    ushort nPid = 0;
                    try
                    {
                        nVid = System.Convert.ToUInt16(Vid, 16);
                    }
                    catch (Exception)
                    {
                        message += LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VIDFORMATINCORRECT") + "\r\n";
                    }

                    try
                    {
                        nPid = System.Convert.ToUInt16(Pid, 16);
                    }
                    catch (Exception)
                    {
                        message += LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_PIDFORMATINCORRECT") + "\r\n";
                    }
                }
            }
            else if (SelectedCommunicationMode == CommunicationMode.Network)
            {
                if (string.IsNullOrEmpty(IPAddress) || string.IsNullOrEmpty(Port))
                {
                    message = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_IPORSERIALPORTCANNOTBEEMPTY");
                }
                else
                {
                    int nPort;
                    // Only the integer format is checked. For example, "8000" passes and "80a0"
                    // adds the port-format message.
                    if (!int.TryParse(Port, out nPort))
                    {
                        message += LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_PORTNUMBERFORMATINCORRECT") + "\r\n";
                    }
                }
            }
            else if (SelectedCommunicationMode == CommunicationMode.HostToRelay)
            {
                if (SelectedHostToRelayDevice == null)
                {
                    message = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_TRANSMITHOSTUNSPECIFIED");
                }
            }

            // The message is stored on the device even when the box is suppressed, so callers that
            // pass false can still read why validation failed.
            if (!string.IsNullOrEmpty(message))
            {
                _Device.CommunicationVerifyMessage = message;
                if (showErrorMessageBox)
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE"), message);
                return false;
            }
            return true;
        }

        void Verify()
        {
            // Disabled before any work. Each return path below, and the finally block, sets it
            // back to true.
            IsVerifyCommandEnable = false;

            IsVerified = false;
            // Clears the previous result so a stale message or verified flag does not remain after
            // this attempt.
            _Device.CommunicationVerifyMessage = null;
            if (!ValidCommunicationConfig())
            {
                IsVerifyCommandEnable = true;
                return;
            }
            // Saved before initialization because InitializeCommunication is given the device
            // configuration, not this view model's fields.
            SaveConfig();
            try
            {
                // The relay host's comm instance must be attached before initialization, because
                // the device talks through it.
                if (SelectedCommunicationMode == CommunicationMode.HostToRelay && SelectedHostToRelayDevice != null)
                    _Device.CommInstance.HostDevice = SelectedHostToRelayDevice.CommInstance;

                _Device.CommInstance.InitializeCommunication(_Device.CurrentCommunicationConfig);

                // Bluetooth verification is done by the connect dialog. IsVerified and DeviceSN
                // are taken from it only when the dialog returns OK.
                if (SelectedCommunicationMode == CommunicationMode.Bluetooth)
                {
                    if (_Device.CommInstance.CommSettings == null)
                    {
                        // Thrown so the catch below logs it and shows the generic verify-failed
                        // message.
                        throw new Exception("Bluetooth CommSettings is Null");
                    }
                    BlueToothConnectViewModel viewModel = new BlueToothConnectViewModel(_Device, this.IsVerified);
                    bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_BlueToothConnectView", viewModel, MyViewWindow);
                    if (dialogResult.HasValue && dialogResult.Value)
                    {
                        _Device.CurrentCommunicationConfig.DeviceSN = viewModel.DeviceSN;
                        IsVerified = viewModel.IsVerified;
                    }
                }
                else
                {

                    // When Open fails on a device whose default mode is USB and a location is
                    // bound, it retries once with the location cleared. That clears Location in
                    // the saved configuration as well, and it stays cleared even if the retry
                    // fails.
                    if (!_Device.CommInstance.Open())
                    {
                        if (_Device.CommInstance.DefaultCommMode == CommunicationMode.USB && !string.IsNullOrEmpty(_Device.CurrentCommunicationConfig.Location))
                        {
                            _Device.CurrentCommunicationConfig.Location = "";
                            _Device.CommInstance.InitializeCommunication(_Device.CurrentCommunicationConfig);

                            if (!_Device.CommInstance.Open())
                            {
                                ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                                IsVerifyCommandEnable = true;
                                return;
                            }
                        }
                        else
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                            IsVerifyCommandEnable = true;
                            return;
                        }
                    }

                    // Retries are turned off for the existence probe. The finally block sets them
                    // back to 2 whether the probe succeeds, fails or throws.
                    if (_Device.CommInstance.DeviceCommInstance != null)
                        _Device.CommInstance.DeviceCommInstance.RetryCount = 0;
                    // On success, the device code becomes DeviceSN. For a USB default mode with no
                    // bound location, the location of the first device matching the saved VID/PID
                    // is written to both the configuration and UsbLocation.
                    if (_Device.CommInstance.IsExist())
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICECONNECTED");
                        IsVerified = true;
                        _Device.CurrentCommunicationConfig.DeviceSN = _Device.CommInstance.GetDeviceCode();

                        if (_Device.CommInstance.DefaultCommMode == CommunicationMode.USB)
                        {
                            if (string.IsNullOrEmpty(_Device.CurrentCommunicationConfig.Location))
                                _Device.CurrentCommunicationConfig.Location = UsbLocation = FindUSBDevicePort(_Device.CurrentCommunicationConfig.Vid, _Device.CurrentCommunicationConfig.Pid);
                        }
                    }
                    else
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure from initialization, opening or probing ends up here: it is logged
                // and reported as a generic verification failure.
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_VERIFYFAILED");
            }
            finally
            {
                // Runs after early returns too, so the connection is always closed. Cleanup errors
                // are swallowed so that the Verify button is always re-enabled.
                try
                {
                    if (_Device.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.USB)
                        _Device.DetectDriverStatus();
                    _Device.CommInstance.Close();
                    if (_Device.CommInstance.DeviceCommInstance != null)
                        _Device.CommInstance.DeviceCommInstance.RetryCount = 2;
                }
                catch { }
                IsVerifyCommandEnable = true;
            }

        }

        /// <summary>
        /// Returns the location of the first USB device that matches the hexadecimal VID and PID,
        /// such as "1A2B" and "3C4D". It returns an empty string when nothing matches, when either
        /// value fails to parse, or when the search throws.
        /// </summary>
        public static string FindUSBDevicePort(string vid, string pid)
        {
            string usbLocation = "";
            List<DeviceProperties> devices = new List<DeviceProperties>();
            try
            {
                ushort nVid = 0;
                ushort nPid = 0;
                nVid = System.Convert.ToUInt16(vid, 16);
                nPid = System.Convert.ToUInt16(pid, 16);

                USBDevice.Find(nVid, nPid, ref devices);

                if (devices.Count() != 0)
                    usbLocation = devices.FirstOrDefault().DeviceLocation;
            }
            catch
            {
            }
            return usbLocation;
        }

        #endregion
        /// <summary>
        /// Only for comm instances implementing IAdaptiveCommandDevice. On OK, it adopts the
        /// dialog's mode, copies only that mode's connection fields, and hands the dialog's command
        /// info to the comm instance.
        /// </summary>
        private void AutoAdaptation()
        {
            if (!(_Device.CommInstance is IAdaptiveCommandDevice))
                return;
            try
            {
                AutoAdaptationCommandViewModel viewModel = new AutoAdaptationCommandViewModel(_Device.CommInstance.GetType());
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_TestProgram_ScanAutoAdaptationCommandView", viewModel);
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    // A Default result is treated as SerialPort, so Default becomes SerialPort and
                    // takes the serial branch below.
                    SelectedCommunicationMode = (viewModel.SelectedCommunicationMode == CommunicationMode.Default) ? CommunicationMode.SerialPort : viewModel.SelectedCommunicationMode;
                    if (SelectedCommunicationMode == CommunicationMode.SerialPort)
                    {
                        SelectedSerialPort = viewModel.SerialPort;
                        _SerialPortConfig = viewModel.SerialPortConfig;
                    }
                    else if (SelectedCommunicationMode == CommunicationMode.ZIGBEE || SelectedCommunicationMode == CommunicationMode.USB)
                    {
                        Vid = viewModel.VID;
                        Pid = viewModel.PID;
                    }
                    else if (SelectedCommunicationMode == CommunicationMode.Network)
                    {
                        IPAddress = viewModel.IPAddress;
                        Port = viewModel.NetPort;
                    }

                    (_Device.CommInstance as IAdaptiveCommandDevice).InitializeCommandInfo(viewModel.CommandInfo);
                    // True when at least one command info entry was returned. An empty array gives
                    // false.
                    IsLoadAdaptationCommandInfo = viewModel.CommandInfo.Length > 0;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Loads the per-device serial defaults when no serial settings exist yet, then edits them
        /// in the dialog. On OK, the dialog's settings replace _SerialPortConfig, and they reach
        /// the device only at the next SaveConfig.
        /// </summary>
        private void SerialPortConfig()
        {
            SerialPortConfig config = new SerialPortConfig();
            if (_SerialPortConfig == null)
            {

                string deviceID = _Device.CommInstance != null ? _Device.CommInstance.DeviceID : null;
                _SerialPortConfig = Cal2.Device.Communications.SerialPortConfig.LoadSerialPortConfig(deviceID);
            }

            config = _SerialPortConfig;
            SerialProtConfigViewModel viewModel = new SerialProtConfigViewModel(config)
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_SERIALPORTCONFIG")
            };
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_SerialPortConfigView", viewModel, this);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                _SerialPortConfig = viewModel.SerialPortConfig;
            }
        }

        /// <summary>
        /// Uses the same lazy load of serial settings as SerialPortConfig before it opens the BLE
        /// scan list dialog.
        /// </summary>
        private void BLEDSerialPortConfig()
        {
            SerialPortConfig config = new SerialPortConfig();
            if (_SerialPortConfig == null)
            {

                string deviceID = _Device.CommInstance != null ? _Device.CommInstance.DeviceID : null;
                _SerialPortConfig = Cal2.Device.Communications.SerialPortConfig.LoadSerialPortConfig(deviceID);
            }

            config = _SerialPortConfig;
            BlueToothScanListViewModel viewModel = new BlueToothScanListViewModel(config)
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_SERIALPORTCONFIG")
            };
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_BlueToothScanListView", viewModel);
            if (dialogResult.HasValue && dialogResult.Value)
            {

            }
        }

        /// <summary>
        /// Validates and saves, so for a BLE adapter SaveConfig has already found the port once.
        /// The adapter is then looked up again: without one, the user is told the device is not
        /// connected, the port falls back to "COM1" and no scan dialog opens.
        /// </summary>
        private void BlueToothScanList()
        {
            if (!ValidCommunicationConfig())
                return;
            SaveConfig();
            if (IsBLED)
            {
                List<DeviceProperties> Dw = new List<DeviceProperties>();
                USBDevice.Find(9304, 1, ref Dw);
                if (Dw.Count > 0)
                {
                    string[] comBLEComport = Dw[0].FriendlyName.Split('(');
                    SelectedBLEDSerialPort = comBLEComport[1].Replace(")", "");
                    OpenScanBLEDeviceViewModel();
                }
                else
                {
                    ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                    SelectedBLEDSerialPort = "COM1";
                }


            }
            else
            {
                OpenScanBLEDeviceViewModel();
            }
        }

        /// <summary>
        /// On OK with a bound device, it takes the MAC address, advertisement version and Mid. If
        /// reading the advertisement throws, for example because the key is missing or has fewer
        /// than five elements, Mid becomes empty and AdvVersion becomes 2, while the MAC address
        /// already set is kept.
        /// </summary>
        private void OpenScanBLEDeviceViewModel()
        {
            ScanBLEDeviceViewModel viewModel = new ScanBLEDeviceViewModel(_Device, this.SelectedBLEDSerialPort);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_ScanBLEDeviceView", viewModel, MyViewWindow);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                if (viewModel.BindingPort && viewModel.SelectedScanedDevice != null)
                {

                    this.BLEMacAddress = viewModel.SelectedScanedDevice.Mac;
                    try
                    {
                        this.AdvVersion = viewModel.SelectedScanedDevice.AdvVersion;
                        this.Mid = viewModel.SelectedScanedDevice.Advertisement[manufacturerSpecificData][4].ToString();
                    }
                    catch { this.Mid = string.Empty; this.AdvVersion = 0x02; }


                }
                else
                {
                    // Declining to bind clears the BLE identity and sets AdvVersion back to 2.
                    // Cancel leaves everything unchanged.
                    this.BLEMacAddress = string.Empty;
                    this.Mid = string.Empty;
                    this.AdvVersion = 0x02;


                }
            }
        }

        /// <summary>
        /// Saved first so the cascade dialog reads the current configuration. The channel number is
        /// passed separately from the view.
        /// </summary>
        private void CascadeConfig()
        {
            SaveConfig();
            CascadeDeviceCommConfigViewModel viewModel = new CascadeDeviceCommConfigViewModel(_Device, ChannelNumber)
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_CASCADE_DEVICE_CONFIG")
            };
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_CascadeDeviceCommConfigView", viewModel);
            if (dialogResult.HasValue && dialogResult.Value)
            {

            }
        }
        //判断仪器识别设备的通讯方式控制
        private void CustomConfig()
        {
            // Saved first so the recognizer dialogs see current values. The dialog is chosen by
            // DeviceType, and any other device type opens nothing.
            SaveConfig();
            if (_Device.DeviceType == DeviceType.InstrumentRecognizer || _Device.DeviceType == DeviceType.MobileIntelligentReader)
            {
                P24ImageRecognizerCommConfigViewModel viewModel = new P24ImageRecognizerCommConfigViewModel(_Device);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_P24ImageRecognizerCommConfigView", viewModel);
            }
            else if (_Device.DeviceType == DeviceType.TemperatureInstrumentRecognizer)
            {
                TemperatureRecognizerCommConfigViewModel viewModel = new TemperatureRecognizerCommConfigViewModel(_Device);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_TemperatureRecognizerCommConfigView", viewModel, this);
            }
        }

        public ObservableCollection<CommunicationMode> CommunicationModeList
        {
            get
            {
                return this._CommunicationModeList;
            }
            set
            {
                this.SetPropertyValue(ref this._CommunicationModeList, value, "CommunicationModeList");
            }
        }

        /// <summary>
        /// The setter does not call CommunicationModeSelectChanged. Code that changes the mode
        /// directly, as the constructor and AutoAdaptation do, does not refresh the visibility
        /// properties by itself.
        /// </summary>
        public CommunicationMode SelectedCommunicationMode
        {
            get
            {
                return this._SelectedCommunicationMode;
            }
            set
            {
                this.SetPropertyValue(ref this._SelectedCommunicationMode, value, "SelectedCommunicationMode");
            }
        }

        public ObservableCollection<ConfigurableDevice> HostToRelayDeviceList
        {
            get
            {
                return this._HostToRelayDeviceList;
            }
            set
            {
                this.SetPropertyValue(ref this._HostToRelayDeviceList, value, "HostToRelayDeviceList");
            }
        }

        public ConfigurableDevice SelectedHostToRelayDevice
        {
            get
            {
                return this._SelectedHostToRelayDevice;
            }
            set
            {
                this.SetPropertyValue(ref this._SelectedHostToRelayDevice, value, "SelectedHostToRelayDevice");
            }
        }

        public ObservableCollection<SerialPortServerType> SerialPortServerTypeList
        {
            get
            {
                return this._SerialPortServerTypeList;
            }
            set
            {
                this.SetPropertyValue(ref this._SerialPortServerTypeList, value, "SerialPortServerTypeList");
            }
        }

        public SerialPortServerType SelectedSerialPortServerType
        {
            get
            {
                return this._SelectedSerialPortServerType;
            }
            set
            {
                this.SetPropertyValue(ref this._SelectedSerialPortServerType, value, "SelectedSerialPortServerType");
            }
        }

        public List<string> SerialPortList
        {
            get
            {
                return this._SerialPortList;
            }
            set
            {
                this.SetPropertyValue(ref this._SerialPortList, value, "SerialPortList");
            }
        }

        public string DeviceNameWithSequenceNumber
        {
            get
            {
                return this._DeviceNameWithSequenceNumber;
            }
            set
            {
                this.SetPropertyValue(ref this._DeviceNameWithSequenceNumber, value, "DeviceNameWithSequenceNumber");
            }
        }

        /// <summary>
        /// Plain integer with no range check. The constructor's defaults are 255 when unconfigured
        /// and 1 when per-device serial settings exist.
        /// </summary>
        public int DeviceAddress
        {
            get
            {
               return this._DeviceAddress;
            }
            set
            {
                this.SetPropertyValue(ref this._DeviceAddress, value, "DeviceAddress");
            }
        }

        public int ChannelNumber
        {
            get
            {
                return this._ChannelNumber;
            }
            set
            {
                this.SetPropertyValue(ref this._ChannelNumber, value, "ChannelNumber");
            }
        }

        public bool IsSpecifiedDeviceAddress
        {
            get
            {
                return this._IsSpecifiedDeviceAddress;
            }
            set
            {
                this.SetPropertyValue(ref this._IsSpecifiedDeviceAddress, value, "IsSpecifiedDeviceAddress");
            }
        }

        public string SelectedSerialPort
        {
            get
            {
                return this._SelectedSerialPort;
            }
            set
            {
                this.SetPropertyValue(ref this._SelectedSerialPort, value, "SelectedSerialPort");
            }
        }

        public string SelectedBLEDSerialPort
        {
            get
            {
                return this._SelectedBLEDSerialPort;
            }
            set
            {
                this._SelectedBLEDSerialPort = value;
            }
        }

        public string IPAddress
        {
            get
            {
                return this._IPAddress;
            }
            set
            {
                this.SetPropertyValue(ref this._IPAddress, value, "IPAddress");
            }
        }

        public string Port
        {
            get
            {
                return this._Port;
            }
            set
            {
                this.SetPropertyValue(ref this._Port, value, "Port");
            }
        }

        public string Vid
        {
            get
            {
                return this._Vid;
            }
            set
            {
                this.SetPropertyValue(ref this._Vid, value, "Vid");
            }
        }

        public string Pid
        {
            get
            {
                return this._Pid;
            }
            set
            {
                this.SetPropertyValue(ref this._Pid, value, "Pid");
            }
        }

        public string UsbLocation
        {
            get
            {
                return this._UsbLocation;
            }
            set
            {
                this.SetPropertyValue(ref this._UsbLocation, value, () => this.UsbLocation);
            }
        }

        public string BLEMacAddress
        {
            get
            {
                return this._BLEMacAddress;
            }
            set
            {
                this.SetPropertyValue(ref this._BLEMacAddress, value, "BLEMacAddress");
            }
        }

        /// <summary>
        /// Filled from a scanned BLE device's advertisement and copied into the configuration by
        /// SaveConfig.
        /// </summary>
        public string Mid
        {
            get;
            set;
        }

        public string GPIBAddress
        {
            get
            {
                return this._GPIBAddress;
            }
            set
            {
                this.SetPropertyValue(ref this._GPIBAddress, value, "GPIBAddress");
            }
        }

        /// <summary>
        /// Set from a BLE scan, with 2 used as the fallback whenever no usable advertisement is
        /// read.
        /// </summary>
        public int AdvVersion
        {
            get;
            set;
        }

        public int BorderThickness
        {
            get
            {
                return this._BorderThickness;
            }
            set
            {
                this.SetPropertyValue(ref this._BorderThickness, value, "BorderThickness");
            }
        }

        public bool IsLoadAdaptationCommandInfo
        {
            get
            {
                return this._IsLoadAdaptationCommandInfo;
            }
            set
            {
                this.SetPropertyValue(ref this._IsLoadAdaptationCommandInfo, value, "IsLoadAdaptationCommandInfo");
            }
        }

        public bool IsVerified
        {
            get
            {
                return this._IsVerified;
            }
            set
            {
                this.SetPropertyValue(ref this._IsVerified, value, "IsVerified");
            }
        }

        /// <summary>
        /// Also raises BlueSerialPortVisibility, because that getter depends on this flag as well
        /// as on the selected mode.
        /// </summary>
        public bool IsBLED
        {
            get
            {
                return this._IsBLED;
            }
            set
            {
                this.SetPropertyValue(ref this._IsBLED, value, "IsBLED");
                this.RaisePropertyChanged("BlueSerialPortVisibility");
            }
        }

        public bool IsVerifyCommandEnable
        {
            get
            {
                return this._IsVerifyCommandEnable;
            }
            set
            {
                this.SetPropertyValue(ref this._IsVerifyCommandEnable, value, "IsVerifyCommandEnable");
            }
        }

        #region Commands

        public IDelegateCommand CommunicationModeSelectChangedCommand
        {
            get;
            private set;
        }

        public IDelegateCommand VerifyCommand
        {
            get;
            private set;
        }

        public IDelegateCommand AutoAdaptationCommand
        {
            get;
            private set;
        }

        public IDelegateCommand SerialPortConfigCommand
        {
            get;
            private set;
        }

        public IDelegateCommand BLEDSerialPortConfigCommand
        {
            get;
            private set;
        }

        public IDelegateCommand BlueToothScanCommand
        {
            get;
            private set;
        }

        public IDelegateCommand BindingGPIBAddressCommand
        {
            get;
            private set;
        }

        public IDelegateCommand BindingUsbLocationCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CascadeConfigCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CustomConfigCommand
        {
            get;
            private set;
        }

        public IDelegateCommand FindBLEDComCommand
        {
            get;
            private set;
        }
        #endregion

        #region Visiibility Properties

        /// <summary>
        /// Like the other mode getters below, it compares mode IDs, returns Collapsed when no mode
        /// is selected, and is refreshed by CommunicationModeSelectChanged.
        /// </summary>
        public Visibility RS232ConfigVisibility
        {
            get
            {
                return SelectedCommunicationMode != null &&
                       SelectedCommunicationMode.ID == CommunicationMode.SerialPort.ID
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        public Visibility BlueScanVisibility
        {
            get
            {
                return SelectedCommunicationMode != null &&
                       SelectedCommunicationMode.ID == CommunicationMode.Bluetooth.ID
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Visible only for Bluetooth through a BLE adapter, so it needs both the mode and IsBLED.
        /// </summary>
        public Visibility BlueSerialPortVisibility
        {
            get
            {
                return SelectedCommunicationMode != null &&
                       SelectedCommunicationMode.ID == CommunicationMode.Bluetooth.ID && IsBLED
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        public Visibility GPIBVisibility
        {
            get
            {
                return SelectedCommunicationMode != null &&
                       SelectedCommunicationMode.ID == CommunicationMode.GPIB.ID
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        public Visibility CascadeConfigVisibility
        {
            get
            {
                return SelectedCommunicationMode != null &&
                       SelectedCommunicationMode.ID == CommunicationMode.Cascade.ID
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        public Visibility CustomConfigVisibility
        {
            get
            {
                return SelectedCommunicationMode != null &&
                       SelectedCommunicationMode.ID == CommunicationMode.Custom.ID
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shared by ZigBee and USB, the two modes that ValidCommunicationConfig checks for VID and
        /// PID.
        /// </summary>
        public Visibility ZigbeeConfigVisibility
        {
            get
            {
                return SelectedCommunicationMode != null &&
                    (SelectedCommunicationMode.ID == CommunicationMode.ZIGBEE.ID ||
                    SelectedCommunicationMode.ID == CommunicationMode.USB.ID)
                         ? Visibility.Visible
                         : Visibility.Collapsed;
            }
        }

        public Visibility SocketConfigVisibility
        {
            get
            {
                return SelectedCommunicationMode != null &&
                       SelectedCommunicationMode.ID == CommunicationMode.Network.ID
                            ? Visibility.Visible
                            : Visibility.Collapsed;
            }
        }
        public Visibility HostConfigVisibility
        {
            get
            {
                return SelectedCommunicationMode != null &&
                       SelectedCommunicationMode.ID == CommunicationMode.HostToRelay.ID
                            ? Visibility.Visible
                            : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Visible only when the comm instance supports a device address and the mode is not
        /// HostToRelay, ZigBee, Custom or GPIB. It collapses when there is no device or comm
        /// instance.
        /// </summary>
        public Visibility DeviceAddressVisibility
        {
            get
            {
                return SelectedCommunicationMode != null && _Device != null && _Device.CommInstance != null && _Device.CommInstance.SupportDeviceAddress
                       && SelectedCommunicationMode.ID != CommunicationMode.HostToRelay.ID
                       && SelectedCommunicationMode.ID != CommunicationMode.ZIGBEE.ID
                        && SelectedCommunicationMode.ID != CommunicationMode.Custom.ID
                       && SelectedCommunicationMode.ID != CommunicationMode.GPIB.ID ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// ZigBee is the only mode that shows the channel number.
        /// </summary>
        public Visibility ChannalNoVisibility
        {
            get
            {
                return (SelectedCommunicationMode != null &&
                       SelectedCommunicationMode.ID == CommunicationMode.ZIGBEE.ID)
                            ? Visibility.Visible
                            : Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Requires USB mode and a comm instance that reports support for a configurable USB
        /// location.
        /// </summary>
        public Visibility UsbLocationVisibility
        {
            get
            {
                return (SelectedCommunicationMode != null &&
                      SelectedCommunicationMode.ID == CommunicationMode.USB.ID
                      && _Device != null && _Device.CommInstance != null && _Device.CommInstance.SupportConfigUsbLocation)
                           ? Visibility.Visible
                           : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Assigned only in the constructor, from whether the comm instance implements
        /// IAdaptiveCommandDevice.
        /// </summary>
        public Visibility AutoAdaptationVisibility
        {
            get;
            set;
        }

        /// <summary>
        /// Set by CommunicationModeSelectChanged, which collapses it for the Cascade and Custom
        /// modes.
        /// </summary>
        public Visibility VerifyVisibility
        {
            get
            {
                return _VerifyVisibility;
            }
            set
            {
                SetPropertyValue(ref _VerifyVisibility, value, () => VerifyVisibility);
            }
        }

        #endregion
    }
}
