/*
 * Edits how the pressure scanner is reached: a network address and port, or a serial port with its
 * line settings. Choosing a mode switches which settings panel is shown. While serial mode is
 * selected, a timer rescans the serial ports every three seconds and selects any port that has
 * newly appeared. The timer runs until the closing-window command or StopDetectDriverStatus stops
 * it. Save checks the fields for the active mode and closes with true; Cancel closes with false.
 */
using Cal2.Device.Communications;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Timers;
using Localization = Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.ViewModels {
    public class PressureScannerCommunicationParamSettingViewModel : ViewModel {
        /// <summary>
        /// These defaults match the default Network mode, because the mode setter only updates the
        /// flags when the value changes.
        /// </summary>
        private bool _IsShowNetworkConfig = true;
        private bool _IsShowSerialPortConfig;
        private CommunicationMode _SelectedCommunicationMode = CommunicationMode.Network;
        private ObservableCollection<CommunicationMode> _CommunicationModeList;
        private Timer DetectDriverStatusTimer;
        private string _IPAddress = "127.0.0.1";
        private string _Port = "8000";
        private List<string> _SerialPortList;
        private string _SelectedSerialPort;
        /// <summary>
        /// Offered choices; the default SerialPortParam values below are all present in these
        /// lists.
        /// </summary>
        private List<int> _BaudrateList = new List<int> { 4800, 9600, 14400, 19200, 38400, 57600, 115200 };
        private List<int> _DataBitsList = new List<int> { 5, 6, 7, 8 };
        /// <summary>
        /// StopBits.None is not listed: System.IO.Ports.SerialPort rejects it when the value is
        /// applied to a port.
        /// </summary>
        private List<StopBits> _StopBitsList = new List<StopBits> { StopBits.One, StopBits.Two, StopBits.OnePointFive };
        private List<Parity> _ParityList = new List<Parity> { Parity.None, Parity.Even, Parity.Mark, Parity.Odd, Parity.Space };
        /// <summary>
        /// The second constructor replaces this whole object with the caller's config.
        /// </summary>
        private SerialPortConfig _SerialPortParam = new SerialPortConfig { Baudrate = 9600, DataBits = 8, StopBits = StopBits.One, Parity = Parity.None };

        public bool IsShowNetworkConfig {
            get { return _IsShowNetworkConfig; }
            set { SetPropertyValue(ref _IsShowNetworkConfig, value, () => IsShowNetworkConfig); }
        }

        public bool IsShowSerialPortConfig {
            get { return _IsShowSerialPortConfig; }
            set { SetPropertyValue(ref _IsShowSerialPortConfig, value, () => IsShowSerialPortConfig); }
        }

        public ObservableCollection<CommunicationMode> CommunicationModeList {
            get { return _CommunicationModeList; }
            set { SetPropertyValue(ref _CommunicationModeList, value, () => CommunicationModeList); }
        }

        public CommunicationMode SelectedCommunicationMode {
            get { return _SelectedCommunicationMode; }
            set {
                // Runs only when SetPropertyValue reports a change. Both flags are cleared first,
                // so any mode other than the two listed leaves both panels hidden.
                if (SetPropertyValue(ref _SelectedCommunicationMode, value, () => SelectedCommunicationMode)) {
                    IsShowNetworkConfig = IsShowSerialPortConfig = false;
                    if (_SelectedCommunicationMode == CommunicationMode.SerialPort) {
                        IsShowSerialPortConfig = true;
                    } else if (_SelectedCommunicationMode == CommunicationMode.Network) {
                        IsShowNetworkConfig = true;
                    }
                }
            }
        }

        public string IPAddress {
            get { return _IPAddress; }
            set { SetPropertyValue(ref _IPAddress, value, () => IPAddress); }
        }

        public string Port {
            get { return _Port; }
            set { SetPropertyValue(ref _Port, value, () => Port); }
        }

        public List<string> SerialPortList {
            get { return _SerialPortList; }
            set { SetPropertyValue(ref _SerialPortList, value, () => SerialPortList); }
        }

        public string SelectedSerialPort {
            get { return _SelectedSerialPort; }
            set { SetPropertyValue(ref _SelectedSerialPort, value, () => SelectedSerialPort); }
        }

        public List<int> BaudrateList {
            get { return _BaudrateList; }
            set { SetPropertyValue(ref _BaudrateList, value, () => BaudrateList); }
        }

        public List<int> DataBitsList {
            get { return _DataBitsList; }
            set { SetPropertyValue(ref _DataBitsList, value, () => DataBitsList); }
        }

        public List<StopBits> StopBitsList {
            get { return _StopBitsList; }
            set { SetPropertyValue(ref _StopBitsList, value, () => StopBitsList); }
        }

        public List<Parity> ParityList {
            get { return _ParityList; }
            set { SetPropertyValue(ref _ParityList, value, () => ParityList); }
        }

        public SerialPortConfig SerialPortParam {
            get { return _SerialPortParam; }
            set { SetPropertyValue(ref _SerialPortParam, value, () => SerialPortParam); }
        }

        public IDelegateCommand SaveCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        public PressureScannerCommunicationParamSettingViewModel() {
            Init();
        }

        /// <summary>
        /// Sets the fields before Init, which does not overwrite them, but Init does rebuild
        /// SerialPortList, so the given port may not be in it.
        /// </summary>
        public PressureScannerCommunicationParamSettingViewModel(CommunicationMode selectedCommunicationMode, string ipAddress, string port, string selectedSerialPort, SerialPortConfig serialPortParam) {
            SelectedCommunicationMode = selectedCommunicationMode;
            IPAddress = ipAddress;
            Port = port;
            SelectedSerialPort = selectedSerialPort;
            SerialPortParam = serialPortParam;
            Init();
        }

        private void Init() {
            CommunicationModeList = new ObservableCollection<CommunicationMode> {
                CommunicationMode.Network,
                CommunicationMode.SerialPort
            };
            SaveCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            OnClosingWindowCommand = new DelegateCommand(OnClosingWindow);
            // Initial snapshot; DetectDriverStatus compares later scans against the latest list to
            // spot newly attached ports.
            SerialPortList = new List<string>(SerialPort.GetPortNames());
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so DetectDriverStatus
            // and the property changes it makes run off the UI thread.
            DetectDriverStatusTimer = new Timer();
            DetectDriverStatusTimer.Elapsed += new ElapsedEventHandler(DetectDriverStatus);
            DetectDriverStatusTimer.Interval = 3000;
            DetectDriverStatusTimer.AutoReset = true;
            DetectDriverStatusTimer.Start();
        }

        /// <summary>
        /// Selects the first port that is in the new scan but not the previous one. For example,
        /// [COM1] then [COM1, COM3] selects COM3. A removed port leaves the selection unchanged,
        /// and nothing is scanned in network mode.
        /// </summary>
        private void DetectDriverStatus(Object sender, ElapsedEventArgs e) {
            if (SelectedCommunicationMode == CommunicationMode.SerialPort) {
                List<string> oldSerialPortList = SerialPortList;
                SerialPortList = new List<string>(SerialPort.GetPortNames());
                string newSerialPort = SerialPortList.Where(t => !oldSerialPortList.Contains(t)).FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(newSerialPort)) {
                    SelectedSerialPort = newSerialPort;
                }
            }
        }

        /// <summary>
        /// Must run when the window closes, or the repeating timer keeps firing; OnClosingWindow
        /// calls it.
        /// </summary>
        public void StopDetectDriverStatus() {
            if (DetectDriverStatusTimer != null) {
                DetectDriverStatusTimer.Stop();
                DetectDriverStatusTimer.Dispose();
            }
        }

        private void Save() {
            if (!ValidCommunicationConfig()) return;
            RaiseCloseRequest(true);
        }

        private void Cancel() {
            RaiseCloseRequest(false);
        }

        private void OnClosingWindow() {
            StopDetectDriverStatus();
        }

        /// <summary>
        /// For serial mode only an empty port name is rejected. For network mode an empty IP or
        /// port gives one message; otherwise a port that is not an Int32, such as "80a", is
        /// rejected.
        /// </summary>
        private bool ValidCommunicationConfig() {
            string errorText = "";
            if (SelectedCommunicationMode == CommunicationMode.SerialPort) {
                if (string.IsNullOrEmpty(SelectedSerialPort)) {
                    errorText = Localization.LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_SERIALPORTCANNOTBEEMPTY");
                }
            } else if (SelectedCommunicationMode == CommunicationMode.Network) {
                if (string.IsNullOrEmpty(IPAddress) || string.IsNullOrEmpty(Port)) {
                    errorText = Localization.LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_IPORSERIALPORTCANNOTBEEMPTY");
                } else {
                    int port;
                    if (!Int32.TryParse(Port, out port)) {
                        errorText += Localization.LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_PORTNUMBERFORMATINCORRECT") + "\r\n";
                    }
                }
            }
            // Any collected text shows one error box and returns false, so Save keeps the window
            // open.
            if (!string.IsNullOrEmpty(errorText)) {
                ACalMessageBox.ShowError(Localization.LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE"), errorText);
                return false;
            }
            return true;
        }
    }
}
