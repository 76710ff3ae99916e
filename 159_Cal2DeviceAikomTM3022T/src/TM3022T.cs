/*
 * Adapts a TM3022T communication driver to the Cal2 solution-device and multichannel-thermometer
 * interfaces. InitializeCommunication turns a CommunicationConfiguration into serial or socket
 * settings. Open builds a new driver from those settings and opens it. IsExist, GetDeviceCode and
 * GetTemperature then forward to that driver under a shared lock. When SystemTestDevice.IsTestMode
 * is set, IsExist, Online, Open and GetTemperature skip the driver, sleep a random time and return
 * success or a random reading. Many other members return fixed values or do nothing.
 */
using System;
using System.Threading;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Net;
using Selbera.Comm.Core;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Temperatures.Function;
using Cal2.Exceptions;


namespace Cal2.Device.AikomTM3022T
{
    /// <summary>
    /// Every interface member is implemented explicitly, so callers reach them only through an
    /// ISolutionDevice, IDevice or IMultichannelThermometer reference.
    /// </summary>
    public class TM3022T : ISolutionDevice, IMultichannelThermometer
    {
        /// <summary>
        /// Holds this instance typed as ISolutionDevice, so explicitly implemented members such as
        /// CommSettings can be read from inside the class.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// The constructor replaces this initial value with the loaded configuration.
        /// InitializeCommunication can replace it again.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Open, IsExist, GetDeviceCode and GetTemperature take this lock, so the driver is not
        /// swapped by Open while another of them is using it. Online, Close and Dispose do not take
        /// it.
        /// </summary>
        protected object _lock = new object();
        public TM3022T()
        {
            ISolutionDeviceInterface = this;
            // Loads the saved serial settings under the same key that DeviceID returns.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("TM3022T");
        }

        #region ISolutionDevice

        string ISolutionDevice.DeviceID
        {
            get { return "TM3022T"; }
        }
        List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }
        ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // In test mode this sleeps 100 to 999 ms (Next excludes its upper bound) and
                // reports the device present without touching hardware.
                if (SystemTestDevice.IsTestMode)
                {
                    Thread.Sleep(new Random(Guid.NewGuid().GetHashCode()).Next(100, 1000));
                    return true;
                }
                // This lock re-enters the monitor the thread already holds, which C# allows
                // without blocking.
                lock (_lock)
                {
                    // Until Open has created a driver, the device counts as absent.
                    if (_DeviceCommInstance == null) return false;
                    return _DeviceCommInstance.IsExist();
                }
            }
        }

        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("ValriVo");
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }


        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on each read, so nothing added to it persists between
            // reads.
            get { return new DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // Returns an empty string until Open has created a driver. After that it returns
                // the serial number the driver reports.
                if (_DeviceCommInstance == null) return string.Empty;
                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            return "TM-3022T";
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// InitializeDevice, LockKeyboard, LostTrouble and Reset all report success without doing
        /// anything.
        /// </summary>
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
        private DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        int _SyncReceiveInterval;
        int ISolutionDevice.SyncReceiveInterval
        {
            get { return _SyncReceiveInterval; }
            set { _SyncReceiveInterval = value; }
        }


        void ISolutionDevice.StartPostbackData()
        {

        }

        void ISolutionDevice.StopDataRecieve()
        {
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }
        /// <summary>
        /// These two modes are the ones InitializeCommunication turns into settings.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>
        {
            Cal2.Device.Communications.CommunicationMode.SerialPort,
            Cal2.Device.Communications.CommunicationMode.Network
        };
        ObservableCollection<Cal2.Device.Communications.CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        Cal2.Device.Communications.CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return Cal2.Device.Communications.CommunicationMode.SerialPort; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // For serial, a SerialPortConfig in the config replaces the loaded one and is kept for
            // later calls. If it is null, the loaded baud rate, data bits, stop bits and parity
            // are used, and only the port name comes from config.
            if (config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                (this as IDevice).CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate,
                                                                                  _SerialPortConfig.DataBits,
                                                                                  _SerialPortConfig.StopBits,
                                                                                  _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on malformed address or port text. Nothing
                // here catches that, so the exception reaches the caller.
                SocketCommSettings settings = new SocketCommSettings(IPAddress.Parse(config.IPAddress),
                                                                                  int.Parse(config.Port), true, 2500);
                settings.MaxConnectRetryCount = 4;
                (this as IDevice).CommSettings = settings;
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// 是否与某一类型相同
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Only ITemperatureGauge and ITemperatureReference match. Every other type, including
            // the interfaces this class implements, returns false.
            if (type == typeof(ITemperatureGauge) ||
                type == typeof(ITemperatureReference))
                return true;
            return false;
        }

        /// <summary>
        /// 指定某设备是否为宿主机，以便当打包时把宿主机的子设备进行打包。
        /// </summary>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion
        #region IDevice

        int IDevice.DeviceAddress
        {
            // This is a fixed value. SupportDeviceAddress is false and SetDeviceAddress ignores
            // its argument.
            get { return 0xFF; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        protected Selbera.Comm.Devices.AikomTM3002T.TM3022T _DeviceCommInstance = null;
        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        CommSettings _CommSettings;
        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        bool IDevice.Online
        {
            get
            {
                // In test mode this sleeps 100 to 199 ms and reports online.
                if (SystemTestDevice.IsTestMode)
                {
                    Thread.Sleep(new Random(Guid.NewGuid().GetHashCode()).Next(100,200));
                    return true;
                }
                else
                    return _DeviceCommInstance != null && _DeviceCommInstance.Connected;
            }
        }
        private bool _Enabled;
        bool IDevice.Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        bool IDevice.Open()
        {
            lock (_lock)
            {
                // Test mode returns before the settings check, so Open succeeds here even when no
                // CommSettings were set. The sleep is 1000 to 2999 ms.
                if (SystemTestDevice.IsTestMode)
                {
                    Thread.Sleep(new Random(Guid.NewGuid().GetHashCode()).Next(1000, 3000));
                    return true;
                }
                // This exception is thrown outside the try blocks, so it reaches the caller
                // instead of being logged and turned into false.
                if (ISolutionDeviceInterface.CommSettings == null)
                {
                    throw new MissingCommSettingException("please set communication parameter before connecting");
                }
                try
                {
                    try
                    {
                        // A connected driver from an earlier Open is closed before being replaced,
                        // so its connection is released before a new driver opens.
                        if (_DeviceCommInstance != null
                            && _DeviceCommInstance.Connected)
                            _DeviceCommInstance.Close();

                        // For serial, only the port name goes to the driver, not the baud rate or
                        // other framing values in the settings. For network, the whole settings
                        // object is passed.
                        if (ISolutionDeviceInterface.CommSettings is SerialPortCommSettings)
                            _DeviceCommInstance = new Selbera.Comm.Devices.AikomTM3002T.TM3022T((ISolutionDeviceInterface.CommSettings as SerialPortCommSettings).PortName);
                        else
                            _DeviceCommInstance = new Selbera.Comm.Devices.AikomTM3002T.TM3022T(ISolutionDeviceInterface.CommSettings);
                        // Sets the driver's retry count to 3 before it opens.
                        _DeviceCommInstance.RetryCount = 3;
                        // Returns the driver's own Open result. Any exception while creating or
                        // opening the driver is logged and reported as false.
                        return _DeviceCommInstance.Open();
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
            // Does nothing if Open never created a driver. The driver is kept afterwards, so
            // Online then depends on its Connected flag.
            _DeviceCommInstance?.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get { return false; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return false; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }

        #endregion
        #region Dispose

        void IDisposable.Dispose()
        {
            // Disposes the driver's underlying CommInstance rather than the driver. Before Open
            // this does nothing.
            if (_DeviceCommInstance != null)
            {
                ((IDisposable)_DeviceCommInstance.CommInstance)?.Dispose();
            }
        }

        #endregion

        #region IMultichannelThermometer

        MetrologyBase.Temperatures.Temperature IMultichannelThermometer.GetTemperature(int channel)
        {
            lock (_lock)
            {
                // Test mode sleeps 100 to 999 ms, then draws a whole number from 25 to 29 and adds
                // a fraction rounded to two decimals. For example, 27 plus 0.4567 gives 27.46,
                // returned in the unit parsed from 1001.
                if (SystemTestDevice.IsTestMode)
                {
                    Thread.Sleep(new Random(Guid.NewGuid().GetHashCode()).Next(100, 1000));
                    double t = new Random(Guid.NewGuid().GetHashCode()).Next(25, 30) +
                        Math.Round(new Random(Guid.NewGuid().GetHashCode()).NextDouble(), 2);
                    return new MetrologyBase.Temperatures.Temperature(t,
                        Selbera.Domain.Unit.Parse(1001));
                }
                if (_DeviceCommInstance != null)
                {
                    // The reading is used only if the response is non-null, marked correct and
                    // holds a non-empty result. The driver's unit is kept as is.
                    var response = _DeviceCommInstance.GetTemperature(channel);
                    if (response!=null && response.IsCorrect)
                    {
                       var temperature = response.Result;
                        if (!temperature.IsEmpty())
                        {
                            return new MetrologyBase.Temperatures.Temperature(temperature.Value,
                                temperature.Unit);
                        }
                    }
                }
                // Before Open, or on a missing, incorrect or empty response, this returns
                // Temperature.Empty instead of throwing.
                return MetrologyBase.Temperatures.Temperature.Empty;
            }
            
        }

        MetrologyBase.PhysicalQuantity IMultichannelThermometer.GetPhysicalQuantity(int channel)
        {
            // No physical quantity is read from the device, for any channel.
            return MetrologyBase.PhysicalQuantity.Empty;
        }

        #endregion
    }

}
