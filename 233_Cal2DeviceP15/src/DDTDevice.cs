/*
 * Wraps one measuring instrument, reached through a communication library, behind the host's
 * interfaces for temperature and humidity gauges, channel sensors, a digital barometer,
 * atmospheric user calibration and USB driver installation. InitializeCommunication turns a
 * CommunicationConfiguration into CommSettings for USB, serial port, Bluetooth or network. Open
 * then builds a fresh comm-level device from those settings and connects it. Most interface
 * members send one request through _DeviceCommInstance while holding _lock, check IsCorrect and
 * map the reply into metrology types, returning null, Empty, false or an empty string when the
 * request fails. Calls must come in order: settings first, then Open, then any member that touches
 * the comm instance. The static converters turn stored sensor records into technical indicators
 * for the channel-sensor interface.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.MetrologyBase;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPC2;
using Selbera.Drivers.DriverInstaller;
using Cal2.Device.Communications;
using Selbera.Comm.Data.Common;
using System.Net;
using Cal2.Device.Base.DeviceInfo;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Exceptions;
using Cal2.Device.Base.ErrorMessage;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Device.P15
{
    /// <summary>
    /// Registers the class with the configurable-device attribute under the key shown. Every
    /// interface member is implemented explicitly, so callers reach the members only through the
    /// interface types.
    /// </summary>
    [ConfigurableDevice("6940")]
    public class DDTDevice : ISolutionDevice,
        ITemperatureReference, IHumidityReference, IInstallDriver, ITemperatureGauge, IHygroGauge,IChannelTemperatureSensor,
        IDigitalBarometer, IATMUserCalibration
    {
        #region Field
        /// <summary>
        /// Holds this same object typed as ISolutionDevice, because explicit implementations such
        /// as CommSettings and Enabled can only be reached through an interface-typed reference.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Backing field for DriverInstaller, left null until a driver member first needs it.
        /// </summary>
        private USBDriverInstaller _DriverInstaller;
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                // Built lazily on first access and then reused, so every IInstallDriver call
                // shares one installer.
                if (_DriverInstaller == null)
                    _DriverInstaller = new USBDriverInstaller("DDT");
                return _DriverInstaller;
            }
        }
        /// <summary>
        /// Backs IDevice.CommSettings. It stays null until InitializeCommunication succeeds or a
        /// caller assigns it, and Open throws while it is null.
        /// </summary>
        private CommSettings _CommSettings = null;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        /// <summary>
        /// Serialises request/response exchanges: most members hold this lock around their call on
        /// _DeviceCommInstance, so two requests from different threads do not overlap on the link.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Stays null until the first Open and is replaced by a new instance on each Open, so
        /// members that dereference it need Open to have run first.
        /// </summary>
        protected Selbera.Comm.Devices.DDTDevice _DeviceCommInstance = null;
        /// <summary>
        /// The constructor replaces this default with the loaded config, and a serial-port
        /// InitializeCommunication may replace it again with the caller's config.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// SupportCommModes returns this same collection instance each time, so changes a caller
        /// makes to it are seen by later callers.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.USB,
            CommunicationMode.Bluetooth,
            CommunicationMode.SerialPort,
            CommunicationMode.Network
        };
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("DDTDevice");
        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler; the
        /// data-received handler ignores events while it is false.
        /// </summary>
        private bool _IsASyncReceived = false;
        /// <summary>
        /// Re-entry guard for the data-received handler, set while a notification is being handled.
        /// </summary>
        private bool _IsHandlingAsyncMessage = false;
        /// <summary>
        /// Only stored and returned through SyncReceiveInterval; no shown member reads it
        /// otherwise.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        /// <summary>
        /// DeviceAddress always reports this value, because SetDeviceAddress has an empty body and
        /// SupportDeviceAddress is false.
        /// </summary>
        private int _DeviceAddress = 255;
        private string MemoryStr = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Loads the serial-port defaults under a fixed key, so a serial connection works even when
        /// the caller's config has no SerialPortConfig.
        /// </summary>
        public DDTDevice()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("P15");
        }
        #endregion

        #region Implement ISolutionDevice

        string ISolutionDevice.DeviceID
        {
            get { return "DDT"; }
        }
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.USB; }
        }
        /// <summary>
        /// Needs an opened comm instance; the answer comes from the comm device itself.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (this._lock)
            {
                return this._DeviceCommInstance.IsExist();
            }
        }
        /// <summary>
        /// Any exception, such as bad hex in Vid or Pid, a malformed MAC, IP address or port, is
        /// logged and swallowed, so the previous CommSettings stays in place and the caller gets no
        /// error. A mode outside the four handled also leaves the settings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                // Vid and Pid are parsed as base-16 text, for example "1A2B" becomes 6699; a value
                // above FFFF overflows UInt16 and is caught below.
                if (config.CommunicationMode == CommunicationMode.USB)
                {
                    //VIDPID
                    ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.UsbCommSettings(Convert.ToUInt16(config.Vid, 16), Convert.ToUInt16(config.Pid, 16), config.Location);
                }
                else if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    //set the serialport config
                    if (config.SerialPortConfig != null)
                    {
                        // The caller's config overrides the loaded defaults and stays in the
                        // field, so later serial initialisations without a config reuse it.
                        _SerialPortConfig = config.SerialPortConfig;
                    }

                    ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.SerialPortCommSettings(config.SerialPort,
                        _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits,
                        _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                }
                else if (config.CommunicationMode == CommunicationMode.Bluetooth)
                {
                    // IsBLEDevice false selects BLECommSettings with WorkMode BLE. True selects
                    // BLEDCommSettings over config.BLEDSerialPort with WorkMode BLE_ANDROIDSERIAL.
                    // Both branches pass the same two fixed identifier strings and AdvVersion.
                    if (!config.IsBLEDevice)//Bluetooth
                    {
                        // The MAC text loses its colons and is parsed as hex, for example
                        // "00:00:00:00:01:0A" gives "00000000010A", which is 266.
                        var commSetting = new BLECommSettings(
                            ulong.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber),
                            "af661820-d14a-4b21-90f8-54d58f8614f0",
                            "1b6b9415-ff0d-47c2-9444-a5032f727b2d",
                            config.AdvVersion);
                        commSetting.WorkMode = CommMode.BLE;
                        ISolutionDeviceInterface.CommSettings = commSetting;
                    }
                    else//Andriod Bluetooth
                    {
                        var commSetting = new BLEDCommSettings(config.BLEDSerialPort,
                            ulong.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber),
                            "af661820-d14a-4b21-90f8-54d58f8614f0",
                            "1b6b9415-ff0d-47c2-9444-a5032f727b2d",
                            config.AdvVersion
                            );
                        commSetting.WorkMode = CommMode.BLE_ANDROIDSERIAL;
                        ISolutionDeviceInterface.CommSettings = commSetting;
                    }
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // IPAddress.Parse and int.Parse throw on malformed text, which the catch below
                    // logs.
                    var commSetting = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                    // The network connection is retried up to four times.
                    commSetting.MaxConnectRetryCount = 4;
                    ISolutionDeviceInterface.CommSettings = commSetting;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        /// <summary>
        /// The missing-settings check sits outside the try, so MissingCommSettingException reaches
        /// the caller, while any failure after it is logged and reported as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (((IDevice)ISolutionDeviceInterface).CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // An existing connected instance is closed before it is replaced, so its link is
                // released before the new one is opened.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                // A new comm device is built from the current _CommSettings on every Open, so
                // settings changed since the last Open take effect here.
                _DeviceCommInstance = new Selbera.Comm.Devices.DDTDevice(_CommSettings);
                // Only the two Bluetooth work modes get their own receive-idle and request
                // timeouts; other modes keep the new instance's policy defaults.
                if (_DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.BLE || _DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.BLE_ANDROIDSERIAL)
                {
                    _DeviceCommInstance.Policy.ReceiveIdleTimeOut = 500;
                    _DeviceCommInstance.Policy.RequestTimeOut = 2000;
                }
                // The retry count is set for every mode before opening.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }
        void IDisposable.Dispose()
        {
            _DeviceCommInstance.CommInstance.Dispose();
        }
        /// <summary>
        /// This device never hosts sub-devices, whatever ID is asked for.
        /// </summary>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }
        CommSettings IDevice.CommSettings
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
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }
        /// <summary>
        /// Returns whatever GetSN yields, with no success check of the kind the other query members
        /// make.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }
        /// <summary>
        /// Reports false before the first Open, when no comm instance exists yet.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                if (_DeviceCommInstance == null)
                    return false;
                else
                    return _DeviceCommInstance.Connected;
            }
        }
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }
        /// <summary>
        /// HasError is always false here.
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on each read, so nothing added to it stays for the next
            // caller.
            get { return new DeviceErrorMessageCollection(1); }
        }
        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return _SyncReceiveInterval;
            }
            set
            {
                _SyncReceiveInterval = value;
            }
        }

        int IDevice.DeviceAddress
        {
            get
            {
                return _DeviceAddress;
            }
        }

        bool IDevice.SupportDeviceAddress
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// whether the device support config device's USB location.
        /// </summary>
        bool IDevice.SupportConfigUsbLocation
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Passes reads and writes straight to the comm instance, so it needs Open to have run
        /// first.
        /// </summary>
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

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }
        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }
        private DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }
        /// <summary>
        /// Matches by simple interface name through GetInterface, for example typeof(IHygroGauge)
        /// gives "IHygroGauge", which this class implements, so the result is true. A class type
        /// gives false, because GetInterface searches only interfaces.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == null)
                return false;
            else
                return this.GetType().GetInterface(type.Name) != null;
        }
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                // Returns an empty string when the request fails.
                var result = _DeviceCommInstance.GetDevType();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                // Returns an empty string when the request fails.
                var result = _DeviceCommInstance.GetVersion();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Forwards to the protected virtual method, so derived classes can change initialisation
        /// by overriding it.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return InitializeDevice(argument);
        }
        /// <summary>
        /// Returns true for any argument.
        /// </summary>
        protected virtual bool InitializeDevice(DeviceInitializationArgument argument)
        {
            if (argument.ContainInterface(typeof(ITemperatureController)))
            {
                
            }
            return true;
        }
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // isLock true sends the Closed state and false sends Opened; the request's success
                // becomes the return value.
                var result = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Closed : OpenCloseState.Opened);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }
        void IDevice.OnBeforeClose()
        {
        }
        /// <summary>
        /// The flag is set before the handler is attached, so the first event after subscription
        /// already passes the flag check in CommInstance_DataReceived.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            this._IsASyncReceived = true;
            ((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }
        /// <summary>
        /// Returns at once unless the device is enabled, async receiving is registered and no other
        /// notification is being handled. The finally clears the handling flag even if the body
        /// throws.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!((IDevice)ISolutionDeviceInterface).Enabled)
                return;
            if (!((IDevice)ISolutionDeviceInterface).IsASyncReceived)
                return;
            if (((IDevice)ISolutionDeviceInterface).IsHandlingAsyncMessage)
                return;
            try
            {
                this._IsHandlingAsyncMessage = true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                this._IsHandlingAsyncMessage = false;
            }
        }
        /// <summary>
        /// Detaches the handler before clearing the flag.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            this._IsASyncReceived = false;
        }
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                // The reply's IsCorrect decides the result.
                var result = _DeviceCommInstance.Reset();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        void IDevice.SetDeviceAddress(int deviceAddress)
        {

        }
        /// <summary>
        /// Takes the lock and returns without sending anything.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
            }
        }
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
            }

        }
        #endregion

        #region Implement IHygroGauge

        /// <summary>
        /// Returns null when the measurement request fails.
        /// </summary>
        Humidity IHygroGauge.GetHumidity()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetMeasureValue();
                if (result.IsCorrect)
                {
                    // Channel A is used unless its unit is unknown, in which case channel B is
                    // taken. Channel B is returned even if its unit is also unknown.
                    Humidity h = new Humidity(result.Result.HumidityA.Value, result.Result.HumidityA.Unit);
                    if (h.Unit == Unit.unknown)
                        h = new Humidity(result.Result.HumidityB.Value, result.Result.HumidityB.Unit);
                    return h;
                }
            }
            return null;
        }
        #endregion

        #region Implement IInstallDriver

        /// <summary>
        /// The driver members delegate to the lazily created installer.
        /// </summary>
        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return DriverInstaller.GetDeviceStatus();
        }
        bool IInstallDriver.EnableAutoInstallDriver
        {
            get
            {
                return true;
            }
        }
        bool IInstallDriver.AutoInstallDriver()
        {
            return DriverInstaller.AutoInstallDriver();
        }
        void IInstallDriver.ManualInstallDriver()
        {
            DriverInstaller.ManualInstallDriver();
        }
        #endregion

        #region Implement ITemperatureGauge

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }
        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // No range is reported; callers receive TemperatureRange.Empty.
            return TemperatureRange.Empty;
        }
        /// <summary>
        /// Returns null when the measurement request fails.
        /// </summary>
        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetMeasureValue();
                if (result.IsCorrect)
                {
                    // The RTD reading is used unless its measure item is Closed, in which case the
                    // thermocouple reading is returned.
                    if (result.Result.RTDMeasureResult.DDTMeasureItem != MeasureItem.Closed)
                    {
                        return new Temperature(result.Result.RTDMeasureResult.TempValueAndUnit.Value, result.Result.RTDMeasureResult.TempValueAndUnit.Unit);
                    }
                    else
                    {
                        return new Temperature(result.Result.TCMeasureResult.ValueAndUnit.Value, result.Result.TCMeasureResult.ValueAndUnit.Unit);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Accepts any unit and reports success without contacting the device.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            return true;
        }
        #endregion

        #region IChannelTemperatureSensor
        /// <summary>
        /// Starts true and is only stored and returned here.
        /// </summary>
        private bool _IsSetChannelProfile = true;
        bool IChannelTemperatureSensor.IsSetChannelProfile
        {
            get { return _IsSetChannelProfile; }
            set { _IsSetChannelProfile = value; }
        }
        /// <summary>
        /// Tries the channel sensor info first and falls back to the smart-sensor info, returning
        /// null only if both requests fail. This method calls the comm instance without taking
        /// _lock.
        /// </summary>
        List<TemperatureSensorInfo> IChannelTemperatureSensor.GetTemperatureSensorInfo()
        {
            var result = _DeviceCommInstance.GetChannelSensorInfo();
            if (result.IsCorrect)
            {
                return ConvertSensorInfos( result.Result );
            }
            else 
            {
                result = _DeviceCommInstance.GetChannelSmartSensorInfo();
                if (result.IsCorrect)
                {
                    return ConvertSensorInfos( result.Result );
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Records the converter rejects are dropped, so the result can be shorter than the input,
        /// or empty, but is never null for a non-null input.
        /// </summary>
        public static List<TemperatureSensorInfo> ConvertSensorInfos(List<TemperatureSensorInfoData> xmasSensors)
        {
            List<TemperatureSensorInfo> sensors = new List<TemperatureSensorInfo>();
            foreach (var xmasSensor in xmasSensors)
            {
                var sensor = ConvertSensorInfo(xmasSensor);
                if(sensor==null)continue;
                sensors.Add(sensor);
            }
            return sensors;
        }
        /// <summary>
        /// Convert DPC2 TemperatureSensorInfo To Cal20
        /// </summary>
        public static TemperatureSensorInfo  ConvertSensorInfo(TemperatureSensorInfoData  xmasSensor)
        {
            // Common fields are copied before the type dispatch, and each handled branch later
            // overwrites Name with the record's own name.
            TemperatureSensorInfo sensor = new TemperatureSensorInfo();
            var xmasTemperatureSensorInfo = xmasSensor.Base64Data;
            sensor.ChannelName = xmasSensor.ChannelName;
            sensor.CalDate = xmasTemperatureSensorInfo.CalibrateDate;
            sensor.DueDate = xmasTemperatureSensorInfo.NextCalDate;
            sensor.SerialNumber = xmasSensor.SerialNumber;
            sensor.Name = xmasSensor.Name;
            Guid guid;
            // Id is set only when ID parses as a GUID and is written in "N" form, for example
            // "00000000-0000-0000-0000-000000000001" becomes "00000000000000000000000000000001";
            // otherwise Id keeps its default.
            if (Guid.TryParse(xmasSensor.ID, out guid))
            {
                sensor.Id = guid.ToString("N");
            }

            #region  DPC2.TemperatureSensorInfoType.StandardTC        : Convert
            if (xmasTemperatureSensorInfo is TCSStandardSensor)
            {
                TCSStandardSensor xmasStandard = xmasTemperatureSensorInfo as TCSStandardSensor;
                STCTechnicalIndicator technicalIndicator = new STCTechnicalIndicator();
                // Standard thermocouples with NIST parameters are rejected.
                if (xmasStandard.ParamType == StandardTCType.NIST)
                    return null;
                try
                {
                    // Parameters are read by position: index 0 is zinc, index 1 is aluminium for
                    // NBS and antimony otherwise (the other is set to 0), index 2 is copper. Fewer
                    // than three entries, or a record that fails the cast, throws and is caught,
                    // so the method returns null.
                    var sensorParameter = ((TCStandardSensor)xmasStandard).SensorParameter.ToList();
                    technicalIndicator.Zinc = sensorParameter[0].Value;
                    technicalIndicator.Aluminum = xmasStandard.ParamType == StandardTCType.NBS ? sensorParameter[1].Value : 0;
                    technicalIndicator.Antimony = xmasStandard.ParamType == StandardTCType.NBS ? 0 : sensorParameter[1].Value;
                    technicalIndicator.Copper = sensorParameter[2].Value;
                }
                catch
                {
                    return null;
                }
                // This sits outside the try, so an exception from Unit.Parse or the range
                // constructor reaches the caller instead of becoming null. The same holds in every
                // branch.
                technicalIndicator.Range = new TemperatureRange(xmasSensor.Base64Data.TMin, xmasSensor.Base64Data.TMax,
                    Unit.Parse(xmasSensor.Base64Data.TemperatureUnitId));
                technicalIndicator.InterfaceID = typeof(ISThermocouple).Name;

                sensor.TechnicalIndicator = technicalIndicator;
                // IsSmartSensor is taken from the record's read-only flag, set through the
                // indicator just assigned.
                sensor.TechnicalIndicator.IsSmartSensor = xmasSensor.Base64Data.IsReadOnly;
                sensor.Name = xmasStandard.Name;
                return sensor;
            }
            #endregion

            #region  DPC2.TemperatureSensorInfoType.StandardBTC        : Convert
            else if (xmasTemperatureSensorInfo is TCBStandardSensor)
            {
                TCBStandardSensor xmasStandard = xmasTemperatureSensorInfo as TCBStandardSensor;
                BTCTechnicalIndicator technicalIndicator = new BTCTechnicalIndicator();
                try
                {
                    // Five positional coefficients map to C1100 through C1500; a list shorter than
                    // five throws and makes the method return null.
                    var sensorParameter = ((TCStandardSensor)xmasStandard).SensorParameter.ToList();
                    technicalIndicator.C1100 = sensorParameter[0].Value;
                    technicalIndicator.C1200 = sensorParameter[1].Value;
                    technicalIndicator.C1300 = sensorParameter[2].Value;
                    technicalIndicator.C1400 = sensorParameter[3].Value;
                    technicalIndicator.C1500 = sensorParameter[4].Value;
                }
                catch
                {
                    return null;
                }
                technicalIndicator.Range = new TemperatureRange(xmasSensor.Base64Data.TMin, xmasSensor.Base64Data.TMax,
                    Unit.Parse(xmasSensor.Base64Data.TemperatureUnitId));
                technicalIndicator.InterfaceID = typeof(ISThermocouple).Name;

                sensor.TechnicalIndicator = technicalIndicator;
                sensor.TechnicalIndicator.IsSmartSensor = xmasSensor.Base64Data.IsReadOnly;
                sensor.Name = xmasStandard.Name;
                return sensor;
            }
            #endregion

            #region  DPC2.TemperatureSensorInfoType.SPRT               : Convert
            else if (xmasTemperatureSensorInfo is SPRTSensor)
            {
                SPRTSensor xmasSPRT = xmasTemperatureSensorInfo as SPRTSensor;
                SPRTTechnicalIndicator technicalIndicator = new SPRTTechnicalIndicator();
                try
                {
                    technicalIndicator.a = xmasSPRT.a;
                    technicalIndicator.a4 = xmasSPRT.a4;
                    technicalIndicator.b = xmasSPRT.b;
                    technicalIndicator.b4 = xmasSPRT.b4;
                    technicalIndicator.c = xmasSPRT.c;
                    technicalIndicator.d = xmasSPRT.d;
                    technicalIndicator.Rtp = xmasSPRT.Rtp;
                    technicalIndicator.W660_323 = xmasSPRT.W660_323;
                    technicalIndicator.LRType = SPRT_LR_Type.Undefined;
                    SPRT_LR_Type sprtLR;
                    // The device enum is matched by name. If that name is missing from
                    // SPRT_LR_Type, LRType stays Undefined. A value with no name prints as a
                    // number such as "7", which TryParse accepts, so IsDefined is what rejects it.
                    if (Enum.TryParse(xmasSPRT.LRType.ToString(), out sprtLR))
                    {
                        if (Enum.IsDefined(typeof(SPRT_LR_Type), sprtLR))
                            technicalIndicator.LRType = sprtLR;
                    }
                    technicalIndicator.HRType = SPRT_HR_Type.Undefined;
                    SPRT_HR_Type sprtHR;
                    // HRType is mapped the same way, defaulting to Undefined.
                    if (Enum.TryParse(xmasSPRT.HRType.ToString(), out sprtHR))
                    {
                        if (Enum.IsDefined(typeof(SPRT_HR_Type), sprtHR))
                            technicalIndicator.HRType = sprtHR;
                    }
                }
                catch
                {
                    return null;
                }
                technicalIndicator.Range = new TemperatureRange(xmasSensor.Base64Data.TMin, xmasSensor.Base64Data.TMax,
                    Unit.Parse(xmasSensor.Base64Data.TemperatureUnitId));
                technicalIndicator.InterfaceID = typeof(ISThermocouple).Name;

                sensor.TechnicalIndicator = technicalIndicator;
                sensor.TechnicalIndicator.IsSmartSensor = xmasSensor.Base64Data.IsReadOnly;
                sensor.Name = xmasSPRT.Name;
                return sensor;
            }
            #endregion

            #region  DPC2.TemperatureSensorInfoType.CVD                : Convert
            else if (xmasTemperatureSensorInfo is RTDCVDSensor)
            {
                RTDCVDSensor xmasCVD = xmasTemperatureSensorInfo as RTDCVDSensor;
                RTDTechnicalIndicator technicalIndicator = new RTDTechnicalIndicator();
                try
                {
                    // R0 and the A, B, C coefficients are copied as they are, and the indicator is
                    // tagged with the ICVDSensor interface name.
                    technicalIndicator.R0 = xmasCVD.R0;
                    technicalIndicator.a = xmasCVD.A;
                    technicalIndicator.b = xmasCVD.B;
                    technicalIndicator.c = xmasCVD.C;                    
                }
                catch
                {
                    return null;
                }
                technicalIndicator.Range = new TemperatureRange(xmasSensor.Base64Data.TMin, xmasSensor.Base64Data.TMax,
                    Unit.Parse(xmasSensor.Base64Data.TemperatureUnitId));
                technicalIndicator.InterfaceID = typeof(ICVDSensor).Name;

                sensor.TechnicalIndicator = technicalIndicator;
                sensor.TechnicalIndicator.IsSmartSensor = xmasSensor.Base64Data.IsReadOnly;
                sensor.Name = xmasCVD.Name;
                return sensor;
            }
            #endregion
            else 
            {
                // Any other record type is skipped, and ConvertSensorInfos drops it from the list.
                return null;
            }
        }
        #endregion

        #region Implement IDigitalBarometer
        /// <summary>
        /// Reports presence only when the request succeeds and the state is Online; a failed
        /// request counts as absent.
        /// </summary>
        bool IDigitalBarometer.IsExist()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetBMPOnlineState();
                return result.IsCorrect && result.Result == OnOFFLineState.Online;
            }
        }
        /// <summary>
        /// Reports success without contacting the device.
        /// </summary>
        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (_lock)
            {
                return true;
            }
        }

        string IDigitalBarometer.GetSerialNumber()
        {
            lock(_lock)
            {
                // Returns an empty string when the request fails.
                var result = _DeviceCommInstance.GetDiagnosticBarosensorSN();
                if (result.IsCorrect)
                    return result.Result;
                return string.Empty;
            }
        }

        /// <summary>
        /// Always returns an empty model string.
        /// </summary>
        string IDigitalBarometer.GetModel()
        {
            lock (_lock)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Accepts any unit string and reports success without contacting the device.
        /// </summary>
        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (_lock)
            {
                return true;
            }
        }

        MetrologyBase.Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (_lock)
            {
                // The unit's display text is passed as the pressure unit; Pressure.Empty is
                // returned on failure.
                var result = _DeviceCommInstance.GetDiagnosticBarosensor ();
                if (result.IsCorrect)
                {
                    return new MetrologyBase.Pressure(result.Result.Value, result.Result.Unit.Display );
                }
                return MetrologyBase.Pressure.Empty;
            }
        }

        MetrologyBase.PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (_lock)
            {
                // The lower and upper bounds share one unit display string; PressureRange.Empty is
                // returned on failure.
                var result = _DeviceCommInstance.GetDiagnosticBarosensorRange();
                if (result.IsCorrect)
                {
                    return new MetrologyBase.PressureRange(
                        result.Result.LowerValue,
                        result.Result.UpperValue,
                        result.Result.Unit.Display);
                }
                return MetrologyBase.PressureRange.Empty;
            }
        }

        #endregion

        #region Implement IATMUserCalibration
        /// <summary>
        /// Both calibration types are always reported as supported.
        /// </summary>
        List<ATMCalibrationType> IATMUserCalibration.GetSupportedCalibrationType()
        {
            return new List<ATMCalibrationType>()
            {
                ATMCalibrationType.MultiPoint,
                ATMCalibrationType.SinglePoint,
            };
        }

        /// <summary>
        /// Only a null Result triggers the single-point fallback; IsCorrect is not consulted. The
        /// method returns null when neither read yields any points.
        /// </summary>
        PressureCalibrationData IATMUserCalibration.GetCalibraionData()
        {
            lock (_lock)
            {
                // 优先读取 Multi Point
                var data = _DeviceCommInstance.GetATMUserCalibrationData(ATMCalType.Multi2pt).Result;
                if (data == null)
                {
                    // Multi Point 如果读取不到，那么再读取 Single Point
                    data = _DeviceCommInstance.GetATMUserCalibrationData(ATMCalType.SP10pt).Result;
                }
                if (data != null && data.CalDatas!=null && data.CalDatas.Count>0)
                {
                    var rc = new PressureCalibrationData();
                    rc.CalibrationDate = data.CalDate;
                    rc.Datas = new ObservableCollection<PressureCalibrationPointData>();
                    // Each point keeps the device's index, and its unit comes from the reference
                    // pressure's display text, which applies to both values.
                    for (int i = 0; i < data.CalDatas.Count; i++)
                    {
                        var item = data.CalDatas[i];
                        rc.Datas.Add(new PressureCalibrationPointData()
                        {
                            Index = item.Index,
                            ReferenceValue = item.ReferencePressure.Value,
                            ActualValue = item.ActualPressure.Value,
                            StrUnit = item.ReferencePressure.Unit.Display
                        });
                    }
                    return rc;
                }
                return null;
            }
        }

        /// <summary>
        /// The reply must hold exactly two values: index 0 is returned for MultiPoint and index 1
        /// for SinglePoint, both in kPa. For example, a reply of [101.2, 101.3] with SinglePoint
        /// gives 101.3 kPa. Any other reply or type gives Pressure.Empty.
        /// </summary>
        MetrologyBase.Pressure IATMUserCalibration.GetOriginalValue(ATMCalibrationType type)
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetBMPOrgValue();
                if (result.IsCorrect && result.Result != null && result.Result.Count == 2)
                {
                    if (type == ATMCalibrationType.MultiPoint)
                    {
                        return new MetrologyBase.Pressure(result.Result[0], "kPa");
                    }
                    else if (type == ATMCalibrationType.SinglePoint)
                    {
                        return new MetrologyBase.Pressure(result.Result[1], "kPa");
                    }
                }
                return MetrologyBase.Pressure.Empty;
            }
        }

        List<MetrologyBase.PressureCalibrationPointData> IATMUserCalibration.GetDefaultCalibrationPoints(ATMCalibrationType type)
        {
            // MultiPoint proposes 60 and 110 kPa, SinglePoint proposes 110 kPa, and any other type
            // gets an empty list.
            if (type == ATMCalibrationType.MultiPoint)
            {
                return new List<MetrologyBase.PressureCalibrationPointData>() 
                {
                     new MetrologyBase.PressureCalibrationPointData  () { Index  = 1, SetPointValue = 60, ReferenceValue  = 60, StrUnit  = "kPa"},
                     new MetrologyBase.PressureCalibrationPointData  () { Index  = 2, SetPointValue = 110, ReferenceValue  = 110, StrUnit  = "kPa"},
                };
            }
            else if (type == ATMCalibrationType.SinglePoint)
            {
                return new List<MetrologyBase.PressureCalibrationPointData>() 
                {
                    new MetrologyBase.PressureCalibrationPointData  () { Index  = 1, SetPointValue = 110, ReferenceValue  = 110, StrUnit  = "kPa"},
                };
            }
            return new List<MetrologyBase.PressureCalibrationPointData>();
        }

        /// <summary>
        /// Null data or an empty point list returns false without touching the device. Otherwise
        /// the stored calibration is restored first, with its result ignored, and the new data is
        /// written.
        /// </summary>
        bool IATMUserCalibration.SetCalibrationData(MetrologyBase.PressureCalibrationData calData)
        {
            lock (_lock)
            {
                if (calData != null && calData.Datas != null && calData.Datas.Count > 0)
                {
                    // Restore
                    _DeviceCommInstance.RestoreATMUserCalibrationData();

                    // Set
                    var data = new UserCalibrationData();
                    // With no calibration date given, the current local time is used.
                    if (calData.CalibrationDate.HasValue)
                        data.CalDate = calData.CalibrationDate.Value;
                    else
                        data.CalDate = DateTime.Now;
                    data.CalDatas = new List<UserCalibrationPoint>();
                    for (int i = 0; i < calData.Datas.Count; i++)
                    {
                        var item = calData.Datas[i];
                        // Points missing either value are skipped, but Index still follows the
                        // input position. For example, three items whose second lacks ActualValue
                        // are sent as indices 1 and 3. If every point is skipped, an empty list is
                        // still sent.
                        if (item.ReferenceValue.HasValue && item.ActualValue.HasValue)
                        {
                            data.CalDatas.Add(new UserCalibrationPoint()
                            {
                                Index = i + 1,
                                ReferencePressure = new Selbera.Domain.Mechanics.Pressure(item.ReferenceValue.Value, Unit.Parse(item.StrUnit)),
                                ActualPressure = new Selbera.Domain.Mechanics.Pressure(item.ActualValue.Value, Unit.Parse(item.StrUnit)),
                            });
                        }
                    }
                    // The write's IsCorrect is the return value.
                    return _DeviceCommInstance.SetATMUserCalibrationData(data).IsCorrect;
                }
                return false;
            }
        }

        bool IATMUserCalibration.RestoreCalibrationData()
        {
            lock (_lock)
            {
                // Returns whether the device accepted the restore request.
                return _DeviceCommInstance.RestoreATMUserCalibrationData().IsCorrect;
            }
        }
        #endregion
    }
}
