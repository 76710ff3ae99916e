/*
 * Adapts a thermometer reached over a serial port or the network to the Cal2 device interfaces.
 * Every member is implemented explicitly, so callers reach it only through an interface type.
 * InitializeCommunication turns a configuration into CommSettings, Open builds a fresh comm driver
 * from those settings, and the existence check, serial-number query and both temperature reads
 * then go through that driver under one shared lock. When SystemTestDevice.IsTestMode is set,
 * those calls and Open skip the hardware and return after random delays with random or fixed
 * values. Most other members return fixed answers or have empty bodies.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Temperatures.Function;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading;
using Selbera.Comm.Core;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Comm.Devices.Zoglab;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using DomainTemperature = Selbera.Domain.Thermology.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Device.ZoglabTM1000
{
    [ConfigurableDevice("6600")]
    public class TM1000 : ISolutionDevice, IDevice, IDisposable, IMultichannelThermometer, ITemperatureReference, IMeasuringCapability, ITemperatureGauge
    {
        /// <summary>
        /// Holds this same object typed as ISolutionDevice, so the class can reach its own
        /// explicitly implemented members, such as CommSettings, that cannot be called on this
        /// directly.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private int _SyncReceiveInterval;
        private CommSettings _CommSettings;
        private bool _Enabled;
        /// <summary>
        /// The constructor replaces this default with the stored "TM1000" configuration, and
        /// InitializeCommunication may replace it again.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Serialises Open, IsExist, GetDeviceCode and both temperature reads, so only one request
        /// at a time uses the driver.
        /// </summary>
        protected object _lock = new object();
        /// <summary>
        /// Stays null until Open constructs a driver; the hardware-facing members check for null
        /// before use, except the single-channel gauge read.
        /// </summary>
        protected LorranoTM1000 _DeviceCommInstance = null;
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("ValriVo");
        /// <summary>
        /// Both modes are offered, and DefaultCommMode names the serial port.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };

        public TM1000()
        {
            this.ISolutionDeviceInterface = this;
            this._SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("TM1000");
        }

        string ISolutionDevice.DeviceID
        {
            get
            {
                return "LorranoTM1000";
            }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return this._ISubDevices;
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

        /// <summary>
        /// In test mode this sleeps for 1000 to 2999 ms and reports true without any hardware.
        /// Otherwise it reports false until Open has created a driver, and after that it asks the
        /// driver.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            if (SystemTestDevice.IsTestMode)
            {
                // Each Random is seeded from the hash of a fresh Guid.
                Thread.Sleep(new Random(Guid.NewGuid().GetHashCode()).Next(1000, 3000));
                return true;
            }
            lock (this._lock)
            {
                if (this._DeviceCommInstance == null)
                    return false;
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
            get
            {
                return false;
            }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                // A new collection is built on every read, so entries a caller adds to it are not
                // kept.
                return new DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// The lock is taken before the test-mode check. Test mode returns a fixed serial, a device
        /// that was never opened returns an empty string, and otherwise the driver's serial number
        /// is returned.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (this._lock)
            {
                if (SystemTestDevice.IsTestMode)
                    return "123456789";
                if (this._DeviceCommInstance == null)
                    return string.Empty;
                return this._DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            return "TM1000";
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return string.Empty;
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            return true;
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                this._OnInstrumentComm += value;
            }
            remove
            {
                this._OnInstrumentComm -= value;
            }
        }

        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return this._SyncReceiveInterval;
            }
            set
            {
                this._SyncReceiveInterval = value;
            }
        }

        void ISolutionDevice.StartPostbackData()
        {
        }

        void ISolutionDevice.StopDataRecieve()
        {
        }

        bool ISolutionDevice.IsVirtualed
        {
            get
            {
                return false;
            }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return this._commModes;
            }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                return CommunicationMode.SerialPort;
            }
        }

        /// <summary>
        /// For a serial port, the port name comes from the config while the line parameters come
        /// from _SerialPortConfig, which keeps its previous value when the config carries none. For
        /// the network, the IP and port text are parsed, so malformed text throws before any
        /// settings change. Any other mode leaves CommSettings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    this._SerialPortConfig = config.SerialPortConfig;
                }
                this.ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, this._SerialPortConfig.Baudrate, this._SerialPortConfig.DataBits, this._SerialPortConfig.StopBits, this._SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                SocketCommSettings socketCommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                // The socket settings allow up to four connection retries, separate from the
                // driver's RetryCount set in Open.
                socketCommSettings.MaxConnectRetryCount = 4;
                this.ISolutionDeviceInterface.CommSettings = socketCommSettings;
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Only these two interface types answer true. Any other type answers false, including the
        /// other interfaces this class implements.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(ITemperatureGauge) || type == typeof(ITemperatureReference))
                return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        int IDevice.DeviceAddress
        {
            get
            {
                // The fixed address goes with SupportDeviceAddress being false, and
                // SetDeviceAddress discards its argument.
                return 255;
            }
        }

        bool IDevice.SupportDeviceAddress
        {
            get
            {
                return false;
            }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// This is null before the first Open.
        /// </summary>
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
                return this._CommSettings;
            }
            set
            {
                this._CommSettings = value;
            }
        }

        /// <summary>
        /// Online reads the driver without taking the lock, and it is true in test mode even when
        /// no driver exists.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                if (SystemTestDevice.IsTestMode)
                    return true;
                return this._DeviceCommInstance != null && this._DeviceCommInstance.Connected;
            }
        }

        bool IDevice.Enabled
        {
            get
            {
                return this._Enabled;
            }
            set
            {
                this._Enabled = value;
            }
        }

        /// <summary>
        /// CommSettings must be set first, through InitializeCommunication or the setter. When it
        /// is missing, MissingCommSettingException propagates, because the throw sits outside the
        /// try. Any other exception during construction or opening is logged and turned into false.
        /// </summary>
        bool IDevice.Open()
        {
            if (SystemTestDevice.IsTestMode)
            {
                Thread.Sleep(new Random(Guid.NewGuid().GetHashCode()).Next(1000, 3000));
                return true;
            }

            lock (_lock)
            {
                if (this.ISolutionDeviceInterface.CommSettings == null)
                {
                    throw new MissingCommSettingException("please set communication parameter before connecting");
                }
                else
                {
                    try
                    {
                        // Only a driver that is still connected is closed before it is replaced.
                        // Without this step, the old connection could keep the port or socket
                        // while the new driver opens.
                        if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                            _DeviceCommInstance.Close();

                        // The field takes the new driver before Open runs, so if Open fails the
                        // field holds an unopened driver rather than null.
                        _DeviceCommInstance = new LorranoTM1000(this.ISolutionDeviceInterface.CommSettings);
                        // Sets the driver's retry count to 3.
                        _DeviceCommInstance.RetryCount = 3;
                        return _DeviceCommInstance.Open();
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                        return false;
                    }
                }
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        /// <summary>
        /// The field is left set after closing, so Online turns false and a later Open builds a
        /// replacement.
        /// </summary>
        void IDevice.Close()
        {
            this._DeviceCommInstance?.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get
            {
                return false;
            }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return false;
            }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }

        /// <summary>
        /// Only the driver's CommInstance is disposed; nothing happens when Open never created a
        /// driver.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (this._DeviceCommInstance != null)
            {
                this._DeviceCommInstance.CommInstance?.Dispose();
            }
        }

        /// <summary>
        /// The channel number is passed to the driver unchecked. A missing driver, a null or
        /// incorrect response, or an empty result all give Temperature.Empty.
        /// </summary>
        Temperature IMultichannelThermometer.GetTemperature(int channel)
        {
            lock (this._lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    Thread.Sleep(new Random(Guid.NewGuid().GetHashCode()).Next(500, 2000));
                    // Next(20, 30) yields 20 to 29, and NextDouble rounded to two places adds 0.00
                    // to 1.00, so a draw of 24 and 0.371 gives 24.37.
                    double d = new Random(Guid.NewGuid().GetHashCode()).Next(20, 30) + Math.Round(new Random(Guid.NewGuid().GetHashCode()).NextDouble(), 2);
                    return new Temperature(d, Unit.Parse(1001));
                }

                if (this._DeviceCommInstance != null)
                {
                    var response = this._DeviceCommInstance.GetTemperature(channel);
                    if (response != null && response.IsCorrect)
                    {
                        DomainTemperature temperature = response.Result;
                        if (!temperature.IsEmpty())
                        {
                            // The value and unit reported by the device are copied into the Cal2
                            // Temperature type.
                            return new Temperature(temperature.Value, temperature.Unit);
                        }
                    }
                }

                return Temperature.Empty;
            }
        }

        /// <summary>
        /// This always returns PhysicalQuantity.Empty whatever the channel.
        /// </summary>
        PhysicalQuantity IMultichannelThermometer.GetPhysicalQuantity(int channel)
        {
            return PhysicalQuantity.Empty;
        }

        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get
            {
                return typeof(ITemperatureGauge);
            }
        }

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get
            {
                return false;
            }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // The range is fixed at -65 to 165 °C and is not queried from the device.
            return new TemperatureRange(-65, 165, TemperatureUnit.C);
        }

        /// <summary>
        /// Reads channel 1. Unlike the multichannel read, it returns null rather than
        /// Temperature.Empty when the response is missing, incorrect or empty, so callers must test
        /// for null.
        /// </summary>
        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (this._lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    Thread.Sleep(new Random(Guid.NewGuid().GetHashCode()).Next(500, 2000));
                    double d = new Random(Guid.NewGuid().GetHashCode()).Next(20, 30) + Math.Round(new Random(Guid.NewGuid().GetHashCode()).NextDouble(), 2);
                    return new Temperature(d, Unit.Parse(1001));
                }

                var response = this._DeviceCommInstance.GetTemperature(1);
                if (response != null && response.IsCorrect)
                {
                    DomainTemperature temperature = response.Result;
                    if (!temperature.IsEmpty())
                    {
                        return new Temperature(temperature.Value, temperature.Unit);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The unit is ignored and true is reported, so readings keep whatever unit the driver
        /// returns.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            return true;
        }
    }
}
