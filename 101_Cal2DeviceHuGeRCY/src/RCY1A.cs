/*
 * Wraps a serial or network link to an RCY-1A thermometer behind the Cal2 device interfaces, so
 * that the rest of the program can open it and read one temperature. InitializeCommunication must
 * run first: it stores the CommSettings, and without them Open throws. Open then builds a fresh
 * communication object from those settings, and every query goes through that object. Until Open
 * has created the object, queries fall back to defaults: false, an empty string or
 * Temperature.Empty. A lock object guards the presence check and the serial-number read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Domain;

using HugeRcy = Selbera.Comm.Devices.HuaGeRCY;
using Selbera.Comm.Devices.HuaGeRCY;

using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.Exceptions;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;

namespace Cal2.Device.HuGeRCY
{
    /// <summary>
    /// Most ISolutionDevice and IDevice members are implemented explicitly as fixed answers, and
    /// the real work is limited to communication setup, open/close and the temperature read.
    /// </summary>
    public class RCY1A : ISolutionDevice, IDevice, IDisposable, ITemperatureGauge
    {
        /// <summary>
        /// Set to this in the constructor, so that code inside the class can reach its own
        /// explicitly implemented interface members, such as CommSettings, without casting each
        /// time.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private int _SyncReceiveInterval;
        private CommSettings _CommSettings;
        private bool _Enabled;
        /// <summary>
        /// Starts with a default-constructed config, which InitializeCommunication uses when the
        /// caller's configuration carries no serial settings of its own.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        protected object _lock = new object();
        /// <summary>
        /// Null until the first successful construction in Open, and replaced by a new object on
        /// every later Open.
        /// </summary>
        protected HugeRcy.RCY1A _DeviceCommInstance = null;

        #region ISolutionDevice成员
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("ValriVo");
        /// <summary>
        /// Returns the same observable instance on every read, so a change made by one caller is
        /// visible to all others.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        public RCY1A()
        {
            ISolutionDeviceInterface = this;
        }

        string ISolutionDevice.DeviceID
        {
            get { return "RCY-1A"; }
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

        bool ISolutionDevice.IsExist()
        {

            // Taken so that the null check and the device query see the same communication object.
            lock (_lock)
            {
                if (_DeviceCommInstance == null) return false;
                else return _DeviceCommInstance.IsExist();
            }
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

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        /// <summary>
        /// Builds a new collection on each read, so adding to the result does not persist.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1); // 没有错误消息列表
            }
        }

        /// <summary>
        /// Returns the serial number read from the device, or an empty string before Open has
        /// created the communication object.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                if (_DeviceCommInstance == null) return string.Empty;
                else return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            return "RCY-1A";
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
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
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

        System.Collections.ObjectModel.ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return Communications.CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Modes other than SerialPort and Network leave the existing CommSettings untouched.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A null SerialPortConfig keeps whatever was stored before, so a later call
                // without port details reuses the last baud rate, data bits, stop bits and parity.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                    _SerialPortConfig.Baudrate,
                    _SerialPortConfig.DataBits,
                    _SerialPortConfig.StopBits,
                    _SerialPortConfig.Parity
                    );
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on malformed text, and nothing here catches
                // that, so a bad address or port reaches the caller instead of a false result.
                SocketCommSettings networkSetting = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                networkSetting.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = networkSetting;
            }
        }
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(Cal2.Device.Interfaces.Temperatures.ITemperatureGauge) ||
                type == typeof(Cal2.Device.Interfaces.Temperatures.ITemperatureReference))
                return true;
            else
                return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IDevice成员

        /// <summary>
        /// Fixed at 255. SupportDeviceAddress is false and SetDeviceAddress ignores its argument,
        /// so callers cannot change it.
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
            // False before the first Open and after a failed one, because both cases leave no
            // connected instance.
            get { return _DeviceCommInstance != null && _DeviceCommInstance.Connected; }
        }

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
            // The missing-settings check sits outside the try block, so this exception propagates
            // to the caller instead of being logged and turned into false.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // An earlier connected instance is closed before it is replaced, so the old
                // connection is not left open alongside the new one.
                if (_DeviceCommInstance!=null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new HugeRcy.RCY1A(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 3;
              
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // Any exception from building or opening the new instance is logged and reported
                // as false, and the unopened instance stays in the field.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.Close();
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
            // Do nothing
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Do nothing
        }

        #endregion

        #region IDisposable成员

        /// <summary>
        /// Disposes only the underlying comm channel. It neither calls Close nor clears the field,
        /// so Online afterwards reflects whatever that disposed object reports.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null)
            {
                if (_DeviceCommInstance.CommInstance != null)
                    _DeviceCommInstance.CommInstance.Dispose();
            }
        }

        #endregion

        #region ITemperatureGauge 成员

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        /// <summary>
        /// Returns Temperature.Empty when there is no instance, the response is null or not
        /// IsCorrect, or the reading is empty; otherwise it copies value and unit into the Cal2
        /// type.
        /// </summary>
        Cal2.MetrologyBase.Temperatures.Temperature ITemperatureGauge.GetTemperature()
        {
            if (_DeviceCommInstance != null)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> result = _DeviceCommInstance.GetTemperature();

                if (result != null && result.IsCorrect)
                {
                    Selbera.Domain.Thermology.Temperature temperature = result.Result;
                    if (!temperature.IsEmpty())
                    {
                        return new MetrologyBase.Temperatures.Temperature(temperature.Value, temperature.Unit);
                    }
                }
            }
            return Cal2.MetrologyBase.Temperatures.Temperature.Empty;
        }

        Cal2.MetrologyBase.Temperatures.TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // A fixed range that is not queried from the device.
            return new MetrologyBase.Temperatures.TemperatureRange(-60, 100, Unit.Parse("Celsius"));
        }

        /// <summary>
        /// Ignores the requested unit and still reports success, so readings keep whatever unit the
        /// device returns.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            return true;
        }

        #endregion
    }
}
