/*
 * Finds digital barometers over serial ports, USB, a TCP port range or a TDAP component helper,
 * and lets the user check, edit and confirm them. The constructor loads or writes the saved scan
 * settings and builds the first list of candidate channels with InitScanChannels. It then starts a
 * background Scan loop that refreshes the channels on the dispatcher and probes each one in
 * parallel with FindUsablePort, pausing one second between passes. FindUsablePort identifies the
 * instrument, creates its driver by reflection and attaches UUT info to the ScanedDevice. In TDAP
 * mode the loop idles, and devices arrive instead through live-data events handled by
 * OnScanTDAPDevicesInfoChanged. ScanedDeviceList and commConfig are shared by the UI thread and
 * these workers, and Confirm, Cancel and window closing all stop the scan threads before raising
 * the close request.
 */
using System;
using System.Collections.Generic;
using Cal2.Device.Communications;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.ComponentModel;
using Selbera.Comm.Core;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System.IO;
using System.IO.Ports;
using System.Globalization;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.ComponentModel.Composition;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Cal2.Device.Interfaces.Base;
using Cal2.Core.Services;
using System.Collections;
using System.Threading;
using Selbera.IO.USB;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Cal2.DomainModel.Calibration;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel;
using Cal2.DataAccess.DataClass;
using Cal2.Device;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;
using Unit = Selbera.Domain.Unit;



namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    public class ScanDigitalBarometerViewModel : ViewModel
    {
		#region Fields

		/// <summary>
		/// Filled in by MEF composition through [Import]; EditUUT uses it to show the edit dialog,
		/// so composition must have happened before that command runs.
		/// </summary>
		[Import]
        IUIVisualizer _uiVisualizer = null;

        #endregion Fields

        #region Commands


        public IDelegateCommand ConfirmCommand { get; private set; }

        public IDelegateCommand EditUUTCommand { get; private set; }

        public IDelegateCommand SettingCommand { get; private set; }

        public IDelegateCommand ResetCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand ApplySettingsCommand { get; private set; }

        public IDelegateCommand CancelSettingsCommand { get; private set; }

        public IDelegateCommand DoubleEditScanedDeviceCommand { get; private set; }

        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        public IDelegateCommand CheckedScanedDeviceCommand { get; private set; }

        public IDelegateCommand UncheckedScanedDeviceCommand { get; private set; }

        public IDelegateCommand ScanedDeviceStationNameChangedCommand { get; private set; }

        public IDelegateCommand OpenModuleCommunicationConfigCommand { get; private set; }

        /// <summary>
        /// Can-execute condition of both edit commands; the SelectedScanedDevice setter raises a
        /// change for it whenever the selection actually changes.
        /// </summary>
        public bool CanEditUUT { get { return SelectedScanedDevice != null && SelectedScanedDevice.UUTInfo != null; } }

        #endregion Commands
		private bool _IsSupportScanTDAPDevice;

		/// <summary>
		/// Set once in the constructor. It is true only when a ComponentHelper was passed and
		/// reports valid components, and it decides whether TDAP is offered in
		/// CommunicationModeList.
		/// </summary>
		public bool IsSupportScanTDAPDevice
		{
			get
			{
				return _IsSupportScanTDAPDevice;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsSupportScanTDAPDevice, value, () => IsSupportScanTDAPDevice);
			}
		}

		/// <summary>
		/// Initial TDAP host. When the settings file exists, the constructor replaces it with the
		/// stored host, or with a fixed fallback host if none is stored.
		/// </summary>
		private string _TDAPIPAddress = "192.168.1.7";

        public string TDAPIPAddress
        {
            get
            {
                return _TDAPIPAddress;
            }
            set
            {
                SetPropertyValue<string>(ref _TDAPIPAddress, value, () => TDAPIPAddress);
            }
        }

		/// <summary>
		/// Port used with TDAPIPAddress for both the server and the device connection. A loaded
		/// settings file overrides this initial value with its stored port, or with 1883 when none
		/// is stored.
		/// </summary>
		private int _TDAPPort = 502;

		public int TDAPPort
		{
			get
			{
				return _TDAPPort;
			}
			set
			{
				SetPropertyValue<int>(ref _TDAPPort, value, () => TDAPPort);
			}
		}

		private Cal2.DomainModel.TestConfiguration.TDAPComponentHelper _ComponentHelper;

        public Cal2.DomainModel.TestConfiguration.TDAPComponentHelper ComponentHelper
        {
            get
            {
                return _ComponentHelper;
            }
            set
            {
                SetPropertyValue<Cal2.DomainModel.TestConfiguration.TDAPComponentHelper>(ref _ComponentHelper, value, () => ComponentHelper);
            }
        }

		/// <summary>
		/// Worker that connects to TDAP and starts live data. Each TDAP rebuild in InitScanChannels
		/// replaces it, after TDAPThreadAbort has stopped the previous one.
		/// </summary>
		private System.Threading.Thread mQTTDeviceScanThread;

		private bool _IsShowTDAPConfig;

		public bool IsShowTDAPConfig
		{
			get
			{
				return _IsShowTDAPConfig;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsShowTDAPConfig, value, () => IsShowTDAPConfig);
			}
		}

		private ObservableCollection<NumberSetting> _NoFields;

        public ObservableCollection<NumberSetting> NoFields
        {
            get
            {
                return _NoFields;
            }
            set
            {
                SetPropertyValue<ObservableCollection<NumberSetting>>(ref _NoFields, value, () => NoFields);
            }
        }

		/// <summary>
		/// USB VID/PID pairs handed to USBDevice.Find in Default mode. GetVidAndPid recomputes it
		/// whenever settings are applied, and it is null for modes other than Default.
		/// </summary>
		private List<USBVidPid> _DigitalPressureGuageVidPids;

        public List<USBVidPid> DigitalPressureGuageVidPids
        {
            get { return _DigitalPressureGuageVidPids; }
            set { _DigitalPressureGuageVidPids = value; }
        }

        /// <summary>
        /// Toggled by Settings, closed by ApplySettings and CancelSettings, and forced open when a
        /// TDAP connection fails.
        /// </summary>
        private bool _IsOpenSettingsPanel = false;
        public bool IsOpenSettingsPanel
        {
            get { return _IsOpenSettingsPanel; }
            set
            { SetPropertyValue(ref _IsOpenSettingsPanel, value, "IsOpenSettingsPanel"); }
        }

		/// <summary>
		/// Status line written by the Scan loop from its worker thread. It is empty when at least
		/// one device has UUT info and holds the no-device message otherwise.
		/// </summary>
		private string _ScanMessage;

        public string ScanMessage
        {
            get { return _ScanMessage; }
            set { SetPropertyValue(ref _ScanMessage, value, "ScanMessage"); }
        }

		/// <summary>
		/// Candidate channels. The dispatcher adds entries through InitScanChannels and TDAP
		/// events, while Scan and the FindUsablePort probes read and update the items from worker
		/// threads.
		/// </summary>
		private ObservableCollection<ScanedDevice> _ScanedDeviceList = new ObservableCollection<ScanedDevice>();

        public ObservableCollection<ScanedDevice> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set { SetPropertyValue(ref _ScanedDeviceList, value, "ScanedDeviceList"); }
        }

		/// <summary>
		/// Filled by Confirm with a fresh collection of the checked, validated devices. Confirm
		/// assigns the backing field directly, without raising a change.
		/// </summary>
		private ObservableCollection<ScanedDevice> _AvailableList = new ObservableCollection<ScanedDevice>();

        public ObservableCollection<ScanedDevice> AvailableList
        {
            get { return _AvailableList; }           
        }

		private ScanedDevice _SelectedScanedDevice;

        public ScanedDevice SelectedScanedDevice
        {
            get { return _SelectedScanedDevice; }
            set
            {
                if (SetPropertyValue(ref _SelectedScanedDevice, value, "SelectedScanedDevice"))
                {
                    RaisePropertyChanged("CanEditUUT");
                }
            }
        }

		private List<USBVidPid> _DigitalBarometerVidPids;

        public List<USBVidPid> DigitalBarometerVidPids
        {
            get { return _DigitalBarometerVidPids; }
            set { _DigitalBarometerVidPids = value; }
        }


		/// <summary>
		/// Choices shown in the serial settings UI; the selected values live in SerialPortConfig.
		/// </summary>
		private List<int> _BaudrateList = new List<int>() { 4800, 9600, 14400, 19200, 38400, 57600, 115200 };

        /// <summary>
        /// Gets/sets BaudrateList
        /// </summary>
        public List<int> BaudrateList
        {
            get { return _BaudrateList; }
            set { SetPropertyValue(ref _BaudrateList, value, "BaudrateList"); }
        }


		private List<int> _DataBitsList = new List<int>() { 5, 6, 7, 8 };

        /// <summary>
        /// Gets/sets DataBitsList
        /// </summary>
        public List<int> DataBitsList
        {
            get { return _DataBitsList; }
            set { SetPropertyValue(ref _DataBitsList, value, "DataBitsList"); }
        }


		private List<StopBits> _StopBitsList = new List<StopBits>() { StopBits.One, StopBits.Two, StopBits.OnePointFive };

        /// <summary>
        /// Gets/sets StopBitsList
        /// </summary>
        public List<StopBits> StopBitsList
        {
            get { return _StopBitsList; }
            set { SetPropertyValue(ref _StopBitsList, value, "StopBitsList"); }
        }


		private List<Parity> _ParityList = new List<Parity>() { Parity.None, Parity.Even, Parity.Mark, Parity.Odd, Parity.Space };

        /// <summary>
        /// Gets/sets ParityList
        /// </summary>
        public List<Parity> ParityList
        {
            get { return _ParityList; }
            set { SetPropertyValue(ref _ParityList, value, "ParityList"); }
        }


        /// <summary>
        /// Starts as 9600 baud, 8 data bits, two stop bits and no parity. The stored configuration
        /// replaces it when the settings file exists, and ApplySettings copies it into commConfig.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig() { Baudrate = 9600, DataBits = 8, StopBits = StopBits.Two, Parity = Parity.None };

        /// <summary>
        /// Gets/sets SerialPortConfig
        /// </summary>
        public SerialPortConfig SerialPortConfig
        {
            get { return _SerialPortConfig; }
            set { SetPropertyValue(ref _SerialPortConfig, value, "SerialPortConfig"); }
        }

        /// <summary>
        /// Holds Default and Network; the constructor appends TDAP only when
        /// IsSupportScanTDAPDevice is true.
        /// </summary>
        private ObservableCollection<CommunicationMode> _CommunicationModeList;

        public ObservableCollection<CommunicationMode> CommunicationModeList
        {
            get { return _CommunicationModeList; }
            set { SetPropertyValue(ref _CommunicationModeList, value, "CommunicationModeList"); }
        }

        private bool _IsShowBluetoothConfig = false;
        public bool IsShowBluetoothConfig
        {
            get { return _IsShowBluetoothConfig; }
            set { SetPropertyValue(ref _IsShowBluetoothConfig, value, "IsShowBluetoothConfig"); }
        }

        private CommunicationMode _SelectedCommunicationMode;

        public CommunicationMode SelectedCommunicationMode
        {
            get { return _SelectedCommunicationMode; }
            set
            {

                // All four panel flags are cleared first, so exactly one panel shows for Default,
                // Network, Bluetooth or TDAP, and every panel stays hidden for any other mode.
                // IsShowUSBConfig and IsShowZigBeeConfig are not touched here.
                if (SetPropertyValue(ref _SelectedCommunicationMode, value, "SelectedCommunicationMode"))
                {
						IsShowBluetoothConfig = IsShowTDAPConfig = IsShowDefaultConfig = IsShowNetworkConfig = false;
						if (_SelectedCommunicationMode == CommunicationMode.Default)
						{
							IsShowDefaultConfig = true;
						}
						else if (_SelectedCommunicationMode == CommunicationMode.Network)
						{
							IsShowNetworkConfig = true;
						}
						else if (_SelectedCommunicationMode == CommunicationMode.Bluetooth)
						{
							IsShowBluetoothConfig = true;
						}
						else if (_SelectedCommunicationMode == CommunicationMode.TDAP)
						{
							IsShowTDAPConfig = true;
						}
                }

            }
        }

        private bool _IsShowNetworkConfig = false;
        public bool IsShowNetworkConfig
        {
            get { return _IsShowNetworkConfig; }
            set { SetPropertyValue(ref _IsShowNetworkConfig, value, "IsShowNetworkConfig"); }
        }


        private bool _IsShowUSBConfig = false;
        public bool IsShowUSBConfig
        {
            get { return _IsShowUSBConfig; }
            set { SetPropertyValue(ref _IsShowUSBConfig, value, "IsShowUSBConfig"); }
        }

        private bool _IsShowDefaultConfig;
        public bool IsShowDefaultConfig
        {
            get { return _IsShowDefaultConfig; }
            set { SetPropertyValue(ref _IsShowDefaultConfig, value, "IsShowDefaultConfig"); }
        }

        private bool _IsShowZigBeeConfig;
        public bool IsShowZigBeeConfig
        {
            get { return _IsShowZigBeeConfig; }
            set { SetPropertyValue(ref _IsShowZigBeeConfig, value, "IsShowZigBeeConfig"); }
        }

        /// <summary>
        /// Host used for every Network channel; null until it is loaded or entered.
        /// </summary>
        private string _IPAddress = null;
        public string IPAddress
        {
            get { return _IPAddress; }
            set { SetPropertyValue(ref _IPAddress, value, "IPAddress"); }
        }

        private int _StartPort = 8000;
        public int StartPort
        {
            get { return _StartPort; }
            set
            {
                SetPropertyValue(ref _StartPort, value, "StartPort");
                // Keeps the range at most eleven ports. Setting StartPort to 8000 while EndPort is
                // 8020 gives 8020 − 8000 = 20 > 10, so EndPort becomes 8010. That assignment
                // re-enters the EndPort setter, where 8010 − 8000 = 10 does not trigger again.
                if (EndPort - value > 10)
                    EndPort = value + 10;
            }
        }

        private int _EndPort = 8000;
        public int EndPort
        {
            get { return _EndPort; }
            set
            {
                SetPropertyValue(ref _EndPort, value, "EndPort");
                // Mirror of the StartPort clamp. With StartPort at 8000, setting EndPort to 8015
                // moves StartPort to 8005, and the StartPort check then finds 8015 − 8005 = 10 and
                // stops.
                if (value - StartPort > 10)
                    StartPort = value - 10;
            }
        }

        private string _VID = null;
        public string VID
        {
            get { return _VID; }
            set { SetPropertyValue(ref _VID, value, "VID"); }
        }

        private string _PID = null;
        public string PID
        {
            get { return _PID; }
            set { SetPropertyValue(ref _PID, value, "PID"); }
        }

		private int _ChannelNumber = 1;
        public int ChannelNumber
        {
            get { return _ChannelNumber; }
            set
            {
                // Records whether this assignment changed the value; Settings and CancelSettings
                // clear the flag.
                _IsChannelNumberChanged = SetPropertyValue(ref _ChannelNumber, value, "ChannelNumber");
            }
        }
        /// <summary>
        /// When true, Confirm skips range validation. The check, uncheck and station-name commands
        /// manage StationName only while IsSingleSelect is false.
        /// </summary>
        private bool _IsStationMode = false;
        public bool IsStationMode
        {
            get { return _IsStationMode; }
            set
            {
                SetPropertyValue(ref _IsStationMode, value, "IsStationMode");
            }
        }

        private bool _IsShowSelectStation = false;
        public bool IsShowSelectStation
        {
            get { return _IsShowSelectStation; }
            set { SetPropertyValue(ref _IsShowSelectStation, value, "IsShowSelectStation"); }
        }

		/// <summary>
		/// Pool of names for AutoAssignedStation. It must be non-null whenever multi-select station
		/// mode is active, because that method enumerates it directly.
		/// </summary>
		private ObservableCollection<string> _Stations = null;
        public ObservableCollection<string> Stations
        {
            get { return _Stations; }
            set { SetPropertyValue(ref _Stations, value, "Stations"); }
        }

		private bool _IsSingleSelect = false;

        public bool IsSingleSelect
        {
            get { return _IsSingleSelect; }
            set
            {
                SetPropertyValue(ref _IsSingleSelect, value, "IsSingleSelect");
            }
        }

        private bool _IsChannelNumberChanged = false;

        /// <summary>
        /// Set by Confirm and Cancel so that OnClosingWindow does not repeat the shutdown or raise
        /// a second close request.
        /// </summary>
        private bool userCloseFlag = false;

        /// <summary>
        /// Background Scan loop started by the constructor; it ends only when Abort aborts it.
        /// </summary>
        Thread scanThread;
        /// <summary>
        /// Serial port names already used by non-virtual solution devices; InitScanChannels never
        /// offers these ports for scanning.
        /// </summary>
        ObservableCollection<string> slnSerialPorts;

        /// <summary>
        /// Active scan settings, read by InitScanChannels and Scan. The constructor sets it before
        /// the first InitScanChannels call, either from the file or through ApplySettings creating
        /// it.
        /// </summary>
        CommunicationConfiguration commConfig = null;

        /// <summary>
        /// Profile passed to DigitalBarometerInfo.CreateInstance when a found instrument has no
        /// stored UUT.
        /// </summary>
        UUTConfiguration _UUTProfile;
		#region Constructors

		/// <summary>
		/// Runs its steps in a fixed order: commands, TDAP support, excluded ports, mode list,
		/// settings, VID/PID list, first channel build, and finally the scan thread. The thread has
		/// to start last, because Scan reads commConfig and ScanedDeviceList from its first pass.
		/// </summary>
		public ScanDigitalBarometerViewModel(
            ObservableCollection<ConfigurableDevice> usingSolutionDevices, UUTConfiguration uutProfile, Cal2.DomainModel.TestConfiguration.TDAPComponentHelper componentHelper = null
            )
        {
            _UUTProfile = uutProfile;

            SettingCommand = new DelegateCommand(Settings);
            ConfirmCommand = new DelegateCommand(Confirm);

            CancelCommand = new DelegateCommand(Cancel);

            ApplySettingsCommand = new DelegateCommand(ApplySettings);
            CancelSettingsCommand = new DelegateCommand(CancelSettings);

            EditUUTCommand = new DelegateCommand(EditUUT, () => CanEditUUT);
            DoubleEditScanedDeviceCommand = new DelegateCommand(EditUUT, () => CanEditUUT);
            ResetCommand = new DelegateCommand(Reset);

            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);

            CheckedScanedDeviceCommand = new DelegateCommand<ScanedDevice>(CheckedScanedDevice);
            UncheckedScanedDeviceCommand = new DelegateCommand<ScanedDevice>(UncheckedScanedDevice);
            ScanedDeviceStationNameChangedCommand = new DelegateCommand<ScanedDevice>(ScanedDeviceStationNameChanged);

            OpenModuleCommunicationConfigCommand = new DelegateCommand(OpenModuleCommunicationConfig);

            this.ComponentHelper = componentHelper;

			IsSupportScanTDAPDevice = (ComponentHelper != null)
				&& (ComponentHelper.HasValidComponents);


            slnSerialPorts = new ObservableCollection<string>();
            // Skips devices that have no communication instance, a virtual one, or no current
            // configuration. Only serial-port devices add a port to the exclusion list.
            foreach (ConfigurableDevice slnDevice in usingSolutionDevices)
            {
                if ((slnDevice.CommInstance == null || slnDevice.CommInstance.IsVirtualed) || slnDevice.CurrentCommunicationConfig == null)
                    continue;
                else if (slnDevice.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.SerialPort)
                {
                    slnSerialPorts.Add(slnDevice.CurrentCommunicationConfig.SerialPort);
                }
            }

            CommunicationModeList = new ObservableCollection<CommunicationMode>() { CommunicationMode.Default, CommunicationMode.Network };

			if (IsSupportScanTDAPDevice)
			{
				CommunicationModeList.Add(CommunicationMode.TDAP);
			}

            // Stored settings take precedence over defaults. The assignments below go through the
            // property setters, so the StartPort/EndPort clamp and the panel flags of
            // SelectedCommunicationMode both apply.
            if (File.Exists(Cal2FileSystem.Instance.DigitalBarometerScanConfigFile))
            {
                using (StreamReader sr = new StreamReader(Cal2FileSystem.Instance.DigitalBarometerScanConfigFile))
                {
                    commConfig = CommunicationConfiguration.LoadConfig(sr.ReadToEnd());
                    SerialPortConfig = commConfig.SerialPortConfig;
                    IPAddress = commConfig.IPAddress;
                    // StartPort is assigned before EndPort. A stored range of 8000..8020 ends up
                    // as 8010..8020: the EndPort setter pulls StartPort up to 8010, and the
                    // StartPort check then finds a difference of 10 and leaves EndPort alone.
                    StartPort = commConfig.ScanStartPort;
                    EndPort = commConfig.ScanEndPort;
                    ChannelNumber = commConfig.ChannelNumber;
                    SelectedCommunicationMode = commConfig.CommunicationMode;

					if (!string.IsNullOrEmpty(commConfig.TDAPIPAddress))
					{
						TDAPIPAddress = commConfig.TDAPIPAddress;
					}
					else
					{
						TDAPIPAddress = "127.0.0.1";
					}


					// p starts at 1883, but TryParse overwrites it even when parsing fails. The
					// else branch therefore sets 1883 explicitly for a missing or non-numeric
					// stored port.
					int p = 1883;
					if (!string.IsNullOrEmpty(commConfig.TDAPPort) && int.TryParse(commConfig.TDAPPort, out p))
					{
						TDAPPort = p;
					}
					else
					{
						TDAPPort = 1883;
					}
                }
            }
            else
            {
                //load default configuration
                SelectedCommunicationMode = CommunicationMode.Default;
                // With no settings file, ApplySettings creates commConfig from the current
                // defaults and writes the file, so later runs take the branch above. It also runs
                // InitScanChannels, which runs again just below.
                ApplySettings();
            }

            // Recomputed here because the loaded branch does not go through ApplySettings.
            DigitalPressureGuageVidPids = GetVidAndPid(SelectedCommunicationMode);

            InitScanChannels(true);

            // Runs as a background thread so it does not keep the process alive, and it gets the
            // UI culture so its messages are localized.
            scanThread = new Thread(Scan);
            scanThread.IsBackground = true;

            LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
            scanThread.Start();

        }

        /// <summary>
        /// Opens the selected device's UUT in a dialog. When no UUT is attached yet, it builds one
        /// from the scanned barometer info, which in that case must be a DigitalBarometerInfo. The
        /// TDAP flag, address and DC info are captured first because UUTBaseInfo.CreateInstance
        /// rebuilds the info on accept; they are copied back only for TDAP devices.
        /// </summary>
        private void EditUUT()
        {
            var uut = SelectedScanedDevice.UUTInfo.UUT;

            bool mode = SelectedScanedDevice.UUTInfo.IsTDAPDevice;
            string address = SelectedScanedDevice.UUTInfo.DeviceAddress;
            TdapDCInfo dcInfo = SelectedScanedDevice.UUTInfo.TdapDCInfo;

            if (uut == null)
            {
                uut = new Cal2.DomainModel.UUT();
                uut.Name = SelectedScanedDevice.UUTInfo.UUTName;
                uut.FactoryNo = SelectedScanedDevice.UUTInfo.FactoryNo;
                uut.ManufacturerName = SelectedScanedDevice.UUTInfo.Manufacturer;
                uut.InputSignalLRV = ((Cal2.DomainModel.Calibration.UUTInfo.DigitalBarometerInfo)SelectedScanedDevice.UUTInfo).Range.Down.P;
                uut.InputSignalURV = ((Cal2.DomainModel.Calibration.UUTInfo.DigitalBarometerInfo)SelectedScanedDevice.UUTInfo).Range.Up.P;
                uut.InputSignalUnit = ((Cal2.DomainModel.Calibration.UUTInfo.DigitalBarometerInfo)SelectedScanedDevice.UUTInfo).Range.Down.SUnit;
                uut.CompareUUTTypeID = 1001210;
                uut.Model = SelectedScanedDevice.UUTInfo.Model;
                uut.Resolution = ((Cal2.DomainModel.Calibration.UUTInfo.DigitalBarometerInfo)SelectedScanedDevice.UUTInfo).Resolution;
            }
            // Marks the UUT as edited from a scan and forces the digital barometer type before the
            // dialog opens.
            uut.IsScanEdit = true;
            uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIGITAL_BAROMETER);

            var vm = new Cal2.Wpf.Modules.UUT.ViewModels.EditUUTViewModel(uut) { Title = (LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT")) };
            bool? result = _uiVisualizer.ShowDialog("EditUUTView", vm);
            // A null or false dialog result leaves the existing UUT info untouched.
            if (result != null && result.Value)
            {
                SelectedScanedDevice.UUTInfo = UUTBaseInfo.CreateInstance(uut);
                if (mode)
                {
					SelectedScanedDevice.UUTInfo.IsTDAPDevice = mode;
					SelectedScanedDevice.UUTInfo.DeviceAddress = address;
					SelectedScanedDevice.UUTInfo.TdapDCInfo = dcInfo;
                }
            }
        }

        #endregion


        /// <summary>
        /// Copies the bound settings into commConfig and overwrites the settings file. It then
        /// refreshes the USB VID/PID list for the chosen mode, closes the panel and rebuilds the
        /// channel list from scratch.
        /// </summary>
        private void ApplySettings()
        {
            if (commConfig == null) commConfig = new CommunicationConfiguration();
            commConfig.CommunicationMode = SelectedCommunicationMode;
            commConfig.SerialPortConfig = SerialPortConfig;
            commConfig.IPAddress = IPAddress;
            commConfig.ScanStartPort = StartPort;
            commConfig.ScanEndPort = EndPort;
            commConfig.ChannelNumber = ChannelNumber;
			commConfig.TDAPIPAddress = this.TDAPIPAddress;
			commConfig.TDAPPort = this.TDAPPort.ToString();


            string configXml = commConfig.BuildXML();
            // FileMode.Create truncates any earlier file. The writer is flushed before the stream
            // is disposed, so the XML reaches the file.
            using (FileStream fs = new FileStream(Cal2FileSystem.Instance.DigitalBarometerScanConfigFile, FileMode.Create))
            {
                StreamWriter sw = new StreamWriter(fs);
                sw.Write(configXml);
                sw.Flush();
            }

            DigitalPressureGuageVidPids = GetVidAndPid(SelectedCommunicationMode);

            IsOpenSettingsPanel = false;

            InitScanChannels(true);
        }

        /// <summary>
        /// Closes the panel without touching commConfig or the file; edited values stay in the
        /// bound properties until the next ApplySettings.
        /// </summary>
        private void CancelSettings()
        {
            IsOpenSettingsPanel = false;
            _IsChannelNumberChanged = false;
        }

        /// <summary>
        /// Toggles the settings panel and clears the channel-change flag either way.
        /// </summary>
        private void Settings()
        {
            IsOpenSettingsPanel = !IsOpenSettingsPanel;
            if (_IsChannelNumberChanged)
                _IsChannelNumberChanged = false;
        }

        /// <summary>
        /// Outside station mode, each checked device with UUT info must have a non-empty range,
        /// accuracy text and resolution text, and all such devices must share one range string. The
        /// first failure shows a message and keeps the dialog open, while unchecked devices and
        /// devices without UUT info are skipped.
        /// </summary>
        private void Confirm()
        {
            if (!IsStationMode)
            {
                _AvailableList = new ObservableCollection<ScanedDevice>();

                string range = "";
                foreach (ScanedDevice item in ScanedDeviceList)
                {
                    if (item.UUTInfo == null || !item.IsChecked)
                        continue;

                    var uutInfo = item.UUTInfo as DigitalBarometerInfo;
                    if (uutInfo.Range == null || uutInfo.Range.IsEmpty() || string.IsNullOrEmpty(uutInfo.AccuracyStr) || string.IsNullOrEmpty(uutInfo.ResolutionStr))
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_FILLUUTINFORMATIONFIRST"));
                        return;
                    }

                    // range holds the first checked device's range text. A later device whose
                    // Range.ToString() differs stops Confirm with a warning, so AvailableList only
                    // ever holds devices with the same range.
                    if (range == "")
                        range = uutInfo.Range.ToString();
                    else if (range != uutInfo.Range.ToString())
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRANGEERROR"));
                        return;
                    }

                    _AvailableList.Add(item);
                }
                // No qualifying devices is handled like an empty scan: a message is shown and the
                // dialog stays open.
                if (_AvailableList.Count == 0)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NODEVICESCANING"));
                    return;
                }
            }

            // Set before stopping the threads, so OnClosingWindow treats this close as already
            // handled.
            userCloseFlag = true;

            // Failures while stopping the threads are ignored, so the dialog still closes with a
            // true result.
            try
            {
				this.TDAPThreadAbort();

					Abort();
            }
            catch
            {
            }

            RaiseCloseRequest(true);

        }

        /// <summary>
        /// Stops both scans and closes with a false result. StopScanTDAPDevice and the close
        /// request run in finally, so they happen even if stopping a thread throws.
        /// </summary>
        private void Cancel()
        {
			try
			{
				userCloseFlag = true;

				this.TDAPThreadAbort();
				Abort();
			}
			catch (Exception e)
			{
				Cal2Logger.Instance.Exception(e);
			}
			finally
			{
				StopScanTDAPDevice();
				RaiseCloseRequest(false);
			}
        }

        /// <summary>
        /// Handles a close that did not come through Confirm or Cancel: the close goes ahead, both
        /// scans stop and a false close request is raised. When userCloseFlag is set, that shutdown
        /// has already happened.
        /// </summary>
        private void OnClosingWindow(CancelEventArgs e)
        {
            if (!userCloseFlag)
            {
                e.Cancel = false;
                TDAPThreadAbort();
                Abort();
                RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// In multi-select station mode, checking a device gives it the first free station.
        /// </summary>
        private void CheckedScanedDevice(ScanedDevice device)
        {
            if (IsStationMode && !IsSingleSelect)
            {
                AutoAssignedStation(device);
            }
        }

        /// <summary>
        /// Unchecking releases the device's station, so AutoAssignedStation can give it to another
        /// device.
        /// </summary>
        private void UncheckedScanedDevice(ScanedDevice device)
        {
            if (IsStationMode && !IsSingleSelect && device != null)
            {
                device.StationName = null;
            }
        }

        /// <summary>
        /// Keeps station names unique. If another device already holds the newly chosen name, that
        /// other device's StationName is cleared.
        /// </summary>
        private void ScanedDeviceStationNameChanged(ScanedDevice device)
        {
            if (IsStationMode && !IsSingleSelect && device?.StationName != null)
            {
                ScanedDevice sameStationDevice = ScanedDeviceList
                    .Where(t => t != device && !string.IsNullOrEmpty(t.StationName))
                    .FirstOrDefault(s => s.StationName == device.StationName);
                if (sameStationDevice != null)
                {
                    sameStationDevice.StationName = null;
                }
            }
        }

        /// <summary>
        /// Fills StationName only when it is empty. It takes the first entry of Stations that no
        /// other device uses, or null when every station is taken.
        /// </summary>
        private void AutoAssignedStation(ScanedDevice scanedDevice)
        {
            if (scanedDevice != null && string.IsNullOrEmpty(scanedDevice.StationName))
            {
                IEnumerable<string> usedStations = ScanedDeviceList
                    .Where(t => t != scanedDevice && !string.IsNullOrEmpty(t.StationName))
                    .Select(t => t.StationName);
                scanedDevice.StationName = Stations.Where(t => !usedStations.Contains(t)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Aborts the Scan loop and stops TDAP live data, swallowing any exception. scanThread is
        /// not created again afterwards, so no further scan passes run for this view model.
        /// </summary>
        void Abort()
        {

            try
            {
                if (scanThread != null)
                {
                    scanThread.Abort();
                }

				StopScanTDAPDevice();
                    
            }
            catch { }
        }

		/// <summary>
		/// Aborts the TDAP connect thread if it is still running, detaches live data and waits 500
		/// ms. Exceptions are logged rather than rethrown, so callers carry on.
		/// </summary>
		void TDAPThreadAbort()
		{
			try
			{
				if ((mQTTDeviceScanThread != null) && mQTTDeviceScanThread.IsAlive)
					mQTTDeviceScanThread.Abort();

				StopScanTDAPDevice();
				Thread.Sleep(500);
			}
			catch (Exception e)
			{
				Cal2Logger.Instance.Exception(e);
			}

		}

        /// <summary>
        /// Builds scan candidates for the mode in commConfig. With rescanMode true the list is
        /// cleared first; with false, as the Scan loop calls it, existing entries stay and only new
        /// ports or USB locations are appended, so earlier results survive. The list is then
        /// resequenced, and on a rescan the first entry is selected.
        /// </summary>
        private void InitScanChannels(bool rescanMode)
        {
            if (rescanMode)
                ScanedDeviceList.Clear();

            if (commConfig.CommunicationMode == CommunicationMode.Default)
			{

				// Default and Network modes stop any TDAP scan first. Because the Scan loop calls
				// this method on every pass, this stop call repeats on every pass as well.
				TDAPThreadAbort();

                // Each system port not used by a solution device gets one entry. Entries are
                // matched by port name, so repeated calls add no duplicates, and new entries take
                // the SerialPortConfig from commConfig.
                string[] ports = SerialPort.GetPortNames();
                for (int i = 0; i < ports.Length; i++)
                {
                    if (slnSerialPorts.Contains(ports[i]))
                        continue;

                    ScanedDevice newScanedDevice = ScanedDeviceList.FirstOrDefault(dev => 
                        {
                            if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.SerialPort))
                                return false;
                            return dev.CommConfig.SerialPort.Equals(ports[i]);
                        });
                    if (newScanedDevice == null)
                    {
                        newScanedDevice=new ScanedDevice()
                        {
                            CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = CommunicationMode.SerialPort,
                                SerialPortConfig = commConfig.SerialPortConfig,
                                SerialPort = ports[i]
                            }
                        };
                        ScanedDeviceList.Add(newScanedDevice);
                    }
                }

                Dictionary<USBVidPid, List<DeviceProperties>> devs = new Dictionary<USBVidPid, List<Selbera.IO.USB.DeviceProperties>>();
                // USB enumeration errors are ignored; devs then stays empty and only serial
                // entries are produced.
                try
                {
                    USBDevice.Find(DigitalPressureGuageVidPids, ref devs);
                }
                catch { }
                foreach (var item in devs.Values)
                {
                    foreach (var dp in item)
                    {
                        // USB entries are matched by device location, so identical instruments on
                        // different ports stay separate. VID and PID are stored as four uppercase
                        // hex digits: a VID of 1234 becomes "04D2", which Scan parses back with
                        // AllowHexSpecifier.
                        ScanedDevice newScanedDevice = ScanedDeviceList.FirstOrDefault(dev => 
                        {
                            if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.Vid)||string.IsNullOrEmpty(dev.CommConfig.Pid))
                                return false;
                            return dev.CommConfig.Location.Equals(dp.DeviceLocation);
                        });
                        if (newScanedDevice == null)
                        {
                            newScanedDevice=new ScanedDevice()
                            {
                                CommConfig = new CommunicationConfiguration()
                                {
                                    CommunicationMode = CommunicationMode.USB,
                                    Vid = string.Format("{0:X4}", dp.VID),
                                    Pid = string.Format("{0:X4}", dp.PID),
                                    Location = dp.DeviceLocation
                                }
                            };
                            ScanedDeviceList.Add(newScanedDevice);
                        }
                    }
                }
            }
			else if (commConfig.CommunicationMode == CommunicationMode.Network)
			{

				TDAPThreadAbort();

                // Adds one entry per port in the inclusive range: 8000..8003 gives four entries
                // with Port "8000" to "8003". The setter clamps keep this to at most eleven
                // entries.
                for (int i = StartPort; i <= EndPort; i++)
                {
                    ScanedDevice newScanedDevice = ScanedDeviceList.FirstOrDefault(dev => 
                        {
                            if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.Port))
                                return false;
                            return dev.CommConfig.Port.Equals(i.ToString());
                        });
                    if (newScanedDevice == null)
                    {
                        newScanedDevice=new ScanedDevice()
                        {
                            CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = commConfig.CommunicationMode,
                                IPAddress = commConfig.IPAddress,
                                Port = i.ToString()
                            }
                        };
                        ScanedDeviceList.Add(newScanedDevice);
                    }
                }
            }
			else if (commConfig.CommunicationMode == CommunicationMode.TDAP)
			{

				TDAPThreadAbort();

				// Clears the status text on the dispatcher before a new TDAP attempt starts.
				this.DispatcherInvoke(() =>
				{
					ScanMessage = string.Empty;
				});

				// The connect runs on its own background thread. The live-data handler is attached
				// after Connect whatever the result, and StopScanTDAPDevice detaches it at the
				// next abort.
				mQTTDeviceScanThread = new Thread(
					() =>
					{
						if (ComponentHelper == null)
							return;

						// Resets the component info and creates a fresh instance before connecting
						// first to the server and then to the device, both with the same host and
						// port.
						ComponentHelper.RestComponentInfo();

						ComponentHelper.CreateComponentInstance();
						ComponentHelper.ConnectTDAPServer(this.TDAPIPAddress, this.TDAPPort);

						bool CheckRet = ComponentHelper.TDAPDevice.Connect(this.TDAPIPAddress, this.TDAPPort);
						ComponentHelper.TDAPDevice.LiveDatasChanged += TDAPDevice_LiveDatasChanged;
						// Live data starts only after a successful connect. On failure the user is
						// told through the dispatcher and the settings panel opens so the host or
						// port can be changed.
						if (CheckRet)
						{
							ComponentHelper.TDAPDevice.StartGetLiveData();
						}
						else
						{
							this.DispatcherInvoke(() =>
								{
									ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TDAP_MQTT_SERVER_CONECTTING"));

									IsOpenSettingsPanel = true;
								});
						}
					}
				);

				mQTTDeviceScanThread.IsBackground = true;
				LanguageHelper.Instance.SetNonUIThreadCulture(mQTTDeviceScanThread);
				mQTTDeviceScanThread.Start();

			}

            // Reassigns sequence numbers across the whole list after entries are added.
            SequencingService.SetCollectionSequence(ScanedDeviceList);

			if (rescanMode && ScanedDeviceList.Count > 0)
                SelectedScanedDevice = ScanedDeviceList[0];
        }

        /// <summary>
        /// Loops until aborted; in TDAP mode it only sleeps, because devices arrive through events.
        /// Otherwise each pass refreshes the channels on the dispatcher, starts one FindUsablePort
        /// probe per entry on the thread pool, polls every 50 ms until all probes finish, updates
        /// ScanMessage, and waits one second before the next pass.
        /// </summary>
        private void Scan()
        {

            while (true)
            {

				if (commConfig.CommunicationMode != CommunicationMode.TDAP)
				{
					this.DispatcherInvoke(() =>
						{
							InitScanChannels(false);
						});

					try
					{
						// listSettings is filled in step with the loop, so listSettings[i] is the
						// settings just built for entry i. An entry whose mode is not SerialPort,
						// Network or USB gets null settings.
						List<IAsyncResult> listResult = new List<IAsyncResult>();
						List<CommSettings> listSettings = new List<CommSettings>();
						for (int i = 0; i < ScanedDeviceList.Count; i++)
						{
							ScanedDevice scanedDevice = ScanedDeviceList[i];
							CommSettings settings = null;
							if (scanedDevice.CommConfig.CommunicationMode == CommunicationMode.SerialPort)
							{
								// Serial probes take the port name from the entry but the line
								// settings from commConfig, so applied settings reach every port.
								settings = new SerialPortCommSettings(scanedDevice.CommConfig.SerialPort, commConfig.SerialPortConfig.Baudrate, commConfig.SerialPortConfig.DataBits, commConfig.SerialPortConfig.StopBits, commConfig.SerialPortConfig.Parity);
							}
							else if (scanedDevice.CommConfig.CommunicationMode == CommunicationMode.Network)
							{
								// IPAddress.Parse and int.Parse throw on malformed text. The
								// exception ends this pass's setup, the catch below logs it, and
								// the next pass starts a second later.
								settings = new SocketCommSettings(System.Net.IPAddress.Parse(scanedDevice.CommConfig.IPAddress), int.Parse(scanedDevice.CommConfig.Port), true);
							}
							else if (scanedDevice.CommConfig.CommunicationMode == CommunicationMode.USB)
							{
								ushort vid;
								// TryParse leaves 0 for text that is not valid hex, giving a VID
								// or PID of 0.
								ushort.TryParse(scanedDevice.CommConfig.Vid, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out vid);
								ushort pid;
								ushort.TryParse(scanedDevice.CommConfig.Pid, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pid);
								settings = new UsbCommSettings(vid, pid, scanedDevice.CommConfig.Location);
							}
							listSettings.Add(settings);

							var ftp = new FindUsablePort(ScanedDeviceList[i], listSettings[i], _UUTProfile);
							Action act = ftp.Find;

							// Delegate BeginInvoke queues Find on the thread pool and returns at
							// once; completion is tracked through IsCompleted below.
							var res = act.BeginInvoke(null, null);
							listResult.Add(res);
						}

						// Polls in 50 ms steps until the count of completed probes equals the
						// number started; with no entries it exits on the first check.
						while (true)
						{
							Thread.Sleep(50);
							int scanFinishCount = 0;
							foreach (IAsyncResult item in listResult)
							{
								if (item.IsCompleted)
									scanFinishCount++;
							}
							if (scanFinishCount == listResult.Count)
							{
								bool scanflag = false;
								// Any device with UUT info clears the message, including info
								// found in an earlier pass.
								foreach (ScanedDevice item in ScanedDeviceList)
								{
									if (item.UUTInfo == null)
										continue;
									scanflag = true;
									break;
								}
								if (scanflag)
								{
									ScanMessage = string.Empty;
								}
								else
								{
									ScanMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NODEVICESCANING");
								}
								break;
							}
						}
					}
					catch (Exception e)
					{
						Cal2Logger.Instance.Exception(e);
					}
				}
                Thread.Sleep(1000);
            }
        }


       

        /// <summary>
        /// Probes one channel. It opens a raw command client on the channel settings, identifies
        /// the instrument from its reply, loads the matching driver type by name and, when that
        /// driver is a digital barometer, attaches UUT info for its serial number to the
        /// ScanedDevice. Each instance creates its own client with one retry at a 200 retry
        /// interval.
        /// </summary>
        private class FindUsablePort
        {
            public ScanedDevice Device;
            public CommSettings Settings;
            /// <summary>
            /// Assembly-qualified driver type name chosen by Find; empty means no known instrument
            /// answered.
            /// </summary>
            public string AssemblyEntry;
            private BaseDevice client;

            public List<ScanedDevice> DPGWScanedDeviceList;
            public List<string> deviceNoList;
            public int ChannelNumber;
            private UUTConfiguration _UUTProfile;

            public FindUsablePort(ScanedDevice device, CommSettings settings)
            {
				this.Device = device;
                Settings = settings;
                AssemblyEntry = "";
                client = new ConSTBaseDevice(Settings);
                client.RetryCount = 1;
                client.RetryTimeSpan = 200;
            }

            public FindUsablePort(ScanedDevice device, CommSettings settings, UUTConfiguration uutProfile)
            {
                _UUTProfile = uutProfile;
				this.Device = device;
                Settings = settings;
                AssemblyEntry = "";
                client = new ConSTBaseDevice(Settings);
                client.RetryCount = 1;
                client.RetryTimeSpan = 200;
            }

            public FindUsablePort(ScanedDevice device, CommSettings settings, UUTConfiguration uutProfile, List<ScanedDevice> scanedDeviceList, int channelNum)
                : this(device, settings, uutProfile)
            {
                deviceNoList = new List<string>();
                DPGWScanedDeviceList = scanedDeviceList;
                ChannelNumber = channelNum;
            }

            /// <summary>
            /// Serializes Execute calls on this instance's client.
            /// </summary>
            object _lock = new object();
            /// <summary>
            /// Line terminators passed to text commands.
            /// </summary>
            char[] eofChars = new char[] { '\r', '\n' };
            public void Find()
            {
                try
                {
					#region Find digital barometer with old channel

					// A channel that cannot be opened is skipped quietly, and nothing is added for
					// it.
					if (!client.Open())
					{
						return;
					}

					// Tries the ConST identity query first and falls back to SCPI *IDN? when the
					// reply contains ERROR. Replies are uppercased, so every match below compares
					// against uppercase text.
					string result = GetDataWithConSTCommand("OVER");
					if (result.Contains("ERROR"))
					{
						result = GetDataWithSCPICommand("*IDN?");
					}
					// The branches test substrings in order and the first match wins, so specific
					// markers come before broader ones. For example, the MPC test that also needs
					// a p25 marker runs before the plain MPC test, and a V3 reply overrides the
					// generic entry set just before it.
					if (result.Contains("DPG V")
						|| result.Contains("CONST221") || result.Contains("DPGA V"))
					{
						AssemblyEntry = "Cal2.Device.Solroro.Solroro, Cal2.Device.Solroro";
						if (result.Contains("DPG V3") || result.Contains("DPGA V3"))
						{
							AssemblyEntry = "Cal2.Device.P26.ConST211A, Cal2.Device.P26";
						}
					}
					else if (result.Contains("PGC-HOST"))
					{
						{
							// For this host the driver depends on a feature query: a reply
							// containing "1" selects the full driver, and anything else selects
							// the _S variant.
							string response = GetDataWithSCPICommand("DIAGnostic:FEATures:ENABle? 3");
							bool IsSupportType3 = response.Contains("1");
							if (IsSupportType3)
							{
								AssemblyEntry = "Cal2.Device.PGC2.PGC2Device, Cal2.Device.PGC2";
							}
							else
							{
								AssemblyEntry = "Cal2.Device.PGC2.PGC2Device_S, Cal2.Device.PGC2";
							}
						}
					}
					else if (result.Contains("DPC-HOST"))
					{
						AssemblyEntry = "Cal2.Device.P15.DPC2Device, Cal2.Device.P15";
					}
					else if (result.Contains("DDT-HOST"))
					{
						AssemblyEntry = "Cal2.Device.P15.DDTDevice, Cal2.Device.P15";
					}
					else if (result.Contains("DPC-EX"))
					{
						// This reply needs a second SCPI identity query to choose among three
						// drivers, with the third as the fallback when neither marker appears.
						result = GetDataWithSCPICommand("*IDN?");
						if (result.Contains("PTR-EX"))
						{
							AssemblyEntry = "Cal2.Device.P15EX.P15EX_DataLogger, Cal2.Device.P15EX";
						}
						else if (result.Contains("PGC-EX"))
						{
							AssemblyEntry = "Cal2.Device.P15EX.P15EX_Calibrator, Cal2.Device.P15EX";
						}
						else
						{
							AssemblyEntry = "Cal2.Device.P15EX.P15EX_Documentor, Cal2.Device.P15EX";
						}
					}
					else if (result.Contains("PTR-EX"))
					{
						AssemblyEntry = "Cal2.Device.P15EX.P15EX_DataLogger, Cal2.Device.P15EX";
					}
					else if (result.Contains("PGC-EX"))
					{
						AssemblyEntry = "Cal2.Device.P15EX.P15EX_Calibrator, Cal2.Device.P15EX";
					}
					else if (result.Contains("APC2"))
					{
						// Only replies that also contain the "1.0." marker get a driver. Others
						// leave AssemblyEntry empty and fall through to the text-command check.
						if (result.Contains("1.0."))
						{
							AssemblyEntry = "Cal2.Device.P21.P21, Cal2.Device.P21";
						}
					}
					else if (result.Contains("MPC") && result.ToLower().Contains("p25"))
					{
						// ToLower on the already uppercased reply lets these lowercase markers
						// match. A p25 reply with none of the listed suffixes leaves AssemblyEntry
						// empty.
						if (result.ToLower().Contains("p25b") || result.ToLower().Contains("p25d") || result.ToLower().Contains("p25e"))
						{
							AssemblyEntry = "Cal2.Device.P25.P25Gas, Cal2.Device.P25";
						}
						else if (result.ToLower().Contains("p25a"))
						{
							AssemblyEntry = "Cal2.Device.P25.P25Liquid, Cal2.Device.P25";
						}
						else if (result.ToLower().Contains("p25c"))
						{
							AssemblyEntry = "Cal2.Device.P25.P25Micro, Cal2.Device.P25";
						}
					}
					else if (result.Contains("MPC"))
					{
						// Strips CR, LF and NUL, then splits the reply on commas. Field 1 is the
						// type and field 2 is a flag compared with TRUE or FALSE, so a reply such
						// as "X,MPC-SPML,TRUE" selects the driver of the TRUE case.
						string[] identification = result.Replace("\r", "").Replace("\n", "").Replace("\0", "").Split(',');
						if (identification.Length >= 3)
						{
							string sn = identification[2];
							string typ = identification[1];
							if (typ.Contains("MPC-IPLD") || typ.Contains("MPC-IPLL") || typ.Contains("MPC-IPM"))
							{
								AssemblyEntry = "Cal2.Device.P02821.P02821, Cal2.Device.P02821";
							}
							else if (typ.Contains("MPC-SPML") || typ.Contains("MPC-SPMM"))
							{
								if (sn.ToUpper().Equals("FALSE"))
								{
									AssemblyEntry = "Cal2.Device.P02820.P02820, Cal2.Device.P02820";
								}
								if (sn.ToUpper().Equals("TRUE"))
								{
									AssemblyEntry = "Cal2.Device.P02822.P02822, Cal2.Device.P02822";
								}
							}
							else if (typ.Contains("MPC-SPMH"))
							{
								AssemblyEntry = "Cal2.Device.P02836.P02836, Cal2.Device.P02836";
							}
						}
						else
						{
							// With fewer than three fields, the probe reconnects with an SCPI
							// client and reads the controller firmware version. For SPML/SPMM
							// types it also reads a diagnostic flag and makes the same TRUE/FALSE
							// choice as above.
							client.Close();
							client = new SCPIBaseDevice(Settings);
							if (!client.Open())
							{
								return;
							}
							iSCPICommand getVer = new iSCPICommand(Encoding.ASCII, new[] { "SYSTEM:VERSION? \"CONTroller:FIRMware\"" });
							iResult ret = client.Execute(getVer);
							if (ret.IsCorrect)
							{
								string typ = ret.GetResultString().ToUpper();
								if (typ.Contains("MPC-IPLD") || typ.Contains("MPC-IPLL") || typ.Contains("MPC-IPM"))
								{
									AssemblyEntry = "Cal2.Device.P02821.P02821, Cal2.Device.P02821";
								}
								else if (typ.Contains("MPC-SPML") || typ.Contains("MPC-SPMM"))
								{
									iSCPICommand getSN = new iSCPICommand(Encoding.ASCII, new[] { "DIAGnostic:MULTimeter:ENABle?" });
									iResult devSN = client.Execute(getSN);
									if (devSN.IsCorrect)
									{
										string sn = devSN.GetResultString().ToUpper();
										if (sn.ToUpper().Equals("FALSE"))
										{
											AssemblyEntry = "Cal2.Device.P02820.P02820, Cal2.Device.P02820";
										}
										if (sn.ToUpper().Equals("TRUE"))
										{
											AssemblyEntry = "Cal2.Device.P02822.P02822, Cal2.Device.P02822";
										}
									}
								}
								else if (typ.Contains("MPC-SPMH"))
								{
									AssemblyEntry = "Cal2.Device.P02836.P02836, Cal2.Device.P02836";
								}
							}
						}
					}
					else if (result.Contains("HPC"))
					{
						AssemblyEntry = "Cal2.Device.P06810.P06810, Cal2.Device.P06810";
					}
					else if (result.Contains("PPI"))
					{
						if (result.ToUpper().Contains("PPIA"))
						{
							AssemblyEntry = "Cal2.Device.T4P.T4PA, Cal2.Device.T4P";
						}
						else if (result.ToUpper().Contains("PPIB"))
						{
							AssemblyEntry = "Cal2.Device.T4P.T4PB, Cal2.Device.T4P";
						}
					}
					// Instruments that matched no identity marker are tried with a plain "?" text
					// command, and its uppercased reply is matched against further markers.
					if (string.IsNullOrEmpty(AssemblyEntry))
					{
						string result1 = GetDataWithTextCommand("?");
						if (result1.Contains("SERIAL NUMBER") && result1.Contains("PTB21"))
						{
							AssemblyEntry = "Cal2.Device.VaisalaDigitalBarometer.Vaisala_PTB210,Cal2.Device.VaisalaDigitalBarometer";

						}
						else if (result1.Contains("SOFTWARE VERSION") && result1.Contains("PTB22"))
						{
							AssemblyEntry = "Cal2.Device.VaisalaDigitalBarometer.Vaisala_PTB220,Cal2.Device.VaisalaDigitalBarometer";
						}
						else if (result1.Contains("PTB330"))
						{
							AssemblyEntry = "Cal2.Device.VaisalaDigitalBarometer.Vaisala_PTB330,Cal2.Device.VaisalaDigitalBarometer";
						}
					}
					// No match closes the client and leaves the ScanedDevice unchanged.
					if (string.IsNullOrEmpty(AssemblyEntry))
					{
						client.Close();
						return;
					}

					// The probe client is closed before the driver opens the same channel itself.
					client.Close();

                    // Type.GetType returns null for a name it cannot resolve, and CreateInstance
                    // then throws; the catch below logs that exception.
                    Type type = Type.GetType(AssemblyEntry);
                    var device = Activator.CreateInstance(type) as Cal2.Device.Interfaces.Base.ISolutionDevice;
                    UUTBaseInfo dpw = new UUTBaseInfo();
                    ConfigurableDevice deviceinfo = new ConfigurableDevice() 
                    {
                        CommInstance  = device                       
                    };
                    if (device != null)
                    {
                        using (device)
                        {
                            // The driver opens with the entry's own CommConfig, not the probe's
                            // CommSettings, and the using block disposes it.
                            device.InitializeCommunication(Device.CommConfig);
                            device.Open();

                              
                            // Only drivers that implement IDigitalBarometer and report the
                            // instrument present go further; an empty serial number ends the
                            // probe.
                            if (device is IDigitalBarometer && (device as IDigitalBarometer).IsExist())
                            {
                                string deviceNo = (device as IDigitalBarometer).GetSerialNumber();
                                if (string.IsNullOrEmpty(deviceNo))
                                {
                                    return;
                                }

                                // isExist stays true only when no entry in UUTInfoList already has
                                // this serial number, so later passes over the same channel add
                                // nothing.
                                bool isExist = true;
                                foreach (var item in Device.UUTInfoList)
                                {
                                    if (deviceNo.Equals(item.FactoryNo))
                                    {
                                        isExist = false;
                                    }
                                }

                                if (isExist)
                                {
                                    // A stored UUT with this factory number is used first.
                                    // Otherwise the info is built from the driver's range and
                                    // model: accuracy is left empty, so Confirm rejects the device
                                    // until it is filled in, and resolution comes from
                                    // DataLengthRound using the upper range pressure with 5 as the
                                    // digit argument.
                                    Cal2.DomainModel.UUT uut = UUTDAO.GetUUTByFactoryNo(deviceNo);
                                    if (uut != null)
                                    {
                                        dpw = UUTBaseInfo.CreateInstance(uut);
                                    }
                                    else
                                    {
                                        PressureRange range = (device as IDigitalBarometer).GetBarometerRange();
                                        string model = (device as IDigitalBarometer).GetModel();

                                        var dbInfo = DigitalBarometerInfo.CreateInstance(_UUTProfile);

                                        dbInfo.Accuracy = null;

                                        dbInfo.Resolution = DataLengthRound.GetResolution(DataLengthRound.GetDigits(range.Up.P, 5));

                                        dbInfo.FactoryNo = deviceNo;
                                        dbInfo.Range = range;
                                        dbInfo.Model = model;
                                        dpw = dbInfo;
                                    }

									

									// The first UUT found becomes the device's UUTInfo, and later
									// ones are only appended to UUTInfoList. These writes happen
									// on a thread-pool thread.
									if (Device.UUTInfo == null) Device.UUTInfo = dpw;
									Device.IsChecked = true;
									Device.UUTInfoList.Add(dpw);
									Device.DeviceInfo = deviceinfo;

                                }

                            }
                            device.Close();
                        }
                    }
					#endregion
                }
                catch (System.Exception ee)
                {
                    Cal2Logger.Instance.Exception(ee);
                    return;
                }



                finally
                {

                }
            }

            /// <summary>
            /// Returns the uppercased reply, or an empty string when the command failed.
            /// </summary>
            public string GetDataWithTextCommand(string command)
            {
                iTextCommand comm = new iTextCommand(command, eofChars);
                iResult res = client.Execute(comm);
                if (res.IsCorrect)
                {
                    return res.GetResultString().ToUpper();  
                }
                return string.Empty;
            }

            public string GetDataWithConSTCommand(string command)
            {
                // The reply string is read and uppercased whether or not the result reports
                // IsCorrect.
                iConSTCommand comm = new iConSTCommand(Byte.MaxValue, RWMark.Read, command, new char[] { (char)0 }, Encoding.ASCII);
                iResult res;
                lock (_lock)
                {
                    // Execute runs under _lock with an explicit iPolicy(2000, 500, 3) in place of
                    // the client defaults.
                    res = client.Execute(comm, new iPolicy(2000, 500, 3));
                }
                string result = res.GetResultString().ToUpper();
                return result;
            }

            public string GetDataWithSCPICommand(string command)
            {
                iSCPICommand comm = new iSCPICommand(new char[] { (char)0 }, Encoding.ASCII, command);
                iResult res;
                lock (_lock)
                {
                    res = client.Execute(comm);
                }
                string result = res.GetResultString().ToUpper();
                return result;
            }
        }

        /// <summary>
        /// Clears the status and rebuilds the candidate list from scratch, dropping devices found
        /// earlier.
        /// </summary>
        private void Reset()
        {
            ScanMessage=string.Empty;
            InitScanChannels(true);
        }

        #region [Get Device VIDPID]

        /// <summary>
        /// Reads the USB device file and, in Default mode only, returns the distinct VID/PID pairs
        /// of entries flagged as pressure gauge or barometer with Mode USB. Other modes get null,
        /// and a missing file gives an empty list.
        /// </summary>
        private List<USBVidPid> GetVidAndPid(CommunicationMode cm)
        {

            List<USBVidPid> listPVid = new List<USBVidPid>();
            if (File.Exists(Cal2FileSystem.Instance.DevicesUSBFile))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Cal2FileSystem.Instance.DevicesUSBFile);

                if (cm == CommunicationMode.Default)
                {
                    foreach (XmlNode item in doc.SelectSingleNode("USBConfig").ChildNodes)
                    {
                        // IsDigitalBarometer may be absent, but IsDigitalPressureGauge, Mode, Vid
                        // and Pid are read without null checks, so every node must have them.
                        if ((item.Attributes["IsDigitalPressureGauge"].Value == "1" || item.Attributes["IsDigitalBarometer"]?.Value=="1") && item.Attributes["Mode"].Value == "USB")
                        {
                            uint vid = 0;
                            // The first two characters are dropped as a prefix before the hex
                            // parse, so "0x04D2" becomes "04D2" and then 1234. Text that does not
                            // parse yields 0, and the ushort cast keeps the low 16 bits.
                            uint.TryParse(item.Attributes["Vid"].Value.Substring(2).ToUpper(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out vid);
                            uint pid = 0;
                            uint.TryParse(item.Attributes["Pid"].Value.Substring(2).ToUpper(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pid);

                            USBVidPid vidpid = new USBVidPid((ushort)vid, (ushort)pid);
                            // A pair listed more than once is added only once.
                            if (!listPVid.Any(vp => vp.VID == vidpid.VID && vp.PID == vidpid.PID))
                            {
                                listPVid.Add(vidpid);
                            }
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
            return listPVid;
        }

        #endregion

        /// <summary>
        /// Passes a TDAPComponentInfo command parameter on to ComponentHelper; any other parameter
        /// type is ignored.
        /// </summary>
        private void OpenModuleCommunicationConfig(object paramter)
        {
			TDAPComponentInfo CurrentComponentInfo = paramter as TDAPComponentInfo;
			if (CurrentComponentInfo != null)
			{
				this.ComponentHelper.SetCommunicationConfig(CurrentComponentInfo);
			}
        }

        /*--------------------------------------Scan TDAP Devices---------------------------------------*/

		private void TDAPDevice_LiveDatasChanged(object sender, Device.TDAPDevice.LiveDataChangedEventArgs e)
		{
			// Passes each event's live data on and logs failures, so an exception does not
			// propagate back to the event source.
			try
			{
				this.OnScanTDAPDevicesInfoChanged(e.DUT.LiveData);
			}
			catch (Exception ex)
			{
				Cal2Logger.Instance.Exception(ex);
			}
		}

		/// <summary>
		/// Turns one TDAP live-data record into a ScanedDevice, ignoring null data, a missing
		/// serial number or a non-barometer type. The device object is built on the calling thread,
		/// while the duplicate check, insertion and component counting run on the dispatcher.
		/// Exceptions are swallowed.
		/// </summary>
		public void OnScanTDAPDevicesInfoChanged(TdapDeviceLiveData deviceLiveData)
		{

			try
			{
				if (deviceLiveData == null)
					return;

				TdapDUTInfo dut = deviceLiveData.DUTInfo;

				if ((dut == null) || (string.IsNullOrEmpty(dut.SerialNumber)))
					return;


				ScanedDevice newScanedDevice = null;
				if (dut.Type == TdapInstrumentType.DigitalBarometer)
				{
					newScanedDevice = new ScanedDevice();
					newScanedDevice.DeviceInfo = new ConfigurableDevice();
					// A stored UUT for the serial number is reused and tagged with the TDAP
					// address and DC info. Otherwise a new DigitalBarometerInfo is filled from the
					// DUT fields, with accuracy left empty, and converted to a UUT.
					Cal2.DomainModel.UUT existUUT = UUTDAO.GetUUTByFactoryNo(dut.SerialNumber);
					if (existUUT != null)
					{
						newScanedDevice.UUTInfo = UUTBaseInfo.CreateInstance(existUUT);
						newScanedDevice.UUTInfo.IsTDAPDevice = true;
						newScanedDevice.UUTInfo.TdapDCInfo = deviceLiveData.DCInfo;
						newScanedDevice.UUTInfo.DeviceAddress = dut.DeviceAddress;   
						newScanedDevice.IsChecked = true;
					}
					else
					{
						DigitalBarometerInfo UUTInfo = DigitalBarometerInfo.CreateInstance(_UUTProfile);
						UUTInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIGITAL_BAROMETER);
						UUTInfo.FactoryNo = dut.SerialNumber;
						UUTInfo.DeviceAddress = dut.DeviceAddress;   
						UUTInfo.TdapDCInfo = deviceLiveData.DCInfo;
						UUTInfo.Manufacturer = dut.Manufacturer;
						UUTInfo.Model = dut.Model;
						UUTInfo.UUTName = dut.Name;
						UUTInfo.Accuracy = null;
						// The unit id is parsed into a Unit, and its string form is what
						// PressureRange receives.
						UUTInfo.Range = new PressureRange(dut.Range.Lrv, dut.Range.Urv, Unit.Parse(dut.Range.UnitId).ToString());
						UUTInfo.Resolution = dut.Resolution;
						UUTInfo.IsTDAPDevice = true;
						UUTInfo.UUT = UUTInfo.ConvertToUUT();
						newScanedDevice.UUTInfo = UUTInfo;
						newScanedDevice.IsChecked = true;
					}
				}
				else
				{
					return;
				}

				this.DispatcherInvoke(() =>
				{
					bool exist = false;
					// Duplicates are detected by device address when one is reported, and by
					// serial number otherwise. A second record with the same address is ignored
					// even if its serial differs.
					if (!string.IsNullOrEmpty(dut.DeviceAddress))
						exist = ScanedDeviceList.Any(t => t.UUTInfo.DeviceAddress == dut.DeviceAddress);
					else
						exist = ScanedDeviceList.Any(t => t.UUTInfo.FactoryNo == dut.SerialNumber);

					if (!exist)
					{
						ScanedDeviceList.Add(newScanedDevice);
						SequencingService.SetCollectionSequence(ScanedDeviceList);

						if (deviceLiveData.DCInfo != null)
						{
							// The DC info is matched to a component by name, ignoring case and
							// spaces, so "Hub 1" matches "HUB1". That component is marked
							// connected, and its DUT count grows by one per new device.
							var item = ComponentHelper.ComponentInfoList.Where(t => t.Name.ToUpper().Replace(" ", "") == deviceLiveData.DCInfo.Name.ToUpper().Replace(" ", "")).FirstOrDefault();

							if (item != null)
							{
								if (!item.ServiceConnectState)
									item.ServiceConnectState = true;

								item.DUTCount++;
							}
						}
					}
				});
			}
			catch
			{
			}

		}

		/// <summary>
		/// Stops live data and detaches the handler. Each TDAP connect thread attaches the handler
		/// again, so detaching here keeps reconnects from stacking up handlers.
		/// </summary>
		private void StopScanTDAPDevice()
		{
			if ((this.ComponentHelper != null) && (this.ComponentHelper.TDAPDevice != null))
			{
				this.ComponentHelper.TDAPDevice.StopGetLiveData();
				ComponentHelper.TDAPDevice.LiveDatasChanged -= TDAPDevice_LiveDatasChanged;
			}
		}
    }
}
