/*
 * Adapts a ValriVo DWZ1 communication driver to the Cal2 device interfaces so the host can use it
 * as a temperature gauge. InitializeCommunication turns a configuration into serial or socket
 * CommSettings. Open then builds a fresh driver from those settings. GetTemperature, IsExist and
 * GetDeviceCode read through that driver under one shared lock. When SystemTestDevice.IsTestMode
 * is set, Open, Online and IsExist report success without a driver, and GetTemperature returns
 * random readings. Most other interface members return fixed values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;

using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Selbera.Comm.Common;

using Cal2.Device.Interfaces;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Exceptions;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Communications;



namespace Cal2.Device.ValriVo
{
    /// <summary>
    /// 温度温湿度箱控制器
    /// </summary>
    public class DWZ1 : ISolutionDevice, ITemperatureGauge
    {
        #region ISolutionDevice Members
        /// <summary>
        /// Holds this instance typed as the interface so explicitly implemented members such as
        /// CommSettings can be read and set from inside the class. It is assigned in the
        /// constructor, so it is null only while field initializers run.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;

        public DWZ1()
        {
            ISolutionDeviceInterface = this;
            // Loads the stored serial settings under the key "ValriVo". This is the same key as
            // DeviceID, not the type name "DWZ1".
            this._SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("ValriVo");
        }

        /// <summary>
        /// This default lasts only until the constructor body runs, because field initializers
        /// execute first and the constructor then replaces it with the stored settings.
        /// InitializeCommunication may replace it again.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Serializes IsExist, GetDeviceCode and GetTemperature, so a temperature read and a
        /// serial-number query never use the driver at the same time.
        /// </summary>
        protected object _lock = new object();
        /// <summary>
        /// Driver for the physical unit, null until Open constructs one. While it is null, members
        /// that need it return false, an empty string or Temperature.Empty.
        /// </summary>
        protected Selbera.Comm.Devices.ValriVo.DWZ1 _DeviceCommInstance = null;

        string ISolutionDevice.DeviceID
        {
            get { return "ValriVo"; }
        }

        List<ISolutionDevice> _ISubDevices;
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

        ISolutionDevice _HostDevice;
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
        /// In test mode this reports presence without touching the driver. Otherwise the driver
        /// decides, and a device that was never opened counts as absent.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            if (SystemTestDevice.IsTestMode == true)
                return true;
            else
            {
                lock (_lock)
                {
                    if (_DeviceCommInstance == null)
                        return false;
                    return _DeviceCommInstance.IsExist();
                }
            }
        }

        /// <summary>
        /// Built with the same "ValriVo" key as DeviceID. The setter can replace it.
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("ValriVo");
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

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every read, so anything added to a returned instance is
            // lost. Together with HasError, this always reports no errors.
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// Asks the driver for its serial number under the lock. Before Open this returns an empty
        /// string.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                if (_DeviceCommInstance == null)
                    return string.Empty;
                return _DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// The type name "DWZ1" differs from the DeviceID "ValriVo".
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            return "DWZ1";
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

        DeviceDataReceivedHandler _OnInstrumentComm;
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

        int _SyncReceiveInterval;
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
        }

        void ISolutionDevice.StopDataRecieve()
        {
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// The same collection instance is returned on every read, so a change made by one caller
        /// is seen by later callers. Serial is listed first, and DefaultCommMode also picks serial.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Only writes CommSettings; nothing connects until Open is called. A mode other than
        /// serial or network leaves the previous settings in place.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A null SerialPortConfig keeps the settings loaded in the constructor or supplied
                // earlier. The port name always comes from config.SerialPort.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed address or port
                // text. Nothing here catches it, so the exception reaches the caller.
                SocketCommSettings set = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                // Allows four connection retries at the socket level. This is separate from the
                // RetryCount of 3 that Open sets on the driver.
                set.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = set;
            }

        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Compares Type objects for equality, so only these two exact interface types answer true.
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

        /// <summary>
        /// A fixed 255 is reported while SupportDeviceAddress is false, and SetDeviceAddress below
        /// discards its argument.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return 255; }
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

        bool IDevice.Online
        {
            // Test mode always reads as online. Otherwise the driver must exist and report
            // Connected.
            get { if (SystemTestDevice.IsTestMode == true) return true; return _DeviceCommInstance != null && _DeviceCommInstance.Connected; }
        }

        bool _Enabled;
        bool IDevice.Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                _Enabled = value;
            }
        }

        bool IDevice.Open()
        {

            // The test-mode check comes before the settings check, so in test mode Open succeeds
            // even when no CommSettings were set.
            if (SystemTestDevice.IsTestMode == true)
                return true;
            // This exception is thrown outside the try blocks, so it reaches the caller instead of
            // becoming a false return.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                try
                {
                    // A connected driver is closed before it is replaced, so its connection is
                    // released before the new driver opens.
                    if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();
                    // Each Open builds a new driver from the current CommSettings, so settings
                    // changed by InitializeCommunication take effect only on the next Open.
                    _DeviceCommInstance = new Selbera.Comm.Devices.ValriVo.DWZ1(ISolutionDeviceInterface.CommSettings);
                    _DeviceCommInstance.RetryCount = 3;
                    // If the constructor throws, the old driver stays in the field. If Open itself
                    // throws, the field already holds the new, unopened driver.
                    return _DeviceCommInstance.Open();
                }
                catch (System.Exception ex)
                {
                    // Any failure while building or opening the driver is logged and reported as
                    // false.
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
            catch (System.Exception ex)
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
            // Does nothing before the first Open. The driver stays in the field, so a later Open
            // replaces it.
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

        void IDisposable.Dispose()
        {
            // Disposes the driver's CommInstance when it has one, but leaves _DeviceCommInstance
            // set.
            if (_DeviceCommInstance != null)
            {
                _DeviceCommInstance.CommInstance?.Dispose();
            }
        }
        #endregion

        #region ITemperatureGauge Members

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return true; }
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            // Holding the lock for the whole read keeps concurrent callers from interleaving
            // requests on the driver.
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode == true)
                {
                    // Next(25, 30) yields 25 to 29 and the rounded fraction is 0.00 to 1.00, so
                    // values fall between 25.00 and 30.00. For example, 27 plus 0.4567 rounded to
                    // 0.46 gives 27.46. Each Random is seeded from a new Guid hash, so two
                    // generators created in the same tick don't repeat each other.
                    double value = new Random(Guid.NewGuid().GetHashCode()).Next(25, 30) + Math.Round(new Random(Guid.NewGuid().GetHashCode()).NextDouble(), 2);
                    return new Temperature(value, Unit.Parse(1001));
                }

                if (_DeviceCommInstance != null)
                {
                    // The driver's value and unit are copied into a new Temperature as they are,
                    // with no unit conversion here.
                    var temp = _DeviceCommInstance.GetTemperature();
                    return new Temperature(temp.Value, temp.Unit);
                }
                else
                    return Temperature.Empty;
            }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // A fixed range of -50 to 50, in the same unit code used for test-mode readings,
            // rather than a value queried from the device.
            return new TemperatureRange(-50, 50, Unit.Parse(1001));
        }

        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            // Ignores the requested unit and reports success. GetTemperature keeps returning
            // whatever unit the driver supplies.
            return true;
        }

        #endregion
    }


}
