/*
 * Adapts a serial-port climate chamber, driven through a CF31Dev instance, to the Cal2 device
 * interfaces as a temperature and humidity controller, reference and gauge. The serial line
 * settings are loaded by device ID at construction. InitializeCommunication turns them into
 * CommSettings, and Open uses those to create a fresh CF31Dev on the named port. Every set-point,
 * control and reading call then goes through that instance while holding _lock, so commands from
 * different threads never interleave on the port. Set-points are sent in Celsius, and temperature
 * readings are converted back to the unit of the last successful set-point. The required call
 * order is InitializeCommunication (or assigning CommSettings), then Open, then any device call,
 * because most members dereference _DeviceCommInstance without a null check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Exceptions;
using Cal2.Device.Interfaces;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.CF31;
using Selbera.Comm.Core;
using Cal2.Device.Communications;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Humiditys;
using Humidity = Cal2.MetrologyBase.Humiditys.Humidity;
using HumidityRange = Cal2.MetrologyBase.Humiditys.HumidityRange;

namespace Cal2.Device.CF31
{
    /// <summary>
    /// Every interface is implemented explicitly, so these members are reachable only through an
    /// interface reference; internally the class reaches them through ISolutionDeviceInterface.
    /// </summary>
    [ConfigurableDevice("6910")]
    public class CF31 : ISolutionDevice, IThermoController, IHygroController, ITemperatureReference, IHumidityReference, ITemperatureGauge, IHygroGauge
    {
        // object to lock
        object _lock = new object();


        /// <summary>
        /// Holds this same object typed as ISolutionDevice, which also exposes the IDevice members,
        /// so the class can call its own explicit implementations such as CommSettings, Enabled and
        /// IsASyncReceived.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private Thread SyncDataUploadThread;
        /// <summary>
        /// Stays null until Open succeeds in creating it, and Open replaces it on every call; only
        /// Online and Dispose check it for null, so other members throw if they are called before
        /// Open.
        /// </summary>
        protected CF31Dev _DeviceCommInstance = null;
        private CommSettings _CommSettings;
        /// <summary>
        /// The default instance is immediately replaced in the constructor by the configuration
        /// loaded for this device ID; InitializeCommunication may replace it again.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        private Random ran = new Random();
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("CF31");
        private int _SyncReceiveInterval = 300;
        /// <summary>
        /// Serial port is the only supported mode, which matches DefaultCommMode and the single
        /// branch handled in InitializeCommunication.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes =
                    new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort };
        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;
        /// <summary>
        /// Starts at 255 and is stored and returned as given, even though SupportDeviceAddress
        /// reports false.
        /// </summary>
        private int _DeviceAddress = 255;

        private string MemoryStr = string.Empty;
        private double temperatureValue = 0d;
        /// <summary>
        /// Target unit for temperature readings. It starts as Celsius and is replaced only after a
        /// target-setting call fully succeeds.
        /// </summary>
        private Unit temperatureUnit = TemperatureUnit.C;


        public CF31()
        {
            // The cast works here even though ISolutionDeviceInterface is not yet assigned,
            // because it casts this directly; DeviceID returns the fixed key "CF31" used to look
            // up the saved port settings.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig(((ISolutionDevice)this).DeviceID);
            ISolutionDeviceInterface = this;
        }

        #region ISolutionDevice 成员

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

        /// <summary>
        /// 设备是否存在
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance is exist; otherwise, <c>false</c>.
        /// </returns>
        bool ISolutionDevice.IsExist()
        {
            // Asks the open connection whether the chamber answers; this requires a prior Open.
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// 获取设备类型
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.DeviceID
        {
            // The same fixed string is returned by GetDeviceType and GetDeviceVersion and is used
            // as the DeviceInfoBase name.
            get { return "CF31"; }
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
        /// Gets a value indicating whether this instance has errors.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has errors; otherwise, <c>false</c>.
        /// </value>
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every call, so entries added by a caller are not kept
            // between calls.
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// 获取设备的SN
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // The serial number is queried from the device itself, unlike type and version,
                // which are constants.
                return _DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// 获取设备类型
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "CF31";
            }
        }

        /// <summary>
        /// 获取设备的Firmeware Version
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return "CF31";
            }
        }

        /// <summary>
        /// 使设备初始化配置，主要是增益和量程
        /// </summary>
        /// <param name="argument">目前只是待测的派系类型</param>
        /// <returns></returns>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // No configuration is sent to the device; the argument is ignored and the call always
            // succeeds.
            return true;
        }

        /// <summary>
        /// 设备锁定键盘或解锁键盘
        /// </summary>
        /// <param name="isLock">true为锁定,false为解锁</param>
        /// <returns></returns>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // No command is sent; true is returned whether locking or unlocking was requested.
                return true;
            }
        }

        /// <summary>
        /// 设备进行LostTrouble操作
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// 设备Reset
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// instrument comm
        /// </summary>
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
            // The empty locked body still waits for any device command in progress on another
            // thread to finish before returning.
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

        /// <summary>
        /// If this device is virtual used type for simulating.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is virtual; otherwise, <c>false</c>.
        /// </value>
        bool ISolutionDevice.IsVirtualed { get { return false; } }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                // Any mode other than serial port leaves CommSettings unchanged, so Open would
                // then throw for missing settings.
                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    // When the caller supplies no SerialPortConfig, the one loaded in the
                    // constructor is kept.
                    if (config.SerialPortConfig != null)
                    {
                        _SerialPortConfig = config.SerialPortConfig;
                    }
                    // The port name comes from the caller's configuration, while baud rate, data
                    // bits, stop bits and parity come from the stored config.
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate,
                        _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the caller gets no signal beyond CommSettings staying
                // as it was.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Determines whether [is meet test requirements] [the specified args].
        /// 
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns>
        /// 	<c>true</c> if [is meet test requirements] [the specified args]; otherwise, <c>false</c>.
        /// </returns>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Answers true for any type, so this device claims compatibility with every requested
            // device type.
            return true;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice 成员

        /// <summary>
        /// Gets the device address.
        /// </summary>
        /// <value>The device address.</value>
        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance support device address.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance support device address; otherwise, <c>false</c>.
        /// </value>
        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        /// <summary>
        /// Sets the device address.
        /// </summary>
        /// <param name="deviceAddress">The device address.</param>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            _DeviceAddress = deviceAddress;
        }

        bool IDevice.SupportConfigUsbLocation { get { return true; } }


        BaseDevice IDevice.DeviceCommInstance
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

        bool IDevice.Online
        {
            // The only IDevice member that tolerates a missing comm instance: it reports offline
            // instead of throwing.
            get { if (_DeviceCommInstance == null) return false; else return _DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            // Both the getter and setter dereference the comm instance, so they require a prior
            // Open.
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        bool IDevice.Open()
        {
            // This check runs outside the try, so the exception reaches the caller instead of
            // being logged.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                //如果设备已经打开，则先关闭，然后会重新配置通信方式.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                // CommSettings is read through an "as" cast, so settings of another type give null
                // here; the NullReferenceException is caught below and Open returns false.
                _DeviceCommInstance = new CF31Dev((ISolutionDeviceInterface.CommSettings as SerialPortCommSettings).PortName);
                // The retry count is assigned before opening so that it applies to every command
                // on this connection.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (System.Exception ex)
            {
                // Errors creating or opening the port are logged and reported as false, not
                // thrown.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
            // Requires a prior Open; unlike Dispose, this does not guard against a null comm
            // instance.
            _DeviceCommInstance.Close();
        }

        /// <summary>
        /// Gets a value indicating whether the communication of this device is in asynchronizing mode.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is a sync received; otherwise, <c>false</c>.
        /// </value>
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        public bool IsStandaloneDevice
        {
            get { return false; }
        }

        private void CommInstance_DataReceived()
        {
            // The three guards skip the event while the device is disabled, while async mode is
            // not registered, or while an earlier event is still being handled.
            if (!ISolutionDeviceInterface.Enabled) return;

            if (!ISolutionDeviceInterface.IsASyncReceived) return;

            if (ISolutionDeviceInterface.IsHandlingAsyncMessage) return;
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
                // The flag is cleared in finally, so an exception while handling cannot leave
                // later events skipped for good.
                _IsHandlingAsyncMessage = false;
            }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing so that the first event raised after subscription
            // is not dropped by the async-mode guard.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Removing a new delegate instance still unsubscribes, because C# delegate equality
            // compares target and method; the handler is detached before the flag is cleared.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }

        #endregion

        #region IDisposable 成员

        void IDisposable.Dispose()
        {
            // This disposes only the underlying comm channel.
            _DeviceCommInstance?.CommInstance?.Dispose();
        }

        #endregion

        #region IThermoController 成员

        bool IThermoController.SetTargetTemperature(Cal2.MetrologyBase.Temperatures.Temperature temperature)
        {
            lock (_lock)
            {
                // The set-point is always sent in Celsius; for example, 77 °F is sent as 25.
                // Control is switched on only after the set-point is accepted.
                iResponse resp = _DeviceCommInstance.SetTempPt(temperature.ToUnit(TemperatureUnit.C).Value);
                if (!resp.IsCorrect) return false;
                iResponse resp2 = _DeviceCommInstance.TempCtrlOn();
                if (!resp2.IsCorrect) return false;

                // The caller's unit is recorded only after both commands succeed. A failure
                // returns false and leaves the earlier commands in effect on the device.
                temperatureUnit = temperature.Unit;

                return true;
            }
        }

        Cal2.MetrologyBase.Temperatures.Temperature IThermoController.GetTargetTemperature()
        {
            lock (_lock)
            {
                // The device is not queried; callers always receive Empty.
                return MetrologyBase.Temperatures.Temperature.Empty;
            }
        }

        Cal2.MetrologyBase.Temperatures.Temperature IThermoController.GetCurrentTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> result = _DeviceCommInstance.GetCurTemp();
                if (result.IsCorrect && result.Result != null)
                {
                    // The reading is built in the unit the device reports and then converted, so a
                    // Celsius value of 25 is returned as 77 when the last target was set in
                    // Fahrenheit.
                    return new MetrologyBase.Temperatures.Temperature(result.Result.Value, result.Result.Unit).ToUnit(temperatureUnit);
                }
                // Returns null both when the response is incorrect and when it carries no result,
                // so callers must check for null.
                return null;
            }
        }

        Cal2.MetrologyBase.Temperatures.TemperatureRange IThermoController.GetTemperatureRange()
        {
            return MetrologyBase.Temperatures.TemperatureRange.Empty;
        }

        bool IThermoController.StandbyThermoControl()
        {
            lock (_lock)
            {
                // Turns off temperature control only; humidity control keeps its current state.
                iResponse resp = _DeviceCommInstance.TempCtrlOff();

                return resp.IsCorrect;
            }
        }

        #endregion

        #region IHygroController 成员

        bool IHygroController.SetTargetHumidity(Cal2.MetrologyBase.Temperatures.Temperature temperature, Humidity humidity)
        {
            lock (_lock)
            {
                //先设定相对湿度
                iResponse resp = _DeviceCommInstance.SetHumiPt(humidity.Value);
                if (!resp.IsCorrect) return false;

                //再设定温度
                iResponse resp24 = _DeviceCommInstance.SetTempPt(temperature.ToUnit(TemperatureUnit.C).Value);
                if (!resp24.IsCorrect) return false;

                // Temperature control is switched on before humidity control, and each step runs
                // only if the one before it succeeded.
                iResponse resp2 = _DeviceCommInstance.TempCtrlOn();
                if (!resp2.IsCorrect) return false;

                iResponse resp3 = _DeviceCommInstance.HumiCtrlOn();
                if (!resp3.IsCorrect) return false;

                // Temperature readings follow the unit of the temperature passed here, in the same
                // way as SetTargetTemperature.
                temperatureUnit = temperature.Unit;

                return true;
            }
        }

        Humidity IHygroController.GetTargetHumidity()
        {
            return MetrologyBase.Humiditys.Humidity.Empty;
        }

        Humidity IHygroController.GetCurrentHumidity()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Humidity> result = _DeviceCommInstance.GetCurHumi();
                if (result.IsCorrect && result.Result != null)
                {
                    Selbera.Domain.Thermology.Humidity h = result.Result;
                    // Only the numeric value of the device reading is kept; the device's humidity
                    // object is not passed on to the caller.
                    return new Humidity(h.Value);
                }
                return null;
            }
        }

        HumidityRange IHygroController.GetHumidityRange()
        {
            return MetrologyBase.Humiditys.HumidityRange.Empty;
        }

        bool IHygroController.StandbyHygroControl()
        {
            lock (_lock)
            {
                // Turns off humidity control only; temperature control stays as it was.
                iResponse resp = _DeviceCommInstance.HumiCtrlOff();
                return resp.IsCorrect;
            }
        }

        #endregion

        #region ITemperatureGauge 成员

        Cal2.MetrologyBase.Temperatures.Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                // Uses the same read and conversion as IThermoController.GetCurrentTemperature;
                // keep the two in step when changing either.
                iResponse<Selbera.Domain.Thermology.Temperature> result = _DeviceCommInstance.GetCurTemp();
                if (result.IsCorrect && result.Result != null)
                {
                    return new MetrologyBase.Temperatures.Temperature(result.Result.Value, result.Result.Unit).ToUnit(temperatureUnit);
                }
                return null;
            }
        }

        Cal2.MetrologyBase.Temperatures.TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return MetrologyBase.Temperatures.TemperatureRange.Empty;
        }

        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            // The requested unit is ignored, and readings keep the unit recorded by the last
            // successful target-setting call.
            return true;
        }

        #endregion

        #region IHygroGauge 成员

        Cal2.MetrologyBase.Humiditys.Humidity IHygroGauge.GetHumidity()
        {
            lock (_lock)
            {
                // Same read path as IHygroController.GetCurrentHumidity, also returning null on an
                // incorrect or empty response.
                iResponse<Selbera.Domain.Thermology.Humidity> result = _DeviceCommInstance.GetCurHumi();
                if (result.IsCorrect && result.Result != null)
                {
                    Selbera.Domain.Thermology.Humidity h = result.Result;
                    return new Humidity(h.Value);
                }
                return null;
            }
        }

        #endregion
    }
}
