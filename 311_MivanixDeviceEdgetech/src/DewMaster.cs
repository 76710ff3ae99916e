/*
 * Wraps an Edgetech dew-point hygrometer communication object so the solution can read dew point,
 * temperature and relative humidity through its device interfaces. InitializeCommunication turns a
 * configuration into serial or socket settings. Open builds a new communication instance from
 * those settings and opens it. Each measurement reader calls GetCurrentData on that instance and
 * converts the fields into domain Temperature and Humidity values. The instance is null until Open
 * runs, so Open must come before any call that uses it. Many interface members return fixed
 * answers without device traffic.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.Exceptions;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.Edgetech;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;
using Cal2.Device.Communications;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using System.Collections.ObjectModel;
namespace Cal2.Device.Edgetech
{

    /// <summary>
    /// ISolutionDevice and IDevice members are implemented explicitly, so they are reachable only
    /// through an interface reference; the class calls them on itself through
    /// ISolutionDeviceInterface.
    /// </summary>
    [ConfigurableDeviceAttribute("6920")]
    public class DewMaster : ISolutionDevice, IDewpointMeter, ITemperatureReference, IHumidityReference, ITemperatureGauge, IHygroGauge
    {

        #region  ISolutionDevice

        /// <summary>
        /// Points at this same object, set in the constructor, so the class can use its own
        /// explicitly implemented CommSettings, Enabled, IsASyncReceived and DeviceCommInstance
        /// members.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        #region ISubDevices
        /// <summary>
        /// Null until a caller assigns it; the class only stores and returns the list.
        /// </summary>
        private List<ISolutionDevice> _ISubDevices;

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return _ISubDevices;
            }
            set
            {
                _ISubDevices = value;
            }
        }
        #endregion

        #region HostDevice
        private ISolutionDevice _HostDevice;

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return _HostDevice;
            }
            set
            {
                _HostDevice = value;
            }
        }
        #endregion

        /// <summary>
        /// Dereferences the communication instance, so Open must have run first or this throws.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        string ISolutionDevice.DeviceID
        {
            get { return "DewMaster"; }
        }

        /// <summary>
        /// Starts with an info object named "DewMaster"; a caller may replace it through the
        /// setter.
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("DewMaster");
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set
            {
                _DeviceInfo = value;
            }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        /// <summary>
        /// A new collection is built on every read, so anything added to a returned collection is
        /// not kept.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// The device code is the serial number reported by the communication instance, read under
        /// the shared lock.
        /// </summary>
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
                return "DewMaster";
            }

        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return "DewMaster";
            }
        }

        /// <summary>
        /// Returns true without contacting the device, as do LostTrouble, LockKeyboard, Reset,
        /// IsMeetTestRequirements and AsOneTypeOf.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(Base.DeviceInitializationArgument argument)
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

        private int _SyncReceiveInterval = 300;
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

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// Loads the serial settings stored under "DewMaster"; they replace the field's default
        /// instance and stay in use unless InitializeCommunication receives its own serial config.
        /// </summary>
        public DewMaster()
        {
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("DewMaster");
            ISolutionDeviceInterface = this;
        }

        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() {
            CommunicationMode.SerialPort,
            CommunicationMode.Network
        };

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Serial mode keeps the previously loaded serial config when none is supplied and records
        /// the device address. Network mode parses the IP and port text and allows four connect
        /// retries. Any exception is swallowed and CommSettings keeps its earlier value. For
        /// example, Port "abc" makes int.Parse throw, so on a fresh object CommSettings stays null
        /// and the next Open throws MissingCommSettingException.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    if (config.SerialPortConfig != null)
                    {
                        _SerialPortConfig = config.SerialPortConfig;
                    }
                    ((IDevice)this).SetDeviceAddress(config.DeviceAddress);
                    // Assigning through the interface stores the settings in _CommSettings, where
                    // Open reads them.
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    SocketCommSettings sc =new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                    sc.MaxConnectRetryCount = 4;
                    ISolutionDeviceInterface.CommSettings = sc;
                }
            }
            catch (Exception )
            {

            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(Base.DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IDevice
        /// <summary>
        /// Defaults to 255 until serial-mode InitializeCommunication sets the configured address.
        /// </summary>
        private int _DeviceAddress = 255;

        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            _DeviceAddress = deviceAddress;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }


        /// <summary>
        /// Shared by IsExist, the code and type queries and all measurement readers, so their
        /// exchanges with the instance do not overlap; Open, Close and Enabled do not take it.
        /// </summary>
        private object _lock = new object();

        private CommSettings _CommSettings;
        /// <summary>
        /// Null until the first Open, and replaced by a new object on every Open.
        /// </summary>
        protected Selbera.Comm.Devices.Edgetech.DewMaster _DeviceCommInstance = null;
        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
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

        /// <summary>
        /// Unlike Enabled, this checks for a missing instance and reports false before Open.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                if (_DeviceCommInstance == null)
                    return false;
                return _DeviceCommInstance.Connected;
            }
        }

        /// <summary>
        /// Reads and writes straight through the instance, so it needs Open to have run.
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Settings must be set first or this throws. Otherwise it closes any connected instance,
        /// creates a fresh one from the current settings with two retries, and returns that
        /// instance's Open result. Because the instance is rebuilt each time, settings changes take
        /// effect on the next Open. Any exception becomes false, and the new instance stays
        /// assigned even when opening fails.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new Selbera.Comm.Devices.Edgetech.DewMaster(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception)
            {
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {

        }

        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        #region Async
        /// <summary>
        /// This deivce support async or not
        /// </summary>
        private bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }

        #region [AsyncOrder]
        private bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }
        #endregion
        #endregion

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }


        /// <summary>
        /// Sets the flag before subscribing; the subscription goes through the communication
        /// instance, so Open must have run.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Returns early unless the device is enabled, async receiving is registered and no message
        /// is already being handled. Otherwise it sets the busy flag, and the finally block clears
        /// it again even if the try body throws.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled)
                return;
            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;
            try
            {
                _IsHandlingAsyncMessage = true;
            }
            catch (Exception )
            {
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }

        /// <summary>
        /// Removing a newly built delegate works because delegates compare equal by target object
        /// and method.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }

        /// <summary>
        /// Disposes only the inner CommInstance, and only when both it and the wrapper instance
        /// exist.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null && _DeviceCommInstance.CommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion IDevice

        #region IDewpointMeter
        /// <summary>
        /// A single GetCurrentData call under the lock supplies all three values, so they come from
        /// one reading. Values and units are copied unchanged; a dew point of -10.5 in the device's
        /// unit becomes Temperature(-10.5, that unit). A null reading gives null.
        /// </summary>
        DewDataInfo IDewpointMeter.GetDewDataInfo()
        {
            lock (_lock)
            {
                DeviceCurrentInfo info = _DeviceCommInstance.GetCurrentData();
                if (info != null)
                {
                    DewDataInfo ddi = new DewDataInfo();
                    ddi.DewPointTemperature = new Temperature(info.DewPointTemperature.Value, info.DewPointTemperature.Unit);
                    ddi.RelativeHumidity = new Humidity(info.RelativeHumidity.Value, info.RelativeHumidity.Unit);
                    ddi.CurrentTemperature = new Temperature(info.CurrentTemperature.Value, info.CurrentTemperature.Unit);
                    return ddi;
                }
                return null;
            }
        }
        #endregion

        private string MemoryStr = string.Empty;

        #region Temperature
        /// <summary>
        /// Fetches the full current record and keeps only CurrentTemperature; each call is a
        /// separate device request.
        /// </summary>
        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                DeviceCurrentInfo info = _DeviceCommInstance.GetCurrentData();
                if (info != null)
                {
                    return  new Temperature(info.CurrentTemperature.Value, info.CurrentTemperature.Unit);
                }
                return null;
            }
        }

        /// <summary>
        /// No range is known for this device, so callers receive the empty range.
        /// </summary>
        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return TemperatureRange.Empty;
        }

        /// <summary>
        /// Reports success without sending anything, so readings stay in whatever unit the device
        /// returns.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            return true;
        }
        #endregion

        #region Hygrometer
        /// <summary>
        /// Like GetTemperature, this takes one full reading and keeps only RelativeHumidity,
        /// returning null when the device gives no data.
        /// </summary>
        Humidity IHygroGauge.GetHumidity()
        {
            lock (_lock)
            {
                DeviceCurrentInfo info = _DeviceCommInstance.GetCurrentData();
                if (info != null)
                    return new Humidity(info.RelativeHumidity.Value, info.RelativeHumidity.Unit);
                return null;
            }
        }
        #endregion
    }
}
