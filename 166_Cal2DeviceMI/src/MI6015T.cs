/*
 * Adapts an MI6015T temperature reader to the solution's device interfaces by wrapping a
 * Selbera.Comm MI6015T communication object. The constructor loads serial defaults,
 * InitializeCommunication builds serial or socket CommSettings from a configuration, and Open then
 * creates a fresh communication instance from those settings and connects it. Serial-number reads,
 * existence checks and temperature reads go through that instance under a shared lock object. Most
 * other interface members return fixed values without talking to the device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Exceptions;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Core;
using Selbera.Domain;
using Cal2.Device.Interfaces.Temperatures;
using Selbera.Comm.Devices;

namespace Cal2.Device.MI
{
    [ConfigurableDevice("6600")]
    public class MI6015T : ISolutionDevice, ITemperatureGauge, ITemperatureReference, IMeasuringCapability
    {
        #region ISolutionDevice Members

        /// <summary>
        /// Holds this instance typed as the interface, so explicitly implemented members such as
        /// CommSettings can be reached from inside the class, where they are not callable through
        /// this directly.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;

        public MI6015T()
        {
            ISolutionDeviceInterface = this;
            // Replaces the empty config from the field initializer with stored defaults looked up
            // under the "MI6015T" key; InitializeCommunication keeps these unless the
            // configuration supplies its own.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("MI6015T");
        }

        string ISolutionDevice.DeviceID
        {
            get { return "MI6015T"; }
        }

        private List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        private ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        /// <summary>
        /// Requires a prior Open, because the communication instance is only created there.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("MI6015T");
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
            // A new collection is built on every get, so anything a caller adds to it is not kept.
            get { return new DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // The device code is the serial number read from the instrument.
                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            return string.Empty;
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

        #region Interface Members




        private DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }
        private int _SyncReceiveInterval;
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
        /// <summary>
        /// Streaming start and stop do nothing here; readings are taken on demand through
        /// GetTemperature.
        /// </summary>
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
        #endregion
        /// <summary>
        /// Lists both transports InitializeCommunication can build; serial is reported as the
        /// default.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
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
            get { return CommunicationMode.SerialPort; }
        }
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Only stores settings and does not connect; Open must be called afterwards. A mode other
        /// than serial or network leaves CommSettings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A null serial config keeps whatever was loaded before, so baud rate, data bits,
                // stop bits and parity fall back to the stored defaults while the port name still
                // comes from the configuration.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                                    _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);

            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on malformed address or port text, so a bad
                // network configuration fails here rather than in Open.
                SocketCommSettings soc = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                // Allows up to four reconnection attempts on the socket.
                soc.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = soc;
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Returns true only for the gauge and reference interfaces; any other type, including
        /// IMeasuringCapability, gives false.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(ITemperatureGauge) || type == typeof(ITemperatureReference))
            {
                return true;
            }

            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        /// <summary>
        /// A fixed address is reported; SupportDeviceAddress is false and SetDeviceAddress ignores
        /// its argument.
        /// </summary>
        int IDevice.DeviceAddress { get { return 0xff; } }

        bool IDevice.SupportDeviceAddress { get { return false; } }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        /// <summary>
        /// Serializes requests to the communication instance from IsExist, GetDeviceCode and
        /// GetTemperature; Open and Close do not take this lock.
        /// </summary>
        protected object _lock = new object();
        protected Selbera.Comm.Devices.MI.MI6015T _DeviceCommInstance = null;
        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance { get { return _DeviceCommInstance; } }

        private CommSettings _CommSettings;
        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        bool IDevice.Online
        {
            get { return _DeviceCommInstance.Connected; }
        }

        private bool _Enabled;
        bool IDevice.Enabled
        {
            get
            {
                // Enabled is read from and written to the communication instance.
                return _DeviceCommInstance.Enabled;
            }
            set { _DeviceCommInstance.Enabled = value; }
        }

        /// <summary>
        /// Throws MissingCommSettingException when no settings are stored; any exception thrown
        /// while building or opening the connection is logged and turned into a false result.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                try
                {
                    // A still-connected earlier instance is closed before being replaced, so
                    // reopening does not leave the old connection open.
                    if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();

                    _DeviceCommInstance = new Selbera.Comm.Devices.MI.MI6015T(ISolutionDeviceInterface.CommSettings);
                    // Requests on the new instance get a retry count of two.
                    this._DeviceCommInstance.RetryCount = 2;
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
        void IDevice.OnBeforeClose()
        {

        }

        void IDevice.Close()
        {
            // The null-conditional call makes Close before any Open a no-op.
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
            // Disposes the underlying communication object without calling Close on the device
            // wrapper first.
            _DeviceCommInstance?.CommInstance?.Dispose();
        }

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return true; }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // Fixed bounds returned without querying the instrument.
            return new TemperatureRange(-40, 660, Unit.Parse(1001));//-40℃~660℃
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                // A failed read does not throw; when IsCorrect is false the caller receives
                // Temperature.Empty and must check for it.
                var ret = _DeviceCommInstance.GetTemperature();
                if (ret.IsCorrect)
                {
                    var t = ret.Result;
                    // Copies value and unit into the metrology Temperature type, so the unit is
                    // whatever the instrument reported.
                    return new Temperature(t.Value, t.Unit);
                }

                return Temperature.Empty;
            }
        }


        /// <summary>
        /// Reports success without sending anything to the device; the unit of a reading is taken
        /// from the reading itself.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            return true;
        }

        /// <summary>
        /// Points display code to ITemperatureGauge, whose GetTemperatureRange supplies the range
        /// to show.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(ITemperatureGauge); }
        }

        #endregion
    }
}
