/*
 * Connects the Cal2 device framework to a Michell401 dewpoint meter on a serial port and passes on
 * its temperature, relative humidity and dew point readings through several Cal2 interfaces.
 * InitializeCommunication builds the serial CommSettings. Open then uses those settings to create
 * the Selbera.Comm.Devices.Michell.Michell401 instance. The reading methods query that instance
 * under _lock and copy each value and unit into Cal2 metrology types. Because _DeviceCommInstance
 * stays null until Open succeeds, calls must go in this order: settings first, then Open, then
 * readings, Enabled, Close or Dispose. In test mode the hardware is skipped entirely and random
 * values are returned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Security.Cryptography;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using System.Collections.ObjectModel;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.Device.Interfaces.Temperatures;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.Michell;
using Cal2.Exceptions;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Humiditys;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Selbera.Comm.Devices;
using Cal2;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using Humidity = Cal2.MetrologyBase.Humiditys.Humidity;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Device.Michell
{
    /// <summary>
    /// Every interface member is implemented explicitly, so callers, and this class itself, can
    /// reach those members only through an interface-typed reference.
    /// </summary>
    [ConfigurableDevice("6920")]
    public class Michell401 : ISolutionDevice, IDewpointMeter, ITemperatureReference, IHumidityReference, ITemperatureGauge,IHygroGauge
    {
        /// <summary>
        /// This holds the same object typed as ISolutionDevice, so the class can call its own
        /// explicitly implemented members such as CommSettings, Enabled and DeviceCommInstance.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private Thread SyncDataUploadThread;
        

        public Michell401()
        {
            // The "Michell401" serial settings loaded here supply baud rate, data bits, stop bits
            // and parity in InitializeCommunication, unless the caller's configuration carries its
            // own.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Michell401");
            ISolutionDeviceInterface = this;
            // Only test mode creates the Random, seeded from four cryptographic bytes so that
            // simulated readings differ between runs; outside test mode ran stays null, and only
            // test-mode branches read it.
            if (SystemTestDevice.IsTestMode)
            {
                RNGCryptoServiceProvider rNGCryptoService = new RNGCryptoServiceProvider();
                byte[] rndBytes = new byte[4];
                rNGCryptoService.GetBytes(rndBytes);
                int seed = BitConverter.ToInt32(rndBytes, 0);
                ran = new Random(seed);
            }
        }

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
        /// <summary>
        /// Outside test mode this delegates to the comm instance, so it needs a prior successful
        /// Open.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                    return true;
                else
                    return _DeviceCommInstance.IsExist();
            }

        }
        string ISolutionDevice.DeviceID
        {
            get { return "Michell401"; }
        }
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return _DeviceInfo;
            }
            set
            {
                _DeviceInfo = value;
            }
        }
        /// <summary>
        /// Always reports no error.
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }
        /// <summary>
        /// A fresh collection is built on every read, so nothing a caller adds to it is kept.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                DeviceErrorMessageCollection msgs = new DeviceErrorMessageCollection(1);
                return msgs;
            }
        }
        /// <summary>
        /// Reads the serial number from the instrument; test mode returns an empty string without
        /// touching hardware.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                    return string.Empty;
                else return _DeviceCommInstance.GetSN();
            }
        }
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "Michell401";
            }
        }
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return "Michell401";
            }
        }
        /// <summary>
        /// This and the other members that return a constant true below do not communicate with the
        /// instrument.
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
        /// <summary>
        /// Subscribers are stored in _OnInstrumentComm through these add and remove accessors.
        /// </summary>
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
        int _SyncReceiveInterval = 300;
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
        /// Serial port is the only communication mode offered, and it matches DefaultCommMode.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Any exception is logged and swallowed, so a failure here shows up only as CommSettings
        /// still being null, which makes Open throw MissingCommSettingException.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                if (SystemTestDevice.IsTestMode)
                    return;

                // Any other communication mode leaves both the address and CommSettings unchanged.
                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    // A null SerialPortConfig in the argument keeps the settings loaded in the
                    // constructor.
                    if (config.SerialPortConfig != null)
                    {
                        _SerialPortConfig = config.SerialPortConfig;
                    }
                    ((IDevice)this).SetDeviceAddress(config.DeviceAddress);
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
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

        /// <summary>
        /// Open passes this value to the instrument as Station through a byte cast, which keeps
        /// only the low 8 bits; for example 255 stays 255 and 256 becomes 0.
        /// </summary>
        int _DeviceAddress = 255;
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
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }
        CommSettings _CommSettings;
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
        /// Returns false before the first Open, since no comm instance exists yet.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                if (SystemTestDevice.IsTestMode) return true;
                if (_DeviceCommInstance == null) return false;
                return _DeviceCommInstance.Connected;
            }
        }
        /// <summary>
        /// Outside test mode both accessors use _DeviceCommInstance directly, so Open must come
        /// first.
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                if (SystemTestDevice.IsTestMode) return true;
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                if (SystemTestDevice.IsTestMode) return;
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// Fails fast with an exception when no settings exist; every later failure is logged and
        /// returned as false instead.
        /// </summary>
        bool IDevice.Open()
        {
            if (SystemTestDevice.IsTestMode) return true;
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // An already connected previous instance is closed before it is replaced, so the
                // port is released before a new object opens it.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                // If CommSettings is not a SerialPortCommSettings, the as cast gives null and
                // reading PortName throws; the catch below then turns that into a false return.
                string sPortName = ((ISolutionDeviceInterface.CommSettings) as SerialPortCommSettings).PortName;
                _DeviceCommInstance = new Selbera.Comm.Devices.Michell.Michell401(sPortName);
                _DeviceCommInstance.Station = (byte)_DeviceAddress;
                // Each exchange with the instrument may be retried twice.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        void IDevice.OnBeforeClose()
        {
        }
        void IDevice.Close()
        {
            if (SystemTestDevice.IsTestMode) return;
            _DeviceCommInstance.Close();
        }

        bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }
        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        /// <summary>
        /// The flag is set before subscribing, so CommInstance_DataReceived passes its
        /// IsASyncReceived check from the first event on.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }
        bool _IsHandlingAsyncMessage = false;
        object _lock = new object();
        /// <summary>
        /// The handler returns at once unless the device is enabled, registered for async data and
        /// not already handling a message; the flag is cleared in finally even if the body throws.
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
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // A newly created delegate removes the earlier subscription, because delegates for the
            // same method on the same object compare equal.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }

        /// <summary>
        /// Outside test mode this disposes the underlying CommInstance of the comm device, so it
        /// requires a prior Open.
        /// </summary>
        void IDisposable.Dispose()
        {
            
            if (SystemTestDevice.IsTestMode) return;
            _DeviceCommInstance.CommInstance.Dispose();
        }

        protected Selbera.Comm.Devices.Michell.Michell401 _DeviceCommInstance = null;
        /// <summary>
        /// Test mode produces relative humidity in [0, 100) %RH, temperature in [19.5, 20.5) °C and
        /// dew point in [-20, 0) °C rounded to three decimals; for example NextDouble 0.25 gives a
        /// dew point of -15.
        /// </summary>
        DewDataInfo IDewpointMeter.GetDewDataInfo()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    return new DewDataInfo()
                    {
                        RelativeHumidity = new Humidity((ran.NextDouble() * 100.0), HumidityUnit.RH),
                        CurrentTemperature = new Temperature((20 + ran.NextDouble() - 0.5), TemperatureUnit.C),
                        DewPointTemperature = new Temperature(Math.Round(ran.NextDouble() * 20 - 20, 3), TemperatureUnit.C),
                    };
                }
                // One GetCurrentData call returns all three readings together, and each value
                // keeps the unit the instrument reported.
                iResponse<DeviceCurrentStatusInfo> res = _DeviceCommInstance.GetCurrentData();
                // Returns null when the response is flagged incorrect or carries no result, so
                // callers must check for null.
                if (res.IsCorrect && res.Result != null)
                {
                    DewDataInfo dewDataInfo = new DewDataInfo();
                    dewDataInfo.CurrentTemperature = new Temperature(res.Result.CurrentTemperature.Value, res.Result.CurrentTemperature.Unit);
                    dewDataInfo.DewPointTemperature = new Temperature(res.Result.DewPointTemperature.Value, res.Result.DewPointTemperature.Unit);
                    dewDataInfo.RelativeHumidity = new Humidity(res.Result.RelativeHumidity.Value, res.Result.RelativeHumidity.Unit);
                    return dewDataInfo;
                }
                else
                    return null;
            }
        }


        #region 温度仪

        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();//串口设置
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Michell401");
        /// <summary>
        /// Test mode returns 20 °C plus a random offset in [-0.5, 0.5); otherwise GetCurTemp is
        /// queried, and the method returns null when the response is incorrect or empty.
        /// </summary>
        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    return new Temperature(20 + ran.NextDouble() - 0.5, TemperatureUnit.C);

                }
                iResponse<Selbera.Domain.Thermology.Temperature> res = _DeviceCommInstance.GetCurTemp();
                if (res.IsCorrect && res.Result != null)
                    return new Temperature(res.Result.Value, res.Result.Unit);
                else
                    return null;
            }
        }
        /// <summary>
        /// No range is known for this instrument, so an empty range is returned.
        /// </summary>
        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return TemperatureRange.Empty;
        }
        /// <summary>
        /// Returns true without changing the unit; readings keep whatever unit the instrument
        /// reports.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            return true;
        }
        #endregion 温度仪
        #region 湿度仪
        private string MemoryStr = string.Empty;
        /// <summary>
        /// Test mode returns a random value in [0, 100) %RH; otherwise GetCurHumi is queried, and
        /// the method returns null when the response is incorrect or empty.
        /// </summary>
        Humidity IHygroGauge.GetHumidity()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    return new Humidity(ran.NextDouble() * 100.0, HumidityUnit.RH);
                }
                iResponse<Selbera.Domain.Thermology.Humidity> res = _DeviceCommInstance.GetCurHumi();
                if (res.IsCorrect && res.Result != null)
                    return new Humidity(res.Result.Value, res.Result.Unit);
                else
                    return null;
            }
        }

        
        #endregion

        /// <summary>
        /// This stays null unless the constructor ran in test mode.
        /// </summary>
        private Random ran = null;
    }
}
