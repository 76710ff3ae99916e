/*
 * Adapts a DSA3217 communication object to the framework's device interfaces, so the host can
 * treat it as a 16-channel pressure scanner. The host first calls InitializeCommunication to build
 * serial or socket settings. Open then creates a fresh DSA3217 object from those settings, and
 * most later hardware queries go through that object. Queries that talk to the device are
 * serialized on one lock object. Many interface members return fixed answers without contacting
 * the device. Close switches the second output off before it closes the link.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Linq;
using System.Threading;
using Cal2.Exceptions;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.MetrologyBase;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ScanivalveScanner;

namespace Cal2.Device.ScanivalveScanner
{
    /// <summary>
    /// Every interface member is implemented explicitly, so callers can reach them only through an
    /// interface-typed reference, never through a DSA3217Device variable.
    /// </summary>
    public class DSA3217Device : ISolutionDevice, IPressureScanner, IMeasuringCapability
    {
        #region Private Field

        /// <summary>
        /// Stays null until Open constructs it, so members that dereference it, such as Online,
        /// Enabled, IsExist and the device queries, need Open to have run first.
        /// </summary>
        private DSA3217 _DeviceCommInstance = null;
        private CommSettings _CommSettings;
        /// <summary>
        /// The constructor replaces this initial value with the configuration loaded under
        /// "DSA3217", and InitializeCommunication may replace it again.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Holds this instance typed as the interface, so InitializeCommunication can call the
        /// explicitly implemented CommSettings setter, which is not reachable through this
        /// directly.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Serializes command exchanges in the query members. Open, Close and Dispose do not take
        /// this lock.
        /// </summary>
        private object _lock = new object();

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("PSI9116");

        #region Args

        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;
        private int _SyncReceiveInterval = 300;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;

        #endregion

        private DeviceDataReceivedHandler _OnInstrumentComm;

        #endregion

        public DSA3217Device()
        {
            this.ISolutionDeviceInterface = this;
            // These stored baud rate, data bits, stop bits and parity values feed
            // SerialPortCommSettings unless InitializeCommunication receives its own serial
            // configuration.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("DSA3217");
        }

        #region IDevice 成员

        int IDevice.DeviceAddress
        {
            get { return 0; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        /// <summary>
        /// The address is discarded, which matches SupportDeviceAddress reporting false and
        /// DeviceAddress always returning 0.
        /// </summary>
        void IDevice.SetDeviceAddress(int deviceAddress) { }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return this._DeviceCommInstance; }
        }

        Selbera.Comm.Core.CommSettings IDevice.CommSettings
        {
            get
            {
                return _CommSettings;
            }
            set
            {
                _CommSettings = value;
            }
        }

        bool IDevice.Online
        {
            get
            {
                return this._DeviceCommInstance.Connected;
            }
        }

        bool IDevice.Enabled
        {
            get
            {
                return this._DeviceCommInstance.Enabled;
            }
            set
            {
                this._DeviceCommInstance.Enabled = value;
            }
        }

        bool IDevice.Open()
        {
            // Missing settings are the only failure that throws. InitializeCommunication or the
            // CommSettings setter must run before Open.
            if (((IDevice)this).CommSettings == null)
                throw new MissingCommSettingException("please set communication parameter before connecting");

            try
            {
                // The previous connection is closed before its reference is replaced, so it is not
                // left open once the field points at a new instance.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                // Each Open builds a new instance, so settings changed since the last Open take
                // effect.
                _DeviceCommInstance = new DSA3217(((IDevice)this).CommSettings);
                // The retry and idle-timeout policy is applied before Open, so it is already in
                // force for the first exchange.
                _DeviceCommInstance.RetryCount = 2;
                _DeviceCommInstance.Policy.ReceiveIdleTimeOut = 100;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // Any exception while constructing or opening is logged and turned into a false
                // result instead of being propagated.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose() { }

        void IDevice.Close()
        {
            // Close does nothing if Open never created an instance. The second-output command is
            // sent before Close, while the link is still up.
            if (_DeviceCommInstance != null)
            {
                _DeviceCommInstance.SetSecondOutStatus(false);
                this._DeviceCommInstance.Close();
            }
        }

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // This only records the request, and IsASyncReceived reports it.
            _IsASyncReceived = true;
        }

        private void CommInstance_DataReceived() { }

        void IDevice.UnRegisiterAsyncReceivedHandler() { }

        /// <summary>
        /// Only the transport held by the communication object is disposed, and no second-output
        /// command is sent. Call Close first if the output should be switched off.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (this._DeviceCommInstance != null)
                this._DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region IMeasuringCapability 接口

        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureScanner); }
        }

        #endregion

        #region ISolutionDevice 成员

        string ISolutionDevice.DeviceID
        {
            get { return "DSA3217"; }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return _ISubDevices;
            }
            set
            {
                this._ISubDevices = value;
            }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return this._HostDevice;
            }
            set
            {
                this._HostDevice = value;
            }
        }

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return this._DeviceCommInstance.IsExist();
            }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return this._DeviceInfo;
            }
            set
            {
                this._DeviceInfo = value;
            }
        }
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every read, so changes a caller makes to it are not
            // kept.
            get { return new DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "DSA 3721";
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> rep = this._DeviceCommInstance.GetVersion();
                // The version text is passed on only when the response is flagged correct and is
                // non-empty. Otherwise the result is string.Empty, never null.
                if (rep.IsCorrect && !string.IsNullOrEmpty(rep.Result))
                {
                    return rep.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Reports success without any device traffic. LockKeyboard, LostTrouble and Reset below
        /// behave the same way.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                return true;
            }
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                return true;
            }
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { this._OnInstrumentComm += value; }
            remove { this._OnInstrumentComm -= value; }
        }

        int ISolutionDevice.SyncReceiveInterval
        {
            get { return this._SyncReceiveInterval; }
            set { this._SyncReceiveInterval = value; }
        }

        void ISolutionDevice.StartPostbackData()
        { }

        void ISolutionDevice.StopDataRecieve()
        { }

        private Thread SyncDataUploadThread;

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// The same instance is returned on every read, so a caller that edits it changes what
        /// later reads report.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.SerialPort,
            CommunicationMode.Network
        };

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                return CommunicationMode.SerialPort;
            }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // The cases use pattern guards. Any mode other than SerialPort or Network leaves
            // CommSettings unchanged.
            switch (config.CommunicationMode)
            {
                case var mode when mode == CommunicationMode.SerialPort:
                    // The port name always comes from config.SerialPort. The line parameters come
                    // from config only when it supplies them, and otherwise from the last loaded
                    // configuration.
                    if (config.SerialPortConfig != null)
                    {
                        _SerialPortConfig = config.SerialPortConfig;
                    }

                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(
                                                     config.SerialPort
                                                   , _SerialPortConfig.Baudrate
                                                   , _SerialPortConfig.DataBits
                                                   , _SerialPortConfig.StopBits
                                                   , _SerialPortConfig.Parity);
                    break;

                case var mode when mode == CommunicationMode.Network:
                    // IPAddress.Parse and int.Parse throw on a malformed address or port, and the
                    // exception reaches the caller of InitializeCommunication.
                    ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);

                    break;
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // The comparison is by exact type, so any other type, including a related interface,
            // returns false.
            if (type == typeof(IPressureScanner))
                return true;

            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IPressureScanner 成员

        bool IPressureScanner.HasSolenoidValve
        {
            get { return false; }
        }

        int IPressureScanner.GetChannelCount()
        {
            // A fixed count; the device is not queried.
            return 16;
        }

        bool IPressureScanner.SetPressureUnit(Unit unit)
        {
            return true;
        }

        /// <summary>
        /// channelNumbers is not consulted. All channels are read in one call and numbered from 1
        /// in response order, so three readings become channels 1, 2 and 3.
        /// </summary>
        List<PressureScannerLiveData> IPressureScanner.GetPressure(List<int> channelNumbers)
        {
            lock (_lock)
            {
                var pressures = new List<PressureScannerLiveData>();

                var rep = _DeviceCommInstance.GetAllChannelPressure();
                // A null or empty response yields an empty list rather than an exception.
                if (rep != null && rep.Count > 0)
                {
                    int chno = 1;
                    foreach (var r in rep)
                    {
                        pressures.Add(new PressureScannerLiveData(chno, r.Data.ToACal()));
                        chno++;
                    }
                }

                return pressures;
            }
        }

        /// <summary>
        /// The valve state is accepted without sending anything, and GetCalibrationValveState
        /// always reports CLOSE.
        /// </summary>
        bool IPressureScanner.SetCalibrationValveState(PressureScannerCalibrationValveState state)
        {
            lock (_lock)
            {
                return true;
            }
        }

        PressureScannerCalibrationValveState IPressureScanner.GetCalibrationValveState()
        {
            lock (_lock)
            {
                return PressureScannerCalibrationValveState.CLOSE;
            }
        }

        PressureRange IPressureScanner.GetPushValvePressureRange()
        {
            lock (_lock)
            {
                var rep = _DeviceCommInstance.GetPushCalValvePressureRange();
                // The range is converted only when the response is correct and its result is
                // non-empty. Otherwise PressureRange.Empty is returned.
                if (rep.IsCorrect && !rep.Result.IsEmpty())
                {
                    return rep.Result.ToACal();
                }
                return PressureRange.Empty;
            }
        }

        List<PressureRange> IPressureScanner.GetPressureRange()
        {
            lock (_lock)
            {
                var rangeList = new List<PressureRange>();
                var rep = _DeviceCommInstance.GetPressureRange();
                // A failed or null response yields an empty list, and empty ranges within a good
                // response are skipped.
                if (rep.IsCorrect && rep.Result != null)
                {
                    foreach (var ranges in rep.Result)
                    {
                        if (!ranges.IsEmpty())
                            rangeList.Add(ranges.ToACal());
                    }
                }

                if (rangeList.Count > 0)
                {
                    // Distinct keeps the first occurrence of each range in order. It uses
                    // PressureRange's own Equals and GetHashCode, so duplicates are removed only
                    // as far as that equality treats them as equal.
                    rangeList = rangeList.Distinct().ToList();
                }

                return rangeList;
            }
        }

        PressureSensorType IPressureScanner.GetPressureType()
        {
            lock (_lock)
            {
                // A fixed answer; the sensor type is never read from the device.
                return PressureSensorType.Unknow;
            }
        }

        #endregion
    }
}
