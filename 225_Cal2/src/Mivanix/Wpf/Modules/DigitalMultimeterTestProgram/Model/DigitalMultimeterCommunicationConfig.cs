/*
 * Holds a multimeter's communication settings as bindable, serializable properties and turns them
 * into a CommunicationConfiguration object for the device layer. The constructor pre-fills a
 * serial setup of 9600 baud, 8 data bits, no parity and two stop bits. Every property setter goes
 * through SetPropertyValue, so bound views are notified of each change.
 */
using Cal2.Device.Communications;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DigitalMultimeterTestProgram.Model {
    [System.Serializable]
    public class DigitalMultimeterCommunicationConfig : SimpleViewModel {
        private int _CommModeID = 100;
        public int CommModeID {
            get {
                return _CommModeID;
            }
            set {
                SetPropertyValue(ref _CommModeID, value, () => CommModeID);
            }
        }

        private string _IPAddress;
        public string IPAddress {
            get {
                return _IPAddress;
            }
            set {
                SetPropertyValue(ref _IPAddress, value, () => IPAddress);
            }
        }

        private string _Port;
        public string Port {
            get {
                return _Port;
            }
            set {
                SetPropertyValue(ref _Port, value, () => Port);
            }
        }

        private string _SerialPort;
        public string SerialPort {
            get {
                return _SerialPort;
            }
            set {
                SetPropertyValue(ref _SerialPort, value, () => SerialPort);
            }
        }

        private SerialPortConfig _SerialPortConfig;
        public SerialPortConfig SerialPortConfig {
            get {
                return _SerialPortConfig;
            }
            set {
                SetPropertyValue(ref _SerialPortConfig, value, () => SerialPortConfig);
            }
        }

        private string _CommunicableModelId;
        public string CommunicableModelId {
            get {
                return _CommunicableModelId;
            }
            set {
                SetPropertyValue(ref _CommunicableModelId, value, () => CommunicableModelId);
            }
        }

        private string _GPIBAddress;
        public string GPIBAddress {
            get { return _GPIBAddress; }
            set { SetPropertyValue(ref _GPIBAddress, value, () => GPIBAddress); }
        }

        public DigitalMultimeterCommunicationConfig() {
            // The serial settings object is created here, so SerialPortConfig is non-null after
            // construction unless a caller later assigns null to it.
            SerialPortConfig = new SerialPortConfig();
            SerialPortConfig.Baudrate = 9600;
            SerialPortConfig.DataBits = 8;
            SerialPortConfig.StopBits = System.IO.Ports.StopBits.Two;
            SerialPortConfig.Parity = System.IO.Ports.Parity.None;
        }

        /// <summary>
        ///新的过度方案，得到一个给设备赋值的对象
        /// </summary>
        public CommunicationConfiguration GetCommunicationConfiguration() {
            // Copies six values into a new CommunicationConfiguration, and CommunicableModelId is
            // not one of them. SerialPortConfig is handed over as the same object, so later edits
            // made through this class also show up in the returned configuration.
            return new CommunicationConfiguration {
                CommunicationModeID = CommModeID,
                IPAddress = IPAddress,
                Port = this.Port,
                SerialPort = SerialPort,
                SerialPortConfig = this.SerialPortConfig,
                GPIBAddress = GPIBAddress
            };
        }
    }
}
